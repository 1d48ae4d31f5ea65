using System;

// dotnet run --project example [saveFolder]: loads the start scene, then plays the actions read from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : "save");
        string action;
        while ((action = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + action);
            Host.Act(action);
        }
    }
}
