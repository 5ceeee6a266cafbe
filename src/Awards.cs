namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// All state is static, so it is shared by the whole program. Nothing here sets a flag back to
    /// false.
    /// </summary>
    public class Awards  // This signifies if an award is eligible to be achieved
    {
        public static bool awardOneFirstTime;
        public static bool awardTwoGhoul;
        public static bool awardThreeNuma;
        public static bool awardFourBig;
        public static bool awardFiveNoDie;
        public static bool awardSixHxc;
        public static bool awardSevenNoAllyCas;
        public static bool awardEight100Enemies;
        public static bool awardNine500Enemies;

        public static bool levelOneBeatenGhoul;
        public static bool levelTwoBeatenGhoul;
        public static bool levelThreeBeatenGhoul;

        public static bool levelOneBeatenNuma;
        public static bool levelTwoBeatenNuma;
        public static bool levelThreeBeatenNuma;

        public static bool levelOneBeatenBig;
        public static bool levelTwoBeatenBig;
        public static bool levelThreeBeatenBig;

        public static bool playerNeverDied;

        public static bool levelOneBeatenHardcore;
        public static bool levelTwoBeatenHardcore;
        public static bool levelThreeBeatenHardcore;

        public static bool noAllyCasualtiesOne;
        public static bool noAllyCasualtiesTwo;
        public static bool noAllyCasualtiesThree;

        /// <summary>
        /// currentShip must match "ghoul", "numa" or "jarter" exactly, case included. A levelBeaten
        /// outside 1-3 records no per-level progress. One call may grant several awards at once.
        /// </summary>
        public static void CheckAvailableAwards(string currentShip, int levelBeaten, int difficulty, int enemiesDestroyed, bool noCasualties)
        {
            // Check for an Award that requires the level to be compeleted with the Ghoul fighter
            if (currentShip == "ghoul")
            {
                // Per-level flags build up over calls, so the award needs three calls, one per
                // level, in any order.
                if (levelBeaten == 1) { levelOneBeatenGhoul = true; }
                else if (levelBeaten == 2) { levelTwoBeatenGhoul = true; }
                else if (levelBeaten == 3) { levelThreeBeatenGhoul = true; }

                if (levelOneBeatenGhoul == true && levelTwoBeatenGhoul == true && levelThreeBeatenGhoul == true) { awardTwoGhoul = true; }
            }

            // Check for an Award that requires the level to be compeleted with the Numa fighter
            if (currentShip == "numa")
            {
                if (levelBeaten == 1) { levelOneBeatenNuma = true; }
                else if (levelBeaten == 2) { levelTwoBeatenNuma = true; }
                else if (levelBeaten == 3) { levelThreeBeatenNuma = true; }

                if (levelOneBeatenNuma == true && levelTwoBeatenNuma == true && levelThreeBeatenNuma == true) { awardThreeNuma = true; }
            }

            // Check for an Award that requires the level to be compeleted with the Jarter fighter
            if (currentShip == "jarter")
            {
                if (levelBeaten == 1) { levelOneBeatenBig = true; }
                else if (levelBeaten == 2) { levelTwoBeatenBig = true; }
                else if (levelBeaten == 3) { levelThreeBeatenBig = true; }

                if (levelOneBeatenBig == true && levelTwoBeatenBig == true && levelThreeBeatenBig == true) { awardFourBig = true; }
            }

            // Check for an Award that requires the level to be compeleted with Hardcore difficulty
            if (difficulty == 2)
            {
                // Only difficulty 2 counts as Hardcore; other values record nothing here.
                if (levelBeaten == 1) { levelOneBeatenHardcore = true; }
                else if (levelBeaten == 2) { levelTwoBeatenHardcore = true; }
                else if (levelBeaten == 3) { levelThreeBeatenHardcore = true; }

                if (levelOneBeatenHardcore == true && levelTwoBeatenHardcore == true && levelThreeBeatenHardcore == true) { awardSixHxc = true; }
            }

            if (noCasualties == true) // No friendlies were killed
            {
                // A false noCasualties skips this block but keeps flags already earned on other
                // levels.
                if (levelBeaten == 1) { noAllyCasualtiesOne = true; }
                else if (levelBeaten == 2) { noAllyCasualtiesTwo = true; }
                else if (levelBeaten == 3) { noAllyCasualtiesThree = true; }

                if (noAllyCasualtiesOne == true && noAllyCasualtiesTwo == true && noAllyCasualtiesThree == true) { awardSevenNoAllyCas = true; }
            }

            // Check for completing the game for the first time
            if (levelBeaten == 3)
            {
                // Reaching level 3 is treated as finishing the game.
                if (awardOneFirstTime == false)
                {
                    awardOneFirstTime = true;
                }
            }

            // Check for completing the game without dying via the No Damage Award
            if (playerNeverDied == true && levelBeaten == 3)
            {
                // playerNeverDied is not set here; it must already hold the whole-run result when
                // level 3 is reported.
                awardFiveNoDie = true;
            }

            // Check for having destroyed 100 enemies
            if (enemiesDestroyed >= 100 && awardEight100Enemies == false)
            {
                // enemiesDestroyed is a running total: 120 grants only this award, while 500 or
                // more grants both in one call.
                awardEight100Enemies = true;
            }

            // Check for having destroyed 500 enemies
            if (enemiesDestroyed >= 500 && awardNine500Enemies == false)
            {
                awardNine500Enemies = true;
            }
        }
    }
}
