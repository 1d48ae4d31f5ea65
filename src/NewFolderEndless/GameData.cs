/*
 * Serializable holder for picture-puzzle progress: per-level unlock flags, star counts and best
 * scores, plus a first-start flag. Each is a get/set property over a private field, and the
 * Serializable attribute is what BinaryFormatter requires.
 */
using System;
[System.Serializable]
public class GameData
{
    private bool[] picturePuzzleLevels;
    private int[] picturePuzzleLevelStars;
    private int[] picturePuzzleLevelBestScore;

    private bool isGameStartedForTheFirstTime;

    
    public bool[] PicturePuzzleLevels
    {
        get { return picturePuzzleLevels; }
        set { picturePuzzleLevels = value; }
    }
    public int[] PicturePuzzleLevelsStars
    {
        get { return picturePuzzleLevelStars; }
        set { picturePuzzleLevelStars = value; }
    }
    public int[] PicturePuzzleLevelBestScore
    {
        get { return picturePuzzleLevelBestScore; }
        set { picturePuzzleLevelBestScore = value; }
    }
    public bool IsGameStartedFirstTime
    {
        get { return isGameStartedForTheFirstTime; }
        set { isGameStartedForTheFirstTime = value; }
    }
}
