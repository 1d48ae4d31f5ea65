/*
 * Base for the game tests. Each test gets a new temporary save folder, deleted on dispose, and
 * captures console output (ad messages) and error output (script logs), restoring both afterwards.
 * Helpers act through the host, look up objects by name and read or write the score file in the
 * same BinaryFormatter format the game uses. Tests run one at a time because Console.SetOut and
 * the host's state are shared across the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game through the example's scenes on a save folder of its own, and reads what the player sees.
public abstract class GameTest : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString());
    readonly StringWriter output = new StringWriter();
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly TextWriter error = Console.Error;

    protected GameTest()
    {
        Directory.CreateDirectory(folder);
        Console.SetOut(output);
        Console.SetError(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Console.SetError(error);
        Directory.Delete(folder, true);
    }

    protected string Output { get { return output.ToString(); } }

    // What the scripts' Debug.Log and LogWarning wrote.
    protected string Log { get { return log.ToString(); } }

    protected void Play(params string[] actions)
    {
        foreach (string action in actions)
            Host.Act(action);
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static string TextOf(string name)
    {
        return Find<UnityEngine.UI.Text>(name).text;
    }

    protected static bool Shown(string name)
    {
        // An object counts as shown when GameObject.Find finds it, and in Unity that lookup skips
        // inactive objects.
        return GameObject.Find(name) != null;
    }

    protected ScoreGameData SavedScore()
    {
        using (FileStream file = File.OpenRead(Path.Combine(folder, "ScoreGameData.dat")))
            return (ScoreGameData)new BinaryFormatter().Deserialize(file);
    }

    protected void SaveScore(ScoreGameData data)
    {
        // A record without the achievements array gets the 30-slot one the start scene creates.
        data.AchievmentsClaimed = data.AchievmentsClaimed ?? new bool[30];
        using (FileStream file = File.Create(Path.Combine(folder, "ScoreGameData.dat")))
            new BinaryFormatter().Serialize(file, data);
    }

    // The board as show prints it: each piece's number, with * when green.
    protected static List<string[]> Board()
    {
        return Host.BoardLabels();
    }

    protected static int InPlace(List<string[]> board)
    {
        // Counts labels equal to their 1-based position in reading order, so on a 3x3 board the
        // bottom right piece must read 9.
        return board.SelectMany(row => row).Select((label, i) => label.TrimEnd('*') == (i + 1).ToString() ? 1 : 0).Sum();
    }

    // Puts every piece in place but the first row, turned one place left: a swipe right on it solves the board.
    protected static void OneMoveFromSolved()
    {
        List<List<GameObject>> board = Host.Board(out MonoBehaviour controller);
        // Sorting by number and cutting into rows of the board's width puts each piece in place;
        // then the first row is turned one place left.
        List<GameObject> pieces = board.SelectMany(row => row).OrderBy(p => int.Parse(Host.PieceLabel(p, controller).TrimEnd('*'))).ToList();
        int columns = board[0].Count;
        for (int i = 0; i < board.Count; i++)
            board[i] = pieces.Skip(i * columns).Take(columns).ToList();
        board[0] = board[0].Skip(1).Concat(board[0].Take(1)).ToList();
        ((dynamic)controller).SetNumbers();
    }

    protected static int TimesPlayed(string sound)
    {
        return Array.Find(AudioManager.instance.sounds, s => s.name == sound).source.timesPlayed;
    }
}
