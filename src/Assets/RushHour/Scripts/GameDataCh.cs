/*
 * Holds challenge-mode progress as plain properties over private fields: four bool and int arrays,
 * a list of ints, a three-level nested list and a first-start flag. [Serializable] lets
 * field-based serializers store the private fields; the properties check nothing, so lengths and
 * nulls are whatever callers set.
 */
using System;
using System.Collections.Generic;
[System.Serializable]
public class GameDataCh
{
    private bool[] challengeLevels;
    private int[] challengeLevelsStars;
    private int[] challengeLevelPlayerMoves;
    private int[] challengeLevelBestScore;
    private List<int> challengeLevelMoves;
    private List<List<List<int>>> listOfChallenges;

    /// <summary>
    /// A new instance has every collection null and this flag false until assigned.
    /// </summary>
    private bool isGameStartedForTheFirstTime;

    public bool[] ChallengeLevels
    {
        get { return challengeLevels; }
        set { challengeLevels = value; }
    }
    public int[] ChallengeLevelsStars
    {
        get { return challengeLevelsStars; }
        set { challengeLevelsStars = value; }
    }
    public int[] ChallengeLevelPlayerMoves
    {
        get { return challengeLevelPlayerMoves; }
        set { challengeLevelPlayerMoves = value; }
    }
    public int[] ChallengeLevelBestScore
    {
        get { return challengeLevelBestScore; }
        set { challengeLevelBestScore = value; }
    }
    public List<int> ChallengeLevelMoves
    {
        get { return challengeLevelMoves; }
        set { challengeLevelMoves = value; }
    }
    public List<List<List<int>>> ListOfChallenges
    {
        get { return listOfChallenges; }
        set { listOfChallenges = value; }
    }
    public bool IsGameStartedFirstTime
    {
        get { return isGameStartedForTheFirstTime; }
        set { isGameStartedForTheFirstTime = value; }
    }
}
