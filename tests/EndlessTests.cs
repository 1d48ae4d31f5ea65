/*
 * Checks the endless mode, opened as scene 1. It covers the scrambled board with its in-place
 * pieces marked green, and row and column swipes that wrap round. It also covers the lock between
 * swipes, wins counted into the score file, and the reset menu that sizes the board, and the
 * shuffle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests : GameTest
{
    void OpenEndless()
    {
        Host.Start(folder);
        Play("GameManager.LoadScene 1");
    }

    [Fact]
    public void OpeningShowsAScrambledThreeByThreeBoardWithThePiecesInPlaceGreen()
    {
        OpenEndless();
        List<string[]> board = Board();

        Assert.Equal(3, board.Count);
        Assert.All(board, row => Assert.Equal(3, row.Length));
        // InPlace compares each label with its 1-based position in reading order, so at most three
        // of nine may match after a scramble.
        Assert.True(InPlace(board) <= 3);
        string[] pieces = board.SelectMany(row => row).ToArray();
        // A piece is green exactly when its number matches its position.
        for (int i = 0; i < 9; i++)
            Assert.Equal(pieces[i].TrimEnd('*') == (i + 1).ToString(), pieces[i].EndsWith("*"));
    }

    [Fact]
    public void EverySixthGameStartedShowsAnInterstitial()
    {
        Host.Start(folder);
        // With the count at 4, opening the scene makes 5 and shows no ad; a reset makes 6 and
        // shows the interstitial.
        PlayerPrefs.SetInt("game", 4);
        Play("GameManager.LoadScene 1");
        Assert.DoesNotContain("[ad: video]", Output);

        Play("UIControll.ResetInGameButton", "UIControll.ResetGame");
        Assert.Contains("[ad: video]", Output);
        Assert.Equal(6, PlayerPrefs.GetInt("game"));
    }

    [Fact]
    public void SwipesTurnARowOrAColumnOnePlaceWithWrapRound()
    {
        OpenEndless();
        List<string[]> before = Board();
        Play("swipe 1 1 left");
        List<string[]> after = Board();
        // A left swipe on row 1 moves each piece one place left and the first to the end, so 4 7 2
        // becomes 7 2 4.
        Assert.Equal(before[0].Skip(1).Concat(before[0].Take(1)).Select(Number), after[0].Select(Number));
        Assert.Equal(before[1], after[1]);

        Play("swipe 2 3 down");
        List<string[]> down = Board();
        // swipe 2 3 down turns column 3 down, so the bottom piece goes to the top.
        Assert.Equal(new[] { after[2][2], after[0][2], after[1][2] }.Select(Number), down.Select(row => Number(row[2])));
        Assert.Equal(after.Select(row => row[0]), down.Select(row => row[0]));
        // Green marks follow the pieces' new positions after both swipes.
        Assert.Equal(9 - down.SelectMany(row => row).Count(p => !p.EndsWith("*")), InPlace(down));
    }

    [Fact]
    public void ASecondSwipeWithinTheOneSecondLockIsIgnored()
    {
        OpenEndless();
        List<string[]> before = Board();
        Host.Swipe(1, 1, "left");
        Host.Swipe(1, 1, "left");
        // Three seconds of play let the first swipe finish, and the board shows a single turn.
        Host.Run(3f);
        Assert.Equal(before[0].Skip(1).Concat(before[0].Take(1)).Select(Number), Board()[0].Select(Number));
    }

    [Fact]
    public void ASolvedBoardCountsOneWinOnceAndAShuffledBoardCountsAgain()
    {
        OpenEndless();
        OneMoveFromSolved();
        Play("swipe 1 1 right");
        Assert.Equal(9, InPlace(Board()));
        Assert.Equal(1, SavedScore().EndlessWins);

        // Unsolving and solving the same board again counts no second win; only a shuffle allows
        // another.
        Play("swipe 1 1 left", "swipe 1 1 right");
        Assert.Equal(1, SavedScore().EndlessWins);

        Play("EndlesGameController.Shuffle");
        Assert.True(InPlace(Board()) <= 3);
        OneMoveFromSolved();
        Play("swipe 1 1 right");
        Assert.Equal(2, SavedScore().EndlessWins);
    }

    [Fact]
    public void TwoByNBoardsCountNoWin()
    {
        OpenEndless();
        Play("UIControll.ResetInGameButton", "UIControll.RowMinus", "UIControll.ResetGame");
        Assert.Equal(2, Board().Count);
        OneMoveFromSolved();
        Play("swipe 1 1 right");
        // A solved 2x3 board, all six pieces in place, still counts no win.
        Assert.Equal(6, InPlace(Board()));
        Assert.Equal(0, SavedScore().EndlessWins);
    }

    [Fact]
    public void TheResetMenuHidesTheBoardAndChangesTheSizeBetweenTwoAndNine()
    {
        OpenEndless();
        Play("UIControll.ResetInGameButton");
        Assert.Empty(Board());
        Assert.True(Shown("ResetMenu") && !Shown("InGameButtons"));

        Play("UIControll.RowMinus", "UIControll.RowMinus");
        Assert.Equal("2", TextOf("Rows"));
        // RowMinus below two plays Negative and keeps 2; ColumnsPlus reaches 9 from 3 in six taps,
        // and the seventh plays Negative.
        Assert.Equal(1, TimesPlayed("Negative"));
        for (int i = 0; i < 7; i++)
            Play("UIControll.ColumnsPlus");
        Assert.Equal("9", TextOf("Columns"));
        Assert.Equal(2, TimesPlayed("Negative"));

        Play("UIControll.BackButton");
        // Back drops the menu's changes, keeping the 3x3 board, which swipes again.
        Assert.Equal(3, Board().Count);
        Assert.True(!Shown("ResetMenu") && Shown("InGameButtons"));
        List<string[]> before = Board();
        Play("swipe 3 3 left");
        Assert.Equal(before[2].Skip(1).Concat(before[2].Take(1)).Select(Number), Board()[2].Select(Number));

        Play("UIControll.ResetInGameButton");
        // The menu shows the board's size again, not the discarded 2 by 9.
        Assert.Equal(new[] { "3", "3" }, new[] { TextOf("Rows"), TextOf("Columns") });
        Play("UIControll.RowMinus", "UIControll.ColumnsPlus", "UIControll.ResetGame");
        Assert.Equal(2, Board().Count);
        Assert.Equal(4, Board()[0].Length);
    }

    [Fact]
    public void ShuffleScramblesTheBoardAgainWithThePiecesAnimations()
    {
        OpenEndless();
        OneMoveFromSolved();
        Play("swipe 1 1 right", "EndlesGameController.Shuffle");

        Assert.True(InPlace(Board()) <= 3);
        Assert.All(Host.Board(out _).SelectMany(row => row), piece => Assert.StartsWith("Rotate", piece.GetComponent<Animator>().playedState));
    }

    static string Number(string label)
    {
        return label.TrimEnd('*');
    }
}
