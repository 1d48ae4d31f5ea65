/*
 * Checks the picture mode, opened as scene 2. It covers thirty levels with only the first open,
 * three difficulties from 3x3 to 5x5 with a preview, and per-difficulty scores and stars that
 * never lower the best. It also covers the completed panel's buttons, the double score ad, the
 * player's own picture and a restart keeping progress. SolveInOneMove lays the board one right
 * swipe from solved and makes that swipe, so each win below uses one move.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PictureTests : GameTest
{
    PicturePuzzleGameSaver saver;

    void OpenPicture()
    {
        Host.Start(folder);
        Play("GameManager.LoadScene 2");
        saver = Find<PicturePuzzleGameSaver>("LevelManager");
    }

    void SolveInOneMove()
    {
        OneMoveFromSolved();
        Play("swipe 1 1 right");
    }

    [Fact]
    public void ThirtyLevelsWithOnlyLevelOneOpen()
    {
        OpenPicture();
        // Opening the mode writes the level file right away.
        Assert.True(File.Exists(Path.Combine(folder, "GameData.dat")));
        Assert.True(Enumerable.Range(1, 30).All(n => Shown(n.ToString())) && !Shown("31"));
        Assert.True(Find<Button>("1").interactable);
        Assert.False(Find<Button>("2").interactable);

        Play("2.LevelButtonClick");
        Assert.False(Shown("DifficultyHolder"));
        Play("1.LevelButtonClick");
        Assert.True(Shown("DifficultyHolder") && !Shown("LevelsHolder"));
    }

    [Fact]
    public void EachDifficultyGivesAScrambledBoardOfItsSizeWithAPreview()
    {
        OpenPicture();
        for (int difficulty = 1; difficulty <= 3; difficulty++)
        {
            Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick " + difficulty);
            // Difficulty d gives a board of d + 2 rows and columns.
            Assert.Equal(difficulty + 2, Board().Count);
            Assert.All(Board(), row => Assert.Equal(difficulty + 2, row.Length));
            // Fewer than half the pieces may be in place, using integer division: under 4 of 9 on
            // easy, 8 of 16, 12 of 25.
            Assert.True(InPlace(Board()) < (difficulty + 2) * (difficulty + 2) / 2);
            Assert.Equal(300, Find<PictureGameModeController>("PictureGameManager").pictureSprites[0].texture.width);
            // Back closes the board before the next difficulty is tried.
            Play("LevelManager.InGameBackButton");
        }

        // The preview button shows the preview and hides itself; closing swaps them back.
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 1", "PictureGameManager.PerviewImageButton");
        Assert.True(Shown("PerviewImage") && !Shown("PerviewButton"));
        Play("PictureGameManager.ClosePerviewImage");
        Assert.True(!Shown("PerviewImage") && Shown("PerviewButton"));
    }

    [Fact]
    public void SolvingLevelOneOnEasyInOneMoveScoresTwelveHundredAndOpensLevelTwo()
    {
        OpenPicture();
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 1");
        SolveInOneMove();

        // One move on easy scores 1200 and earns one star.
        Assert.Equal("Score: 1200", TextOf("ScoreText"));
        Assert.Equal("Best Score: 1200", TextOf("BestScoreText"));
        Assert.NotEqual("", TextOf("KindWord"));
        Assert.Equal(new[] { 1, 1200 }, new[] { saver.picturePuzzleLevelsStars[0], saver.picturePuzzleLevelsBestScore[0] });
        Assert.True(saver.picturePuzzleLevels[1]);
        ScoreGameData saved = SavedScore();
        Assert.Equal(new[] { 1200, 1, 1 }, new[] { saved.Score, saved.Stars, saved.PicturePuzzle });
        Play("LevelManager.MenuButtonClick");
        Assert.True(Find<Button>("2").interactable);
    }

    [Fact]
    public void EachDifficultyHasItsScoreAndStarsAndBestScoreAndStarsAreNeverLowered()
    {
        OpenPicture();
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 3");
        SolveInOneMove();
        // The same single move on hard scores 13200 with three stars, so score and stars grow with
        // difficulty.
        Assert.Equal("Score: 13200", TextOf("ScoreText"));
        Assert.Equal(3, saver.picturePuzzleLevelsStars[0]);

        // Shuffle resets the move count: after the swipe and shuffle, the one-move solve scores
        // 7600, the same as a fresh one-move medium solve in ARestartKeepsTheLevelsProgress.
        Play("LevelManager.MenuButtonClick", "LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 2", "swipe 2 2 up", "PictureGameManager.Shuffle");
        SolveInOneMove();
        Assert.Equal("Score: 7600", TextOf("ScoreText"));
        // The lower medium score leaves the best at 13200 and the stars at 3.
        Assert.Equal("Best Score: 13200", TextOf("BestScoreText"));
        Assert.Equal(new[] { 3, 13200 }, new[] { saver.picturePuzzleLevelsStars[0], saver.picturePuzzleLevelsBestScore[0] });

        // Retry keeps medium; two extra moves before the one-move solve make three and score 2933.
        Play("LevelManager.RetryButtonClick", "swipe 1 1 left", "swipe 1 1 right");
        SolveInOneMove();
        Assert.Equal("Score: 2933", TextOf("ScoreText"));
        ScoreGameData saved = SavedScore();
        // The saved record keeps hard's 13200 and 3 stars with one picture level counted.
        Assert.Equal(new[] { 13200, 3, 1 }, new[] { saved.Score, saved.Stars, saved.PicturePuzzle });
    }

    [Fact]
    public void PanelButtonsWorkOnlyOnceThePanelIsUpAndNextKeepsTheDifficulty()
    {
        OpenPicture();
        // Next and Retry before a win do nothing, so the medium board stays.
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 2", "LevelManager.NextLevelButtonClick", "LevelManager.RetryButtonClick");
        Assert.Equal(4, Board().Count);
        Assert.False(Shown("PuzzleCompleted"));

        // Back right after a swipe made through Host.Swipe is ignored and the board stays.
        Host.Swipe(1, 1, "left");
        Play("LevelManager.InGameBackButton");
        Assert.Equal(4, Board().Count);

        SolveInOneMove();
        // Next from level one opens level two on medium and clears the panel.
        Play("LevelManager.NextLevelButtonClick");
        Assert.Equal(4, Board().Count);
        Assert.False(Shown("PuzzleCompleted"));
        SolveInOneMove();
        // One move on medium gives level two two stars.
        Assert.Equal(2, saver.picturePuzzleLevelsStars[1]);
        Play("LevelManager.MenuButtonClick");
        Assert.True(Shown("LevelsHolder"));
        Assert.True(Find<Button>("3").interactable);
        Assert.Empty(Board());
    }

    [Fact]
    public void DoubleScoreAndInterstitialsGoThroughTheAdStandIn()
    {
        OpenPicture();
        // A count of 5 shows the interstitial when this game starts.
        PlayerPrefs.SetInt("game", 5);
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 1");
        Assert.Contains("[ad: video]", Output);
        SolveInOneMove();
        Assert.True(Shown("AdsButton"));

        // Doubling 1200 gives 2400, which also becomes the best and saved score.
        Play("PictureGameManager.DoubleScore");
        Assert.Equal("Score: 2400", TextOf("ScoreText"));
        Assert.Equal("Best Score: 2400", TextOf("BestScoreText"));
        Assert.Equal(2400, saver.picturePuzzleLevelsBestScore[0]);
        Assert.Equal(2400, SavedScore().Score);
        Assert.False(Shown("AdsButton"));
    }

    [Fact]
    public void YourPictureCountsAWinForEachPictureAndALevelAfterItScoresAgain()
    {
        OpenPicture();
        PictureGameModeController controller = Find<PictureGameModeController>("PictureGameManager");
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 1");
        SolveInOneMove();
        // With nothing picked, the gallery tap changes nothing.
        Play("LevelManager.MenuButtonClick", "LevelManager.YourPictureButtonClick");
        Assert.True(Shown("LevelsHolder"));
        Assert.Empty(Board());

        // Level one's preview texture, kept to check that the own picture's pieces use another
        // one.
        Texture2D level = controller.PerviewImageHolder.GetComponent<Image>().sprite.texture;
        string picture = Path.Combine(folder, "mine.png");
        File.Copy(Path.Combine(System.AppContext.BaseDirectory, "Resources/Sprites/Img1.png"), picture);
        for (int wins = 1; wins <= 2; wins++)
        {
            // pick sets the path the gallery hands back. Each own picture solved adds one win and
            // shows no completed panel.
            Play("pick " + picture, "LevelManager.YourPictureButtonClick");
            Assert.Equal(3, Board().Count);
            Assert.DoesNotContain(Host.Board(out _).SelectMany(row => row), piece => piece.GetComponentInChildren<SpriteRenderer>().sprite.texture == level);
            SolveInOneMove();
            Assert.Equal(wins, SavedScore().YourPicWins);
            Assert.False(Shown("PuzzleCompleted"));
            Play("LevelManager.InGameBackButton");
        }
        // Own-picture wins leave level one's score and stars alone.
        Assert.Equal(new[] { 1200, 1 }, new[] { SavedScore().Score, SavedScore().Stars });

        // Level two after the own pictures still scores its full 1200 and opens level three.
        Play("LevelManager.LevelButtonClick 2", "LevelManager.DifficultyButtonClick 1");
        SolveInOneMove();
        Assert.Equal("Score: 1200", TextOf("ScoreText"));
        Assert.True(saver.picturePuzzleLevels[2]);
    }

    [Fact]
    public void ARestartKeepsTheLevelsProgress()
    {
        OpenPicture();
        Play("LevelManager.LevelButtonClick 1", "LevelManager.DifficultyButtonClick 2");
        SolveInOneMove();
        OpenPicture();

        // After the restart, level one keeps medium's two stars and best of 7600, with the second
        // star lit and the third dark.
        Assert.Equal(new[] { 2, 7600 }, new[] { saver.picturePuzzleLevelsStars[0], saver.picturePuzzleLevelsBestScore[0] });
        Assert.True(Find<Button>("2").interactable);
        Assert.True(GameObject.Find("1").transform.Find("Star2").gameObject.activeSelf);
        Assert.False(GameObject.Find("1").transform.Find("Star3").gameObject.activeSelf);
    }
}
