/*
 * Shows one text message chosen by an integer code. Activate stores the code, sets isActive and
 * picks the matching string, but clears isActive again for level codes the player has not
 * unlocked. DrawMessageBox then draws the background texture and that string. DrawMessageBox does
 * not check isActive itself.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Honor_in_Vengeance_II
{
    class MessageBox
    {
        public int message;
        public bool isActive;
        private string messageToDisplay;

        public void Activate(int input, int levelsUnlocked)
        {
            message = input;
            isActive = true;

            // Make sure that the player has unlocked enough levels to see the correct messages
            if (message == 12 && levelsUnlocked < 2) { isActive = false; }
            // Code 12 needs at least two unlocked levels and code 13 needs three. A locked code
            // still has its text assigned below. Only isActive is cleared, so the stored text
            // changes even though the box stays hidden.
            if (message == 13 && levelsUnlocked < 3) { isActive = false; }

            // Codes 1 to 9 give award descriptions. Code 10, and any code not listed in either
            // block, leaves messageToDisplay as it was from the previous call.
            if (message < 10)
            {
                if (message == 1) { messageToDisplay = "Complete Honor in Vengeance II for the first time."; }
                if (message == 2) { messageToDisplay = "Complete every level with a Ghoul fighter."; }
                if (message == 3) { messageToDisplay = "Complete every level with a Numa fighter."; }
                if (message == 4) { messageToDisplay = "Complete every level with a Jarter fighter."; }
                if (message == 5) { messageToDisplay = "On one save file, beat every level without dying."; }
                if (message == 6) { messageToDisplay = "Beat the game on Hardcore difficulty."; }
                if (message == 7) { messageToDisplay = "On one save file, have no ally casualties."; }
                if (message == 8) { messageToDisplay = "Destroy a total of 100 enemies."; }
                if (message == 9) { messageToDisplay = "Destroy a total of 500 enemies."; }
            }

            // Codes 11 to 14 describe level and load choices, 21 and 22 describe difficulties, and
            // 31 to 33 describe ships.
            if (message > 10)
            {
                if (message == 11) { messageToDisplay = "Investigate the recon team's last known location."; }
                if (message == 12) { messageToDisplay = "Investigate the origins of Juno's distress signal."; }
                if (message == 13) { messageToDisplay = "Destroy Ursa and rescue Juno from the the UNAF."; }
                if (message == 14) { messageToDisplay = "Load your last saved game."; }
                if (message == 21) { messageToDisplay = "Play the game as it was meant to be played."; }
                if (message == 22) { messageToDisplay = "Martian fighters take more damage than usual."; }
                if (message == 31) { messageToDisplay = "Ghoul: Average speed and shields."; }
                if (message == 32) { messageToDisplay = "Numa: Extremely fast, but weak shields."; }
                if (message == 33) { messageToDisplay = "Jarter: Slow, but takes quite the beating!"; }
            }
        }

        public void Deactivate()
        {
            // Only the flag is cleared. The stored code and text stay and are replaced by the next
            // Activate call.
            isActive = false;
        }

        public void DrawMessageBox(SpriteBatch spriteBatch, SpriteFont spriteFont, Texture2D messageBox)
        {
            // The method opens and closes its own batch, so it must not be called while Begin is
            // already active on the same SpriteBatch.
            spriteBatch.Begin();

            spriteBatch.Draw(messageBox, Vector2.Zero, Color.White);
            // The text is placed at a fixed pixel position whatever the size of the background
            // texture.
            spriteBatch.DrawString(spriteFont, messageToDisplay, new Vector2(395, 320), Color.White);

            spriteBatch.End();
        }
    }
}
