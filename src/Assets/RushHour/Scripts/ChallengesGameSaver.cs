/*
 * Holds the progress for each challenge level: unlock flags, stars, required moves, best player
 * moves, best scores and the number grids. On the first run it parses the LevelsData text asset,
 * sets defaults and writes everything to a binary file. Later runs read all of it, grids included,
 * back from that file instead of the text asset. The game controller reads the arrays by 0-based
 * level index and calls Save after a completed level, which rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengesGameSaver : MonoBehaviour
{
    /// <summary>
    /// Null after a failed load, which InitializeGame treats as a first run.
    /// </summary>
    GameDataCh gameDataCh;

    public bool[] challengeLevels;
    public int[] challengeLevelsStars;
    /// <summary>
    /// Required move count for each level, appended in text order by DataExtractor; it lines up
    /// with challengeLevelsNumbers when each level block has exactly one two-character line.
    /// </summary>
    public List<int> challengeLevelsMoves;
    /// <summary>
    /// Fewest moves the player has used on each level, or -1 when the level has never been
    /// finished.
    /// </summary>
    public int[] challengeLevelsPlayerMoves;
    public int[] challengeLevelsBestScore;
    bool isGameStartedForTheFirstTime;

    public TextAsset LevelsData;
    /// <summary>
    /// Levels indexed [level][row][column].
    /// </summary>
    public List<List<List<int>>> challengeLevelsNumbers = new List<List<List<int>>>();

    private void Awake()
    {
        InitializeGame();
    }

    void DataExtractor()
    {
        string text = LevelsData.text;
        string[] lines = System.Text.RegularExpressions.Regex.Split(text, "\n");

        List<List<int>> pomList = new List<List<int>>();
        for(int i=0;i<lines.Length;i++)
        {
            // A line of one character, such as a lone carriage return, or exactly "k" closes the
            // current level and starts an empty one.
            if (lines[i].Length == 1 || lines[i] == "k")
            {
                challengeLevelsNumbers.Add(pomList);
                pomList = new List<List<int>>();
                continue;
            }
            // Splits on runs of non-digits, so "1 2 3" gives 1, 2, 3; empty pieces at either end
            // are skipped below.
            string[] numbers = System.Text.RegularExpressions.Regex.Split(lines[i], @"\D+");
            // A two-character line is read as a required-move count taken from its leading digits,
            // not as a grid row.
            if (lines[i].Length == 2) { challengeLevelsMoves.Add(int.Parse(numbers[0])); }
            else
            {
                List<int> pom = new List<int>();
                foreach (string value in numbers)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        pom.Add(int.Parse(value));
                    }
                }
                pomList.Add(pom);
            }

        }
    }

    void InitializeGame()
    {
        LoadgameDataCh();

        if (gameDataCh != null)
        {
            isGameStartedForTheFirstTime = gameDataCh.IsGameStartedFirstTime;
        }
        else
        {
            isGameStartedForTheFirstTime = true;
        }

        // First run: unlock only level 0, set stars and best scores to zero and moves to -1, then
        // save and reload so the fields hold what was written.
        if (isGameStartedForTheFirstTime)
        {
            isGameStartedForTheFirstTime = false;
            DataExtractor();

            challengeLevels = new bool[challengeLevelsNumbers.Count];
            challengeLevels[0] = true;
            for (int i = 1; i < challengeLevels.Length; i++)
            {
                
                    challengeLevels[i] = false;
            }
            challengeLevelsStars = new int[challengeLevelsNumbers.Count];
            challengeLevelsBestScore = new int[challengeLevelsNumbers.Count];
            challengeLevelsPlayerMoves = new int[challengeLevelsNumbers.Count];
            for (int i = 0; i < challengeLevels.Length; i++)
            {
                
                    challengeLevelsStars[i] = 0;
                    challengeLevelsBestScore[i] = 0;
                    challengeLevelsPlayerMoves[i] = -1;
            }

            gameDataCh = new GameDataCh();
            gameDataCh.ChallengeLevels = challengeLevels;
            gameDataCh.ChallengeLevelsStars = challengeLevelsStars;
            gameDataCh.ChallengeLevelMoves = challengeLevelsMoves;
            gameDataCh.ChallengeLevelPlayerMoves = challengeLevelsPlayerMoves;
            gameDataCh.ChallengeLevelBestScore = challengeLevelsBestScore;
            // Stored as false, so the next start takes the load-only path.
            gameDataCh.IsGameStartedFirstTime = isGameStartedForTheFirstTime;
            SavegameDataCh();
            LoadgameDataCh();
        }
    }

    void SavegameDataCh()
    {
        System.IO.FileStream file = null;
        try
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            file = System.IO.File.Create(Application.persistentDataPath + "/GameDataCh.dat");
            if (gameDataCh != null)
            {
                gameDataCh.ChallengeLevels = challengeLevels;
                gameDataCh.ChallengeLevelsStars = challengeLevelsStars;
                gameDataCh.ChallengeLevelMoves = challengeLevelsMoves;
                gameDataCh.ChallengeLevelPlayerMoves = challengeLevelsPlayerMoves;
                gameDataCh.ChallengeLevelBestScore = challengeLevelsBestScore;
                gameDataCh.ListOfChallenges = challengeLevelsNumbers;
                gameDataCh.IsGameStartedFirstTime = isGameStartedForTheFirstTime;
                bf.Serialize(file, gameDataCh);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }

    void LoadgameDataCh()
    {
        System.IO.FileStream file = null;

        try
        {
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // A missing or unreadable file is logged, and gameDataCh stays null when no earlier
            // load succeeded.
            file = System.IO.File.Open(Application.persistentDataPath + "/GameDataCh.dat", System.IO.FileMode.Open);
            gameDataCh = (GameDataCh)bf.Deserialize(file);
            //Save data to variables
            if (gameDataCh != null)
            {
                challengeLevels = gameDataCh.ChallengeLevels;
                challengeLevelsStars = gameDataCh.ChallengeLevelsStars;
                challengeLevelsMoves = gameDataCh.ChallengeLevelMoves;
                challengeLevelsPlayerMoves = gameDataCh.ChallengeLevelPlayerMoves;
                challengeLevelsBestScore = gameDataCh.ChallengeLevelBestScore;
                challengeLevelsNumbers = gameDataCh.ListOfChallenges;

            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null)
                file.Close();
        }
    }

    /// <summary>
    /// Records the kept stars, moves and score for a 0-based level, unlocks the next level if there
    /// is one, then rewrites the file.
    /// </summary>
    public void Save(int level, int numberOfStars, int numberOfMoves, int currentScore)
    {
        int nextLevel = -1;

        nextLevel = level + 1;

        challengeLevelsStars[level] = numberOfStars;
        challengeLevelsPlayerMoves[level] = numberOfMoves;
        challengeLevelsBestScore[level] = currentScore;

        if (nextLevel < challengeLevels.Length)
        {
            challengeLevels[nextLevel] = true;
        }

        SavegameDataCh();
    }

    /// <summary>
    /// Overwrites only the best score; used after the rewarded double-score ad.
    /// </summary>
    public void Save(int level, int currentScore)
    {
       
        challengeLevelsBestScore[level] = currentScore;
        

        SavegameDataCh();
    }
}
