/*
 * Loads the saved score record from the persistent data folder when the start scene wakes, and
 * writes a fresh record only when no file exists or the file is empty. It also reads the sound and
 * music switches from PlayerPrefs. Start then pushes the score to the label and the switches to
 * the AudioManager and the off icons, so Awake must have run first. Later changes to the switches
 * go through SaveSoundAndMusic, which writes them back to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class StartSceneManager : MonoBehaviour
{
    public Text scoreText;
    public GameObject soundOffSprite;
    public GameObject musicOffSprite;
    [HideInInspector]
    public bool soundsOn;
    [HideInInspector]
    public bool musicOn;

    ScoreGameData scoreGameData;

    private void Awake()
    {
        //every mode saves only over a file it could load, so the first start makes it (or an empty one); a file it can't read is kept
        LoadScore();
        // A failed load leaves the record null. A file that has content but could not be read is
        // not overwritten, so the new record lives only in memory.
        if (scoreGameData == null)
        {
            scoreGameData = new ScoreGameData();
            scoreGameData.AchievmentsClaimed = new bool[30];
            FileInfo saved = new FileInfo(Application.persistentDataPath + "/ScoreGameData.dat");
            if (!saved.Exists || saved.Length == 0)
                SaveScore();
        }
        // The keys store off flags, so a missing key, which GetInt reads as 0, means on.
        soundsOn = PlayerPrefs.GetInt("soundsOff") == 0;
        musicOn = PlayerPrefs.GetInt("musicOff") == 0;
    }

    private void Start()
    {
        SetScoreText(scoreGameData.Score);
        AudioManager.instance.SetSoundOnOff(soundsOn);
        AudioManager.instance.SetMusicOnOff(musicOn);
        soundOffSprite.SetActive(!soundsOn);
        musicOffSprite.SetActive(!musicOn);
    }

    public void SetScoreText(int score)
    {
        scoreText.text = score.ToString();
    }

    public void SaveSoundAndMusic(bool sounds, bool music)
    {
        soundsOn = sounds;
        musicOn = music;
        // Stored inverted to match the reads in Awake, so true becomes 0.
        PlayerPrefs.SetInt("soundsOff", sounds ? 0 : 1);
        PlayerPrefs.SetInt("musicOff", music ? 0 : 1);
    }

    public void LoadScene(int sceneIndex)
    {
        AudioManager.instance.Play("MainClick");
        SceneManager.LoadScene(sceneIndex);
    }

    private void LoadScore()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Open(Application.persistentDataPath + "/ScoreGameData.dat", FileMode.Open);
            scoreGameData = (ScoreGameData)bf.Deserialize(file);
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

    private void SaveScore()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Create(Application.persistentDataPath + "/ScoreGameData.dat");
            bf.Serialize(file, scoreGameData);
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
}
