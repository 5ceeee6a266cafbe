using System;
using System.Reflection;
using Honor_in_Vengeance_II;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace SpaceShooter.Tests
{
    /// <summary>
    /// The hit and collision rules with the models the game loads: collisions and aiming scale
    /// each model's mesh radius, so these fail when the placeholders' sizes leave a target that
    /// cannot be hit or scenery that holds the player.
    /// </summary>
    public class CollisionRuleTests
    {
        static readonly GameTime Update = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        // Ship.bulletOffset of the Ghoul, from a ship at rest at the level start facing -Z.
        static readonly Vector3 ShipStart = new Vector3(0, 350, 0);
        static readonly Vector3 Muzzle = ShipStart + new Vector3(0, 600, -600);

        /// <summary>
        /// Fires a player bolt as Game1 does and steps it, as UpdateBullets does, until the hit
        /// test passes or the bolt dies.
        /// </summary>
        static bool BoltHits(Laserbolt bolts, Vector3 start, Vector3 direction, Func<BoundingSphere, bool> hit)
        {
            bolts.setup_and_fire(start, direction, Color.White, 3000.0f, true, false, false);
            Laserbolt.bolt_manager bolt = bolts.bolt[bolts.whichbolt];
            while (bolt.alive)
            {
                bolt.update(Vector3.Zero);
                if (hit(new BoundingSphere(bolt.world_matrix.Translation, 0.05f)))
                {
                    return true;
                }
            }
            return false;
        }

        static BoundingSphere Private(Type type, object owner, string field)
        {
            return (BoundingSphere)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void AimedBoltsHitFightersAndTheCapitalShipsHulls()
        {
            using (GameDriver game = new GameDriver())
            {
                Laserbolt bolts = game.Get<Laserbolt>("Laserbolts");
                Model cobra = game.Get<Model>("cobra");
                Model morena = game.Get<Model>("morena");
                Model sheyKe = game.Get<Model>("sheyKe");

                // Under the crosshair a bolt flies from the muzzle parallel to the line between
                // the two ships' centres.
                Enemy enemy = new Enemy { name = "cobra", position = new Vector3(0, 350, -9000), direction = Vector3.Backward };
                enemy.Reset();
                enemy.Update(Update, 0, cobra, cobra, cobra);
                Assert.True(BoltHits(bolts, Muzzle, enemy.position - ShipStart, sphere => enemy.largeBoundingSphere.Intersects(sphere)));

                // The transports and Ursa are aimed at by the ship's heading: a bolt from a ship
                // heading at a part of the hull from 20000 away.
                CapitalShip transport = new CapitalShip();
                transport.Spawn(new Random(1), true, false, 1, 2);
                transport.Update(Update, 0, morena, sheyKe);
                Vector3 hull = Private(typeof(CapitalShip), transport, "boundingSphereTwo").Center;
                Assert.True(BoltHits(bolts, hull + new Vector3(0, 600, 20000), Vector3.Forward, transport.MorenaCollisionCheck));

                // Turning, the spheres stay where the hull's offsets put them.
                transport.toTurnTimer = 0;
                transport.Update(Update, 0, morena, sheyKe);
                Assert.Equal(Vector3.Transform(new Vector3(-28400, 7900, -800), transport.World), Private(typeof(CapitalShip), transport, "boundingSphereTwo").Center);

                CapitalShip ursa = new CapitalShip();
                ursa.Spawn(new Random(1), false, true, 3, 2);
                ursa.Update(Update, 0, morena, sheyKe);
                hull = Private(typeof(CapitalShip), ursa, "boundingSphereThree").Center;
                Assert.True(BoltHits(bolts, hull + new Vector3(0, 600, 20000), Vector3.Forward, ursa.SheyKeCollisionCheck));
            }
        }

        [Fact]
        public void TheTowerBottomFallsToALowMissileAndThenNoLongerBlocks()
        {
            using (GameDriver game = new GameDriver())
            {
                LevelScenery.UpdateLookOutTowerBoundingSpheres(game.Get<Model>("lookoutTowerMain"));
                float missileRadius = game.Get<Model>("missile").Meshes[0].BoundingSphere.Radius * 5.0f;
                BoundingSphere leg = Private(typeof(LevelScenery), null, "lookoutTowerSphereFifteen");

                // Flown in at 1000 units an update (UpdateMissiles) under the crosshair's ray.
                Vector3 approach = new Vector3(leg.Center.X - 100000, 1000, leg.Center.Z);
                Assert.True(LevelScenery.HUDTowerBottomCollisionCheck(new Ray(approach, Vector3.Right)));
                BoundingSphere missile = new BoundingSphere(approach, missileRadius);
                while (!LevelScenery.MissileTowerBottomCollisionCheck(missile))
                {
                    Assert.False(LevelScenery.TowerCollisionCheck(missile, 13, true));
                    missile.Center.X += 1000;
                }
                Assert.True(LevelScenery.lookoutTowerBottomDestroyed);

                BoundingSphere ship = new BoundingSphere(leg.Center, game.Get<Model>("ghoul").Meshes[0].BoundingSphere.Radius * 35.0f);
                Assert.True(LevelScenery.TowerCollisionCheck(ship, 13, false));
                Assert.False(LevelScenery.TowerCollisionCheck(ship, 14, false));
            }
        }

        [Fact]
        public void SkyCityLeavesTheStartFreeAndTheJammersTakeBoltsMissilesAndTheFinalRam()
        {
            using (GameDriver game = new GameDriver())
            {
                LevelScenery.UpdateSkyCityBoundingSpheres(game.Get<Model>("skyCity"));
                LevelScenery.UpdateJammerSpheres(game.Get<Model>("jammer"));
                StoryManager.ResetVOData();
                Laserbolt bolts = game.Get<Laserbolt>("Laserbolts");
                float shipRadius = game.Get<Model>("ghoul").Meshes[0].BoundingSphere.Radius * 35.0f;

                // The level three start (Game1), facing +X: neither inside a building nor out of
                // bounds, before or after Ursa.
                Vector3 start = new Vector3(-396767, 580577, -417973);
                BoundingSphere ship = new BoundingSphere(start + Vector3.Up * 375, shipRadius);
                Assert.False(LevelScenery.SkyCityCollisionCheck(ship));
                Assert.False(LevelScenery.SkyCityOutOfBoundsCheck(ship, 32));
                Assert.False(LevelScenery.SkyCityOutOfBoundsCheck(ship, 33));

                // Each jammer stands clear of the buildings, so bolts, missiles and the ship reach it.
                Matrix[] jammers = { LevelScenery.jammerOneWorld, LevelScenery.jammerTwoWorld, LevelScenery.jammerThreeWorld, LevelScenery.jammerFourWorld };
                foreach (Matrix jammer in jammers)
                {
                    Assert.False(LevelScenery.SkyCityCollisionCheck(new BoundingSphere(jammer.Translation + Vector3.Up * 375, shipRadius)));
                }

                // Under the crosshair Game1 aims at the targeted jammer's centre from the ship's,
                // and the bolt leaves the muzzle: one point off a jammer for each bolt from
                // checkpoint 34, none before.
                Vector3 near = jammers[0].Translation - Vector3.UnitX * 20000;
                Vector3 muzzle = near + new Vector3(600, 600, 0);
                Assert.True(LevelScenery.JammerRayCollisionCheck(new Ray(near, Vector3.UnitX)));
                Assert.True(BoltHits(bolts, muzzle, LevelScenery.targetedJammerPosition - near, sphere => LevelScenery.JammerCollisionCheck(sphere, true, false, false, 33)));
                Assert.Equal(5, LevelScenery.jammerOneHealth);
                Assert.True(BoltHits(bolts, muzzle, LevelScenery.targetedJammerPosition - near, sphere => LevelScenery.JammerCollisionCheck(sphere, true, false, false, 34)));
                Assert.Equal(4, LevelScenery.jammerOneHealth);

                // A missile takes a whole jammer, and a dead one can no longer be targeted.
                LevelScenery.JammerCollisionCheck(new BoundingSphere(jammers[1].Translation, 50), false, true, false, 34);
                Assert.Equal(0, LevelScenery.jammerTwoHealth);
                Assert.False(LevelScenery.JammerRayCollisionCheck(new Ray(jammers[1].Translation - Vector3.UnitX * 20000, Vector3.UnitX)));

                // At 35 the guns are offline and the ship itself takes the last jammer.
                LevelScenery.jammerOneHealth = 0;
                LevelScenery.jammerThreeHealth = 0;
                Assert.True(LevelScenery.JammerCollisionCheck(new BoundingSphere(jammers[3].Translation + Vector3.Up * 375, shipRadius), false, false, true, 35));
                Assert.Equal(0, LevelScenery.jammerFourHealth);
            }
        }

        [Fact]
        public void RammedEnemiesBreakAwayAndWingmenWithoutHealthDropOut()
        {
            using (GameDriver game = new GameDriver())
            {
                Random random = new Random(1);
                Enemy enemy = new Enemy();
                enemy.Spawn(random, ShipStart, 1, 0);
                Assert.InRange(enemy.position.Z, -80000, -60000);
                Assert.InRange(enemy.health, 3, 4);

                // A ram sets the escape boost: half a thrust unit an update until past 4, then
                // back to cruise.
                enemy.thrust = 0.9f;
                enemy.accelerateEscape = 1;
                for (int update = 0; update < 6; update++)
                {
                    enemy.UpdateMovement(random);
                }
                Assert.Equal(3.9f, enemy.thrust, 3);
                enemy.UpdateMovement(random);
                Assert.Equal(0.9f, enemy.thrust);
                Assert.Equal(0, enemy.accelerateEscape);

                // A spawn faces forward (toward the player), right or left, and its turns start
                // from that heading.
                for (int spawn = 0; spawn < 20; spawn++)
                {
                    enemy.Spawn(random, ShipStart, 1, 0);
                    Assert.Equal(enemy.direction == Vector3.Right ? "right" : enemy.direction == Vector3.Left ? "left" : "forward", enemy.currentDirection);
                }

                Ally ally = new Ally();
                ally.Spawn(random, ShipStart, 0, Vector3.Forward);
                ally.health = 0;
                ally.Update(Update, ShipStart, Vector3.Forward, Matrix.Identity, 10, Matrix.Identity, PlayerIndex.One, game.Get<Model>("ghoul"));
                Assert.False(ally.isActive);
            }
        }
    }
}
