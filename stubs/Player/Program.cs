// The host's entry point: boots the game, then runs one command a line from standard input.
using System;

namespace BlackHole.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Boot();
            Console.Write(Host.Errors());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string output = Host.Run(line);
                if (output.Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(output);
                Console.Write(Host.Errors());
            }
        }
    }
}
