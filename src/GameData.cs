#region Using Declarations
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using EasyStorage;
#endregion

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// This class is used to save / load all game data.
    /// </summary>
    /// 
    public class GameData
    {
        /// <summary>
        /// Must be assigned before any save or load.
        /// </summary>
        public static IAsyncSaveDevice SaveDevice; // This is how saving / loading on all platforms is managed.

        // Definitions for all needed variables.
        public static int levelsUnlocked;
        public static int checkpointNumber;
        public static string checkpointShip;
        public static int numOfEnemiesDestroyed;
        public static bool switchedShipsDuringCampaign;
        public static bool allyOneAlive;
        public static bool allyTwoAlive;
        // Filename definitions.
        public static string saveOne = "Honor in Vengeance II - Save File One";
        /// <summary>
        /// Each save slot is found by this file name inside containerName. Changing either string
        /// stops saves written earlier from being found.
        /// </summary>
        public static string saveTwo = "Honor in Vengeance II - Save File Two";
        public static string saveThree = "Honor in Vengeance II - Save File Three";
        public static string containerName = "Honor in Vengeance II";
    }
}
