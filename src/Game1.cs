/*
 * Runs the whole game as one XNA Game subclass, and a string field, gameMode, decides which block
 * of Update runs and which screens Draw paints. Update reads the active pad and the keyboard once
 * per frame, and each mode block then acts on them. During play it moves the player ship, a fixed
 * pool of enemies, two allies and four capital ships, a shared pool of laser bolts and a list of
 * missiles, and it resolves hits and collisions inline. Draw renders the 3D scene through the
 * bloom component and layers the HUD and menus on top. Transition flags animate mode changes,
 * either as a shader wipe between two render targets or as a fading overlay. StoryManager
 * checkpoint numbers select the level, what is spawned and the scripted rules, and snapshots kept
 * in visuals let a retry restore the last checkpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ChaseCameraSample;
using EasyStorage;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Keeps all game state in fields shared by Update and Draw. Update runs its mode blocks as
    /// separate if statements rather than an else chain, so when one block changes gameMode, a
    /// later block for the new mode can act in the same frame. The order of those blocks therefore
    /// matters when adding or moving a mode.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {

        #region Fields

        /// <summary>
        /// Sets the length of enemyList. SpawnEnemies fills all 150 slots and counts
        /// numOfAliveEnemies up to this value. UpdateCapitalShips also reuses it as a 150-update
        /// rumble length when the level-three capital ship is destroyed.
        /// </summary>
        public const int startingEnemies = 150;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Texture2D logo;
        Texture2D startGame;
        Texture2D loadGame;
        Texture2D awards;
        Texture2D exit;
        Texture2D crosshair;
        Texture2D crosshairDetected;
        Texture2D radar;
        Texture2D rapidFireHUD;
        Texture2D missilesHUD;
        Texture2D invincibilityHUD;
        Texture2D powerupBar;
        Texture2D powerupSelect;
        Texture2D pauseMenu;
        Texture2D selectArrow;
        Texture2D messageBoxWindow;
        Texture2D powerUpContainer;
        Texture2D radarBlip;
        Texture2D radarScope;
        Texture2D ghoulWireframe;
        Texture2D levelSelectScreen;
        Texture2D safeArea;
        Texture2D lssDifficulty;
        Texture2D lssLevelSelect;
        Texture2D lssShipSelect;
        Texture2D lssLevelOne;
        Texture2D lssLevelTwo;
        Texture2D lssLevelThree;
        Texture2D lssCheckpoint;
        Texture2D lssNormal;
        Texture2D lssHardcore;
        Texture2D missileCrosshair;
        Texture2D pauseMenuResume;
        Texture2D pauseMenuSave;
        Texture2D pauseMenuExit;
        Texture2D deathScreen;
        Texture2D awardsMenu;
        Texture2D awardsMenuSelect;
        Texture2D awardsMenuUnlocked;
        Texture2D awardsMenuLocked;
        Texture2D loadSaveScreen;
        Texture2D transitionControlTextureDiag;
        Texture2D transitionControlTextureDissolve;
        Texture2D fadeTexture;
        Texture2D pressStart;
        Texture2D introLayerOne;
        Texture2D introLayerTwo;
        Texture2D introLayerThree;
        Texture2D introLayerFour;
        Texture2D introLayerFive;
        Texture2D introBlackoutBox;
        Texture2D introLogoOne;
        Texture2D introLogoTwo;
        Texture2D introLineTexture;
        Texture2D missionAccomplished;
        Texture2D mainMenuShips;

        /// <summary>
        /// The ghoul model is also drawn for both allies. Its first mesh radius, times 37, sizes
        /// every ally collision sphere in this class, so replacing this asset changes ally hit
        /// sizes too.
        /// </summary>
        Model ghoul;
        Model spaceSkybox;
        Model earthSkybox;
        Model cobra;
        Model missile;
        Model laser;
        Model numa;
        Model jarter;
        Model lookoutTowerMain;
        Model lookoutTowerBottom;
        Model morena;
        Model skyCity;
        Model sheyKe;
        Model jammer;
        Model xarian;
        Model glider;

        SpriteFont spriteFont;
        SpriteFont spriteFontLarge;
        SpriteFont introSpriteFont;

        /// <summary>
        /// Created the first time a controller is chosen on the main menu. Ship selection, gameplay
        /// and the transitions read its View, Projection and velocity, so it must exist before any
        /// of those modes run.
        /// </summary>
        ChaseCamera camera;

        /// <summary>
        /// Besides drawing, visuals holds menu selections, power-up state, the values read from a
        /// save file and the temp snapshot used for checkpoint retries. Much of the game state that
        /// Update reads and writes lives there rather than in this class.
        /// </summary>
        Visuals visuals = new Visuals();
        MessageBox messageBox = new MessageBox();

        Ship ship = new Ship();
        /// <summary>
        /// The current and previous input states are swapped at the top of each Update. Press
        /// handling in this class mostly relies on latch fields such as aButtonPressed and
        /// startButtonPressed instead of comparing the two states.
        /// </summary>
        KeyboardState currentKeyboardState = new KeyboardState();
        KeyboardState lastKeyboardState = new KeyboardState();
        GamePadState lastGamePadState = new GamePadState();
        GamePadState currentGamePadState = new GamePadState();
        /// <summary>
        /// Set to the first pad, in index order 0 to 3, found holding Start on the main menu. All
        /// later pad reads, rumble, presence updates and signed-in gamer lookups use it.
        /// </summary>
        PlayerIndex activeController;

        /// <summary>
        /// A fixed pool of enemy slots. isActive marks the live ones. Slots are never removed;
        /// SpawnEnemies reuses them, and kill paths only clear isActive and lower
        /// numOfAliveEnemies.
        /// </summary>
        Enemy[] enemyList = new Enemy[startingEnemies];
        /// <summary>
        /// Scratch list that DrawAIShips clears and refills for one enemy model at a time,
        /// collecting the world matrices it passes to the instanced draw.
        /// </summary>
        List<Matrix> enemyWorldList = new List<Matrix>();

        /// <summary>
        /// Two wingmate slots. Save and snapshot code tells them apart by pilotNumber 1 and 2,
        /// while the death sounds are chosen by array index 0 and 1.
        /// </summary>
        Ally[] allyList = new Ally[2];

        /// <summary>
        /// Four capital-ship slots. SpawnCapitalShips fills indices 0 to 2 only in level two and
        /// fills index 3 on every call. DrawModel reads index 3's ursaFade as the alpha for the
        /// sheyKe model, so that slot's position in the array matters.
        /// </summary>
        CapitalShip[] capitalList = new CapitalShip[4];

        BasicEffect quadEffect;

        /// <summary>
        /// A value type. Reading missileList[i] returns a copy, so code that changes a missile
        /// copies it out, edits the copy and writes it back with missileList[i] = missile. Without
        /// that write-back, the change is lost.
        /// </summary>
        public struct Missile
        {
            public Vector3 position;
            public Vector3 desiredDirection;
            /// <summary>
            /// Index of the enemy to home on. UpdateMissiles treats 0, the default, as no target,
            /// so such a missile keeps its launch direction.
            /// </summary>
            public int enemyToFollow;
            /// <summary>
            /// Life budget. It starts at 11000 and UpdateMissiles subtracts 100 per update, which
            /// gives 110 updates. Collision code sets it to 0, so the missile bursts on its next
            /// UpdateMissiles call.
            /// </summary>
            public int timer;
        }

        List<Missile> missileList = new List<Missile>();

        /// <summary>
        /// Live explosion emitters. UpdateProjectiles advances them each game frame and drops each
        /// one whose Update returns false.
        /// </summary>
        List<Projectile> projectiles = new List<Projectile>();
        /// <summary>
        /// One shared pool of 70 bolt slots used by the player, the allies and the enemies. The
        /// owner flags playersBolt, enemysBolt and allysBolt decide which targets UpdateBullets
        /// tests a bolt against. The loops here hard-code 70 as the pool size.
        /// </summary>
        Laserbolt Laserbolts = new Laserbolt();
        Effect laserShader;
        Random random = new Random();
        /// <summary>
        /// A single countdown shared by all three explosion sizes. Callers zero it just before each
        /// UpdateExplosions-style call, so the emitter spawns at once, and the call leaves it one
        /// second ahead minus the frame time. For example, 0 minus 1/60 s is about −0.017 s, so one
        /// emitter spawns and the countdown becomes about 0.983 s.
        /// </summary>
        TimeSpan timeToNextProjectile = TimeSpan.Zero;

        /// <summary>
        /// The current screen, stored as a string. The code sets mainMenu, loadGame, awards,
        /// shipSelection, introScene, gameMode, pauseMenu, saveGame, missionAccomplished and
        /// transition. Every test is an exact string comparison, so a misspelt value matches no
        /// Update block and no Draw block.
        /// </summary>
        string gameMode = "mainMenu";

        Color scopeColor = new Color(255, 160, 255, 90);
        /// <summary>
        /// Tint of the full-screen fade overlay. Its alpha drives the fade: it rises from 0 to 255
        /// in steps of 5 and then falls back, which takes 51 updates each way.
        /// </summary>
        Color transitionFader = new Color(255, 255, 255, 0);

        /// <summary>
        /// Stays 1 until the chase camera is built, which happens the first time a controller is
        /// active on the main menu. It is then cleared so the camera is built only once.
        /// </summary>
        int setupCameraMainMenu = 1;

        /// <summary>
        /// Latch for the confirm and fire button, shared by several modes. A mode sets it on an A,
        /// Enter or Space press and clears it after acting or once the button is up. This keeps a
        /// single press from being read again by the next screen.
        /// </summary>
        int aButtonPressed = 0;
        /// <summary>
        /// Holds 1 to 3 during play. The selection screen can hand back 4, meaning continue from
        /// the loaded save, and Update turns that back into 1, 2 or 3 using the checkpoint.
        /// </summary>
        int level = 1;
        /// <summary>
        /// Holds 1 or 2. It picks the starting health through healthFillUp, and it sets the health
        /// at which the alarm sounds: 3 on difficulty 1 and 2 on difficulty 2.
        /// </summary>
        int difficulty = 1;
        /// <summary>
        /// Lowered by each enemy kill path in this class. When it reaches 0 in levels one and two,
        /// the whole enemy pool respawns during gameplay.
        /// </summary>
        int numOfAliveEnemies;
        /// <summary>
        /// Career kill total, carried across levels and into saves. It rises for enemies the player
        /// destroys with bolts, missiles or ramming, and for destroyed capital ships. It does not
        /// rise for kills by allies or scenery.
        /// </summary>
        int enemiesDestroyed = 0;
        /// <summary>
        /// Latch for the formation order. It is set while D-pad up or the A key is held and cleared
        /// once both are up, so one press issues one order.
        /// </summary>
        int allyChangeFormation = 0;
        /// <summary>
        /// Enemy slot that a missile fired now will follow. It is set when fire is pressed with the
        /// crosshair on an enemy while missiles are active, and it keeps its last value between
        /// frames. Jammer targeting sets it to 0, which means no homing.
        /// </summary>
        int enemyToAssignMissle;
        /// <summary>
        /// Latch for Start and P. It lets one press either pause or resume, and it is cleared only
        /// when both are released.
        /// </summary>
        int startButtonPressed = 0;
        /// <summary>
        /// Equals 1 while the overlay alpha rises and 2 while it falls. Each fade transition does
        /// its mode switch and setup at the turn between the two phases.
        /// </summary>
        int transitionFaderPhase = 1;
        /// <summary>
        /// Latch set on entering a mode so that a confirm button still held from the previous
        /// screen is ignored. Each mode clears it once that button is released, or, on the pause
        /// menu, once the navigation inputs are neutral.
        /// </summary>
        int modeSwitchCooldown = 0;
        /// <summary>
        /// Set when play is left for the main menu. While it is 1, each main-menu frame calls
        /// ResetGame(true) and resets the ship and camera.
        /// </summary>
        int exitedGame = 0;
        /// <summary>
        /// Step of a render-target transition. 0 means nothing captured yet, 1 means the old screen
        /// is being drawn into target one, 2 means the new screen is being drawn into target two,
        /// and 3 means both are captured and being blended. The end of every transition resets it
        /// to 0.
        /// </summary>
        int numOfTransitionRenderTargetsSet = 0;
        int activeControllerSet = 0;
        /// <summary>
        /// Highest level the player may choose. It is raised when a mission is completed and
        /// replaced by the value in a loaded save.
        /// </summary>
        int levelsUnlocked = 1;
        /// <summary>
        /// Number of updates of full rumble left. At the library's default of 60 updates per
        /// second, the usual value of 25 lasts about 0.42 s.
        /// </summary>
        int vibrationTimer = 0;
        /// <summary>
        /// Starting health for the current run, set from difficulty and ship when a game starts.
        /// Checkpoint saves, retries and level changes refill ship.health from it.
        /// </summary>
        int healthFillUp = 0;
        int playMainMenuMusic = 1;
        /// <summary>
        /// Counts player bolt shots only; missiles are not counted. It is saved with the level,
        /// restored on retry and reset when the next level fades in.
        /// </summary>
        int shotsFired = 0;
        /// <summary>
        /// Kills credited this level. It is passed to StoryManager.ManageCampaign every gameplay
        /// frame, and it is cleared by ResetGame.
        /// </summary>
        int enemiesDestroyedThisLevel = 0;
        /// <summary>
        /// Set to 1 while the player is alive. After death it clears only once A is released, so a
        /// fire button held at the moment of death does not trigger an instant retry.
        /// </summary>
        int gameDeathCoolDown = 0;
        /// <summary>
        /// Equals 1 while a save-device prompt started by ConfigureSaveDevice is pending, which
        /// stops the main menu from starting another. The DeviceSelected handler sets it back to 0.
        /// </summary>
        int storageConfigured = 0;

        float scopeRotation = 0.0f;
        /// <summary>
        /// Progress of the wipe or dissolve, fed to the transition shader. It falls by 0.03 per
        /// update from 1.0, so a wipe lasts 34 updates: after 33 steps the value is 0.01, still
        /// above 0.
        /// </summary>
        float currentTransitionPosition = 1.0f;
        /// <summary>
        /// Yaw angle of the preview ship on the selection screen. It advances 0.01 rad per update
        /// while that part of the screen is selected.
        /// </summary>
        float shipSelectionRotation = 0.0f;

        /// <summary>
        /// Unit vector from the ship to the target under the crosshair. Bolts use it, and so does
        /// the launch direction of a missile, whenever a lock is held.
        /// </summary>
        Vector3 bulletFireDirection;
        bool activeExplosion = false;
        /// <summary>
        /// Fighter or jammer lock flag, recomputed every gameplay frame. It chooses both the
        /// crosshair image and whether shots aim at the target or straight ahead.
        /// </summary>
        bool enemyInFireingRange = false;
        /// <summary>
        /// One flag per transition. The first four animate a shader wipe between two render
        /// targets, and the rest fade through the overlay. UpdateTransitions handles them in a
        /// fixed else-if order, so if two were set, only the first in that order would advance.
        /// </summary>
        bool transitionMenuToLevel = false;
        bool transitionLevelToMenu = false;
        bool transitionLevelToGame = false;
        bool transitionGameToMenu = false;
        bool transitionMenuToAwards = false;
        bool transitionAwardsToMenu = false;
        bool transitionPauseToMenu = false;
        bool transitionLevelToIntro = false;
        bool transitionIntroToGame = false;
        bool transitionGameToMission = false;
        bool transitionMissionToGame = false;
        bool transitionMissionToMenu = false;
        bool transitionGameReset = false;

        /// <summary>
        /// Ship name copied from a loaded save file once visuals reports the load finished.
        /// </summary>
        string checkpointShip;

        /// <summary>
        /// Crosshair alert for the scripted targets: the tower base, a morena or a sheyke. It is
        /// separate from enemyInFireingRange, which covers fighters and jammers.
        /// </summary>
        bool turnHUDRed = false;
        /// <summary>
        /// Set when the final mission ends. The save screen is then drawn over the
        /// mission-accomplished screen, and leaving the save screen fades to the main menu instead
        /// of returning to the pause menu.
        /// </summary>
        bool gameBeatenSave = false;
        /// <summary>
        /// When false, the camera is snapped with Reset every gameplay frame instead of being
        /// spring-updated.
        /// </summary>
        bool cameraSpringEnabled = true;
        /// <summary>
        /// Full-screen capture targets for the wipe transitions: the old screen goes into One and
        /// the new screen into Two.
        /// </summary>
        RenderTarget2D transitionRenderTargetOne;
        RenderTarget2D transitionRenderTargetTwo;
        Effect transitionEffect;
        /// <summary>
        /// Set to 1 to count drawn frames and show an fps readout on the HUD.
        /// </summary>
        int debugMode = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;
        int frameRate = 0;
        int frameCounter = 0;

        /// <summary>
        /// Total-game-time stamps, in milliseconds, of the last shot. They are compared against
        /// fixed gaps: 120 ms for player bolts, 350 ms for missiles, and 100 ms shared by all
        /// capital-ship cannons.
        /// </summary>
        double lastBulletTime = 0;
        double lastEnemyBulletTime = 0;
        double lastMissileTime = 0;

        /// <summary>
        /// Instance buffer created lazily by DrawModelHardwareInstancing. It only ever grows, and
        /// it is shared by every enemy model drawn with instancing.
        /// </summary>
        DynamicVertexBuffer instanceVertexBuffer;
        /// <summary>
        /// Describes one instance as a world matrix stored as four Vector4 rows at byte offsets 0,
        /// 16, 32 and 48, 64 bytes in all. The instancing shader receives these as BlendWeight0 to
        /// BlendWeight3.
        /// </summary>
        static VertexDeclaration instanceVertexDeclaration = new VertexDeclaration
        (
            new VertexElement(0, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 0),
            new VertexElement(16, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 1),
            new VertexElement(32, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 2),
            new VertexElement(48, VertexElementFormat.Vector4, VertexElementUsage.BlendWeight, 3)
        );

        /// <summary>
        /// Picking ray through the crosshair point, rebuilt every gameplay frame and tested against
        /// enemies and scripted targets.
        /// </summary>
        Ray hudRay;

        /// <summary>
        /// Particle systems registered as game components. base.Update and base.Draw drive them,
        /// and pausing switches most of them off through Enabled.
        /// </summary>
        ParticleSystem explosionParticles;
        ParticleSystem bigExplosionParticles;
        ParticleSystem bigExplosionSmokeParticles;
        ParticleSystem biggestExplosionParticles;
        ParticleSystem biggestExplosionSmokeParticles;
        ParticleSystem explosionSmokeParticles;
        ParticleSystem smokePlumeParticles;
        ParticleSystem projectileTrailParticles;

        /// <summary>
        /// Bloom post-processing component. Its DrawOrder of 500 makes it draw after every particle
        /// system, so it processes everything painted since bloom.BeginDraw.
        /// </summary>
        BloomComponent bloom;

        /// <summary>
        /// Back-buffer settings, read once so the transition render targets can match the screen
        /// size.
        /// </summary>
        PresentationParameters pp;

        /// <summary>
        /// Signed-in profile for the active controller, refreshed every Update once a controller is
        /// chosen. A null value means no profile; presence updates, loading and saving all check
        /// for that.
        /// </summary>
        SignedInGamer gamer;

        #endregion

        #region Initialization

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Registering GamerServicesComponent here makes Gamer.SignedInGamers and the Guide
            // calls in Update usable from the first frame.
            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        /// <summary>
        /// Applies the 1280×720 back buffer first, so the PresentationParameters read afterwards
        /// report that size. Particle systems and bloom are then registered as components with a
        /// DrawOrder that layers them, and audio is set up. base.Initialize comes last, which
        /// initialises the components and triggers LoadContent.
        /// </summary>
        protected override void Initialize()
        {
            graphics.IsFullScreen = false;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            graphics.ApplyChanges();

            // Read after ApplyChanges so that the transition render targets created in LoadContent
            // match the 1280×720 buffer.
            pp = graphics.GraphicsDevice.PresentationParameters;

            #region starting particles

            // Each explosion size has a flash system and a matching smoke system. Projectile
            // emitters are built from one such pair plus the shared trail system.
            explosionParticles = new ExplosionParticleSystem(this, Content);
            explosionSmokeParticles = new ExplosionSmokeParticleSystem(this, Content);

            bigExplosionParticles = new BigExplosionParticleSystem(this, Content);
            bigExplosionSmokeParticles = new BigExplosionSmokeParticleSystem(this, Content);

            biggestExplosionParticles = new BiggestExplosionParticleSystem(this, Content);
            biggestExplosionSmokeParticles = new BiggestExplosionSmokeParticleSystem(this, Content);

            projectileTrailParticles = new ProjectileTrailParticleSystem(this, Content);

            smokePlumeParticles = new SmokePlumeParticleSystem(this, Content);

            bloom = new BloomComponent(this);

            // Lower DrawOrder values draw first. Plumes sit under explosion smoke, smoke under
            // projectile trails, trails under the explosion flashes, and bloom at 500 comes last
            // so it post-processes all of them.
            smokePlumeParticles.DrawOrder = 100;
            explosionSmokeParticles.DrawOrder = 200;
            bigExplosionSmokeParticles.DrawOrder = 250;
            biggestExplosionSmokeParticles.DrawOrder = 275;
            projectileTrailParticles.DrawOrder = 300;
            explosionParticles.DrawOrder = 400;
            bigExplosionParticles.DrawOrder = 450;
            biggestExplosionParticles.DrawOrder = 475;
            bloom.DrawOrder = 500;

            Components.Add(explosionParticles);
            Components.Add(bigExplosionParticles);
            Components.Add(biggestExplosionParticles);

            Components.Add(explosionSmokeParticles);
            Components.Add(bigExplosionSmokeParticles);
            Components.Add(biggestExplosionSmokeParticles);

            Components.Add(smokePlumeParticles);
            Components.Add(projectileTrailParticles);

            Components.Add(bloom);
            #endregion

            // Audio is ready before base.Initialize, so nothing that LoadContent or the components
            // do can reach an uninitialised AudioManager.
            AudioManager.InitializeAudio();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Loads the assets by content name. A missing or misnamed asset throws here at
            // start-up rather than in the middle of play.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            startGame = Content.Load<Texture2D>("startgame");
            loadGame = Content.Load<Texture2D>("loadgame");
            awards = Content.Load<Texture2D>("awards");
            exit = Content.Load<Texture2D>("exit");
            logo = Content.Load<Texture2D>("logo");
            crosshair = Content.Load<Texture2D>("crosshair");
            crosshairDetected = Content.Load<Texture2D>("crosshair2");
            radar = Content.Load<Texture2D>("radar");
            invincibilityHUD = Content.Load<Texture2D>("invincibility");
            missilesHUD = Content.Load<Texture2D>("missiles");
            rapidFireHUD = Content.Load<Texture2D>("rapidfire");
            powerupBar = Content.Load<Texture2D>("powerupbar");
            powerupSelect = Content.Load<Texture2D>("powerupselect");
            pauseMenu = Content.Load<Texture2D>("pausemenu");
            selectArrow = Content.Load<Texture2D>("selectarrow");
            messageBoxWindow = Content.Load<Texture2D>("messagebox");
            powerUpContainer = Content.Load<Texture2D>("powerupcontainer");
            radarBlip = Content.Load<Texture2D>("radar blip");
            radarScope = Content.Load<Texture2D>("radarscope");
            ghoulWireframe = Content.Load<Texture2D>("healthbar");
            levelSelectScreen = Content.Load<Texture2D>("levelshipselect");
            safeArea = Content.Load<Texture2D>("SafeArea720");
            lssDifficulty = Content.Load<Texture2D>("levelshipselect_difficulty");
            lssLevelSelect = Content.Load<Texture2D>("levelshipselect_levelselect");
            lssShipSelect = Content.Load<Texture2D>("levelshipselect_shipselect");
            lssLevelOne = Content.Load<Texture2D>("levelshipselect_levelone");
            lssLevelTwo = Content.Load<Texture2D>("levelshipselect_leveltwo");
            lssNormal = Content.Load<Texture2D>("levelshipselect_normal");
            lssHardcore = Content.Load<Texture2D>("levelshipselect_hardcore");
            missileCrosshair = Content.Load<Texture2D>("missilecrosshair");
            pauseMenuResume = Content.Load<Texture2D>("pausemenu_resume");
            pauseMenuSave = Content.Load<Texture2D>("pausemenu_save");
            pauseMenuExit = Content.Load<Texture2D>("pausemenu_exit");
            deathScreen = Content.Load<Texture2D>("deathscreen");
            awardsMenu = Content.Load<Texture2D>("awardsmenu");
            awardsMenuSelect = Content.Load<Texture2D>("awardsmenu_select");
            awardsMenuLocked = Content.Load<Texture2D>("awardsmenu_locked");
            awardsMenuUnlocked = Content.Load<Texture2D>("awardsmenu_unlocked");
            loadSaveScreen = Content.Load<Texture2D>("loadsavescreen");
            transitionControlTextureDiag = Content.Load<Texture2D>("controltexturediag");
            transitionControlTextureDissolve = Content.Load<Texture2D>("controltexturedissolve");
            fadeTexture = Content.Load<Texture2D>("fadescreen");
            pressStart = Content.Load<Texture2D>("pressstart");
            introLayerOne = Content.Load<Texture2D>(@"Intro Scene\introlayer1");
            introLayerTwo = Content.Load<Texture2D>(@"Intro Scene\introlayer2");
            introLayerThree = Content.Load<Texture2D>(@"Intro Scene\introlayer3");
            introLayerFour = Content.Load<Texture2D>(@"Intro Scene\introlayer4");
            introLayerFive = Content.Load<Texture2D>(@"Intro Scene\introlayer5");
            introBlackoutBox = Content.Load<Texture2D>(@"Intro Scene\blackoutbox");
            introLogoOne = Content.Load<Texture2D>(@"Intro Scene\intrologoone");
            introLogoTwo = Content.Load<Texture2D>(@"Intro Scene\intrologotwo");
            introLineTexture = Content.Load<Texture2D>(@"Intro Scene\introline");
            missionAccomplished = Content.Load<Texture2D>("missionaccomplished");
            lssLevelThree = Content.Load<Texture2D>("levelshipselect_levelthree");
            lssCheckpoint = Content.Load<Texture2D>("levelshipselect_checkpoint");
            mainMenuShips = Content.Load<Texture2D>("mainmenuships");

            // These models are drawn through DrawModel, except cobra, xarian and glider, whose
            // effects are replaced below.
            ghoul = Content.Load<Model>("ghoul");
            spaceSkybox = Content.Load<Model>(@"Skyboxes\Space\skybox01");
            earthSkybox = Content.Load<Model>(@"Skyboxes\Earth\skybox02");
            cobra = Content.Load<Model>("cobrainterceptor");
            missile = Content.Load<Model>("missile");
            laser = Content.Load<Model>("laser");
            numa = Content.Load<Model>("numa");
            jarter = Content.Load<Model>("jarter");
            lookoutTowerMain = Content.Load<Model>("lookouttowermain");
            lookoutTowerBottom = Content.Load<Model>("lookouttowerbottom");
            morena = Content.Load<Model>("morena");
            skyCity = Content.Load<Model>("skycity");
            sheyKe = Content.Load<Model>("sheyke");
            jammer = Content.Load<Model>("jammer");
            xarian = Content.Load<Model>("xarian");
            glider = Content.Load<Model>("sholvaglider");

            spriteFont = Content.Load<SpriteFont>("LucidaSansSmall");
            spriteFontLarge = Content.Load<SpriteFont>("LucidaSansLarge");
            introSpriteFont = Content.Load<SpriteFont>("Sakkal Majall");

            // Created from the graphics device but not read by any method in this class.
            quadEffect = new BasicEffect(graphics.GraphicsDevice);

            laserShader = Content.Load<Effect>(@"Shaders\lasershader");
            transitionEffect = Content.Load<Effect>(@"Shaders\TransitionEffect");

            // The bolt pool receives the laser model and the laser shader here, and
            // Laserbolts.draw later renders every live bolt with that shader.
            Laserbolts.load_and_assign_effects(this.Content, laser, laserShader);

            // The enemy fighters are drawn by DrawModelHardwareInstancing, whose technique only
            // the instancing effect has.
            Effect instancedModelEffect = Content.Load<Effect>(@"Shaders\InstancedModel");

            // After this swap the effects on these three models are no longer BasicEffect. They
            // must therefore stay out of DrawModel, whose foreach casts every effect to
            // BasicEffect and would throw.
            foreach (ModelMeshPart part in new[] { cobra, xarian, glider }.SelectMany(model => model.Meshes).SelectMany(mesh => mesh.MeshParts))
            {
                part.Effect = instancedModelEffect;
            }

            // Both targets are the size of the back buffer and carry a depth-stencil buffer, so a
            // full screen, including the depth-tested ship preview on the selection screen, can be
            // drawn into either one.
            transitionRenderTargetOne = new RenderTarget2D(graphics.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
            transitionRenderTargetTwo = new RenderTarget2D(graphics.GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
        }

        protected override void UnloadContent()
        {
        }

        #endregion

        #region Updating Game

        /// <summary>
        /// Reads input once, starts or stops rumble, refreshes the signed-in gamer, then runs each
        /// mode block in turn. base.Update, which advances the particle, bloom, save-device and
        /// gamer-services components, is called only from the main menu, load, gameplay, pause and
        /// save blocks. Components therefore do not advance during the intro, awards, selection or
        /// mission screens unless one of those blocks also runs.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {            
            lastGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(activeController);
            lastKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState();
                       
            // Per-frame distance scale: elapsed seconds times 50000. At 1/60 s that is about 833
            // units. It is passed on to UpdateBullets.
            float moveSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 1.0f * 50000.0f;
                        
            // Runs in every mode, so a rumble started just before a mode change still winds down.
            UpdateVibration();

            // Refreshed every frame so that a sign-in or sign-out made through the Guide is picked
            // up. An empty profile slot yields null.
            if (activeControllerSet == 1)
            {
                gamer = Gamer.SignedInGamers[activeController];
            }

            #region Main Menu

            if (gameMode == "mainMenu")
            {
                // The presence mode is set from a raw numeric code. Each mode block sets its own
                // code while a profile is signed in.
                if (gamer != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = (GamerPresenceMode)46;
                }

                // Until a controller is chosen, all four pads are polled for Start. If several
                // hold it in the same frame, the last one in index order wins. If that pad has no
                // profile, the sign-in Guide opens.
                if (activeControllerSet == 0)
                {
                    for (int i = 0; i <= 3; i++)
                    {
                        if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                        {
                            activeController = (PlayerIndex)i;
                            gamer = Gamer.SignedInGamers[(PlayerIndex)i];
                            activeControllerSet = 1;

                            if (gamer == null)
                            {
                                // The empty catch drops any exception from opening the Guide, for
                                // example when the Guide is already showing, so the game keeps
                                // running and the player can try again.
                                try
                                {
                                    Guide.ShowSignIn(1, false);
                                }

                                catch
                                {
                                }
                            }
                        }
                    }

                    // First pass through the menu: the menu music starts once, and the tutorial
                    // flag is turned on. Gameplay reads that flag to run and draw the tutorial.
                    if (playMainMenuMusic == 1)
                    {
                        AudioManager.PlayMusic("HIVII_mainmenuloop");
                        playMainMenuMusic = 0;
                        visuals.saveFilePlayerIsANoob = true;
                    }
                }

                if (activeControllerSet == 1)
                {
                    // The camera is built once and looks at the ship. UpdateCameraChaseTarget then
                    // overwrites the offsets set just before it, so its own offsets are the ones
                    // in effect after Reset.
                    if (setupCameraMainMenu == 1)
                    {
                        camera = new ChaseCamera();
                        camera.DesiredPositionOffset = new Vector3(0.0f, 2000.0f, 3500.0f);
                        camera.LookAtOffset = new Vector3(0.0f, 150.0f, 0.0f);
                        camera.NearPlaneDistance = 100.0f;
                        camera.FarPlaneDistance = 3000000.0f;
                        camera.AspectRatio = (float)graphics.GraphicsDevice.Viewport.Width /
                            (float)graphics.GraphicsDevice.Viewport.Height;
                        UpdateCameraChaseTarget();
                        camera.Reset();
                        setupCameraMainMenu = 0;
                    }

                    // Starts save-device selection at most once per pending prompt, and only while
                    // the Guide is closed and no device is known yet. If ConfigureSaveDevice
                    // throws, storageConfigured stays 0 and the next frame tries again.
                    if (!Guide.IsVisible && GameData.SaveDevice == null && storageConfigured == 0)
                    {
                        try
                        {
                            ConfigureSaveDevice();
                            storageConfigured = 1;
                        }
                        catch
                        {
                        }
                    }

                    // After play has been left, the menu keeps resetting bolts, units, particles,
                    // the HUD and the checkpoint. It also snaps the ship and camera back, so the
                    // menu background starts clean.
                    if (exitedGame == 1)
                    {
                        ResetGame(true);

                        ship.Reset();
                        ship.Update(gameTime, activeController, ghoul, numa, jarter);
                        UpdateCameraChaseTarget();
                        camera.Reset();
                        camera.Update(gameTime);
                    }

                    visuals.CalculateSelectedMenuItem(currentKeyboardState, currentGamePadState);

                    // Any A or Enter press latches the selection, except during the three fades
                    // back to the menu. This keeps a press carried over from gameplay from
                    // choosing a menu item. When there is no press, the entry cooldown clears.
                    if ((currentGamePadState.Buttons.A == ButtonState.Pressed && !transitionGameToMenu && !transitionPauseToMenu && !transitionMissionToMenu) || (currentKeyboardState.IsKeyDown(Keys.Enter) && !transitionGameToMenu && !transitionPauseToMenu && !transitionMissionToMenu))
                    {
                        aButtonPressed = 1;
                    }
                    else
                    {
                        modeSwitchCooldown = 0;
                    }

                    // The menu acts on release: once the latch is set, the chosen item fires on
                    // the first frame in which both A and Enter are up.
                    if (aButtonPressed == 1)
                    {
                        if (currentGamePadState.Buttons.A == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.Enter))
                        {
                            if (modeSwitchCooldown != 1)
                            {
                                // New game: resets the ship and the selection defaults (cursor 11,
                                // difficulty 1, the ghoul ship, no rotation), starts the wipe to
                                // the selection screen and switches to the selection music.
                                if (visuals.selectedMenuItem == 1)
                                {
                                    gameMode = "transition";
                                    transitionMenuToLevel = true;
                                    ship.Reset();
                                    visuals.levelShipSelectedItem = 11;
                                    visuals.selectedDifficulty = 1;
                                    visuals.selectedShip = "ghoul";
                                    shipSelectionRotation = 0.0f;
                                    AudioManager.PlayMusic("HIVII_missionselect");
                                }

                                else if (visuals.selectedMenuItem == 2)
                                {
                                    // Loading needs a signed-in profile and a full, non-trial
                                    // game; it opens the load screen with fresh flags. In trial
                                    // mode with IsSignedInToLive true, the marketplace opens
                                    // instead. Otherwise a failure sound plays, and with no
                                    // profile the sign-in Guide opens.
                                    if (gamer != null)
                                    {
                                        if (!Guide.IsTrialMode)
                                        {
                                            gameMode = "loadGame";
                                            visuals.preDataLoaded = false;
                                            visuals.dataSaved = false;
                                            visuals.dataLoaded = false;
                                            visuals.selectedLoadSaveItem = 1;
                                            visuals.loadSaveGameColor = Color.Transparent;
                                            AudioManager.PlaySoundEffect("sfx_menuselect");
                                        }

                                        else if (!Guide.IsVisible && gamer.IsSignedInToLive)
                                        {
                                            try
                                            {
                                                Guide.ShowMarketplace(activeController);
                                                AudioManager.PlaySoundEffect("sfx_menuselect");
                                            }

                                            catch
                                            {
                                                AudioManager.PlaySoundEffect("sfx_powerupactivationfailed");
                                            }
                                        }

                                        else
                                        {
                                            AudioManager.PlaySoundEffect("sfx_powerupactivationfailed");
                                        }
                                    }

                                    else
                                    {
                                        try
                                        {
                                            Guide.ShowSignIn(1, false);
                                        }

                                        catch
                                        {
                                        }
                                    }
                                }

                                else if (visuals.selectedMenuItem == 3)
                                {
                                    // Opens the awards screen through a dissolve transition,
                                    // starting with award 1 selected and switching to the awards
                                    // music.
                                    gameMode = "transition";
                                    transitionMenuToAwards = true;
                                    visuals.selectedAward = 1;
                                    AudioManager.PlayMusic("HIVII_awardmenuloop");
                                }

                                else if (visuals.selectedMenuItem == 4)
                                {
                                    this.Exit();
                                }

                            }

                            else
                            {
                                modeSwitchCooldown = 0;
                            }

                            aButtonPressed = 0;
                        }
                    }
                }

                base.Update(gameTime);
            }

            #endregion

            #region Load Game

            // UpdateLoadSaveScreen runs inside a try block. Any exception returns to the main menu
            // and resets the load/save flags, so the screen opens fresh the next time.
            if (gameMode == "loadGame")
            {
                try
                {
                    visuals.UpdateLoadSaveScreen(currentKeyboardState, currentGamePadState, gameMode, levelsUnlocked, StoryManager.currentCheckpoint, ship.Name, enemiesDestroyed, enemiesDestroyedThisLevel, false, false, shotsFired);
                }

                catch
                {
                    gameMode = "mainMenu";
                    visuals.preDataLoaded = false;
                    visuals.dataSaved = false;
                    visuals.dataLoaded = false;
                    visuals.selectedLoadSaveItem = 1;
                    visuals.loadSaveGameColor = Color.Transparent;
                }

                // This is read on every load-screen frame, so a device pulled out mid-menu also
                // returns to the main menu. SaveDevice is only set once a device has been
                // selected, so until then the menu is where the screen goes.
                if (GameData.SaveDevice == null || !GameData.SaveDevice.IsReady)
                {
                    gameMode = "mainMenu";
                }

                // The loaded unlock count and checkpoint ship are copied only once visuals reports
                // that the load finished.
                if (visuals.dataLoaded)
                {
                    levelsUnlocked = visuals.saveFileLevelsUnlocked;
                    checkpointShip = visuals.saveFileCheckpointShip;
                }

                // visuals raises cueSaveLoadModeSwitch when the player leaves the screen. Clearing
                // it here keeps it from firing again on a later visit.
                if (visuals.cueSaveLoadModeSwitch == 1)
                {
                    visuals.cueSaveLoadModeSwitch = 0;
                    gameMode = "mainMenu";
                }

                base.Update(gameTime);
            }

            #endregion

            #region Awards

            // While a message box is showing, A only dismisses it. Otherwise the award menu
            // handles navigation, and B starts the dissolve back to the main menu with the menu
            // ships reset.
            if (gameMode == "awards")
            {
                if (messageBox.isActive)
                {
                    if (currentKeyboardState.IsKeyDown(Keys.A) || currentGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        messageBox.Deactivate();
                    }
                }

                else
                {
                    visuals.UpdateAwardMenu(currentKeyboardState, currentGamePadState, messageBox, levelsUnlocked);

                    if (currentKeyboardState.IsKeyDown(Keys.B) || currentGamePadState.Buttons.B == ButtonState.Pressed)
                    {
                        gameMode = "transition";
                        transitionAwardsToMenu = true;
                        visuals.menuSelectedColor = Color.Red;
                        visuals.menuShipsPosition = visuals.menuShipsPositionReset;
                        AudioManager.PlaySoundEffect("sfx_menuselect");
                        AudioManager.PlayMusic("HIVII_mainmenuloop");
                    }
                }
            }

            #endregion

            #region Ship Select and Level Select

            // Also runs during the menu-to-selection wipe, while gameMode is "transition", so the
            // preview ship and camera already move behind the wipe.
            if (gameMode == "shipSelection" || transitionMenuToLevel)
            {
                if (gamer != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = (GamerPresenceMode)47;
                }

                UpdateCameraChaseTarget();
                camera.Update(gameTime);

                // Spins the preview by 0.01 rad per update while the cursor index is between 21
                // and 29, the same range in which Draw shows the ship model. It stops while a
                // message box is up.
                if (visuals.levelShipSelectedItem < 30 && visuals.levelShipSelectedItem > 20 && !messageBox.isActive)
                {
                    shipSelectionRotation += 0.01f;
                }

                if (messageBox.isActive)
                {
                    if (currentKeyboardState.IsKeyDown(Keys.A) || currentGamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        messageBox.Deactivate();
                    }
                }

                else
                {
                    // The selection values are copied into game state every frame, so whatever is
                    // highlighted when start is cued is what the new game uses.
                    ship.Name = visuals.selectedShip;
                    level = visuals.selectedLevel;
                    difficulty = visuals.selectedDifficulty;

                    ship.NoInputUpdate(gameTime);
                    visuals.UpdateShipLevelSelection(currentKeyboardState, currentGamePadState, messageBox, shipSelectionRotation, ship.World, levelsUnlocked, transitionMenuToLevel);

                    // A back request from the selection screen fades to the main menu, unless the
                    // inbound wipe is still running; in that case the else branch drops the
                    // request.
                    if (visuals.shipSelectCueMainMenu && !transitionMenuToLevel || visuals.shipSelectCueMainMenu && !transitionMenuToLevel)
                    {
                        gameMode = "transition";
                        transitionLevelToMenu = true;
                        visuals.menuSelectedColor = Color.Red;
                        visuals.menuShipsPosition = visuals.menuShipsPositionReset;
                        AudioManager.PlaySoundEffect("sfx_menuselect");
                        AudioManager.PlayMusic("HIVII_mainmenuloop");
                    }

                    else
                    {
                        visuals.shipSelectCueMainMenu = false;
                    }

                    // Clears the Start latch once Start is up, so a later pause press is not
                    // swallowed.
                    if (startButtonPressed == 1)
                    {
                        if (currentGamePadState.Buttons.Start == ButtonState.Released)
                        {
                            startButtonPressed = 0;
                        }
                    }

                    // On a start cue, levels 2 and 3 set up their spawns and checkpoint (21 or 31)
                    // and fade straight into play. Level 1 sets checkpoint 11 and fades to the
                    // intro scene, which does its own spawning when it ends. Music stops in every
                    // case.
                    if (visuals.shipSelectCueStartGame)
                    {
                        if (level == 1)
                        {
                            gameMode = "transition";
                            transitionLevelToIntro = true;
                            StoryManager.currentCheckpoint = 11;
                            modeSwitchCooldown = 1;
                            AudioManager.StopMusic();
                        }
                        else if (level == 2)
                        {
                            gameMode = "transition";
                            transitionLevelToGame = true;
                            bloom.Settings = BloomSettings.PresetSettings[5];
                            ship.Reset();
                            SpawnEnemies();
                            SpawnCapitalShips();
                            SpawnAllies(true, true);
                            modeSwitchCooldown = 1;
                            StoryManager.currentCheckpoint = 21;
                            AudioManager.StopMusic();

                        }
                        else if (level == 3)
                        {
                            // Level three starts at a fixed position facing +X, with the camera
                            // placed by SetPositionLevelThree. Only capital ships are spawned;
                            // enemies and allies are not.
                            gameMode = "transition";
                            transitionLevelToGame = true;
                            bloom.Settings = BloomSettings.PresetSettings[5];
                            ship.Reset();
                            SpawnCapitalShips();
                            StoryManager.ResetVOData();
                            ship.Position = new Vector3(-396767, 580577, -417973);
                            ship.Direction = Vector3.Right;
                            camera.SetPositionLevelThree();
                            UpdateCameraChaseTarget();
                            ship.Direction = Vector3.Right;
                            modeSwitchCooldown = 1;
                            StoryManager.currentCheckpoint = 31;
                            AudioManager.StopMusic();
                        }

                        else if (level == 4)
                        {
                            // Continue from a save. Checkpoint 0 means no progress, so it runs
                            // level one from the intro. Otherwise the level comes from the
                            // checkpoint's range; for example, 24 is not below 21 but is below 31,
                            // which gives level 2. The saved per-level counts and power-ups are
                            // then restored from the save file.
                            StoryManager.currentCheckpoint = visuals.saveFileCheckpointNumber;

                            if (StoryManager.currentCheckpoint == 0)
                            {
                                gameMode = "transition";
                                transitionLevelToIntro = true;
                                StoryManager.currentCheckpoint = 11;
                                level = 1;
                                modeSwitchCooldown = 1;
                                AudioManager.StopMusic();
                            }

                            else
                            {
                                gameMode = "transition";
                                transitionLevelToGame = true;
                                bloom.Settings = BloomSettings.PresetSettings[5];
                                ship.Reset();

                                if (StoryManager.currentCheckpoint < 21)
                                {
                                    level = 1;
                                }

                                else if (StoryManager.currentCheckpoint < 31)
                                {
                                    level = 2;
                                }

                                else if (StoryManager.currentCheckpoint < 41)
                                {
                                    level = 3;
                                }

                                enemiesDestroyedThisLevel = visuals.saveFileNumOfEnemiesDestroyedThisLevel;
                                shotsFired = visuals.saveFileShotsFiredThisLevel;
                                visuals.powerupMeter = visuals.checkpointPowerUpMeter;
                                visuals.rapidFireAvailable = visuals.checkpointRapidFireAvailable;
                                visuals.missilesAvailable = visuals.checkpointMissilesAvailable;
                                visuals.invincibilityAvailable = visuals.checkpointInvincibilityAvailable;
                                StoryManager.startedFromCheckpoint = true;
                                // The continued checkpoint is the one a retry goes back to.
                                StoryManager.newCheckpoint = true;

                                StoryManager.ResetVOData();

                                // Units are respawned only where that checkpoint still uses them.
                                // Capital ships return in level two before checkpoint 25 and in
                                // level three up to checkpoint 32. Enemies and allies return in
                                // levels one and two, with allies lost in the save staying
                                // inactive.
                                if (level == 2 && StoryManager.currentCheckpoint < 25)
                                {
                                    SpawnCapitalShips();
                                }

                                if (level <= 2)
                                {
                                    SpawnEnemies();
                                }

                                if (level <= 2)
                                {
                                    SpawnAllies(visuals.saveFileAllyOneAlive, visuals.saveFileAllyTwoAlive);
                                }

                                if (level == 3)
                                {
                                    ship.Position = new Vector3(-396767, 580577, -417973);
                                    ship.Direction = Vector3.Right;
                                    camera.SetPositionLevelThree();
                                    UpdateCameraChaseTarget();

                                    if (StoryManager.currentCheckpoint <= 32)
                                    {
                                        SpawnCapitalShips();
                                    }
                                }

                                modeSwitchCooldown = 1;
                                AudioManager.StopMusic();
                            }
                        }

                        // Starting health depends on difficulty and ship. Difficulty 1 gives 10 to
                        // the ghoul or numa and 15 to any other ship; difficulty 2 gives 5 and 10.
                        // Any other difficulty value leaves healthFillUp unchanged.
                        if (difficulty == 1)
                        {
                            if (ship.Name == "ghoul" || ship.Name == "numa")
                            {
                                healthFillUp = 10;
                            }

                            else
                            {
                                healthFillUp = 15;
                            }
                        }

                        if (difficulty == 2)
                        {
                            if (ship.Name == "ghoul" || ship.Name == "numa")
                            {
                                healthFillUp = 5;
                            }

                            else
                            {
                                healthFillUp = 10;
                            }
                        }                        

                        ship.health = healthFillUp;
                        // The career kill count is taken from the last loaded save value whichever
                        // level is started. From checkpoint 33 on, the player starts with 1
                        // health.
                        enemiesDestroyed = visuals.saveFileNumOfEnemiesDestroyed;
                        if (StoryManager.currentCheckpoint >= 33)
                        {
                            ship.health = 1;
                        }

                        // The start cue is consumed here so that the setup above runs once.
                        visuals.shipSelectCueStartGame = false;
                    }
                }
            }

            #endregion

            #region Intro Scene

            if (gameMode == "introScene")
            {
                if (gamer != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = (GamerPresenceMode)55;
                }
                
                // Advances the intro scene's own animation and voice-over each frame.
                IntroScene.UpdateIntroScene();

                // The intro ends when IntroScene reports it is complete and the voice-over has
                // stopped, or when A is pressed once the entry cooldown has cleared. That cooldown
                // needs the A press that started the level to be released first. On exit, enemies
                // and both allies spawn and the fade into play begins.
                if ((IntroScene.introSceneComplete == true && AudioManager.VO.IsPlaying == false) || (currentGamePadState.Buttons.A == ButtonState.Pressed && modeSwitchCooldown == 0))
                {
                    gameMode = "transition";
                    transitionIntroToGame = true;
                    bloom.Settings = BloomSettings.PresetSettings[5];
                    ship.Reset();
                    SpawnEnemies();
                    SpawnAllies(true, true);
                    modeSwitchCooldown = 1;
                    
                    // playerNeverDied is armed only on a first playthrough, when levelsUnlocked is
                    // 1. Any death in play clears it.
                    if (levelsUnlocked == 1)
                    {
                        Awards.playerNeverDied = true;
                    }

                    AudioManager.StopVO();
                }

                if (currentGamePadState.Buttons.A == ButtonState.Released && modeSwitchCooldown == 1)
                {
                    modeSwitchCooldown = 0;
                }
            }

            #endregion

            #region Game Mode

            // Gameplay also keeps running during the first half of the fade to the menu and the
            // second half of a checkpoint-reset fade, so the scene behind the overlay stays live.
            if (gameMode == "gameMode" || (transitionGameToMenu && transitionFaderPhase == 1) || (transitionGameReset && transitionFaderPhase == 2))
            {
                if (gamer != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = (GamerPresenceMode)33;
                }

                // Campaign scripting runs while the player is alive. From checkpoint 35 it also
                // runs at exactly 0 health, where UpdateLevelScenery sets health to 0 on a jammer
                // collision and the campaign continues.
                if (ship.health > 0 || ((ship.health == 0) && (StoryManager.currentCheckpoint >= 35)))
                {
                    StoryManager.ManageCampaign(enemiesDestroyedThisLevel, allyList);

                    // When the campaign reports the mission is done, the fade to the mission
                    // screen starts. Every checkpoint except 35 also starts the
                    // mission-accomplished intro music.
                    if (StoryManager.missionAccomplished)
                    {
                        gameMode = "transition";

                        if (StoryManager.currentCheckpoint != 35)
                        {
                            AudioManager.PlayMusic("HIVII_missionaccomplishedintro");
                        }

                        transitionGameToMission = true;
                    }

                    // A new checkpoint is snapshotted for retries. SaveTempCheckpoint clears
                    // newCheckpoint, so the snapshot happens once per checkpoint.
                    if (StoryManager.newCheckpoint == true)
                    {
                        SaveTempCheckpoint();
                    }

                    StoryManager.UpdateDisplayObjectives(currentGamePadState);
                }

                // While alive, the ship takes input, the engine sound follows the pad, the camera
                // target follows the ship, and the tutorial advances if enabled. The death
                // cooldown is also armed.
                if (ship.health > 0)
                {
                    ship.Update(gameTime, activeController, ghoul, numa, jarter);
                    AudioManager.ManagePlayerEngine(currentGamePadState);
                    UpdateCameraChaseTarget();

                    if (visuals.saveFilePlayerIsANoob)
                    {
                        visuals.UpdateTutorial(currentGamePadState);
                    }

                    gameDeathCoolDown = 1;
                }

                else
                {
                    // On death: engine, voice-over and alarm stop, and playerNeverDied is lost.
                    AudioManager.StopPlayerEngine();
                    AudioManager.StopVO();
                    AudioManager.StopAlarm();
                    Awards.playerNeverDied = false;

                    // The death cooldown clears once A is released, which enables the A-to-retry
                    // branch below.
                    if (currentGamePadState.Buttons.A == ButtonState.Released && gameDeathCoolDown == 1)
                    {
                        gameDeathCoolDown = 0;
                    }
                }

                AudioManager.MonitorMusicEngineVolume();
                
                // The camera spring follows the ship. With the spring disabled, Reset snaps the
                // camera to its target every frame instead.
                if (cameraSpringEnabled)
                {
                    camera.Update(gameTime);
                }

                else
                {
                    camera.Reset();
                }

                // Low health (1 to 3) trails smoke from a point in ship space, so the plume
                // follows the ship's orientation. Ships other than the ghoul use a larger Z
                // offset.
                if (ship.health <= 3 && ship.health > 0)
                {
                    if (ship.Name == "ghoul")
                    {
                        UpdateSmokePlume(ship.Position, new Vector3(0, 500, 600), true);
                    }

                    else
                    {
                        UpdateSmokePlume(ship.Position, new Vector3(0, 500, 1700), true);
                    }
                }

                // Picking ray from the camera through screen point (575, 165). Enemies and
                // scripted targets are tested against it to decide the lock.
                hudRay = visuals.CalculateCursorRay(camera.Projection, camera.View, new Vector2(575, 165), graphics.GraphicsDevice);

                enemyInFireingRange = false;
                turnHUDRed = false;

                // Takes the first active enemy, in slot order, whose sphere the ray hits, and then
                // stops looking. A target behind the ship gives no lock. For example, with heading
                // (0,0,−1) and the enemy straight along +Z, the unit vector to it is (0,0,1), the
                // dot product is −1, and the lock is cancelled.
                for (int i = 0; i < enemyList.Length; i++)
                {
                    if (enemyList[i].isActive == true)
                    {
                        Nullable<float> intersection;
                        intersection = hudRay.Intersects(enemyList[i].boundingSphere);

                        if (intersection != null)
                        {
                            Vector3 position;
                            position = enemyList[i].position;
                            bulletFireDirection = position - ship.Position;
                            bulletFireDirection.Normalize();
                            enemyInFireingRange = true;

                            float direction;
                            direction = Vector3.Dot(bulletFireDirection, ship.Direction);

                            if (direction <= 0)
                            {
                                enemyInFireingRange = false;
                            }

                            // With missiles active, pressing fire while the ray is on this enemy
                            // makes it the homing target of the next missile.
                            if ((currentGamePadState.Buttons.A == ButtonState.Pressed && visuals.powerUpTimer > 0 && visuals.activePowerUp == "Missiles") || (currentKeyboardState.IsKeyDown(Keys.Space) && visuals.powerUpTimer > 0 && visuals.activePowerUp == "Missiles"))
                            {
                                enemyToAssignMissle = i;
                            }

                            break;
                        }

                        else
                        {
                            enemyInFireingRange = false;
                        }
                    }
                }

                // town center tower bottom
                if (StoryManager.currentCheckpoint == 13)
                {
                    // At checkpoint 13 the tower base is a scripted target. The crosshair turns
                    // red when the ray hits it and it lies ahead of the ship, using the same
                    // dot-product test as for enemies.
                    if (LevelScenery.HUDTowerBottomCollisionCheck(hudRay))
                    {
                        turnHUDRed = true;
                        Vector3 position;
                        position = LevelScenery.lookoutTowerWorld.Translation;
                        bulletFireDirection = position - ship.Position;
                        bulletFireDirection.Normalize();

                        float direction;
                        direction = Vector3.Dot(bulletFireDirection, ship.Direction);

                        if (direction <= 0)
                        {
                            turnHUDRed = false;
                        }
                    }

                    else
                    {
                        turnHUDRed = false;
                    }
                }

                // morena in city
                if (StoryManager.currentCheckpoint == 24)
                {
                    // At checkpoint 24 the first active morena under the ray turns the crosshair
                    // red, unless it lies behind the ship.
                    for (int i = 0; i < capitalList.Length; i++)
                    {
                        if (capitalList[i].name == "morena" && capitalList[i].isActive == true)
                        {
                            if (capitalList[i].MorenaRayCollisionCheck(hudRay))
                            {
                                turnHUDRed = true;
                                Vector3 position;
                                position = capitalList[i].position;
                                bulletFireDirection = position - ship.Position;
                                bulletFireDirection.Normalize();

                                float direction;
                                direction = Vector3.Dot(bulletFireDirection, ship.Direction);

                                if (direction <= 0)
                                {
                                    turnHUDRed = false;
                                }
                                break;
                            }

                            else
                            {
                                turnHUDRed = false;
                            }
                        }
                    }
                }

                // sheyke
                if (StoryManager.currentCheckpoint == 32)
                {
                    // At checkpoint 32 the first active sheyke under the ray turns the crosshair
                    // red, unless it lies behind the ship.
                    for (int i = 0; i < capitalList.Length; i++)
                    {
                        if (capitalList[i].name == "sheyke" && capitalList[i].isActive == true)
                        {
                            if (capitalList[i].SheyKeRayCollisionCheck(hudRay))
                            {
                                turnHUDRed = true;
                                Vector3 position;
                                position = capitalList[i].position;
                                bulletFireDirection = position - ship.Position;
                                bulletFireDirection.Normalize();

                                float direction;
                                direction = Vector3.Dot(bulletFireDirection, ship.Direction);

                                if (direction <= 0)
                                {
                                    turnHUDRed = false;
                                }
                                break;
                            }

                            else
                            {
                                turnHUDRed = false;
                            }
                        }
                    }
                }

                // jammers
                if (StoryManager.currentCheckpoint >= 34)
                {
                    // From checkpoint 34, a jammer under the ray sets the fighter lock, aims bolts
                    // at targetedJammerPosition and resets the missile target to slot 0, so
                    // missiles fly straight. Both branches write enemyInFireingRange, so from this
                    // checkpoint the jammer test replaces the result of the enemy loop.
                    if (LevelScenery.JammerRayCollisionCheck(hudRay))
                    {
                        enemyInFireingRange = true;
                        enemyToAssignMissle = 0;
                        bulletFireDirection = LevelScenery.targetedJammerPosition - ship.Position;
                        bulletFireDirection.Normalize();

                        float direction;
                        direction = Vector3.Dot(bulletFireDirection, ship.Direction);

                        if (direction <= 0)
                        {
                            enemyInFireingRange = false;
                        }
                    }

                    else
                    {
                        enemyInFireingRange = false;
                    }
                }

                // Fire is read only when the entry cooldown is clear and StoryManager has not
                // taken weapons offline. At checkpoint 22 the press is discarded while alive.
                // While the cooldown is set, releasing A clears it.
                if (modeSwitchCooldown != 1 && !StoryManager.weaponSystemsOffline)
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.Space))
                    {
                        aButtonPressed = 1;
                    }

                    if (StoryManager.currentCheckpoint == 22 && ship.health > 0)
                    {
                        aButtonPressed = 0;
                    }
                }

                else
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Released)
                    {
                        modeSwitchCooldown = 0;
                    }
                }

                if (aButtonPressed == 1 && ship.health > 0)
                {
                    // Missiles need at least 350 ms between launches, and a new one is added only
                    // while three or fewer are in flight, so up to four can exist. Each spawns at
                    // ship.bulletOffset moved into world space, and flies along the lock direction
                    // if a lock is held, otherwise along the ship's heading.
                    if (visuals.powerUpTimer > 0 && visuals.activePowerUp == "Missiles")
                    {
                        double milliseconds;
                        milliseconds = gameTime.TotalGameTime.TotalMilliseconds;

                        if (milliseconds - lastMissileTime > 350.0f && missileList.Count <= 3)
                        {
                            Vector3 MissileSpawnPosition;
                            MissileSpawnPosition = ship.bulletOffset;
                            MissileSpawnPosition = Vector3.Transform(MissileSpawnPosition, ship.World);
                            Missile temp = new Missile();
                            temp.position = MissileSpawnPosition;
                            temp.desiredDirection = ship.Direction;

                            if (enemyInFireingRange)
                            {
                                temp.desiredDirection = bulletFireDirection;
                                temp.enemyToFollow = enemyToAssignMissle;
                            }

                            // A timer of 11000 at −100 per update, moving 1000 units per update,
                            // gives 110 updates and about 110,000 units of flight before the
                            // missile bursts on its own.
                            temp.timer = 11000;
                            missileList.Add(temp);
                            AudioManager.PlaySoundEffect("spacesfx_missilefire");
                            lastMissileTime = milliseconds;             
                        }

                        aButtonPressed = 0;
                    }

                    else
                    {
                        double milliseconds;
                        milliseconds = gameTime.TotalGameTime.TotalMilliseconds;

                        // Bolts need 120 ms between shots. Outside rapid fire, a shot is allowed
                        // only while 5 or fewer player bolts are alive among the 70 slots, so at
                        // most 6 are in flight. Rapid fire lifts that cap and tints the bolt
                        // DarkCyan.
                        if (milliseconds - lastBulletTime > 120.0f)
                        {
                            int numOfBolts = 0;
                            Color boltColor = ship.bulletColor;

                            for (int x = 0; x < 70; x++)
                            {
                                if (Laserbolts.bolt[x].alive == true && Laserbolts.bolt[x].playersBolt == true)
                                {
                                    numOfBolts++;
                                }
                                if (visuals.activePowerUp == "Rapid Fire" && visuals.powerUpTimer > 0)
                                {
                                    boltColor = Color.DarkCyan;
                                }
                            }

                            if (numOfBolts <= 5 || (visuals.activePowerUp == "Rapid Fire" && visuals.powerUpTimer > 0))
                            {
                                Vector3 BulletSpawnPosition;
                                BulletSpawnPosition = ship.bulletOffset;
                                BulletSpawnPosition = Vector3.Transform(BulletSpawnPosition, ship.World);

                                // With a lock, the bolt flies straight at the target; otherwise it
                                // follows the ship's heading. Either way it starts at the same
                                // muzzle point in world space.
                                if (enemyInFireingRange)
                                {
                                    Laserbolts.setup_and_fire(BulletSpawnPosition, bulletFireDirection, boltColor, 3000.0f, true, false, false);
                                }

                                else
                                {
                                    Laserbolts.setup_and_fire(BulletSpawnPosition, ship.Direction, boltColor, 3000.0f, true, false, false);
                                }

                                AudioManager.PlayLaserSoundEffect(ship.Name);
                                lastBulletTime = milliseconds;
                                // Only bolts that actually fire are counted; blocked presses are
                                // not.
                                shotsFired++;
                            }
                        }

                        aButtonPressed = 0;
                    }
                }

                else if (aButtonPressed == 1 && ship.health <= 0 && !StoryManager.weaponSystemsOffline && gameDeathCoolDown == 0)
                {
                    // Fire pressed while dead, after the death cooldown has cleared and with
                    // weapons online, fades out and then restores the last snapshot.
                    // UpdateTransitions does the restore at the midpoint of the fade.
                    gameMode = "transition";
                    transitionGameReset = true;
                    aButtonPressed = 0;
                    AudioManager.StopMusic();
                }

                else
                {
                    // Any other frame drops the latch, so a press made while weapons are offline
                    // is not queued.
                    aButtonPressed = 0;
                }

                // B while dead (with weapons online) fades to the main menu. exitedGame makes the
                // menu clear the level, and the main-menu cursor is reset to its first item.
                if ((ship.health <= 0) && (currentGamePadState.Buttons.B == ButtonState.Pressed && !StoryManager.weaponSystemsOffline) || (ship.health <= 0) && (currentKeyboardState.IsKeyDown(Keys.B) && !StoryManager.weaponSystemsOffline))
                {
                    gameMode = "transition";
                    transitionGameToMenu = true;
                    visuals.selectedMenuItem = 1;
                    visuals.menuSelectedColor = Color.Red;
                    visuals.menuShipsPosition = visuals.menuShipsPositionReset;
                    exitedGame = 1;
                }

                // Missiles move and resolve hits after the fire input has been handled, so a
                // missile launched this frame moves once before it is drawn.
                UpdateMissiles(gameTime);
                visuals.CalculatePowerUpHUD(currentGamePadState, currentKeyboardState);

                // A formation order, from D-pad up or the A key, fires once per press. It is
                // ignored at checkpoint 25 and while any active ally is still changing command. It
                // flags every active ally to recompute its movement, and the voice line is given
                // the follow state of the last active ally scanned.
                if ((currentGamePadState.DPad.Up == ButtonState.Pressed && ship.health > 0) || (currentKeyboardState.IsKeyDown(Keys.A) && ship.health > 0))
                {
                    if (allyChangeFormation == 0 && StoryManager.currentCheckpoint != 25)
                    {
                        int allyChangingCommands = 0;
                        
                        for (int i = 0; i < allyList.Count(); i++)
                        {
                            if (allyList[i].changingToNewCommand == true && allyList[i].isActive == true)
                            {
                                allyChangingCommands = 1;
                            }
                        }

                        if (allyChangingCommands == 0)
                        {
                            int numOfAlliesInPlay = 0;
                            bool allyFollowing = false;

                            for (int i = 0; i < allyList.Count(); i++)
                            {
                                if (allyList[i].isActive == true)
                                {
                                    allyList[i].refreshMovements = true;
                                    numOfAlliesInPlay++;
                                    allyFollowing = allyList[i].followingPlayer;
                                }
                            }

                            if (numOfAlliesInPlay > 0)
                            {
                                AudioManager.PlayAllyFormationChange(allyList[0].isActive, allyList[1].isActive, allyFollowing);
                            }
                        }
                    }

                    allyChangeFormation = 1;
                }

                if (currentGamePadState.DPad.Up == ButtonState.Released && allyChangeFormation == 1 && currentKeyboardState.IsKeyUp(Keys.A))
                {
                    allyChangeFormation = 0;
                }

                // The radar scope angle comes from the heading's X and Z parts plus 1.58 rad.
                // Heading (0,0,−1) gives atan2(−1, 0) ≈ −1.571, so about 0.009; heading (1,0,0)
                // gives 0 + 1.58 = 1.58.
                Vector3 ScopeDirection;
                ScopeDirection = ship.Direction;
                scopeRotation = (float)(Math.Atan2(ScopeDirection.Z, ScopeDirection.X));
                scopeRotation += 1.58f;

                // Pauses on Start, P, an open Guide or a disconnected pad, but only while alive,
                // not during a fade into play, and not on a Start press that was already used.
                // Pausing freezes music, engine and voice-over, disables the explosion and plume
                // particles, and switches the bloom preset.
                if ((currentGamePadState.Buttons.Start == ButtonState.Pressed && ship.health > 0) || (currentKeyboardState.IsKeyDown(Keys.P) && ship.health > 0) || (Guide.IsVisible && ship.health > 0) || (currentGamePadState.IsConnected == false && ship.health > 0))
                {
                    if (startButtonPressed == 0 && !transitionIntroToGame && !transitionLevelToGame)
                    {
                        gameMode = "pauseMenu";
                        AudioManager.PauseMusic();
                        AudioManager.PausePlayerEngine();
                        AudioManager.PauseVO();
                        visuals.selectedMenuItem = 1;
                        visuals.menuSelectedColor = Color.Red;
                        startButtonPressed = 1;

                        modeSwitchCooldown = 1;

                        explosionParticles.Enabled = false;
                        bigExplosionParticles.Enabled = false;
                        biggestExplosionParticles.Enabled = false;
                        explosionSmokeParticles.Enabled = false;
                        bigExplosionSmokeParticles.Enabled = false;
                        biggestExplosionSmokeParticles.Enabled = false;
                        smokePlumeParticles.Enabled = false;

                        bloom.Settings = BloomSettings.PresetSettings[7];
                    }
                }

                // Clears the pause latch once Start and P are both up.
                if (currentGamePadState.Buttons.Start == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.P))
                {
                    startButtonPressed = 0;
                }

                // Scenery and capital-ship collisions run before allies and enemies update. Hits
                // found there are therefore applied to positions from the previous frame's
                // movement.
                UpdateLevelScenery(gameTime);
                UpdateCapitalShips(gameTime);

                // Each active ally updates its radar blip, AI, movement and offsets. It then fires
                // green bolts along its heading, at most once every 150 ms, when its aim ray
                // crosses any active enemy; this never happens at checkpoint 22.
                for (int ally = 0; ally < allyList.Length; ally++)
                {
                    if (allyList[ally].isActive == true)
                    {
                        allyList[ally].UpdateRadar(ship.Position);
                        allyList[ally].Update(gameTime, ship.Position, ship.Direction, ship.World, ship.health, ship.rotationMatrix, activeController, ghoul);
                        allyList[ally].UpdateMovement(random);
                        allyList[ally].UpdateOffsets(ship.Position, ship.Direction, ghoul);

                        Nullable<float> intersection;
                        // holdFire is set when the ally's aim ray crosses the player's large
                        // sphere. This code only ever sets it; how it is used is up to Ally.
                        intersection = allyList[ally].allyRay.Intersects(ship.boundingSphereLarge);
                        
                        if (intersection != null)
                        {
                            allyList[ally].holdFire = true;
                        }

                        for (int i = 0; i < enemyList.Length; i++)
                        {
                            if (enemyList[i].isActive == true)
                            {
                                Nullable<float> enemyInAllyFiringRange;
                                enemyInAllyFiringRange = allyList[ally].allyRay.Intersects(enemyList[i].boundingSphere);

                                if (enemyInAllyFiringRange != null && StoryManager.currentCheckpoint != 22)
                                {
                                    double millisecondsAlly;
                                    millisecondsAlly = gameTime.TotalGameTime.TotalMilliseconds;

                                    if (millisecondsAlly - allyList[ally].lastAllyBulletTime > 150.0f)
                                    {
                                        Vector3 allyBulletSpawnPos;
                                        allyBulletSpawnPos = Vector3.Zero;

                                        // The muzzle is a local offset chosen by pilot number and
                                        // moved into world space by the ally's world matrix. Any
                                        // other pilot number fires from the ally's origin.
                                        if (allyList[ally].pilotNumber == 1)
                                        {
                                            allyBulletSpawnPos = new Vector3(-100, 600, -600);
                                        }

                                        else if (allyList[ally].pilotNumber == 2)
                                        {
                                            allyBulletSpawnPos = new Vector3(150, 600, -600);
                                        }

                                        allyBulletSpawnPos = Vector3.Transform(allyBulletSpawnPos, allyList[ally].World);
                                        Laserbolts.setup_and_fire(allyBulletSpawnPos, allyList[ally].direction, Color.Green, 3000.0f, false, false, true);
                                        allyList[ally].lastAllyBulletTime = millisecondsAlly;
                                        AudioManager.Play3DSoundEffect("spacesfx_mediumlaser", allyList[ally].position, ship.Position);
                                    }
                                }
                             }
                        }

                        // At checkpoint 24, allies whose aim ray crosses an active morena also
                        // shoot it, one at a time. An ally fires only while the other is not
                        // flagged isFireing, and its own flag clears on a later frame inside its
                        // 150 ms gap, which lets the other ally fire next.
                        if (StoryManager.currentCheckpoint == 24)
                        {
                            for (int i = 0; i < capitalList.Length; i++)
                            {
                                if (capitalList[i].isActive == true)
                                {
                                    if (capitalList[i].name == "morena" && capitalList[i].MorenaRayCollisionCheck(allyList[ally].allyRay))
                                    {
                                        double millisecondsAlly;
                                        millisecondsAlly = gameTime.TotalGameTime.TotalMilliseconds;

                                        if (millisecondsAlly - allyList[ally].lastAllyBulletTime > 150.0f)
                                        {
                                            if ((ally == 1 && allyList[0].isFireing == false) || (ally == 0 && allyList[1].isFireing == false))
                                            {
                                                Vector3 allyBulletSpawnPos;
                                                allyBulletSpawnPos = Vector3.Zero;

                                                if (allyList[ally].pilotNumber == 1)
                                                {
                                                    allyBulletSpawnPos = new Vector3(-100, 600, -600);
                                                }

                                                else if (allyList[ally].pilotNumber == 2)
                                                {
                                                    allyBulletSpawnPos = new Vector3(150, 600, -600);
                                                }

                                                allyBulletSpawnPos = Vector3.Transform(allyBulletSpawnPos, allyList[ally].World);
                                                Laserbolts.setup_and_fire(allyBulletSpawnPos, allyList[ally].direction, Color.Green, 3000.0f, false, false, true);
                                                allyList[ally].lastAllyBulletTime = millisecondsAlly;
                                                allyList[ally].isFireing = true;
                                                AudioManager.Play3DSoundEffect("spacesfx_mediumlaser", allyList[ally].position, ship.Position);
                                            }
                                            
                                        }

                                        else
                                        {
                                            allyList[ally].isFireing = false;
                                        }
                                    }
                                }
                                
                            }
                        }

                        // At checkpoint 25, allies that follow the player recompute their movement
                        // every frame rather than only on a formation order.
                        if (StoryManager.currentCheckpoint == 25)
                        {
                            if (allyList[ally].followingPlayer == true)
                            {
                                allyList[ally].refreshMovements = true;
                            }
                        }

                    }
                }

                // In levels one and two, once every enemy has been killed, the whole pool of 150
                // respawns around the ship.
                if (numOfAliveEnemies <= 0 && level <= 2)
                {
                    SpawnEnemies();
                }

                // Each active enemy updates its radar blip and flight. One with 1 health trails
                // smoke from a world-space offset above it.
                for (int x = 0; x < enemyList.Length; x++)
                {
                    if (enemyList[x].isActive == true)
                    {
                        enemyList[x].UpdateRadar(ship.Position);
                        enemyList[x].Update(gameTime, enemyList[x].thrust, cobra, xarian, glider);

                        if (enemyList[x].health == 1)
                        {
                            if (enemyList[x].name == "cobra")
                            {
                                UpdateSmokePlume(enemyList[x].position, new Vector3(0, 500, 70), false);
                            }

                            else
                            {
                                UpdateSmokePlume(enemyList[x].position, new Vector3(0, 500, 0), false);
                            }
                        }

                        Ray enemyFiringRay;
                        Nullable<float> intersection;
                        // An enemy fires when its forward ray crosses the player's large sphere,
                        // at most once every 350 ms per enemy, and never at checkpoint 22.
                        enemyFiringRay = new Ray(enemyList[x].position, enemyList[x].direction);
                        intersection = enemyFiringRay.Intersects(ship.boundingSphereLarge);

                        if (intersection != null)
                        {
                            double millisecondsEnemy;
                            millisecondsEnemy = gameTime.TotalGameTime.TotalMilliseconds;

                            if (millisecondsEnemy - enemyList[x].lastBulletTime > 350.0f && StoryManager.currentCheckpoint != 22)
                            {
                                Vector3 enemyBulletSpawnPos;
                                enemyBulletSpawnPos = Vector3.Zero;

                                // Shots alternate between two local muzzle points per model,
                                // switching after each shot. Gliders use the same point for both.
                                // An unknown name leaves the spawn point at the enemy's origin.
                                if (enemyList[x].canon == 1)
                                {
                                    if (enemyList[x].name == "cobra")
                                    {
                                        enemyBulletSpawnPos = new Vector3(660, 650, -500);
                                    }

                                    else if (enemyList[x].name == "xarian")
                                    {
                                        enemyBulletSpawnPos = new Vector3(1280, 550, 300);
                                    }

                                    else if (enemyList[x].name == "glider")
                                    {
                                        enemyBulletSpawnPos = new Vector3(0, -400, 600);
                                    }
                                }

                                if (enemyList[x].canon == 2)
                                {
                                    if (enemyList[x].name == "cobra")
                                    {
                                        enemyBulletSpawnPos = new Vector3(-740, 650, -500);
                                    }

                                    else if (enemyList[x].name == "xarian")
                                    {
                                        enemyBulletSpawnPos = new Vector3(-1250, 550, 300);
                                    }

                                    else if (enemyList[x].name == "glider")
                                    {
                                        enemyBulletSpawnPos = new Vector3(0, -400, 600);
                                    }
                                }

                                enemyBulletSpawnPos = Vector3.Transform(enemyBulletSpawnPos, enemyList[x].World);
                                Laserbolts.setup_and_fire(enemyBulletSpawnPos, enemyList[x].direction, Color.Red, 3000.0f, false, true, false);
                                AudioManager.PlayEnemyLaserSoundEffect(enemyList[x].name, enemyBulletSpawnPos, ship.Position);

                                if (enemyList[x].canon == 1)
                                {
                                    enemyList[x].canon = 2;
                                }

                                else
                                {
                                    enemyList[x].canon = 1;
                                }

                                enemyList[x].lastBulletTime = millisecondsEnemy;
                            }
                        }

                        // speedTimer counts down one per update here, and UpdateMovement is given
                        // the shared Random.
                        enemyList[x].speedTimer--;
                        enemyList[x].UpdateMovement(random);
                    }
                }

                // Explosion emitters advance after all of this frame's kills, so an emitter added
                // earlier in the frame emits in the same update.
                UpdateProjectiles(gameTime);

                // Ramming: the first active, named enemy whose small sphere touches the ship and
                // that is not already escaping costs the enemy a point of health. The player also
                // loses a point, unless invincibility is active or the checkpoint is 22. The ship
                // bounces back and the camera is kicked, then the loop stops, so at most one ram
                // counts per frame.
                for (int i = 0; i < enemyList.Length; i++)
                {
                    if (enemyList[i].isActive == true && ship.health > 0)
                    {
                        if ((enemyList[i].smallBoundingSphere.Intersects(ship.boundingSphere) && enemyList[i].name != null) && enemyList[i].accelerateEscape == 0)
                        {
                            if (visuals.powerUpTimer <= 0 || visuals.activePowerUp != "Invincibility")
                            {
                                if (StoryManager.currentCheckpoint != 22)
                                {
                                    ship.health--;
                                }
                            }

                            enemyList[i].health--;
                            AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                            vibrationTimer = 25;
                            ship.Velocity = -ship.Velocity;
                            camera.velocity = -(camera.Velocity * 2.0f);

                            // A rammed enemy that dies explodes 550 units above and 500 units
                            // along −Z from its position, and it is credited to the player: kill
                            // counts plus one power-up point, up to 10.
                            if (enemyList[i].health <= 0)
                            {
                                activeExplosion = true;

                                if (activeExplosion)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 enemyDeathExplosion;
                                    enemyDeathExplosion = enemyList[i].position;
                                    enemyDeathExplosion.Y += 550.0f;
                                    enemyDeathExplosion.Z -= 500.0f;
                                    UpdateExplosions(gameTime, enemyDeathExplosion);
                                    AudioManager.Play3DExplosionSoundEffect(enemyList[i].position, ship.Position);
                                }

                                numOfAliveEnemies--;
                                enemiesDestroyed++;
                                enemiesDestroyedThisLevel++;

                                // The power-up meter caps at 10, and the available sound plays on
                                // the kill that reaches exactly 10.
                                if (visuals.powerupMeter < 10)
                                {
                                    visuals.powerupMeter++;

                                    if (visuals.powerupMeter == 10)
                                    {
                                        AudioManager.PlaySoundEffect("sfx_powerupavailable");
                                    }
                                }

                                enemyList[i].isActive = false;
                            }

                            else
                            {
                                // A surviving rammed enemy is put into escape. The ram test skips
                                // escaping enemies, so it is not counted again while the two still
                                // overlap.
                                enemyList[i].accelerateEscape = 1;
                            }

                            // If the ram killed the player, the death explosion spawns 600 units
                            // above and 500 along −Z, and the engine stops.
                            if (ship.health <= 0)
                            {
                                timeToNextProjectile = TimeSpan.Zero;
                                Vector3 playerDeathExplosion;
                                playerDeathExplosion = ship.Position;
                                playerDeathExplosion.Y += 600.0f;
                                playerDeathExplosion.Z -= 500.0f;
                                UpdateExplosions(gameTime, playerDeathExplosion);
                                AudioManager.StopPlayerEngine();
                                AudioManager.Play3DExplosionSoundEffect(ship.Position, camera.Position);
                                break;
                            }

                            else if ((ship.health == 2 && difficulty == 2) || (ship.health == 3 && difficulty == 1))
                            {
                                // The low-health alarm sounds at health 3 on difficulty 1 and at
                                // health 2 on difficulty 2.
                                AudioManager.PlayAlarm();
                            }

                            break;
                        }

                        //enemy and ally collision
                        for (int ally = 0; ally < allyList.Length; ally++)
                        {
                            // The ally sphere is the ghoul's first mesh radius times 37, centred
                            // 400 units above the ally. A touching enemy loses health on every
                            // frame the two overlap, and dies, or starts escaping, just as with a
                            // ram, but without any kill credit.
                            if (allyList[ally].isActive == true)
                            {
                                BoundingSphere allyCollisionSphere;
                                allyCollisionSphere = new BoundingSphere(allyList[ally].position, ghoul.Meshes[0].BoundingSphere.Radius * 37);
                                allyCollisionSphere.Center = allyList[ally].position + Vector3.Up * 400;

                                if (allyCollisionSphere.Intersects(enemyList[i].smallBoundingSphere))
                                {
                                    enemyList[i].health--;

                                    if (enemyList[i].health <= 0)
                                    {
                                        activeExplosion = true;

                                        if (activeExplosion)
                                        {
                                            timeToNextProjectile = TimeSpan.Zero;
                                            Vector3 enemyDeathExplosion;
                                            enemyDeathExplosion = enemyList[i].position;
                                            enemyDeathExplosion.Y += 550.0f;
                                            enemyDeathExplosion.Z -= 500.0f;
                                            UpdateExplosions(gameTime, enemyDeathExplosion);

                                            AudioManager.Play3DExplosionSoundEffect(enemyList[i].position, ship.Position);
                                        }

                                        numOfAliveEnemies--;
                                        enemyList[i].isActive = false;
                                    }

                                    else
                                    {
                                        enemyList[i].accelerateEscape = 1;
                                    }

                                    // Allies take collision damage only from checkpoint 23. Before
                                    // that they push enemies without being hurt.
                                    if (StoryManager.currentCheckpoint >= 23)
                                    {
                                        allyList[ally].health--;
                                    }

                                    // At 0 health an ally explodes and plays the death sound
                                    // chosen by its slot index.
                                    if (allyList[ally].health <= 0)
                                    {                                        
                                        activeExplosion = true;

                                        if (activeExplosion)
                                        {
                                            timeToNextProjectile = TimeSpan.Zero;
                                            Vector3 allyDeathExplosion;
                                            allyDeathExplosion = allyList[ally].position;
                                            allyDeathExplosion.Y += 600.0f;
                                            allyDeathExplosion.Z -= 500.0f;
                                            UpdateExplosions(gameTime, allyDeathExplosion);
                                            AudioManager.Play3DExplosionSoundEffect(allyList[ally].position, ship.Position);

                                            if (ally == 0)
                                            {
                                                AudioManager.PlaySoundEffect("castordeath");
                                            }

                                            else if (ally == 1)
                                            {
                                                AudioManager.PlaySoundEffect("corvusdeath");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // ally forced collision with player
                for (int i = 0; i < allyList.Length; i++)
                {
                    // An ally that is not following the player and not changing command, and that
                    // touches the ship, is sent into escape, and both ships bounce as in a ram,
                    // without any damage.
                    if (allyList[i].isActive == true && allyList[i].followingPlayer == false && allyList[i].changingToNewCommand == false)
                    {
                        BoundingSphere allyCollisionSphere;
                        allyCollisionSphere = new BoundingSphere(allyList[i].position, ghoul.Meshes[0].BoundingSphere.Radius * 37);
                        allyCollisionSphere.Center = allyList[i].position + Vector3.Up * 400;

                        if (allyCollisionSphere.Intersects(ship.boundingSphere))
                        {
                            allyList[i].accelerateEscape = 1;
                            AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                            vibrationTimer = 25;
                            ship.Velocity = -ship.Velocity;
                            camera.velocity = -(camera.Velocity * 2.0f);
                        }
                    }
                }

                // Bolt movement and bolt hits are resolved last, after all units have moved and
                // fired this frame.
                UpdateBullets(moveSpeed, gameTime);

                if (debugMode == 1)
                {
                    UpdateFrameCounter(gameTime);
                }

                // base.Update is what advances the particle systems and other components during
                // play.
                base.Update(gameTime);
            }

            #endregion

            #region Pause Menu

            // Pause menu: sets its presence code, reads menu input once the entry cooldown is
            // clear, and handles resume, save and quit.
            if (gameMode == "pauseMenu")
            {
                if (gamer != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = (GamerPresenceMode)48;
                }

                // Menu navigation waits until the D-pad, the arrow keys and the left stick are all
                // neutral after entering, so the input that opened the pause does not also move
                // the cursor.
                if (modeSwitchCooldown != 1)
                {
                    visuals.UpdatePauseMenu(currentGamePadState, currentKeyboardState);
                }

                else
                {
                    if (currentGamePadState.DPad.Up == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.Up))
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.Down))
                        {
                            if (currentGamePadState.ThumbSticks.Left == Vector2.Zero)
                            {
                                modeSwitchCooldown = 0;
                            }
                        }
                    }
                }

                // Start or P resumes, but only after the latch shows that the press which paused
                // has been released. The gameplay bloom preset, music, engine and voice-over all
                // come back.
                if (currentGamePadState.Buttons.Start == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.P))
                {
                    if (startButtonPressed == 0)
                    {
                        gameMode = "gameMode";
                        bloom.Settings = BloomSettings.PresetSettings[5];
                        startButtonPressed = 1;
                        AudioManager.ResumeMusic();
                        AudioManager.ResumePlayerEngine();
                        AudioManager.ResumeVO();
                    }
                }

                if (currentGamePadState.Buttons.Start == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.P))
                {
                    startButtonPressed = 0;
                }

                // A or Enter acts on the highlighted item. Item 1 resumes with the entry cooldown
                // set, so the same A does not fire. Item 2 opens the save screen if a profile is
                // signed in, and the sign-in Guide otherwise. Item 3 fades to the main menu,
                // except while the intro-to-game fade is running.
                if (currentGamePadState.Buttons.A == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.Enter))
                {
                    if (aButtonPressed == 0 && visuals.selectedMenuItem == 1)
                    {
                        gameMode = "gameMode";
                        bloom.Settings = BloomSettings.PresetSettings[5];
                        modeSwitchCooldown = 1;
                        AudioManager.ResumeMusic();
                        AudioManager.ResumePlayerEngine();
                        AudioManager.ResumeVO();
                    }

                    else if (aButtonPressed == 0 && visuals.selectedMenuItem == 2)
                    {
                        if (gamer != null)
                        {
                            gameMode = "saveGame";
                            visuals.preDataLoaded = false;
                            visuals.dataSaved = false;
                            visuals.dataLoaded = false;
                            visuals.selectedLoadSaveItem = 1;
                            visuals.loadSaveGameColor = Color.Transparent;
                            AudioManager.PlaySoundEffect("sfx_menuselect");
                        }

                        else
                        {
                            try
                            {
                                Guide.ShowSignIn(1, false);
                            }

                            catch
                            {
                            }
                        }
                    }

                    else if (aButtonPressed == 0 && visuals.selectedMenuItem == 3 && !transitionIntroToGame)
                    {
                        gameMode = "transition";
                        transitionPauseToMenu = true;
                        modeSwitchCooldown = 1;
                        visuals.selectedMenuItem = 1;
                        visuals.menuSelectedColor = Color.Red;
                        visuals.menuShipsPosition = visuals.menuShipsPositionReset;
                        exitedGame = 1;
                        AudioManager.StopVO();
                        AudioManager.StopPlayerEngine();
                    }

                    base.Update(gameTime);
                }

                if (currentGamePadState.Buttons.A == ButtonState.Released && currentKeyboardState.IsKeyUp(Keys.Enter))
                {
                    aButtonPressed = 0;
                }

                base.Update(gameTime);
            }

            #endregion

            #region Save Game

            // Records which pilots are still active, so the save stores wingmate losses, then runs
            // the shared load/save screen. An exception, or a missing or unready device, drops
            // back to the pause menu.
            if (gameMode == "saveGame")
            {
                bool allyOneStatus = false;
                bool allyTwoStatus = false;

                for (int i = 0; i < allyList.Length; i++)
                {
                    if (allyList[i].pilotNumber == 1)
                    {
                        if (allyList[i].isActive == true)
                        {
                            allyOneStatus = true;
                        }

                        else
                        {
                            allyOneStatus = false;
                        }
                    }

                    else if (allyList[i].pilotNumber == 2)
                    {
                        if (allyList[i].isActive == true)
                        {
                            allyTwoStatus = true;
                        }

                        else
                        {
                            allyTwoStatus = false;
                        }
                    }
                }

                try
                {
                    visuals.UpdateLoadSaveScreen(currentKeyboardState, currentGamePadState, gameMode, levelsUnlocked, StoryManager.currentCheckpoint, ship.Name, enemiesDestroyed, enemiesDestroyedThisLevel, allyOneStatus, allyTwoStatus, shotsFired);
                }

                catch
                {
                    gameMode = "pauseMenu";
                    visuals.preDataLoaded = false;
                    visuals.dataSaved = false;
                    visuals.dataLoaded = false;
                    visuals.selectedLoadSaveItem = 1;
                    visuals.loadSaveGameColor = Color.Transparent;
                }

                if (GameData.SaveDevice == null || !GameData.SaveDevice.IsReady)
                {
                    gameMode = "pauseMenu";
                }

                // Leaving the save screen returns to the pause menu, except after the final
                // mission, when the ship, camera, power-up timer and mission state are reset and
                // the fade to the main menu starts.
                if (visuals.cueSaveLoadModeSwitch == 1 && !gameBeatenSave)
                {
                    visuals.cueSaveLoadModeSwitch = 0;
                    gameMode = "pauseMenu";
                }

                else if (visuals.cueSaveLoadModeSwitch == 1 && gameBeatenSave)
                {
                    gameBeatenSave = false;
                    gameMode = "transition";
                    transitionMissionToMenu = true;
                    visuals.menuSelectedColor = Color.Red;
                    visuals.menuShipsPosition = visuals.menuShipsPositionReset;
                    ship.Reset();
                    ship.Update(gameTime, activeController, ghoul, numa, jarter);
                    camera.Reset();
                    camera.SetPositionToDefault();
                    UpdateCameraChaseTarget();
                    camera.Update(gameTime);
                    exitedGame = 1;
                    visuals.powerUpTimer = 0;
                    StoryManager.missionAccomplished = false;
                    modeSwitchCooldown = 1;
                    visuals.cueSaveLoadModeSwitch = 0;
                    StoryManager.ResetVOData();
                    AudioManager.StopMusic();
                }

                base.Update(gameTime);
            }

            #endregion

            #region Mission Accomplished

            // Mission-accomplished screen: award checks run every frame on this screen, using the
            // ship, level, difficulty, total kills and whether the campaign counts as complete.
            if (gameMode == "missionAccomplished")
            {
                if (gamer != null)
                {
                    Gamer.SignedInGamers[activeController].Presence.PresenceMode = (GamerPresenceMode)32;
                }

                // campaignComplete needs both wingmates active, except in level three, where it is
                // true regardless.
                bool campaignComplete = false;
                int allyCount = 0;

                for (int i = 0; i < allyList.Count(); i++)
                {
                    if (allyList[i].pilotNumber == 1 && allyList[i].isActive == true)
                    {
                        allyCount++;
                    }

                    if (allyList[i].pilotNumber == 2 && allyList[i].isActive == true)
                    {
                        allyCount++;
                    }
                }

                if (allyCount == 2 || level == 3)
                {
                    campaignComplete = true;
                }

                Awards.CheckAvailableAwards(ship.Name, level, difficulty, enemiesDestroyed, campaignComplete);

                // A advances once the entry cooldown has cleared. Except at checkpoint 35, this
                // moves on to the next level. For example, finishing level 1 gives level 2,
                // checkpoint 21, unlocks of at least 2, full health, a ResetGame(false) that keeps
                // the totals, and the level's spawns, followed by a fade into play.
                if (modeSwitchCooldown != 1)
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed || currentKeyboardState.IsKeyDown(Keys.A))
                    {
                        if (StoryManager.currentCheckpoint != 35)
                        {
                            // The level only goes up to 3. Unlocks follow the level just reached,
                            // and a replayed level does not lower them.
                            if (level <= 2)
                            {
                                level++;
                            }

                            if (level == 2)
                            {
                                StoryManager.currentCheckpoint = 21;
                            }

                            else if (level == 3)
                            {
                                StoryManager.currentCheckpoint = 31;
                            }

                            if (level > levelsUnlocked)
                            {
                                levelsUnlocked = level;
                            }
                            // Health is refilled before the reset. ResetGame(false) keeps the HUD
                            // and shotsFired, and shotsFired is zeroed when the fade into the next
                            // level finishes.
                            ship.health = healthFillUp;
                            ResetGame(false);
                            ship.Reset();
                            camera.Reset();
                            camera.SetPositionToDefault();
                            UpdateCameraChaseTarget();

                            if (level <= 2)
                            {
                                SpawnEnemies();
                            }

                            visuals.powerUpTimer = 0;

                            if (level == 2)
                            {
                                SpawnAllies(true, true);
                            }

                            // Capital ships are spawned for level two only before checkpoint 25.
                            // Since the checkpoint was just set to 21, level two always gets them
                            // here.
                            if (level == 2 && StoryManager.currentCheckpoint < 25)
                            {
                                SpawnCapitalShips();
                            }

                            if (level == 3)
                            {
                                ship.Position = new Vector3(-396767, 580577, -417973);
                                ship.Direction = Vector3.Right;
                                camera.SetPositionLevelThree();
                                UpdateCameraChaseTarget();
                                SpawnCapitalShips();
                            }

                            gameMode = "transition";
                            transitionMissionToGame = true;
                            StoryManager.missionAccomplished = false;
                            modeSwitchCooldown = 1;
                            StoryManager.ResetVOData();
                            AudioManager.StopMusic();
                        }
                        else
                        {
                            // After the final mission, the save screen opens with gameBeatenSave
                            // set. The save block then leads to the main menu rather than back to
                            // the pause menu.
                            gameBeatenSave = true;
                            gameMode = "saveGame";
                            visuals.preDataLoaded = false;
                            visuals.dataSaved = false;
                            visuals.dataLoaded = false;
                            visuals.selectedLoadSaveItem = 1;
                            visuals.loadSaveGameColor = Color.Transparent;
                            AudioManager.PlaySoundEffect("sfx_menuselect");
                        }
                    }
                }

                else
                {
                    // The entry cooldown set when this screen opened clears once A is released.
                    if (currentGamePadState.Buttons.A == ButtonState.Released)
                    {
                        modeSwitchCooldown = 0;
                    }
                }
            }

            #endregion

            // Transition upkeep runs whenever gameMode is "transition" or any fade flag is set.
            // After a fade's midpoint, gameMode already names the destination while the flag stays
            // set for the second half. The A latch clears once A is released, so a press made
            // during the transition cannot act afterwards.
            if (gameMode == "transition" || transitionLevelToGame || transitionGameToMenu || transitionPauseToMenu || transitionLevelToIntro || transitionIntroToGame || transitionGameToMission || transitionMissionToGame || transitionGameReset || transitionMissionToMenu)
            {
                UpdateTransitions(gameTime);

                if (aButtonPressed == 1)
                {
                    if (currentGamePadState.Buttons.A == ButtonState.Released)
                    {
                        aButtonPressed = 0;
                    }
                }
            }
        }

        #endregion

        #region Draw Game

        /// <summary>
        /// Paints in layers: first the screen for the current mode or transition step, then the 3D
        /// scene with bloom and the HUD, then the mission screen, and last the transition overlay.
        /// During a render-target transition, SetTransitions first redirects drawing into a target,
        /// and the mode tests below decide which screen goes into it.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Counts drawn frames, and UpdateFrameCounter turns the count into frames per second.
            if (debugMode == 1)
            {
                frameCounter++;
            }

            GraphicsDevice.Clear(Color.Black);

            // Binds the next capture target before anything else is drawn this frame.
            if (gameMode == "transition")
            {
                SetTransitions();
            }

            #region Main Menu

            // The main menu is drawn in its own modes, as the old or new screen of the
            // render-target transitions (step 1 when leaving it, step 2 when returning to it), and
            // during the second half of the fades back to it.
            if (gameMode == "mainMenu" || gameMode == "loadGame" || (transitionMenuToLevel && numOfTransitionRenderTargetsSet == 1 || transitionLevelToMenu && numOfTransitionRenderTargetsSet == 2 || transitionMenuToAwards && numOfTransitionRenderTargetsSet == 1 || transitionAwardsToMenu && numOfTransitionRenderTargetsSet == 2 || transitionGameToMenu && transitionFaderPhase == 2 || transitionPauseToMenu && transitionFaderPhase == 2 || transitionMissionToMenu && transitionFaderPhase == 2))
            {
                visuals.DrawMainMenu(startGame, loadGame, awards, exit, logo, pressStart, mainMenuShips, spriteBatch, spriteFontLarge, activeControllerSet);

                if (gameMode == "loadGame")
                {
                    visuals.DrawLoadSaveScreen(spriteBatch, spriteFont, loadSaveScreen);
                }
            }

            #endregion

            #region Awards

            // The awards screen is drawn as the new screen at step 2 when entering it and as the
            // old screen at step 1 when leaving it.
            if (gameMode == "awards" || (transitionMenuToAwards && numOfTransitionRenderTargetsSet == 2 || transitionAwardsToMenu && numOfTransitionRenderTargetsSet == 1))
            {
                visuals.DrawAwardMenu(spriteBatch, awardsMenu, awardsMenuSelect, awardsMenuLocked, awardsMenuUnlocked);

                if (messageBox.isActive)
                {
                    messageBox.DrawMessageBox(spriteBatch, spriteFont, messageBoxWindow);
                }
            }

            #endregion

            #region Ship Select and Level Select

            // The selection screen is drawn in its mode, at the matching capture steps, and during
            // the first half of the fades that leave it for the game or the intro.
            if (gameMode == "shipSelection" || (transitionMenuToLevel && numOfTransitionRenderTargetsSet == 2 || transitionLevelToMenu && numOfTransitionRenderTargetsSet == 1 || transitionLevelToGame && transitionFaderPhase == 1 || transitionLevelToIntro && transitionFaderPhase == 1))
            {
                visuals.DrawLevelSelectionScreen(levelSelectScreen, spriteBatch, spriteFont, selectArrow, lssLevelSelect, lssDifficulty, lssNormal, lssHardcore, lssShipSelect, lssLevelOne, lssLevelTwo, lssLevelThree, lssCheckpoint, levelsUnlocked);

                // The preview ship shows only while the cursor is between 21 and 29. The model
                // follows ship.Name, which Update copies from the selection each frame.
                if (visuals.levelShipSelectedItem < 30 && visuals.levelShipSelectedItem > 20)
                {
                    if (ship.Name == "ghoul")
                    {
                        DrawModel(ghoul, visuals.shipSelectWorld);
                    }

                    else if (ship.Name == "numa")
                    {
                        DrawModel(numa, visuals.shipSelectWorld);
                    }

                    else if (ship.Name == "jarter")
                    {
                        DrawModel(jarter, visuals.shipSelectWorld);
                    }
                }

                if (messageBox.isActive)
                {
                    messageBox.DrawMessageBox(spriteBatch, spriteFont, messageBoxWindow);
                }
            }

            #endregion

            #region Intro Scene

            // The intro scene is drawn in its mode and during the first half of the fade into
            // play.
            if (gameMode == "introScene" || (transitionIntroToGame && transitionFaderPhase == 1))
            {
                IntroScene.DrawIntroScene(spriteBatch, introSpriteFont, introBlackoutBox, introLayerOne, introLayerTwo, introLayerThree, introLayerFour, introLayerFive, introLogoOne, introLogoTwo, fadeTexture, introLineTexture);
            }

            #endregion

            // The 3D scene shows in play, pause and in-game saving, and during the halves of fades
            // where gameplay is on screen. A checkpoint reset shows it in both halves.
            if (gameMode == "gameMode" || gameMode == "pauseMenu" || (gameMode == "saveGame" && !gameBeatenSave) || gameMode == "purchaseScreen" || transitionLevelToGame && numOfTransitionRenderTargetsSet == 2 || transitionGameToMenu && transitionFaderPhase == 1 || transitionPauseToMenu && transitionFaderPhase == 1 || transitionIntroToGame && transitionFaderPhase == 2 || transitionGameToMission && transitionFaderPhase == 1 || transitionMissionToGame && transitionFaderPhase == 2 || transitionGameReset)
            {
                // Redirects the scene into bloom's own target. base.Draw below runs the
                // components, with bloom last, and that composites the glowing image back.
                bloom.BeginDraw();

                // Skyboxes
                if (level == 1)
                {
                    // The skybox goes first with depth off, so everything drawn later covers it.
                    // Level one uses the space sky and later levels the earth sky.
                    DrawSkybox(spaceSkybox, ship.World);
                }

                else if (level >= 2)
                {
                    DrawSkybox(earthSkybox, ship.World);
                }

                // Level scenery and AI ships are drawn before the player ship, bolts and
                // particles.
                DrawLevelAssets();
                DrawAIShips();

                if (gameMode == "gameMode")
                {
                    // Re-enables and shows the particle systems every gameplay frame, undoing the
                    // freeze applied when pausing.
                    explosionParticles.Enabled = true;
                    bigExplosionParticles.Enabled = true;
                    biggestExplosionParticles.Enabled = true;
                    explosionSmokeParticles.Enabled = true;
                    bigExplosionSmokeParticles.Enabled = true;
                    biggestExplosionSmokeParticles.Enabled = true;
                    smokePlumeParticles.Enabled = true;

                    explosionParticles.Visible = true;
                    bigExplosionParticles.Visible = true;
                    biggestExplosionParticles.Visible = true;
                    explosionSmokeParticles.Visible = true;
                    bigExplosionSmokeParticles.Visible = true;
                    biggestExplosionSmokeParticles.Visible = true;
                    smokePlumeParticles.Visible = true;
                }

                // Each particle system needs this frame's camera matrices before base.Draw renders
                // it.
                explosionParticles.SetCamera(camera.View, camera.Projection);
                bigExplosionParticles.SetCamera(camera.View, camera.Projection);
                biggestExplosionParticles.SetCamera(camera.View, camera.Projection);
                explosionSmokeParticles.SetCamera(camera.View, camera.Projection);
                bigExplosionSmokeParticles.SetCamera(camera.View, camera.Projection);
                biggestExplosionSmokeParticles.SetCamera(camera.View, camera.Projection);
                smokePlumeParticles.SetCamera(camera.View, camera.Projection);
                projectileTrailParticles.SetCamera(camera.View, camera.Projection);

                // Player Ship
                if (ship.health > 0)
                {
                    // The player ship is hidden once health reaches 0, leaving only the explosion.
                    if (ship.Name == "ghoul")
                    {
                        DrawModel(ghoul, ship.World);
                    }

                    else if (ship.Name == "numa")
                    {
                        DrawModel(numa, ship.World);
                    }

                    else if (ship.Name == "jarter")
                    {
                        DrawModel(jarter, ship.World);
                    }
                }

                // Missiles and bolts are drawn after the opaque models; bolts use additive
                // blending with depth read but not written.
                DrawMissiles();
                DrawBullets();

                // Draws the components in DrawOrder, particles first and bloom last. The HUD below
                // is drawn after this, so it is not bloomed.
                base.Draw(gameTime);
                
                // Game Mode
                if (ship.health > 0 && gameMode == "gameMode")
                {
                    // The HUD shows only during live play: crosshair and lock state, power-up bar,
                    // health, objectives, radar blips and the rotating scope, the tutorial and the
                    // optional fps readout. DrawRadarBlips relies on this open SpriteBatch.
                    spriteBatch.Begin();

                    visuals.DrawCrosshair(crosshair, crosshairDetected, missileCrosshair, enemyInFireingRange, turnHUDRed, spriteBatch);
                    visuals.DrawHUD(spriteBatch, powerupBar, powerupSelect, rapidFireHUD, missilesHUD, invincibilityHUD, radar, powerUpContainer);
                    visuals.DrawHealthHUD(ship.health, difficulty, spriteBatch, ghoulWireframe);
                    StoryManager.DisplayObjectives(spriteBatch, spriteFont);
                    DrawRadarBlips();         
                    visuals.DrawRadarScope(spriteBatch, scopeColor, scopeRotation, radarScope);

                    if (visuals.saveFilePlayerIsANoob)
                    {
                        visuals.DrawTutorial(spriteBatch, spriteFont);
                    }

                    if (debugMode == 1)
                    {
                        string debug = string.Format("fps: {0}", frameRate);
                        spriteBatch.DrawString(spriteFont, debug, new Vector2(75, 100), Color.White);
                    }

                    spriteBatch.End();
                }

                else if (ship.health <= 0 && !StoryManager.weaponSystemsOffline)
                {
                    // The death screen shows over the scene while dead, unless StoryManager has
                    // weapons offline.
                    visuals.DrawDeathScreen(spriteBatch, deathScreen);
                }

                // The pause menu stays under the save screen while saving in play.
                if (gameMode == "pauseMenu" || gameMode == "saveGame")
                {
                    visuals.DrawPauseMenu(spriteBatch, pauseMenu, pauseMenuResume, pauseMenuSave, pauseMenuExit);

                    if (gameMode == "saveGame")
                    {
                        visuals.DrawLoadSaveScreen(spriteBatch, spriteFont, loadSaveScreen);
                    }
                }
            }

            #region Mission Accomplished
            // The mission screen is drawn in its mode, during the first half of the fades leaving
            // it, and under the save screen after the final mission.
            if (gameMode == "missionAccomplished" || (transitionMissionToGame && transitionFaderPhase == 1) || (transitionMissionToMenu && transitionFaderPhase == 1) || gameBeatenSave)
            {
                visuals.DrawMissionAccomplishedScreen(spriteBatch, spriteFont, missionAccomplished, enemiesDestroyed, shotsFired);

                if (gameBeatenSave)
                {
                    visuals.DrawLoadSaveScreen(spriteBatch, spriteFont, loadSaveScreen);
                }
            }

            #endregion

            // The transition overlay is drawn last, so it covers every other layer.
            if (gameMode == "transition" || transitionLevelToGame && transitionFaderPhase == 2 || transitionGameToMenu && transitionFaderPhase == 2 || transitionPauseToMenu && transitionFaderPhase == 2 || transitionLevelToIntro && transitionFaderPhase == 2 || transitionIntroToGame && transitionFaderPhase == 2 || transitionGameToMission && transitionFaderPhase == 2 || transitionMissionToGame && transitionFaderPhase == 2 || transitionGameReset && transitionFaderPhase == 2 || transitionMissionToMenu && transitionFaderPhase == 2)
            {
                DrawTransitions();
            }
        }
        #endregion

        #region Draw Functions

        /// <summary>
        /// Draws a model with BasicEffect lighting, combining each mesh's absolute bone transform
        /// with the given world matrix. The foreach casts every effect to BasicEffect, so models
        /// carrying the instancing effect cannot be drawn here. skyCity gets full white ambient
        /// light, and sheyKe takes its alpha from capitalList[3].ursaFade. Non-premultiplied
        /// blending is what lets that alpha fade the model.
        /// </summary>
        private void DrawModel(Model model, Matrix world)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.PreferPerPixelLighting = true;

                    if (model == skyCity)
                    {
                        effect.AmbientLightColor = Color.White.ToVector3();
                    }

                    if (model == sheyKe)
                    {
                        effect.Alpha = capitalList[3].ursaFade;
                    }

                    effect.World = transforms[mesh.ParentBone.Index] * world;
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                }

                // Depth testing and writing are switched on per mesh, because the skybox and the
                // bolts leave the device in other depth states.
                DepthStencilState dss = new DepthStencilState();
                dss.DepthBufferEnable = true;
                dss.DepthBufferWriteEnable = true;
                graphics.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
                graphics.GraphicsDevice.DepthStencilState = dss;
                mesh.Draw();
            }
        }

        /// <summary>
        /// Points the camera at the ship's position, heading and up vector. On every call it also
        /// sets the chase offset to (0, 1500, 4000) and the look-at offset to (−60, 500, 0), so
        /// these are the offsets in effect after any call.
        /// </summary>
        private void UpdateCameraChaseTarget()
        {
            camera.ChasePosition = ship.Position;
            camera.ChaseDirection = ship.Direction;
            camera.Up = ship.Up;
            camera.DesiredPositionOffset = new Vector3(0.0f, 1500.0f, 4000.0f);
            camera.LookAtOffset = new Vector3(-60.0f, 500.0f, 0.0f);
        }

        /// <summary>
        /// Bolts are blended additively: source colour plus destination colour, so overlapping
        /// bolts brighten. Alpha keeps the source value. DepthRead hides bolts behind geometry
        /// without letting them hide each other.
        /// </summary>
        private void DrawBullets()
        {
            BlendState storageState = new BlendState()
            {
                AlphaBlendFunction = BlendFunction.Add,
                AlphaSourceBlend = Blend.One,
                AlphaDestinationBlend = Blend.Zero,

                ColorBlendFunction = BlendFunction.Add,
                ColorSourceBlend = Blend.One,
                ColorDestinationBlend = Blend.One,
            };
            graphics.GraphicsDevice.BlendState = storageState;
            graphics.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;

            Laserbolts.draw(camera.View, camera.Projection, this.GraphicsDevice, laserShader);
        }

        /// <summary>
        /// Each missile is oriented along its current flight direction, using the ship's up vector.
        /// </summary>
        private void DrawMissiles()
        {
            for (int i = 0; i < missileList.Count; i++)
            {
                Matrix world;
                world = Matrix.CreateWorld(missileList[i].position, missileList[i].desiredDirection, ship.Up);
                DrawModel(this.missile, world);
            }
        }

        /// <summary>
        /// Steps every live bolt of the 70, then resolves hits according to its owner. Player bolts
        /// damage the first enemy hit and are stopped by active allies. Enemy bolts damage the
        /// player and any active ally they touch. Ally bolts damage the first enemy hit. Each bolt
        /// is a tiny sphere of radius 0.05 at its position.
        /// </summary>
        private void UpdateBullets (float moveSpeed, GameTime gameTime)
        {
            for (int x = 0; x < 70; x++)
            {
                if (Laserbolts.bolt[x].alive == true)
                {
                    Laserbolts.bolt[x].update(camera.Position);

                    if (Laserbolts.bolt[x].playersBolt == true)
                    {
                        BoundingSphere boltBoundingSphere;
                        boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[x].world_matrix.Translation, 0.05f);
                        int boltHits = 0;

                        // Only the first enemy in slot order takes the hit; the break keeps one
                        // bolt from damaging two enemies.
                        for (int i = 0; i < enemyList.Length; i++)
                        {
                            if (enemyList[i].isActive == true)
                            {
                                if (enemyList[i].largeBoundingSphere.Intersects(boltBoundingSphere))
                                {
                                    // A bolt always costs 1 health. The kill credits the player's
                                    // counts and power-up meter just as a missile kill does.
                                    enemyList[i].health--;

                                    if (enemyList[i].health <= 0)
                                    {
                                        activeExplosion = true;

                                        if (activeExplosion)
                                        {
                                            timeToNextProjectile = TimeSpan.Zero;
                                            Vector3 enemyDeathExplosion;
                                            enemyDeathExplosion = enemyList[i].position;
                                            enemyDeathExplosion.Y += 550.0f;
                                            enemyDeathExplosion.Z -= 500.0f;
                                            UpdateExplosions(gameTime, enemyDeathExplosion);
                                            AudioManager.Play3DExplosionSoundEffect(enemyList[i].position, ship.Position);
                                        }

                                        numOfAliveEnemies--;
                                        enemiesDestroyed++;
                                        enemiesDestroyedThisLevel++;

                                        if (visuals.powerupMeter < 10)
                                        {
                                            visuals.powerupMeter++;

                                            if (visuals.powerupMeter == 10)
                                            {
                                                AudioManager.PlaySoundEffect("sfx_powerupavailable");
                                            }
                                        }

                                        enemyList[i].isActive = false;
                                    }

                                    boltHits = 1;
                                    break;
                                }
                            }
                        } //enemy

                        for (int i = 0; i < allyList.Length; i++)
                        {
                            BoundingSphere allyCollisionSphere;
                            allyCollisionSphere = new BoundingSphere(allyList[i].position, ghoul.Meshes[0].BoundingSphere.Radius * 37);
                            allyCollisionSphere.Center = allyList[i].position + Vector3.Up * 400;

                            // Player bolts also vanish on living allies. The ally is not hurt,
                            // but the shot is still blocked.
                            if (allyList[i].isActive && allyCollisionSphere.Intersects(boltBoundingSphere))
                            {
                                boltHits = 1;
                            }
                        } // ally

                        if (boltHits == 1)
                        {
                            Laserbolts.bolt[x].alive = false;
                        }
                    }

                    // An enemy bolt that touches the living player costs 1 health, unless
                    // invincibility is active or the checkpoint is 22. It always rumbles for 20
                    // updates and is consumed.
                    if (Laserbolts.bolt[x].enemysBolt == true)
                    {
                        BoundingSphere boltBoundingSphere;
                        boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[x].world_matrix.Translation, 0.05f);
                        int boltHits = 0;

                        if (boltBoundingSphere.Intersects(ship.boundingSphere) && ship.health > 0)
                        {
                            if (visuals.powerUpTimer <= 0 || visuals.activePowerUp != "Invincibility")
                            {
                                if (StoryManager.currentCheckpoint != 22)
                                {
                                    ship.health--;
                                }
                            }
                           
                            AudioManager.PlaySoundEffect("spacesfx_laserimpact");
                            vibrationTimer = 20;

                            if (ship.health <= 0)
                            {
                                timeToNextProjectile = TimeSpan.Zero;
                                Vector3 playerDeathExplosion;
                                playerDeathExplosion = ship.Position;
                                playerDeathExplosion.Y += 600.0f;
                                playerDeathExplosion.Z -= 500.0f;
                                UpdateExplosions(gameTime, playerDeathExplosion);
                                AudioManager.StopPlayerEngine();
                                AudioManager.Play3DExplosionSoundEffect(ship.Position, camera.Position);
                            }

                            else if ((ship.health == 2 && difficulty == 2) || (ship.health == 3 && difficulty == 1))
                            {
                                AudioManager.PlayAlarm();
                            }

                            boltHits = 1;
                        }

                        // An enemy bolt touching an active ally is consumed. The ally loses health
                        // only from checkpoint 23, and explodes at 0 with the death sound for its
                        // slot.
                        for  (int ally = 0; ally < allyList.Length; ally++)
                        {
                            if (allyList[ally].isActive == true)
                            {
                                BoundingSphere allyCollisionSphere;
                                allyCollisionSphere = new BoundingSphere(allyList[ally].position, ghoul.Meshes[0].BoundingSphere.Radius * 37);
                                allyCollisionSphere.Center = allyList[ally].position + Vector3.Up * 400;

                                if (allyCollisionSphere.Intersects(boltBoundingSphere))
                                {
                                    if (StoryManager.currentCheckpoint >= 23)
                                    {
                                        allyList[ally].health--;
                                    }

                                    if (allyList[ally].health <= 0)
                                    {
                                        activeExplosion = true;

                                        if (activeExplosion)
                                        {
                                            timeToNextProjectile = TimeSpan.Zero;
                                            Vector3 allyDeathExplosion;
                                            allyDeathExplosion = allyList[ally].position;
                                            allyDeathExplosion.Y += 600.0f;
                                            allyDeathExplosion.Z -= 500.0f;
                                            UpdateExplosions(gameTime, allyDeathExplosion);
                                            AudioManager.Play3DExplosionSoundEffect(allyList[ally].position, ship.Position);

                                            if (ally == 0)
                                            {
                                                AudioManager.PlaySoundEffect("castordeath");
                                            }

                                            else if (ally == 1)
                                            {
                                                AudioManager.PlaySoundEffect("corvusdeath");
                                            }
                                        }
                                    }

                                    boltHits = 1;
                                }
                            }                            
                        }

                        if (boltHits == 1)
                        {
                            Laserbolts.bolt[x].alive = false;
                        }
                    }

                    // Ally bolts kill enemies without crediting the player's counts or power-up
                    // meter.
                    if (Laserbolts.bolt[x].allysBolt == true)
                    {
                        BoundingSphere boltBoundingSphere;
                        boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[x].world_matrix.Translation, 0.05f);
                        int boltHits = 0;

                        for (int i = 0; i < enemyList.Length; i++)
                        {
                            if (enemyList[i].isActive == true)
                            {
                                if (enemyList[i].largeBoundingSphere.Intersects(boltBoundingSphere))
                                {
                                    enemyList[i].health--;

                                    if (enemyList[i].health <= 0)
                                    {
                                        activeExplosion = true;

                                        if (activeExplosion)
                                        {
                                            timeToNextProjectile = TimeSpan.Zero;
                                            Vector3 enemyDeathExplosion;
                                            enemyDeathExplosion = enemyList[i].position;
                                            enemyDeathExplosion.Y += 550.0f;
                                            enemyDeathExplosion.Z -= 500.0f;
                                            UpdateExplosions(gameTime, enemyDeathExplosion);
                                            AudioManager.Play3DExplosionSoundEffect(enemyList[i].position, ship.Position);
                                        }

                                        numOfAliveEnemies--;
                                        enemyList[i].isActive = false;
                                    }

                                    boltHits = 1;
                                    break;
                                }
                            }
                        }

                        if (boltHits == 1)
                        {
                            Laserbolts.bolt[x].alive = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each missile: re-aim at its target, move 1000 units, spend 100 from the timer, write
        /// the copy back, then test it against enemies. A hit kills outright and credits the
        /// player. The missile leaves a smoke puff every update, and it is removed, with a sound,
        /// on a hit or when its timer runs out; a timed-out missile also bursts.
        /// </summary>
        private void UpdateMissiles(GameTime gameTime)
        {
            int missileHit = 0;

            for (int i = 0; i < missileList.Count; i++)
            {
                missileHit = 0;
                Missile missile = missileList[i];

                // Homing re-aims every update along the line to the target slot's current
                // position, so the missile turns instantly instead of steering gradually.
                if (missile.enemyToFollow != 0)
                {
                    for (int x = 0; x < enemyList.Length; x++)
                    {
                        if (x == missile.enemyToFollow)
                        {
                            missile.desiredDirection = enemyList[x].position - missile.position;
                            missile.desiredDirection.Normalize();
                            break;
                        }
                    }
                }

                MoveForward(ref missile.position, missile.desiredDirection, 1000);
                missile.timer = missile.timer - 100;
                // The moved copy is written back before the hit tests, so the list holds the new
                // position even if a hit ends this iteration.
                missileList[i] = missile;
                BoundingSphere missileBoundingSphere;
                // The missile's hit sphere is its first mesh radius scaled by 5.
                missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                for (int x = 0; x < enemyList.Length; x++)
                {
                    if (enemyList[x].isActive == true)
                    {
                        if (missileBoundingSphere.Intersects(enemyList[x].largeBoundingSphere))
                        {
                            enemyList[x].health = 0;
                            activeExplosion = true;

                            if (activeExplosion)
                            {
                                timeToNextProjectile = TimeSpan.Zero;
                                Vector3 enemyDeathExplosion;
                                enemyDeathExplosion = enemyList[x].position;
                                enemyDeathExplosion.Y += 550.0f;
                                enemyDeathExplosion.Z -= 500.0f;
                                UpdateExplosions(gameTime, enemyDeathExplosion);
                            }

                            numOfAliveEnemies--;
                            enemiesDestroyed++;
                            enemiesDestroyedThisLevel++;

                            if (visuals.powerupMeter < 10)
                            {
                                visuals.powerupMeter++;

                                if (visuals.powerupMeter == 10)
                                {
                                    AudioManager.PlaySoundEffect("sfx_powerupavailable");
                                }
                            }

                            enemyList[x].isActive = false;
                            missileHit = 1;
                            break;
                        }
                    }
                }

                // The smoke offset is added in world space, 300 units along +X, whatever direction
                // the missile is flying.
                UpdateSmokePlume(missile.position, new Vector3(300, 0, 0), false);

                // A timed-out missile spawns its own burst. A missile that hit relies on the
                // enemy's explosion. Removal then decrements i so that the missile shifted into
                // this index is not skipped.
                if (missileList[i].timer <= 0 && missileHit == 0)
                {
                    timeToNextProjectile = TimeSpan.Zero;
                    UpdateExplosions(gameTime, missile.position);                   
                    AudioManager.Play3DSoundEffect("spacesfx_missileexplode", missileList[i].position, ship.Position);
                    missileList.RemoveAt(i);
                    i--;
                }

                else if (missileHit == 1)
                {
                    AudioManager.Play3DSoundEffect("spacesfx_missileexplode", missileList[i].position, ship.Position);
                    missileList.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Moves the position along the direction by the given distance.
        /// </summary>
        private void MoveForward(ref Vector3 position, Vector3 direction, float speed)
        {
            position += direction * speed;
        }

        /// <summary>
        /// Scales the skybox 1000 times and centres it on the ship each frame, so it never comes
        /// closer as the ship moves. Depth testing and writing are off, so it must be drawn before
        /// any other 3D content.
        /// </summary>
        private void DrawSkybox(Model model, Matrix world)
        {
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    Matrix[] arrayMatrix = new Matrix[model.Bones.Count];
                     
                    model.CopyAbsoluteBoneTransformsTo(arrayMatrix); 
                    world = arrayMatrix[mesh.ParentBone.Index] * Matrix.CreateScale(1000f) * Matrix.CreateTranslation(ship.Position);

                    effect.PreferPerPixelLighting = true;
                    effect.World = transforms[mesh.ParentBone.Index] * world;
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                }

                DepthStencilState dss = new DepthStencilState();
                dss.DepthBufferEnable = false;
                dss.DepthBufferWriteEnable = false;
                graphics.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
                graphics.GraphicsDevice.DepthStencilState = dss;
                mesh.Draw();
            }
        }

        /// <summary>
        /// Adds one explosion emitter using the standard particle pair once the shared countdown
        /// has run out, then pushes the countdown one second ahead. Callers zero the countdown
        /// first, so each death spawns at once even if another explosion happened less than a
        /// second ago.
        /// </summary>
        private void UpdateExplosions(GameTime gameTime, Vector3 startingPosition)
        {
            timeToNextProjectile -= gameTime.ElapsedGameTime;

            if (timeToNextProjectile <= TimeSpan.Zero)
            {
                projectiles.Add(new Projectile(explosionParticles, explosionSmokeParticles, projectileTrailParticles, startingPosition));
                timeToNextProjectile += TimeSpan.FromSeconds(1);
            }
        }

        /// <summary>
        /// Same as UpdateExplosions but with the big particle pair, used for the tower base and the
        /// jammers.
        /// </summary>
        private void UpdateBigExplosions(GameTime gameTime, Vector3 startingPosition)
        {
            timeToNextProjectile -= gameTime.ElapsedGameTime;

            if (timeToNextProjectile <= TimeSpan.Zero)
            {
                projectiles.Add(new Projectile(bigExplosionParticles, bigExplosionSmokeParticles, projectileTrailParticles, startingPosition));
                timeToNextProjectile += TimeSpan.FromSeconds(1);
            }
        }

        /// <summary>
        /// Same as UpdateExplosions but with the biggest particle pair, used for capital-ship
        /// wrecks.
        /// </summary>
        private void UpdateBiggestExplosions(GameTime gameTime, Vector3 startingPosition)
        {
            timeToNextProjectile -= gameTime.ElapsedGameTime;

            if (timeToNextProjectile <= TimeSpan.Zero)
            {
                projectiles.Add(new Projectile(biggestExplosionParticles, biggestExplosionSmokeParticles, projectileTrailParticles, startingPosition));
                timeToNextProjectile += TimeSpan.FromSeconds(1);
            }
        }

        /// <summary>
        /// Removes finished emitters in place; the index advances only when the current emitter is
        /// kept, so no emitter is skipped after a removal.
        /// </summary>
        private void UpdateProjectiles(GameTime gameTime)
        {
            int i = 0;

            while (i < projectiles.Count)
            {
                if (!projectiles[i].Update(gameTime))
                {
                    projectiles.RemoveAt(i);
                }

                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// For other ships, the offset is added to the world position. For the player, the offset
        /// is a point in ship space moved into the world by ship.World, so it turns with the ship.
        /// Each puff starts with zero velocity.
        /// </summary>
        private void UpdateSmokePlume(Vector3 position, Vector3 offset, bool isPlayer)
        {
            Vector3 velocity = Vector3.Zero;
            Vector3 particlePosition;

            if (isPlayer == false)
            {
                particlePosition = position;
                particlePosition += offset;
                smokePlumeParticles.AddParticle(particlePosition, velocity);
            }

            if (isPlayer == true)
            {
                particlePosition = offset;
                particlePosition = Vector3.Transform(particlePosition, ship.World);

                smokePlumeParticles.AddParticle(particlePosition, velocity);
            }
        }
        
        #endregion
        #region Functions

        /// <summary>
        /// Respawns every enemy slot, including ones still alive, and sets the alive tally to the
        /// full slot count.
        /// </summary>
        private void SpawnEnemies()
        {
            numOfAliveEnemies = 0;
            for (int i = 0; i < enemyList.Length; i++)
            {
                enemyList[i].Spawn(random, ship.Position, level, i);
                numOfAliveEnemies++;
            }
        }

        /// <summary>
        /// Indices 0 to 2 spawn only in level two, with the first flag set. Index 3 spawns on every
        /// call, on any level, with the second flag set. Outside level two, slots 0 to 2 keep
        /// whatever state they had, which ResetGame sets inactive.
        /// </summary>
        private void SpawnCapitalShips()
        {
            for (int i = 0; i < capitalList.Length; i++)
            {
                if (i <= 2 && level == 2)
                {
                    capitalList[i].Spawn(random, true, false, i, level);
                }

                if (i == 3)
                {
                    capitalList[i].Spawn(random, false, true, i, level);
                }
            }
        }

        /// <summary>
        /// Spawns both slots near the ship along its heading, then deactivates any pilot whose
        /// alive flag is false, so wingmate losses carry over from saves and snapshots.
        /// </summary>
        private void SpawnAllies(bool allyOneAlive, bool allyTwoAlive)
        {
            for (int i = 0; i < allyList.Length; i++)
            { 
                allyList[i].Spawn(random, ship.Position, i, ship.Direction);

                if (allyList[i].pilotNumber == 1 && allyOneAlive == false)
                {
                    allyList[i].isActive = false;
                }

                if (allyList[i].pilotNumber == 2 && allyTwoAlive == false)
                {
                    allyList[i].isActive = false;
                }
            }
        }

        /// <summary>
        /// Clears bolts, missiles and particles, every unit's active flag, the objective display
        /// and voice-over data, the tutorial timers and the per-level kill count. With gameExited
        /// set, it also resets the HUD, shotsFired and the checkpoint to 11, as when quitting to
        /// the menu. After a mission, those totals are kept.
        /// </summary>
        private void ResetGame (bool gameExited)
        {
            for (int i = 0; i < 70; i++)
            {
                Laserbolts.bolt[i].alive = false;
            }

            missileList.Clear();

            if (gameExited)
            {
                visuals.ResetHUDValues();
                shotsFired = 0;
                StoryManager.currentCheckpoint = 11;
            }

            for (int i = 0; i < allyList.Count(); i++)
            {
                allyList[i].isActive = false;
            }

            for (int i = 0; i < enemyList.Count(); i++)
            {
                enemyList[i].isActive = false;
            }

            for (int i = 0; i < capitalList.Length; i++)
            {
                capitalList[i].isActive = false;
            }
            
            explosionParticles.RetireAllParticles();
            explosionSmokeParticles.RetireAllParticles();
            bigExplosionParticles.RetireAllParticles();
            bigExplosionSmokeParticles.RetireAllParticles();
            biggestExplosionParticles.RetireAllParticles();
            biggestExplosionSmokeParticles.RetireAllParticles();
            smokePlumeParticles.RetireAllParticles();

            StoryManager.objectiveDisplayTimer = 0;
            StoryManager.objectiveDisplayColor = new Color(0, 0, 0, 0);
            StoryManager.objectiveShadow = new Color(0, 0, 0, 0);

            StoryManager.ResetVOData();

            visuals.tutorialFillUpTimer = 700;
            visuals.tutorialPowerUpPurchased = false;
            visuals.tutorialPowerUpActivated = false;
            visuals.tutorialBackPressed = false;
            visuals.tutorialWingmatesCalled = false;
            visuals.tutorialSaveRemindTimer = 400;

            enemiesDestroyedThisLevel = 0;
        }

        /// <summary>
        /// Level one draws the lookout tower, and its base up to checkpoint 13. Level two draws the
        /// city at its level-two placement. Level three draws the sky city and each jammer whose
        /// health is still above 0.
        /// </summary>
        private void DrawLevelAssets()
        {
            if (level == 1)
            {
                if (StoryManager.currentCheckpoint <= 13)
                {
                    DrawModel(lookoutTowerBottom, LevelScenery.lookoutTowerWorld);
                }
                DrawModel(lookoutTowerMain, LevelScenery.lookoutTowerWorld);   
            }

            if (level == 2)
            {
                DrawModel(skyCity, LevelScenery.cityWorldLevelTwo);
            }

            if (level == 3)
            { 
                DrawModel(skyCity, LevelScenery.skyCityWorld);

                if (LevelScenery.jammerOneHealth > 0)
                {
                    DrawModel(jammer, LevelScenery.jammerOneWorld);
                }

                if (LevelScenery.jammerTwoHealth > 0)
                {
                    DrawModel(jammer, LevelScenery.jammerTwoWorld);
                }

                if (LevelScenery.jammerThreeHealth > 0)
                {
                    DrawModel(jammer, LevelScenery.jammerThreeWorld);
                }

                if (LevelScenery.jammerFourHealth > 0)
                {
                    DrawModel(jammer, LevelScenery.jammerFourWorld);
                }
            }
        }

        /// <summary>
        /// At step 3 of a render-target transition, draws the old screen from target one, then
        /// target two through the transition shader, which reveals it according to
        /// TransitionPosition and the control texture in sampler slot 1. Selection screens get the
        /// diagonal control texture and awards the dissolve. During fades, the tinted fade texture
        /// covers the frame. At steps 1 and 2, the back buffer is restored and target one is shown,
        /// so the old image stays on screen while the captures are made.
        /// </summary>
        private void DrawTransitions()
        {
            if (transitionMenuToLevel && numOfTransitionRenderTargetsSet == 3 || transitionLevelToMenu && numOfTransitionRenderTargetsSet == 3 || transitionMenuToAwards && numOfTransitionRenderTargetsSet == 3 || transitionAwardsToMenu && numOfTransitionRenderTargetsSet == 3)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(transitionRenderTargetOne, Vector2.Zero, Color.White);
                spriteBatch.End();
                // Immediate sort mode sends the sprite to the device at Draw time, so the shader
                // pass applied just before it is the one in use.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);

                if (transitionMenuToLevel || transitionLevelToMenu)
                {
                    graphics.GraphicsDevice.Textures[1] = transitionControlTextureDiag;
                }

                else if (transitionMenuToAwards || transitionAwardsToMenu)
                {
                    graphics.GraphicsDevice.Textures[1] = transitionControlTextureDissolve;
                }

                transitionEffect.Parameters["TransitionPosition"].SetValue(currentTransitionPosition);
                transitionEffect.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Draw(transitionRenderTargetTwo, Vector2.Zero, Color.White);
                spriteBatch.End();
            }

            if (transitionLevelToGame || transitionGameToMenu || transitionPauseToMenu || transitionLevelToIntro || transitionIntroToGame || transitionGameToMission || transitionMissionToGame || transitionGameReset || transitionMissionToMenu)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(fadeTexture, Vector2.Zero, transitionFader);
                spriteBatch.End();
            }

            if (numOfTransitionRenderTargetsSet != 3 && !transitionLevelToGame && !transitionGameToMenu && !transitionPauseToMenu && !transitionLevelToIntro && !transitionIntroToGame && !transitionGameToMission && !transitionMissionToGame && !transitionGameReset && !transitionMissionToMenu)
            {
                graphics.GraphicsDevice.SetRenderTarget(null);
                GraphicsDevice.Clear(Color.Black);
                spriteBatch.Begin();
                spriteBatch.Draw(transitionRenderTargetOne, Vector2.Zero, Color.White);
                spriteBatch.End();
            }
        }

        /// <summary>
        /// Advances the capture step by one per Draw call: 0 to 1 binds target one, 1 to 2 binds
        /// target two, and 2 to 3 goes back to the back buffer. Testing 2, then 1, then 0 keeps a
        /// single call from cascading through every step. Fade transitions do not use this.
        /// </summary>
        private void SetTransitions()
        {
            if (!transitionLevelToGame && !transitionGameToMenu && !transitionPauseToMenu && !transitionLevelToIntro && !transitionIntroToGame && !transitionGameToMission && !transitionMissionToGame && !transitionGameReset && !transitionMissionToMenu)
            {
                if (numOfTransitionRenderTargetsSet == 2)
                {
                    graphics.GraphicsDevice.SetRenderTarget(null);
                    GraphicsDevice.Clear(Color.Black);
                    numOfTransitionRenderTargetsSet = 3;
                }

                if (numOfTransitionRenderTargetsSet == 1)
                {
                    graphics.GraphicsDevice.SetRenderTarget(transitionRenderTargetTwo);
                    GraphicsDevice.Clear(Color.Black);
                    numOfTransitionRenderTargetsSet = 2;
                }

                if (numOfTransitionRenderTargetsSet == 0)
                {
                    graphics.GraphicsDevice.SetRenderTarget(transitionRenderTargetOne);
                    GraphicsDevice.Clear(Color.Black);
                    numOfTransitionRenderTargetsSet = 1;
                }
            }
        }

        /// <summary>
        /// Wipes: the position falls by 0.03 per update, and once it reaches 0 or below, the mode
        /// switches and the capture step and position reset. Fades: alpha rises by 5 per update to
        /// 255 over 51 updates, the mode switch and its setup happen at that peak, then alpha falls
        /// back to 0 and the flag clears.
        /// </summary>
        private void UpdateTransitions(GameTime gameTime)
        {
            if (transitionMenuToLevel)
            {
                currentTransitionPosition -= 0.03f;

                if (currentTransitionPosition <= 0.0f)
                {
                    gameMode = "shipSelection";
                    transitionMenuToLevel = false;
                    numOfTransitionRenderTargetsSet = 0;
                    currentTransitionPosition = 1.0f;
                }
            }

            else if (transitionLevelToMenu)
            {
                currentTransitionPosition -= 0.03f;

                if (currentTransitionPosition <= 0.0f)
                {
                    gameMode = "mainMenu";
                    transitionLevelToMenu = false;
                    numOfTransitionRenderTargetsSet = 0;
                    currentTransitionPosition = 1.0f;
                }
            }

            else if (transitionMenuToAwards)
            {
                currentTransitionPosition -= 0.03f;

                if (currentTransitionPosition <= 0.0f)
                {
                    gameMode = "awards";
                    transitionMenuToAwards = false;
                    numOfTransitionRenderTargetsSet = 0;
                    currentTransitionPosition = 1.0f;
                }
            }

            else if (transitionAwardsToMenu)
            {
                currentTransitionPosition -= 0.03f;

                if (currentTransitionPosition <= 0.0f)
                {
                    gameMode = "mainMenu";
                    transitionAwardsToMenu = false;
                    numOfTransitionRenderTargetsSet = 0;
                    currentTransitionPosition = 1.0f;
                }
            }

            else if (transitionLevelToGame || transitionGameToMenu || transitionPauseToMenu || transitionLevelToIntro || transitionIntroToGame || transitionGameToMission || transitionMissionToGame || transitionGameReset || transitionMissionToMenu)
            {
                if (transitionFaderPhase == 1)
                {
                    // 255 is 51 × 5, so the alpha lands exactly on 255 and on 0, which the
                    // equality tests below require. A step that does not divide 255 would wrap the
                    // byte and never match.
                    transitionFader.A += 5;
                    transitionFader.R += 5;
                    transitionFader.G += 5;
                    transitionFader.B += 5;
                }

                else
                {
                    transitionFader.A -= 5;
                    transitionFader.R -= 5;
                    transitionFader.G -= 5;
                    transitionFader.B -= 5;
                }

                if (transitionFaderPhase == 1 && transitionFader.A == 255)
                {
                    // Fades into play start the level music and the engine sound for the chosen
                    // ship. Leaving the intro also resets its state so it can play again.
                    if (transitionLevelToGame || transitionIntroToGame || transitionMissionToGame)
                    {
                        gameMode = "gameMode";
                        AudioManager.SelectLevelMusic(level);
                        AudioManager.StartPlayerEngine(ship.Name);

                        if (transitionIntroToGame)
                        {
                            IntroScene.ResetIntroValues();
                        }
                    }

                    else if (transitionGameToMenu || transitionPauseToMenu || transitionMissionToMenu)
                    {
                        // Fades back to the menu switch to the menu music and respawn the enemy
                        // pool.
                        gameMode = "mainMenu";
                        AudioManager.PlayMusic("HIVII_mainmenuloop");
                        SpawnEnemies();
                    }

                    else if (transitionGameToMission)
                    {
                        // The fade to the mission screen sets the entry cooldown, so the A press
                        // that ends the level is not read as continue, and it stops the engine.
                        gameMode = "missionAccomplished";
                        modeSwitchCooldown = 1;
                        AudioManager.StopPlayerEngine();
                    }

                    else if (transitionGameReset)
                    {
                        // Checkpoint retry: restores the snapshot taken by SaveTempCheckpoint,
                        // gets the level from the checkpoint's range, respawns what that
                        // checkpoint needs, clears particles, refills health, shows the objectives
                        // again, and restarts music and engine.
                        gameMode = "gameMode";

                        ship.Reset();
                        camera.Reset();
                        camera.SetPositionToDefault();
                        UpdateCameraChaseTarget();
                        StoryManager.currentCheckpoint = visuals.tempCheckpointNumber;

                        if (StoryManager.currentCheckpoint < 21)
                        {
                            level = 1;
                        }

                        else if (StoryManager.currentCheckpoint < 31)
                        {
                            level = 2;
                        }

                        else if (StoryManager.currentCheckpoint < 41)
                        {
                            level = 3;
                        }

                        enemiesDestroyedThisLevel = visuals.tempNumOfEnemiesDestroyedThisLevel;
                        shotsFired = visuals.tempShotsFiredThisLevel;
                        visuals.powerupMeter = visuals.tempPowerUpMeter;
                        visuals.rapidFireAvailable = visuals.tempRapidFireAvailable;
                        visuals.missilesAvailable = visuals.tempMissilesAvailable;
                        visuals.invincibilityAvailable = visuals.tempInvincibilityAvailable;

                        if (level <= 2)
                        {
                            SpawnEnemies();
                        }

                        if (level == 2 && (StoryManager.currentCheckpoint < 25))
                        {
                            SpawnCapitalShips();
                        }

                        if (level <= 2)
                        {
                            SpawnAllies(visuals.tempAllyOneAlive, visuals.tempAllyTwoAlive);
                        }

                        if (level == 3)
                        {
                            ship.Position = new Vector3(-396767, 580577, -417973);
                            ship.Direction = Vector3.Right;
                            camera.SetPositionLevelThree();
                            UpdateCameraChaseTarget();

                            if (StoryManager.currentCheckpoint <= 32)
                            {
                                SpawnCapitalShips();
                            }
                        }

                        explosionParticles.RetireAllParticles();
                        explosionSmokeParticles.RetireAllParticles();
                        bigExplosionParticles.RetireAllParticles();
                        bigExplosionSmokeParticles.RetireAllParticles();
                        biggestExplosionParticles.RetireAllParticles();
                        biggestExplosionSmokeParticles.RetireAllParticles();
                        smokePlumeParticles.RetireAllParticles();
                        modeSwitchCooldown = 1;
                        StoryManager.ResetVOData();

                        ship.health = healthFillUp;
                        StoryManager.objectiveDisplayTimer = 255;
                        AudioManager.SelectLevelMusic(level);
                        AudioManager.StartPlayerEngine(ship.Name);
                    }

                    // Past the peak: from now on the same flag runs the second half, in which the
                    // overlay clears.
                    transitionFaderPhase = 2;
                }

                // At alpha 0, only the first set flag in this order is cleared. Leaving the
                // level-to-intro fade also enters the intro scene here, because that switch waits
                // until the overlay has cleared. shotsFired restarts once the next level has faded
                // in.
                if (transitionFaderPhase == 2 && transitionFader.A == 0)
                {
                    transitionFaderPhase = 1;

                    if (transitionLevelToGame)
                    {
                        transitionLevelToGame = false;
                    }

                    else if (transitionGameToMenu)
                    {
                        transitionGameToMenu = false;
                    }

                    else if (transitionPauseToMenu)
                    {
                        transitionPauseToMenu = false;
                    }

                    else if (transitionLevelToIntro)
                    {
                        transitionLevelToIntro = false;
                        gameMode = "introScene";
                    }

                    else if (transitionIntroToGame)
                    {
                        transitionIntroToGame = false;
                    }

                    else if (transitionGameToMission)
                    {
                        transitionGameToMission = false;
                    }

                    else if (transitionMissionToGame)
                    {
                        transitionMissionToGame = false;
                        shotsFired = 0;
                    }

                    else if (transitionGameReset)
                    {
                        transitionGameReset = false;
                    }

                    else if (transitionMissionToMenu)
                    {
                        transitionMissionToMenu = false;
                    }

                    numOfTransitionRenderTargetsSet = 0;
                }
            }

            // During the fade to the mission screen, the mission-accomplished tune starts once the
            // music that began at mission end has stopped.
            if (transitionGameToMission && AudioManager.music.IsPlaying == false)
            {
                AudioManager.PlayMusic("HIVII_missionaccomplished");
            }
        }

        /// <summary>
        /// Registers an EasyStorage SharedSaveDevice as a component, so base.Update drives it, and
        /// prompts for a device. Cancelling the selector and a disconnect both answer Force. A
        /// selection stores the device in GameData.SaveDevice and clears storageConfigured.
        /// </summary>
        public void ConfigureSaveDevice()
        {
            EasyStorageSettings.SetSupportedLanguages(Language.English);
            SharedSaveDevice saveDevice = new SharedSaveDevice();
            Components.Add(saveDevice);

            saveDevice.DeviceSelectorCanceled += (s, e) =>
            {
                e.Response = SaveDeviceEventResponse.Force;
            };

            saveDevice.DeviceDisconnected += (s, e) =>
            {
                e.Response = SaveDeviceEventResponse.Force;
            };

            saveDevice.PromptForDevice();

            saveDevice.DeviceSelected += (s, e) =>
            {
                GameData.SaveDevice = (SaveDevice)s;
                storageConfigured = 0;
                
            };
        }

        /// <summary>
        /// Runs both motors at full strength while the timer is positive, counting down one per
        /// update, and sets them to 0 on every update after that. For example, 25 gives 25 updates
        /// of rumble.
        /// </summary>
        public void UpdateVibration()
        {
            if (vibrationTimer > 0)
            {
                GamePad.SetVibration(activeController, 1.0f, 1.0f);
                vibrationTimer--;
            }

            if (vibrationTimer <= 0)
            {
                GamePad.SetVibration(activeController, 0.0f, 0.0f);
            }

        }

        /// <summary>
        /// Snapshots the state needed for a death retry into visuals' temp fields: checkpoint,
        /// per-level counts, power-ups and which pilots are alive. It then refills health, with 1
        /// from checkpoint 33, shows the objectives again, and clears newCheckpoint so this runs
        /// once per checkpoint.
        /// </summary>
        public void SaveTempCheckpoint()
        {
            visuals.tempCheckpointNumber = StoryManager.currentCheckpoint;
            visuals.tempNumOfEnemiesDestroyedThisLevel = enemiesDestroyedThisLevel;
            visuals.tempShotsFiredThisLevel = shotsFired;
            visuals.tempPowerUpMeter = visuals.powerupMeter;
            visuals.tempRapidFireAvailable = visuals.rapidFireAvailable;
            visuals.tempMissilesAvailable = visuals.missilesAvailable;
            visuals.tempInvincibilityAvailable = visuals.invincibilityAvailable;

            for (int i = 0; i < allyList.Length; i++)
            {
                if (allyList[i].pilotNumber == 1)
                {
                    if (allyList[i].isActive == true)
                    {
                        visuals.tempAllyOneAlive = true;
                    }

                    else
                    {
                        visuals.tempAllyOneAlive = false;
                    }
                }

                else if (allyList[i].pilotNumber == 2)
                {
                    if (allyList[i].isActive == true)
                    {
                        visuals.tempAllyTwoAlive = true;
                    }

                    else
                    {
                        visuals.tempAllyTwoAlive = false;
                    }
                }
            }

            ship.health = healthFillUp;
            StoryManager.objectiveDisplayTimer = 255;

            if (StoryManager.currentCheckpoint >= 33)
            {
                ship.health = 1;
            }

            StoryManager.newCheckpoint = false;
        }

        /// <summary>
        /// Level one: tower collisions bounce the ship and allies, damage enemies, stop bolts and
        /// end missiles, and at checkpoint 13 a missile on the tower base sets off a big explosion.
        /// Level two only checks whether the player has reached the sky city. Level three: the
        /// sky-city hull and its bounds, and from checkpoint 33 the jammers.
        /// </summary>
        public void UpdateLevelScenery(GameTime gameTime)
        {
            if (level == 1)
            {
                LevelScenery.UpdateLookOutTowerBoundingSpheres(lookoutTowerMain);
                
                if (LevelScenery.TowerCollisionCheck(ship.boundingSphere, StoryManager.currentCheckpoint, false))
                { 
                    // A tower hit reverses the ship's velocity and doubles it, and kicks the
                    // camera back at four times its velocity, pushing the ship clear of the tower.
                    ship.Velocity = -ship.Velocity * 2.0f;
                    camera.velocity = -camera.Velocity * 4.0f;
                    AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                    vibrationTimer = 25;
                }

                for (int i = 0; i < enemyList.Length; i++)
                {
                    if (enemyList[i].isActive == true)
                    {
                        // Enemies lose 1 health and bounce off the tower; a death here gives no
                        // kill credit.
                        if (LevelScenery.TowerCollisionCheck(enemyList[i].smallBoundingSphere, StoryManager.currentCheckpoint, false))
                        {
                            enemyList[i].health--;
                            enemyList[i].Velocity = -enemyList[i].Velocity * 2.0f;

                            if (enemyList[i].health <= 0)
                            {
                                activeExplosion = true;

                                if (activeExplosion)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 enemyDeathExplosion;
                                    enemyDeathExplosion = enemyList[i].position;
                                    enemyDeathExplosion.Y += 550.0f;
                                    enemyDeathExplosion.Z -= 500.0f;
                                    UpdateExplosions(gameTime, enemyDeathExplosion);
                                    AudioManager.Play3DExplosionSoundEffect(enemyList[i].position, ship.Position);
                                }
                                
                                numOfAliveEnemies--;
                                enemyList[i].isActive = false;
                            }
                        }
                    }
                }

                for (int i = 0; i < allyList.Length; i++)
                {
                    if (allyList[i].isActive == true)
                    {
                        if (LevelScenery.TowerCollisionCheck(allyList[i].allyBoundingSphere, StoryManager.currentCheckpoint, false))
                        {
                            allyList[i].Velocity = -allyList[i].Velocity * 2.0f;
                        }
                    }
                }

                // Any bolt touching the tower, whoever fired it, is removed.
                for (int i = 0; i < 70; i++)
                {
                    if (Laserbolts.bolt[i].alive == true)
                    {
                        BoundingSphere boltBoundingSphere;
                        boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[i].world_matrix.Translation, 0.05f);
                        int collisionCheck = 0;

                        if (LevelScenery.TowerCollisionCheck(boltBoundingSphere, StoryManager.currentCheckpoint, false))
                        {
                            collisionCheck = 1;
                        }

                        if (collisionCheck == 1)
                        {
                            Laserbolts.bolt[i].alive = false;
                        }
                    }
                }

                for (int i = 0; i < missileList.Count; i++)
                {
                    Missile missile = missileList[i];
                    BoundingSphere missileBoundingSphere;
                    missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                    // At checkpoint 13, a missile hitting the tower base sets off a big explosion
                    // at an offset below the tower's origin. The tower check then gets true as its
                    // last argument, whereas other checkpoints pass false.
                    if (StoryManager.currentCheckpoint == 13)
                    {
                        if (LevelScenery.MissileTowerBottomCollisionCheck(missileBoundingSphere))
                        {
                            missile.timer = 0;
                            activeExplosion = true;

                            if (activeExplosion)
                            {
                                timeToNextProjectile = TimeSpan.Zero;
                                Vector3 lookOutTowerExplosion = LevelScenery.lookoutTowerWorld.Translation;
                                lookOutTowerExplosion.Y -= 20000;
                                lookOutTowerExplosion.Z -= 17000;
                                UpdateBigExplosions(gameTime, lookOutTowerExplosion);
                                AudioManager.PlaySoundEffect("spacesfx_explosion1");
                            }
                        }

                        if (LevelScenery.TowerCollisionCheck(missileBoundingSphere, StoryManager.currentCheckpoint, true))
                        {
                            missile.timer = 0;
                        }
                    }

                    else
                    {
                        if (LevelScenery.TowerCollisionCheck(missileBoundingSphere, StoryManager.currentCheckpoint, false))
                        {
                            missile.timer = 0;
                        }
                    }

                    // Each edited missile copy is written back so the zeroed timer takes effect in
                    // the next UpdateMissiles.
                    missileList[i] = missile;
                }
            }

            if (level == 2)
            {
                // In level two at checkpoint 25, flying past Z = −600000 sets
                // playerInRangeOfSkyCity for StoryManager.
                if (ship.Position.Z <= -600000 && StoryManager.currentCheckpoint == 25)
                {
                    StoryManager.playerInRangeOfSkyCity = true;
                }
            }

            if (level == 3)
            {
                // The sky-city spheres are refreshed from the model each frame before they are
                // tested.
                LevelScenery.UpdateSkyCityBoundingSpheres(skyCity);

                if (LevelScenery.SkyCityCollisionCheck(ship.boundingSphere))
                {
                    AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                    vibrationTimer = 25;
                    ship.Velocity = -ship.Velocity * 2.0f;
                    camera.velocity = -camera.velocity * 2.0f;
                }

                for (int i = 0; i < 70; i++)
                {
                    if (Laserbolts.bolt[i].alive == true)
                    {
                        BoundingSphere boltBoundingSphere;
                        boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[i].world_matrix.Translation, 0.05f);

                        if (LevelScenery.SkyCityCollisionCheck(boltBoundingSphere))
                        {
                            Laserbolts.bolt[i].alive = false;
                        }
                    }
                }

                for (int i = 0; i < missileList.Count; i++)
                {
                    Missile missile = missileList[i];
                    BoundingSphere missileBoundingSphere;
                    missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                    if (LevelScenery.SkyCityCollisionCheck(missileBoundingSphere))
                    {
                        missile.timer = 0;
                    }

                    missileList[i] = missile;
                }

                // Leaving the allowed area reverses the ship's velocity and triples it, which
                // pushes the ship back in.
                if (LevelScenery.SkyCityOutOfBoundsCheck(ship.boundingSphere, StoryManager.currentCheckpoint))
                {
                    ship.Velocity = -ship.Velocity * 3.0f;
                    camera.velocity = -camera.velocity * 2.0f;
                }

                // Jammer checks run from checkpoint 33 while the player is alive. At checkpoint
                // 35, touching a jammer sets health to 0 and rumbles for 35 updates instead of
                // bouncing the ship.
                if (StoryManager.currentCheckpoint >= 33 && ship.health > 0)
                {
                    LevelScenery.UpdateJammerSpheres(jammer);

                    if (StoryManager.currentCheckpoint == 35)
                    {
                        if (LevelScenery.JammerCollisionCheck(ship.boundingSphere, false, false, true, StoryManager.currentCheckpoint))
                        {
                            AudioManager.StopPlayerEngine();
                            ship.health = 0;
                            vibrationTimer = 35;
                        }
                    }

                    else
                    {
                        if (LevelScenery.JammerCollisionCheck(ship.boundingSphere, false, false, false, StoryManager.currentCheckpoint))
                        {
                            AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                            vibrationTimer = 25;
                            ship.Velocity = -ship.Velocity * 2.0f;
                            camera.velocity = -camera.velocity * 2.0f;
                        }
                    }

                    for (int i = 0; i < 70; i++)
                    {
                        if (Laserbolts.bolt[i].alive == true)
                        {
                            BoundingSphere boltBoundingSphere;
                            boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[i].world_matrix.Translation, 0.05f);

                            // Bolts that hit a jammer are consumed; the check is told this is a
                            // bolt and the call decides any damage.
                            if (LevelScenery.JammerCollisionCheck(boltBoundingSphere, true, false, false, StoryManager.currentCheckpoint))
                            {
                                Laserbolts.bolt[i].alive = false;
                            }
                        }
                    }

                    for (int i = 0; i < missileList.Count; i++)
                    {
                        Missile missile = missileList[i];
                        BoundingSphere missileBoundingSphere;
                        missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                        // Missiles that hit a jammer burst on their next update; the check is told
                        // this is a missile.
                        if (LevelScenery.JammerCollisionCheck(missileBoundingSphere, false, true, false, StoryManager.currentCheckpoint))
                        {
                            missile.timer = 0;
                        }

                        missileList[i] = missile;
                    }

                    // Only one jammer's destruction is handled per update because of the else-if
                    // chain, so a second dead jammer is handled on the next update. Clearing its
                    // Alive flag stops it being counted twice in jammersDestroyed.
                    if (LevelScenery.jammerOneHealth <= 0 && LevelScenery.jammerOneAlive == true)
                    {
                        timeToNextProjectile = TimeSpan.Zero;
                        UpdateBigExplosions(gameTime, LevelScenery.jammerOneWorld.Translation);
                        AudioManager.Play3DExplosionSoundEffect(LevelScenery.jammerOneWorld.Translation, ship.Position);
                        LevelScenery.jammersDestroyed++;
                        LevelScenery.jammerOneAlive = false;
                    }

                    else if (LevelScenery.jammerTwoHealth <= 0 && LevelScenery.jammerTwoAlive == true)
                    {
                        timeToNextProjectile = TimeSpan.Zero;
                        UpdateBigExplosions(gameTime, LevelScenery.jammerTwoWorld.Translation);
                        AudioManager.Play3DExplosionSoundEffect(LevelScenery.jammerTwoWorld.Translation, ship.Position);
                        LevelScenery.jammersDestroyed++;
                        LevelScenery.jammerTwoAlive = false;
                    }

                    else if (LevelScenery.jammerThreeHealth <= 0 && LevelScenery.jammerThreeAlive == true)
                    {
                        timeToNextProjectile = TimeSpan.Zero;
                        UpdateBigExplosions(gameTime, LevelScenery.jammerThreeWorld.Translation);
                        AudioManager.Play3DExplosionSoundEffect(LevelScenery.jammerThreeWorld.Translation, ship.Position);
                        LevelScenery.jammersDestroyed++;
                        LevelScenery.jammerThreeAlive = false;
                    }

                    else if (LevelScenery.jammerFourHealth <= 0 && LevelScenery.jammerFourAlive == true)
                    {
                        timeToNextProjectile = TimeSpan.Zero;
                        UpdateBigExplosions(gameTime, LevelScenery.jammerFourWorld.Translation);
                        AudioManager.Play3DExplosionSoundEffect(LevelScenery.jammerFourWorld.Translation, ship.Position);
                        LevelScenery.jammersDestroyed++;
                        LevelScenery.jammerFourAlive = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Level two: updates the active capital ships. For each active morena it resolves ramming
        /// by the player, enemy and ally contact, bolts and missiles, but bolts (1) and missiles
        /// (5) cost it health only at checkpoint 24. A sheyke in level two only blocks shots and
        /// bounces ships. Level three: the sheyke fires its cannons and takes damage from player
        /// bolts and missiles.
        /// </summary>
        public void UpdateCapitalShips(GameTime gameTime)
        {
            #region city

            if (level == 2)
            {
                // When slots 0, 1 and 2 are all inactive at checkpoint 24, StoryManager is told
                // the transports are destroyed.
                if (capitalList[0].isActive == false && capitalList[1].isActive == false && capitalList[2].isActive == false && StoryManager.currentCheckpoint == 24)
                {
                    StoryManager.transportsDestroyed = true;
                }

                for (int i = 0; i < capitalList.Length; i++)
                {
                    if (capitalList[i].isActive == true)
                    {
                        capitalList[i].Update(gameTime, capitalList[i].thrust, morena, sheyKe);
                        capitalList[i].UpdateRadar(ship.Position);
                    }

                    // morena
                    if (capitalList[i].name == "morena")
                    {
                        if (capitalList[i].isActive == true)
                        {
                            if (capitalList[i].MorenaCollisionCheck(ship.boundingSphere) && ship.health > 0)
                            {
                                AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                                vibrationTimer = 25;
                                GamePadTriggers triggers;
                                triggers = currentGamePadState.Triggers;

                                // The ram bounce multiplies the reversed velocity by 5 with the
                                // right trigger fully released and by 2 while it is pressed. The
                                // player always loses 1 health here, with no invincibility check.
                                if (triggers.Right == 0)
                                {
                                    ship.Velocity = -ship.Velocity * 5.0f;
                                    camera.velocity = -camera.velocity * 4.0f;
                                }

                                else
                                {
                                    ship.Velocity = -ship.Velocity * 2.0f;
                                    camera.velocity = -camera.velocity * 4.0f;
                                }

                                ship.health--;

                                if (ship.health <= 0)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 playerDeathExplosion;
                                    playerDeathExplosion = ship.Position;
                                    playerDeathExplosion.Y += 600.0f;
                                    playerDeathExplosion.Z -= 500.0f;
                                    UpdateExplosions(gameTime, playerDeathExplosion);
                                    AudioManager.StopPlayerEngine();
                                    AudioManager.Play3DExplosionSoundEffect(ship.Position, camera.Position);
                                }

                                else if ((ship.health == 2 && difficulty == 2) || (ship.health == 3 && difficulty == 1))
                                {
                                    AudioManager.PlayAlarm();
                                }                                
                            }

                            for (int x = 0; x < enemyList.Length; x++)
                            {
                                if (enemyList[x].isActive == true)
                                {
                                    // Enemies touching the morena lose health and bounce; a death
                                    // here gives no kill credit.
                                    if (capitalList[i].MorenaCollisionCheck (enemyList[x].boundingSphere))
                                    {
                                        enemyList[x].health--;
                                        enemyList[x].Velocity = -enemyList[x].Velocity * 2.0f;

                                        if (enemyList[x].health <= 0)
                                        {
                                            activeExplosion = true;

                                            if (activeExplosion)
                                            {
                                                timeToNextProjectile = TimeSpan.Zero;
                                                Vector3 enemyDeathExplosion;
                                                enemyDeathExplosion = enemyList[x].position;
                                                enemyDeathExplosion.Y += 550.0f;
                                                enemyDeathExplosion.Z -= 500.0f;
                                                UpdateExplosions(gameTime, enemyDeathExplosion);
                                                AudioManager.Play3DExplosionSoundEffect(enemyList[x].position, ship.Position);
                                            }

                                            numOfAliveEnemies--;
                                            enemyList[x].isActive = false;
                                        }
                                    }
                                }
                            }

                            // Active allies bounce off the hull while the player lives.
                            for (int ally = 0; ally < allyList.Length; ally++)
                            {
                                if (allyList[ally].isActive == true && ship.health > 0)
                                {
                                    if (capitalList[i].MorenaCollisionCheck(allyList[ally].allyBoundingSphere))
                                    {
                                        allyList[ally].Velocity = -allyList[ally].Velocity * 2.0f;
                                    }
                                }

                                else if (allyList[ally].isActive == true && allyList[ally].health <= 0)
                                {
                                    allyList[ally].health = 0;
                                    activeExplosion = true;

                                    if (activeExplosion)
                                    {
                                        timeToNextProjectile = TimeSpan.Zero;
                                        Vector3 allyDeathExplosion;
                                        allyDeathExplosion = allyList[ally].position;
                                        allyDeathExplosion.Y += 600.0f;
                                        allyDeathExplosion.Z -= 500.0f;
                                        UpdateExplosions(gameTime, allyDeathExplosion);
                                        AudioManager.Play3DExplosionSoundEffect(allyList[ally].position, ship.Position);
                                    }
                                }
                            }

                            for (int x = 0; x < 70; x++)
                            {
                                if (Laserbolts.bolt[x].alive == true)
                                {
                                    BoundingSphere boltBoundingSphere;
                                    boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[x].world_matrix.Translation, 0.05f);
                                    int boltHits = 0;

                                    if (capitalList[i].MorenaCollisionCheck(boltBoundingSphere))
                                    {
                                        boltHits = 1;

                                        // Any bolt touching the morena is consumed. Only at
                                        // checkpoint 24 does it also cost the morena 1 health,
                                        // whoever fired it.
                                        if (StoryManager.currentCheckpoint == 24)
                                        {
                                            capitalList[i].health--;
                                        }
                                    }

                                    if (boltHits == 1)
                                    {
                                        Laserbolts.bolt[x].alive = false;
                                    }
                                }
                            }

                            for (int x = 0; x < missileList.Count; x++)
                            {
                                Missile missile = missileList[x];
                                BoundingSphere missileBoundingSphere;
                                missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                                if (capitalList[i].MorenaCollisionCheck(missileBoundingSphere))
                                {
                                    missile.timer = 0;

                                    if (StoryManager.currentCheckpoint == 24)
                                    {
                                        capitalList[i].health -= 5;
                                    }
                                }

                                missileList[x] = missile;
                            }

                            // A destroyed morena bursts at two points on its hull. The countdown
                            // is zeroed before each call so that both explosions spawn. It counts
                            // as one kill and one power-up point.
                            if (capitalList[i].health <= 0)
                            {
                                activeExplosion = true;

                                if (activeExplosion)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 blowUp;
                                    blowUp = new Vector3(-3500, -4000, -6000);
                                    blowUp = Vector3.Transform(blowUp, capitalList[i].World);
                                    UpdateBiggestExplosions(gameTime, blowUp);
                                    timeToNextProjectile = TimeSpan.Zero;
                                    blowUp = new Vector3(-11000, -4100, 6000);
                                    blowUp = Vector3.Transform(blowUp, capitalList[i].World);
                                    UpdateBiggestExplosions(gameTime, blowUp);
                                    AudioManager.PlaySoundEffect("spacesfx_explosion1");
                                }

                                capitalList[i].isActive = false;
                                enemiesDestroyed++;
                                enemiesDestroyedThisLevel++;

                                if (visuals.powerupMeter < 10)
                                {
                                    visuals.powerupMeter += 1;

                                    if (visuals.powerupMeter == 10)
                                    {
                                        AudioManager.PlaySoundEffect("sfx_powerupavailable");
                                    }
                                }
                            }
                        }

                    }

                    // sheyke
                    if (capitalList[i].name == "sheyke")
                    {
                        if (capitalList[i].isActive == true)
                        {
                            // Ramming the sheyke in level two costs the player 1 health and
                            // doubles the reversed velocity.
                            if (capitalList[i].SheyKeCollisionCheck(ship.boundingSphere) && ship.health > 0)
                            {
                                AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                                vibrationTimer = 25;
                                ship.Velocity = -ship.Velocity * 2.0f;
                                camera.velocity = -camera.velocity * 4.0f;
                                ship.health--;

                                if (ship.health <= 0)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 playerDeathExplosion;
                                    playerDeathExplosion = ship.Position;
                                    playerDeathExplosion.Y += 600.0f;
                                    playerDeathExplosion.Z -= 500.0f;
                                    UpdateExplosions(gameTime, playerDeathExplosion);
                                    AudioManager.StopPlayerEngine();
                                    AudioManager.Play3DExplosionSoundEffect(ship.Position, camera.Position);
                                }

                                else if ((ship.health == 2 && difficulty == 2) || (ship.health == 3 && difficulty == 1))
                                {
                                    AudioManager.PlayAlarm();
                                }
                            }

                            for (int ally = 0; ally < allyList.Length; ally++)
                            {
                                if (allyList[ally].isActive == true && ship.health > 0)
                                {
                                    if (capitalList[i].SheyKeCollisionCheck(allyList[ally].allyBoundingSphere))
                                    {
                                        allyList[ally].Velocity = -allyList[ally].Velocity * 2.0f;
                                    }
                                }

                                else if (allyList[ally].isActive == true && allyList[ally].health <= 0)
                                {
                                    allyList[ally].health = 0;
                                    activeExplosion = true;

                                    if (activeExplosion)
                                    {
                                        timeToNextProjectile = TimeSpan.Zero;
                                        Vector3 allyDeathExplosion;
                                        allyDeathExplosion = allyList[ally].position;
                                        allyDeathExplosion.Y += 600.0f;
                                        allyDeathExplosion.Z -= 500.0f;
                                        UpdateExplosions(gameTime, allyDeathExplosion);
                                        AudioManager.Play3DExplosionSoundEffect(allyList[ally].position, ship.Position);
                                    }
                                }
                            }

                            // In level two the sheyke only absorbs bolts and missiles; it takes no
                            // damage from them.
                            for (int x = 0; x < 70; x++)
                            {
                                if (Laserbolts.bolt[x].alive == true)
                                {
                                    BoundingSphere boltBoundingSphere;
                                    boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[x].world_matrix.Translation, 0.05f);

                                    if (capitalList[i].SheyKeCollisionCheck(boltBoundingSphere))
                                    {
                                        Laserbolts.bolt[x].alive = false;
                                    }
                                }
                            }

                            for (int x = 0; x < missileList.Count; x++)
                            {
                                Missile missile = missileList[x];
                                BoundingSphere missileBoundingSphere;
                                missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                                if (capitalList[i].SheyKeCollisionCheck(missileBoundingSphere))
                                {
                                    missile.timer = 0;
                                }

                                missileList[x] = missile;
                            }
                        }
                    }
                }
            }
            #endregion

            #region sky city

            if (level == 3)
            {
                for (int i = 0; i < capitalList.Length; i++)
                {
                    // In level three the active sheyke moves, updates its radar blip, fires, takes
                    // hits and can be destroyed.
                    if (capitalList[i].isActive == true)
                    {
                        if (capitalList[i].name == "sheyke")
                        {
                            capitalList[i].Update(gameTime, capitalList[i].thrust, morena, sheyKe);
                            capitalList[i].UpdateRadar(ship.Position);

                            if (ship.health > 0)
                            {
                                Vector3 canonPosition;
                                canonPosition = Vector3.Zero;

                                // The cannons alternate between two hull points according to
                                // ursaCannon, which advances after each shot.
                                if (capitalList[i].ursaCannon == 2)
                                {
                                    canonPosition = new Vector3(-10500, 20000, -49000);
                                }

                                else if (capitalList[i].ursaCannon == 1)
                                {
                                    canonPosition = new Vector3(190, 20000, -46000);
                                }

                                canonPosition = Vector3.Transform(canonPosition, capitalList[i].World);
                                // This local hides the field of the same name, so cannon aiming
                                // never changes the player's lock direction.
                                Vector3 bulletFireDirection;
                                bulletFireDirection = ship.Position - canonPosition;
                                bulletFireDirection.Normalize();
                                float direction;
                                direction = Vector3.Dot(ship.Direction, bulletFireDirection);

                                // A shot needs the ship to be flying toward the cannon, which
                                // means the dot of the heading with the cannon-to-ship direction
                                // is 0 or less. For example, a ship along +Z from the cannon,
                                // heading (0,0,−1), gives −1. It also needs the ship on the side
                                // set by justTurned, or toTurnTimer run out, and 100 ms since the
                                // last capital-ship shot.
                                if (direction <= 0)
                                {
                                    if ((capitalList[i].justTurned == false && ship.Position.X <= capitalList[i].position.X) || (capitalList[i].justTurned == true && ship.Position.X >= capitalList[i].position.X) || capitalList[i].toTurnTimer <= 0)
                                    {
                                        double millisecondsEnemy;
                                        millisecondsEnemy = gameTime.TotalGameTime.TotalMilliseconds;

                                        if (millisecondsEnemy - lastEnemyBulletTime > 100.0f)
                                        {
                                            Laserbolts.setup_and_fire(canonPosition, bulletFireDirection, Color.Red, 4000.0f, false, true, false);
                                            AudioManager.Play3DSoundEffect("spacesfx_enemylaser3", canonPosition, ship.Position);
                                            lastEnemyBulletTime = millisecondsEnemy;
                                            capitalList[i].ursaCannon++;
                                        }
                                    }
                                }
                            }

                            // Ramming the sheyke in level three triples the reversed velocity and
                            // costs 1 health.
                            if (capitalList[i].SheyKeCollisionCheck(ship.boundingSphere) && ship.health > 0)
                            {
                                AudioManager.PlaySoundEffect("spacesfx_shipcollide");
                                vibrationTimer = 25;
                                ship.Velocity = -ship.Velocity * 3.0f;
                                camera.velocity = -camera.velocity * 4.0f;
                                ship.health--;

                                if (ship.health <= 0)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 playerDeathExplosion;
                                    playerDeathExplosion = ship.Position;
                                    playerDeathExplosion.Y += 600.0f;
                                    playerDeathExplosion.Z -= 500.0f;
                                    UpdateExplosions(gameTime, playerDeathExplosion);
                                    AudioManager.StopPlayerEngine();
                                    AudioManager.Play3DExplosionSoundEffect(ship.Position, camera.Position);
                                }

                                else if ((ship.health == 2 && difficulty == 2) || (ship.health == 3 && difficulty == 1))
                                {
                                    AudioManager.PlayAlarm();
                                }
                            }

                            for (int x = 0; x < 70; x++)
                            {
                                if (Laserbolts.bolt[x].alive == true)
                                {
                                    BoundingSphere boltBoundingSphere;
                                    boltBoundingSphere = new BoundingSphere(Laserbolts.bolt[x].world_matrix.Translation, 0.05f);
                                    int boltHits = 0;

                                    if (capitalList[i].SheyKeCollisionCheck(boltBoundingSphere))
                                    {
                                        boltHits = 1;

                                        // In level three only player bolts damage the sheyke,
                                        // while any bolt that touches it is consumed.
                                        if (Laserbolts.bolt[x].playersBolt == true)
                                        {
                                            capitalList[i].health--;
                                        }
                                    }

                                    if (boltHits == 1)
                                    {
                                        Laserbolts.bolt[x].alive = false;
                                    }
                                }
                            }

                            for (int x = 0; x < missileList.Count; x++)
                            {
                                Missile missile = missileList[x];
                                BoundingSphere missileBoundingSphere;
                                missileBoundingSphere = new BoundingSphere(missile.position, this.missile.Meshes[0].BoundingSphere.Radius * 5.0f);

                                if (capitalList[i].SheyKeCollisionCheck(missileBoundingSphere))
                                {
                                    missile.timer = 0;
                                    // A missile hit costs 5 health and ends the missile.
                                    capitalList[i].health -= 5;
                                }

                                missileList[x] = missile;
                            }

                            if (capitalList[i].health <= 0)
                            {
                                activeExplosion = true;

                                if (activeExplosion)
                                {
                                    timeToNextProjectile = TimeSpan.Zero;
                                    Vector3 blowUp;
                                    blowUp = new Vector3(-3500, -4000, -6000);
                                    blowUp = Vector3.Transform(blowUp, capitalList[i].World);
                                    UpdateBiggestExplosions(gameTime, blowUp);
                                    timeToNextProjectile = TimeSpan.Zero;
                                    blowUp = new Vector3(-11000, -4100, 6000);
                                    blowUp = Vector3.Transform(blowUp, capitalList[i].World);
                                    UpdateBiggestExplosions(gameTime, blowUp);
                                }

                                capitalList[i].isActive = false;
                                enemiesDestroyed++;
                                enemiesDestroyedThisLevel++;

                                if (visuals.powerupMeter < 10)
                                {
                                    visuals.powerupMeter += 1;

                                    if (visuals.powerupMeter == 10)
                                    {
                                        AudioManager.PlaySoundEffect("sfx_powerupavailable");
                                    }
                                }

                                // Destroying the sheyke sets ursaDestroyed, pushes the ship away
                                // (×8 with the right trigger released, ×3 while pressed) and
                                // rumbles for 150 updates.
                                StoryManager.ursaDestroyed = true;
                                GamePadTriggers triggers;
                                triggers = currentGamePadState.Triggers;

                                if (triggers.Right == 0)
                                {
                                    ship.Velocity = -ship.Velocity * 8.0f;
                                    camera.velocity = -camera.velocity * 10.0f;
                                }

                                else
                                {
                                    ship.Velocity = -ship.Velocity * 3.0f;
                                    camera.velocity = -camera.velocity * 2.0f;
                                }

                                vibrationTimer = startingEnemies;
                            }
                        }
                    }
                }
            }

            #endregion
        }
            
        /// <summary>
        /// In levels one and two, collects the world matrices of active, on-screen enemies for each
        /// model and draws each group with one instanced draw per mesh part; gliders are drawn only
        /// in level two. Active allies are then drawn with the ghoul model. Capital ships are drawn
        /// per model: a morena only when its own view check passes, a sheyke in level two always,
        /// and in level three only the sheyke.
        /// </summary>
        public void DrawAIShips()
        {
            if (level <= 2)
            {
                enemyWorldList.Clear();

                for (int i = 0; i < enemyList.Length; i++)
                {
                    if (enemyList[i].isActive == true && enemyList[i].name == "cobra" && ObjectInView(enemyList[i].boundingSphere))
                    {
                        enemyWorldList.Add(enemyList[i].World);
                    }
                }
                // Copied into an array of exactly the list's length, because
                // DrawModelHardwareInstancing uploads and draws instances.Length matrices.
                Matrix[] drawArray1 = new Matrix[enemyWorldList.Count];
                for (int i = 0; i < enemyWorldList.Count; i++)
                {
                    drawArray1[i] = enemyWorldList[i];
                }
                // The model's bone transforms are passed separately and go into the shader's World
                // parameter for each mesh.
                Matrix[] transformsInstanzing1 = new Matrix[cobra.Bones.Count];
                cobra.CopyAbsoluteBoneTransformsTo(transformsInstanzing1);
                DrawModelHardwareInstancing(cobra, transformsInstanzing1, drawArray1, camera.View, camera.Projection);

                enemyWorldList.Clear();

                for (int i = 0; i < enemyList.Length; i++)
                {
                    if (enemyList[i].isActive == true && enemyList[i].name == "xarian" && ObjectInView(enemyList[i].boundingSphere))
                    {
                        enemyWorldList.Add(enemyList[i].World);
                    }
                }
                Matrix[] drawArray2 = new Matrix[enemyWorldList.Count];
                for (int i = 0; i < enemyWorldList.Count; i++)
                {
                    drawArray2[i] = enemyWorldList[i];
                }
                Matrix[] transformsInstanzing2 = new Matrix[xarian.Bones.Count];
                xarian.CopyAbsoluteBoneTransformsTo(transformsInstanzing2);
                DrawModelHardwareInstancing(xarian, transformsInstanzing2, drawArray2, camera.View, camera.Projection);
               
                if (level == 2)
                {
                    enemyWorldList.Clear();

                    for (int i = 0; i < enemyList.Length; i++)
                    {
                        if (enemyList[i].isActive == true && enemyList[i].name == "glider" && ObjectInView(enemyList[i].boundingSphere))
                        {
                            enemyWorldList.Add(enemyList[i].World);
                        }
                    }
                    Matrix[] drawArray3 = new Matrix[enemyWorldList.Count];
                    for (int i = 0; i < enemyWorldList.Count; i++)
                    {
                        drawArray3[i] = enemyWorldList[i];
                    }
                    Matrix[] transformsInstanzing3 = new Matrix[glider.Bones.Count];
                    glider.CopyAbsoluteBoneTransformsTo(transformsInstanzing3);
                    DrawModelHardwareInstancing(glider, transformsInstanzing3, drawArray3, camera.View, camera.Projection);
                }

                for (int i = 0; i < allyList.Length; i++)
                {
                    if (allyList[i].isActive == true)
                    {
                        DrawModel(ghoul, allyList[i].World);
                    }
                }
            }

            if (level == 2)
            {
                for (int i = 0; i < capitalList.Length; i++)
                {
                    if (capitalList[i].isActive == true)
                    {
                        if (capitalList[i].name == "morena")
                        {
                            // The morena's own frustum test skips drawing it when it is off
                            // screen.
                            if (capitalList[i].MorenaInViewCheck(new BoundingFrustum(camera.View * camera.Projection)))
                            {
                                DrawModel(morena, capitalList[i].World);
                            }
                        }

                        if (capitalList[i].name == "sheyke")
                        {
                            DrawModel(sheyKe, capitalList[i].World);
                        }
                    }
                }
            }

            if (level == 3)
            {
                for (int i = 0; i < capitalList.Length; i++)
                {
                    if (capitalList[i].isActive == true && capitalList[i].name == "sheyke")
                    {
                        DrawModel(sheyKe, capitalList[i].World);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads the instance matrices into one dynamic buffer, then draws every mesh part once
        /// per instance in a single call. Stream 0 is the mesh's own vertices with frequency 0, and
        /// stream 1 is the instance buffer, advanced once per instance. The bone transform goes
        /// into World, and each instance's matrix arrives through the BlendWeight elements.
        /// </summary>
        private void DrawModelHardwareInstancing(Model model, Matrix[] modelBones, Matrix[] instances, Matrix view, Matrix projection)
        {
            // An empty group returns early, so no zero-length buffer is created and no empty draw
            // is issued.
            if (instances.Length == 0)
            {
                return;
            }

            // The buffer only grows. For example, 40 cobras and then 60 xarians dispose the
            // 40-slot buffer and create a 60-slot one, which later smaller groups reuse.
            if (instanceVertexBuffer == null || instances.Length > instanceVertexBuffer.VertexCount)
            {
                if (instanceVertexBuffer != null)
                {
                    instanceVertexBuffer.Dispose();
                }

                instanceVertexBuffer = new DynamicVertexBuffer(GraphicsDevice, instanceVertexDeclaration, instances.Length, BufferUsage.WriteOnly);
            }

            // The buffer is unbound from the device before SetData, since a resource that is set
            // on the device cannot be written.
            GraphicsDevice.SetVertexBuffer(null);
            // Discard lets the driver hand back fresh memory instead of waiting for the previous
            // group's draw to finish with the old contents.
            instanceVertexBuffer.SetData(instances, 0, instances.Length, SetDataOptions.Discard);

            foreach( ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    GraphicsDevice.SetVertexBuffers(new VertexBufferBinding(meshPart.VertexBuffer, meshPart.VertexOffset, 0), new VertexBufferBinding(instanceVertexBuffer, 0, 1));
                    GraphicsDevice.Indices = meshPart.IndexBuffer;

                    Effect effect = meshPart.Effect;
                    // The effect comes from LoadContent's swap; looking up this technique or these
                    // parameters on any other effect would fail.
                    effect.CurrentTechnique = effect.Techniques["HardwareInstancing"];
                    effect.Parameters["World"].SetValue(modelBones[mesh.ParentBone.Index]);
                    effect.Parameters["View"].SetValue(view);
                    effect.Parameters["Projection"].SetValue(projection);

                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {
                        pass.Apply();
                        GraphicsDevice.DrawInstancedPrimitives(PrimitiveType.TriangleList, 0, 0, meshPart.NumVertices, meshPart.StartIndex, meshPart.PrimitiveCount, instances.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Blips are drawn only for active units whose UpdateRadar marked them in range. This draws
        /// into the HUD's open SpriteBatch, so it must be called between Begin and End.
        /// </summary>
        public void DrawRadarBlips()
        {
            for (int i = 0; i < enemyList.Length; i++)
            {
                if (enemyList[i].isActive == true && enemyList[i].radarPositionInRange == true)
                {
                    enemyList[i].DrawRadarBlips(spriteBatch, radarBlip, enemyList[i].radarPosition);
                }
            }

            for (int i = 0; i < allyList.Length; i++)
            {
                if (allyList[i].isActive == true && allyList[i].radarPositionInRange == true)
                {
                    allyList[i].DrawRadarBlips(spriteBatch, radarBlip, allyList[i].radarPosition);
                }
            }

            for (int i = 0; i < capitalList.Length; i++)
            {
                if (capitalList[i].isActive == true && capitalList[i].radarPositionInRange == true)
                {
                    capitalList[i].DrawRadarBlips(spriteBatch, radarBlip, capitalList[i].radarPosition);
                }
            }
        }

        /// <summary>
        /// Builds this frame's view frustum from view × projection. A sphere that is even partly
        /// inside counts as visible.
        /// </summary>
        private bool ObjectInView(BoundingSphere boundingSphere)
        {
            BoundingFrustum viewFrustum;
            viewFrustum = new BoundingFrustum(camera.View * camera.Projection);

            if (viewFrustum.Intersects(boundingSphere))
            {
                return true;
            }

            else
            {
                return false;
            }
        }

        /// <summary>
        /// Draw counts frames. Once more than a second has passed, the count becomes frameRate and
        /// one second is subtracted, so the leftover time carries into the next window. For
        /// example, 60 draws in 1.01 s give a frameRate of 60 and carry 0.01 s.
        /// </summary>
        public void UpdateFrameCounter(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        #endregion
    }
}
