using System;

namespace IronAxe
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Disposing the game after Run returns releases its graphics resources once the loop
            // exits. An exception that escapes the game shows the crash log screen before the
            // crashed game is disposed, as no second game can run after that. The crash screen is
            // not disposed: that stops the music streamer, and disposing the crashed game would
            // throw.
            using (var game  = new MainGame())
            {
                try
                {
                    game.Run();
                }
                catch (Exception e)
                {
                    new CrashDebugGame(e).Run();
                }
            }
        }
    }
}
