/*
 * Entry point: creates the test game, runs its loop until it exits, and disposes it through the
 * using block.
 */
namespace Oops.Xna.Framework.Testing.App
{
    #region Program Class

    internal static class Program
    {
        #region Methods

        private static void Main( string[] args )
        {
            using ( TestGame game = new TestGame() )
            {
                game.Run();
            }
        }

        #endregion Methods
    }

    #endregion Program Class
}
