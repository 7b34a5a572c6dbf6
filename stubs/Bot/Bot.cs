// Stand-in for the bot program that starts this updater and that the updater
// restarts on Close. It only writes its current folder to bot_ran.txt there,
// so that one can see it ran.
using System.IO;

namespace Bot
{
    static class Program
    {
        static void Main()
        {
            File.WriteAllText(Path.Combine(Directory.GetCurrentDirectory(), "bot_ran.txt"), Directory.GetCurrentDirectory() + "\n");
        }
    }
}
