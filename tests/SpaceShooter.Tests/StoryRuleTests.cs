/*
 * Drives StoryManager.ManageCampaign step by step across the three levels' checkpoints, setting
 * the flags, kill counts and wingmen it reads and stopping voice-overs by hand, then asserting the
 * checkpoint, the current voice-over name and the story flags after each call. All of this lives
 * in static state on StoryManager, AudioManager and LevelScenery, so the constructor resets it
 * before every test. Restore mimics a continued game and checks that each checkpoint rebuilds its
 * flags alone. The last test plays the intro through GameDriver.
 */
using System.Collections.Generic;
using System.Reflection;
using Honor_in_Vengeance_II;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// StoryManager.ManageCampaign called as Game1 calls it once an update, for the steps that take
    /// too long to fly: each level's checkpoints, the voice-overs they wait on, and the restores.
    /// </summary>
    public class StoryRuleTests
    {
        /// <summary>
        /// Index 0 is the first wingman and index 1 the second; setting their isActive flags is
        /// what releases voice-overs 8 and 12.
        /// </summary>
        readonly Ally[] allies = new Ally[2];

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test and clears the
        /// static state left by the previous one.
        /// </summary>
        public StoryRuleTests()
        {
            Sound.Restart();
            AudioManager.InitializeAudio();
            AudioManager.music = null;
            AudioManager.VO = null;
            StoryManager.ResetVOData();
            StoryManager.startedFromCheckpoint = false;
            StoryManager.missionAccomplished = false;
            StoryManager.ursaHasLeftLevelTwo = false;
            StoryManager.transportsDestroyed = false;
            StoryManager.playerInRangeOfSkyCity = false;
            LevelScenery.lookoutTowerBottomDestroyed = false;
        }

        void Step(int enemiesDestroyedThisLevel = 0)
        {
            // Zero kills by default, because several checkpoints ignore the count.
            StoryManager.ManageCampaign(enemiesDestroyedThisLevel, allies);
        }

        static void Expect(int checkpoint, string voiceOver)
        {
            // Checks the checkpoint and the voice-over it started together, since a checkpoint
            // advance here always comes with a new voice-over.
            Assert.Equal(checkpoint, StoryManager.currentCheckpoint);
            Assert.Equal(voiceOver, AudioManager.VO.Name);
        }

        /// <summary>
        /// The voice-over has played out (the placeholder waves last two seconds).
        /// </summary>
        static void VoiceOverEnds()
        {
            AudioManager.StopVO();
        }

        [Fact]
        public void LevelOneNeedsThirtySevenKillsThenTheTowerBottomThenSixThousandUpdatesThenVoiceOverFive()
        {
            StoryManager.currentCheckpoint = 11;
            Step();
            Expect(12, "2");

            // A tower bottom destroyed before checkpoint 13 is reached does not count: the step at
            // 36 kills clears the flag.
            LevelScenery.lookoutTowerBottomDestroyed = true;
            Step(36);
            Assert.Equal(12, StoryManager.currentCheckpoint);
            Assert.False(LevelScenery.lookoutTowerBottomDestroyed);
            // At 37 kills the checkpoint moves to 13, so 37 is the threshold.
            Step(37);
            Expect(13, "3");

            // Kills alone do not move 13 on; the tower bottom must fall after 13 is reached.
            Step(37);
            Assert.Equal(13, StoryManager.currentCheckpoint);
            LevelScenery.lookoutTowerBottomDestroyed = true;
            Step(37);
            Expect(14, "4");

            // This runs 5998 steps, numbered 1 to 5998, so the step that follows is the 5999th
            // after reaching 14 and the first that moves to 15.
            for (int update = 1; update < 5999; update++)
            {
                Step(37);
            }
            Assert.Equal(14, StoryManager.currentCheckpoint);
            Step(37);
            Expect(15, "5");
            // Voice-over 5 also sets the music fade to -10.
            Assert.Equal(-10, AudioManager.musicFadeVolume);

            // The mission stays unfinished while voice-over 5 is still playing.
            Step(37);
            Assert.False(StoryManager.missionAccomplished);
            VoiceOverEnds();
            Step(37);
            Assert.True(StoryManager.missionAccomplished);
        }

        [Fact]
        public void LevelTwoWaitsOnVoiceOversAndKillsThenTheTransportsThenSkyCity()
        {
            StoryManager.currentCheckpoint = 21;
            // Level music has to exist for the paused and resumed checks below.
            AudioManager.SelectLevelMusic(2);
            Step();
            Expect(22, "6");
            Assert.False(AudioManager.music.IsPlaying);
            VoiceOverEnds();
            Step();
            Assert.Equal(23, StoryManager.currentCheckpoint);
            Assert.True(AudioManager.music.IsPlaying);

            // Voice-overs at 9, 31 and 49 kills; the one at 31 waits for the first wingman.
            Step(9);
            Assert.Equal("7", AudioManager.VO.Name);
            // At 31 kills voice-over 8 is held back until the first wingman is active.
            Step(31);
            Assert.Equal("7", AudioManager.VO.Name);
            allies[0].isActive = true;
            Step(31);
            Assert.Equal("8", AudioManager.VO.Name);
            Step(49);
            Assert.Equal("9", AudioManager.VO.Name);
            // Checkpoint 24 waits both for 49 kills and for voice-over 9 to stop.
            Step(49);
            Assert.Equal(23, StoryManager.currentCheckpoint);
            VoiceOverEnds();
            Step(49);
            Expect(24, "10");

            // Checkpoint 24 advances only once the transports are destroyed.
            Step(49);
            Assert.Equal(24, StoryManager.currentCheckpoint);
            StoryManager.transportsDestroyed = true;
            Step(49);
            Expect(25, "11");

            // Voice-over 12 follows 11 only while the second wingman flies.
            VoiceOverEnds();
            Step(49);
            Assert.Equal("11", AudioManager.VO.Name);
            allies[1].isActive = true;
            Step(49);
            Assert.Equal("12", AudioManager.VO.Name);
            Assert.False(StoryManager.missionAccomplished);
            StoryManager.playerInRangeOfSkyCity = true;
            Step(49);
            Assert.True(StoryManager.missionAccomplished);
        }

        [Fact]
        public void LevelThreeWaitsOnUrsaThenTheWarningThenTheJammersOneByOne()
        {
            StoryManager.currentCheckpoint = 31;
            AudioManager.SelectLevelMusic(3);
            Step();
            Expect(32, "13");
            // Checkpoint 32 waits only on Ursa.
            StoryManager.ursaDestroyed = true;
            Step();
            Expect(33, "14");

            // Voice-over 15 waits for 14 to stop and holds the music off while it plays;
            // checkpoint 34 waits for 15 to stop.
            Step();
            Assert.Equal("14", AudioManager.VO.Name);
            VoiceOverEnds();
            Step();
            Assert.Equal("15", AudioManager.VO.Name);
            Assert.False(AudioManager.music.IsPlaying);
            Assert.Equal(33, StoryManager.currentCheckpoint);
            VoiceOverEnds();
            Step();
            Assert.Equal(34, StoryManager.currentCheckpoint);

            // The jammer count picks the voice-over: one down plays 16, three down plays 17 and
            // takes the weapons offline.
            LevelScenery.jammersDestroyed = 1;
            Step();
            Assert.Equal("16", AudioManager.VO.Name);
            LevelScenery.jammersDestroyed = 3;
            Step();
            Assert.Equal("17", AudioManager.VO.Name);
            Assert.True(StoryManager.weaponSystemsOffline);
            // Checkpoint 35 waits for voice-over 17 to stop, and the fourth jammer ends the
            // mission.
            Step();
            Assert.Equal(34, StoryManager.currentCheckpoint);
            VoiceOverEnds();
            Step();
            Assert.Equal(35, StoryManager.currentCheckpoint);
            Step();
            Assert.False(StoryManager.missionAccomplished);
            LevelScenery.jammersDestroyed = 4;
            Step();
            Assert.True(StoryManager.missionAccomplished);
        }

        /// <summary>
        /// A continued game: Game1 resets the voice-over data and flags the restore before the
        /// first ManageCampaign call of the level.
        /// </summary>
        void Restore(int checkpoint)
        {
            // The voice-over data is reset before the flag is set, in the same order as a
            // continued game.
            StoryManager.currentCheckpoint = checkpoint;
            StoryManager.ResetVOData();
            StoryManager.startedFromCheckpoint = true;
            Step();
            // The first step consumes the restore flag.
            Assert.False(StoryManager.startedFromCheckpoint);
        }

        [Fact]
        public void RestoresRebuildEachLevelsStateFromTheCheckpointAlone()
        {
            // Restore(14) leaves the timer at 5999 and the tower bottom destroyed, the same state
            // a played-through level reaches.
            Restore(14);
            Assert.Equal(5999, StoryManager.checkpointTimer);
            Assert.True(LevelScenery.lookoutTowerBottomDestroyed);

            // Restoring 24 replays voice-over 10, marks Ursa gone and leaves the transports
            // standing.
            Restore(24);
            Assert.Equal("10", AudioManager.VO.Name);
            Assert.True(StoryManager.ursaHasLeftLevelTwo);
            Assert.False(StoryManager.transportsDestroyed);

            Restore(25);
            Assert.True(StoryManager.transportsDestroyed);
            // Without the second wingman, voice-over 12 is not marked played; once the wingman is
            // active the same restore plays it.
            Assert.False(StoryManager.vo12played);
            allies[1].isActive = true;
            Restore(25);
            Assert.Equal("12", AudioManager.VO.Name);

            // Level three music is selected so that its stop on restoring 33 can be checked.
            AudioManager.SelectLevelMusic(3);
            Restore(33);
            Assert.True(StoryManager.ursaDestroyed);
            Assert.Equal("15", AudioManager.VO.Name);
            Assert.False(AudioManager.music.IsPlaying);

            // A leftover count of 2 is cleared when 34 is restored.
            LevelScenery.jammersDestroyed = 2;
            Restore(34);
            Assert.Equal(0, LevelScenery.jammersDestroyed);
            Assert.False(StoryManager.weaponSystemsOffline);

            // At 35 three jammers are down and the last one stands whole, with the guns offline.
            Restore(35);
            Assert.Equal(3, LevelScenery.jammersDestroyed);
            Assert.True(StoryManager.weaponSystemsOffline);
            Assert.Equal(new[] { 0, 0, 0, 5 }, new[] { LevelScenery.jammerOneHealth, LevelScenery.jammerTwoHealth, LevelScenery.jammerThreeHealth, LevelScenery.jammerFourHealth });
            Assert.Equal(new[] { false, false, false, true }, new[] { LevelScenery.jammerOneAlive, LevelScenery.jammerTwoAlive, LevelScenery.jammerThreeAlive, LevelScenery.jammerFourAlive });
            Assert.Equal(35, StoryManager.currentCheckpoint);
            Assert.False(StoryManager.missionAccomplished);
        }

        [Fact]
        public void TheIntroRunsItsFourteenCreditsAndEndsOnlyOnceVoiceOverOneHasStopped()
        {
            // The using block disposes the driver even when an assertion fails.
            using (GameDriver game = GameDriver.StartLevelOne())
            {
                // The scene's thousands of steps, as the game takes them one an update.
                FieldInfo credit = typeof(IntroScene).GetField("creditString", BindingFlags.NonPublic | BindingFlags.Static);
                HashSet<string> credits = new HashSet<string>();
                while (!IntroScene.introSceneComplete)
                {
                    IntroScene.UpdateIntroScene();
                    credits.Add((string)credit.GetValue(null));
                }
                // Fifteen distinct values: the fourteen credits the test name counts plus one more
                // value the field takes during the scene.
                Assert.Equal(15, credits.Count);

                // One frame after the scene reports complete, the game is still in introScene with
                // voice-over 1 playing; the mode changes only after that voice-over stops.
                game.Frames(1);
                Assert.Equal("introScene", game.Mode);
                Assert.True(AudioManager.VO.IsPlaying);
                Assert.Equal("1", AudioManager.VO.Name);
                game.Until(() => game.Mode == "gameMode", 200, "flight");
                // Leaving the intro clears the completion flag again.
                Assert.False(IntroScene.introSceneComplete);
            }
        }
    }
}
