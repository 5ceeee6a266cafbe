#region Using Declarations
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// 
    /// StoryManager - This class is designed to handle the story aspect of the game. 
    /// By creating the concept of story checkpoints, the game can manage what happens when, 
    /// starting from most basic events about Super VO's to big events like the return of 
    /// Ursa at specific parts of the game. 
    /// 
    /// 
    /// 
    /// </summary>
    /// 
    public class StoryManager
    {
        #region definitions

        // ==============================================  CHECKPOINT LOGIC
        public static int currentCheckpoint = 11;    // 11 - Starts the game
        /// <summary>
        /// Counted down by one on each ManageCampaign call while at checkpoint 14. A restore to
        /// checkpoint 14 sets it to 6000, the same as reaching 14 in play.
        /// </summary>
        public static int checkpointTimer;
        public static bool missionAccomplished = false;
        /// <summary>
        /// Set on every checkpoint advance and never cleared in this class, so whatever reads it
        /// has to clear it.
        /// </summary>
        public static bool newCheckpoint = false;
        /// <summary>
        /// The first campaign block that runs consumes this flag and clears it. At a 1x checkpoint
        /// the campaign-one block clears it, so the campaign-two and campaign-three restore steps
        /// do not run there.
        /// </summary>
        public static bool startedFromCheckpoint = false;
        private static string currentObjective = "";
        public static Color objectiveDisplayColor = new Color(0, 0, 0, 0);
        public static Color objectiveShadow = new Color(0, 0, 0, 0);
        public static int objectiveDisplayTimer = 0;

        // Play-once sound effect logic booleans.
        private static bool vo7played, vo8played, vo9played;
        public static bool vo12played;
        private static bool vo15played;
        public static bool vo16played;
        public static bool vo17played;
        // Misc. story logic
        public static bool ursaHasLeftLevelTwo;
        public static bool transportsDestroyed;
        /// <summary>
        /// Only read and reset in this class. Checkpoint 25 ends only once something else sets this
        /// true.
        /// </summary>
        public static bool playerInRangeOfSkyCity;
        public static bool ursaDestroyed;
        public static bool weaponSystemsOffline;

        #endregion

        #region public static void ManageCampaign(int enemiesDestroyed, Ally[] allyList)
        /// <summary>
        /// Checkpoints are numbered by campaign: 1x, 2x, 3x. Each block tests only an upper bound,
        /// so at a 1x checkpoint all three blocks run on every call. Steps inside a block are
        /// tested in rising order, so one call can chain several steps, for example 11 to 12 and on
        /// to the 12 test. allyList must hold at least two entries.
        /// </summary>
        public static void ManageCampaign(int enemiesDestroyed, Ally[] allyList)
        {
            // ========================================================================================
            // ==============================================================  CAMPAIGN ONE - MISSIONS 1 & 2
            // ========================================================================================

            // Only run campaign one logic if we are in the first campaign.
            if (StoryManager.currentCheckpoint < 20)
            {
                // The restore runs before the step tests because the checkpoint 14 step counts
                // down the timer set here.
                if (startedFromCheckpoint == true)
                {
                    if (currentCheckpoint == 14) { checkpointTimer = 6000; }
                    // Replays VO 5 so the checkpoint 15 step has a cue to wait for before it ends
                    // the mission.
                    if (currentCheckpoint == 15) { AudioManager.PlayVO("5"); AudioManager.engine.Update();  AudioManager.musicFadeVolume = -10;}
                    startedFromCheckpoint = false;
                }
                // The game has just started.
                if (currentCheckpoint == 11) { AudioManager.PlayVO("2"); currentCheckpoint = 12; StoryManager.newCheckpoint = true; }

                // We have finished destroying all of the fighters at this point. Time to take out the tower.
                if (currentCheckpoint == 12) 
                {
                    // enemiesDestroyed is the caller's running count, so reaching 37 moves the
                    // story on.
                    if (enemiesDestroyed >= 37) { AudioManager.PlayVO("3"); currentCheckpoint = 13; StoryManager.newCheckpoint = true; }
                }

                // We have enough destroyed enemies. Now it is time to destroy the lookout tower.
                if (currentCheckpoint == 13)
                {
                    if (LevelScenery.lookoutTowerBottomDestroyed == true) 
                    { AudioManager.PlayVO("4"); currentCheckpoint = 14; checkpointTimer = 6000; StoryManager.newCheckpoint = true; }
                }

                if (currentCheckpoint == 14) // Wait until the safety period ends.
                {
                    checkpointTimer -= 1;
                    if (checkpointTimer <= 0) { AudioManager.PlayVO("5"); currentCheckpoint = 15; StoryManager.newCheckpoint = true; AudioManager.musicFadeVolume = -10; }
                }

                if (currentCheckpoint == 15) // Wait until the final VO ends to end the mission.
                {
                    // While VO is null this check is skipped and the mission does not end.
                    if (AudioManager.VO != null) { if(!AudioManager.VO.IsPlaying) // Final Checkpoint
                    { missionAccomplished = true; AudioManager.StopPlayerEngine(); } } // This ends the mission.
                }

                
                // If the lookout tower bottom hasn't been destroyed, make sure it doesn't display destroyed.
                if (currentCheckpoint <= 13) // Hasn't been destroyed yet. 
                { LevelScenery.lookoutTowerBottomDestroyed = false; }
                // If the lookout tower bottom has been destroyed, make sure it doesn't display as not destroyed.
                else { LevelScenery.lookoutTowerBottomDestroyed = true; }

            }
            // ========================================================================================
            // ==============================================================  CAMPAIGN TWO - MISSIONS 3 & 4
            // ========================================================================================
            // Only run campaign two logic if we are in the second campaign - meaning not before this point.
            if (StoryManager.currentCheckpoint < 30)
            {
                
                // Rebuilds campaign-two state from the checkpoint alone. Ursa has left from 24 on,
                // and the transports count as destroyed from 25 on.
                if (startedFromCheckpoint == true)
                {

                    // VO resetting.
                    if (currentCheckpoint == 23) { vo7played = false; vo8played = false; vo9played = false; }
                    if (currentCheckpoint == 24) {AudioManager.PlayVO("10"); }
                    
                    if (currentCheckpoint >= 24) { ursaHasLeftLevelTwo = true; } else { ursaHasLeftLevelTwo = false; }
                    if (currentCheckpoint < 25) { transportsDestroyed = false; } else { transportsDestroyed = true;}
                    // VO resetting.
                    vo12played = false;
                    // Other booleans that must be reset.
                    playerInRangeOfSkyCity = false;
                    // End of the transports and skycity go-to logic.
                    if (currentCheckpoint == 25) 
                    {
                        if (allyList[1].isActive == true) {AudioManager.PlayVO("12"); vo12played = true;} 
                    }
                    
                    startedFromCheckpoint = false;
                }
                else if (currentCheckpoint <= 22){ // resets booleans only so that the game doesn't mess up.
                        vo7played = false; vo8played = false; vo9played = false;
                        vo12played = false; ursaHasLeftLevelTwo = false; playerInRangeOfSkyCity = false; transportsDestroyed = false;
                } 

                // Last checkpoint of the first campaign.
                if (currentCheckpoint == 21)
                {
                    // Moves on to 22 in the same call, so the 22 test below starts at once and
                    // waits on VO 6.
                    AudioManager.StopMusic(); AudioManager.PlayVO("6"); currentCheckpoint = 22; StoryManager.newCheckpoint = true;
                }

                if (currentCheckpoint == 22) // Wait until aforementioned VO ends to start the level music.
                { 
                    // Level music starts only after VO 6 ends. If VO is null the game stays at 22.
                    if (AudioManager.VO != null) { if (!AudioManager.VO.IsPlaying) { AudioManager.SelectLevelMusic(2); currentCheckpoint = 23; StoryManager.newCheckpoint = true; } }
                }

                if (currentCheckpoint == 23)  // Destroy the fighters.
                {
                    // This test sits before the kill-count cues, so the move to 24 comes at the
                    // earliest on the call after VO 9 is started, and only once it has finished.
                    if (vo9played == true)
                    { if (AudioManager.VO.IsPlaying != true) { AudioManager.PlayVO("10"); currentCheckpoint = 24; StoryManager.newCheckpoint = true; } }

                    // Cumulative thresholds of 9, 31 and 49 kills, each cue played once. VO 8 is
                    // retried on every call until the first ally is active. The advance needs only
                    // VO 9.
                    if (enemiesDestroyed >= 9 && vo7played == false)
                    { AudioManager.PlayVO("7"); vo7played = true; }
                    if (enemiesDestroyed >= 31 && vo8played == false && allyList[0].isActive == true)
                    { AudioManager.PlayVO("8"); vo8played = true; }
                    if (enemiesDestroyed >= 49 && vo9played == false)
                    { AudioManager.PlayVO("9"); vo9played = true; }
                }

                // We have finished destroying the transports.
                if(currentCheckpoint == 24) {if (transportsDestroyed == true) {AudioManager.PlayVO("11"); currentCheckpoint = 25; StoryManager.newCheckpoint = true;}}
                // Flying to Sky City.
                if (currentCheckpoint == 25)
                {
                   // VO 12 waits until VO 11 is over and plays only while the second ally is
                   // active.
                   if (AudioManager.VO != null){if (!AudioManager.VO.IsPlaying && vo12played == false && allyList[1].isActive == true) { AudioManager.PlayVO("12"); vo12played = true; }}

                    if (playerInRangeOfSkyCity == true) // Final Checkpoint
                    { missionAccomplished = true; AudioManager.StopPlayerEngine(); } // This ends the mission.


                }
            }
            // ========================================================================================
            // ==============================================================  CAMPAIGN THREE - MISSIONS 5 & 6
            // ========================================================================================
            // Only run campaign three logic if we are in the third campaign - meaning not before this point.
            if (StoryManager.currentCheckpoint < 40)
            {
                // Booleans that need a reset.
                if (startedFromCheckpoint == true)
                {
                    // Ursa counts as destroyed from checkpoint 33 on. Weapons come back online
                    // unless the checkpoint 35 restore below takes them offline.
                    if (currentCheckpoint <= 32) { ursaDestroyed = false; } else { ursaDestroyed = true; }
                    weaponSystemsOffline = false;
                    // VO resetting.
                    if (currentCheckpoint == 33) { AudioManager.PlayVO("15"); vo15played = true; AudioManager.StopMusic(); } else { vo15played = false; }
                    // From 33 on the music stays stopped on a restore, matching play, where VO 15
                    // stops it.
                    if (currentCheckpoint >= 33) { AudioManager.StopMusic(); }
                    // Funny thing happens when we reset this. Compensate.
                    if (currentCheckpoint <= 34) { LevelScenery.jammersDestroyed = 0; }
                    else if (currentCheckpoint == 35) { LevelScenery.jammersDestroyed = 3; weaponSystemsOffline = true; vo17played = true; // Funny thing happens when we reset this. Compensate.
                        // Final jammer's health is checked, it has 0 health remaining, we must fix that now.
                    LevelScenery.jammerOneHealth = 0;
                    // At checkpoint 35, three jammers are dead and the fourth is alive with full
                    // health, so the 35 step can still reach four destroyed.
                    LevelScenery.jammerTwoHealth = 0;
                    LevelScenery.jammerThreeHealth = 0;
                    LevelScenery.jammerFourHealth = 5;
                    LevelScenery.jammerOneAlive = false;
                    LevelScenery.jammerTwoAlive = false;
                    LevelScenery.jammerThreeAlive = false;
                    LevelScenery.jammerFourAlive = true;
                    }
                    
                    // Cleared last, so every restore step above reads the flag as set.
                    startedFromCheckpoint = false;
                }
               
                // Start of the third campaign.
                if (currentCheckpoint == 31) { AudioManager.PlayVO("13"); currentCheckpoint = 32; StoryManager.newCheckpoint = true; }
                
                if (currentCheckpoint == 32)  // Wait until Ursa is destroyed.
                {
                    if (ursaDestroyed == true) // Finished destroying Ursa.
                    { AudioManager.PlayVO("14"); currentCheckpoint = 33; StoryManager.newCheckpoint = true; }
                }

                if (currentCheckpoint == 33)  // Play the warning, then move on once it ends.
                {
                    if (AudioManager.VO != null)
                    {
                        // Both tests share one VO check. If VO is null, VO 15 never plays and the
                        // checkpoint stays at 33.
                        if (!AudioManager.VO.IsPlaying && vo15played == false)
                        { AudioManager.PlayVO("15"); vo15played = true; AudioManager.StopMusic(); }
                        if (!AudioManager.VO.IsPlaying && vo15played == true) // Finished with warning.
                        { currentCheckpoint = 34; StoryManager.newCheckpoint = true; }
                    }
                }

                if (currentCheckpoint == 34) // Destroy Radio Jammers
                {
                    // These are exact matches. A cue plays only if some call sees the count at
                    // exactly 1 or 3.
                    if (LevelScenery.jammersDestroyed == 1 && vo16played == false)
                    {AudioManager.PlayVO("16"); vo16played = true;}

                    if (LevelScenery.jammersDestroyed == 3 && vo17played == false)
                    {AudioManager.PlayVO("17"); vo17played = true; weaponSystemsOffline = true; }

                    // Moves to 35 only after VO 17, the same cue that takes the weapons offline,
                    // has finished.
                    if (AudioManager.VO != null) {if (!AudioManager.VO.IsPlaying && vo17played == true) { currentCheckpoint = 35; StoryManager.newCheckpoint = true; }}
                }
                if (currentCheckpoint == 35)
                {
                    if (LevelScenery.jammersDestroyed == 4)
                    { missionAccomplished = true; }
                    
                }
              
                    
                

            }
        } // End of public static void ManageCampaign().
        #endregion

        #region public static void UpdateDisplayObjectives()
        /// <summary>
        /// Call once per update. All colour channels step by 5 in bytes, so they go from 0 to 255
        /// in 51 calls and land exactly on the 255 and 0 checks without wrapping.
        /// </summary>
        public static void UpdateDisplayObjectives(GamePadState currentGamePadState)
        {
            // Holding Back keeps resetting the timer, so the text stays up for as long as it is
            // held and for 255 calls after release.
            if (currentGamePadState.Buttons.Back == ButtonState.Pressed) { objectiveDisplayTimer = 255; } // Press back to display objectives.

            if (objectiveDisplayTimer > 0) // Timer exists. Objectives are being displayed.
            {
                objectiveDisplayTimer -= 1; // Count down the display timer.
                // Fade in the objective text.
                if (objectiveDisplayColor.A != 255)
                {
                    // R, G, B and both alphas must move together. Only objectiveDisplayColor.A is
                    // tested, so any other starting value would wrap.
                    objectiveDisplayColor.R += 5;
                    objectiveDisplayColor.G += 5;
                    objectiveDisplayColor.B += 5;
                    objectiveDisplayColor.A += 5;
                    objectiveShadow.A += 5;
                }
            }
            // Pressing Back while the text is fading out turns it around from its current level.
            if (objectiveDisplayTimer <= 0 && objectiveDisplayColor.A != 0) // No timer. Objectives aren't being displayed.
            {
                // Fade out the objective text.
                objectiveDisplayColor.R -= 5;
                objectiveDisplayColor.G -= 5;
                objectiveDisplayColor.B -= 5;
                objectiveDisplayColor.A -= 5;
                objectiveShadow.A -= 5;
            }

            // Manage objectives for display by checkpoint.
            if (currentCheckpoint == 12) { currentObjective = "Fend off the fighters."; }
            else if (currentCheckpoint == 13) { currentObjective = "Disable the lookout tower."; }
            else if (currentCheckpoint == 14) { currentObjective = "Survive."; }
            else if (currentCheckpoint == 15) { currentObjective = ""; }

            // The three chains are independent. A checkpoint none of them lists, such as 11, keeps
            // the previous text.
            if (currentCheckpoint == 21 || currentCheckpoint == 22) { currentObjective = ""; }
            else if (currentCheckpoint == 23) { currentObjective = "Destroy the fighters."; }
            else if (currentCheckpoint == 24) { currentObjective = "Take out the transports."; }
            else if (currentCheckpoint == 25) { currentObjective = "Fly to Sky City."; }

            if (currentCheckpoint == 32) { currentObjective = "Destroy Ursa."; }
            else if (currentCheckpoint == 31 || currentCheckpoint == 33) { currentObjective = ""; }
            else if (currentCheckpoint == 34) { currentObjective = "Disable all radio jammers."; }
            else if (currentCheckpoint == 35) { currentObjective = "Destroy the final jammer."; }
        }
        #endregion


        #region public static void DisplayObjectives(SpriteBatch spriteBatch, SpriteFont spriteFont)
        /// <summary>
        /// The caller must have begun spriteBatch. Text and shadow share the colours faded in
        /// UpdateDisplayObjectives.
        /// </summary>
        public static void DisplayObjectives(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            // This method draws the current objective text with its shadow.
            // The fade in / out is managed in UpdateDisplayObjectives.

            spriteBatch.DrawString(spriteFont, currentObjective, new Vector2(137 + 1, 515 + 1), objectiveShadow);
            // The shadow is drawn first at one pixel down and right, so this text lands on top of
            // it.
            spriteBatch.DrawString(spriteFont, currentObjective, new Vector2(137, 515), objectiveDisplayColor);
        }
        // END OF OBJECTIVE DISPLAY.
        #endregion

        #region public static void ResetVOData()
        public static void ResetVOData()
        {
            // This resets all of the values modified by all of the voice actors.
            vo12played = false; vo15played = false; vo16played = false; vo17played = false; vo7played = false; vo8played = false; vo9played = false;
            // Also clears campaign-three state. The restore in ManageCampaign rebuilds it only
            // when startedFromCheckpoint is set.
            StoryManager.ursaDestroyed = false;
            StoryManager.weaponSystemsOffline = false;
            // Jammer logic.
            LevelScenery.jammerOneHealth = 5;
            LevelScenery.jammerTwoHealth = 5;
            LevelScenery.jammerThreeHealth = 5;
            LevelScenery.jammerFourHealth = 5;
            LevelScenery.jammerOneAlive = true;
            LevelScenery.jammerTwoAlive = true;
            LevelScenery.jammerThreeAlive = true;
            LevelScenery.jammerFourAlive = true;
            LevelScenery.jammersDestroyed = 0;
        }
        #endregion
    }
}
