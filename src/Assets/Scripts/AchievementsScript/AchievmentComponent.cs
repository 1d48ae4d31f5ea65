/*
 * Holds one achievement entry's UI references and handles its claim button. AchievementsManager
 * fills number, reward and unlocked when it creates the entry. ClaimReward reloads ScoreGameData
 * from disk, adds the reward to the stored score, marks this entry's slot as claimed and writes
 * the file back. It then updates the score text through the StartSceneManager on "GameManager" and
 * has "AchievmentsManager" reload its data and refresh the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class AchievmentComponent : MonoBehaviour
{
    public Text levelText;
    public int unlocked;
    public Image image;
    public Image CheckedAchImg;
    public Text rewardText;
    public Text AchNumberText;
    public int reward;
    public Button ClaimButton;
    public int number;

    ScoreGameData scoreGameData;
    int globalScore;
    bool[] claimedAchievements;
    public void ClaimReward()
    {
       
        // Disabled first so a second tap cannot claim again during processing; it is re-enabled
        // only when the load yields no claimed array.
        ClaimButton.interactable = false;
        LoadScore();
        if (claimedAchievements == null)
        {
            ClaimButton.interactable = true;
            return;
        }
        globalScore += reward;
        // number is the flat index assigned in FillList.
        claimedAchievements[number] = true;
        SaveScore();
        //refresh
       
        GameObject.Find("GameManager").GetComponent<StartSceneManager>().SetScoreText(globalScore);
        // The manager must reload before RefreshList so it sees the new score and claimed flag.
        GameObject.Find("AchievmentsManager").GetComponent<AchievementsManager>().LoadDataForAchievments();
        GameObject.Find("AchievmentsManager").GetComponent<AchievementsManager>().RefreshList();
    }
    private void LoadScore()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Open(Application.persistentDataPath + "/ScoreGameData.dat", FileMode.Open);

            scoreGameData = (ScoreGameData)bf.Deserialize(file);
            if(scoreGameData!=null)
            {
                globalScore = scoreGameData.Score;
                claimedAchievements = scoreGameData.AchievmentsClaimed;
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
    private void SaveScore()
    {
        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create replaces any existing contents of the save file before the data is
            // written.
            file = File.Create(Application.persistentDataPath + "/ScoreGameData.dat");
            if(scoreGameData!=null)
            {
                scoreGameData.Score = globalScore;
                scoreGameData.AchievmentsClaimed = claimedAchievements;
                bf.Serialize(file, scoreGameData);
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


}
