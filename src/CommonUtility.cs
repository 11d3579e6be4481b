/*
 * Extension on PlayerIndex reporting whether that controller's signed-in gamer may buy content;
 * false when no gamer is signed in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace IronAxe
{
    public static class CommonUtility
    {
        public static bool CanBuyGame(this PlayerIndex player)
        {
            var gamer = Gamer.SignedInGamers[player];
            return gamer != null ? gamer.Privileges.AllowPurchaseContent : false;
        }
    }
}
