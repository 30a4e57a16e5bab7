// The program: starts the game on its host and reads commands, one a line, from standard input
// until `quit`, end of input, or the game quits itself (Application.Quit).
using System;
using System.Globalization;

static class Program
{
    static int Main(string[] args)
    {
        string data = "data";
        int seed = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out seed)) i++;
            else
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- [--data DIR] [--seed N]");
                return 2;
            }
        }

        using (Host host = new Host(data, seed))
        {
            string line;
            while (!host.QuitRequested && (line = Console.ReadLine()) != null) host.Execute(line);
        }
        return 0;
    }
}
