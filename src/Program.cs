using System;

namespace IronAxe
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Disposing the game after Run returns releases its graphics resources once the loop
            // exits. An exception that escapes the game is shown on the crash log screen.
            try
            {
                using (var game  = new MainGame())
                    game.Run();
            }
            catch (Exception e)
            {
                using (var crash = new CrashDebugGame(e))
                    crash.Run();
            }
        }
    }
}
