/*
 * Checks the challenges mode, opened as scene 3 on a fresh save folder. It covers the 55 levels
 * read from the level file, which levels are unlocked, how moves turn into score and stars, and
 * the completed panel's buttons. It also covers the ad offers and that progress survives a
 * restart. Each test starts the host, reads the level saver from the LevelManager object, then
 * plays actions and reads labels, the board and the saved score file.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengesTests : GameTest
{
    ChallengesGameSaver saver;

    void OpenChallenges()
    {
        Host.Start(folder);
        Play("GameManager.LoadScene 3");
        saver = Find<ChallengesGameSaver>("LevelManager");
    }

    [Fact]
    public void TheLevelFileGivesFiftyFiveUnsolvedLevelsGrowingFromThreeByThree()
    {
        OpenChallenges();
        // Each level is a list of rows of numbers; the par move counts are kept in a parallel
        // list.
        List<List<List<int>>> levels = saver.challengeLevelsNumbers;

        Assert.Equal(55, levels.Count);
        Assert.Equal(55, saver.challengeLevelsMoves.Count);
        Assert.Equal(1, saver.challengeLevelsMoves[0]);
        Assert.All(saver.challengeLevelsMoves, par => Assert.InRange(par, 1, 8));
        // Level one is the solved 3x3 with its last row turned one place left, so one right swipe
        // turns 8 9 7 into 7 8 9, matching its par of 1.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 8, 9, 7 }, levels[0].SelectMany(row => row));
        Assert.Equal(6, levels[54].Count);
        foreach (List<List<int>> level in levels)
        {
            Assert.All(level, row => Assert.Equal(level[0].Count, row.Count));
            Assert.NotEqual(Enumerable.Range(1, level.Count * level[0].Count), level.SelectMany(row => row));
        }
    }

    [Fact]
    public void OnlyLevelOneIsOpenAndALockedLevelCannotBeTapped()
    {
        OpenChallenges();
        Assert.True(Find<Button>("1").interactable);
        Assert.False(GameObject.Find("1").transform.Find("Lock").gameObject.activeSelf);
        Assert.False(Find<Button>("2").interactable);
        Assert.True(GameObject.Find("2").transform.Find("Lock").gameObject.activeSelf);

        // Tapping a locked level does nothing: the list stays and no board is built.
        Play("2.LevelButtonClick");
        Assert.True(Shown("LevelsHolder"));
        Assert.Empty(Board());

        Play("1.LevelButtonClick");
        Assert.Equal("Solve it in 1 moves", TextOf("NumberOfMoves"));
        // Labels carry * on pieces already in place, so the first two rows are green.
        Assert.Equal(new[] { "1*", "2*", "3*", "4*", "5*", "6*", "8", "9", "7" }, Board().SelectMany(row => row));
    }

    [Fact]
    public void SolvingLevelOneInItsParScoresAHundredWithThreeStarsAndOpensLevelTwo()
    {
        OpenChallenges();
        // swipe 3 1 right turns the third row right and solves level one in its par of one move.
        Play("LevelManager.LevelButtonClick 1", "swipe 3 1 right", "show");

        Assert.Equal("Score: 100", TextOf("ScoreText"));
        Assert.Equal("Best Score: 100", TextOf("BestScoreText"));
        Assert.NotEqual("", TextOf("KindWord"));
        Assert.All(new[] { "Star1", "Star2", "Star3" }, star => Assert.Equal("StarFadeIn", Find<Animator>(star).playedState));
        Assert.Equal(3, saver.challengeLevelsStars[0]);
        Assert.Equal(1, saver.challengeLevelsPlayerMoves[0]);
        Assert.True(saver.challengeLevels[1]);
        Assert.False(Shown("LevelsHolder"));
        Play("LevelManager.MenuButtonClick");
        Assert.True(Find<Button>("2").interactable);
        ScoreGameData saved = SavedScore();
        // The score file holds the level's best score, its stars and one solved challenge.
        Assert.Equal(new[] { 100, 3, 1 }, new[] { saved.Score, saved.Stars, saved.ChallengesPuzzle });
    }

    [Fact]
    public void StarsFollowTheMovesAndNeitherStarsNorBestScoreAreEverLowered()
    {
        OpenChallenges();
        // Three moves against a par of one give 100/3, shown as 33, and one star.
        Play("LevelManager.LevelButtonClick 1", "swipe 1 1 up", "swipe 1 1 down", "swipe 3 1 right");
        Assert.Equal("Score: 33", TextOf("ScoreText"));
        Assert.Equal(1, saver.challengeLevelsStars[0]);

        // Two moves give 50 and two stars, and the saved score and stars follow.
        Play("LevelManager.RetryButtonClick", "swipe 3 1 left", "swipe 3 1 left");
        Assert.Equal("Score: 50", TextOf("ScoreText"));
        Assert.Equal(2, saver.challengeLevelsStars[0]);
        Assert.Equal(new[] { 50, 2 }, new[] { SavedScore().Score, SavedScore().Stars });

        Play("LevelManager.RetryButtonClick", "swipe 3 1 right");
        // A worse run after the 100 still shows its own 33, but stars, best score and best move
        // count stay at 3, 100 and 1.
        Play("LevelManager.RetryButtonClick", "swipe 1 1 up", "swipe 1 1 down", "swipe 3 1 right");
        Assert.Equal("Score: 33", TextOf("ScoreText"));
        Assert.Equal("Best Score: 100", TextOf("BestScoreText"));
        Assert.Equal(new[] { 3, 100, 1 }, new[] { saver.challengeLevelsStars[0], saver.challengeLevelsBestScore[0], saver.challengeLevelsPlayerMoves[0] });
        ScoreGameData saved = SavedScore();
        Assert.Equal(new[] { 100, 3, 1 }, new[] { saved.Score, saved.Stars, saved.ChallengesPuzzle });
    }

    [Fact]
    public void PanelButtonsWorkOnlyOnceThePanelIsUpAndInGameButtonsGoBackOrRetry()
    {
        OpenChallenges();
        // Next and Menu before a win do nothing, so the 3x3 board stays.
        Play("LevelManager.LevelButtonClick 1", "LevelManager.NextLevelButtonClick", "LevelManager.MenuButtonClick");
        Assert.Equal(3, Board().Count);

        // The in-game retry rebuilds the level and resets the move count to 0.
        Play("swipe 1 1 left", "LevelManager.InGameRetryButtonClick");
        Assert.Equal(new[] { "1*", "2*", "3*" }, Board()[0]);
        Assert.Equal(0, Find<ChallengesGameController>("ChallengesGameManager").numberOfPlayerMoves);

        // Back is ignored right after a swipe made straight through Host.Swipe, and works on the
        // next tap.
        Host.Swipe(1, 1, "left");
        Play("LevelManager.InGameBackButton");
        Assert.False(Shown("LevelsHolder"));
        Play("LevelManager.InGameBackButton");
        Assert.True(Shown("LevelsHolder"));
        Assert.False(Shown("ChallengesGameManager"));

        Play("LevelManager.LevelButtonClick 1", "swipe 3 1 right", "LevelManager.NextLevelButtonClick");
        Assert.Equal(saver.challengeLevelsNumbers[1].SelectMany(row => row).Select(n => n.ToString()), Board().SelectMany(row => row).Select(p => p.TrimEnd('*')));

        // Level 55 is the last, so Next after solving it plays Negative and leaves the panel up.
        Play("LevelManager.InGameBackButton", "LevelManager.LevelButtonClick 55");
        OneMoveFromSolved();
        Play("swipe 1 1 right", "LevelManager.NextLevelButtonClick");
        Assert.Equal(1, TimesPlayed("Negative"));
        Assert.True(Shown("PuzzleCompleted"));
    }

    [Fact]
    public void EveryThirdCompletionOffersDoubleScoreThroughARewardedAd()
    {
        OpenChallenges();
        // This completion, scored 50 for two moves against a par of one, brings up the ad button.
        Play("LevelManager.LevelButtonClick 1", "swipe 3 1 left", "swipe 3 1 left");
        Assert.True(Shown("AdsButton"));

        // Doubling 50 gives 100, which also becomes the best and the saved score, and the button
        // is hidden.
        Play("ChallengesGameManager.DoubleScore");
        Assert.Contains("[ad: rewardedVideo]", Output);
        Assert.Equal("Score: 100", TextOf("ScoreText"));
        Assert.Equal("Best Score: 100", TextOf("BestScoreText"));
        Assert.Equal(100, saver.challengeLevelsBestScore[0]);
        Assert.Equal(100, SavedScore().Score);
        Assert.False(Shown("AdsButton"));

        Play("LevelManager.RetryButtonClick", "swipe 3 1 right");
        Assert.False(Shown("AdsButton"));
    }

    [Fact]
    public void EverySixthGameStartedShowsAnInterstitial()
    {
        OpenChallenges();
        // A stored game count of 5 makes the next game started show the interstitial.
        PlayerPrefs.SetInt("game", 5);
        Play("LevelManager.LevelButtonClick 1");
        Assert.Contains("[ad: video]", Output);
    }

    [Fact]
    public void ARestartKeepsEveryLevelsState()
    {
        OpenChallenges();
        Play("LevelManager.LevelButtonClick 1", "swipe 3 1 right");
        OpenChallenges();

        Assert.Equal(2, Log.Split("Could not find file").Length - 1);
        Assert.Equal(55, saver.challengeLevelsNumbers.Count);
        Assert.Equal(new[] { 3, 100, 1 }, new[] { saver.challengeLevelsStars[0], saver.challengeLevelsBestScore[0], saver.challengeLevelsPlayerMoves[0] });
        Assert.True(Find<Button>("2").interactable);
        Assert.False(Find<Button>("3").interactable);
        // Star3 lit on level one's button shows that the three stars came back from the save.
        Assert.True(GameObject.Find("1").transform.Find("Star3").gameObject.activeSelf);
    }
}
