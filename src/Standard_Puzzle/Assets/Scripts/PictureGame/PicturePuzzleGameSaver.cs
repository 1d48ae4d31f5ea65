/*
 * Keeps per-level progress for 30 picture levels in GameData.dat: which levels are open, and each
 * level's stars and best score, indexed from 0. On Awake it loads the file, and when there is no
 * data or the stored first-start flag is set, it writes fresh arrays with only the first level
 * open and reloads them. Save raises a level's stars and best score only when the new value is
 * higher, unlocks the next level and rewrites the file.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PicturePuzzleGameSaver : MonoBehaviour
{
    /// <summary>
    /// Carries the arrays between loads and saves; stays null when GameData.dat cannot be read.
    /// </summary>
    private GameData gameData;
    public bool[] picturePuzzleLevels;
    public int[] picturePuzzleLevelsStars;
    public int[] picturePuzzleLevelsBestScore;


    private bool isGameStartedForTheFirstTime;

    void Awake()
    {
        InitializeGame();   
    }

    private void InitializeGame()
    {
        LoadGameData();
        // An absent or unreadable GameData.dat counts as a first start.
        if (gameData != null)
            isGameStartedForTheFirstTime = gameData.IsGameStartedFirstTime;
        else
            isGameStartedForTheFirstTime = true;

        if (isGameStartedForTheFirstTime)
        {
            // Cleared before saving, so later starts load the stored arrays instead of resetting
            // them.
            isGameStartedForTheFirstTime = false;

            //POSTAVLJANJE POCETNIH VRIJEDNOSTI
            picturePuzzleLevels = new bool[30];
            picturePuzzleLevels[0] = true;

            for(int i = 1; i<picturePuzzleLevels.Length; i++)
            {
                picturePuzzleLevels[i] = false;
            }

            picturePuzzleLevelsStars = new int[30];

            picturePuzzleLevelsBestScore = new int[30];

            for (int i = 0; i < picturePuzzleLevels.Length; i++)
            {
                picturePuzzleLevelsStars[i] = 0;
                picturePuzzleLevelsBestScore[i] = 0;
            }

            gameData = new GameData();


            gameData.PicturePuzzleLevels = picturePuzzleLevels;
            gameData.PicturePuzzleLevelsStars = picturePuzzleLevelsStars;
            gameData.PicturePuzzleLevelBestScore = picturePuzzleLevelsBestScore;
            gameData.IsGameStartedFirstTime = isGameStartedForTheFirstTime;

            // Saving and then loading again leaves the fields holding the arrays read back from
            // disk.
            SaveGameData();

            LoadGameData();

        }


    }



    private void SaveGameData()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/GameData.dat");
            if (gameData != null)
            {
                // The live arrays are copied into gameData here, so every Save stores the latest
                // values.
                gameData.PicturePuzzleLevels = picturePuzzleLevels;
                gameData.PicturePuzzleLevelsStars = picturePuzzleLevelsStars;
                gameData.PicturePuzzleLevelBestScore = picturePuzzleLevelsBestScore;
                gameData.IsGameStartedFirstTime = isGameStartedForTheFirstTime;

                bf.Serialize(file, gameData);
            }

        }
        catch(Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null) file.Close();
        }
    }

    #region Loading

    private void LoadGameData()
    {
        FileStream file = null;
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Open(Application.persistentDataPath + "/GameData.dat", FileMode.Open);
            gameData = ((GameData)bf.Deserialize(file));

            if(gameData != null)
            {
                picturePuzzleLevels = gameData.PicturePuzzleLevels;
                picturePuzzleLevelsStars = gameData.PicturePuzzleLevelsStars;
                picturePuzzleLevelsBestScore = gameData.PicturePuzzleLevelBestScore;
            }

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            if (file != null) file.Close();
        }
    }

    #endregion

    /// <summary>
    /// level is a 0-based index; the controller passes its level number minus one.
    /// </summary>
    public void Save(int level, int numberOfStars, int bestScore)
    {
        int nextLevel = -1;
       
            nextLevel = level + 1;

            if (picturePuzzleLevelsStars[level] < numberOfStars)
            {
                picturePuzzleLevelsStars[level] = numberOfStars;
            }

        if (picturePuzzleLevelsBestScore[level] < bestScore)
        {
            picturePuzzleLevelsBestScore[level] = bestScore;
        }

        // The last index, 29, gives nextLevel 30, so nothing is unlocked past the end.
        if (nextLevel < picturePuzzleLevels.Length)
        {
            picturePuzzleLevels[nextLevel] = true;
        }
        

        SaveGameData();
    }
}
