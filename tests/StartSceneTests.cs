/*
 * Drives the start scene through a test host: each test starts it against a score folder, fires
 * named actions with Play, then checks shown texts, visible objects, the active scene and the
 * saved score file. The tests cover the first start, an unreadable score file, moving between
 * modes, sound and music toggles kept across restarts, the single AudioManager, and claiming
 * achievements at their thresholds. The last test runs frames until a shooter throws a piece and
 * then checks that a collision removes it. Claimable gathers the achievement objects whose claim
 * button is active, so several tests can compare lists of names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartSceneTests : GameTest
{
    [Fact]
    public void FirstStartCreatesTheScoreFileAndShowsZeroWithNothingClaimable()
    {
        Host.Start(folder);

        ScoreGameData saved = SavedScore();
        Assert.Equal(0, saved.Score);
        Assert.Equal(30, saved.AchievmentsClaimed.Length);
        Assert.DoesNotContain(true, saved.AchievmentsClaimed);
        Assert.Equal("0", TextOf("Score"));
        Assert.False(Shown("UnclaimedBadge"));
        // Host.Show must list exactly thirty "Number:" lines, from 1 to 30 in order.
        Assert.Equal(Enumerable.Range(1, 30).Select(n => "Number: " + n), Host.Show().Split('\n').Where(l => l.StartsWith("Number:")));
    }

    [Fact]
    public void AScoreFileThatCannotBeReadIsKeptByTheStartAndByEachModesWin()
    {
        string path = Path.Combine(folder, "ScoreGameData.dat");
        File.WriteAllText(path, "damaged");
        Host.Start(folder);
        Assert.Equal("0", TextOf("Score"));

        Play("GameManager.LoadScene 1");
        OneMoveFromSolved();
        // Wins in two modes raise the shown score, first to 100 and then to 1200, yet none of them
        // writes over the unreadable file.
        Play("swipe 1 1 right", "UIControll.BackButtonScene", "GameManager.LoadScene 3", "LevelManager.LevelButtonClick 1", "swipe 3 1 right");
        Assert.Equal("Score: 100", TextOf("ScoreText"));
        Play("ChallengesGameManager.BackButtonScene", "GameManager.LoadScene 2", "LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 1");
        OneMoveFromSolved();
        Play("swipe 1 1 right");
        Assert.Equal("Score: 1200", TextOf("ScoreText"));
        Assert.Equal("damaged", File.ReadAllText(path));
    }

    [Fact]
    public void ModeButtonsOpenEachModeAndItsBackButtonComesBackToTheSavedScore()
    {
        SaveScore(new ScoreGameData { Score = 1234 });
        Host.Start(folder);
        Assert.Equal("1234", TextOf("Score"));

        // Indexed by mode - 1, because the build index of each mode's scene equals its mode number
        // from 1 to 3.
        string[] backButtons = { "UIControll.BackButtonScene", "LevelManager.BackButtonScene", "ChallengesGameManager.BackButtonScene" };
        for (int mode = 1; mode <= 3; mode++)
        {
            Play("GameManager.LoadScene " + mode);
            Assert.Equal(mode, SceneManager.GetActiveScene().buildIndex);
            Play(backButtons[mode - 1]);
            Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
            Assert.Equal("1234", TextOf("Score"));
        }
    }

    [Fact]
    public void SoundAndMusicTogglesTurnOffAndOnAndAreKeptAcrossARestart()
    {
        Host.Start(folder);
        Play("SoundAndMusicOnOff.SoundOnOffClick", "SoundAndMusicOnOff.MusicOnOffClick");
        // With sound turned off, playing MainClick must leave its play count where it was.
        int clicks = TimesPlayed("MainClick");
        AudioManager.instance.Play("MainClick");
        Assert.Equal(clicks, TimesPlayed("MainClick"));

        Host.Start(folder);
        StartSceneManager start = Find<StartSceneManager>("GameManager");
        Assert.False(start.soundsOn || start.musicOn || AudioManager.instance.soundsOn || AudioManager.instance.musicOn);
        // After the restart the third entry of sounds is expected muted, since music was turned
        // off before it.
        Assert.True(AudioManager.instance.sounds[2].source.mute);
        Assert.True(Shown("SoundOff") && Shown("MusicOff"));

        Play("SoundAndMusicOnOff.SoundOnOffClick", "SoundAndMusicOnOff.MusicOnOffClick");
        Host.Start(folder);
        Assert.True(AudioManager.instance.soundsOn && AudioManager.instance.musicOn);
        Assert.False(AudioManager.instance.sounds[2].source.mute);
        Assert.False(Shown("SoundOff") || Shown("MusicOff"));
        AudioManager.instance.Play("MainClick");
        // Expecting 1 rather than clicks + 1 means the play count begins again with each
        // Host.Start.
        Assert.Equal(1, TimesPlayed("MainClick"));
    }

    [Fact]
    public void AudioManagerStaysOneAcrossScenesAndWarnsOfAnUnknownSound()
    {
        Host.Start(folder);
        AudioManager first = AudioManager.instance;
        Play("GameManager.LoadScene 1", "UIControll.BackButtonScene");

        Assert.Same(first, AudioManager.instance);
        // Going back to the start scene must not add a second AudioManager object or play Bg a
        // second time.
        Assert.Single(EngineHost.Objects, o => o.GetComponent<AudioManager>() != null);
        Assert.Equal(1, TimesPlayed("Bg"));
        AudioManager.instance.Play("Fanfare");
        Assert.Contains("Sound: Fanfare not found!", Log);
    }

    [Fact]
    public void ReachedAchievementsCanBeClaimedOnceAndStayClaimedAfterARestart()
    {
        // Score 5000 reaches the 4000 goal but not the 12000 one, 25 stars pass the 20-star goal,
        // and 2 picture puzzles meet theirs, so three can be claimed.
        SaveScore(new ScoreGameData { Score = 5000, Stars = 25, PicturePuzzle = 2 });
        Host.Start(folder);
        Assert.Equal("3", TextOf("Unclaimed"));
        Assert.Equal(new[] { "Score 4000", "Get 20 Stars", "Solve 2 Picture Puzzles" }, Claimable());

        // Claiming the goal that was not reached changes nothing; claiming Score 4000 adds 500,
        // taking 5000 to 5500 and the unclaimed count from 3 to 2.
        Play("Score 12000.ClaimReward", "Score 4000.ClaimReward");
        Assert.Equal("5500", TextOf("Score"));
        Assert.Equal("2", TextOf("Unclaimed"));
        Assert.Equal("Already Claimed", Find<AchievmentComponent>("Score 4000").rewardText.text);

        // A second claim adds nothing, and index 0 of AchievmentsClaimed is the flag kept for
        // Score 4000.
        Play("Score 4000.ClaimReward");
        Host.Start(folder);
        Assert.Equal("5500", TextOf("Score"));
        Assert.Equal(5500, SavedScore().Score);
        Assert.True(SavedScore().AchievmentsClaimed[0]);
        Assert.Equal(new[] { "Get 20 Stars", "Solve 2 Picture Puzzles" }, Claimable());
    }

    [Fact]
    public void AnAchievementUnlocksAtExactlyItsCount()
    {
        // Each count sits at or just under a goal: 3999 is under 4000, 20 stars equals 20, and 4
        // endless wins is under 5, so only the stars goal is met.
        SaveScore(new ScoreGameData { Score = 3999, Stars = 20, EndlessWins = 4 });
        Host.Start(folder);
        Assert.Equal(new[] { "Get 20 Stars" }, Claimable());
        Assert.Equal("1", Find<AchievmentComponent>("Score 4000").AchNumberText.text);
        Assert.Equal("", Find<AchievmentComponent>("Get 20 Stars").AchNumberText.text);
    }

    [Fact]
    public void RegisterEventCountsOneMoreAndRaisesTheAchievementReached()
    {
        SaveScore(new ScoreGameData { EndlessWins = 3 });
        Host.Start(folder);
        AchievementsManager achievements = Find<AchievementsManager>("AchievmentsManager");
        List<string> raised = new List<string>();
        achievements.AchievementUnlocked += (sender, e) => raised.Add(e.Data.Message);

        // Starting from 3, the first call reaches 4 and raises nothing; the second reaches 5 and
        // raises once; the third, at 6, must not raise again.
        achievements.RegisterEvent(AchievementType.Endless);
        Assert.Empty(raised);
        achievements.RegisterEvent(AchievementType.Endless);
        achievements.RegisterEvent(AchievementType.Endless);
        Assert.Equal(new[] { "Solve 5 Endless Puzzles" }, raised);
    }

    [Fact]
    public void ShootersThrowPiecesWithForceAndTheCleanerRemovesThem()
    {
        Host.Start(folder);
        Transform[] shooters = { GameObject.Find("LeftShooter").transform, GameObject.Find("RightShooter").transform, GameObject.Find("TopShooter").transform };
        GameObject shot = null;
        // Steps one frame at a time until a thrown piece appears, giving up after 300 frames.
        for (int frame = 0; shot == null && frame < 300; frame++)
        {
            Host.Run(Time.deltaTime);
            shot = EngineHost.Objects.FirstOrDefault(o => o.name == "PictureShot" || o.name == "NumberShot");
        }

        Assert.Contains(shot.transform.parent, shooters);
        Assert.True(shot.GetComponent<Rigidbody2D>().force.y > 0);
        // Hitting the object named "Celan" must take the piece out of EngineHost.Objects.
        EngineHost.SendCollision(GameObject.Find("Celan"), shot);
        Assert.DoesNotContain(shot, EngineHost.Objects);
    }

    /// <summary>
    /// Returns the names of achievement objects whose ClaimButton child is active, in the order
    /// EngineHost.Objects holds them.
    /// </summary>
    static string[] Claimable()
    {
        return EngineHost.Objects.Where(o => o.GetComponent<AchievmentComponent>() != null && o.transform.Find("ClaimButton").gameObject.activeInHierarchy).Select(o => o.name).ToArray();
    }
}
