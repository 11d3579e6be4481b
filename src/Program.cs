namespace IronAxe
{
    static class Program
    {
        static void Main(string[] args)
        {
            // Disposing the game after Run returns releases its graphics resources once the loop
            // exits.
            using (var game  = new MainGame())
                game.Run();
        }
    }
}
