/*
 * Builds one side-scrolling level: the constructor fixes static ground boxes, prop positions and
 * the enemy and trigger zones, and Initalize places the players, camera limits and fixed pawns.
 * Update scrolls the cloud shader offset and randomly emits falling particles, while AddEnemy and
 * Trigger react to zone events by spawning pawns, moving the camera limits or raising menus. The
 * mRomneyDead flag is shared between them: once a trigger sets it, AddEnemy stops creating pawns.
 * DrawBackground then draws the sky, parallax strips, props, pawn layers and particles in one
 * fixed sequence of sprite batches and camera ordering passes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;


namespace AngryBarry
{
    /// <summary>
    /// Level subclass that only supplies data and hooks; spawning, zone scanning and pawn
    /// bookkeeping come from the AngryBarryLevel base calls made at the end of each override.
    /// </summary>
    class UtahLevel : AngryBarryLevel
    {
        /// <summary>
        /// Loaded in GetResources with its "multiplier" parameter set to 100, then handed to
        /// mCamera.EndDepthOrdering so the depth-ordered pawn pass is drawn through it.
        /// </summary>
        private Effect mColorEffect;

        private Texture2D mClouds;
        private Texture2D mSky, mWall, mGround;

        private Texture2D mTrees0, mTrees1, mTrees2;

        private Texture2D mBarn;
        private Texture2D mFence;
        private Texture2D mWindMill;
        /// <summary>
        /// Three foreground tree textures, picked in turn by i % 3 in the last background loop.
        /// </summary>
        private Texture2D[] mFrontTrees = new Texture2D[3];

        /// <summary>
        /// Sixteen prop anchors; DrawBackground draws a windmill instead of a barn at every index
        /// where i % 4 == 3 (3, 7, 11, 15).
        /// </summary>
        private Vector2[] mBarnPositions;
        private Vector2[] mFencePositions;

        /// <summary>
        /// Horizontal spawn point of player one; player two starts 100 units to its left, at 620.
        /// </summary>
        private float mStartX = 720;

        /// <summary>
        /// Grows by about 1/600 each Update and is fed to the scroll_texture shader as its
        /// horizontal offset, so 600 updates move the clouds by 1.0 in shader units.
        /// </summary>
        private float mCloudsPosition;

        private float mCameraZAdjust;

        private Random mRandom;

        /// <summary>
        /// Created in Initalize and added to mLocalPawns rather than through AddPawn; every
        /// "romney_shoot" trigger plays its animation at the camera's X.
        /// </summary>
        private RomneySmallPawn mTank;

        /// <summary>
        /// Once true, AddEnemy creates no new pawns; set by the "stoppawns" and "romney_dead"
        /// triggers and reset to false in Initalize.
        /// </summary>
        private bool mRomneyDead;

        public UtahLevel()
        {
            // Upper and lower walking lines of the two-layer ground; the upper scale 1.08 is the
            // same value later written into PerspectiveScale of every upper-layer pawn.
            mUpperLevelPosition = 454;
            mLowerLevelPosition = 484;

            mUpperLevelScale = 1.08f;
            mLowerLevelScale = 1.0f;

            mLayerChangeUpPower = 38000;
            mChangeLayerUpTime = 42.0f;
            mChangeLayerDownTime = 36.0f;

            // Song indices for the level; the final trigger switches to song 9 directly through
            // AudioManager.
            mFirstSong = 5;
            mSecondSong = 6;

            float levelEnd = 51200;

            // Solid floor box: its X is -100 + 51200 / 2 = 25500 and its width is the full 51200.
            AddGeometry(new Box(new Vector2(-100f + levelEnd / 2, 600), new Vector2(levelEnd, 40), 1.0f));
            // A second box of the same size 30 units higher, marked Platform, forms the upper
            // walking layer that pawns with mPlatformCollision set can stand on.
            Box mGeometry = new Box(new Vector2(-100f + levelEnd / 2, 570), new Vector2(levelEnd, 40), 1.0f);
            mGeometry.Platform = true;
            AddGeometry(mGeometry);

            mBarnPositions = new Vector2[16];
            mBarnPositions[0] = new Vector2(1640, 418);
            mBarnPositions[1] = new Vector2(5640, 418);
            mBarnPositions[2] = new Vector2(9640, 418);
            mBarnPositions[3] = new Vector2(10490, 418);

            mBarnPositions[4] = new Vector2(13640, 418);
            mBarnPositions[5] = new Vector2(16140, 418);
            mBarnPositions[6] = new Vector2(17640, 418);
            mBarnPositions[7] = new Vector2(20640, 418);

            // The second half of the barn row reuses the first half's X values shifted by 32900,
            // e.g. index 10 sits at 1640 + 32900 = 34540.
            float mOffset = 32900;
            mBarnPositions[8] = new Vector2(30640 + mOffset, 418);
            mBarnPositions[9] = new Vector2(33640 + mOffset, 418);
            mBarnPositions[10] = new Vector2(1640 + mOffset, 418);
            mBarnPositions[11] = new Vector2(5640 + mOffset, 418);

            mBarnPositions[12] = new Vector2(9640 + mOffset, 418);
            mBarnPositions[13] = new Vector2(10490 + mOffset, 418);
            mBarnPositions[14] = new Vector2(13640 + mOffset, 418);
            mBarnPositions[15] = new Vector2(16140 + mOffset, 418);

            // Fence spacing step; index 1 is at 1040 + 260.8 = 1300.8, and skipped multiples (such
            // as 1, 3, 5, 7 for the group starting at 12540) leave gaps between fence pieces.
            float mSize = 260.80002f;
            mFencePositions = new Vector2[42];
            mFencePositions[0] = new Vector2(1040, 510);
            mFencePositions[1] = new Vector2(1040 + mSize, 510);

            mFencePositions[2] = new Vector2(5040, 510);
            mFencePositions[3] = new Vector2(5040 + mSize, 510);
            mFencePositions[4] = new Vector2(5040 + mSize * 2, 510);

            mFencePositions[5] = new Vector2(8040, 510);
            mFencePositions[6] = new Vector2(7540 + mSize, 510);
            mFencePositions[7] = new Vector2(7540 + mSize * 2, 510);
            mFencePositions[8] = new Vector2(7540 + mSize * 3, 510);

            mFencePositions[9] = new Vector2(12540 + mSize, 510);
            mFencePositions[10] = new Vector2(12540 + mSize * 3, 510);
            mFencePositions[11] = new Vector2(12540 + mSize * 5, 510);
            mFencePositions[12] = new Vector2(12540 + mSize * 7, 510);

            mFencePositions[13] = new Vector2(18000, 510);
            mFencePositions[14] = new Vector2(18000 + mSize, 510);
            mFencePositions[15] = new Vector2(18000 + mSize * 2, 510);
            mFencePositions[16] = new Vector2(18000 + mSize * 4, 510);

            mFencePositions[17] = new Vector2(22000, 510);
            mFencePositions[18] = new Vector2(25540 + mSize, 510);
            mFencePositions[19] = new Vector2(25540 + mSize * 2, 510);
            mFencePositions[20] = new Vector2(25540 + mSize * 3, 510);

            mFencePositions[21] = new Vector2(25540 + mSize * 4, 510);
            mFencePositions[22] = new Vector2(25540 + mSize * 5, 510);
            mFencePositions[23] = new Vector2(25540 + mSize * 6, 510);
            mFencePositions[24] = new Vector2(25540 + mSize * 7, 510);

            mFencePositions[25] = new Vector2(29540 + mSize * 0, 510);
            mFencePositions[26] = new Vector2(29540 + mSize * 2, 510);
            mFencePositions[27] = new Vector2(29540 + mSize * 6, 510);
            
            // Fences 28 to 40 repeat the layout of fences 0 to 12 shifted right by 31000, e.g.
            // index 28 at 1040 + 31000 = 32040.
            float mOffset2 = 31000;

            mFencePositions[28] = new Vector2(1040 + mOffset2, 510);
            mFencePositions[29] = new Vector2(1040 + mSize + mOffset2, 510);

            mFencePositions[30] = new Vector2(5040 + mOffset2, 510);
            mFencePositions[31] = new Vector2(5040 + mSize + mOffset2, 510);
            mFencePositions[32] = new Vector2(5040 + mOffset2 + mSize * 2, 510);

            mFencePositions[33] = new Vector2(8040 + mOffset2, 510);
            mFencePositions[34] = new Vector2(7540 + mOffset2 + mSize, 510);
            mFencePositions[35] = new Vector2(7540 + mOffset2 + mSize * 2, 510);
            mFencePositions[36] = new Vector2(7540 + mOffset2 + mSize * 3, 510);

            mFencePositions[37] = new Vector2(12540 + mOffset2 + mSize, 510);
            mFencePositions[38] = new Vector2(12540 + mOffset2 + mSize * 3, 510);
            mFencePositions[39] = new Vector2(12540 + mOffset2 + mSize * 5, 510);
            mFencePositions[40] = new Vector2(12540 + mOffset2 + mSize * 7, 510);
            
            mFencePositions[41] = new Vector2(18000, 510);

            // Enemy zones are registered with the pawn type names that AddEnemy compares against
            // ("MormonPawn", "AgentPawn"); each trigger zone name matches a branch in Trigger
            // below.
            AddEnemyZone("MormonPawn", "MormonPawn", 800, 3000, 2, 80, 40, 80, 3);
            AddTriggerZone("romney_shoot", 2580, 2680);

            AddEnemyZone("MormonPawn", "MormonPawn", 3000, 5000, 3, 80, 40, 80, 3);
            AddTriggerZone("romney_shoot", 4580, 4680);

            AddEnemyZone("MormonPawn", "MormonPawn", 5000, 8000, 5, 80, 40, 80, 4);
            AddTriggerZone("romney_shoot", 7580, 7680);

            AddEnemyZone("MormonPawn", "MormonPawn", 8000, 11500, 2, 80, 40, 80, 3);
            AddTriggerZone("wright", 10168f, 10268f);

            AddEnemyZone("AgentPawn", "AgentPawn", 11500, 13000, 2, 80, 40, 80, 3);
            AddTriggerZone("romney_shoot", 12580f, 9680f);

            AddEnemyZone("MormonPawn", "MormonPawn", 15000, 20000, 5, 80, 40, 80, 3);
            AddTriggerZone("romney_shoot", 15000f, 15100f);
            AddTriggerZone("romney_shoot", 19000f, 19100f);

            AddEnemyZone("MormonPawn", "MormonPawn", 20300, 22000, 2, 80, 40, 120, 3);
            AddTriggerZone("gipper", 21578f, 21678f);
            AddTriggerZone("act_3-2", 22600f, 22700f);
            AddTriggerZone("romney_shoot", 23000f, 23100f);

            AddEnemyZone("MormonPawn", "MormonPawn", 23577, 28763, 5, 80, 40, 80, 3);
            AddTriggerZone("romney_shoot", 29500f, 29600f);

            AddEnemyZone("MormonPawn", "MormonPawn", 29669, 31500, 3, 80, 40, 80, 3);
            AddEnemyZone("AgentPawn", "AgentPawn", 29669, 31500, 2, 80, 40, 80, 5);

            AddEnemyZone("MormonPawn", "MormonPawn", 31500, 35500, 2, 80, 40, 80, 5);
            AddTriggerZone("romney_shoot", 37384f, 37484f);
            AddTriggerZone("michelle", 37884f, 37984f);

            // These two zones overlap the earlier ones from 31000 onward, so in that stretch more
            // than one zone can request enemies at once.
            AddEnemyZone("AgentPawn", "AgentPawn", 31000, 43500, 3, 120, 40, 120, 3);
            AddEnemyZone("MormonPawn", "MormonPawn", 31500, 50000, 2, 120, 40, 120, 3);

            // Last trigger of the level; the Trigger branch for this name starts the final
            // encounter and stops camera movement.
            AddTriggerZone("romney", 45000f, 45100f);
        }

        /// <summary>
        /// Fetches all textures and the color effect before Initalize or any draw runs, then lets
        /// the base class load its own resources.
        /// </summary>
        public override void GetResources(ResourceLibrary mResources)
        {
            mColorEffect = mResources.GetEffect("color_multiply");
            // The multiplier stays fixed at 100 for the whole level; it is set here once, not per
            // frame.
            mColorEffect.Parameters["multiplier"].SetValue(100);

            mTrees0 = mResources.GetTexture("japan_trees_front");
            mTrees1 = mResources.GetTexture("japan_trees_back");
            mTrees2 = mResources.GetTexture("park_foreground_tree");

            mClouds = mResources.GetTexture("japan_clouds");

            mGround = mResources.GetTexture("japan_grass_back");
            mSky = mResources.GetTexture("japan_mountains");
            mWall = mResources.GetTexture("japan_grass_front");
            mWindMill = mResources.GetTexture("utah_windmill");
            mFrontTrees[0] = mResources.GetTexture("utah_foreground_tree_1");
            mFrontTrees[1] = mResources.GetTexture("utah_foreground_tree_2");
            mFrontTrees[2] = mResources.GetTexture("utah_foreground_tree_3");
            mBarn = mResources.GetTexture("utah_barn");
            mFence = mResources.GetTexture("utah_fence");

            base.GetResources(mResources);
        }

        /// <summary>
        /// Sets up camera limits, players, fixed scenery pawns and the tank, and calls
        /// base.Initalize last so the base sees every pawn added here.
        /// </summary>
        public override void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // Ticks % 65536 is always between 0 and 65535, so the cast to int cannot overflow.
            mRandom = new Random((int)(DateTime.Now.Ticks % 65536L));
            mBoundary = new Vector2(50000, 720);

            // NoLeft keeps the camera from scrolling back, and the same ScrollSpeed 0.025 and
            // MaxSpeed 2.5 are restored by the "gipper_dead" and "wright_dead" triggers after a
            // boss stops the camera.
            mCamera.SetBorders(0, 0, -100f, 0);
            mCamera.MaxZoom = 1.0f;
            mCamera.NoLeft = true;
            mCamera.ScrollSpeed = 0.025f;
            mCamera.MaxSpeed = 2.5f;
            mCamera.SetAutoMove(false, new Vector2());

            // Copies this level's vote price into "required_votes"; the Dictionary indexer throws
            // KeyNotFoundException if "level_votes_3" or any other looked-up key is missing.
            int mPrice = mSettings["level_votes_3"];
            mSettings["required_votes"] = mPrice;

            // Player one is created only when "player_1" is positive; the camera follows player
            // one whenever it exists.
            if (mSettings["player_1"] > 0)
            {
                PlayerPawn mPlayerPawn = new BarryPawn(new Vector2(mStartX, 416), mResources, mSettings);
                int mController = mSettings["main_controller"];
                mPlayerPawn.SetControlManager(mControlManagers[mController]);
                mPlayerPawn.mPlatformCollision = false;
                mCamera.SetTarget(mPlayerPawn);
                mMainPlayer = mPlayerPawn;
                AddPawn(mPlayerPawn);
                mMainPlayer.SetScore(mSettings["player_score_1"]);
                GameLogic.AddPlayer(mPlayerPawn, this, 0);

                // In a two-player game player one is tagged as player 0 here; the player-two block
                // below also tags it, covering the case where "two_player" is not 1.
                if (mSettings["two_player"] == 1)
                {
                    mPlayerPawn.SetPlayer(0);
                }
            }

            if (mSettings["player_2"] > 0)
            {
                // Player two starts at 720 - 100 = 620, behind player one.
                PlayerPawn mPlayerPawn = new BarryPawn(new Vector2(mStartX - 100, 416), mResources, mSettings);
                mPlayerPawn.SetPlayer(1);

                if (mMainPlayer != null)
                {
                    mMainPlayer.SetPlayer(0);
                }

                int mController = mSettings["second_controller"];
                mPlayerPawn.SetControlManager(mControlManagers[mController]);
                mPlayerPawn.mPlatformCollision = false;
                mSecondPlayer = mPlayerPawn;
                AddPawn(mPlayerPawn);
                mSecondPlayer.SetScore(mSettings["player_score_2"]);
                GameLogic.AddPlayer(mPlayerPawn, this, 1);

                // Only when there is no player one does the camera follow player two.
                if (mSettings["player_1"] == 0)
                {
                    mCamera.SetTarget(mPlayerPawn);
                }
            }

            // Add level pawns
            int mRandomNumber = mRandom.Next(3000, 27000);

            NukePawn mNukePawn = new NukePawn(new Vector2(mRandomNumber, 200), 1, mUpperLevelScale, mResources);
            AddPawn(mNukePawn);

            // #### CRATES ####
            CratePawn mCratePawn = new CratePawn(new Vector2(16800, 200), 0, 1.0f, 8, mResources);
            AddPawn(mCratePawn);

            mCratePawn = new CratePawn(new Vector2(16200, 200), 1, 1.085f, 8, mResources);
            AddPawn(mCratePawn);
            
            mCratePawn = new CratePawn(new Vector2(16000, 200), 1, 1.085f, 8, mResources);
            AddPawn(mCratePawn);

            NoticePawn mNoticePawn = new NoticePawn(new Vector2(45450, 350), 0, mLowerLevelScale, 0, mResources);
            AddPawn(mNoticePawn);

            // Scenery pawns on the upper layer get three settings together: platform collision,
            // LevelLayer 1 and the upper perspective scale; pawns on the ground only turn platform
            // collision off.
            StumpPawn mStumpPawn = new StumpPawn(new Vector2(29735, 350), mResources);
            mStumpPawn.mPlatformCollision = true;
            mStumpPawn.LevelLayer = 1;
            mStumpPawn.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mStumpPawn);

            PottyPawn mPottyPawn = new PottyPawn(new Vector2(25379, 350), mResources);
            mPottyPawn.mPlatformCollision = true;
            mPottyPawn.LevelLayer = 1;
            mPottyPawn.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mPottyPawn);

            PottyPawn mPottyPawn2 = new PottyPawn(new Vector2(31415, 350), mResources);
            mPottyPawn2.mPlatformCollision = false;
            AddPawn(mPottyPawn2);

            StumpPawn mStumpPawn2 = new StumpPawn(new Vector2(4000, 350), mResources);
            mStumpPawn2.mPlatformCollision = true;
            mStumpPawn2.LevelLayer = 1;
            mStumpPawn2.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mStumpPawn2);

            StumpPawn mStumpPawn3 = new StumpPawn(new Vector2(6886, 350), mResources);
            mStumpPawn3.mPlatformCollision = true;
            mStumpPawn3.LevelLayer = 1;
            mStumpPawn3.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mStumpPawn3);

            OldCarPawn mOldCarPawn = new OldCarPawn(new Vector2(2800, 350), mResources);
            mOldCarPawn.mPlatformCollision = false;
            AddPawn(mOldCarPawn);

            OldCarPawn mOldCarPawn2 = new OldCarPawn(new Vector2(19522, 350), mResources);
            mOldCarPawn2.mPlatformCollision = true;
            mOldCarPawn2.LevelLayer = 1;
            mOldCarPawn2.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mOldCarPawn2);

            OldCarPawn mOldCarPawn3 = new OldCarPawn(new Vector2(36000, 350), mResources);
            mOldCarPawn3.mPlatformCollision = false;
            AddPawn(mOldCarPawn3);

            PottyPawn mPottyPawn3 = new PottyPawn(new Vector2(5000, 350), mResources);
            mPottyPawn3.mPlatformCollision = false;
            AddPawn(mPottyPawn3);

            CowPawn mCowPawn = new CowPawn(new Vector2(33000, 350), mResources);
            mCowPawn.mPlatformCollision = false;
            AddPawn(mCowPawn);

            CowPawn mCowPawn2 = new CowPawn(new Vector2(33260, 350), mResources);
            mCowPawn2.mPlatformCollision = true;
            mCowPawn2.LevelLayer = 1;
            mCowPawn2.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mCowPawn2);

            CowPawn mCowPawn3 = new CowPawn(new Vector2(33650, 350), mResources);
            mCowPawn3.mPlatformCollision = false;
            AddPawn(mCowPawn3);

            CowPawn mCowPawn4 = new CowPawn(new Vector2(17000, 350), mResources);
            mCowPawn4.mPlatformCollision = false;
            AddPawn(mCowPawn4);

            CowPawn mCowPawn5 = new CowPawn(new Vector2(39000, 350), mResources);
            mCowPawn5.mPlatformCollision = true;
            mCowPawn5.LevelLayer = 1;
            mCowPawn5.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mCowPawn5);

            PottyPawn mPottyPawn4 = new PottyPawn(new Vector2(40000, 350), mResources);
            mPottyPawn4.mPlatformCollision = false;
            AddPawn(mPottyPawn4);

            // Barn pawns get platform collision and the upper perspective scale but no LevelLayer
            // assignment, so their layer is whatever BarnPawn itself uses.
            BarnPawn mBarnPawn = new BarnPawn(new Vector2(12050, 250), mResources);
            mBarnPawn.mPlatformCollision = true;
            mBarnPawn.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mBarnPawn);

            BarnPawn mBarnPawn2 = new BarnPawn(new Vector2(27942, 250), mResources);
            mBarnPawn2.mPlatformCollision = true;
            mBarnPawn2.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mBarnPawn2);

            BarnPawn mBarnPawn3 = new BarnPawn(new Vector2(41200, 250), mResources);
            mBarnPawn3.mPlatformCollision = true;
            mBarnPawn3.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
            AddPawn(mBarnPawn3);

            // The tank starts at X -2580, left of where the level begins, and goes into
            // mLocalPawns instead of the pawn list used by AddPawn.
            mTank = new RomneySmallPawn(new Vector2(-2580, 500), mResources);
            mLocalPawns.Add(mTank);

            // Reset before base.Initalize so a restarted level spawns enemies again.
            mRomneyDead = false;

            base.Initalize(mSettings, mWorld, mCamera, mControlManagers, mResources);
        }

        /// <summary>
        /// Per-frame hook: advances the cloud scroll and may emit one particle before the base
        /// update runs.
        /// </summary>
        public override void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources, Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
        {
            mCloudsPosition += 0.001666666666f;

            // Next(0, 100) returns 0 to 99, so values 0 to 19 pass: a 20% chance per update of
            // emitting one particle.
            if (mRandom.Next(0, 100) < 20)
            {
                // mX spans camera X - 740 to camera X + 2019, and 740 is subtracted again below,
                // so particles appear from camera X - 1480 to camera X + 1279 at height -240.
                float mX = mCamera.Position.X - 740 + mRandom.Next(0, 2760);
                Vector2 mParticlePosition = new Vector2(mX - 740, -240);

                // mType 0 to 3 gives mLifetime 5 to 8; mAdd -150 to 149 is negated into the
                // vertical velocity, giving -149 to 150.
                int mType = mRandom.Next(0, 4);
                int mAdd = mRandom.Next(0, 300) - 150;

                int mLifetime = 5 + mType;
                // The angle is a whole number of degrees from -4 to 3, and the scale passed below
                // is 1 plus 0 to 0.594 (at most 0.99 * 0.6).
                float mAngle = MathHelper.ToRadians(mRandom.Next(0, 8) - 4);
                float mScale = ((mRandom.Next(0, 100) / 100f) * 0.6f);
                Color mColor = new Color(255, 170, 255, 250);

                mParticleManager.AddParticle(mParticlePosition, 0.75f, 1000, new Vector2(), -new Vector2(0, mAdd), false, mLifetime, false, SpriteEffects.None, mAngle, 1 + mScale, mColor, 5);
            }

            base.Update(mGameTime, mParticleManager, mResources, mSettings, mCamera, mControlManagers);
        }

        /// <summary>
        /// Builds the enemy pawn for a zone request; while mRomneyDead is set nothing is created
        /// here, but base.AddEnemy is still called every time.
        /// </summary>
        protected override void AddEnemy(string mType, float mHorizontal, ResourceLibrary mResources)
        {
            if (!mRomneyDead)
            {
                // One coin flip decides the layer for either pawn type: platform collision with
                // LevelLayer 1, or ground with LevelLayer 0.
                bool mPlatform = mRandom.Next(0, 100) < 50;

                // Only the two type names used in the constructor's zones are handled; any other
                // name creates no pawn here.
                if (mType == "MormonPawn")
                {
                    MormonPawn mMormonPawn = new MormonPawn(new Vector2(mHorizontal, 350), mResources);
                    // The MormonPawn is added before its layer is set, while the AgentPawn below
                    // is configured first and added last.
                    AddPawn(mMormonPawn);

                    if (!mPlatform)
                    {
                        mMormonPawn.mPlatformCollision = false;
                        mMormonPawn.LevelLayer = 0;
                    }
                    else
                    {
                        mMormonPawn.mPlatformCollision = true;
                        mMormonPawn.LevelLayer = 1;
                    }

                    // Both players are passed as targets even in a one-player game, where the
                    // unused player field is left unassigned.
                    mMormonPawn.AddTarget(mMainPlayer);
                    mMormonPawn.AddTarget(mSecondPlayer);
                }
                else if (mType == "AgentPawn")
                {
                    Console.WriteLine("new Agent");

                    AgentPawn mAgentPawn = new AgentPawn(new Vector2(mHorizontal, 350), mResources);
                    // Half the agents get a bullet; only those have their AttackDistance raised to
                    // 350.
                    mAgentPawn.HasBullet = (mRandom.Next(0, 100) < 50);

                    if (mAgentPawn.HasBullet)
                    {
                        mAgentPawn.AttackDistance = 350;
                    }

                    mAgentPawn.AddTarget(mMainPlayer);
                    mAgentPawn.AddTarget(mSecondPlayer);

                    if (!mPlatform)
                    {
                        mAgentPawn.mPlatformCollision = false;
                        mAgentPawn.LevelLayer = 0;
                    }
                    else
                    {
                        mAgentPawn.mPlatformCollision = true;
                        mAgentPawn.LevelLayer = 1;
                    }

                    AddPawn(mAgentPawn);
                }
            }

            base.AddEnemy(mType, mHorizontal, mResources);
        }

        /// <summary>
        /// Reacts to a named trigger by spawning event pawns, freezing or restoring the camera, or
        /// writing a menu code into settings; base.Trigger always runs afterwards.
        /// </summary>
        public override void Trigger(string mName, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
        {
            if (mName == "romney_shoot")
            {
                // Every "romney_shoot" zone reuses the same tank pawn, passing the current camera
                // X.
                mTank.DoAnmation(mCamera.Position.X);
            }
            else if (mName == "romney")
            {
                AudioManager.SetSong(9);
                // Setting MaxSpeed to 0 stops camera scrolling; for this final encounter no branch
                // here restores it.
                mCamera.MaxSpeed = 0;
                // Spawned at the camera's X and above the screen (Y -155), and kept in mLocalPawns
                // like the tank rather than added with AddPawn.
                RomneyPawn mWright = new RomneyPawn(new Vector2(mCamera.Position.X, -155), mResources);
                mWright.AddTarget(mMainPlayer);
                mWright.AddTarget(mSecondPlayer);
                mLocalPawns.Add(mWright);
            }
            else if (mName == "stoppawns")
            {
                // Besides dismissing enemies, setting mRomneyDead makes AddEnemy create nothing
                // more, and both players become invulnerable.
                LeaveEnemies();
                mRomneyDead = true;

                if (mMainPlayer != null)
                {
                    mMainPlayer.Invulnerable = true;
                }

                if (mSecondPlayer != null)
                {
                    mSecondPlayer.Invulnerable = true;
                }
            }
            else if (mName == "romney_dead")
            {
                mRomneyDead = true;
                Console.WriteLine("alaska");
                // Writes menu code 6 into the shared settings.
                mSettings["show_menus"] = 6;
            }
            else if (mName == "gipper")
            {
                GipperPawn mGipperPawn = new GipperPawn(new Vector2(mCamera.Position.X, -150), mResources);
                AddPawn(mGipperPawn);

                mGipperPawn.AddTarget(mMainPlayer);
                mGipperPawn.AddTarget(mSecondPlayer);
                // Camera stops until "gipper_dead" restores ScrollSpeed 0.025 and MaxSpeed 2.5,
                // the values set in Initalize.
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "gipper_dead")
            {
                mCamera.ScrollSpeed = 0.025f;
                mCamera.MaxSpeed = 2.5f;
            }
            else if (mName == "wright")
            {
                // This pawn gets no player targets; it is spawned at Y 320 with mGetHitTestLayer
                // set, and the camera stays stopped until "wright_dead".
                WrightPawn mWright = new WrightPawn(new Vector2(mCamera.Position.X, 320), mResources);
                mWright.mGetHitTestLayer = true;
                AddPawn(mWright);

                mCamera.MaxSpeed = 0;
            }
            else if (mName == "wright_dead")
            {
                mCamera.ScrollSpeed = 0.025f;
                mCamera.MaxSpeed = 2.5f;
            }
            else if (mName == "act_3-2")
            {
                // Removes current enemies and writes menu code 5; enemy zones further on can still
                // spawn new ones.
                DeleteEnemies();
                mSettings["show_menus"] = 5;
            }
            else if (mName == "rush")
            {
                // Spawned 920 units right of the camera X, at the same Y 350 used for regular
                // enemies.
                RushPawn mRushPawn = new RushPawn(new Vector2(mCamera.Position.X + 920, 350), mResources);
                mRushPawn.AddTarget(mMainPlayer);
                mRushPawn.AddTarget(mSecondPlayer);
                AddPawn(mRushPawn);
            }
            else if (mName == "michelle")
            {
                // The one-argument Vector2 sets both X and Y to camera X + 800; the bucket is
                // handed to the running NPC, which starts 800 units ahead facing left.
                ChickenBucketPawn mChickenBucket = new ChickenBucketPawn(new Vector2(mCamera.Position.X + 800), mResources);
                NpcRunningPawn mPawn = new NpcRunningPawn(new Vector2(mCamera.Position.X + 800, 350), mResources, 1, mChickenBucket);
                mPawn.FaceRight = false;

                AddPawn(mPawn);
                AddPawn(mChickenBucket);
            }

            base.Trigger(mName, mSettings, mCamera, mResources);
        }

        /// <summary>
        /// Draws everything behind and around the pawns each frame, in a fixed order of batches
        /// whose depth argument runs 5.0, 2.0, 1.75, 1.35, 1.2, 1.15, 1.05, 0.95, 0.85 from first
        /// strip to last.
        /// </summary>
        public override void DrawBackground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
            Effect mEffect = mResources.GetEffect("scroll_texture");
            // Every tiled strip repeats 37 times; the strip's total length is 37 times its step.
            int mAdd = 37;

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // The clouds are drawn twice: first plainly with alpha blending, then additively
            // through scroll_texture at 30% strength with the moving offset.
            mCamera.DrawUI(mSpriteBatch, mClouds, new Vector2(), Color.White, 0, new Vector2(), new Vector2(1.0f), SpriteEffects.None);

            mSpriteBatch.End();
            mSpriteBatch.Begin(SpriteBlendMode.Additive);

            mEffect.Parameters["offset"].SetValue(new Vector2(mCloudsPosition, 0));
            mEffect.Parameters["color"].SetValue(new Vector4(1, 1, 1, 0.3f));

            // Begin on the effect and on its first pass must be matched by the two End calls
            // below, and all must finish before mSpriteBatch.End.
            mEffect.Begin();
            mEffect.CurrentTechnique.Passes[0].Begin();
            mCamera.DrawUI(mSpriteBatch, mClouds, new Vector2(), Color.White, 0, new Vector2(), new Vector2(1.0f), SpriteEffects.None);

            mEffect.CurrentTechnique.Passes[0].End();
            mEffect.End();
            mSpriteBatch.End();

            // BeginOrdering and EndOrdering bracket the back-to-front batch; mSpriteBatch must be
            // ended before EndOrdering.
            mCamera.BeginOrdering();

            mSpriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.BackToFront, SaveStateMode.None);

            for (int i = 0; i < mAdd; ++i)
            {
                SpriteEffects mEffects = SpriteEffects.None;

                // Odd-numbered sky tiles are mirrored so neighbouring copies join edge to edge;
                // tiles step by 5 texture widths because they are drawn at scale 6.
                if (i % 2 == 1)
                {
                    mEffects = SpriteEffects.FlipHorizontally;
                }

                Vector2 mAddPosition = new Vector2(mSky.Width * 5, 0) * i;
                mCamera.DrawSpriteCenter(mSpriteBatch, mSky, new Vector2(640, -140) + mAddPosition, Color.White, 0, new Vector2(6.0f), mEffects, 5.0f + mCameraZAdjust );
            }

            for (int i = 0; i < mAdd; ++i)
            {
                // Each tree strip steps by a little less than its drawn width (1.9 at scale 2.4,
                // 1.7 at scale 1.5), so tiles overlap.
                Vector2 mAddPosition = new Vector2(mTrees1.Width * 1.9f, 0) * i;
                mCamera.DrawSpriteCenter(mSpriteBatch, mTrees1, new Vector2(640, 360) + mAddPosition, Color.White, 0, new Vector2(2.4f), SpriteEffects.None, 2.0f + mCameraZAdjust);
            }

            for (int i = 0; i < mAdd; ++i)
            {
                Vector2 mAddPosition = new Vector2(mTrees0.Width * 1.7f, 0) * i;
                mCamera.DrawSpriteCenter(mSpriteBatch, mTrees0, new Vector2(640, 265) + mAddPosition, Color.White, 0, new Vector2(1.5f), SpriteEffects.None, 1.75f + mCameraZAdjust);
            }

            // While DrawMovies reports true, the barns, fences, wall, ground and front trees are
            // skipped, but pawns and particles are still drawn.
            bool mDrawMovies = DrawMovies(mSpriteBatch, mCamera, mResources);

            // Layer 2 pawns are drawn without a shader inside the ordered background batch, in
            // front of the tree strips.
            DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 2, true);

            #region Draw Level

            if (!mDrawMovies)
            {
                for (int i = 0; i < mBarnPositions.Length; ++i)
                {
                    SpriteEffects mEffects = SpriteEffects.None;

                    if (i % 2 == 1)
                    {
                        mEffects = SpriteEffects.FlipHorizontally;
                    }

                    Vector2 mBarnPosition = mBarnPositions[i];

                    // Indices 3, 7, 11 and 15 draw a windmill 140 units higher at scale 0.8; the
                    // rest draw a barn at scale 1.5; odd indices are mirrored either way.
                    if (i % 4 == 3)
                    {
                        mCamera.DrawSpriteCenter(mSpriteBatch, mWindMill, mBarnPosition + new Vector2(0, -140), Color.White, 0, new Vector2(0.8f), mEffects, 1.35f + mCameraZAdjust);
                    }
                    else
                    {
                        mCamera.DrawSpriteCenter(mSpriteBatch, mBarn, mBarnPosition, Color.White, 0, new Vector2(1.5f), mEffects, 1.35f + mCameraZAdjust);
                    }
                }

                for (int i = 0; i < mFencePositions.Length; ++i)
                {
                    SpriteEffects mEffects = SpriteEffects.None;
                    Vector2 mFencePosition = mFencePositions[i];

                    mCamera.DrawSpriteCenter(mSpriteBatch, mFence, mFencePosition, Color.White, 0, new Vector2(0.8f), mEffects, 1.2f + mCameraZAdjust);
                }

                for (int i = 0; i < mAdd; ++i)
                {
                    Color mColor = new Color(255, 220, 240, 255);
                    // Wall tiles step by the texture width minus 133 pixels so tiles overlap; this
                    // back copy is tinted and mirrored, and the front copy later sits 12 units
                    // lower.
                    Vector2 mAddPosition = new Vector2(mWall.Width - 133, 0) * i;
                    mCamera.DrawSprite(mSpriteBatch, mWall, new Vector2(0, 505) + mAddPosition, mColor, 0, new Vector2(), new Vector2(1.0f), SpriteEffects.FlipHorizontally, 1.15f + mCameraZAdjust);
                }
            }

            mSpriteBatch.End();
            mCamera.EndOrdering();

            // Depth-ordered pass: layer 1 pawns and particle groups 11 and 1, then the front wall,
            // then layer 0 pawns, so layer 0 pawns appear in front of that wall.
            mCamera.BeginDepthOrdering();
            DrawPawnsUI(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 1, true);

            mParticleManager.Draw(mSpriteBatch, mCamera, 11, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 1, mResources);
            
            
            if (!mDrawMovies)
            {
                for (int i = 0; i < mAdd; ++i)
                {
                    Vector2 mAddPosition = new Vector2(mWall.Width - 133, 0) * i;
                    mCamera.DrawSprite(mSpriteBatch, mWall, new Vector2(0, 517) + mAddPosition, Color.White, 0, new Vector2(), new Vector2(1.0f), SpriteEffects.None, 1.05f + mCameraZAdjust);
                }
            }

            DrawPawnsUI(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 0);
            DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 0, true);

            // Ends the depth pass through mColorEffect, then a new ordered batch is opened for the
            // foreground strips.
            mCamera.EndDepthOrdering(mSpriteBatch, mColorEffect);
            mCamera.BeginOrdering();
            
            mSpriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.BackToFront, SaveStateMode.None);

            mParticleManager.Draw(mSpriteBatch, mCamera, 10, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 0, mResources);

            if (!mDrawMovies)
            {
                for (int i = 0; i < mAdd; ++i)
                {
                    SpriteEffects mEffects = SpriteEffects.None;
                    // Ground tiles overlap by 50 pixels per step.
                    Vector2 mAddPosition = new Vector2(mGround.Width - 50, 0) * i;

                    mCamera.DrawSprite(mSpriteBatch, mGround, new Vector2(0, 540) + mAddPosition, Color.White, 0, new Vector2(), new Vector2(1.0f), mEffects, 0.95f + mCameraZAdjust);
                }

                for (int i = 0; i < mAdd; ++i)
                {
                    // Front trees cycle through the three textures; the step is eight widths of
                    // the texture chosen at that index, so spacing follows each texture's size,
                    // and alpha 128 is passed as the tint.
                    Texture2D mTexture = mFrontTrees[i % 3];
                    Color mColor = new Color(255, 255, 255, 128);

                    Vector2 mAddPosition = new Vector2(mTexture.Width * 8, 0) * i;
                    mCamera.DrawSpriteCenter(mSpriteBatch, mTexture, new Vector2(40, 390) + mAddPosition, mColor, 0, new Vector2(0.7f), SpriteEffects.None, 0.85f + mCameraZAdjust);
                }
            }

            // Called while the ordered batch is still open so the base class draws into the same
            // batch before it is ended.
            base.DrawBackground(mSpriteBatch, mResources, mCamera, mParticleManager);

            mSpriteBatch.End();

            mCamera.EndOrdering();

            // Particle group 5, which is not drawn in any earlier pass, gets its own
            // texture-sorted additive batch outside camera ordering.
            mSpriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Texture, SaveStateMode.None);
            mParticleManager.Draw(mSpriteBatch, mCamera, 5, mResources);
            mSpriteBatch.End();

            mSpriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
            // Front UI of layer 1 then layer 0 pawns comes last, in a deferred batch, so it is
            // drawn over everything else in the background pass.
            DrawPawnsUIFront(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsUIFront(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 0);

            mSpriteBatch.End();

            #endregion
        }
    }
}
