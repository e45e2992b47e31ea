// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices, which MonoGame does not have.
// It is a sign-in service, so it is not rebuilt: nobody is ever signed in, the sign-in
// screen shows nothing, and the component only exists so that the game can register it.
// Only the members that the game calls are here.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class Gamer
    {
        /// <summary>
        /// The gamers signed in on each pad; with this stand-in there are none.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// The gamer signed in on a pad, or null when nobody is.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public static class Guide
    {
        /// <summary>
        /// Whether the sign-in screen is showing; this stand-in never shows it.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Would show the sign-in screen; there is no sign-in service here, so nothing shows.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
