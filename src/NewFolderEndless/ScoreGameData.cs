/*
 * Holds the overall score, star total, per-mode counters and achievement claim flags as plain
 * properties over private fields, marked [Serializable] so field-based serializers can store them.
 */
using System;
[System.Serializable]
public class ScoreGameData
{
    private int score;
    private int stars;
    private int picturePuzzle;
    private int challengesPuzzle;
    private int endlessWins;
    private int yourPicWins;
    /// <summary>
    /// Null in a new instance until assigned, while the ints start at 0.
    /// </summary>
    private bool[] achievmentsClaimed;

    public int Score
    {
        get { return score; }
        set { score = value; }
    }
    public int Stars
    {
        get { return stars; }
        set { stars = value; }
    }
    public int PicturePuzzle
    {
        get { return picturePuzzle; }
        set { picturePuzzle = value; }
    }
    public int ChallengesPuzzle
    {
        get { return challengesPuzzle; }
        set { challengesPuzzle = value; }
    }
    public int EndlessWins
    {
        get { return endlessWins; }
        set { endlessWins = value; }
    }
    public int YourPicWins
    {
        get { return yourPicWins; }
        set { yourPicWins = value; }
    }
    public bool[] AchievmentsClaimed
    {
        get { return achievmentsClaimed; }
        set { achievmentsClaimed = value; }
    }
}
