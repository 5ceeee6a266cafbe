using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace SpaceShooter.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void StartOnThePadReachesGamePadAndSignsInOnIt()
        {
            using (Game game = new Game())
            {
                new GraphicsDeviceManager(game);
                // The first frame pumps SDL's events, which registers the pad with GamePad.
                VirtualGamePad.Attach();
                game.RunOneFrame();
                Assert.True(GamePad.GetState(PlayerIndex.One).IsConnected);
                Assert.Equal(0, GamePad.GetState(PlayerIndex.One).Triggers.Left);

                Assert.True(Guide.IsTrialMode);
                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);

                VirtualGamePad.Read(new StringReader("Start 1\nLeftY 1\nRightTrigger 1\n"));
                GamePadState pad = GamePad.GetState(PlayerIndex.One);
                Assert.Equal(ButtonState.Pressed, pad.Buttons.Start);
                Assert.Equal(1, pad.ThumbSticks.Left.Y);
                Assert.Equal(1, pad.Triggers.Right);

                Guide.ShowSignIn(1, false);
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                Gamer.SignedInGamers.gamers[0] = null;
            }
        }
    }
}
