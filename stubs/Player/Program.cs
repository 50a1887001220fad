// The Player's command line: dotnet run --project stubs/Player -- [--data DIR] [script]
using System;
using System.IO;

namespace Player
{
    static class Program
    {
        static int Main(string[] args)
        {
            string data = null, script = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else script = Path.GetFullPath(args[i]);       // the Player works in the data folder
            }
            Player player = new Player();
            player.Start(data);
            Console.WriteLine("persistentDataPath: " + player.DataPath);
            TextReader input = script != null ? File.OpenText(script) : Console.In;
            string line;
            while (!player.Quit && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line.Trim());
                string result = player.Run(line);
                if (result != null) Console.WriteLine(result);
            }
            player.Stop();
            return 0;
        }
    }
}
