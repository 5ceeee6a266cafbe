/*
 * Holds the static collision geometry for level scenery and answers hit tests against it. Two
 * update methods build bounding spheres for a lookout tower, a large sky city and four jammers,
 * each radius scaled from the radius of the first mesh of the model passed in. The sixteen city
 * boxes and the world matrices are fixed when the type initialises. The check methods only read
 * those shared static fields, so the update methods must run before any check, or every sphere
 * still holds its default radius of zero at the origin. Checkpoint numbers passed by callers
 * decide which spheres count, and the jammer check also lowers the shared jammer health values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Every member shown is static, so there is one copy of this collision state per process and
    /// callers use the class name without creating an instance. The public fields let other code
    /// read and write jammer health, flags and positions directly, while the spheres stay private
    /// and change only through the update methods.
    /// </summary>
    public class LevelScenery
    {
        // Variables
        public static int jammersDestroyed = 0;
        /// <summary>
        /// Jammer hit points, shared by every caller. JammerCollisionCheck lowers one of them by
        /// one for a bullet and sets one to zero for a missile or suicide hit, and never takes a
        /// value below zero. Both jammer checks treat a value above zero as a live jammer. No
        /// starting value is assigned in this class, so until outside code sets them they hold
        /// zero, and with all four at zero JammerCollisionCheck returns true for any sphere.
        /// </summary>
        public static int jammerOneHealth;
        public static int jammerTwoHealth;
        public static int jammerThreeHealth;
        public static int jammerFourHealth;
        /// <summary>
        /// Per-jammer flags kept as public statics. The collision checks in this class decide
        /// whether a jammer is alive from the health values above, not from these flags, so
        /// changing a flag alone does not stop a jammer from being hit or targeted here.
        /// </summary>
        public static bool jammerOneAlive;
        public static bool jammerTwoAlive;
        public static bool jammerThreeAlive;
        public static bool jammerFourAlive;
        /// <summary>
        /// Written by JammerRayCollisionCheck with the world position of the first live jammer the
        /// ray passes through, tested in order one to four. A call that finds no live jammer leaves
        /// the previous value in place, so the value matches the current ray only right after a
        /// true result.
        /// </summary>
        public static Vector3 targetedJammerPosition;
        /// <summary>
        /// Latched to true by MissileTowerBottomCollisionCheck whenever a sphere touches either
        /// bottom sphere. Nothing in this class sets it back to false, so it stays true until
        /// outside code resets it. HUDTowerBottomCollisionCheck does not read it and keeps
        /// reporting hits on the bottom spheres after it is set.
        /// </summary>
        public static bool lookoutTowerBottomDestroyed = false;

        //World matrices
        public static Matrix lookoutTowerWorld = Matrix.CreateWorld(new Vector3(640000.0f, 28000.0f, -90180.0f), Vector3.Forward, Vector3.Up);
        /// <summary>
        /// A world matrix built from Vector3.Forward and Vector3.Up has no rotation, so each one is
        /// just a translation and its Translation property returns the position given. The tower
        /// matrix above sits at (640000, 28000, -90180), and the tower spheres are offset from that
        /// point. This one places a second-level city at (0, 10000, -2000000).
        /// </summary>
        public static Matrix cityWorldLevelTwo = Matrix.CreateWorld(new Vector3(0, 10000.0f, -2000000.0f), Vector3.Forward, Vector3.Up);
        /// <summary>
        /// The sky city sits at the origin with no rotation. UpdateSkyCityBoundingSpheres passes
        /// this translation to each sphere constructor and then overwrites every Center it builds
        /// with an absolute world position. Moving this matrix would therefore not move any city
        /// sphere.
        /// </summary>
        public static Matrix skyCityWorld = Matrix.CreateWorld(new Vector3(0, 0, 0), Vector3.Forward, Vector3.Up);
        /// <summary>
        /// Fixed world positions of the four jammers, all without rotation. UpdateJammerSpheres
        /// centres one sphere on each translation, and JammerRayCollisionCheck copies the
        /// translation of the targeted jammer into targetedJammerPosition. Jammer one at (41325,
        /// 735308, 24791) lies inside the X and Z range of cityBoxOne and 8308 units above its top
        /// face at Y 727000.
        /// </summary>
        public static Matrix jammerOneWorld = Matrix.CreateWorld(new Vector3(41325.0f, 735308, 24791.0f), Vector3.Forward, Vector3.Up);
        public static Matrix jammerTwoWorld = Matrix.CreateWorld(new Vector3(345868.0f, 559339.0f, 12813.0f), Vector3.Forward, Vector3.Up);
        public static Matrix jammerThreeWorld = Matrix.CreateWorld(new Vector3(-34991.0f, 591767.0f, -280580.0f), Vector3.Forward, Vector3.Up);
        public static Matrix jammerFourWorld = Matrix.CreateWorld(new Vector3(-15777.0f, 635459.0f, 450409.0f), Vector3.Forward, Vector3.Up); 

        // Spheres
        static BoundingSphere lookoutTowerSphereOne;
        /// <summary>
        /// The tower spheres are private statics written only by UpdateLookOutTowerBoundingSpheres
        /// and read by the three tower check methods. Fifteen and Sixteen are the two bottom
        /// spheres. The missile and HUD bottom checks use only those two, and TowerCollisionCheck
        /// leaves them out of two of its three branches. Until the update runs, each field is a
        /// default sphere of radius zero at the origin.
        /// </summary>
        static BoundingSphere lookoutTowerSphereTwo;
        static BoundingSphere lookoutTowerSphereThree;
        static BoundingSphere lookoutTowerSphereFour;
        static BoundingSphere lookoutTowerSphereFive;
        static BoundingSphere lookoutTowerSphereSix;
        static BoundingSphere lookoutTowerSphereSeven;
        static BoundingSphere lookoutTowerSphereEight;
        static BoundingSphere lookoutTowerSphereNine;
        static BoundingSphere lookoutTowerSphereTen;
        static BoundingSphere lookoutTowerSphereEleven;
        static BoundingSphere lookoutTowerSphereTwelve;
        static BoundingSphere lookoutTowerSphereThirteen;
        static BoundingSphere lookoutTowerSphereFourteen;
        static BoundingSphere lookoutTowerSphereFifteen;
        static BoundingSphere lookoutTowerSphereSixteen;
        static BoundingSphere lookoutTowerSphereSeventeen;
        static BoundingSphere lookoutTowerSphereEighteen;
        static BoundingSphere lookoutTowerSphereNineteen;
        static BoundingSphere lookoutTowerSphereTwenty;
        static BoundingSphere lookoutTowerSphereTwentyOne;
        static BoundingSphere lookoutTowerSphereTwentyTwo;
        static BoundingSphere lookoutTowerSphereTwentyThree;
        static BoundingSphere lookoutTowerSphereTwentyFour;
        static BoundingSphere lookoutTowerSphereTwentyFive;
        static BoundingSphere lookoutTowerSphereTwentySix;
        static BoundingSphere lookoutTowerSphereTwentySeven;
        static BoundingSphere lookoutTowerSphereTwentyEight;
        static BoundingSphere lookoutTowerSphereTwentyNine;
        static BoundingSphere lookoutTowerSphereThirty;
        static BoundingSphere lookoutTowerSphereThirtyOne;
        static BoundingSphere lookoutTowerSphereThirtyTwo;

        /// <summary>
        /// Sky city spheres, filled by UpdateSkyCityBoundingSpheres. SkyCityCollisionCheck tests
        /// all of them except Thirteen and HundredNine, which serve instead as the two catch
        /// volumes of SkyCityOutOfBoundsCheck, where touching them means in bounds rather than a
        /// crash. The number in each name is only an identifier: neither the order of assignment
        /// nor the position follows it.
        /// </summary>
        static BoundingSphere citySphereOne;
        static BoundingSphere citySphereTwo;
        static BoundingSphere citySphereThree;
        static BoundingSphere citySphereFour;
        static BoundingSphere citySphereFive;
        static BoundingSphere citySphereSix;
        static BoundingSphere citySphereSeven;
        static BoundingSphere citySphereEight;
        static BoundingSphere citySphereNine;
        static BoundingSphere citySphereTen;
        static BoundingSphere citySphereEleven;
        static BoundingSphere citySphereTwelve;
        static BoundingSphere citySphereThirteen;
        static BoundingSphere citySphereFourteen;
        static BoundingSphere citySphereFifteen;
        static BoundingSphere citySphereSixteen;
        static BoundingSphere citySphereSeventeen;
        static BoundingSphere citySphereEighteen;
        static BoundingSphere citySphereNineteen;
        static BoundingSphere citySphereTwenty;
        static BoundingSphere citySphereTwentyOne;
        static BoundingSphere citySphereTwentyTwo;
        static BoundingSphere citySphereTwentyThree;
        static BoundingSphere citySphereTwentyFour;
        static BoundingSphere citySphereTwentyFive;
        static BoundingSphere citySphereTwentySix;
        static BoundingSphere citySphereTwentySeven;
        static BoundingSphere citySphereTwentyEight;
        static BoundingSphere citySphereTwentyNine;
        static BoundingSphere citySphereThirty;
        static BoundingSphere citySphereThirtyOne;
        static BoundingSphere citySphereThirtyTwo;
        static BoundingSphere citySphereThirtyThree;
        static BoundingSphere citySphereThirtyFour;
        static BoundingSphere citySphereThirtyFive;
        static BoundingSphere citySphereThirtySix;
        static BoundingSphere citySphereThirtySeven;
        static BoundingSphere citySphereThirtyEight;
        static BoundingSphere citySphereThirtyNine;
        static BoundingSphere citySphereFourty;
        static BoundingSphere citySphereFourtyOne;
        static BoundingSphere citySphereFourtyTwo;
        static BoundingSphere citySphereFourtyThree;
        static BoundingSphere citySphereFourtyFour;
        static BoundingSphere citySphereFourtyFive;
        static BoundingSphere citySphereFourtySix;
        static BoundingSphere citySphereFourtySeven;
        static BoundingSphere citySphereFourtyEight;
        static BoundingSphere citySphereFourtyNine;
        static BoundingSphere citySphereFifty;
        static BoundingSphere citySphereFiftyOne;
        static BoundingSphere citySphereFiftyTwo;
        static BoundingSphere citySphereFiftyThree;
        static BoundingSphere citySphereFiftyFour;
        static BoundingSphere citySphereFiftyFive;
        static BoundingSphere citySphereFiftySix;
        static BoundingSphere citySphereFiftySeven;
        static BoundingSphere citySphereFiftyEight;
        static BoundingSphere citySphereFiftyNine;
        static BoundingSphere citySphereSixty;
        static BoundingSphere citySphereSixtyOne;
        static BoundingSphere citySphereSixtyTwo;
        static BoundingSphere citySphereSixtyThree;
        static BoundingSphere citySphereSixtyFour;
        static BoundingSphere citySphereSixtyFive;
        static BoundingSphere citySphereSixtySix;
        static BoundingSphere citySphereSixtySeven;
        static BoundingSphere citySphereSixtyEight;
        static BoundingSphere citySphereSixtyNine;
        static BoundingSphere citySphereSeventy;
        static BoundingSphere citySphereSeventyOne;
        static BoundingSphere citySphereSeventyTwo;
        static BoundingSphere citySphereSeventyThree;
        static BoundingSphere citySphereSeventyFour;
        static BoundingSphere citySphereSeventyFive;
        static BoundingSphere citySphereSeventySix;
        static BoundingSphere citySphereSeventySeven;
        static BoundingSphere citySphereSeventyEight;
        static BoundingSphere citySphereSeventyNine;
        static BoundingSphere citySphereEighty;
        static BoundingSphere citySphereEightyOne;
        static BoundingSphere citySphereEightyTwo;
        static BoundingSphere citySphereEightyThree;
        static BoundingSphere citySphereEightyFour;
        static BoundingSphere citySphereEightyFive;
        static BoundingSphere citySphereEightySix;
        static BoundingSphere citySphereEightySeven;
        static BoundingSphere citySphereEightyEight;
        static BoundingSphere citySphereEightyNine;
        static BoundingSphere citySphereNinety;
        static BoundingSphere citySphereNinetyOne;
        static BoundingSphere citySphereNinetyTwo;
        static BoundingSphere citySphereNinetyThree;
        static BoundingSphere citySphereNinetyFour;
        static BoundingSphere citySphereNinetyFive;
        static BoundingSphere citySphereNinetySix;
        static BoundingSphere citySphereNinetySeven;
        static BoundingSphere citySphereNinetyEight;
        static BoundingSphere citySphereNinetyNine;
        static BoundingSphere citySphereHundred;
        static BoundingSphere citySphereHundredOne;
        static BoundingSphere citySphereHundredTwo;
        static BoundingSphere citySphereHundredThree;
        static BoundingSphere citySphereHundredFour;
        static BoundingSphere citySphereHundredFive;
        static BoundingSphere citySphereHundredSix;
        static BoundingSphere citySphereHundredSeven;
        static BoundingSphere citySphereHundredEight;
        static BoundingSphere citySphereHundredNine;
        static BoundingSphere citySphereHundredTen;
        static BoundingSphere citySphereHundredEleven;
        static BoundingSphere citySphereHundredTwelve;
        static BoundingSphere citySphereHundredThirteen;
        static BoundingSphere citySphereHundredFourteen;
        static BoundingSphere citySphereHundredFifteen;
        static BoundingSphere citySphereHundredSixteen;
        static BoundingSphere citySphereHundredSeventeen;
        static BoundingSphere citySphereHundredEighteen;
        static BoundingSphere citySphereHundredNineteen;
        static BoundingSphere citySphereHundredTwenty;
        static BoundingSphere citySphereHundredTwentyOne;
        static BoundingSphere citySphereHundredTwentyTwo;
        static BoundingSphere citySphereHundredTwentyThree;
        static BoundingSphere citySphereHundredTwentyFour;
        static BoundingSphere citySphereHundredTwentyFive;
        static BoundingSphere citySphereHundredTwentySix;
        static BoundingSphere citySphereHundredTwentySeven;
        static BoundingSphere citySphereHundredTwentyEight;
        static BoundingSphere citySphereHundredTwentyNine;
        static BoundingSphere citySphereHundredThirty;
        static BoundingSphere citySphereHundredThirtyOne;
        static BoundingSphere citySphereHundredThirtyTwo;
        static BoundingSphere citySphereHundredThirtyThree;
        static BoundingSphere citySphereHundredThirtyFour;
        static BoundingSphere citySphereHundredThirtyFive;
        static BoundingSphere citySphereHundredThirtySix;
        static BoundingSphere citySphereHundredThirtySeven;
        static BoundingSphere citySphereHundredThirtyEight;
        static BoundingSphere citySphereHundredThirtyNine;
        static BoundingSphere citySphereHundredForty;
        static BoundingSphere citySphereHundredFortyOne;
        static BoundingSphere citySphereHundredFortyTwo;
        static BoundingSphere citySphereHundredFortyThree;
        static BoundingSphere citySphereHundredFortyFour;
        static BoundingSphere citySphereHundredFortyFive;
        static BoundingSphere citySphereHundredFortySix;
        static BoundingSphere citySphereHundredFortySeven;
        static BoundingSphere citySphereHundredFortyEight;
        static BoundingSphere citySphereHundredFortyNine;
        static BoundingSphere citySphereHundredFifty;
        static BoundingSphere citySphereHundredFiftyOne;
        static BoundingSphere citySphereHundredFiftyTwo;
        static BoundingSphere citySphereHundredFiftyThree;
        static BoundingSphere citySphereHundredFiftyFour;
        static BoundingSphere citySphereHundredFiftyFive;
        static BoundingSphere citySphereHundredFiftySix;
        static BoundingSphere citySphereHundredFiftySeven;
        static BoundingSphere citySphereHundredFiftyEight;
        static BoundingSphere citySphereHundredFiftyNine;
        static BoundingSphere citySphereHundredSixty;

        /// <summary>
        /// One sphere per jammer, centred on that jammer's world position by UpdateJammerSpheres.
        /// Both jammer checks pair each sphere with the matching health field. A sphere is
        /// therefore ignored once its health reaches zero, even though the sphere itself stays in
        /// place.
        /// </summary>
        static BoundingSphere jammerSphereOne;
        static BoundingSphere jammerSphereTwo;
        static BoundingSphere jammerSphereThree;
        static BoundingSphere jammerSphereFour;

        // Boxes
        static BoundingBox cityBoxOne = new BoundingBox(new Vector3(
            -38000, 390000, -71000), new Vector3(104000, 727000, 65000));
        /// <summary>
        /// Axis-aligned boxes given by minimum and maximum corners in absolute world units. Unlike
        /// the spheres, they are set when the type initialises, take no size from any model, and
        /// are ready before any update method runs. SkyCityCollisionCheck tests all sixteen after
        /// its spheres. Box one above spans 142000 by 337000 by 136000 units, and this one 143000
        /// by 362500 by 136000. Most boxes start between Y 390000 and 394000; six, seven, ten,
        /// eleven and fourteen to sixteen start higher because they sit on top of others.
        /// </summary>
        static BoundingBox cityBoxTwo = new BoundingBox(new Vector3(
            -299000, 390000, -186000), new Vector3(-156000, 752500, -50000));
        static BoundingBox cityBoxThree = new BoundingBox(new Vector3(
            376000, 390000, -45000), new Vector3(431000, 669000, 48000));
        /// <summary>
        /// Boxes three and four share the face X = 376000 and have the same floor and Z range.
        /// Together they cover X 319000 to 431000, with the lower-X part topping out at Y 536000
        /// and the higher-X part at 669000.
        /// </summary>
        static BoundingBox cityBoxFour = new BoundingBox(new Vector3(
            319000, 390000, -45000), new Vector3(376000, 536000, 48000));
        /// <summary>
        /// Boxes five, six and seven form a stepped stack over Y 392000-508000, 506000-596000 and
        /// 595000-668000. Their X width narrows from 73000 to 54000 to 38000 units. Each overlaps
        /// the one below by 2000 or 1000 units in Y, so no vertical gap opens between the layers.
        /// </summary>
        static BoundingBox cityBoxFive = new BoundingBox(new Vector3(
            -2000, 392000, -283000), new Vector3(71000, 508000, -210000));
        static BoundingBox cityBoxSix = new BoundingBox(new Vector3(
            8000, 506000, -273000), new Vector3(62000, 596000, -218000));
        static BoundingBox cityBoxSeven = new BoundingBox(new Vector3(
            16000, 595000, -265000), new Vector3(54000, 668000, -226000));
        static BoundingBox cityBoxEight = new BoundingBox(new Vector3(
            330000, 394000, -401000), new Vector3(435000, 644000, -300000));
        static BoundingBox cityBoxNine = new BoundingBox(new Vector3(
            -584000, 391000, -506000), new Vector3(-495000, 606000, -421000));
        /// <summary>
        /// Boxes ten, eleven and fourteen stack from Y 489000 up to 743000 over about the same X
        /// and Z area. Each is a little narrower than the one below: 109000, 105000 and 97000 units
        /// in X, and 54000, 40000 and 34000 in Z.
        /// </summary>
        static BoundingBox cityBoxTen = new BoundingBox(new Vector3(
            -199000, 489000, -354000), new Vector3(-90000, 608000, -300000));
        static BoundingBox cityBoxEleven = new BoundingBox(new Vector3(
            -197000, 609000, -350000), new Vector3(-92000, 682000, -310000));
        /// <summary>
        /// Boxes twelve and thirteen meet at X = -71000 with the same floor and almost the same Z
        /// range. Thirteen rises to Y 668000 while twelve stops at 535000.
        /// </summary>
        static BoundingBox cityBoxTwelve = new BoundingBox(new Vector3(
            -128000, 391000, -643000), new Vector3(-71000, 535000, -549000));
        static BoundingBox cityBoxThirteen = new BoundingBox(new Vector3(
            -71000, 391000, -643000), new Vector3(-16000, 668000, -550000));
        static BoundingBox cityBoxFourteen = new BoundingBox(new Vector3(
            -192000, 683000, -347000), new Vector3(-95000, 743000, -313000));
        /// <summary>
        /// Fifteen and sixteen are thin upright boxes, 2000 by 65000 by 7000 and 6000 by 67000 by
        /// 6000 units. Both rest on the top of box three, which ends at Y 669000, inside its X and
        /// Z range.
        /// </summary>
        static BoundingBox cityBoxFifteen = new BoundingBox(new Vector3(
            402000, 669000, 3000), new Vector3(404000, 734000, 10000));
        static BoundingBox cityBoxSixteen = new BoundingBox(new Vector3(
            403000, 670000, -16000), new Vector3(409000, 737000, -10000));

        #region *** Lookout Tower Spheres ***

        /// <summary>
        /// Creates a sphere around the Lookout Tower
        /// </summary>
        /// <param name="lookoutTowerMain">Model that the bounding 
        /// sphere is based on</param>
        public static void UpdateLookOutTowerBoundingSpheres
            (Model lookoutTowerMain)
        {
            // first collision sphere. Big sphere covering the whole 
            // army base area

            lookoutTowerSphereOne = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 
                350);
            // The offsets are integer literals, so each division by ten is integer arithmetic done
            // at compile time, and the quotient is then widened to float. Here 155000 / 10 gives
            // 15500 exactly, but a numerator that is not a multiple of ten is truncated toward
            // zero, so 155005 / 10 also gives 15500. Center is a public field, so these compound
            // assignments change the stored static sphere in place. Traced: (640000, 28000,
            // -90180) becomes (640000, 36500, -105680), with 350 times the mesh radius.
            lookoutTowerSphereOne.Center.Z -= 155000 / 10;
            lookoutTowerSphereOne.Center.Y += 85000 / 10;

            // second collision sphere. Covers the left side column of
            // the tower

            lookoutTowerSphereTwo = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 90);
            // Each sphere is rebuilt from the world translation before its offsets are applied.
            // Calling the update again therefore gives the same centres instead of adding the
            // offsets a second time. The offsets are added along the world axes without going
            // through the matrix, which matches the model only because lookoutTowerWorld has no
            // rotation. This column sphere lands at (623900, 33700, -31480) with 90 times the mesh
            // radius.
            lookoutTowerSphereTwo.Center.X += -161000 / 10;
            lookoutTowerSphereTwo.Center.Y += 57000 / 10;
            lookoutTowerSphereTwo.Center.Z += 587000 / 10;

            // third collision sphere. Covers the middle column of the
            // tower

            lookoutTowerSphereThree = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 130);
            // Middle column at (638900, 30400, -30980), with 130 times the mesh radius. It sits
            // 59200 units along +Z from the tower origin, like the right column below, while the
            // left column is 500 units short of that at 58700.
            lookoutTowerSphereThree.Center.X += -11000 / 10;
            lookoutTowerSphereThree.Center.Y += 24000 / 10;
            lookoutTowerSphereThree.Center.Z += 592000 / 10;

            // fourth collision sphere. Covers the right side column of
            // the tower

            lookoutTowerSphereFour = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 140);
            // Right column at (650600, 29800, -30980), with 140 times the mesh radius. The three
            // column spheres run along X at 623900, 638900 and 650600, with multipliers 90, 130
            // and 140.
            lookoutTowerSphereFour.Center.X += 106000 / 10;
            lookoutTowerSphereFour.Center.Y += 18000 / 10;
            lookoutTowerSphereFour.Center.Z += 592000 / 10;

            // fifth collision sphere. Covers the top left overhanging
            // crossbeam with minimal overhang.

            lookoutTowerSphereFive = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            // Left end of the first crossbeam row, at (635000, 34100, -45280). Every sphere in the
            // X -5000 column of the crossbeam grid uses a Y offset of 6100, while the other two
            // columns use 5500, so this column sits 600 units higher.
            lookoutTowerSphereFive.Center.X += -50000 / 10;
            lookoutTowerSphereFive.Center.Y += 61000 / 10;
            lookoutTowerSphereFive.Center.Z += 449000 / 10;

            // sixth collision sphere. Covers the top right overhanging
            // crossbeam with minimal overhang.

            lookoutTowerSphereSix = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            // Middle of the first crossbeam row, at (641400, 33500, -45680). Its Z offset is
            // 44500, which is 400 less than the sphere to its left at 44900. Every later row uses
            // one Z value for all three of its spheres.
            lookoutTowerSphereSix.Center.X += 14000 / 10;
            lookoutTowerSphereSix.Center.Y += 55000 / 10;
            lookoutTowerSphereSix.Center.Z += 445000 / 10;

            // All following spheres cover the crossbeam majorly
            // without overhang

            lookoutTowerSphereSeventeen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            // Spheres Five, Six and Seventeen to ThirtyTwo form a grid of six rows and three
            // columns, all with 50 times the mesh radius. Columns sit at X offsets -5000, +1400
            // and +6300. Rows sit at Z offsets near 44500, 37900, 30900, 24900, 17900 and 10900,
            // which are world Z -45680, -52280, -59280, -65280, -72280 and -79280. This sphere
            // completes the first row at (646300, 33500, -45680).
            lookoutTowerSphereSeventeen.Center.X += 63000 / 10;
            lookoutTowerSphereSeventeen.Center.Y += 55000 / 10;
            lookoutTowerSphereSeventeen.Center.Z += 445000 / 10;

            // The second row starts here, 6600 units further toward -Z than the first, at (646300,
            // 33500, -52280). Each later row lists the same three X offsets in the order +6300,
            // -5000, +1400.
            lookoutTowerSphereEighteen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereEighteen.Center.X += 63000 / 10;
            lookoutTowerSphereEighteen.Center.Y += 55000 / 10;
            lookoutTowerSphereEighteen.Center.Z += 379000 / 10;

            lookoutTowerSphereNineteen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereNineteen.Center.X += -50000 / 10;
            lookoutTowerSphereNineteen.Center.Y += 61000 / 10;
            lookoutTowerSphereNineteen.Center.Z += 379000 / 10;

            lookoutTowerSphereTwenty = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwenty.Center.X += 14000 / 10;
            lookoutTowerSphereTwenty.Center.Y += 55000 / 10;
            lookoutTowerSphereTwenty.Center.Z += 379000 / 10;

            // Third row, at Z offset 30900, which is 7000 units past the second row and world Z
            // -59280.
            lookoutTowerSphereTwentyOne = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyOne.Center.X += 63000 / 10;
            lookoutTowerSphereTwentyOne.Center.Y += 55000 / 10;
            lookoutTowerSphereTwentyOne.Center.Z += 309000 / 10;

            lookoutTowerSphereTwentyTwo = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyTwo.Center.X += -50000 / 10;
            lookoutTowerSphereTwentyTwo.Center.Y += 61000 / 10;
            lookoutTowerSphereTwentyTwo.Center.Z += 309000 / 10;

            lookoutTowerSphereTwentyThree = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyThree.Center.X += 14000 / 10;
            lookoutTowerSphereTwentyThree.Center.Y += 55000 / 10;
            lookoutTowerSphereTwentyThree.Center.Z += 309000 / 10;

            // Fourth row, at Z offset 24900, which is 6000 units past the third and world Z
            // -65280. The row spacing moves between 6000 and 7000 units, so the rows do not follow
            // one fixed step.
            lookoutTowerSphereTwentyFour = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyFour.Center.X += 63000 / 10;
            lookoutTowerSphereTwentyFour.Center.Y += 55000 / 10;
            lookoutTowerSphereTwentyFour.Center.Z += 249000 / 10;

            lookoutTowerSphereTwentyFive = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyFive.Center.X += -50000 / 10;
            lookoutTowerSphereTwentyFive.Center.Y += 61000 / 10;
            lookoutTowerSphereTwentyFive.Center.Z += 249000 / 10;

            lookoutTowerSphereTwentySix = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentySix.Center.X += 14000 / 10;
            lookoutTowerSphereTwentySix.Center.Y += 55000 / 10;
            lookoutTowerSphereTwentySix.Center.Z += 249000 / 10;

            // Fifth row, at Z offset 17900 and world Z -72280.
            lookoutTowerSphereTwentySeven = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentySeven.Center.X += 63000 / 10;
            lookoutTowerSphereTwentySeven.Center.Y += 55000 / 10;
            lookoutTowerSphereTwentySeven.Center.Z += 179000 / 10;

            lookoutTowerSphereTwentyEight = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyEight.Center.X += -50000 / 10;
            lookoutTowerSphereTwentyEight.Center.Y += 61000 / 10;
            lookoutTowerSphereTwentyEight.Center.Z += 179000 / 10;

            lookoutTowerSphereTwentyNine = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereTwentyNine.Center.X += 14000 / 10;
            lookoutTowerSphereTwentyNine.Center.Y += 55000 / 10;
            lookoutTowerSphereTwentyNine.Center.Z += 179000 / 10;

            // Last row, at Z offset 10900 and world Z -79280, the crossbeam end nearest the tower
            // origin along Z. A sphere assigned here but not listed in TowerCollisionCheck never
            // collides, so a new grid sphere needs an entry in each of that method's three
            // branches.
            lookoutTowerSphereThirty = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereThirty.Center.X += 63000 / 10;
            lookoutTowerSphereThirty.Center.Y += 55000 / 10;
            lookoutTowerSphereThirty.Center.Z += 109000 / 10;

            lookoutTowerSphereThirtyOne = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereThirtyOne.Center.X += -50000 / 10;
            lookoutTowerSphereThirtyOne.Center.Y += 61000 / 10;
            lookoutTowerSphereThirtyOne.Center.Z += 109000 / 10;

            lookoutTowerSphereThirtyTwo = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 50);
            lookoutTowerSphereThirtyTwo.Center.X += 14000 / 10;
            lookoutTowerSphereThirtyTwo.Center.Y += 55000 / 10;
            lookoutTowerSphereThirtyTwo.Center.Z += 109000 / 10;

            // Spheres Seven to Thirteen stack vertically at X -100 and Z -14000 from the tower
            // origin, each with 20 times the mesh radius. Their Y offsets are 37600, 41000, 45000,
            // 49000, 53000, 57000 and 61000, so the centres rise from world Y 65600 to 89000. The
            // first step is 3400 units and each later step 4000. This first sphere is at (639900,
            // 65600, -104180).
            lookoutTowerSphereSeven = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereSeven.Center.X -= 1000 / 10;
            lookoutTowerSphereSeven.Center.Y += 376000 / 10;
            lookoutTowerSphereSeven.Center.Z -= 140000 / 10;

            // Second sphere of the vertical stack, at world Y 69000. Since each radius is a
            // multiple of one mesh radius, whether neighbours overlap depends on the model. With
            // 4000 units between centres, two neighbours touch only when 40 times the mesh radius
            // reaches 4000, that is a mesh radius of 100 or more, or 85 for the first 3400-unit
            // step.
            lookoutTowerSphereEight = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereEight.Center.X -= 1000 / 10;
            lookoutTowerSphereEight.Center.Y += 410000 / 10;
            lookoutTowerSphereEight.Center.Z -= 140000 / 10;

            lookoutTowerSphereNine = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereNine.Center.X -= 1000 / 10;
            lookoutTowerSphereNine.Center.Y += 450000 / 10;
            lookoutTowerSphereNine.Center.Z -= 140000 / 10;

            lookoutTowerSphereTen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereTen.Center.X -= 1000 / 10;
            lookoutTowerSphereTen.Center.Y += 490000 / 10;
            lookoutTowerSphereTen.Center.Z -= 140000 / 10;

            lookoutTowerSphereEleven = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereEleven.Center.X -= 1000 / 10;
            lookoutTowerSphereEleven.Center.Y += 530000 / 10;
            lookoutTowerSphereEleven.Center.Z -= 140000 / 10;

            lookoutTowerSphereTwelve = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereTwelve.Center.X -= 1000 / 10;
            lookoutTowerSphereTwelve.Center.Y += 570000 / 10;
            lookoutTowerSphereTwelve.Center.Z -= 140000 / 10;

            lookoutTowerSphereThirteen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 20);
            lookoutTowerSphereThirteen.Center.X -= 1000 / 10;
            lookoutTowerSphereThirteen.Center.Y += 610000 / 10;
            lookoutTowerSphereThirteen.Center.Z -= 140000 / 10;

            // A large sphere below the tower origin at (639600, 6300, -105880), with 110 times the
            // mesh radius. TowerCollisionCheck tests it in the missile branch and in the branch
            // for checkpoint 13 and below, but skips it once the checkpoint is above 13.
            lookoutTowerSphereFourteen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 110);
            lookoutTowerSphereFourteen.Center.X -= 4000 / 10;
            lookoutTowerSphereFourteen.Center.Y -= 217000 / 10;
            lookoutTowerSphereFourteen.Center.Z -= 157000 / 10;

            // Left bottom sphere at (625100, 1400, -102380), with 150 times the mesh radius. It
            // and Sixteen are the only targets of the missile and HUD bottom checks, and the HUD
            // check names them the left and right legs.
            lookoutTowerSphereFifteen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 150);
            lookoutTowerSphereFifteen.Center.X -= 149000 / 10;
            lookoutTowerSphereFifteen.Center.Y -= 266000 / 10;
            lookoutTowerSphereFifteen.Center.Z -= 122000 / 10;

            // Right bottom sphere at (653800, 1600, -103680), with 140 times the mesh radius. The
            // two bottom spheres sit 28700 units apart in X and 1300 apart in Z.
            lookoutTowerSphereSixteen = new BoundingSphere(lookoutTowerWorld.Translation,
                lookoutTowerMain.Meshes[0].BoundingSphere.Radius * 140);
            lookoutTowerSphereSixteen.Center.X += 138000 / 10;
            lookoutTowerSphereSixteen.Center.Y -= 264000 / 10;
            lookoutTowerSphereSixteen.Center.Z -= 135000 / 10;
        }

        #endregion

        #region *** City Spheres ***

        /// <summary>
        /// Creates a sphere around the Sky City
        /// </summary>
        /// <param name="skyCity">Model that the bounding 
        /// sphere is based on</param>
        public static void UpdateSkyCityBoundingSpheres(Model skyCity)
        {
            // Central Platform - spawn protection
            citySphereThirteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 300100);
            // Each city sphere takes only its radius from the model. The centre given to the
            // constructor is skyCityWorld.Translation, and the next line replaces it with an
            // absolute world position. This catch sphere has 300100 times the mesh radius around
            // (-131000, 46000, -23000). Once the checkpoint is above 32, SkyCityOutOfBoundsCheck
            // treats any sphere not touching it as out of bounds.
            citySphereThirteen.Center = new Vector3(-131000, 46000, -23000);

            // Centrl Building #1 - spawn protection
            citySphereHundredNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 83500);
            // The second catch sphere has 83500 times the mesh radius around (-228000, 581000,
            // -456000). SkyCityOutOfBoundsCheck uses it up to checkpoint 32. Its multiplier is
            // about 3.6 times smaller than the one above, so the early checkpoints allow a smaller
            // area.
            citySphereHundredNine.Center = new Vector3(-228000, 581000, -456000);

            // WP 28
            citySphereOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 21400);
            // From here on every sphere is an obstacle tested by SkyCityCollisionCheck. All radii
            // are multiples of the same mesh radius. A mesh radius of 1 gives this sphere a radius
            // of 21400 units, and a mesh radius of 2 doubles every city sphere at once while all
            // centres stay where they are.
            citySphereOne.Center = new Vector3(168000, 518000, 232000);

            // WP27
            citySphereTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 14600);
            citySphereTwo.Center = new Vector3(146000, 575000, 242000);

            // WP 26
            citySphereThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6270);
            citySphereThree.Center = new Vector3(-548000, 641000, -462000);

            // WP 24
            citySphereFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17370);
            // Ten, Eleven, Four, Five and Six form a column near X -444000 and Z -281000 to
            // -288000, with centres at Y 523000, 575000, 641000, 709000 and 743000. The top sphere
            // is moved slightly to (-443000, -280000) in X and Z and is smaller: 14070 against
            // 17370 times the mesh radius.
            citySphereFour.Center = new Vector3(-444000, 641000, -281000);

            // WP23
            citySphereFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17370);
            citySphereFive.Center = new Vector3(-444000, 709000, -281000);

            // WP 22
            citySphereSix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 14070);
            citySphereSix.Center = new Vector3(-443000, 743000, -280000);

            // WP 20
            citySphereSeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17470);
            // Seven and Eight share X -335000 and Z -591000, at Y 547000 and 616000. Nine
            // continues the column at Y 649000, 3000 units off in X and 4000 in Z, with a slightly
            // larger radius.
            citySphereSeven.Center = new Vector3(-335000, 547000, -591000);

            // WP 17
            citySphereEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17470);
            citySphereEight.Center = new Vector3(-335000, 616000, -591000);

            // WP 16
            citySphereNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17970);
            citySphereNine.Center = new Vector3(-332000, 649000, -595000);

            // WP 15
            citySphereTen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 19570);
            citySphereTen.Center = new Vector3(-445000, 575000, -288000);

            // WP 14
            citySphereEleven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 19570);
            citySphereEleven.Center = new Vector3(-445000, 523000, -288000);

            // WP 11
            citySphereTwelve = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 14600);
            // Twelve and Two share X and Y and sit 19000 units apart in Z, at 223000 and 242000.
            // Twenty and Nineteen below repeat that pair 22000 units higher, at Y 597000.
            // Fourteen, Fifteen, Sixteen, Seventeen and Eighteen also have partners Twenty-Eight,
            // Twenty-Nine, Thirty, Thirty-One and Thirty-Five placed 22000 units above them with
            // the same X, Z and radius. This structure is covered layer by layer, so moving one
            // layer means moving its partner too.
            citySphereTwelve.Center = new Vector3(146000, 575000, 223000);

            // WP 7
            citySphereFourteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7700);
            citySphereFourteen.Center = new Vector3(161000, 575000, 197000);

            // WP 6
            citySphereFifteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7700);
            citySphereFifteen.Center = new Vector3(161000, 575000, 266000);

            // WP 5
            citySphereSixteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereSixteen.Center = new Vector3(175000, 576000, 284000);

            // WP 3
            citySphereSeventeen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereSeventeen.Center = new Vector3(175000, 576000, 179000);

            // WP 9
            citySphereEighteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereEighteen.Center = new Vector3(117000, 576000, 199000);

            // WP 13
            citySphereNineteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 14600);
            citySphereNineteen.Center = new Vector3(146000, 597000, 242000);

            // WP 10
            citySphereTwenty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 14600);
            citySphereTwenty.Center = new Vector3(146000, 597000, 223000);

            // WP 4
            citySphereTwentyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9100);
            citySphereTwentyOne.Center = new Vector3(-168000, 729000, -328000);

            // WP1
            citySphereTwentyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2000);
            // Twenty-Two to Twenty-Five form a square of four small spheres with 2000 times the
            // mesh radius. They sit at X -160000 and -133000 and Y 761000 and 773000, all at Z
            // -331000. Twenty-Six and Twenty-Seven cap the square at Y 781000 with 700 times the
            // mesh radius. All of them sit above Twenty-One, centred at (-168000, 729000,
            // -328000).
            citySphereTwentyTwo.Center = new Vector3(-160000, 761000, -331000);

            // WP 1
            citySphereTwentyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2000);
            citySphereTwentyThree.Center = new Vector3(-133000, 761000, -331000);

            // WP 2
            citySphereTwentyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2000);
            citySphereTwentyFour.Center = new Vector3(-133000, 773000, -331000);

            // WP 2
            citySphereTwentyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2000);
            citySphereTwentyFive.Center = new Vector3(-160000, 773000, -331000);

            // WP 3
            citySphereTwentySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 700);
            citySphereTwentySix.Center = new Vector3(-160000, 781000, -331000);

            // WP 4
            citySphereTwentySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 700);
            citySphereTwentySeven.Center = new Vector3(-134000, 781000, -331000);

            // WP 5
            citySphereTwentyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7700);
            citySphereTwentyEight.Center = new Vector3(161000, 597000, 197000);

            // WP 6
            citySphereTwentyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7700);
            citySphereTwentyNine.Center = new Vector3(161000, 597000, 266000);

            // WP 7
            citySphereThirty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereThirty.Center = new Vector3(175000, 598000, 284000);

            // WP 8
            citySphereThirtyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereThirtyOne.Center = new Vector3(175000, 598000, 179000);

            // WP 9
            citySphereThirtyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 19700);
            // Thirty-Two, Thirty-Three and Thirty-Four stack near X 110000-112000 and Z about
            // -480000, at Y 565000, 625000 and 652000. The lowest is the largest, with 19700
            // against 17900 times the mesh radius.
            citySphereThirtyTwo.Center = new Vector3(110000, 565000, -481000);

            // WP 10
            citySphereThirtyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17900);
            citySphereThirtyThree.Center = new Vector3(112000, 625000, -481000);

            // WP 11
            citySphereThirtyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 17900);
            citySphereThirtyFour.Center = new Vector3(112000, 652000, -477000);

            // WP 12
            citySphereThirtyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereThirtyFive.Center = new Vector3(117000, 598000, 199000);

            // WP 22
            citySphereThirtySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4200);
            // Thirty-Six to Thirty-Eight and Hundred Twelve to Hundred Twenty-Five cluster between
            // X 199800 and 279700 and Z -115000 and -209900, stepping up from Y 534400 to 687100.
            // Their radii range from 3100 to 14500 times the mesh radius, so whether neighbours
            // overlap depends on the model's radius.
            citySphereThirtySix.Center = new Vector3(200700, 534400, -115000);

            // WP 20
            citySphereHundredTwelve = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8100);
            citySphereHundredTwelve.Center = new Vector3(219800, 545400, -133000);

            // WP 19
            citySphereHundredThirteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 12800);
            citySphereHundredThirteen.Center = new Vector3(224100, 567000, -151600);

            // WP 15
            citySphereHundredFourteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 14500);
            citySphereHundredFourteen.Center = new Vector3(234500, 588000, -163800);

            // WP 18
            citySphereHundredFifteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7800);
            citySphereHundredFifteen.Center = new Vector3(211300, 606800, -136300);

            // WP 17
            citySphereHundredSixteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3100);
            citySphereHundredSixteen.Center = new Vector3(199800, 583800, -209900);

            // WP 16
            citySphereHundredSeventeen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4700);
            citySphereHundredSeventeen.Center = new Vector3(279700, 589100, -161200);

            // WP 13
            citySphereHundredEighteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6300);
            citySphereHundredEighteen.Center = new Vector3(213700, 609100, -191200);

            // WP 14
            citySphereHundredNineteen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7500);
            citySphereHundredNineteen.Center = new Vector3(212700, 578100, -186200);

            // WP 19
            citySphereThirtySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8100);
            citySphereThirtySeven.Center = new Vector3(214700, 645100, -137200);

            // WP 21
            citySphereHundredTwenty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13900);
            citySphereHundredTwenty.Center = new Vector3(229700, 641100, -162200);

            // WP 23
            citySphereHundredTwentyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13000);
            citySphereHundredTwentyOne.Center = new Vector3(230700, 673100, -160200);

            // WP 26
            citySphereHundredTwentyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6300);
            citySphereHundredTwentyTwo.Center = new Vector3(263700, 687100, -160200);

            // WP 25
            citySphereHundredTwentyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6700);
            citySphereHundredTwentyThree.Center = new Vector3(218700, 687100, -190200);

            // WP 24
            citySphereHundredTwentyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5400);
            citySphereHundredTwentyFour.Center = new Vector3(209700, 658100, -132200);

            // WP 18
            citySphereHundredTwentyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4100);
            citySphereHundredTwentyFive.Center = new Vector3(208700, 635100, -193200);

            // WP 20
            citySphereThirtyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 11600);
            citySphereThirtyEight.Center = new Vector3(263000, 555000, -155000);

            // WP 10
            citySphereThirtyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13000);
            // Above the layered structure near Z 179000-284000, the spheres continue upward.
            // Forty-Three and Forty-Four are at Y 619000. Thirty-Nine, Forty, Forty-One and
            // Forty-Two are at Y 634000. Forty-Nine and Fifty are at 644000, and Fifty-One to
            // Fifty-Four and Eighty-Seven are at 654000-656000. Eighty-Eight and Eighty-Nine reach
            // up to 661000.
            citySphereThirtyNine.Center = new Vector3(149000, 634000, 214000);

            // WP 7
            citySphereFourty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13000);
            citySphereFourty.Center = new Vector3(148000, 634000, 245000);

            // WP 11
            citySphereFourtyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 10200);
            citySphereFourtyOne.Center = new Vector3(133000, 634000, 250000);

            // WP 10
            citySphereFourtyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 10200);
            citySphereFourtyTwo.Center = new Vector3(133000, 634000, 215000);

            // WP 6
            citySphereFourtyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7900);
            citySphereFourtyThree.Center = new Vector3(164000, 619000, 197000);

            // WP 5
            citySphereFourtyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7900);
            citySphereFourtyFour.Center = new Vector3(163000, 619000, 266000);

            // WP 28
            citySphereFourtyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3100);
            // Forty-Five stands apart at (-543000, 614000, -465000), below Three at (-548000,
            // 641000, -462000). Forty-Six to Forty-Eight move to X about -170000 and Z
            // 199000-259000, near the pier spheres further down.
            citySphereFourtyFive.Center = new Vector3(-543000, 614000, -465000);

            // WP 28
            citySphereFourtySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3300);
            citySphereFourtySix.Center = new Vector3(-175000, 614000, 258000);

            // WP 28
            citySphereFourtySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3300);
            citySphereFourtySeven.Center = new Vector3(-175000, 597000, 259000);

            // WP 28
            citySphereFourtyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4900);
            citySphereFourtyEight.Center = new Vector3(-165000, 640000, 199000);

            // Piers City
            // WP 21
            citySphereHundredTwentySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8200);
            // The pier spheres come in two layers. Hundred Twenty-Six to Hundred Thirty-Two sit at
            // Y 551000, and Hundred Thirty-Eight to Hundred Forty-Four repeat the same seven X and
            // Z positions and radii 24000 units higher, at Y 575000. Hundred Thirty-Seven at
            // (-176000, 551000, 181000) has no partner in the upper layer. Sixty and Sixty-One
            // cover that corner at Y 580000 and 565000, with centres 4000 units further along Z.
            citySphereHundredTwentySix.Center = new Vector3(-130000, 551000, 222000);

            // WP 19
            citySphereHundredTwentySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8200);
            citySphereHundredTwentySeven.Center = new Vector3(-162000, 551000, 204000);

            // WP 17
            citySphereHundredTwentyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6400);
            citySphereHundredTwentyEight.Center = new Vector3(-166000, 551000, 245000);

            // WP 21
            citySphereHundredTwentyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6400);
            citySphereHundredTwentyNine.Center = new Vector3(-167000, 551000, 226000);

            // WP 22
            citySphereHundredThirty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6400);
            citySphereHundredThirty.Center = new Vector3(-150000, 551000, 234000);

            // WP 23
            citySphereHundredThirtyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereHundredThirtyOne.Center = new Vector3(-177000, 551000, 263000);

            // WP 27
            citySphereHundredThirtyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereHundredThirtyTwo.Center = new Vector3(-106000, 551000, 222000);

            citySphereHundredThirtySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereHundredThirtySeven.Center = new Vector3(-176000, 551000, 181000);

            citySphereHundredThirtyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8200);
            // Upper pier layer. Each sphere matches the lower-layer sphere in the same position of
            // the list above, so a change to one pier's X or Z belongs in both layers.
            citySphereHundredThirtyEight.Center = new Vector3(-130000, 575000, 222000);

            citySphereHundredThirtyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8200);
            citySphereHundredThirtyNine.Center = new Vector3(-162000, 575000, 204000);

            citySphereHundredForty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6400);
            citySphereHundredForty.Center = new Vector3(-166000, 575000, 245000);

            citySphereHundredFortyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6400);
            citySphereHundredFortyOne.Center = new Vector3(-167000, 575000, 226000);

            citySphereHundredFortyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6400);
            citySphereHundredFortyTwo.Center = new Vector3(-150000, 575000, 234000);

            citySphereHundredFortyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereHundredFortyThree.Center = new Vector3(-177000, 575000, 263000);

            citySphereHundredFortyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2600);
            citySphereHundredFortyFour.Center = new Vector3(-106000, 575000, 222000);

            citySphereFourtyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7800);
            citySphereFourtyNine.Center = new Vector3(162000, 644000, 267000);

            citySphereFifty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6200);
            citySphereFifty.Center = new Vector3(167000, 644000, 191000);

            citySphereFiftyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6200);
            citySphereFiftyOne.Center = new Vector3(165000, 654000, 192000);

            citySphereFiftyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6200);
            citySphereFiftyTwo.Center = new Vector3(124000, 654000, 257000);

            citySphereFiftyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6200);
            citySphereFiftyThree.Center = new Vector3(124000, 656000, 226000);

            // WP 19
            citySphereHundredThirtyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8400);
            // A third pier layer sits at Y 602000. Hundred Thirty-Three to Hundred Thirty-Six use
            // 8400 and 3700 times the mesh radius, at positions close to the lower layers but not
            // equal to them. Hundred Fifty-Three to Hundred Sixty later add another layer around Y
            // 614000-616000.
            citySphereHundredThirtyThree.Center = new Vector3(-132000, 602000, 223000);

            // WP 17
            citySphereHundredThirtyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8400);
            citySphereHundredThirtyFour.Center = new Vector3(-163000, 602000, 240000);

            // WP 21
            citySphereHundredThirtyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 8400);
            citySphereHundredThirtyFive.Center = new Vector3(-164000, 602000, 208000);

            // WP 23
            citySphereHundredThirtySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3700);
            citySphereHundredThirtySix.Center = new Vector3(-175000, 602000, 185000);

            // WP 28
            citySphereFiftyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6200);
            citySphereFiftyFour.Center = new Vector3(129000, 656000, 203000);

            // WP 26
            citySphereFiftyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3000);
            // Fifty-Five to Fifty-Eight stack at X 26000 and Z -6000 from Y 739000 to 793000 in
            // 18000-unit steps, each with 3000 times the mesh radius. Fifty-Nine tops the column
            // at Y 807000 with half that radius and Z moved to -7000. Adjacent spheres touch only
            // when two radii together, 6000 times the mesh radius, reach 18000, that is a mesh
            // radius of at least 3.
            citySphereFiftyFive.Center = new Vector3(26000, 739000, -6000);

            // WP 26
            citySphereFiftySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3000);
            citySphereFiftySix.Center = new Vector3(26000, 757000, -6000);

            // WP 26
            citySphereFiftySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3000);
            citySphereFiftySeven.Center = new Vector3(26000, 775000, -6000);

            // WP 26
            citySphereFiftyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3000);
            citySphereFiftyEight.Center = new Vector3(26000, 793000, -6000);

            // WP 26
            citySphereFiftyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 1500);
            citySphereFiftyNine.Center = new Vector3(26000, 807000, -7000);

            // WP 21
            citySphereSixty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3700);
            citySphereSixty.Center = new Vector3(-176000, 580000, 185000);

            // WP 17
            citySphereSixtyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3700);
            citySphereSixtyOne.Center = new Vector3(-176000, 565000, 185000);

            // WP 21
            citySphereSixtyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3200);
            citySphereSixtyTwo.Center = new Vector3(-107000, 591000, 221000);

            // WP 28
            citySphereSixtyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3200);
            citySphereSixtyThree.Center = new Vector3(-107000, 611000, 221000);

            // WP 18
            citySphereSixtyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 25000);
            // Sixty-Four to Sixty-Eight cover a structure around X -339000 to -374000 and Z 386000
            // to 444000. It has one broad sphere at Y 579000 with 25000 times the mesh radius,
            // then four smaller ones around Y 651000-653000. Sixty-Nine, at (-263000, 546000,
            // 604000), stands on its own.
            citySphereSixtyFour.Center = new Vector3(-339000, 579000, 414000);

            // WP 28
            citySphereSixtyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 11000);
            citySphereSixtyFive.Center = new Vector3(-339000, 653000, 443000);

            // WP 18
            citySphereSixtySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 12200);
            citySphereSixtySix.Center = new Vector3(-339000, 652000, 386000);

            // WP 28
            citySphereSixtySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 12200);
            citySphereSixtySeven.Center = new Vector3(-368000, 651000, 401000);

            // WP 28
            citySphereSixtyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9400);
            citySphereSixtyEight.Center = new Vector3(-374000, 651000, 444000);

            // WP 28
            citySphereSixtyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 20000);
            citySphereSixtyNine.Center = new Vector3(-263000, 546000, 604000);

            // WP 21
            citySphereSeventy = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4900);
            citySphereSeventy.Center = new Vector3(-138000, 668000, 217000);

            // WP 28
            citySphereSeventyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9400);
            // Seventy-One to Eighty sit around Z 452000-454000, between X -37000 and 16000, and
            // narrow as they rise. Four broad spheres at Y 583000-603000 have 9400 times the mesh
            // radius. Four at Y 633000 and 643000 have 1700, and two at Y 652000 have 900.
            citySphereSeventyOne.Center = new Vector3(16000, 585000, 453000);

            // WP 18
            citySphereSeventyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9400);
            citySphereSeventyTwo.Center = new Vector3(-37000, 583000, 454000);

            // WP 17
            citySphereSeventyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9400);
            citySphereSeventyThree.Center = new Vector3(-37000, 603000, 454000);

            // WP 18
            citySphereSeventyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9400);
            citySphereSeventyFour.Center = new Vector3(11000, 603000, 454000);

            // WP 26
            citySphereSeventyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 1700);
            citySphereSeventyFive.Center = new Vector3(-1000, 633000, 454000);

            // WP 26
            citySphereSeventySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 1700);
            citySphereSeventySix.Center = new Vector3(-29000, 633000, 454000);

            // WP 26
            citySphereSeventySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 1700);
            citySphereSeventySeven.Center = new Vector3(-29000, 643000, 454000);

            // WP 26
            citySphereSeventyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 1700);
            citySphereSeventyEight.Center = new Vector3(-2000, 643000, 454000);

            // WP 20
            citySphereSeventyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 900);
            citySphereSeventyNine.Center = new Vector3(-2000, 652000, 452000);

            // WP 20
            citySphereEighty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 900);
            citySphereEighty.Center = new Vector3(-28000, 652000, 452000);


            // Level 3 Skyline Spheres

            // WP 21
            citySphereEightyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 16500);
            // Eighty-One and Eighty-Two cover one structure near X 64000-68000 and Z
            // 538000-542000: a wide sphere at Y 582000 and a narrower one at 638000. Eighty-Three
            // to Eighty-Six cover another near X 386000-419000 and Z 329000-344000, all with 13300
            // times the mesh radius.
            citySphereEightyOne.Center = new Vector3(68000, 582000, 538000);

            // WP 19
            citySphereEightyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7000);
            citySphereEightyTwo.Center = new Vector3(64000, 638000, 542000);

            // WP 17
            citySphereEightyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13300);
            citySphereEightyThree.Center = new Vector3(386000, 572000, 344000);

            // WP 11
            citySphereEightyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13300);
            citySphereEightyFour.Center = new Vector3(403000, 616000, 330000);

            // WP 10
            citySphereEightyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13300);
            citySphereEightyFive.Center = new Vector3(419000, 559000, 329000);

            // WP 9
            citySphereEightySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13300);
            citySphereEightySix.Center = new Vector3(397000, 526000, 329000);

            // WP 12
            citySphereEightySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6200);
            citySphereEightySeven.Center = new Vector3(165000, 656000, 223000);

            // WP 15
            citySphereEightyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3500);
            citySphereEightyEight.Center = new Vector3(171000, 661000, 281000);

            // WP 14
            citySphereEightyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4300);
            citySphereEightyNine.Center = new Vector3(149000, 659000, 192000);

            // Level 3 City Spheres

            // WP 9
            citySphereNinety = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 13400);
            // Ninety stands alone at (247000, 526000, -610000), while Ninety-One, at X -143000,
            // belongs to the pier area.
            citySphereNinety.Center = new Vector3(247000, 526000, -610000);

            // WP 8
            citySphereNinetyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5700);
            citySphereNinetyOne.Center = new Vector3(-143000, 614000, 209000);

            // WP 3
            citySphereNinetyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 19300);
            // Ninety-Two and Ninety-Three stack at X -645000 and Z about -74000, at Y 578000 and
            // 638000, with 19300 times the mesh radius. Above them, Ninety-Four to Ninety-Seven
            // place four small spheres of 2400 at Y 700000 and 715000: two at Z -71000 to -72000
            // and two at Z -92000.
            citySphereNinetyTwo.Center = new Vector3(-645000, 578000, -73000);

            // WP 3
            citySphereNinetyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 19300);
            citySphereNinetyThree.Center = new Vector3(-645000, 638000, -75000);

            // WP 4
            citySphereNinetyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2400);
            citySphereNinetyFour.Center = new Vector3(-645000, 700000, -71000);

            // WP 4
            citySphereNinetyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2400);
            citySphereNinetyFive.Center = new Vector3(-645000, 700000, -92000);

            // WP 3
            citySphereNinetySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2400);
            citySphereNinetySix.Center = new Vector3(-645000, 715000, -92000);

            // WP 5
            citySphereNinetySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2400);
            citySphereNinetySeven.Center = new Vector3(-645000, 715000, -72000);

            // WP 5
            citySphereNinetyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5600);
            citySphereNinetyEight.Center = new Vector3(-166000, 644000, 241000);

            // WP 5
            citySphereNinetyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5600);
            citySphereNinetyNine.Center = new Vector3(-166000, 667000, 241000);

            // WP 5
            citySphereHundred = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 19500);
            // Hundred to Hundred Five cover a structure near X -433000 to -484000 and Z -1000 to
            // 40000, from Y 548000 up to 720000. Hundred Six to Hundred Eight form a three-sphere
            // column near X -490000 and Z 252000-256000, at Y 565000, 617000 and 648000.
            citySphereHundred.Center = new Vector3(-465000, 567000, 31000);

            // WP 2
            citySphereHundredOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6700);
            citySphereHundredOne.Center = new Vector3(-433000, 548000, -1000);

            // WP 3
            citySphereHundredTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 15400);
            citySphereHundredTwo.Center = new Vector3(-460000, 648000, 17000);

            // WP 3
            citySphereHundredThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 15400);
            citySphereHundredThree.Center = new Vector3(-460000, 720000, 20000);

            // WP 2
            citySphereHundredFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 10600);
            citySphereHundredFour.Center = new Vector3(-479000, 688000, 24000);

            // WP 1
            citySphereHundredFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 7300);
            citySphereHundredFive.Center = new Vector3(-484000, 626000, 40000);

            // WP 3
            citySphereHundredSix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 12600);
            citySphereHundredSix.Center = new Vector3(-493000, 565000, 253000);

            // WP 3
            citySphereHundredSeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 9900);
            citySphereHundredSeven.Center = new Vector3(-493000, 617000, 256000);

            // WP 3
            citySphereHundredEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 10400);
            citySphereHundredEight.Center = new Vector3(-490000, 648000, 252000);

            // WP 5
            citySphereHundredTen = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5600);
            // Hundred Ten and Hundred Eleven, like Ninety-Eight and Ninety-Nine, sit in the pier
            // area. Hundred Ten is Ninety-Nine moved 41000 units along Z, with the same Y and
            // radius.
            citySphereHundredTen.Center = new Vector3(-166000, 667000, 200000);

            // WP 6
            citySphereHundredEleven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4900);
            citySphereHundredEleven.Center = new Vector3(-138000, 640000, 211000);

            // WP 8
            citySphereHundredFortyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 2400);
            // Hundred Forty-Five to Hundred Sixty add the highest pier layers. One sphere sits at
            // Y 563000 near X -106000, then groups cluster around Y 642000-668000 and
            // 614000-616000. Their radii range from 2400 to 6300 times the mesh radius.
            citySphereHundredFortyFive.Center = new Vector3(-106000, 563000, 221000);

            // WP 8
            citySphereHundredFortySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3600);
            citySphereHundredFortySix.Center = new Vector3(-123000, 642000, 222000);

            // WP 19
            citySphereHundredFortySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4200);
            citySphereHundredFortySeven.Center = new Vector3(-123000, 662000, 221000);

            // WP 8
            citySphereHundredFortyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4200);
            citySphereHundredFortyEight.Center = new Vector3(-144000, 665000, 233000);

            // WP 6
            citySphereHundredFortyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4200);
            citySphereHundredFortyNine.Center = new Vector3(-142000, 643000, 232000);

            // WP 5
            citySphereHundredFifty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4900);
            citySphereHundredFifty.Center = new Vector3(-167000, 642000, 218000);

            // WP 18
            citySphereHundredFiftyOne = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5700);
            citySphereHundredFiftyOne.Center = new Vector3(-167000, 668000, 218000);

            // WP 5
            citySphereHundredFiftyTwo = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 6300);
            citySphereHundredFiftyTwo.Center = new Vector3(-151000, 665000, 220000);

            // WP 23
            citySphereHundredFiftyThree = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3700);
            citySphereHundredFiftyThree.Center = new Vector3(-121000, 616000, 227000);

            // WP 17
            citySphereHundredFiftyFour = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 3700);
            citySphereHundredFiftyFour.Center = new Vector3(-138000, 616000, 236000);

            // WP 18
            citySphereHundredFiftyFive = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4000);
            citySphereHundredFiftyFive.Center = new Vector3(-152000, 616000, 243000);

            // WP 22
            citySphereHundredFiftySix = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4000);
            citySphereHundredFiftySix.Center = new Vector3(-165000, 616000, 250000);

            // WP 19
            citySphereHundredFiftySeven = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 4000);
            citySphereHundredFiftySeven.Center = new Vector3(-173000, 616000, 243000);

            // WP 22
            citySphereHundredFiftyEight = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5700);
            citySphereHundredFiftyEight.Center = new Vector3(-168000, 616000, 223000);

            // WP 24
            citySphereHundredFiftyNine = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5700);
            citySphereHundredFiftyNine.Center = new Vector3(-168000, 614000, 194000);

            // WP 19
            citySphereHundredSixty = new BoundingSphere(skyCityWorld.Translation,
                skyCity.Meshes[0].BoundingSphere.Radius * 5700);
            // Last sphere of the method. A city sphere field not assigned in this method keeps the
            // default radius of zero at the origin. A new obstacle therefore needs both an
            // assignment here and an entry in SkyCityCollisionCheck.
            citySphereHundredSixty.Center = new Vector3(-127000, 614000, 220000);
        }

        #endregion

        #region *** Jammer Spheres ***
        /// <summary>
        /// Creates a sphere around the Jammers
        /// </summary>
        /// <param name="jammer">Model that the bounding 
        /// sphere is based on</param>
        public static void UpdateJammerSpheres(Model jammer)
        {
            // Jammer spheres use the jammer world positions directly, with no offset. All four
            // share 65 times the first mesh radius of the jammer model. A model with no meshes
            // makes the Meshes[0] access throw, as in the other update methods.
            jammerSphereOne = new BoundingSphere(jammerOneWorld.Translation,
                jammer.Meshes[0].BoundingSphere.Radius * 65);

            // Jammer two at (345868, 559339, 12813) lies inside the X and Z range of cityBoxFour,
            // 23339 units above its top at Y 536000. Its sphere and that box touch only if 65
            // times the mesh radius reaches that gap.
            jammerSphereTwo = new BoundingSphere(jammerTwoWorld.Translation,
                jammer.Meshes[0].BoundingSphere.Radius * 65);

            // Jammer three at (-34991, 591767, -280580) and jammer four at (-15777, 635459,
            // 450409) are about 731000 units apart in Z. With the same multiplier, all four jammer
            // spheres are the same size.
            jammerSphereThree = new BoundingSphere(jammerThreeWorld.Translation,
                jammer.Meshes[0].BoundingSphere.Radius * 65);

            jammerSphereFour = new BoundingSphere(jammerFourWorld.Translation,
                jammer.Meshes[0].BoundingSphere.Radius * 65);

        }

        #endregion

        #region *** Collision Checks ***

        /// <summary>
        /// Checks for collisions between sphere collision objects and the 
        /// Lookout Tower's spheres
        /// </summary>
        /// <param name="incomingBoundingSphere">The sphere that everything 
        /// is being checked against</param>
        /// <returns>True if intersection occurs</returns>
        public static bool TowerCollisionCheck(BoundingSphere incomingBoundingSphere,
            int currentCheckpoint, bool missileCheckWithRestOfBuilding)
        {
            // Three branches decide which tower spheres count. When the flag is true, the
            // checkpoint is ignored and One to Fourteen and Seventeen to Thirty-Two are tested;
            // the two bottom spheres are left to MissileTowerBottomCollisionCheck. Otherwise,
            // checkpoint 13 and below tests all thirty-two spheres, and checkpoint 14 and above
            // drops Fourteen, Fifteen and Sixteen.
            if (missileCheckWithRestOfBuilding)
            {
                // The || chain stops at the first sphere that intersects, so the order of the
                // tests affects only speed, not the result. A sphere touching only Sixteen gives
                // false in this branch because Sixteen is not listed.
                if (incomingBoundingSphere.Intersects(lookoutTowerSphereOne) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereTwo) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereThree) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereFour) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereFive) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereSix) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereSeven) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereEight) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereNine) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereEleven) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwelve) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereFourteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereSeventeen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereEighteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereNineteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwenty) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyOne) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyTwo) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyThree) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyFour) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyFive) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentySix) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentySeven) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyEight) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyNine) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirty) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirtyOne) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirtyTwo))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Checkpoint 13 takes this branch and collides with the bottom spheres. Checkpoint
                // 14 goes to the else branch, where a sphere touching only Fourteen, Fifteen or
                // Sixteen passes through with false.
                if (currentCheckpoint <= 13)
                {
                    // The full list of thirty-two: the only branch in which Fifteen and Sixteen
                    // stop a non-missile sphere.
                    if (incomingBoundingSphere.Intersects(lookoutTowerSphereOne) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereTwo) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereThree) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereFour) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereFive) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereSix) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereSeven) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereEight) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereNine) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereEleven) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwelve) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereFourteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereFifteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereSixteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereSeventeen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereEighteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereNineteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwenty) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyOne) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyTwo) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyThree) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyFour) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyFive) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentySix) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentySeven) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyEight) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyNine) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirty) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirtyOne) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirtyTwo))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // The same list as the missile branch minus Fourteen, so the large sphere
                    // below the tower stops counting after checkpoint 13.
                    if (incomingBoundingSphere.Intersects(lookoutTowerSphereOne) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereTwo) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereThree) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereFour) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereFive) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereSix) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereSeven) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereEight) ||
                    incomingBoundingSphere.Intersects(lookoutTowerSphereNine) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereEleven) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwelve) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereSeventeen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereEighteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereNineteen) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwenty) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyOne) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyTwo) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyThree) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyFour) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyFive) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentySix) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentySeven) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyEight) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereTwentyNine) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirty) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirtyOne) ||
            incomingBoundingSphere.Intersects(lookoutTowerSphereThirtyTwo))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

        }

        /// <summary>
        /// Checks for collisions between sphere collision object and the Lookout Tower's 
        /// bottom spheres
        /// </summary>
        /// <param name="incomingBoundingSphere">The sphere that missiles are being 
        /// checked against</param>
        /// <returns>True if intersection occurs</returns>
        public static bool MissileTowerBottomCollisionCheck
            (BoundingSphere incomingBoundingSphere)
        {
            // Only the two bottom spheres are tested, and a hit has a side effect: the shared flag
            // is set before returning true. The flag is set again on every later hit, and a miss
            // never clears it. Any caller passing a sphere that touches a bottom sphere latches
            // it, whatever that sphere stands for.
            if (incomingBoundingSphere.Intersects(lookoutTowerSphereFifteen) ||
                incomingBoundingSphere.Intersects(lookoutTowerSphereSixteen))
            {
                lookoutTowerBottomDestroyed = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for collisions between the HUD ray and the Lookout Tower's 
        /// bottom spheres
        /// </summary>
        /// <param name="incomingRay">The ray that HUD is being 
        /// checked against</param>
        /// <returns>True if intersection occurs</returns>
        public static bool HUDTowerBottomCollisionCheck
    (Ray incomingRay)
        {
            // Ray.Intersects returns a nullable distance along the ray, null when the ray misses.
            // Only whether a value exists is used, so the distance and which leg was hit are
            // discarded. Neither lookoutTowerBottomDestroyed nor any checkpoint is consulted, so
            // the result does not change after the bottom has been destroyed.
            Nullable<Single> leftLeg = incomingRay.Intersects(lookoutTowerSphereFifteen);
            Nullable<Single> rightLeg = incomingRay.Intersects(lookoutTowerSphereSixteen);
            if (leftLeg != null || rightLeg != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for collisions between sphere collision objects and the 
        /// Sky City's spheres
        /// </summary>
        /// <param name="incomingBoundingSphere">The generic sphere that 
        /// everything is being checked against</param>
        /// <returns>True if intersection occurs</returns>
        public static bool SkyCityCollisionCheck(BoundingSphere incomingBoundingSphere)
        {
            // Returns true at the first city sphere or box that intersects, testing 158 spheres
            // and then the 16 boxes. The two catch spheres, Thirteen and HundredNine, are absent
            // because only SkyCityOutOfBoundsCheck uses them. Intersection is symmetric, so
            // calling Intersects on the scenery rather than on the incoming sphere gives the same
            // answer. No checkpoint applies, so every obstacle counts at all times.
            if (citySphereOne.Intersects(incomingBoundingSphere) ||
                citySphereTwo.Intersects(incomingBoundingSphere) ||
                citySphereThree.Intersects(incomingBoundingSphere) ||
                citySphereFour.Intersects(incomingBoundingSphere) ||
                citySphereFive.Intersects(incomingBoundingSphere) ||
                citySphereSix.Intersects(incomingBoundingSphere) ||
                citySphereSeven.Intersects(incomingBoundingSphere) ||
                citySphereEight.Intersects(incomingBoundingSphere) ||
                citySphereNine.Intersects(incomingBoundingSphere) ||
                citySphereTen.Intersects(incomingBoundingSphere) ||
                citySphereEleven.Intersects(incomingBoundingSphere) ||
                citySphereTwelve.Intersects(incomingBoundingSphere) ||
                citySphereFourteen.Intersects(incomingBoundingSphere) ||
                citySphereFifteen.Intersects(incomingBoundingSphere) ||
                citySphereSixteen.Intersects(incomingBoundingSphere) ||
                citySphereSeventeen.Intersects(incomingBoundingSphere) ||
                citySphereEighteen.Intersects(incomingBoundingSphere) ||
                citySphereNineteen.Intersects(incomingBoundingSphere) ||
                citySphereTwenty.Intersects(incomingBoundingSphere) ||
                citySphereTwentyOne.Intersects(incomingBoundingSphere) ||
                citySphereTwentyTwo.Intersects(incomingBoundingSphere) ||
                citySphereTwentyThree.Intersects(incomingBoundingSphere) ||
                citySphereTwentyFour.Intersects(incomingBoundingSphere) ||
                citySphereTwentyFive.Intersects(incomingBoundingSphere) ||
                citySphereTwentySix.Intersects(incomingBoundingSphere) ||
                citySphereTwentySeven.Intersects(incomingBoundingSphere) ||
                citySphereTwentyEight.Intersects(incomingBoundingSphere) ||
                citySphereTwentyNine.Intersects(incomingBoundingSphere) ||
                citySphereThirty.Intersects(incomingBoundingSphere) ||
                citySphereThirtyOne.Intersects(incomingBoundingSphere) ||
                citySphereThirtyTwo.Intersects(incomingBoundingSphere) ||
                citySphereThirtyThree.Intersects(incomingBoundingSphere) ||
                citySphereThirtyFour.Intersects(incomingBoundingSphere) ||
                citySphereThirtyFive.Intersects(incomingBoundingSphere) ||
                citySphereThirtySix.Intersects(incomingBoundingSphere) ||
                citySphereThirtySeven.Intersects(incomingBoundingSphere) ||
                citySphereThirtyEight.Intersects(incomingBoundingSphere) ||
                citySphereThirtyNine.Intersects(incomingBoundingSphere) ||
                citySphereFourty.Intersects(incomingBoundingSphere) ||
                citySphereFourtyOne.Intersects(incomingBoundingSphere) ||
                citySphereFourtyTwo.Intersects(incomingBoundingSphere) ||
                citySphereFourtyThree.Intersects(incomingBoundingSphere) ||
                citySphereFourtyFour.Intersects(incomingBoundingSphere) ||
                citySphereFourtyFive.Intersects(incomingBoundingSphere) ||
                citySphereFourtySix.Intersects(incomingBoundingSphere) ||
                citySphereFourtySeven.Intersects(incomingBoundingSphere) ||
                citySphereFourtyEight.Intersects(incomingBoundingSphere) ||
                citySphereFourtyNine.Intersects(incomingBoundingSphere) ||
                citySphereFifty.Intersects(incomingBoundingSphere) ||
                citySphereFiftyOne.Intersects(incomingBoundingSphere) ||
                citySphereFiftyTwo.Intersects(incomingBoundingSphere) ||
                citySphereFiftyThree.Intersects(incomingBoundingSphere) ||
                citySphereFiftyFour.Intersects(incomingBoundingSphere) ||
                citySphereFiftyFive.Intersects(incomingBoundingSphere) ||
                citySphereFiftySix.Intersects(incomingBoundingSphere) ||
                citySphereFiftySeven.Intersects(incomingBoundingSphere) ||
                citySphereFiftyEight.Intersects(incomingBoundingSphere) ||
                citySphereFiftyNine.Intersects(incomingBoundingSphere) ||
                citySphereSixty.Intersects(incomingBoundingSphere) ||
                citySphereSixtyOne.Intersects(incomingBoundingSphere) ||
                citySphereSixtyTwo.Intersects(incomingBoundingSphere) ||
                citySphereSixtyThree.Intersects(incomingBoundingSphere) ||
                citySphereSixtyFour.Intersects(incomingBoundingSphere) ||
                citySphereSixtyFive.Intersects(incomingBoundingSphere) ||
                citySphereSixtySix.Intersects(incomingBoundingSphere) ||
                citySphereSixtySeven.Intersects(incomingBoundingSphere) ||
                citySphereSixtyEight.Intersects(incomingBoundingSphere) ||
                citySphereSixtyNine.Intersects(incomingBoundingSphere) ||
                citySphereSeventy.Intersects(incomingBoundingSphere) ||
                citySphereSeventyOne.Intersects(incomingBoundingSphere) ||
                citySphereSeventyTwo.Intersects(incomingBoundingSphere) ||
                citySphereSeventyThree.Intersects(incomingBoundingSphere) ||
                citySphereSeventyFour.Intersects(incomingBoundingSphere) ||
                citySphereSeventyFive.Intersects(incomingBoundingSphere) ||
                citySphereSeventySix.Intersects(incomingBoundingSphere) ||
                citySphereSeventySeven.Intersects(incomingBoundingSphere) ||
                citySphereSeventyEight.Intersects(incomingBoundingSphere) ||
                citySphereSeventyNine.Intersects(incomingBoundingSphere) ||
                citySphereEighty.Intersects(incomingBoundingSphere) ||
                citySphereEightyOne.Intersects(incomingBoundingSphere) ||
                citySphereEightyTwo.Intersects(incomingBoundingSphere) ||
                citySphereEightyThree.Intersects(incomingBoundingSphere) ||
                citySphereEightyFour.Intersects(incomingBoundingSphere) ||
                citySphereEightyFive.Intersects(incomingBoundingSphere) ||
                citySphereEightySix.Intersects(incomingBoundingSphere) ||
                citySphereEightySeven.Intersects(incomingBoundingSphere) ||
                citySphereEightyEight.Intersects(incomingBoundingSphere) ||
                citySphereEightyNine.Intersects(incomingBoundingSphere) ||
                citySphereNinety.Intersects(incomingBoundingSphere) ||
                citySphereNinetyOne.Intersects(incomingBoundingSphere) ||
                citySphereNinetyTwo.Intersects(incomingBoundingSphere) ||
                citySphereNinetyThree.Intersects(incomingBoundingSphere) ||
                citySphereNinetyFour.Intersects(incomingBoundingSphere) ||
                citySphereNinetyFive.Intersects(incomingBoundingSphere) ||
                citySphereNinetySix.Intersects(incomingBoundingSphere) ||
                citySphereNinetySeven.Intersects(incomingBoundingSphere) ||
                citySphereNinetyEight.Intersects(incomingBoundingSphere) ||
                citySphereNinetyNine.Intersects(incomingBoundingSphere) ||
                citySphereHundred.Intersects(incomingBoundingSphere) ||
                citySphereHundredOne.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwo.Intersects(incomingBoundingSphere) ||
                citySphereHundredThree.Intersects(incomingBoundingSphere) ||
                citySphereHundredFour.Intersects(incomingBoundingSphere) ||
                citySphereHundredFive.Intersects(incomingBoundingSphere) ||
                citySphereHundredSix.Intersects(incomingBoundingSphere) ||
                citySphereHundredSeven.Intersects(incomingBoundingSphere) ||
                citySphereHundredEight.Intersects(incomingBoundingSphere) ||
                citySphereHundredTen.Intersects(incomingBoundingSphere) ||
                citySphereHundredEleven.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwelve.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirteen.Intersects(incomingBoundingSphere) ||
                citySphereHundredFourteen.Intersects(incomingBoundingSphere) ||
                citySphereHundredFifteen.Intersects(incomingBoundingSphere) ||
                citySphereHundredSixteen.Intersects(incomingBoundingSphere) ||
                citySphereHundredSeventeen.Intersects(incomingBoundingSphere) ||
                citySphereHundredEighteen.Intersects(incomingBoundingSphere) ||
                citySphereHundredNineteen.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwenty.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyOne.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyTwo.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyThree.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyFour.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyFive.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentySix.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentySeven.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyEight.Intersects(incomingBoundingSphere) ||
                citySphereHundredTwentyNine.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirty.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyOne.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyTwo.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyThree.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyFour.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyFive.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtySix.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtySeven.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyEight.Intersects(incomingBoundingSphere) ||
                citySphereHundredThirtyNine.Intersects(incomingBoundingSphere) ||
                citySphereHundredForty.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyOne.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyTwo.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyThree.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyFour.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyFive.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortySix.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortySeven.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyEight.Intersects(incomingBoundingSphere) ||
                citySphereHundredFortyNine.Intersects(incomingBoundingSphere) ||
                citySphereHundredFifty.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyOne.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyTwo.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyThree.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyFour.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyFive.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftySix.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftySeven.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyEight.Intersects(incomingBoundingSphere) ||
                citySphereHundredFiftyNine.Intersects(incomingBoundingSphere) ||
                citySphereHundredSixty.Intersects(incomingBoundingSphere) ||
                cityBoxOne.Intersects(incomingBoundingSphere) ||
                cityBoxTwo.Intersects(incomingBoundingSphere) ||
                cityBoxThree.Intersects(incomingBoundingSphere) ||
                cityBoxFour.Intersects(incomingBoundingSphere) ||
                cityBoxFive.Intersects(incomingBoundingSphere) ||
                cityBoxSix.Intersects(incomingBoundingSphere) ||
                cityBoxSeven.Intersects(incomingBoundingSphere) ||
                cityBoxEight.Intersects(incomingBoundingSphere) ||
                cityBoxNine.Intersects(incomingBoundingSphere) ||
                cityBoxTen.Intersects(incomingBoundingSphere) ||
                cityBoxEleven.Intersects(incomingBoundingSphere) ||
                cityBoxTwelve.Intersects(incomingBoundingSphere) ||
                cityBoxThirteen.Intersects(incomingBoundingSphere) ||
                cityBoxFourteen.Intersects(incomingBoundingSphere) ||
                cityBoxFifteen.Intersects(incomingBoundingSphere) ||
                cityBoxSixteen.Intersects(incomingBoundingSphere))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for collisions between sphere collision objects and the 
        /// Sky City's catch bounding sphere
        /// </summary>
        /// <param name="incomingBoundingSphere">The generic sphere that 
        /// everything is being checked against</param>
        /// <returns>True if intersection does not occur</returns>
        public static bool SkyCityOutOfBoundsCheck(BoundingSphere incomingBoundingSphere,
            int currentCheckpoint)
        {
            // The checkpoint decides which catch sphere applies: up to 32 it is Hundred Nine, from
            // 33 on it is Thirteen. For example, at checkpoint 32 a sphere at (-131000, 46000,
            // -23000) is out of bounds unless it also reaches Hundred Nine, while at checkpoint 33
            // the same sphere is in bounds.
            if (currentCheckpoint <= 32)
            {
                // Any overlap counts as in bounds, so a sphere only partly inside the catch sphere
                // still returns false. Out of bounds means no overlap at all.
                if (!incomingBoundingSphere.Intersects(citySphereHundredNine))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Later checkpoints use the larger catch sphere, 300100 times the mesh radius,
                // centred much lower at Y 46000.
                if (!incomingBoundingSphere.Intersects(citySphereThirteen))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #region *** Jammer Collisions ***

        /// <summary>
        /// Checks for collisions between event horizon catch bounding 
        /// spheres and the Jammers' spheres
        /// </summary>
        /// <param name="incomingBoundingSphere">The generic sphere that 
        /// everything is being checked against</param>
        /// <returns>True if intersection occurs</returns>
        public static bool JammerCollisionCheck(BoundingSphere incomingBoundingSphere, bool bullet,
            bool missile, bool suicide, int currentCheckpoint)
        {
            // Damage is applied only from checkpoint 34 on. Below that, the method still returns
            // collision results but leaves every health untouched. The three flags are handled one
            // after another rather than as alternatives, so a call with several flags set runs
            // every matching block.
            if (currentCheckpoint >= 34)
            {
                // Jammer destructions
                if (bullet)
                {
                    // For a bullet, the else-if chain damages at most one jammer per call: the
                    // first in order one to four that both intersects and is still above zero,
                    // which is lowered by one. With health 3 on jammer one and the sphere touching
                    // jammers one and two, only jammer one drops, to 2. Skipping dead jammers lets
                    // a sphere overlapping both a dead and a live jammer still hit the live one.
                    if (jammerSphereOne.Intersects(incomingBoundingSphere) && jammerOneHealth > 0)
                    {
                        jammerOneHealth--;
                    }
                    else if (jammerSphereTwo.Intersects(incomingBoundingSphere) && jammerTwoHealth > 0)
                    {
                        jammerTwoHealth--;
                    }
                    else if (jammerSphereThree.Intersects(incomingBoundingSphere) && jammerThreeHealth > 0)
                    {
                        jammerThreeHealth--;
                    }
                    else if (jammerSphereFour.Intersects(incomingBoundingSphere) && jammerFourHealth > 0)
                    {
                        jammerFourHealth--;
                    }
                }
                // A missile sets the first live intersecting jammer straight to zero. This chain
                // reads health after the bullet block has run. With both flags set and jammer one
                // at 1, the bullet takes it to 0, and the missile then falls through to the next
                // live jammer the sphere touches, if there is one.
                if (missile)
                {
                    if (jammerSphereOne.Intersects(incomingBoundingSphere) && jammerOneHealth > 0)
                    {
                        jammerOneHealth = 0;
                    }
                    else if (jammerSphereTwo.Intersects(incomingBoundingSphere) && jammerTwoHealth > 0)
                    {
                        jammerTwoHealth = 0;
                    }
                    else if (jammerSphereThree.Intersects(incomingBoundingSphere) && jammerThreeHealth > 0)
                    {
                        jammerThreeHealth = 0;
                    }
                    else if (jammerSphereFour.Intersects(incomingBoundingSphere) && jammerFourHealth > 0)
                    {
                        jammerFourHealth = 0;
                    }
                }
                // A suicide hit follows the same rule as a missile. It also destroys at most one
                // jammer per call, the first live one in order one to four.
                if (suicide)
                {
                    if (jammerSphereOne.Intersects(incomingBoundingSphere) && jammerOneHealth > 0)
                    {
                        jammerOneHealth = 0;
                    }
                    else if (jammerSphereTwo.Intersects(incomingBoundingSphere) && jammerTwoHealth > 0)
                    {
                        jammerTwoHealth = 0;
                    }
                    else if (jammerSphereThree.Intersects(incomingBoundingSphere) && jammerThreeHealth > 0)
                    {
                        jammerThreeHealth = 0;
                    }
                    else if (jammerSphereFour.Intersects(incomingBoundingSphere) && jammerFourHealth > 0)
                    {
                        jammerFourHealth = 0;
                    }
                }
            }
            // The result is decided after damage, so a hit that just took a jammer to zero no
            // longer counts through that jammer. True means the sphere touches a jammer still
            // alive, or all four healths are exactly zero; the second case makes every call return
            // true once the jammers are gone, at any checkpoint and for any sphere. Example:
            // healths 1, 0, 0, 0 and a bullet at checkpoint 34 touching jammer one. Health drops
            // to 0, the first four tests fail, the last passes, and the method returns true.
            if ((jammerSphereOne.Intersects(incomingBoundingSphere) && jammerOneHealth > 0) ||
                (jammerSphereTwo.Intersects(incomingBoundingSphere) && jammerTwoHealth > 0) ||
                (jammerSphereThree.Intersects(incomingBoundingSphere) && jammerThreeHealth > 0) ||
                (jammerSphereFour.Intersects(incomingBoundingSphere) && jammerFourHealth > 0) ||
                (jammerOneHealth == 0 && jammerTwoHealth == 0 && jammerThreeHealth == 0 && jammerFourHealth == 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for collisions between Exo-Skeleton rays and the 
        /// Jammers' spheres
        /// </summary>
        /// <param name="incomingRay">The ray that everthing is 
        /// being checked against</param>
        /// <returns>True if intersection occurs</returns>
        public static bool JammerRayCollisionCheck(Ray incomingRay)
        {
            // All four ray intersections are computed up front, but only whether each has a value
            // is used. The distances are ignored, so the nearest jammer along the ray is not
            // preferred.
            Nullable<Single> jammerOne;
            Nullable<Single> jammerTwo;
            Nullable<Single> jammerThree;
            Nullable<Single> jammerFour;
            jammerOne = incomingRay.Intersects(jammerSphereOne);
            jammerTwo = incomingRay.Intersects(jammerSphereTwo);
            jammerThree = incomingRay.Intersects(jammerSphereThree);
            jammerFour = incomingRay.Intersects(jammerSphereFour);

            // Jammers are tested in fixed order one to four, and the first live hit wins. A ray
            // through jammers three and one, both alive, targets jammer one even when jammer three
            // is closer. A dead jammer in the ray's path is skipped, so a live one behind it can
            // still be targeted. Health is read here but never changed.
            if (jammerOne.HasValue && jammerOneHealth > 0)
            {
                targetedJammerPosition = jammerOneWorld.Translation;
                return true;
            }
            if (jammerTwo.HasValue && jammerTwoHealth > 0)
            {
                targetedJammerPosition = jammerTwoWorld.Translation;
                return true;
            }
            if (jammerThree.HasValue && jammerThreeHealth > 0)
            {
                targetedJammerPosition = jammerThreeWorld.Translation;
                return true;
            }
            if (jammerFour.HasValue && jammerFourHealth > 0)
            {
                targetedJammerPosition = jammerFourWorld.Translation;
                return true;
            }
            // No live jammer lies on the ray, so the method returns false and leaves
            // targetedJammerPosition at whatever the last true result wrote.
            return false;
        }
        #endregion

        #endregion
    }
}
