using System;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The rules under the menus, the new game pages, the tutorial and the objective display,
    /// called once per update as Game1 calls them.
    /// </summary>
    public class MenuRuleTests
    {
        static readonly KeyboardState NoKeys = new KeyboardState();
        static readonly GamePadState Idle = new GamePadState();
        readonly Visuals visuals = new Visuals();

        public MenuRuleTests()
        {
            // Moving through a menu plays its sound.
            Sound.Restart();
            AudioManager.InitializeAudio();
        }

        static GamePadState Pad(float stickY, float rightTrigger, params Buttons[] buttons)
        {
            return new GamePadState(new Vector2(0, stickY), Vector2.Zero, 0, rightTrigger, buttons);
        }

        [Fact]
        public void MenusMoveOnePlacePerPressAndWrapAtBothEnds()
        {
            var menus = new (int Count, Action<GamePadState> Update, Func<int> Selected)[]
            {
                (4, pad => visuals.CalculateSelectedMenuItem(NoKeys, pad), () => visuals.selectedMenuItem),
                (3, pad => visuals.UpdatePauseMenu(pad, NoKeys), () => visuals.selectedMenuItem),
                (9, pad => visuals.UpdateAwardMenu(NoKeys, pad, new MessageBox(), 1), () => visuals.selectedAward),
            };
            foreach (var menu in menus)
            {
                visuals.selectedMenuItem = 1;
                visuals.selectedAward = 1;
                // Held over two updates, Up moves once: from the first item to the last.
                menu.Update(Pad(0, 0, Buttons.DPadUp));
                menu.Update(Pad(0, 0, Buttons.DPadUp));
                Assert.Equal(menu.Count, menu.Selected());
                menu.Update(Idle);
                // The stick moves too: down from the last item to the first.
                menu.Update(Pad(-1, 0));
                Assert.Equal(1, menu.Selected());
                menu.Update(Idle);
            }
        }

        [Fact]
        public void PagesWrapLeftAndRightAndTheCheckpointPassesTheLevelLock()
        {
            MessageBox messageBox = new MessageBox();
            // One level unlocked. Each step is a press and a release.
            foreach ((Buttons button, int item) in new[]
            {
                (Buttons.DPadLeft, 14), (Buttons.DPadRight, 11), (Buttons.DPadLeft, 14), (Buttons.A, 21),
                (Buttons.DPadLeft, 23), (Buttons.DPadRight, 21), (Buttons.A, 31),
                (Buttons.DPadLeft, 32), (Buttons.DPadRight, 31), (Buttons.B, 21), (Buttons.B, 14),
            })
            {
                visuals.UpdateShipLevelSelection(NoKeys, Pad(0, 0, button), messageBox, 0, Matrix.Identity, 1, false);
                visuals.UpdateShipLevelSelection(NoKeys, Idle, messageBox, 0, Matrix.Identity, 1, false);
                Assert.Equal(item, visuals.levelShipSelectedItem);
            }
        }

        [Fact]
        public void TutorialStepsCountInAnyOrderAndTheFlagClearsAfterTheSaveReminder()
        {
            visuals.saveFilePlayerIsANoob = true;
            visuals.UpdateTutorial(Pad(0, 0, Buttons.Back, Buttons.DPadUp));
            Assert.True(visuals.tutorialBackPressed && visuals.tutorialWingmatesCalled);
            // The power-up hint waits for moving and firing.
            Assert.Equal(700, visuals.tutorialFillUpTimer);
            visuals.UpdateTutorial(Pad(0, 1, Buttons.A));
            Assert.Equal(699, visuals.tutorialFillUpTimer);

            // A full meter cuts the power-up hint short; buying and using one leaves the save
            // reminder, shown for 400 updates.
            visuals.powerupMeter = 10;
            visuals.rapidFireAvailable = true;
            visuals.powerUpTimer = 1;
            for (int update = 1; update < 400; update++)
            {
                visuals.UpdateTutorial(Idle);
            }
            Assert.True(visuals.saveFilePlayerIsANoob);
            visuals.UpdateTutorial(Idle);
            Assert.False(visuals.saveFilePlayerIsANoob);
        }

        [Fact]
        public void ObjectiveFadesInOnBackStaysWhileHeldAndFadesOutWhenItsTimeIsUp()
        {
            StoryManager.objectiveDisplayTimer = 0;
            StoryManager.objectiveDisplayColor = Color.Transparent;
            for (int update = 0; update < 60; update++)
            {
                StoryManager.UpdateDisplayObjectives(Pad(0, 0, Buttons.Back));
            }
            Assert.Equal(Color.White, StoryManager.objectiveDisplayColor);

            // The timer runs out 254 updates after Back is let go; the colour then steps down by
            // 5 an update to nothing, where it stays.
            for (int update = 0; update < 254 + 49; update++)
            {
                StoryManager.UpdateDisplayObjectives(Idle);
            }
            Assert.Equal(5, StoryManager.objectiveDisplayColor.A);
            StoryManager.UpdateDisplayObjectives(Idle);
            StoryManager.UpdateDisplayObjectives(Idle);
            Assert.Equal(Color.Transparent, StoryManager.objectiveDisplayColor);
        }
    }
}
