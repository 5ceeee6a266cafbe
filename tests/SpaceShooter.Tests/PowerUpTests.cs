/*
 * Drives Visuals.CalculatePowerUpHUD with keyboard states alone, one call standing for one game
 * update, and reads the private selection through reflection. xUnit builds a new instance for each
 * test, so every test gets a fresh Visuals, and the constructor restarts the sound and audio so
 * that cue checks see only that test's sounds.
 */
using System.Linq;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The power-up rules of Visuals.CalculatePowerUpHUD, one call an update.
    /// </summary>
    public class PowerUpTests
    {
        readonly Visuals visuals = new Visuals();

        public PowerUpTests()
        {
            Sound.Restart();
            AudioManager.InitializeAudio();
        }

        void Update(params Keys[] keys)
        {
            // An empty GamePadState means only the given keys act in this call. A call with no
            // keys counts as a release.
            visuals.CalculatePowerUpHUD(new GamePadState(), new KeyboardState(keys));
        }

        // X acts on its release.
        void PressX()
        {
            Update(Keys.X);
            Update();
        }

        int SelectedPowerUp()
        {
            // selectedPowerUp is private, so it is read by name. The cast expects an int.
            return (int)typeof(Visuals).GetField("selectedPowerUp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(visuals);
        }

        [Fact]
        public void OnlyAMeterOfExactlyTenBuysAndItActivatesWhatIsOwned()
        {
            // Both 9 and 11 are refused, so the meter must equal 10 exactly, and the refusal
            // leaves the meter untouched and plays the failure cue.
            foreach (int meter in new[] { 9, 11 })
            {
                visuals.powerupMeter = meter;
                PressX();
                Assert.False(visuals.rapidFireAvailable);
                Assert.Equal(meter, visuals.powerupMeter);
                Assert.Equal("sfx_powerupactivationfailed", Sound.ActiveCues().Last().Name);
            }

            visuals.powerupMeter = 10;
            PressX();
            // A first purchase at 10 makes rapid fire available and empties the meter.
            Assert.True(visuals.rapidFireAvailable);
            Assert.Equal(0, visuals.powerupMeter);

            visuals.powerupMeter = 10;
            PressX();
            // When the selected power-up is already owned, X activates it instead of buying it
            // again, and the meter is not spent.
            Assert.Equal("Rapid Fire", visuals.activePowerUp);
            Assert.Equal(10, visuals.powerupMeter);
        }

        [Fact]
        public void InvincibilityWaitsForTheRunningPowerUpToRunOut()
        {
            visuals.activePowerUp = "Rapid Fire";
            visuals.powerUpTimer = 2000;
            visuals.powerupMeter = 10;

            // A held T cycles once.
            Update(Keys.T);
            // A second call with T still down does not advance the selection again. Only a release
            // followed by a new press does.
            Update(Keys.T);
            Update();
            Update(Keys.T);
            Assert.Equal(3, SelectedPowerUp());

            // The full meter keeps the failure sound off.
            PressX();
            Assert.False(visuals.invincibilityAvailable);
            Assert.Equal(10, visuals.powerupMeter);
            Assert.DoesNotContain(Sound.ActiveCues(), cue => cue.Name == "sfx_powerupactivationfailed");

            // The loop depends on each call counting powerUpTimer down. It only ends once the
            // timer reaches zero.
            while (visuals.powerUpTimer > 0)
            {
                Update();
            }
            Assert.Equal("sfx_powerupdepleted", Sound.ActiveCues().Last().Name);
            PressX();
            // With the running power-up over, the same X now buys invincibility and spends the
            // full meter.
            Assert.True(visuals.invincibilityAvailable);
            Assert.Equal(0, visuals.powerupMeter);
        }
    }
}
