using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// All state is static and moves one step per UpdateIntroScene call; the creditTimer comment
    /// treats 60 calls as one second. Call ResetIntroValues before replaying, since nothing else
    /// returns these fields to their start values.
    /// </summary>
    public class IntroScene
    {
        #region Intro Variables
        static bool creditsEnabled = false;
        static Random random = new Random();
        static Color tripColor = new Color(255, 0, 0, 95);             //rgba background color that strobes during the trip
        static Color stageOneColor = Color.White;
        static Color stageTwoColor = new Color(255, 255, 255, 255);
        static Color stageThreeColor = new Color(255, 255, 255, 0);
        static Color stageFiveColor = new Color(255, 255, 255, 0);

        static int colorStage = 1;              //keeps track of which color stage the trip is in (1 for red, 2 for yellow, 3 for green, 4 for cyan)
        static int sequenceStage = 1;           //keeps track of the current stage in the intro and controls states of the screen accordingly
        static int lineStage = 1;               //keeps track of the state of the credits lines (1 for in, 2 for out)
        static int currentCredit = 1;           //keeps track of what line of credits to display
        static int creditTimer = 325;           //credit display timer (or "5.41666~ seconds")
        static int pressAToSkipTimer = 250;     //timer for whether the "press A to skip" mesage is being displayed or not

        static string creditString = "";        //holds the current credit to display

        static bool linesSentOut = false;       //used to check whether the credits lines have been sent off screen yet

        static Vector2 fallingPosition = new Vector2(0, -1000);                 //position of the falling stars/planet
        static Vector2 fallingPosition2 = new Vector2(0, -2000);                //position of another trip planet/star

        static Vector2 blackoutBoxPosition = new Vector2(500, 300);             //position of the blackout box
        static Vector2 logoPosition = Vector2.Zero;                             //position of the logo
        static Vector2 starsPosition = Vector2.Zero;                            //position of the stars layer (used for panning the sky at the end of the intro)
        static Vector2 planetPosition = new Vector2(0, 1000);                   //position of the planet layer (used for panning the sky at the end of the intro)

        static Vector2 topLinePosition = new Vector2(1205, 472);                //position of the top line segment (which is offscreen) of the credits
        static Vector2 bottomLinePosition = new Vector2(1205, 472);             //position of the bottom line segment (which is offscreen) of the credits

        public static bool introSceneComplete = false;
        #endregion

        #region Update Intro Sequence
        /// <summary>
        /// Updates the introduction video display thing
        /// </summary>
        public static void UpdateIntroScene()
        {
            //studio presents...
            if (sequenceStage == 1)
            {
                // The box starts at X 500 and moves 3 pixels per update, so this stage lasts 200
                // updates before AudioManager.PlayVO is called.
                blackoutBoxPosition.X += 3;
                if (blackoutBoxPosition.X >= 1100)
                {
                    sequenceStage = 2;
                    AudioManager.PlayVO("1");
                }
            }

            //showing the logo shizz and stars

            if (sequenceStage == 2)
            {
                // Alpha drops by one per update, so this fade takes 255 updates; nothing else in
                // this stage moves until it reaches zero.
                if (stageOneColor.A != 0)
                {
                    stageOneColor.A -= 1;
                }

                if (stageOneColor.A == 0)
                {
                    // The logo moves 5 pixels per update and lands exactly on 1090 after 218
                    // updates; the >= tests still hold if the step changes.
                    if (logoPosition.X < 1090)
                    {
                        logoPosition.X += 5;
                    }

                    if (logoPosition.X >= 1090)
                    {
                        // The planet goes from 1000 to 0 in steps of 2, taking 500 updates. The
                        // exact != and == tests need the start value to stay even, or this stage
                        // never ends.
                        starsPosition.Y -= 1;
                        if (planetPosition.Y != 0)
                        {
                            planetPosition.Y -= 2;
                            // The skip hint counts down only while the planet is rising, so it
                            // shows for the first 250 of those 500 updates.
                            if (pressAToSkipTimer > 0)
                            {
                                pressAToSkipTimer--;
                            }
                        }
                        
                        if (planetPosition.Y == 0)
                        {
                            sequenceStage = 3;
                        }
                    }
                }
            }

            //displaying the famous hotel stars layer
            if (sequenceStage == 3)
            {
                // Credits start here and keep running through stages 4 and 5.
                creditsEnabled = true;
                if (stageTwoColor.A != 0)
                {
                    // Both alphas move by 5, and 255 is a multiple of 5, so they reach 0 and 255
                    // exactly after 51 updates. A step that does not divide 255 would wrap the
                    // byte and never match.
                    stageTwoColor.A -= 5;
                }
                if (stageThreeColor.A != 255)
                {
                    stageThreeColor.A += 5;
                }
                if (stageThreeColor.A == 255)
                {
                    sequenceStage = 4;
                }
            }

            //trip sequence!
            if (sequenceStage == 4 || sequenceStage == 5)
            {

                //color shift starts red
                if (colorStage == 1)
                {
                    // Each colour stage moves its channels by one step per update. The blocks run
                    // in order, so a stage change reaches the next block in the same update, but 4
                    // going back to 1 waits for the next call.
                    if (tripColor.R != 0)
                    {
                        tripColor.R -= 1;
                    }
                    if (tripColor.R == 0)
                    {
                        colorStage = 2;
                    }
                }

                //color shift goes to yellow
                if (colorStage == 2)
                {
                    if (tripColor.G != 155)
                    {
                        tripColor.G += 1;
                    }

                    // Blue rises by 2 with a clamp, going 0, 2, ... 252, 254, then 255, so its
                    // exact 255 test can still be met.
                    if (tripColor.B != 255 && tripColor.B + 2 < 255)
                    {
                        tripColor.B += 2;
                    }
                    else
                    {
                        tripColor.B = 255;
                    }

                    // Green needs 155 updates and blue about 128, so green decides when this stage
                    // ends.
                    if (tripColor.G >= 155 && tripColor.B >= 255)
                    {
                        colorStage = 3;
                    }
                }

                //color shift goes to green/cyan
                if (colorStage == 3)
                {
                    // Green falls from 155 and blue from 255 at the same rate, so blue sets this
                    // stage's length at 255 updates.
                    if (tripColor.G != 0)
                    {
                        tripColor.G -= 1;
                    }

                    if (tripColor.B != 0)
                    {
                        tripColor.B -= 1;
                    }

                    if (tripColor.G == 0 && tripColor.B == 0)
                    {
                        colorStage = 4;
                    }
                }

                //color shift goes back to red
                if (colorStage == 4)
                {
                    if (tripColor.R != 255)
                    {
                        tripColor.R += 1;
                    }

                    if (tripColor.R == 255)
                    {
                        colorStage = 1;
                    }
                }

                // Both layers move one pixel per update and reset to -1000 at 735, a 1735-update
                // cycle. The second starts at -2000, so it stays 1000 pixels behind the first on
                // every cycle.
                fallingPosition.Y += 1;
                fallingPosition2.Y += 1;

                if (fallingPosition.Y >= 735)
                {
                    fallingPosition.Y = -1000;
                }

                if (fallingPosition2.Y >= 735)
                {
                    fallingPosition2.Y = -1000;
                }
            }


            //black fade to finish things off
            if (sequenceStage == 5)
            {
                // Stage 5 is set by the credits code once currentCredit reaches 15. The lines
                // slide from X 455 to -455 in 91 updates. The fade screen's alpha then climbs by
                // one for 255 more updates before introSceneComplete is set.
                if (topLinePosition.X > -450)
                {
                    topLinePosition.X -= 10;
                    bottomLinePosition.X -= 10;

                }
                if (topLinePosition.X <= -450)
                {
                    if (stageFiveColor.A != 255)
                    {
                        stageFiveColor.A += 1;
                    }
                    if (stageFiveColor.A == 255)
                    {
                        introSceneComplete = true;
                    }
                }
            }

            //Credits!
            #region Credits Crap
            if (creditsEnabled)
            {
                if (!linesSentOut)
                {
                    // The lines enter from X 1205 in steps of 10 and stop exactly at 455 after 75
                    // updates. The != test needs that distance to stay a multiple of 10.
                    if (topLinePosition.X != 455)
                    {
                        topLinePosition.X -= 10;
                        bottomLinePosition.X -= 10;
                    }
                    else
                    {
                        // The top line then rises from 472 to 422 in five steps, opening a gap for
                        // the credit text.
                        if (topLinePosition.Y != 422)
                        {
                            topLinePosition.Y -= 10;
                        }
                        else
                        {
                            linesSentOut = true;
                        }
                    }
                }

                if (linesSentOut)
                {
                    //belongs to killing lines after each credit has been displayed
                    if (lineStage == 1)
                    {
                        // Hold phase: the timer runs down first. The top line then drops one pixel
                        // per update back to 472 (50 updates), and only then does the next credit
                        // become current.
                        if (topLinePosition.Y != 472 && creditTimer <= 0)
                        {
                            topLinePosition.Y += 1;
                        }
                        else if (topLinePosition.Y == 472)
                        {
                            lineStage = 2;
                            currentCredit++;
                        }

                        if (creditTimer > 0)
                        {
                            creditTimer--;
                        }

                        // Fourteen credits are shown; reaching 15 starts stage 5. lineStage stays
                        // 2 from then on, because the block below needs currentCredit under 15, so
                        // the lines stop moving vertically.
                        if (currentCredit >= 15)
                        {
                            sequenceStage = 5;
                        }
                    }

                    //belongs to outgoing and incoming lines at each credit
                    if (lineStage == 2 && currentCredit < 15)
                    {
                        // The top line jumps back to 422 in five updates while the timer refills
                        // to 315. Later credits therefore hold 10 updates less than the first
                        // one's 325.
                        if (topLinePosition.Y != 422)
                        {
                            topLinePosition.Y -= 10;
                        }
                        else
                        {
                            lineStage = 1;
                        }

                        if (creditTimer <= 0)
                        {
                            creditTimer = 315;
                        }
                    }

                    //Programming credit 1
                    if (currentCredit == 1)
                    {
                        // Values 1 to 14 map to credit text; any other value gives an empty
                        // string.
                        creditString = "Programming - Alex Morgan";
                    }
                    //Graphics credit 2
                    else if (currentCredit == 2)
                    {
                        creditString = "3D Models - Starforge Models";
                    }
                    //Texturing credit 3
                    else if (currentCredit == 3)
                    {
                        creditString = "Texturing - Sam Carter / Alex Morgan";
                    }
                    //2D Graphics credit 4
                    else if (currentCredit == 4)
                    {
                        creditString = "2D Graphics - Alex Morgan";
                    }
                    //Music credit 5
                    else if (currentCredit == 5)
                    {
                        creditString = "Music - Alex Morgan / Chris Doyle";
                    }
                    //Audio FX credit 6
                    else if (currentCredit == 6)
                    {
                        creditString = "Gameplay SFX - Chris Doyle";
                    }
                    //More audio FX credit 7
                    else if (currentCredit == 7)
                    {
                        creditString = "Other SFX - Alex Morgan";
                    }
                    //starring credit 8
                    else if (currentCredit == 8)
                    {
                        creditString = "Starring: Dana Fox as Leo Lucas";
                    }
                    //starring credit 9
                    else if (currentCredit == 9)
                    {
                        creditString = "Pat Reed as Commander Ursa";
                    }
                    //starring credit 10
                    else if (currentCredit == 10)
                    {
                        creditString = "Robin Hale as Corvus";
                    }
                    //starring credit 11
                    else if (currentCredit == 11)
                    {
                        creditString = "Casey Lane as Castor";
                    }
                    //starring credit 12
                    else if (currentCredit == 12)
                    {
                        creditString = "Jordan Blake as General Sol";
                    }
                    //Audio editing credit 13
                    else if (currentCredit == 13)
                    {
                        creditString = "Audio Editing - Alex Morgan";
                    }
                    //Story credit 14
                    else if (currentCredit == 14)
                    {
                        creditString = "Story by Jordan Blake / Alex Morgan";
                    }
                    else
                    {
                        creditString = "";
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws the introduction video display thing along with some credits things and textures
        /// </summary>
        public static void DrawIntroScene(SpriteBatch spriteBatch, SpriteFont spriteFont, Texture2D blackoutBox, Texture2D layerOne, Texture2D layerTwo, Texture2D layerThree, Texture2D layerFour, Texture2D layerFive, Texture2D logoOne, Texture2D logoTwo, Texture2D fadeScreen, Texture2D lineTexture)
        {
            //studio presents...
            if (sequenceStage == 1)
            {
                spriteBatch.Begin();
                // The box is drawn after the text so it sits on top of it while sliding right.
                spriteBatch.DrawString(spriteFont, "Nordlight Games Presents", new Vector2(540, 300), stageOneColor);
                spriteBatch.Draw(blackoutBox, blackoutBoxPosition, stageOneColor);
                spriteBatch.End();
            }

            //showing the logo crap
            if (sequenceStage == 2)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(layerFive, starsPosition, stageTwoColor);
                // The two logo parts use mirrored X offsets, so they move apart in opposite
                // directions as logoPosition.X grows.
                spriteBatch.Draw(logoOne, new Vector2(-logoPosition.X, logoPosition.Y), stageTwoColor);
                spriteBatch.Draw(logoTwo, new Vector2(logoPosition.X, logoPosition.Y), stageTwoColor);
                spriteBatch.Draw(layerThree, planetPosition, Color.White);
                // The fade screen uses stageOneColor, whose alpha the update step lowers from 255
                // at the start of stage 2.
                spriteBatch.Draw(fadeScreen, Vector2.Zero, stageOneColor);

                // This is the same 1090 test as the update step, so the hint appears only once the
                // logo has stopped.
                if (logoPosition.X >= 1090)
                {
                    if (pressAToSkipTimer > 0)
                    {
                        spriteBatch.DrawString(spriteFont, "Press A to skip", new Vector2(574, 550), Color.White);
                    }
                }
                spriteBatch.End();
            }

            //displaying the famous hotel stars layer
            if (sequenceStage == 3)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(layerOne, Vector2.Zero, stageThreeColor);
                spriteBatch.Draw(layerFive, starsPosition, stageTwoColor);
                spriteBatch.Draw(layerThree, planetPosition, Color.White); 
                spriteBatch.End();
            }

            //trip sequence!
            if (sequenceStage == 4 || sequenceStage == 5)
            {
                
                // Immediate mode draws in call order: background, the two falling layers, the
                // tinted layer, the planet layer, and the fade screen last, so the stage 5 fade
                // covers the whole scene.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                spriteBatch.Draw(layerOne, Vector2.Zero, Color.White);
                spriteBatch.Draw(layerFour, fallingPosition, Color.White);
                spriteBatch.Draw(layerFour, fallingPosition2, Color.White);
                spriteBatch.Draw(layerTwo, Vector2.Zero, tripColor);
                spriteBatch.Draw(layerThree, Vector2.Zero, Color.White);

                spriteBatch.Draw(fadeScreen, Vector2.Zero, stageFiveColor);
                spriteBatch.End();
            }

            #region Credits Crap
            // This is a separate batch drawn after the scene, so the credit text and lines sit
            // above it.
            if (creditsEnabled)
            {
                spriteBatch.Begin();

                spriteBatch.DrawString(spriteFont, creditString, new Vector2(480, 450), Color.White);

                // The box follows the top line 28 pixels above it. It appears once the line is
                // left of X 700 and is hidden in stage 5.
                if (topLinePosition.X <= 700 && sequenceStage < 5)
                {
                    spriteBatch.Draw(blackoutBox, new Vector2(topLinePosition.X, topLinePosition.Y - 28), Color.White);
                }

                spriteBatch.Draw(lineTexture, topLinePosition, Color.White);
                spriteBatch.Draw(lineTexture, bottomLinePosition, Color.White);

                spriteBatch.End();
            }
            #endregion
        }

        /// <summary>
        /// Resets the intro values to their default values
        /// </summary>
        public static void ResetIntroValues()
        {
            // These must match the field initializers. A field added there needs its start value
            // here too, or a replayed intro starts mid-sequence.
            tripColor = new Color(255, 0, 0, 95);             //rgba background color that strobes during the trip
            stageOneColor = Color.White;
            stageTwoColor = new Color(255, 255, 255, 255);
            stageThreeColor = new Color(255, 255, 255, 0);
            stageFiveColor = new Color(255, 255, 255, 0);

            colorStage = 1;              //keeps track of which color stage the trip is in (1 for red, 2 for yellow, 3 for green, 4 for cyan)
            sequenceStage = 1;           //keeps track of the current stage in the intro and controls states of the screen accordingly
            lineStage = 1;               //keeps track of the state of the credits lines (1 for in, 2 for out)
            currentCredit = 1;           //keeps track of what line of credits to display
            creditTimer = 325;           //credit display timer (or "5.41666~ seconds")
            pressAToSkipTimer = 250;
            creditString = "";
            creditsEnabled = false;

            //credit line state booleans/variables
            linesSentOut = false;       //used to check whether the credits lines have been sent off screen yet
            
            //various vector positions that require initializing
            fallingPosition = new Vector2(0, -1000);                //position of the falling stars/planet
            fallingPosition2 = new Vector2(0, -2000);               //position of another trip planet/star

            blackoutBoxPosition = new Vector2(500, 300);            //position of the blackout box
            logoPosition = Vector2.Zero;                            //position of the logo
            starsPosition = Vector2.Zero;                           //position of the stars layer (used for panning the sky at the end of the intro)
            planetPosition = new Vector2(0, 1000);                  //position of the planet layer (used for panning the sky at the end of the intro)

            topLinePosition = new Vector2(1205, 472);               //position of the top line segment (which is offscreen) of the credits
            bottomLinePosition = new Vector2(1205, 472);

            introSceneComplete = false;                             //indicates whether the scene is complete or not
        }

        #endregion
    }
}
