/*
 * Checks Awards.CheckAvailableAwards, which records each call's ship, level, difficulty, kill
 * count and final flag in Awards' static fields and turns an award on once its condition holds.
 * The flags build up across calls, so the constructor clears them before each test, and every test
 * then reads the public fields directly.
 */
using System.Reflection;
using Honor_in_Vengeance_II;
using Xunit;

namespace SpaceShooter.Tests
{
    public class AwardsTests
    {
        public AwardsTests()
        {
            // Awards keeps everything in statics and nothing clears them, so each test starts clean.
            foreach (FieldInfo field in typeof(Awards).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // SetValue with false throws if a public static field isn't a bool, so adding any
                // other kind of public static field to Awards would break every test here.
                field.SetValue(null, false);
            }
        }

        [Fact]
        public void ShipAwardNeedsEveryLevelBeatenWithThatShip()
        {
            Awards.CheckAvailableAwards("ghoul", 1, 1, 0, false);
            Awards.CheckAvailableAwards("ghoul", 3, 1, 0, false);
            Assert.False(Awards.awardTwoGhoul);

            // Level 2 flown with numa doesn't fill the gap in ghoul's record, because the levels
            // are tracked separately for each ship.
            Awards.CheckAvailableAwards("numa", 2, 1, 0, false);
            Assert.False(Awards.awardTwoGhoul);

            Awards.CheckAvailableAwards("ghoul", 2, 1, 0, false);
            Assert.True(Awards.awardTwoGhoul);
            Assert.False(Awards.awardThreeNuma);
        }

        [Fact]
        public void ShipNamesMatchExactly()
        {
            for (int level = 1; level <= 3; level++)
            {
                Awards.CheckAvailableAwards("Jarter", level, 1, 0, false);
            }
            // Matching is case-sensitive: Jarter on all three levels grants nothing, while jarter
            // grants the award.
            Assert.False(Awards.awardFourBig);

            for (int level = 1; level <= 3; level++)
            {
                Awards.CheckAvailableAwards("jarter", level, 1, 0, false);
            }
            Assert.True(Awards.awardFourBig);
        }

        [Fact]
        public void OnlyDifficultyTwoCountsAsHardcore()
        {
            for (int level = 1; level <= 3; level++)
            {
                Awards.CheckAvailableAwards("ghoul", level, 1, 0, false);
            }
            // Difficulty 1 on every level leaves the hardcore award off; the same levels at
            // difficulty 2 grant it.
            Assert.False(Awards.awardSixHxc);

            for (int level = 1; level <= 3; level++)
            {
                Awards.CheckAvailableAwards("ghoul", level, 2, 0, false);
            }
            Assert.True(Awards.awardSixHxc);
        }

        [Fact]
        public void ACasualtyKeepsFlagsEarnedOnOtherLevels()
        {
            Awards.CheckAvailableAwards("ghoul", 1, 1, 0, true);
            Awards.CheckAvailableAwards("ghoul", 2, 1, 0, false);
            Awards.CheckAvailableAwards("ghoul", 3, 1, 0, true);
            // Level 2 was finished with false as the last argument, so the award waits. Finishing
            // level 2 again with true grants it without replaying levels 1 and 3.
            Assert.False(Awards.awardSevenNoAllyCas);

            Awards.CheckAvailableAwards("ghoul", 2, 1, 0, true);
            Assert.True(Awards.awardSevenNoAllyCas);
        }

        [Fact]
        public void FinishingLevelThreeGrantsFirstTimeAndNoDeathOnlyWhenNeverDied()
        {
            Awards.CheckAvailableAwards("ghoul", 3, 1, 0, false);
            Assert.True(Awards.awardOneFirstTime);
            // Finishing level 3 grants the first-time award by itself; the no-death award also
            // needs playerNeverDied.
            Assert.False(Awards.awardFiveNoDie);

            Awards.playerNeverDied = true;
            Awards.CheckAvailableAwards("ghoul", 2, 1, 0, false);
            Assert.False(Awards.awardFiveNoDie);
            Awards.CheckAvailableAwards("ghoul", 3, 1, 0, false);
            Assert.True(Awards.awardFiveNoDie);
        }

        [Fact]
        public void KillTotalsGrantTheirThresholds()
        {
            // Level 0 passes kill totals alone: 99 stays below the first threshold, 120 passes it
            // but not the second, 500 reaches the second, and no level award is granted.
            Awards.CheckAvailableAwards("ghoul", 0, 1, 99, false);
            Assert.False(Awards.awardEight100Enemies);

            Awards.CheckAvailableAwards("ghoul", 0, 1, 120, false);
            Assert.True(Awards.awardEight100Enemies);
            Assert.False(Awards.awardNine500Enemies);

            Awards.CheckAvailableAwards("ghoul", 0, 1, 500, false);
            Assert.True(Awards.awardNine500Enemies);
            Assert.False(Awards.awardOneFirstTime);
        }
    }
}
