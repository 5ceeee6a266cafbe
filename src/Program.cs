using System;
using Stubs;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// The start: makes the game, plugs in the controller stand-in (driven from standard input)
    /// and runs it.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            using (Game1 game = new Game1())
            {
                VirtualGamePad.Attach();
                VirtualGamePad.ReadStandardInput();
                game.Run();
            }
        }
    }
}
