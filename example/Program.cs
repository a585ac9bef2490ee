using System;

namespace Example
{
    /// <summary>
    /// The Unity player's part: boots the persistent objects, loads the first scene (TitleScene, or the
    /// scene named on the command line) and runs the commands read from standard input, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Player.Start(args.Length > 0 ? args[0] : "TitleScene", Console.Out);
            string line;
            while (!Player.Quit && (line = Console.ReadLine()) != null)
            {
                Player.Execute(line);
            }
            return 0;
        }
    }
}
