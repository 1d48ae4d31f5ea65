/*
 * Builds the achievement list from hard-coded tiers per category and seeds per-category counters
 * from the saved ScoreGameData file. It marks tiers already reached as unlocked and creates one UI
 * entry per achievement under Content. Start calls LoadDataForAchievments, sets up the tiers, then
 * calls FillList; the counters and claimed flags must be loaded before tiers are parsed and
 * entries are drawn. A flat index running across all categories, in the dictionary's enumeration
 * order, links each achievement to its entry in AchievmentsList and to its slot in
 * achievmentsClaimed, so FillList and RefreshList must walk the same order. RegisterEvent raises a
 * category counter during play and fires AchievementUnlocked through ParseAchievements, while
 * RefreshList redraws the entries and the unclaimed badge after a claim.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;

public enum AchievementType
{
    Score,
    Star,
    Picture,
    Challenge,
    Endless,
    YourPicture
}

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Maps each category to its five tiers, listed in ascending countToUnlock.
    /// </summary>
    Dictionary<AchievementType, List<Achievement>> _achievements;
    /// <summary>
    /// Current progress count per category, seeded from the saved data and raised by one on each
    /// RegisterEvent.
    /// </summary>
    Dictionary<AchievementType, int> _achievementKeeper;
    public event EventHandler<AchievementEventArg> AchievementUnlocked;
    //for data from global score
    int score;
    int stars;
    int picturePuzzle;
    int challengePuzzle;
    int endlessWins;
    int yourPicWins;
    /// <summary>
    /// Claimed flags indexed by the flat position across all categories, the same index the UI
    /// entries store in their number field.
    /// </summary>
    bool[] achievmentsClaimed;
    ScoreGameData scoreGameData;
    //Prefab
    public GameObject achievmentPref;
    public Transform Content;
    /// <summary>
    /// UI entries in the order FillList created them, so position i belongs to flat achievement
    /// index i.
    /// </summary>
    List<GameObject> AchievmentsList;
    public Sprite ClaimedSpriteBackgoround;
    public Sprite AchievmentUnlockedSprite;
    public GameObject NumberOfUnclaimedAchievmentsHolder;
    public Text numOfAch;
    /// <summary>
    /// Number of unlocked but unclaimed achievements; Start and RefreshList set it to zero before
    /// counting it again.
    /// </summary>
    int numberOfuncAch;
    private void Start()
    {
        numberOfuncAch = 0;
        AchievmentsList = new List<GameObject>();
        InitializeAchievments();
        FillList();
        
    }

    /// <summary>
    /// The handler is copied to a local first, so a subscriber removed between the null check and
    /// the call cannot cause a call on null.
    /// </summary>
    protected virtual void RaiseAchievementUnlocked(Achievement ach)
    {
        EventHandler<AchievementEventArg> handler = AchievementUnlocked;
        if (handler != null)
        {
            handler(this, new AchievementEventArg(ach));
        }
    }

    private void InitializeAchievments()
    {
        // This must run first so score, stars and the other counters hold saved values before they
        // are copied into _achievementKeeper below; if the file cannot be read they keep their
        // defaults of zero.
        LoadDataForAchievments();
        _achievements = new Dictionary<AchievementType, List<Achievement>>();

        //Create Achievments
        var scoreAchievments = new List<Achievement>()
        {
            new Achievement(){countToUnlock = 4000, isUnlocked = false, Message = "Score 4000", reward = 500 },
            new Achievement(){countToUnlock = 12000, isUnlocked = false, Message = "Score 12000", reward = 800 },
            new Achievement(){countToUnlock = 25000, isUnlocked = false, Message = "Score 25000", reward = 1400 },
            new Achievement(){countToUnlock = 45000, isUnlocked = false, Message = "Score 45000", reward = 2500 },
            new Achievement(){countToUnlock = 65000, isUnlocked = false, Message = "Score 65000", reward = 6000 },
        };
        var starAchievements = new List<Achievement>()
        {
           new Achievement(){countToUnlock = 20, isUnlocked = false, Message = "Get 20 Stars", reward = 200 },
            new Achievement(){countToUnlock = 40, isUnlocked = false, Message = "Get 40 Stars", reward = 500 },
            new Achievement(){countToUnlock = 80, isUnlocked = false, Message = "Get 80 Stars", reward = 1000 },
            new Achievement(){countToUnlock = 140, isUnlocked = false, Message = "Get 140 Stars", reward = 3000 },
            new Achievement(){countToUnlock = 240, isUnlocked = false, Message = "Get 240 Stars", reward = 7000 },
        };
        var pictureAchievments = new List<Achievement>()
        {
           new Achievement(){countToUnlock = 2, isUnlocked = false, Message = "Solve 2 Picture Puzzles", reward = 200 },
            new Achievement(){countToUnlock = 4, isUnlocked = false, Message = "Solve 4 Picture Puzzles", reward = 400 },
            new Achievement(){countToUnlock = 8, isUnlocked = false, Message = "Solve 8 Picture Puzzles", reward = 800 },
            new Achievement(){countToUnlock = 16, isUnlocked = false, Message = "Solve 16 Picture Puzzles", reward = 1500 },
            new Achievement(){countToUnlock = 28, isUnlocked = false, Message = "Solve 28 Picture Puzzles", reward = 3000 },
        };
        var challengeAchievments = new List<Achievement>()
        {
            new Achievement(){countToUnlock = 5, isUnlocked = false, Message = "Solve 5 Challenges Puzzles", reward = 200 },
            new Achievement(){countToUnlock = 15, isUnlocked = false, Message = "Solve 15 Challenges Puzzles", reward = 400 },
            new Achievement(){countToUnlock = 25, isUnlocked = false, Message = "Solve 25 Challenges Puzzles", reward = 800 },
            new Achievement(){countToUnlock = 35, isUnlocked = false, Message = "Solve 35 Challenges Puzzles", reward = 1500 },
            new Achievement(){countToUnlock = 55, isUnlocked = false, Message = "Solve 55 Challenges Puzzles", reward = 3000 },
        };
        var endlessAchievments = new List<Achievement>()
        {
            new Achievement(){countToUnlock = 5, isUnlocked = false, Message = "Solve 5 Endless Puzzles", reward = 200 },
            new Achievement(){countToUnlock = 15, isUnlocked = false, Message = "Solve 15 Endless Puzzles", reward = 300 },
            new Achievement(){countToUnlock = 25, isUnlocked = false, Message = "Solve 25 Endless Puzzles", reward = 700 },
            new Achievement(){countToUnlock = 35, isUnlocked = false, Message = "Solve 35 Endless Puzzles", reward = 1200 },
            new Achievement(){countToUnlock = 55, isUnlocked = false, Message = "Solve 55 Endless Puzzles", reward = 2000 },
        };
        var yourPicAchievments = new List<Achievement>()
        {
            new Achievement(){countToUnlock = 5, isUnlocked = false, Message = "Solve 5 Your Picture Puzzles", reward = 200 },
            new Achievement(){countToUnlock = 15, isUnlocked = false, Message = "Solve 15 Your Picture Puzzles", reward = 300 },
            new Achievement(){countToUnlock = 25, isUnlocked = false, Message = "Solve 25 Your Picture Puzzles", reward = 700 },
            new Achievement(){countToUnlock = 35, isUnlocked = false, Message = "Solve 35 Your Picture Puzzles", reward = 1200 },
            new Achievement(){countToUnlock = 55, isUnlocked = false, Message = "Solve 55 Your Picture Puzzles", reward = 2000 },
        };
        //Add Them ...
        _achievements.Add(AchievementType.Score, scoreAchievments);
        _achievements.Add(AchievementType.Star, starAchievements);
        _achievements.Add(AchievementType.Picture, pictureAchievments);
        _achievements.Add(AchievementType.Challenge, challengeAchievments);
        _achievements.Add(AchievementType.Endless, endlessAchievments);
        _achievements.Add(AchievementType.YourPicture, yourPicAchievments);
        //init Event Keeper
        _achievementKeeper = new Dictionary<AchievementType, int>();
        //Start count Add all the achievments here so they are in the dictionary
        _achievementKeeper.Add(AchievementType.Score, score);
        // The ints are copied into the keeper at this point, so later loads into these fields do
        // not reach it; RefreshList copies back only Score.
        _achievementKeeper.Add(AchievementType.Star, stars);
        _achievementKeeper.Add(AchievementType.Picture, picturePuzzle);
        _achievementKeeper.Add(AchievementType.Challenge, challengePuzzle);
        _achievementKeeper.Add(AchievementType.Endless, endlessWins);
        _achievementKeeper.Add(AchievementType.YourPicture, yourPicWins);
        //ParseAchievementsStart - bcs if we set SCORE CORRECTLY AND STARS ARE 4000/20 when he pressed back button that event never happened...
        ParseAchievementsStart(AchievementType.Score);
        ParseAchievementsStart(AchievementType.Star);
        ParseAchievementsStart(AchievementType.Picture);
        ParseAchievementsStart(AchievementType.Challenge);
        ParseAchievementsStart(AchievementType.Endless);
        ParseAchievementsStart(AchievementType.YourPicture);

    }
    private void FillList()
    {
        // Flat index across categories: the first category's tiers get 0 to 4, the second's 5 to
        // 9, and so on.
        int tmpAchiev = 0;
        foreach (var achList in _achievements)
        {
            foreach (Achievement achiev in achList.Value)
            {
                // The entry is created without a parent and attached to Content with
                // worldPositionStays false at the end, so it keeps the prefab's local layout
                // values.
                GameObject newAchievment = Instantiate(achievmentPref);
                //hold list to update
                AchievmentsList.Add(newAchievment);
                AchievmentComponent ef = newAchievment.GetComponent<AchievmentComponent>();
                // Setting name on a component renames its game object; the message is then reused
                // as the label text.
                ef.name = achiev.Message;
                ef.levelText.text = ef.name;
                ef.rewardText.text= "Reward : " + achiev.reward;
                if (achiev.isUnlocked == true)
                {
                    ef.unlocked = 1;
                    ef.image.sprite = ClaimedSpriteBackgoround;
                    ef.CheckedAchImg.sprite = AchievmentUnlockedSprite;
                    // An unlocked, claimed entry hides its button. An unlocked, unclaimed entry
                    // shows the button and counts toward the badge.
                    if (achievmentsClaimed[tmpAchiev] == true)
                    {
                        ef.ClaimButton.gameObject.SetActive(false);
                        ef.ClaimButton.interactable = false;
                        ef.rewardText.text = "Already Claimed";
                    }
                    else
                    {
                        numberOfuncAch++;
                        ef.ClaimButton.gameObject.SetActive(true);
                        ef.ClaimButton.interactable = true;
                    }
                }
                else
                {
                    ef.unlocked = 0;
                }
                // Stored so the entry's ClaimReward writes the claimed flag at this same flat
                // index.
                ef.number = tmpAchiev;
                if (achiev.isUnlocked == false)
                {
                    // Locked entries show their 1-based flat position, so index 6 shows "7";
                    // unlocked entries show nothing.
                    ef.AchNumberText.text = (tmpAchiev + 1).ToString();
                }
                else
                {
                    ef.AchNumberText.text = string.Empty;
                }
                tmpAchiev++;
                // The reward is copied onto the entry so claiming does not need to look up the
                // Achievement.
                ef.reward = achiev.reward;
                newAchievment.transform.SetParent(Content, false);
            }
        }
        // The badge shows only when at least one achievement is unlocked but unclaimed; a count of
        // 2 shows "2".
        if (numberOfuncAch != 0)
        {
            NumberOfUnclaimedAchievmentsHolder.SetActive(true);
            numOfAch.text = numberOfuncAch.ToString();
        }
        else
        {
            NumberOfUnclaimedAchievmentsHolder.SetActive(false);
        }
    }
    /// <summary>
    /// ClaimReward calls LoadDataForAchievments just before this, so score and achievmentsClaimed
    /// hold the newly saved values. The other counters keep their in-memory counts. The rewardText
    /// of unclaimed entries is left as FillList set it.
    /// </summary>
    public void RefreshList()
    {
        //set score
        //ParseAchievementsStart is done bcs if you claim something i have to unlock next one so when you back and come back there should be next one..
        numberOfuncAch = 0;
        // Only Score is copied back from the reloaded field; the other categories keep the counts
        // that RegisterEvent has built up.
        _achievementKeeper[AchievementType.Score] = score;
        ParseAchievementsStart(AchievementType.Score);
        ParseAchievementsStart(AchievementType.Star);
        ParseAchievementsStart(AchievementType.Picture);
        ParseAchievementsStart(AchievementType.Challenge);
        ParseAchievementsStart(AchievementType.Endless);
        ParseAchievementsStart(AchievementType.YourPicture);
        //refresh from existing list, and update things that needs
        int tmp = 0;
        foreach (var achList in _achievements)
        {
            foreach (Achievement achiev in achList.Value)
            {
                AchievmentComponent ef = AchievmentsList[tmp].GetComponent<AchievmentComponent>();
                if (achiev.isUnlocked == true)
                {
                    ef.unlocked = 1;
                    ef.image.sprite = ClaimedSpriteBackgoround;
                    ef.CheckedAchImg.sprite = AchievmentUnlockedSprite;
                    if (achievmentsClaimed[tmp] == true)
                    {
                        ef.ClaimButton.gameObject.SetActive(false);
                        ef.ClaimButton.interactable = false;
                        ef.rewardText.text = "Already Claimed";
                    }
                    else
                    {
                        numberOfuncAch++;
                        ef.ClaimButton.gameObject.SetActive(true);
                        ef.ClaimButton.interactable = true;
                    }
                }
                else
                {
                    ef.unlocked = 0;
                }
                if (achiev.isUnlocked == false)
                {
                    ef.AchNumberText.text = (tmp + 1).ToString();
                }
                else
                {
                    ef.AchNumberText.text = string.Empty;
                }
                tmp++;
            }
        }
        if (numberOfuncAch != 0)
        {
            NumberOfUnclaimedAchievmentsHolder.SetActive(true);
            numOfAch.text = numberOfuncAch.ToString();
        }
        else
        {
            NumberOfUnclaimedAchievmentsHolder.SetActive(false);
        }
    }
    /// <summary>
    /// Unlocks every locked tier whose threshold is at or below the category counter, without
    /// raising events. Example: a Star counter of 45 unlocks the 20 and 40 tiers and leaves 80 and
    /// above locked.
    /// </summary>
    private void ParseAchievementsStart(AchievementType type)
    {
        //Get all event that we using with this type
        var resultAchievs = _achievements.Where(a => a.Key == type);

        foreach (var achs in resultAchievs)
        {
            //Get all locked achievments with this type
            var lockedAchievs = achs.Value.Where(a => a.isUnlocked == false);
            foreach (Achievement ach in lockedAchievs)
            {
                if (_achievementKeeper[type] >= ach.countToUnlock)
                {
                    ach.isUnlocked = true;

                }
            }
        }
    }
    /// <summary>
    /// Score tiers use &gt;=, are marked unlocked here and raise the event once. The other
    /// categories raise the event only when the counter equals a threshold exactly and do not set
    /// isUnlocked here; that happens on the next ParseAchievementsStart. Example: a Picture counter
    /// going from 3 to 4 raises the event for the 4 tier, and going on to 5 raises nothing.
    /// </summary>
    public void ParseAchievements(AchievementType type)
    {
        //Get all event that we using with this type
        var resultAchievs = _achievements.Where(a => a.Key == type);

        foreach (var achs in resultAchievs)
        {
            //Get all locked achievments with this type
            var lockedAchievs = achs.Value.Where(a => a.isUnlocked == false);
            foreach (Achievement ach in lockedAchievs)
            {
                if (type == AchievementType.Score)
                {
                    if (_achievementKeeper[type] >= ach.countToUnlock)
                    {
                        ach.isUnlocked = true;
                        RaiseAchievementUnlocked(ach);
                    }
                }
                else
                {
                    if (_achievementKeeper[type] == ach.countToUnlock)
                    {
                        RaiseAchievementUnlocked(ach);

                    }
                }

            }
        }
    }
    /// <summary>
    /// Reads ScoreGameData.dat from persistentDataPath with BinaryFormatter into the counter fields
    /// and the claimed flags. On any exception it logs the message and leaves the fields as they
    /// were. It is public so a claiming entry can reload the data before RefreshList.
    /// </summary>
    public void LoadDataForAchievments()
    {

        FileStream file = null;

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            // FileMode.Open throws when the file does not exist, and the catch below handles that
            // case.
            file = File.Open(Application.persistentDataPath + "/ScoreGameData.dat", FileMode.Open);

            scoreGameData = (ScoreGameData)bf.Deserialize(file);
            if (scoreGameData != null)
            {
                score = scoreGameData.Score;
                stars = scoreGameData.Stars;
                picturePuzzle = scoreGameData.PicturePuzzle;
                challengePuzzle = scoreGameData.ChallengesPuzzle;
                endlessWins = scoreGameData.EndlessWins;
                yourPicWins = scoreGameData.YourPicWins;
                achievmentsClaimed = scoreGameData.AchievmentsClaimed;
            }
         

          
            
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
        finally
        {
            // The stream is closed on both success and failure.
            if (file != null)
                file.Close();
        }
    }
    /// <summary>
    /// Types missing from the keeper are ignored. The counter rises by exactly one per call, which
    /// lets the exact-equality check in ParseAchievements see each threshold. It needs Start to
    /// have built the keeper first.
    /// </summary>
    public void RegisterEvent(AchievementType type)
    {
        if (!_achievementKeeper.ContainsKey(type)) return;
        _achievementKeeper[type]++;
        ParseAchievements(type);
    }
}
