using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// Starts the game: `dotnet run --project host [-- DATA_FOLDER]`. Runs frames at 60 a second and
/// takes one typed command a frame from standard input until `quit` or the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.RealTime = true;
        Host.Start(args.Length > 0 ? args[0] : "data");
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted)
        {
            if (!lines.TryTake(out var line)) Host.Frame();
            else if (!Host.Run(line)) break;
        }
        Host.Quit();
    }
}
