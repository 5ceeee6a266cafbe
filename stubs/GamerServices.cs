// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox 360 profile, Guide and marketplace
// services, which MonoGame does not have. It holds only what the game calls: the game runs as a
// trial, nobody is signed in until the Guide's sign-in signs in one local profile, there is no
// Live service, and the Guide never covers the screen.
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The presence values are the ones the game casts from numbers.
    /// </summary>
    public enum GamerPresenceMode
    {
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public abstract class Gamer
    {
        /// <summary>
        /// The profile signed in on each pad, or null when nobody is.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public GamerPresence Presence { get; } = new GamerPresence();

        /// <summary>
        /// A local profile only: there is no Live service.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }
    }

    public static class Guide
    {
        /// <summary>
        /// The game is never bought here, so it stays a trial. Only a test may change this.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// The sign-in and marketplace screens finish at once, so the Guide is never shown.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs one local profile in on the pad that asked. The title screen asks while Start is
        /// held and then reads the last pad it found holding Start, so that pad is taken; other
        /// callers ask after A is released, so the first connected pad is taken. Without a
        /// connected pad nobody can sign in.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            int pad = -1;
            for (int i = 3; i >= 0; i--)
            {
                if (GamePad.GetState((PlayerIndex)i).IsConnected)
                {
                    pad = i;
                }
            }

            for (int i = 0; i <= 3; i++)
            {
                if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                {
                    pad = i;
                }
            }

            if (pad >= 0 && Gamer.SignedInGamers.gamers[pad] == null)
            {
                Gamer.SignedInGamers.gamers[pad] = new SignedInGamer();
            }
        }

        /// <summary>
        /// There is no marketplace, so nothing is bought and the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    /// <summary>
    /// The Xbox services need no updating here.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
