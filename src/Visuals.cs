/*
 * Keeps the game's menu, HUD and tutorial state, and both updates it and draws it. Update and
 * Calculate methods read the KeyboardState and GamePadState on each call and change fields, and
 * the matching Draw methods turn those same fields into SpriteBatch calls. The menu screens use
 * press latches so that one press moves the cursor once, and some latches, mainly moveItemDown and
 * moveItemUp, are shared across screens. The screen Draw methods open and close their own
 * Begin/End pair, while the HUD, health, radar, crosshair and tutorial draws expect a batch that
 * has already begun. The load/save screen reads and writes three slot files through EasyStorage's
 * SaveDevice as 38 text lines in a fixed order. Loaded values go into the saveFile and checkpoint
 * fields and into the static Awards flags.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyStorage;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// One instance holds every menu cursor, latch and HUD value below, so the update methods and
    /// the draw methods that read the same fields must be called on the same object. The static
    /// state it touches is AudioManager, GameData and the Awards flags.
    /// </summary>
    class Visuals
    {
        /// <summary>
        /// Tint for the low-health wireframe. Red and blue stay fixed while DrawHealthHUD moves
        /// green between 70 and 140 in steps of 5, which makes the red pulse.
        /// </summary>
        Color flashingRed = new Color(255, 70, 0, 255);
        /// <summary>
        /// Direction of the low-health pulse: true while green climbs toward 140, false while it
        /// falls back to 70. It is not reset when health recovers; only the green value is.
        /// </summary>
        bool colorSwitch = true;
        /// <summary>
        /// Direction of the menu highlight pulse. While true, the highlight's green and blue rise
        /// by 5 per update toward 255, so red moves toward white. While false, they fall back
        /// toward 0.
        /// </summary>
        bool menuFlashDown = true;
        /// <summary>
        /// Power-up slot under the HUD cursor: 1 is rapid fire, 2 missiles, 3 invincibility.
        /// CalculatePowerUpHUD cycles it 1→2→3→1.
        /// </summary>
        int selectedPowerUp = 1;

        /// <summary>
        /// Cursor for both the main menu (1–4) and the pause menu (1–3). The value carries over
        /// when the game switches between the two menus.
        /// </summary>
        public int selectedMenuItem = 1;
        /// <summary>
        /// Holds both the stage and the item of the level picker. The tens digit is the stage (1x
        /// levels, 2x ships, 3x difficulty) and the units digit is the item. So 11–14 are levels
        /// one to three plus the checkpoint entry, 21–23 are the three ships, and 31–32 are normal
        /// and hardcore.
        /// </summary>
        public int levelShipSelectedItem = 11;
        /// <summary>
        /// Set from levelShipSelectedItem minus 10 while the picker is on the level stage. Value 4
        /// is the entry drawn with lssCheckpoint rather than a numbered level.
        /// </summary>
        public int selectedLevel = 1;
        /// <summary>
        /// 1 is normal, 2 is hardcore. Set from levelShipSelectedItem minus 30 on the difficulty
        /// stage.
        /// </summary>
        public int selectedDifficulty = 1;
        /// <summary>
        /// Award row under the cursor, 1–9, one per award flag drawn by DrawAwardMenu.
        /// </summary>
        public int selectedAward = 1;
        /// <summary>
        /// Counts down by one per UpdateTutorial call once the player has both moved and fired.
        /// This keeps the meter hint on screen for up to 700 calls; filling the meter sets it to 0
        /// at once.
        /// </summary>
        public int tutorialFillUpTimer = 700;
        /// <summary>
        /// Counts down by one per UpdateTutorial call after every other tutorial step is done. At 0
        /// the save reminder disappears and saveFilePlayerIsANoob is cleared.
        /// </summary>
        public int tutorialSaveRemindTimer = 400;

        /// <summary>
        /// Ownership flags: true once the matching power-up is bought, until activating it clears
        /// the flag. The HUD icons light up from these, and a save writes them.
        /// </summary>
        public bool rapidFireAvailable = false;
        public bool missilesAvailable = false;
        public bool invincibilityAvailable = false;
        /// <summary>
        /// Pending activation. It is set when X is released on an owned power-up while none is
        /// running, and the activation block at the end of CalculatePowerUpHUD uses it in the same
        /// call.
        /// </summary>
        public bool activatePowerUp = false;

        /// <summary>
        /// True once the first line of each of the three slot files has been read for the slot
        /// list. A save clears it so the list is read again on the next update.
        /// </summary>
        public bool preDataLoaded = false;
        /// <summary>
        /// These drive the success messages in DrawLoadSaveScreen. Each is cleared when a new load
        /// or save attempt starts.
        /// </summary>
        public bool dataLoaded = false;
        public bool dataSaved = false;

        public bool saveFileAllyOneAlive;
        public bool saveFileAllyTwoAlive;

        public bool checkpointRapidFireAvailable = false;
        public bool checkpointMissilesAvailable = false;
        public bool checkpointInvincibilityAvailable = false;

        public bool tempRapidFireAvailable;
        public bool tempMissilesAvailable;
        public bool tempInvincibilityAvailable;

        public bool tempAllyOneAlive;
        public bool tempAllyTwoAlive;

        /// <summary>
        /// Written as the last line of every save and read back on load. UpdateTutorial sets it to
        /// false once the whole tutorial, including the save reminder, has run; nothing in this
        /// class sets it to true.
        /// </summary>
        public bool saveFilePlayerIsANoob;

        /// <summary>
        /// One-shot cues raised by UpdateShipLevelSelection. The start cue follows a confirmed
        /// difficulty and the main-menu cue follows backing out of the level stage; this class
        /// never clears either.
        /// </summary>
        public bool shipSelectCueStartGame = false;
        public bool shipSelectCueMainMenu = false;

        public bool tutorialPlayerMoved = false;
        public bool tutorialPlayerFired = false;
        public bool tutorialPowerUpPurchased = false;
        public bool tutorialPowerUpActivated = false;
        public bool tutorialWingmatesCalled = false;
        public bool tutorialBackPressed = false;

        /// <summary>
        /// Name of the last power-up activated. It is not cleared when the timer runs out, so every
        /// check here pairs it with powerUpTimer &gt; 0.
        /// </summary>
        public string activePowerUp;
        /// <summary>
        /// Text shown for each slot in the load/save list: a level name derived from the slot's
        /// first line, or "Empty" when the file does not exist.
        /// </summary>
        public string saveFileOneCurrentLevel;
        public string saveFileTwoCurrentLevel;
        public string saveFileThreeCurrentLevel;
        /// <summary>
        /// Current ship choice. Whenever the level picker returns to the ship stage it maps this to
        /// item 21, 22 or 23, so the cursor reopens on the last chosen ship.
        /// </summary>
        public string selectedShip = "ghoul";
        public string saveFileCheckpointShip;

        /// <summary>
        /// Highlight tint for the selected menu image. Each menu move sets it back to pure red, and
        /// it then pulses toward white and back.
        /// </summary>
        public Color menuSelectedColor = Color.Red;
        /// <summary>
        /// Fade tint for the load/save panel. Each update steps all four channels by 5 between
        /// Color.White and Color.Transparent (all zero), which takes 51 updates either way. The
        /// slot list is drawn only at full White.
        /// </summary>
        public Color loadSaveGameColor = Color.White;

        public Awards[] saveFileAwardList = new Awards[9];

        /// <summary>
        /// Press latches (1 means held and waiting for release) plus small state. moveItemUp and
        /// moveItemDown are shared by every menu and by power-up cycling, and levelShipButtonDown
        /// is shared by the level picker and the awards menu. fadeLoadSaveScreen is 1 while the
        /// load/save panel fades out, and lastPowerUpTimerCheck holds the timer value after the
        /// previous decrement.
        /// </summary>
        int moveItemUp, moveItemDown, levelShipButtonDown, levelShipButtonUp, fadeLoadSaveScreen, xButtonDown, aButtonDown, lastPowerUpTimerCheck;

        /// <summary>
        /// Remaining power-up time, lowered by 100 per CalculatePowerUpHUD call. Activation sets
        /// 65000, 60000 or 70000, which is 650, 600 or 700 calls. Zero or less means no power-up is
        /// running.
        /// </summary>
        public int powerUpTimer = 0;
        /// <summary>
        /// Power-up meter. The HUD draws one bar per unit, and 10 counts as full, which allows a
        /// purchase. A purchase sets it to 0, and nothing in this class raises it.
        /// </summary>
        public int powerupMeter = 0;
        /// <summary>
        /// Left/right latch for the level-picker cursor, so that one press moves one item.
        /// </summary>
        public int levelShipArrowDown = 0;
        /// <summary>
        /// Set to 1 when the load/save panel has finished fading out after B is pressed. Nothing in
        /// this class sets it back to 0.
        /// </summary>
        public int cueSaveLoadModeSwitch = 0;
        /// <summary>
        /// Load/save slot cursor, 1–3. It starts at 0, which highlights no slot, and a confirm at 0
        /// falls back to slot one.
        /// </summary>
        public int selectedLoadSaveItem;


        public int saveFileCheckpointNumber;
        public int saveFileNumOfEnemiesDestroyed;
        public int saveFileLevelsUnlocked;
        public int checkpointPowerUpMeter;

        public int tempPowerUpMeter;

        public int tempCheckpointNumber;
        public int tempNumOfEnemiesDestroyedThisLevel;
        public int saveFileNumOfEnemiesDestroyedThisLevel;

        public int saveFileShotsFiredThisLevel;
        public int tempShotsFiredThisLevel;

        /// <summary>
        /// Top-left corner of the scrolling ships sprite on the main menu. Its x moves left by 5
        /// per update, starting at 1300, and wraps at -2500.
        /// </summary>
        public Vector2 menuShipsPosition = new Vector2(1300, 0);
        public Vector2 menuShipsPositionReset = new Vector2(1300, 0);

        /// <summary>
        /// World matrix for the ship model on the ship-select screen. Every
        /// UpdateShipLevelSelection call rebuilds it.
        /// </summary>
        public Matrix shipSelectWorld;

        /// <summary>
        /// Draws the whole main menu in its own Begin/End pair. All four item images are drawn at
        /// the origin over the logo, and only the one matching selectedMenuItem gets
        /// menuSelectedColor. A selectedMenuItem outside 1–4 draws neither the logo nor the items.
        /// </summary>
        public void DrawMainMenu(Texture2D startGame, Texture2D loadGame, Texture2D awards, Texture2D exit, Texture2D logo, Texture2D pressStart, Texture2D menuShips, SpriteBatch spriteBatch, SpriteFont spriteFont, int activeControllerSet)
        {
            spriteBatch.Begin();
            if (selectedMenuItem == 1)
            {
                spriteBatch.Draw(logo, Vector2.Zero, Color.White);
                spriteBatch.Draw(startGame, Vector2.Zero, menuSelectedColor);
                spriteBatch.Draw(loadGame, Vector2.Zero, Color.White);
                spriteBatch.Draw(awards, Vector2.Zero, Color.White);
                spriteBatch.Draw(exit, Vector2.Zero, Color.White);
            }
            if (selectedMenuItem == 2)
            {
                spriteBatch.Draw(logo, Vector2.Zero, Color.White);
                spriteBatch.Draw(startGame, Vector2.Zero, Color.White);
                spriteBatch.Draw(loadGame, Vector2.Zero, menuSelectedColor);
                spriteBatch.Draw(awards, Vector2.Zero, Color.White);
                spriteBatch.Draw(exit, Vector2.Zero, Color.White);
            }
            if (selectedMenuItem == 3)
            {
                spriteBatch.Draw(logo, Vector2.Zero, Color.White);
                spriteBatch.Draw(startGame, Vector2.Zero, Color.White);
                spriteBatch.Draw(loadGame, Vector2.Zero, Color.White);
                spriteBatch.Draw(awards, Vector2.Zero, menuSelectedColor);
                spriteBatch.Draw(exit, Vector2.Zero, Color.White);
            }
            if (selectedMenuItem == 4)
            {
                spriteBatch.Draw(logo, Vector2.Zero, Color.White);
                spriteBatch.Draw(startGame, Vector2.Zero, Color.White);
                spriteBatch.Draw(loadGame, Vector2.Zero, Color.White);
                spriteBatch.Draw(awards, Vector2.Zero, Color.White);
                spriteBatch.Draw(exit, Vector2.Zero, menuSelectedColor);
            }
            // The press-start prompt shows only while activeControllerSet is 0.
            if (activeControllerSet == 0)
            {
                spriteBatch.Draw(pressStart, new Vector2(0, 265), Color.White);
            }

            // The ships sprite is drawn last, so it passes over the menu images.
            spriteBatch.Draw(menuShips, menuShipsPosition, Color.White);

            spriteBatch.End();
        }
        /// <summary>
        /// Moves the main-menu cursor once per press, then advances the highlight pulse and the
        /// ships scroll by one step each. Every animation here is counted in calls, not elapsed
        /// time, so its speed depends on how often this runs.
        /// </summary>
        public void CalculateSelectedMenuItem(KeyboardState currentKeyboardState, GamePadState currentGamePadState)
        {
            // Any downward stick tilt counts as a press, and the latch means holding it moves only
            // one item. Example: from item 4, down gives 5, which wraps to 1.
            if (currentGamePadState.DPad.Down == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y < 0 || currentKeyboardState.IsKeyDown(Keys.Down))
            {
                if (moveItemDown == 0)
                {
                    selectedMenuItem++;
                    AudioManager.PlaySoundEffect("sfx_menumove");
                    if (selectedMenuItem >= 5)
                    {
                        selectedMenuItem = 1;
                    }
                }
                // While the direction is held, the highlight is reset to red on every call, so it
                // starts pulsing only after the press is released.
                menuSelectedColor = Color.Red;
                menuFlashDown = true;
                moveItemDown = 1;
            }

            if (currentGamePadState.DPad.Up == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y > 0 || currentKeyboardState.IsKeyDown(Keys.Up))
            {
                if (moveItemUp == 0)
                {
                    selectedMenuItem--;
                    AudioManager.PlaySoundEffect("sfx_menumove");
                    if (selectedMenuItem <= 0)
                    {
                        selectedMenuItem = 4;
                    }
                }
                menuSelectedColor = Color.Red;
                menuFlashDown = true;
                moveItemUp = 1;
            }

            // The latch clears only when the d-pad, the key and the stick are all neutral. The
            // stick Y must be exactly 0, so a stick resting slightly off centre keeps the latch
            // set.
            if (moveItemDown == 1 && currentGamePadState.DPad.Down == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Down))
            {
                moveItemDown = 0;
            }

            if (moveItemUp == 1)
            {
                if (currentGamePadState.DPad.Up == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Up))
                {
                    moveItemUp = 0;
                }
            }

            // Pulse: green and blue rise by 5 from 0 to 255 (51 calls, red to white) and then fall
            // by 5 back to 0. Both ends are multiples of 5, and each move restarts from Color.Red
            // with green 0, so the equality checks on 255 and 0 are hit exactly.
            if (menuSelectedColor.G != 255 && menuFlashDown)
            {
                menuSelectedColor.G += 5;
                menuSelectedColor.B += 5;
            }
            if (menuSelectedColor.G == 255 && menuFlashDown)
            {
                menuFlashDown = false;
            }
            if (menuSelectedColor.G != 0 && !menuFlashDown)
            {
                menuSelectedColor.G -= 5;
                menuSelectedColor.B -= 5;
            }
            if (menuSelectedColor.G == 0 && !menuFlashDown)
            {
                menuFlashDown = true;
            }

            // The ships scroll 5 pixels left per call. Going from 1300 to -2500 takes 760 calls,
            // and then x jumps back to 1300.
            menuShipsPosition.X -= 5;

            if (menuShipsPosition.X <= -2500)
            {
                menuShipsPosition.X = 1300;

                // On each wrap the row changes in a cycle: 0 → -155 → 130 → 0. The else-if chain
                // applies only one step per wrap, and any other y is left as it is.
                if (menuShipsPosition.Y == 130)
                {
                    menuShipsPosition.Y = 0;
                }
                else if (menuShipsPosition.Y == -155)
                {
                    menuShipsPosition.Y = 130;
                }
                else if (menuShipsPosition.Y == 0)
                {
                    menuShipsPosition.Y = -155;
                }
            }

        }
        /// <summary>
        /// Handles buying, activating and cycling power-ups, and runs the power-up timer. X acts on
        /// release: pressing it latches xButtonDown, the decision is made once both the X button
        /// and the X key are up, and the activation block at the end then fires in that same call.
        /// </summary>
        public void CalculatePowerUpHUD(GamePadState currentGamePadState, KeyboardState currentKeyboardState)
        {
            // A full meter counts as enough power even when no purchase or activation results,
            // which keeps the failure sound from playing.
            bool enoughPowerForPowerUp = false;

            if (currentGamePadState.Buttons.X == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.X))
            {
                xButtonDown = 1;
            }
            if (xButtonDown == 1 && currentGamePadState.Buttons.X == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.X))
            {
                enoughPowerForPowerUp = false;

                // With a full meter, the selected slot is bought if it is not owned, which empties
                // the meter. If it is owned and no power-up is running, it is queued for
                // activation instead. Buying invincibility also needs the timer to have expired.
                if (powerupMeter == 10)
                {
                    if (selectedPowerUp == 1 && rapidFireAvailable == false)
                    {
                        rapidFireAvailable = true;
                        powerupMeter = 0;
                        AudioManager.PlaySoundEffect("sfx_powerupbought");
                    }
                    else if (selectedPowerUp == 1 && rapidFireAvailable == true && powerUpTimer <= 0)
                    {
                        activatePowerUp = true;
                    }
                    if (selectedPowerUp == 2 && missilesAvailable == false)
                    {
                        missilesAvailable = true;
                        powerupMeter = 0;
                        AudioManager.PlaySoundEffect("sfx_powerupbought");
                    }
                    else if (selectedPowerUp == 2 && missilesAvailable == true && powerUpTimer <= 0)
                    {
                        activatePowerUp = true;
                    }
                    if (selectedPowerUp == 3 && invincibilityAvailable == false && powerUpTimer <= 0)
                    {
                        invincibilityAvailable = true;
                        powerupMeter = 0;
                        AudioManager.PlaySoundEffect("sfx_powerupbought");
                    }
                    else if (selectedPowerUp == 3 && invincibilityAvailable == true && powerUpTimer <= 0)
                    {
                        activatePowerUp = true;
                    }
                    enoughPowerForPowerUp = true;
                }
                else if (powerUpTimer <= 0 && xButtonDown == 1)
                {
                    if (selectedPowerUp == 1 && rapidFireAvailable == true && powerUpTimer <= 0)
                    {
                        activatePowerUp = true;
                    }
                    else if (selectedPowerUp == 2 && missilesAvailable == true && powerUpTimer <= 0)
                    {
                        activatePowerUp = true;
                    }
                    else if (selectedPowerUp == 3 && invincibilityAvailable == true && powerUpTimer <= 0)
                    {
                        activatePowerUp = true;
                    }
                    else 
                    {
                        activatePowerUp = false;
                    }
                }
                // Example: meter at 6 and rapid fire selected but not owned. There is no purchase,
                // nothing is queued and the meter is not full, so the failure sound plays.
                if (activatePowerUp == false && enoughPowerForPowerUp == false)
                {
                    AudioManager.PlaySoundEffect("sfx_powerupactivationfailed");
                }
                // The latch is cleared so the next X press is handled from the start.
                xButtonDown = 0;
            }
                
            //Cycle between powerups
            if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.T))
            {
                // The left bumper or T steps the slot 1→2→3→1, once per press. It uses the same
                // moveItemDown latch as the menu cursors, which is cleared here only when both the
                // bumper and T are up.
                if (moveItemDown == 0)
                {
                    selectedPowerUp++;

                    if (selectedPowerUp >= 4)
                    {
                        selectedPowerUp = 1;
                    }
                }
                moveItemDown = 1;
            }

            if (moveItemDown == 1 && currentGamePadState.Buttons.LeftShoulder == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.T))
            {
                moveItemDown = 0;
            }

            // The timer counts down by 100 per call while it is nonzero. The activation values are
            // multiples of 100, so it lands exactly on 0 and stops. The depleted sound plays only
            // on the call that goes from above 0 to 0 or less, using the previous value kept in
            // lastPowerUpTimerCheck.
            if (powerUpTimer != 0)
            {
                powerUpTimer -= 100;
                if (powerUpTimer <= 0 && lastPowerUpTimerCheck > 0)
                {
                    AudioManager.PlaySoundEffect("sfx_powerupdepleted");
                }
                lastPowerUpTimerCheck = powerUpTimer;
            }
            // Activation still needs X to be up. It uses up the ownership flag, names the active
            // power-up and starts its timer. The decrement above has already run in this call, so
            // the first tick comes on the next call.
            if (activatePowerUp == true)
            {
                if (currentGamePadState.Buttons.X == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.X))
                {
                    if (selectedPowerUp == 1 && rapidFireAvailable == true)
                    {
                        rapidFireAvailable = false;
                        activePowerUp = "Rapid Fire";
                        powerUpTimer = 65000;
                        activatePowerUp = false;
                        AudioManager.PlaySoundEffect("sfx_powerupused");
                    }
                    if (selectedPowerUp == 2 && missilesAvailable == true)
                    {
                        missilesAvailable = false;
                        activePowerUp = "Missiles";
                        powerUpTimer = 60000;
                        activatePowerUp = false;
                        AudioManager.PlaySoundEffect("sfx_powerupused");
                    }
                    if (selectedPowerUp == 3 && invincibilityAvailable == true)
                    {
                        invincibilityAvailable = false;
                        activePowerUp = "Invincibility";
                        powerUpTimer = 70000;
                        activatePowerUp = false;
                        AudioManager.PlaySoundEffect("sfx_powerupused");
                    }
                    // Cleared whether or not a branch matched, so an unserved request does not
                    // carry into later calls.
                    activatePowerUp = false;
                }
            }
        }
        /// <summary>
        /// Returns the power-up HUD to its starting state. activePowerUp keeps its old name, but
        /// with powerUpTimer at 0, every check that pairs it with a running timer ignores it.
        /// </summary>
        public void ResetHUDValues()
        {
            //reset powerups
            selectedPowerUp = 1;
            powerupMeter = 0;

            rapidFireAvailable = false;
            missilesAvailable = false;
            invincibilityAvailable = false;
            powerUpTimer = 0;
        }
        /// <summary>
        /// Builds a picking ray through a screen position shifted by (60, 38). Two points with the
        /// same screen x and y but depths 1 and 1000 are unprojected with an identity world matrix.
        /// The ray starts at the first point and points along the normalized difference between
        /// them.
        /// </summary>
        public Ray CalculateCursorRay(Matrix projectionMatrix, Matrix viewMatrix, Vector2 position, GraphicsDevice device)
        {
            // Vector2 is a struct passed by value, so the offset does not change the caller's
            // vector.
            position.X = position.X + 60;
            position.Y = position.Y + 38;

            Vector3 nearPoint = new Vector3(position, 1.0f);
            Vector3 farPoint = new Vector3(position, 1000.0f);
 
            Vector3 unprojectedNearPoint = device.Viewport.Unproject(nearPoint, projectionMatrix, viewMatrix, Matrix.Identity);
            Vector3 unprojectedFarPoint = device.Viewport.Unproject(farPoint, projectionMatrix, viewMatrix, Matrix.Identity);

            Vector3 direction = unprojectedFarPoint - unprojectedNearPoint;
            direction.Normalize();
            return new Ray(unprojectedNearPoint, direction);
        }
        /// <summary>
        /// Draws the power-up HUD into a SpriteBatch that is already begun. Each icon is tinted in
        /// its colour when owned and grey (105, 105, 105) when not. The textures are drawn at the
        /// origin, apart from the meter bars and the selector, which are offset.
        /// </summary>
        public void DrawHUD(SpriteBatch spriteBatch, Texture2D powerupBar, Texture2D powerupSelect, Texture2D rapidFireHUD, Texture2D missilesHUD, Texture2D invincibilityHUD, Texture2D radar, Texture2D powerUpContainer)
        {
            Color powerUpGlow;
            Color rapidFire;
            Color missiles;
            Color invincibility;

            if (rapidFireAvailable)
            {
                rapidFire = new Color(70, 130, 180, 10);
            }
            else
            {
                rapidFire = new Color(105, 105, 105, 10);
            }

            if (missilesAvailable)
            {
                missiles = new Color(205, 92, 92, 10);
            }
            else
            {
                missiles = new Color(105, 105, 105, 10);
            }

            if (invincibilityAvailable)
            {
                invincibility = new Color(224, 252, 100, 10);
            }
            else
            {
                invincibility = new Color(105, 105, 105, 10);
            }

              
           
            spriteBatch.Draw(radar, Vector2.Zero, Color.White);
            spriteBatch.Draw(powerUpContainer, Vector2.Zero, Color.White);
            spriteBatch.Draw(rapidFireHUD, Vector2.Zero, rapidFire);
            spriteBatch.Draw(missilesHUD, Vector2.Zero, missiles);
            spriteBatch.Draw(invincibilityHUD, Vector2.Zero, invincibility);

            // One bar per meter unit, each 5 px right of the last, starting at x = -3. A full
            // meter of 10 places bars from -3 to 42.
            for (int i = 0; i < powerupMeter; i++)
            {
                Vector2 position = new Vector2(-3, 0);
                position.X += (i * 5);
                spriteBatch.Draw(powerupBar, position, new Color(255, 255, 255, 10));
            }
            // The selector glows blue only when the meter is full; otherwise it is drawn black.
            if (powerupMeter == 10)
            {
                powerUpGlow = new Color(0, 0, 255, 20);
            }
            else
            {
                powerUpGlow = Color.Black;
            }
            // Selector x offset per slot: 0, 85 and 161.
            if (selectedPowerUp == 1)
            {
                spriteBatch.Draw(powerupSelect, new Vector2(0, 0), powerUpGlow);
            }
            if (selectedPowerUp == 2)
            {
                spriteBatch.Draw(powerupSelect, new Vector2(85, 0), powerUpGlow);
            }
            if (selectedPowerUp == 3)
            {
                spriteBatch.Draw(powerupSelect, new Vector2(161, 0), powerUpGlow);
            }
        }
        /// <summary>
        /// Tints the ship wireframe by health in an already-begun batch, with thresholds that
        /// depend on difficulty. A running invincibility power-up overrides everything with
        /// goldenrod. Difficulty values other than 1 and 2 draw nothing.
        /// </summary>
        public void DrawHealthHUD(int health, int difficulty, SpriteBatch spriteBatch, Texture2D wireframeImage)
        {
            if (powerUpTimer > 0 && activePowerUp == "Invincibility")
            {
                spriteBatch.Draw(wireframeImage, Vector2.Zero, Color.Goldenrod);
                return;
            }

            // Normal difficulty: 7 or more is green, 4–6 orange-red, 3 or less pulsing red.
            if (difficulty == 1)
            {
                if (health >= 7)
                {
                    spriteBatch.Draw(wireframeImage, Vector2.Zero, Color.Green);

                }
                if (health < 7 && health >= 4)
                {
                    spriteBatch.Draw(wireframeImage, Vector2.Zero, Color.OrangeRed);
                }
                if (health <= 3)
                {
                    // Pulse step: green moves by 5 per call between 70 and 140, which is 14 calls
                    // each way. The direction flips on the call that reaches the end value.
                    if (flashingRed.G != 140 && colorSwitch)
                    {
                        flashingRed.G += 5;
                    }
                    if (flashingRed.G != 70 && !colorSwitch)
                    {
                        flashingRed.G -= 5;
                    }
                    if (flashingRed.G == 140 && colorSwitch)
                    {
                        colorSwitch = false;
                    }
                    if (flashingRed.G == 70 && !colorSwitch)
                    {
                        colorSwitch = true;
                    }

                    spriteBatch.Draw(wireframeImage, Vector2.Zero, flashingRed);
                }
                // Once health is back at 4 or more, green is reset to 70 so the next low-health
                // pulse starts from the bottom.
                if (health >= 4 && flashingRed.G != 70)
                {
                    flashingRed.G = 70;
                }
            }
            else if (difficulty == 2)
            {
                // Hardcore: 4 or more is green, exactly 3 orange-red, 2 or less pulsing red.
                if (health >= 4)
                {
                    spriteBatch.Draw(wireframeImage, Vector2.Zero, Color.Green);
                }
                if (health == 3)
                {
                    spriteBatch.Draw(wireframeImage, Vector2.Zero, Color.OrangeRed);
                }
                if (health <= 2)
                {
                    if (flashingRed.G != 140 && colorSwitch)
                    {
                        flashingRed.G += 5;
                    }
                    if (flashingRed.G != 70 && !colorSwitch)
                    {
                        flashingRed.G -= 5;
                    }
                    if (flashingRed.G == 140 && colorSwitch)
                    {
                        colorSwitch = false;
                    }
                    if (flashingRed.G == 70 && !colorSwitch)
                    {
                        colorSwitch = true;
                    }

                    spriteBatch.Draw(wireframeImage, Vector2.Zero, flashingRed);
                }
                // The reset uses 4, as on normal, so at health 3 the pulse green keeps its last
                // value.
                if (health >= 4 && flashingRed.G != 70)
                {
                    flashingRed.G = 70;
                }
            }
        }
        /// <summary>
        /// Draws the rotating radar sweep at (1024, 184) into an already-begun batch. The origin
        /// sits one pixel right of the texture's horizontal centre and 10 px above its bottom edge,
        /// so the sprite turns by scopeRotation radians about that point.
        /// </summary>
        public void DrawRadarScope(SpriteBatch spriteBatch, Color scopeColor, float scopeRotation, Texture2D radarScope)
        {
            Vector2 radarScopeRotationPoint = Vector2.Zero;

            radarScopeRotationPoint.X = radarScope.Width / 2 + 1;
            radarScopeRotationPoint.Y = radarScope.Height - 10;
            
            spriteBatch.Draw(radarScope, new Vector2(1024, 184), null, scopeColor, scopeRotation, radarScopeRotationPoint, 1, SpriteEffects.None, 0);

        }

        /// <summary>
        /// Draws one stage of the level/ship/difficulty screen in its own Begin/End pair, chosen by
        /// the tens digit of levelShipSelectedItem, then a description line for the current item. A
        /// locked level is drawn grey with a Locked label, and its description is not shown.
        /// </summary>
        public void DrawLevelSelectionScreen(Texture2D levelSelectionScreen, SpriteBatch spriteBatch, SpriteFont spriteFont, Texture2D selectArrow, Texture2D lssLevelSelect, Texture2D lssDifficulty, Texture2D lssNormal, Texture2D lssHardcore, Texture2D lssShipSelect, Texture2D lssLevelOne, Texture2D lssLevelTwo, Texture2D lssLevelThree, Texture2D lssCheckpoint, int levelsUnlocked)
        {
            spriteBatch.Begin();
            //draw menu background
            spriteBatch.Draw(levelSelectionScreen, Vector2.Zero, Color.White);

            if (levelShipSelectedItem < 20)
            {
                spriteBatch.Draw(lssLevelSelect, Vector2.Zero, Color.White);

                // Levels two and three are compared against levelsUnlocked, while level one and
                // entry 4 are never shown as locked.
                if (selectedLevel == 1)
                {
                    spriteBatch.Draw(lssLevelOne, Vector2.Zero, Color.White);
                }
                else if (selectedLevel == 2)
                {
                    if (levelsUnlocked >= 2)
                    {
                        spriteBatch.Draw(lssLevelTwo, Vector2.Zero, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(lssLevelTwo, Vector2.Zero, Color.Gray);
                        spriteBatch.DrawString(spriteFont, "Locked", new Vector2(641, 275), Color.White);
                    }
                }
                else if (selectedLevel == 3)
                {
                    if (levelsUnlocked >= 3)
                    {
                        spriteBatch.Draw(lssLevelThree, Vector2.Zero, Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(lssLevelThree, Vector2.Zero, Color.Gray);
                        spriteBatch.DrawString(spriteFont, "Locked", new Vector2(641, 275), Color.White);
                    }
                }
                else if (selectedLevel == 4)
                {
                    spriteBatch.Draw(lssCheckpoint, Vector2.Zero, Color.White);
                }
            }
            else if (levelShipSelectedItem < 30)
            {
                spriteBatch.Draw(lssShipSelect, Vector2.Zero, Color.White);
            }
            else if (levelShipSelectedItem < 40)
            {
                spriteBatch.Draw(lssDifficulty, Vector2.Zero, Color.White);
                if (selectedDifficulty == 1)
                {
                    spriteBatch.Draw(lssNormal, new Vector2(0, 10), Color.White);
                }
                else if (selectedDifficulty == 2)
                {
                    spriteBatch.Draw(lssHardcore, new Vector2(0, 10), Color.White);
                }
            }

            // The descriptions use levelShipSelectedItem directly. The lines for levels 2 and 3
            // appear only when those levels are unlocked.
            if (levelShipSelectedItem == 11)
            {
                spriteBatch.DrawString(spriteFont, "Investigate the recon team's last known location.", new Vector2(417, 385), Color.White);
            }
            else if (levelShipSelectedItem == 12 && levelsUnlocked >= 2)
            {
                spriteBatch.DrawString(spriteFont, "Investigate the origins of Juno's distress signal.", new Vector2(425, 385), Color.White);
            }
            else if (levelShipSelectedItem == 13 && levelsUnlocked >= 3)
            {
                spriteBatch.DrawString(spriteFont, "Destroy Ursa and rescue Juno from the the UNAF.", new Vector2(415, 385), Color.White);
            }
            else if (levelShipSelectedItem == 14)
            {
                spriteBatch.DrawString(spriteFont, "Load your last saved game.", new Vector2(516, 385), Color.White);
            }
            else if (levelShipSelectedItem == 21)
            {
                spriteBatch.DrawString(spriteFont, "Ghoul: Average speed and shields.", new Vector2(477, 440), Color.White);
            }
            else if (levelShipSelectedItem == 22)
            {
                spriteBatch.DrawString(spriteFont, "Numa: Extremely fast, but weak shields.", new Vector2(451, 440), Color.White);
            }
            else if (levelShipSelectedItem == 23)
            {
                spriteBatch.DrawString(spriteFont, "Jarter: Slow, but takes quite the beating!", new Vector2(451, 440), Color.White);
            }
            else if (levelShipSelectedItem == 31)
            {
                spriteBatch.DrawString(spriteFont, "Play the game as it was meant to be played.", new Vector2(431, 355), Color.White);
            }
            else if (levelShipSelectedItem == 32)
            {
                spriteBatch.DrawString(spriteFont, "Martian fighters take more damage than usual.", new Vector2(419, 355), Color.White);
            }

            spriteBatch.End();
        }
        /// <summary>
        /// Runs the three-stage level, ship and difficulty picker. It first derives the current
        /// choice from the item, then applies confirm, back and left/right, then wraps the item
        /// within its stage, and finally rebuilds shipSelectWorld. Confirm and back are ignored
        /// while menuTransition is true.
        /// </summary>
        public void UpdateShipLevelSelection(KeyboardState currentKeyboardState, GamePadState currentGamePadState, MessageBox messageBox, float shipSelectionRotation, Matrix shipWorld, int levelsUnlocked, bool menuTransition)
        {
            if (levelShipSelectedItem < 20)
            {
                // This derivation runs before input is read, so it reflects the item as the
                // previous call left it, and a confirm in this call uses these values.
                selectedLevel = levelShipSelectedItem - 10;
            }
            else if (levelShipSelectedItem < 30)
            {
                if (levelShipSelectedItem == 21)
                {
                    selectedShip = "ghoul";
                }
                else if (levelShipSelectedItem == 22)
                {
                    selectedShip = "numa";
                }
                else if (levelShipSelectedItem == 23)
                {
                    selectedShip = "jarter";
                }
            }
            else if (levelShipSelectedItem < 40)
            {
                selectedDifficulty = levelShipSelectedItem - 30;
            }

            //select
            if (currentKeyboardState.IsKeyDown(Keys.Enter) && levelShipButtonDown == 0 && menuTransition == false || currentGamePadState.Buttons.A == ButtonState.Pressed && levelShipButtonDown == 0 && menuTransition == false)
            {
                // Confirm on the level stage advances only if the level is unlocked or is entry 4,
                // and the ship stage reopens on the ship chosen before. Example: levelsUnlocked 1
                // and item 12 give selectedLevel 2, which is above 1, so the failure sound plays
                // and the item stays 12.
                if (levelShipSelectedItem < 20)
                {
                    if (selectedLevel <= levelsUnlocked || selectedLevel == 4)
                    {
                        if (selectedShip == "ghoul")
                        {
                            levelShipSelectedItem = 21;
                        }
                        else if (selectedShip == "numa")
                        {
                            levelShipSelectedItem = 22;
                        }
                        else if (selectedShip == "jarter")
                        {
                            levelShipSelectedItem = 23;
                        }
                    }
                    else
                    {
                        AudioManager.PlaySoundEffect("sfx_powerupactivationfailed");
                    }
                }
                else if (levelShipSelectedItem < 30)
                {
                    // Going from ship to difficulty, the cursor opens on the last difficulty:
                    // selectedDifficulty 2 gives item 32.
                    levelShipSelectedItem = selectedDifficulty + 30;
                }
                else if (levelShipSelectedItem < 40)
                {
                    // Confirming the difficulty only raises the cue; the item does not change.
                    shipSelectCueStartGame = true;
                }
                // Confirm latch, cleared further down once both Enter and A are released.
                levelShipButtonDown = 1;
            }
            
            //back
            if (currentKeyboardState.IsKeyDown(Keys.B) && levelShipButtonUp == 0 && menuTransition == false || currentGamePadState.Buttons.B == ButtonState.Pressed && levelShipButtonUp == 0 && menuTransition == false)
            {
                // Back from the level stage raises the main-menu cue. From a later stage, the
                // cursor returns to the previous stage on the remembered choice: level plus 10, or
                // the ship's code 21–23.
                if (levelShipSelectedItem < 20)
                {
                    shipSelectCueMainMenu = true;
                }
                else if (levelShipSelectedItem < 30)
                {
                    levelShipSelectedItem = selectedLevel + 10;
                }
                else if (levelShipSelectedItem < 40)
                {
                    if (selectedShip == "ghoul")
                    {
                        levelShipSelectedItem = 21;
                    }
                    else if (selectedShip == "numa")
                    {
                        levelShipSelectedItem = 22;
                    }
                    else if (selectedShip == "jarter")
                    {
                        levelShipSelectedItem = 23;
                    }
                }
                levelShipButtonUp = 1;
            }

            //normal move right
            if (currentKeyboardState.IsKeyDown(Keys.Right) && levelShipArrowDown == 0 || currentGamePadState.DPad.Right == ButtonState.Pressed && levelShipArrowDown == 0 || currentGamePadState.ThumbSticks.Left.X > 0 && levelShipArrowDown == 0)
            {
                // Left and right move the item by one with no bounds check here, and the wrap
                // steps below bring out-of-range values back.
                levelShipSelectedItem++;
                levelShipArrowDown = 1;
            }

            //normal move left
            if (currentKeyboardState.IsKeyDown(Keys.Left) && levelShipArrowDown == 0 || currentGamePadState.DPad.Left == ButtonState.Pressed && levelShipArrowDown == 0 || currentGamePadState.ThumbSticks.Left.X < 0 && levelShipArrowDown == 0)
            {
                levelShipSelectedItem--;
                levelShipArrowDown = 1;
            }

            // Each latch is released separately: confirm when Enter and A are both up, back when
            // the B key and the B button are both up, and the arrows when both keys, both d-pad
            // sides and stick X are at exactly 0.
            if (currentKeyboardState.IsKeyUp(Keys.Enter) && currentGamePadState.Buttons.A == ButtonState.Released)
            {
                levelShipButtonDown = 0;
            }
            if (currentKeyboardState.IsKeyUp(Keys.B) && currentGamePadState.Buttons.B == ButtonState.Released)
            {
                levelShipButtonUp = 0;
            }
            if (currentKeyboardState.IsKeyUp(Keys.Left) && currentKeyboardState.IsKeyUp(Keys.Right) && currentGamePadState.DPad.Right == ButtonState.Released && currentGamePadState.DPad.Left == ButtonState.Released && currentGamePadState.ThumbSticks.Left.X == 0)
            {
                levelShipArrowDown = 0;
            }

            // Wrap within the stage. Going past the last item gives the first (15 → 11, 24 → 21,
            // 33 → 31), and going before the first gives the last (10 → 14, 20 → 23, 30 → 32).
            // Example: item 14, right gives 15, which becomes 11.
            if (levelShipSelectedItem < 20 && levelShipSelectedItem > 14)
            {
                levelShipSelectedItem = 11;
            }
            else if (levelShipSelectedItem < 30 && levelShipSelectedItem > 23)
            {
                levelShipSelectedItem = 21;
            }
            else if (levelShipSelectedItem < 40 && levelShipSelectedItem > 32)
            {
                levelShipSelectedItem = 31;
            }

            if (levelShipSelectedItem == 10)
            {
                levelShipSelectedItem = 14;
            }
            else if (levelShipSelectedItem == 20)
            {
                levelShipSelectedItem = 23;
            }
            else if (levelShipSelectedItem == 30)
            {
                levelShipSelectedItem = 32;
            }



            // Matrix.CreateRotationY takes radians, so the fixed turn is 10 radians, followed by
            // the spin angle passed in. Setting Translation afterwards replaces any translation
            // shipWorld carried, placing the model at (100, -800, -6500).
            shipSelectWorld = shipWorld * Matrix.CreateRotationY(10) * Matrix.CreateRotationY(shipSelectionRotation);
            shipSelectWorld.Translation = new Vector3(100, -800, -6500);
        }
        /// <summary>
        /// Draws the crosshair at (575, 155) into an already-begun batch. While missiles are
        /// running, the missile crosshair is red on a target or when the HUD is forced red, and
        /// lawn green otherwise. With no missiles, the detected or plain crosshair texture is drawn
        /// in white.
        /// </summary>
        public void DrawCrosshair(Texture2D crosshair, Texture2D crosshairDetected, Texture2D missileCrosshair, bool enemyInFireingRange, bool turnHUDRed, SpriteBatch spriteBatch)
        {
            if (powerUpTimer > 0 && activePowerUp == "Missiles")
            {
                if (enemyInFireingRange || turnHUDRed)
                {
                    spriteBatch.Draw(missileCrosshair, new Vector2(575, 155), Color.Red);
                }
                else
                {
                    spriteBatch.Draw(missileCrosshair, new Vector2(575, 155), Color.LawnGreen);
                }
            }
            else
            {
                if (enemyInFireingRange || turnHUDRed)
                {
                    spriteBatch.Draw(crosshairDetected, new Vector2(575, 155), Color.White);
                }
                else
                {
                    spriteBatch.Draw(crosshair, new Vector2(575, 155), Color.White);
                }
            }
        }
        /// <summary>
        /// Uses the same cursor, latch and pulse logic as the main menu, but over three items (4
        /// wraps to 1, 0 to 3) and without the ships scroll. It shares selectedMenuItem with the
        /// main menu, so the cursor starts from whatever value the last menu left.
        /// </summary>
        public void UpdatePauseMenu(GamePadState currentGamePadState, KeyboardState currentKeyboardState)
        {
            if (currentGamePadState.DPad.Down == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y < 0 || currentKeyboardState.IsKeyDown(Keys.Down))
            {
                if (moveItemDown == 0)
                {
                    selectedMenuItem++;
                    AudioManager.PlaySoundEffect("sfx_menumove");
                    if (selectedMenuItem >= 4)
                    {
                        selectedMenuItem = 1;
                    }
                }
                menuSelectedColor = Color.Red;
                menuFlashDown = true;
                moveItemDown = 1;
            }

            if (currentGamePadState.DPad.Up == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y > 0 || currentKeyboardState.IsKeyDown(Keys.Up))
            {
                if (moveItemUp == 0)
                {
                    selectedMenuItem--;
                    AudioManager.PlaySoundEffect("sfx_menumove");
                    if (selectedMenuItem <= 0)
                    {
                        selectedMenuItem = 3;
                    }
                }
                menuSelectedColor = Color.Red;
                menuFlashDown = true;
                moveItemUp = 1;
            }

            if (moveItemDown == 1 && currentGamePadState.DPad.Down == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Down))
            {
                moveItemDown = 0;
            }

            if (moveItemUp == 1)
            {
                if (currentGamePadState.DPad.Up == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Up))
                {
                    moveItemUp = 0;
                }
            }

            if (menuSelectedColor.G != 255 && menuFlashDown)
            {
                menuSelectedColor.G += 5;
                menuSelectedColor.B += 5;
            }
            if (menuSelectedColor.G == 255 && menuFlashDown)
            {
                menuFlashDown = false;
            }
            if (menuSelectedColor.G != 0 && !menuFlashDown)
            {
                menuSelectedColor.G -= 5;
                menuSelectedColor.B -= 5;
            }
            if (menuSelectedColor.G == 0 && !menuFlashDown)
            {
                menuFlashDown = true;
            }
        }
        /// <summary>
        /// Draws the pause menu in its own Begin/End pair, tinting only the selected entry. A
        /// selectedMenuItem outside 1–3 draws nothing, not even the background.
        /// </summary>
        public void DrawPauseMenu(SpriteBatch spriteBatch, Texture2D pauseMenu, Texture2D pauseMenuResume, Texture2D pauseMenuSave, Texture2D pauseMenuExit)
        {
            spriteBatch.Begin();

            if (selectedMenuItem == 1)
            {
                spriteBatch.Draw(pauseMenu, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuResume, Vector2.Zero, menuSelectedColor);
                spriteBatch.Draw(pauseMenuSave, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuExit, Vector2.Zero, Color.White);
            }
            else if (selectedMenuItem == 2)
            {
                spriteBatch.Draw(pauseMenu, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuResume, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuSave, Vector2.Zero, menuSelectedColor);
                spriteBatch.Draw(pauseMenuExit, Vector2.Zero, Color.White);
            }
            else if (selectedMenuItem == 3)
            {
                spriteBatch.Draw(pauseMenu, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuResume, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuSave, Vector2.Zero, Color.White);
                spriteBatch.Draw(pauseMenuExit, Vector2.Zero, menuSelectedColor);
            }

            spriteBatch.End();
        }
        /// <summary>
        /// Draws the death screen 4 px left of the origin, in its own Begin/End pair.
        /// </summary>
        public void DrawDeathScreen(SpriteBatch spriteBatch, Texture2D deathScreen)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(deathScreen, new Vector2(-4,0), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Moves the award cursor over nine rows (10 wraps to 1, 0 to 9) using the shared up/down
        /// latches. D or the Back button opens the message box for the selected award.
        /// </summary>
        public void UpdateAwardMenu(KeyboardState currentKeyboardState, GamePadState currentGamePadState, MessageBox messageBox, int levelsUnlocked)
        {
            if (currentGamePadState.DPad.Down == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y < 0 || currentKeyboardState.IsKeyDown(Keys.Down))
            {
                if (moveItemDown == 0)
                {
                    selectedAward++;
                    AudioManager.PlaySoundEffect("sfx_menumove");
                    if (selectedAward >= 10)
                    {
                        selectedAward = 1;
                    }
                }
                moveItemDown = 1;
            }

            if (currentGamePadState.DPad.Up == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y > 0 || currentKeyboardState.IsKeyDown(Keys.Up))
            {
                if (moveItemUp == 0)
                {
                    selectedAward--;
                    AudioManager.PlaySoundEffect("sfx_menumove");
                    if (selectedAward <= 0)
                    {
                        selectedAward = 9;
                    }
                }
                moveItemUp = 1;
            }

            if (moveItemDown == 1 && currentGamePadState.DPad.Down == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Down))
            {
                moveItemDown = 0;
            }

            if (moveItemUp == 1)
            {
                if (currentGamePadState.DPad.Up == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Up))
                {
                    moveItemUp = 0;
                }
            }

            // Activate receives the selected row and levelsUnlocked. The gate reads
            // levelShipButtonDown, the latch shared with the level picker's confirm, which this
            // method clears once the Back button is released.
            if (currentKeyboardState.IsKeyDown(Keys.D) && levelShipButtonDown == 0 || currentGamePadState.Buttons.Back == ButtonState.Pressed && levelShipButtonDown == 0)
            {
                messageBox.Activate(selectedAward, levelsUnlocked);
            }
            if (currentGamePadState.Buttons.Back == ButtonState.Released)
            {
                levelShipButtonDown = 0;
            }
        }

        /// <summary>
        /// Draws the awards screen in its own Begin/End pair. There is one unlocked or locked
        /// marker per static Awards flag at x 230, in rows 43 px apart from y 161 to 505, followed
        /// by the selection box at a per-row offset that starts at (-5, -3).
        /// </summary>
        public void DrawAwardMenu(SpriteBatch spriteBatch, Texture2D awardsMenu, Texture2D awardsMenuSelect, Texture2D awardsMenuLocked, Texture2D awardsMenuUnlocked)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(awardsMenu, new Vector2(0, 0), Color.White);

            if (Awards.awardOneFirstTime)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 161), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 161), Color.White);
            }

            if (Awards.awardTwoGhoul)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 204), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 204), Color.White);
            }

            if (Awards.awardThreeNuma)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 247), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 247), Color.White);
            }

            if (Awards.awardFourBig)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 290), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 290), Color.White);
            }

            if (Awards.awardFiveNoDie)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 333), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 333), Color.White);
            }

            if (Awards.awardSixHxc)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 376), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 376), Color.White);
            }

            if (Awards.awardSevenNoAllyCas)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 419), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 419), Color.White);
            }

            if (Awards.awardEight100Enemies)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 462), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 462), Color.White);
            }

            if (Awards.awardNine500Enemies)
            {
                spriteBatch.Draw(awardsMenuUnlocked, new Vector2(230, 505), Color.White);
            }
            else
            {
                spriteBatch.Draw(awardsMenuLocked, new Vector2(230, 505), Color.White);
            }


            //Draw the selected item box
            if (selectedAward == 1)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, -3), Color.White);
            }
            else if (selectedAward == 2)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 40), Color.White);
            }
            else if (selectedAward == 3)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 85), Color.White);
            }
            else if (selectedAward == 4)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 130), Color.White);
            }
            else if (selectedAward == 5)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 172), Color.White);
            }
            else if (selectedAward == 6)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 215), Color.White);
            }
            else if (selectedAward == 7)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 260), Color.White);
            }
            else if (selectedAward == 8)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 300), Color.White);
            }
            else if (selectedAward == 9)
            {
                spriteBatch.Draw(awardsMenuSelect, new Vector2(-5, 345), Color.White);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Drives the load/save panel in the mode named by gameMode. "loadGame" and "saveGame" are
        /// handled, and any other value only runs the fade and the cursor. Each call steps the
        /// fade, handles B and the slot cursor, fills the slot list once, and on an A release loads
        /// or saves the selected slot. The save arguments are used only in save mode.
        /// </summary>
        public void UpdateLoadSaveScreen(KeyboardState currentKeyboardState, GamePadState currentGamePadState, string gameMode, int levelsUnlocked, int checkpointNumber, string checkpointShip, int numOfEnemiesDestroyed, int numOfEnemiesDestroyedThisLevel, bool allyOneAlive, bool allyTwoAlive, int shotsFired)
        {
            
            // Fade-in runs whenever the panel is not fully opaque and no fade-out is running. So
            // after a finished fade-out, the panel starts fading back in on the next call.
            if (loadSaveGameColor != Color.White && fadeLoadSaveScreen == 0)
            {
                loadSaveGameColor.A += 5;
                loadSaveGameColor.R += 5;
                loadSaveGameColor.G += 5;
                loadSaveGameColor.B += 5;
            }

            // Fade-out subtracts 5 from all channels. Starting from White, it reaches (0, 0, 0,
            // 0), which equals Color.Transparent, after 51 calls.
            if (loadSaveGameColor != Color.Transparent && fadeLoadSaveScreen == 1)
            {
                loadSaveGameColor.A -= 5;
                loadSaveGameColor.R -= 5;
                loadSaveGameColor.G -= 5;
                loadSaveGameColor.B -= 5;
            }

            // B starts the fade-out. When the tint reaches Color.Transparent, the fade state
            // resets and cueSaveLoadModeSwitch is raised.
            if (currentKeyboardState.IsKeyDown(Keys.B) || currentGamePadState.Buttons.B == ButtonState.Pressed)
            {
                fadeLoadSaveScreen = 1;
            }

            if (loadSaveGameColor == Color.Transparent && fadeLoadSaveScreen == 1)
            {
                fadeLoadSaveScreen = 0;
                cueSaveLoadModeSwitch = 1;
            }

            // The slot cursor moves only while no fade-out is running, and it wraps within 1–3.
            if (fadeLoadSaveScreen == 0)
            {
                //cycle menu
                if (currentGamePadState.DPad.Down == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y < 0 || currentKeyboardState.IsKeyDown(Keys.Down))
                {
                    if (moveItemDown == 0)
                    {
                        selectedLoadSaveItem++;
                        AudioManager.PlaySoundEffect("sfx_menumove");
                        if (selectedLoadSaveItem >= 4)
                        {
                            selectedLoadSaveItem = 1;
                        }
                    }
                    moveItemDown = 1;
                }

                if (currentGamePadState.DPad.Up == ButtonState.Pressed || currentGamePadState.ThumbSticks.Left.Y > 0 || currentKeyboardState.IsKeyDown(Keys.Up))
                {
                    if (moveItemUp == 0)
                    {
                        selectedLoadSaveItem--;
                        AudioManager.PlaySoundEffect("sfx_menumove");
                        if (selectedLoadSaveItem <= 0)
                        {
                            selectedLoadSaveItem = 3;
                        }
                    }
                    moveItemUp = 1;
                }

                if (moveItemDown == 1 && currentGamePadState.DPad.Down == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Down))
                {
                    moveItemDown = 0;
                }

                if (moveItemUp == 1)
                {
                    if (currentGamePadState.DPad.Up == ButtonState.Released && currentGamePadState.ThumbSticks.Left.Y == 0 && currentKeyboardState.IsKeyUp(Keys.Up))
                    {
                        moveItemUp = 0;
                    }
                }
            }


            if (gameMode == "loadGame")
            {
                // First pass only. For each slot file that exists, the first line (levels
                // unlocked) becomes a level name: 1 and 2 map to the first two names, and any
                // other value maps to the third. A missing file shows Empty. This relies on Load
                // running the delegate before it returns, because the value is used on the next
                // line.
                if (preDataLoaded == false)
                {
                    //Load SaveOne information
                    if (GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveOne))
                    {
                        GameData.SaveDevice.Load(
                             GameData.containerName, GameData.saveOne,
                             delegate(Stream stream)
                             {
                                 using (StreamReader reader = new StreamReader(stream))
                                 {
                                     // A non-numeric or missing first line makes int.Parse throw
                                     // here.
                                     saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                 }
                             });
                        if (saveFileLevelsUnlocked == 1)
                        {
                            saveFileOneCurrentLevel = "The Battle Above Earth";
                        }
                        else if (saveFileLevelsUnlocked == 2)
                        {
                            saveFileOneCurrentLevel = "The Skies of Earth";
                        }
                        else
                        {
                            saveFileOneCurrentLevel = "Sky City";
                        }
                    }
                    else
                    {
                        saveFileOneCurrentLevel = "Empty";
                    }

                    //Load savetwo information
                    if (GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveTwo))
                    {
                        GameData.SaveDevice.Load(
                            GameData.containerName, GameData.saveTwo,
                            delegate(Stream stream)
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                }
                            });
                        if (saveFileLevelsUnlocked == 1)
                        {
                            saveFileTwoCurrentLevel = "The Battle Above Earth";
                        }
                        else if (saveFileLevelsUnlocked == 2)
                        {
                            saveFileTwoCurrentLevel = "The Skies of Earth";
                        }
                        else
                        {
                            saveFileTwoCurrentLevel = "Sky City";
                        }
                    }
                    else
                    {
                        saveFileTwoCurrentLevel = "Empty";
                    }

                    //Load savethree information
                    if (GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveThree))
                    {
                        GameData.SaveDevice.Load(
                            GameData.containerName, GameData.saveThree,
                            delegate(Stream stream)
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                }
                            });
                        if (saveFileLevelsUnlocked == 1)
                        {
                            saveFileThreeCurrentLevel = "The Battle Above Earth";
                        }
                        else if (saveFileLevelsUnlocked == 2)
                        {
                            saveFileThreeCurrentLevel = "The Skies of Earth";
                        }
                        else
                        {
                            saveFileThreeCurrentLevel = "Sky City";
                        }
                    }
                    else
                    {
                        saveFileThreeCurrentLevel = "Empty";
                    }
                    preDataLoaded = true;
                }

                // A is latched only when the panel is fully shown and not fading, and any fade
                // clears the latch. The load happens when A is released, so holding A does nothing
                // until it is let go.
                if (currentGamePadState.Buttons.A == ButtonState.Pressed && loadSaveGameColor == Color.White && fadeLoadSaveScreen == 0)
                {
                    aButtonDown = 1;
                }
                else if (loadSaveGameColor != Color.White)
                {
                    aButtonDown = 0;
                }

                if (aButtonDown == 1)
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Released)
                    {
                        dataLoaded = false;
                        // Slot one is the default, so a cursor of 0 loads slot one.
                        string itemToLoad = GameData.saveOne;
                        if (selectedLoadSaveItem == 1)
                        {
                            itemToLoad = GameData.saveOne;
                        }
                        else if (selectedLoadSaveItem == 2)
                        {
                            itemToLoad = GameData.saveTwo;
                        }
                        else if (selectedLoadSaveItem == 3)
                        {
                            itemToLoad = GameData.saveThree;
                        }

                        // A slot with no file leaves dataLoaded false and plays no sound.
                        if (GameData.SaveDevice.FileExists(GameData.containerName, itemToLoad))
                        {
                            GameData.SaveDevice.Load(
                                GameData.containerName, itemToLoad,
                                delegate(Stream stream)
                                {
                                    using (StreamReader reader = new StreamReader(stream))
                                    {
                                        // Reads the 38 lines in the exact order the save path
                                        // writes them, so any reordering must be made on both
                                        // sides. int.Parse and bool.Parse throw on a malformed
                                        // line, and also on a missing one, since ReadLine then
                                        // returns null.
                                        saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                        saveFileCheckpointNumber = int.Parse(reader.ReadLine());
                                        saveFileCheckpointShip = reader.ReadLine();
                                        saveFileNumOfEnemiesDestroyed = int.Parse(reader.ReadLine());
                                        saveFileNumOfEnemiesDestroyedThisLevel = int.Parse(reader.ReadLine());
                                        saveFileShotsFiredThisLevel = int.Parse(reader.ReadLine());
                                        saveFileAllyOneAlive = bool.Parse(reader.ReadLine());
                                        saveFileAllyTwoAlive = bool.Parse(reader.ReadLine());
                                        // Power-up ownership and the meter go into the checkpoint
                                        // fields, not the live HUD fields.
                                        checkpointRapidFireAvailable = bool.Parse(reader.ReadLine());
                                        checkpointMissilesAvailable = bool.Parse(reader.ReadLine());
                                        checkpointInvincibilityAvailable = bool.Parse(reader.ReadLine());
                                        checkpointPowerUpMeter = int.Parse(reader.ReadLine());
                                        // Award and progress flags are written straight into the
                                        // static Awards fields, so DrawAwardMenu shows them at
                                        // once.
                                        Awards.awardOneFirstTime = bool.Parse(reader.ReadLine());
                                        Awards.awardTwoGhoul = bool.Parse(reader.ReadLine());
                                        Awards.awardThreeNuma = bool.Parse(reader.ReadLine());
                                        Awards.awardFourBig = bool.Parse(reader.ReadLine());
                                        Awards.awardFiveNoDie = bool.Parse(reader.ReadLine());
                                        Awards.awardSixHxc = bool.Parse(reader.ReadLine());
                                        Awards.awardSevenNoAllyCas = bool.Parse(reader.ReadLine());
                                        Awards.awardEight100Enemies = bool.Parse(reader.ReadLine());
                                        Awards.awardNine500Enemies = bool.Parse(reader.ReadLine());

                                        Awards.levelOneBeatenGhoul = bool.Parse(reader.ReadLine());
                                        Awards.levelTwoBeatenGhoul = bool.Parse(reader.ReadLine());
                                        Awards.levelThreeBeatenGhoul = bool.Parse(reader.ReadLine());
                                        Awards.levelOneBeatenNuma = bool.Parse(reader.ReadLine());
                                        Awards.levelTwoBeatenNuma = bool.Parse(reader.ReadLine());
                                        Awards.levelThreeBeatenNuma = bool.Parse(reader.ReadLine());
                                        Awards.levelOneBeatenBig = bool.Parse(reader.ReadLine());
                                        Awards.levelTwoBeatenBig = bool.Parse(reader.ReadLine());
                                        Awards.levelThreeBeatenBig = bool.Parse(reader.ReadLine());
                                        Awards.playerNeverDied = bool.Parse(reader.ReadLine());
                                        Awards.levelOneBeatenHardcore = bool.Parse(reader.ReadLine());
                                        Awards.levelTwoBeatenHardcore = bool.Parse(reader.ReadLine());
                                        Awards.levelThreeBeatenHardcore = bool.Parse(reader.ReadLine());
                                        Awards.noAllyCasualtiesOne = bool.Parse(reader.ReadLine());
                                        Awards.noAllyCasualtiesTwo = bool.Parse(reader.ReadLine());
                                        Awards.noAllyCasualtiesThree = bool.Parse(reader.ReadLine());
                                        saveFilePlayerIsANoob = bool.Parse(reader.ReadLine());
                                    }
                                });
                            // dataLoaded is set only after Load has returned and every line has
                            // been parsed.
                            dataLoaded = true;
                            AudioManager.PlaySoundEffect("sfx_gamenotification");
                        }
                        aButtonDown = 0;
                    }
                }
            }
            else if (gameMode == "saveGame")
            {
                // Save mode builds the slot list in the same way as load mode, so the player sees
                // which slot they are about to overwrite.
                if (preDataLoaded == false)
                {
                    if (GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveOne))
                    {
                        GameData.SaveDevice.Load(
                             GameData.containerName, GameData.saveOne,
                             delegate(Stream stream)
                             {
                                 using (StreamReader reader = new StreamReader(stream))
                                 {
                                     saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                 }
                             });
                        if (saveFileLevelsUnlocked == 1)
                        {
                            saveFileOneCurrentLevel = "The Battle Above Earth";
                        }
                        else if (saveFileLevelsUnlocked == 2)
                        {
                            saveFileOneCurrentLevel = "The Skies of Earth";
                        }
                        else
                        {
                            saveFileOneCurrentLevel = "Sky City";
                        }
                    }
                    else
                    {
                        saveFileOneCurrentLevel = "Empty";
                    }

                    if (GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveTwo))
                    {
                        GameData.SaveDevice.Load(
                            GameData.containerName, GameData.saveTwo,
                            delegate(Stream stream)
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                }
                            });
                        if (saveFileLevelsUnlocked == 1)
                        {
                            saveFileTwoCurrentLevel = "The Battle Above Earth";
                        }
                        else if (saveFileLevelsUnlocked == 2)
                        {
                            saveFileTwoCurrentLevel = "The Skies of Earth";
                        }
                        else
                        {
                            saveFileTwoCurrentLevel = "Sky City";
                        }
                    }
                    else
                    {
                        saveFileTwoCurrentLevel = "Empty";
                    }

                    if (GameData.SaveDevice.FileExists(GameData.containerName, GameData.saveThree))
                    {
                        GameData.SaveDevice.Load(
                            GameData.containerName, GameData.saveThree,
                            delegate(Stream stream)
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    saveFileLevelsUnlocked = int.Parse(reader.ReadLine());
                                }
                            });
                        if (saveFileLevelsUnlocked == 1)
                        {
                            saveFileThreeCurrentLevel = "The Battle Above Earth";
                        }
                        else if (saveFileLevelsUnlocked == 2)
                        {
                            saveFileThreeCurrentLevel = "The Skies of Earth";
                        }
                        else
                        {
                            saveFileThreeCurrentLevel = "Sky City";
                        }
                    }
                    else
                    {
                        saveFileThreeCurrentLevel = "Empty";
                    }
                    preDataLoaded = true;
                }

                // Same press-then-release latch as load mode, gated on a fully shown panel.
                if (currentGamePadState.Buttons.A == ButtonState.Pressed && loadSaveGameColor == Color.White && fadeLoadSaveScreen == 0)
                {
                    aButtonDown = 1;
                }
                else if (loadSaveGameColor != Color.White)
                {
                    aButtonDown = 0;
                }

                if (aButtonDown == 1)
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Released)
                    {
                        dataSaved = false;
                        string itemToSave = GameData.saveOne;
                        if (selectedLoadSaveItem == 1)
                        {
                            itemToSave = GameData.saveOne;
                        }
                        else if (selectedLoadSaveItem == 2)
                        {
                            itemToSave = GameData.saveTwo;
                        }
                        else if (selectedLoadSaveItem == 3)
                        {
                            itemToSave = GameData.saveThree;
                        }

                        // Nothing is written when the save device is not ready. The latch is still
                        // cleared, so another A press can try again.
                        if (GameData.SaveDevice.IsReady)
                        {
                            // The delegate writes one value per line: twelve game values, nine
                            // award flags, sixteen progress flags, then saveFilePlayerIsANoob.
                            // Bools are written as True or False, which bool.Parse reads back. The
                            // power-up flags and meter come from this class's live fields, not
                            // from the method's arguments.
                            GameData.SaveDevice.SaveAsync(GameData.containerName, itemToSave,
                                delegate(Stream stream)
                                {
                                    using (StreamWriter writer = new StreamWriter(stream))
                                    {
                                        writer.WriteLine(levelsUnlocked);
                                        writer.WriteLine(checkpointNumber);
                                        writer.WriteLine(checkpointShip);
                                        writer.WriteLine(numOfEnemiesDestroyed);
                                        writer.WriteLine(numOfEnemiesDestroyedThisLevel);
                                        writer.WriteLine(shotsFired);
                                        writer.WriteLine(allyOneAlive);
                                        writer.WriteLine(allyTwoAlive);
                                        writer.WriteLine(rapidFireAvailable);
                                        writer.WriteLine(missilesAvailable);
                                        writer.WriteLine(invincibilityAvailable);
                                        writer.WriteLine(powerupMeter);
                                        writer.WriteLine(Awards.awardOneFirstTime);
                                        writer.WriteLine(Awards.awardTwoGhoul);
                                        writer.WriteLine(Awards.awardThreeNuma);
                                        writer.WriteLine(Awards.awardFourBig);
                                        writer.WriteLine(Awards.awardFiveNoDie);
                                        writer.WriteLine(Awards.awardSixHxc);
                                        writer.WriteLine(Awards.awardSevenNoAllyCas);
                                        writer.WriteLine(Awards.awardEight100Enemies);
                                        writer.WriteLine(Awards.awardNine500Enemies);

                                        writer.WriteLine(Awards.levelOneBeatenGhoul);
                                        writer.WriteLine(Awards.levelTwoBeatenGhoul);
                                        writer.WriteLine(Awards.levelThreeBeatenGhoul);
                                        writer.WriteLine(Awards.levelOneBeatenNuma);
                                        writer.WriteLine(Awards.levelTwoBeatenNuma);
                                        writer.WriteLine(Awards.levelThreeBeatenNuma);
                                        writer.WriteLine(Awards.levelOneBeatenBig);
                                        writer.WriteLine(Awards.levelTwoBeatenBig);
                                        writer.WriteLine(Awards.levelThreeBeatenBig);
                                        writer.WriteLine(Awards.playerNeverDied);
                                        writer.WriteLine(Awards.levelOneBeatenHardcore);
                                        writer.WriteLine(Awards.levelTwoBeatenHardcore);
                                        writer.WriteLine(Awards.levelThreeBeatenHardcore);
                                        writer.WriteLine(Awards.noAllyCasualtiesOne);
                                        writer.WriteLine(Awards.noAllyCasualtiesTwo);
                                        writer.WriteLine(Awards.noAllyCasualtiesThree);
                                        writer.WriteLine(saveFilePlayerIsANoob);
                                    }
                                });
                            // The success flag and sound follow the SaveAsync call directly, not a
                            // completion callback. Clearing preDataLoaded makes the next call read
                            // the slot list again, so the saved slot shows its new level name.
                            dataSaved = true;
                            preDataLoaded = false;
                            // Keeps the loaded total in step with the value just saved.
                            saveFileNumOfEnemiesDestroyed = numOfEnemiesDestroyed;
                            AudioManager.PlaySoundEffect("sfx_gamenotification");
                        }
                        aButtonDown = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the panel at (240, 120), tinted by the fade colour, in its own Begin/End pair. The
        /// slot list and result messages appear only at full White with no fade-out running, and
        /// the selected slot is drawn dark cyan.
        /// </summary>
        public void DrawLoadSaveScreen(SpriteBatch spriteBatch, SpriteFont spriteFont, Texture2D loadSaveScreen)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(loadSaveScreen, new Vector2(240, 120), loadSaveGameColor);
            if (loadSaveGameColor == Color.White && fadeLoadSaveScreen == 0)
            {
                if (selectedLoadSaveItem == 1)
                {
                    spriteBatch.DrawString(spriteFont, "Save One: " + saveFileOneCurrentLevel, new Vector2(300, 300), Color.DarkCyan);
                    spriteBatch.DrawString(spriteFont, "Save Two: " + saveFileTwoCurrentLevel, new Vector2(300, 330), Color.White);
                    spriteBatch.DrawString(spriteFont, "Save Three: " + saveFileThreeCurrentLevel, new Vector2(300, 360), Color.White);
                }
                else if (selectedLoadSaveItem == 2)
                {
                    spriteBatch.DrawString(spriteFont, "Save One: " + saveFileOneCurrentLevel, new Vector2(300, 300), Color.White);
                    spriteBatch.DrawString(spriteFont, "Save Two: " + saveFileTwoCurrentLevel, new Vector2(300, 330), Color.DarkCyan);
                    spriteBatch.DrawString(spriteFont, "Save Three: " + saveFileThreeCurrentLevel, new Vector2(300, 360), Color.White);
                }
                else if (selectedLoadSaveItem == 3)
                {
                    spriteBatch.DrawString(spriteFont, "Save One: " + saveFileOneCurrentLevel, new Vector2(300, 300), Color.White);
                    spriteBatch.DrawString(spriteFont, "Save Two: " + saveFileTwoCurrentLevel, new Vector2(300, 330), Color.White);
                    spriteBatch.DrawString(spriteFont, "Save Three: " + saveFileThreeCurrentLevel, new Vector2(300, 360), Color.DarkCyan);
                }

                // Both messages share one position, and each shows while its flag is set.
                if (dataSaved)
                {
                    spriteBatch.DrawString(spriteFont, "Game Saved Successfully", new Vector2(760, 400), Color.White);
                }

                if (dataLoaded)
                {
                    spriteBatch.DrawString(spriteFont, "Game Loaded Successfully", new Vector2(760, 400), Color.White);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the end-of-level screen with the enemy and shot counts in black, in its own
        /// Begin/End pair.
        /// </summary>
        public void DrawMissionAccomplishedScreen(SpriteBatch spriteBatch, SpriteFont spriteFont, Texture2D missionAccomplishedScreen, int enemiesDestroyed, int shotsFired)
        {
            spriteBatch.Begin();
            spriteBatch.Draw(missionAccomplishedScreen, Vector2.Zero, Color.White);
            spriteBatch.DrawString(spriteFont, "Enemies Destroyed: " + enemiesDestroyed, new Vector2(520, 500), Color.Black);
            spriteBatch.DrawString(spriteFont, "Shots Fired This Level: " + shotsFired, new Vector2(520, 530), Color.Black);
            spriteBatch.End();
        }

        /// <summary>
        /// Shows the first unfinished tutorial step in an already-begun batch, in a fixed order:
        /// move, fire, meter hint, purchase, activate, wingmates, back, save reminder. Every line
        /// is drawn twice: first in black one pixel right and down as a shadow, then in white.
        /// </summary>
        public void DrawTutorial(SpriteBatch spriteBatch, SpriteFont spriteFont)
        {
            if (tutorialPlayerMoved == false)
            {
                spriteBatch.DrawString(spriteFont, "Hold down the right trigger to accelerate.", new Vector2(446, 321), Color.Black);
                spriteBatch.DrawString(spriteFont, "Hold down the right trigger to accelerate.", new Vector2(445, 320), Color.White);
                spriteBatch.DrawString(spriteFont, "Move the left thumbstick to steer your fighter.", new Vector2(424, 381), Color.Black);
                spriteBatch.DrawString(spriteFont, "Move the left thumbstick to steer your fighter.", new Vector2(423, 380), Color.White);
            }
            else if (tutorialPlayerFired == false)
            {
                spriteBatch.DrawString(spriteFont, "Press A to fire.", new Vector2(571, 321), Color.Black);
                spriteBatch.DrawString(spriteFont, "Press A to fire.", new Vector2(570, 320), Color.White);
            }
            else if (tutorialFillUpTimer > 0)
            {
                spriteBatch.DrawString(spriteFont, "As you destroy enemies your power up meter will fill up.", new Vector2(376, 321), Color.Black);
                spriteBatch.DrawString(spriteFont, "As you destroy enemies your power up meter will fill up.", new Vector2(375, 320), Color.White);
                spriteBatch.DrawString(spriteFont, "When it is filled, you will hear a notification. Try filling it up now...", new Vector2(341, 381), Color.Black);
                spriteBatch.DrawString(spriteFont, "When it is filled, you will hear a notification. Try filling it up now...", new Vector2(340, 380), Color.White);
            }
            else if (tutorialPowerUpPurchased == false)
            {
                // The purchase hint appears only once the meter is full; until then this step
                // draws nothing.
                if (powerupMeter == 10)
                {
                    spriteBatch.DrawString(spriteFont, "Cycle through the power ups with the left bumper.", new Vector2(396, 321), Color.Black);
                    spriteBatch.DrawString(spriteFont, "Cycle through the power ups with the left bumper.", new Vector2(395, 320), Color.White);
                    spriteBatch.DrawString(spriteFont, "You can purchase rapid fire, homing missiles or invincibility.", new Vector2(350, 381), Color.Black);
                    spriteBatch.DrawString(spriteFont, "You can purchase rapid fire, homing missiles or invincibility.", new Vector2(349, 380), Color.White);
                    spriteBatch.DrawString(spriteFont, "Press X to purchase.", new Vector2(544, 441), Color.Black);
                    spriteBatch.DrawString(spriteFont, "Press X to purchase.", new Vector2(543, 440), Color.White);
                }
            }
            else if (tutorialPowerUpActivated == false)
            {
                spriteBatch.DrawString(spriteFont, "Press X again to activate your new power up.", new Vector2(421, 321), Color.Black);
                spriteBatch.DrawString(spriteFont, "Press X again to activate your new power up.", new Vector2(420, 320), Color.White);
            }
            else if (tutorialWingmatesCalled == false)
            {
                // The wingmate hint waits until the activated power-up has run out.
                if (powerUpTimer <= 0)
                {
                    spriteBatch.DrawString(spriteFont, "Press up on the D-pad at any time to change your wing mate's tactics.", new Vector2(305, 321), Color.Black);
                    spriteBatch.DrawString(spriteFont, "Press up on the D-pad at any time to change your wing mate's tactics.", new Vector2(304, 320), Color.White);
                }
            }
            else if (tutorialBackPressed == false)
            {
                spriteBatch.DrawString(spriteFont, "Press back at any time to view your current objective.", new Vector2(384, 321), Color.Black);
                spriteBatch.DrawString(spriteFont, "Press back at any time to view your current objective.", new Vector2(383, 320), Color.White);
            }
            else if (tutorialSaveRemindTimer > 0)
            {
                spriteBatch.DrawString(spriteFont, "Don't forget to save often! Do so by pressing start and selecting save.", new Vector2(309, 321), Color.Black);
                spriteBatch.DrawString(spriteFont, "Don't forget to save often! Do so by pressing start and selecting save.", new Vector2(308, 320), Color.White);
            }
        }

        /// <summary>
        /// Marks tutorial steps from the gamepad state alone, in any order, while DrawTutorial
        /// still shows them one at a time. It also runs the two countdowns. Once every step is done
        /// and the save reminder has counted down to 0, it clears saveFilePlayerIsANoob.
        /// </summary>
        public void UpdateTutorial(GamePadState currentGamePadState)
        {
            // Any pull on the right trigger counts as moving.
            if (currentGamePadState.Triggers.Right != 0)
            {
                tutorialPlayerMoved = true;
            }
            if (currentGamePadState.Buttons.A == ButtonState.Pressed)
            {
                tutorialPlayerFired = true;
            }
            if (tutorialPlayerMoved && tutorialPlayerFired && tutorialFillUpTimer > 0)
            {
                tutorialFillUpTimer--;
            }
            // Filling the meter ends the meter hint at once instead of waiting out the countdown.
            // Example: the timer is at 350 when the meter reaches 10, so the timer goes to 0 and
            // the purchase step is shown next.
            if (powerupMeter == 10 && tutorialFillUpTimer > 0)
            {
                tutorialFillUpTimer = 0;
            }

            // Owning any power-up counts as a purchase. These flags and powerUpTimer are the ones
            // CalculatePowerUpHUD maintains.
            if (rapidFireAvailable || missilesAvailable || invincibilityAvailable)
            {
                tutorialPowerUpPurchased = true;
            }
            if (powerUpTimer > 0)
            {
                tutorialPowerUpActivated = true;
            }
            if (currentGamePadState.DPad.Up == ButtonState.Pressed)
            {
                tutorialWingmatesCalled = true;
            }
            if (currentGamePadState.Buttons.Back == ButtonState.Pressed)
            {
                tutorialBackPressed = true;
            }

            // The reminder counts down only after all earlier steps are done. Once it reaches 0,
            // the next condition clears saveFilePlayerIsANoob on every call from then on.
            if (tutorialPlayerMoved && tutorialPlayerFired && tutorialFillUpTimer <= 0 && tutorialPowerUpPurchased && tutorialPowerUpActivated && tutorialWingmatesCalled && tutorialBackPressed && tutorialSaveRemindTimer > 0)
            {
                tutorialSaveRemindTimer--;
            }
            if (tutorialPlayerMoved && tutorialPlayerFired && tutorialFillUpTimer <= 0 && tutorialPowerUpPurchased && tutorialPowerUpActivated && tutorialWingmatesCalled && tutorialBackPressed && tutorialSaveRemindTimer <= 0)
            {
                saveFilePlayerIsANoob = false;
            }
        }
    }
}
