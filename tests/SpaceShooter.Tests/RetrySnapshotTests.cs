/*
 * Checks that Game1.SaveTempCheckpoint copies the wingmen's state by pilot number rather than by
 * their place in allyList, fills the ship's health from healthFillUp, and clears
 * StoryManager.newCheckpoint. From checkpoint 33 it leaves the ship on one hit point.
 */
using System.Reflection;
using Honor_in_Vengeance_II;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// Game1.SaveTempCheckpoint, the state a death's retry goes back to.
    /// </summary>
    public class RetrySnapshotTests
    {
        static FieldInfo Field(string name)
        {
            return typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        [Fact]
        public void TheSnapshotFindsWingmenByPilotNumberAndLeavesOneHitPointFromCheckpointThirtyThree()
        {
            using (Game1 game = new Game1())
            {
                Field("healthFillUp").SetValue(game, 10);
                Ally[] allies = (Ally[])Field("allyList").GetValue(game);
                // The array order is reversed against the pilot numbers. The snapshot is expected
                // to match wingmen by pilot number, so the active ally at index 0 becomes ally
                // two.
                allies[0].pilotNumber = 2;
                allies[0].isActive = true;
                allies[1].pilotNumber = 1;
                Visuals visuals = (Visuals)Field("visuals").GetValue(game);
                Ship ship = (Ship)Field("ship").GetValue(game);

                StoryManager.currentCheckpoint = 24;
                StoryManager.newCheckpoint = true;
                game.SaveTempCheckpoint();
                Assert.Equal(new[] { false, true }, new[] { visuals.tempAllyOneAlive, visuals.tempAllyTwoAlive });
                // Health comes from healthFillUp, which is set to 10 above.
                Assert.Equal(10, ship.health);
                Assert.False(StoryManager.newCheckpoint);

                StoryManager.currentCheckpoint = 33;
                // newCheckpoint is already false here, yet the snapshot still records checkpoint
                // 33 and drops the ship's health to 1.
                game.SaveTempCheckpoint();
                Assert.Equal(33, visuals.tempCheckpointNumber);
                Assert.Equal(1, ship.health);
            }
        }
    }
}
