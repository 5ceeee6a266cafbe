/*
 * Plays the game through GameDriver, which runs Game1 frame by frame and feeds it key and pad
 * input. It checks menus, flight commands and transitions by reading Game1's fields, the active
 * audio cues and the 1280 by 720 back buffer. Each test opens its own GameDriver and disposes it
 * at the end. Fly takes a game from the main menu into flight and hands each of its two
 * transitions to a step: Wait only waits for the flag, while Fade and Wipe check every frame's
 * pixels against the transition state.
 */
using System;
using System.Linq;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The title screen, the menus, the new game pages, the wingman command, objectives and hints,
    /// the pause menu and the screen transitions, each played through Game1.
    /// </summary>
    public class MenuPlayTests
    {
        [Fact]
        public void StartOnThePadMakesItTheControllerSignsInAndClearsThePrompt()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Frames(1);
                // The placeholder prompt is a white square at (0, 265).
                Assert.Equal(255, Screen(game)[270 * 1280 + 8].R);
                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);

                // Start both makes the pad the active controller and signs a gamer in on it, and
                // that hides the prompt.
                game.Press("Start");

                Assert.Equal(1, game.Get<int>("activeControllerSet"));
                Assert.Equal(PlayerIndex.One, game.Get<PlayerIndex>("activeController"));
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                Assert.Equal(0, Screen(game)[270 * 1280 + 8].R);
            }
        }

        [Fact]
        public void ExitClosesTheGameOnTheReleaseOfEnter()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                // Keyboard Down, the D-pad and the left stick each move the selection; after the
                // stick is held for two frames and let go, the selection stands at item 4.
                game.Press(Keys.Down);
                game.Press("DPadDown");
                VirtualGamePad.Set("LeftY", -1);
                game.Frames(2);
                VirtualGamePad.Set("LeftY", 0);
                Assert.Equal(4, game.Get<int>("visuals", "selectedMenuItem"));

                // Holding Enter for two frames doesn't exit; the exit comes one frame after the
                // key is released.
                game.Hold(Keys.Enter);
                game.Frames(2);
                Assert.Equal(0, Exiting(game));
                game.Release(Keys.Enter);
                game.Frames(1);
                Assert.Equal(1, Exiting(game));
            }
        }

        [Fact]
        public void AwardsShowTheChosenConditionUntilAAndBGoesBackToTheMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                game.Press("DPadDown");
                game.Press("DPadDown");
                game.Press("A");
                game.Until(() => game.Mode == "awards", 100, "the awards");
                Assert.Equal("HIVII_awardmenuloop", AudioManager.music.Name);

                MessageBox messageBox = game.Get<MessageBox>("messageBox");
                game.Press("DPadDown");
                // After DPadDown moves the highlight, Back opens the message box with message 2
                // for the chosen award.
                game.Press("Back");
                Assert.True(messageBox.isActive);
                Assert.Equal(2, messageBox.message);
                // B does nothing while the condition shows.
                game.Press("B");
                game.Press("A");
                Assert.False(messageBox.isActive);
                Assert.Equal("awards", game.Mode);
                // On the keyboard, D opens the box and A closes it, as Back and A do on the pad.
                game.Press(Keys.D);
                Assert.True(messageBox.isActive);
                game.Press(Keys.A);
                Assert.False(messageBox.isActive);

                game.Press("B");
                game.Until(() => game.Mode == "mainMenu", 100, "the main menu");
                Assert.Equal("HIVII_mainmenuloop", AudioManager.music.Name);
            }
        }

        [Fact]
        public void NewGameRefusesALockedLevelAndStartsWithTheChosenShipAndDifficulty()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                game.Press("A");
                game.Until(() => game.Mode == "shipSelection", 100, "the level page");

                // The level to the right is refused: A leaves the selection at 12 and plays the
                // failure cue.
                game.Press("DPadRight");
                game.Press("A");
                Assert.Equal(12, game.Get<int>("visuals", "levelShipSelectedItem"));
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name == "sfx_powerupactivationfailed");

                game.Press("DPadLeft");
                game.Press("A");
                game.Press("DPadRight");
                game.Press("A");
                game.Press("DPadRight");
                Assert.Equal(32, game.Get<int>("visuals", "levelShipSelectedItem"));
                game.Press("B");
                // B takes the selection back from 32 to 22.
                Assert.Equal(22, game.Get<int>("visuals", "levelShipSelectedItem"));
                game.Press("A");
                game.Press("A");

                // The last two presses start the level with ship numa, difficulty 2 and health 5.
                Assert.True(game.Get<bool>("transitionLevelToIntro"));
                Assert.Equal("numa", game.Get<Ship>("ship").Name);
                Assert.Equal(2, game.Get<int>("difficulty"));
                Assert.Equal(5, game.Get<Ship>("ship").health);
            }
        }

        [Fact]
        public void AKeyAndDPadUpSendTheWingmenOffAndBackWithTheirCue()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                Fly(game, Wait);
                // Either wingman may be shot down meanwhile; the one still flying answers.
                Ally[] allies = game.Get<Ally[]>("allyList");
                Func<Ally[]> flying = () => allies.Where(ally => ally.isActive).ToArray();
                Assert.All(flying(), ally => Assert.True(ally.followingPlayer));

                // Up lifts each wingman in formation toward a height drawn at random, here the
                // higher one; Up again, with the lower one drawn, leaves it where it is.
                FieldInfo random = typeof(Ally).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo height = typeof(Ally).GetField("yOffset", BindingFlags.NonPublic | BindingFlags.Instance);
                for (int i = 0; i < allies.Length; i++)
                {
                    // SetValueDirect through a reference to the array element writes the new
                    // Random into the element itself, which also works if Ally is a value type.
                    // Seed 2 fixes both draws in advance.
                    random.SetValueDirect(__makeref(allies[i]), new Random(2));
                }
                game.Hold(Keys.Up);
                game.Frames(60);
                game.Release(Keys.Up);
                game.Frames(2);
                float[] held = allies.Select(ally => (float)height.GetValue(ally)).ToArray();
                // After 60 frames of Up and two frames to settle, every wingman's offset is above
                // 700; 20 more frames of Up leave the offsets unchanged.
                Assert.All(held, offset => Assert.True(offset > 700));
                game.Hold(Keys.Up);
                game.Frames(20);
                game.Release(Keys.Up);
                Assert.Equal(held, allies.Select(ally => (float)height.GetValue(ally)));

                game.Press(Keys.A, 1);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name.EndsWith("breakformation"));
                // A plays the break-formation cue at once, but the change to followingPlayer shows
                // over the next frames, which is why Until waits for it.
                game.Until(() => flying().All(ally => !ally.followingPlayer), 100, "the wingmen breaking formation");

                game.Press("DPadUp", 1);
                Assert.Contains(Sound.ActiveCues(), cue => cue.Name.EndsWith("formup"));
                Assert.NotEmpty(flying());
                // DPadUp plays the form-up cue and starts every flying wingman on its new command.
                Assert.All(flying(), ally => Assert.True(ally.changingToNewCommand));
            }
        }

        [Fact]
        public void BackShowsTheObjectiveAndTheHintsFollowThePlayer()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                Fly(game, Wait);
                Visuals visuals = game.Get<Visuals>("visuals");
                Rectangle firstHint = new Rectangle(445, 320, 110, 20);

                Assert.True(visuals.saveFilePlayerIsANoob);
                // The first hint is drawn while saveFilePlayerIsANoob holds. Moving with the right
                // trigger sets tutorialPlayerMoved and clears the hint's pixels.
                Assert.True(Bright(Screen(game), firstHint) > 50);
                VirtualGamePad.Set("RightTrigger", 1);
                game.Frames(2);
                VirtualGamePad.Set("RightTrigger", 0);
                game.Frames(1);
                Assert.True(visuals.tutorialPlayerMoved);
                Assert.Equal(0, Bright(Screen(game), firstHint));

                Assert.True(StoryManager.objectiveDisplayTimer < 254);
                VirtualGamePad.Set("Back", 1);
                game.Frames(1);
                // Back sets objectiveDisplayTimer to 254, and the objective text then shows lower
                // on the screen.
                Assert.Equal(254, StoryManager.objectiveDisplayTimer);
                Assert.True(visuals.tutorialBackPressed);
                Assert.True(Bright(Screen(game), new Rectangle(137, 515, 160, 20)) > 50);
                VirtualGamePad.Set("Back", 0);
            }
        }

        [Fact]
        public void PauseComesOnPStartOrUnpluggingAndLeadsToResumeSaveAndTheMenu()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                Fly(game, Wait);

                game.Press(Keys.P, 1);
                Assert.Equal("pauseMenu", game.Mode);
                // Enter on the pause menu's first entry resumes flight.
                game.Press(Keys.Enter, 1);
                Assert.Equal("gameMode", game.Mode);

                // Unplugging the pad pauses the game on the next frame; once the pad is plugged
                // back in, Start resumes.
                VirtualGamePad.Set("Connected", 0);
                game.Frames(1);
                Assert.False(GamePad.GetState(PlayerIndex.One).IsConnected);
                Assert.Equal("pauseMenu", game.Mode);
                VirtualGamePad.Set("Connected", 1);
                game.Press("Start", 1);
                Assert.Equal("gameMode", game.Mode);

                game.Press("Start", 1);
                Assert.Equal("pauseMenu", game.Mode);
                game.Press("DPadDown", 1);
                game.Press("A", 1);
                // One step down and A opens saveGame; B returns to the pause menu after some
                // frames.
                Assert.Equal("saveGame", game.Mode);
                game.Press("B", 1);
                game.Until(() => game.Mode == "pauseMenu", 100, "the pause menu");

                game.Press("DPadDown", 1);
                game.Press("A", 1);
                // The next entry down starts the fade to the main menu and sets exitedGame.
                Assert.True(game.Get<bool>("transitionPauseToMenu"));
                Assert.Equal(1, game.Get<int>("exitedGame"));
            }
        }

        [Fact]
        public void MenusWipeOrDissolveIntoEachOtherAndFadesCoverFlightComingAndGoing()
        {
            using (GameDriver game = new GameDriver())
            {
                game.Press("Start");
                // Start Game wipes to the level page and back; Awards, up twice past Exit,
                // dissolves. Up twice more comes back to Start Game.
                foreach ((string there, string back, string control) in new[]
                {
                    ("transitionMenuToLevel", "transitionLevelToMenu", "transitionControlTextureDiag"),
                    ("transitionMenuToAwards", "transitionAwardsToMenu", "transitionControlTextureDissolve"),
                })
                {
                    // A opens the page with the given transition and B returns with the reverse
                    // one; both use the same control texture.
                    game.Press("A", 1);
                    Wipe(game, there, control);
                    game.Press("B", 1);
                    Wipe(game, back, control);
                    game.Press("DPadUp");
                    game.Press("DPadUp");
                }

                // With Fade as the step, the fades into the intro and into flight are checked
                // pixel by pixel.
                Fly(game, Fade);
                game.Press(Keys.P);
                // Up then Enter picks the pause-menu entry that quits to the main menu.
                game.Press(Keys.Up);
                game.Press(Keys.Enter);
                Fade(game, "transitionPauseToMenu");
                Assert.Equal("mainMenu", game.Mode);
            }
        }

        /// <summary>
        /// From the main menu: level one, the first ship, normal difficulty, the intro skipped with
        /// A. The given step is taken through the fade into the intro and the fade into flight.
        /// </summary>
        static void Fly(GameDriver game, Action<GameDriver, string> through)
        {
            game.Press("A");
            game.Until(() => game.Mode == "shipSelection", 100, "the level page");
            game.Press("A");
            game.Press("A");
            game.Press("A");
            through(game, "transitionLevelToIntro");
            // The A that started the game must be seen released in the intro before A skips it.
            game.Frames(2);
            game.Press("A", 1);
            through(game, "transitionIntroToGame");
            Assert.Equal("gameMode", game.Mode);
        }

        static void Wait(GameDriver game, string transition)
        {
            // Waits up to 200 frames for the transition's flag to turn false.
            game.Until(() => !game.Get<bool>(transition), 200, transition);
        }

        /// <summary>
        /// Steps through a fade, checking that each frame is darkened over the whole screen by the
        /// fader's alpha.
        /// </summary>
        static void Fade(GameDriver game, string transition)
        {
            int covered = 0;
            while (game.Get<bool>(transition))
            {
                game.Frames(1);
                int alpha = game.Get<Color>("transitionFader").A;
                // The brightest channel anywhere must not exceed 256 - alpha; at alpha 200, no
                // channel may be above 56.
                Assert.InRange(Screen(game).Max(pixel => Math.Max(pixel.R, Math.Max(pixel.G, pixel.B))), 0, 256 - alpha);
                // Counting frames that are more than half covered shows the fade really darkened
                // the screen and didn't end at once.
                covered += alpha > 128 ? 1 : 0;
            }
            Assert.True(covered > 0);
        }

        /// <summary>
        /// Steps through a wipe or dissolve, checking each composed frame against the two captured
        /// screens: the new one shows where the control texture is above the falling position, the
        /// old one where it is below. Pixels whose control texels straddle the position are skipped.
        /// </summary>
        static void Wipe(GameDriver game, string transition, string controlTexture)
        {
            Color[] control = Pixels(game, game.Get<Texture2D>(controlTexture));
            Color[] before = null, after = null;
            int shownNew = 0, shownOld = 0;
            while (game.Get<bool>(transition))
            {
                game.Frames(1);
                // Only frames where the transition is still on and numOfTransitionRenderTargetsSet
                // is 3 are checked.
                if (!game.Get<bool>(transition) || game.Get<int>("numOfTransitionRenderTargetsSet") != 3)
                {
                    continue;
                }
                // The old and new screens are read once, on the first checked frame, and reused
                // for every later one.
                before = before ?? Pixels(game, game.Get<RenderTarget2D>("transitionRenderTargetOne"));
                after = after ?? Pixels(game, game.Get<RenderTarget2D>("transitionRenderTargetTwo"));
                // The position is scaled to the texels' 0–255 range, so 0.4 gives 102.
                int position = (int)(game.Get<float>("currentTransitionPosition") * 255);
                Color[] shown = Screen(game);
                // The control texture is a tenth of the screen's size; a pixel's sample blends the
                // four texels around it.
                for (int y = 5; y < 715; y++)
                {
                    for (int x = 5; x < 1275; x++)
                    {
                        // The 5-pixel margins keep texel + 1 and texel + 128 inside the 128 by 72
                        // control texture; at x = 1274, y = 714 the texel is 70 * 128 + 126.
                        int i = y * 1280 + x, texel = (y - 5) / 10 * 128 + (x - 5) / 10;
                        int[] texels = { control[texel].R, control[texel + 1].R, control[texel + 128].R, control[texel + 129].R };
                        // Pixels that match on both screens prove nothing and are skipped. If all
                        // four texels are above position + 1, the new screen must show; if all are
                        // below position - 1, the old one must; pixels in between are skipped
                        // because their sample may blend both.
                        if (Rgb(before[i]) == Rgb(after[i]))
                        {
                        }
                        else if (texels.Min() > position + 1)
                        {
                            Assert.Equal(Rgb(after[i]), Rgb(shown[i]));
                            shownNew++;
                        }
                        else if (texels.Max() < position - 1)
                        {
                            Assert.Equal(Rgb(before[i]), Rgb(shown[i]));
                            shownOld++;
                        }
                    }
                }
            }
            // Both sides must have been seen at least once, or the wipe never showed a split.
            Assert.True(shownNew > 0 && shownOld > 0);
        }

        static uint Rgb(Color color)
        {
            // Color's packed value keeps red, green and blue in its low three bytes, so the mask
            // drops alpha and compares colour only.
            return color.PackedValue & 0xFFFFFF;
        }

        /// <summary>
        /// Reads a texture back. GetData binds it behind the device's back, so the device is told
        /// to bind its textures again before the game's next draw.
        /// </summary>
        static Color[] Pixels(GameDriver game, Texture2D texture)
        {
            Color[] pixels = new Color[texture.Width * texture.Height];
            texture.GetData(pixels);
            game.Game.GraphicsDevice.Textures[0] = null;
            game.Game.GraphicsDevice.Textures[1] = null;
            return pixels;
        }

        static Color[] Screen(GameDriver game)
        {
            Color[] pixels = new Color[1280 * 720];
            // The back buffer is 1280 by 720 and is stored row by row, so pixel (x, y) is at y *
            // 1280 + x.
            game.Game.GraphicsDevice.GetBackBufferData(pixels);
            return pixels;
        }

        /// <summary>
        /// The number of near-white pixels in the area, as drawn text leaves.
        /// </summary>
        static int Bright(Color[] screen, Rectangle area)
        {
            int count = 0;
            for (int y = area.Top; y < area.Bottom; y++)
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    Color pixel = screen[y * 1280 + x];
                    // Only pixels above 200 in all three channels are counted.
                    count += pixel.R > 200 && pixel.G > 200 && pixel.B > 200 ? 1 : 0;
                }
            }
            return count;
        }

        /// <summary>
        /// Game.Exit asks the platform to end Game.Run's loop.
        /// </summary>
        static int Exiting(GameDriver game)
        {
            // Reads Game's private Platform field through reflection, then that platform's private
            // _isExiting as an int; both names must match the framework build in use.
            object platform = typeof(Game).GetField("Platform", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game.Game);
            return (int)platform.GetType().GetField("_isExiting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(platform);
        }
    }
}
