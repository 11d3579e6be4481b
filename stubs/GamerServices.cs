// Stand-in for XNA's gamer services (sign-in and marketplace), which MonoGame does not have.
// Only the members the game calls are here. The game is an unpaid trial: IsTrialMode is true,
// and only a test's own call sets it false. One gamer is signed in on pad one and may buy; the
// marketplace offers the game on the console and sells nothing.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A plain component: there are no services to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary>
        /// True: the game is unpaid. Only a test sets it false, and restores it after.
        /// </summary>
        public static bool IsTrialMode { get; set; } = true;

        /// <summary>
        /// The Guide is never on screen.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Offers the full game to the pad's gamer; nothing is sold, so the game stays in trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: the full game is offered to player {0}; nothing is sold here.", player);
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges { AllowPurchaseContent = true };
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer _playerOne = new SignedInGamer();

        /// <summary>
        /// The gamer signed in on that pad: one on pad one, none (null) on the others.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return index == PlayerIndex.One ? _playerOne : null; }
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
