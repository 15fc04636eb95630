/*
 * Sets up and runs the park stage. The constructor lays down two level-long collision boxes and
 * registers the named trigger zones, enemy zones and graffiti placements. GetResources loads
 * textures, effects and render targets by name, and Initalize places the players, props and
 * scripted pawns. Each Update scrolls the clouds, sometimes spawns an ambient particle and watches
 * player animations to end the flip and hope tutorials, while Trigger and AddEnemy react to named
 * events and enemy types. GetResources must run before drawing and Initalize before Update or
 * AddEnemy, because the fields those methods use are null until then.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class ParkLevel:AngryBarryLevel
    {
        /// <summary>
        /// Training dummy created at x 3000 in Initalize. The "dummy" trigger sets its mCameraReady
        /// flag, so Initalize must have run before that trigger is handled.
        /// </summary>
        private AgentDummyPawn mDummy;
        /// <summary>
        /// Holds the cloud layer and the masked scene drawn in DrawPreProcess. Its texture is the
        /// input of the volume-light pass.
        /// </summary>
        private RenderTarget2D mRenderTargetA;
        /// <summary>
        /// Holds the volume-light result. DrawBackground adds it over the frame at scale 2.0 unless
        /// a movie is playing.
        /// </summary>
        private RenderTarget2D mRenderTargetB;
        private RenderTarget2D mRenderTargetC;
        /// <summary>
        /// Applied while copying mRenderTargetA into mRenderTargetB. Its light position is set
        /// every frame before use.
        /// </summary>
        private Effect mVolumeLight;
        /// <summary>
        /// Wraps every draw in the second DrawPreProcess batch.
        /// </summary>
        private Effect mMask;
        /// <summary>
        /// Scrolls the cloud texture by its offset parameter. Only DrawPreProcess uses it.
        /// </summary>
        private Effect mEffect;
        /// <summary>
        /// Passed to EndDepthOrdering in DrawBackground. Its multiplier is set to 100 in
        /// GetResources, not per frame.
        /// </summary>
        private Effect mColorEffect;
        /// <summary>
        /// Act-one cloud texture. mClouds2 replaces it in both draw passes once mAct2 is set.
        /// </summary>
        private Texture2D mClouds;
        private Texture2D mClouds2;
        private Texture2D mSky;
        private Texture2D mWall;
        private Texture2D mGround;
        private Texture2D mTrees0;
        private Texture2D mTrees1;
        private Texture2D mTrees2;
        private Texture2D mBlimp;
        private Texture2D mBuilding0;
        private Texture2D mBlock;
        private Texture2D mPost;
        /// <summary>
        /// Grows by 1/600 on each Update, so it has advanced by 1.0 after 600 updates. Its negation
        /// is the scroll offset for the clouds.
        /// </summary>
        private float mCloudsPosition;
        /// <summary>
        /// Added to every depth value this class passes when drawing. It is private and never
        /// assigned, so it stays 0 and the depths are used as written.
        /// </summary>
        private float mCameraZAdjust;
        /// <summary>
        /// Created in Initalize. Update uses it for ambient particles and AddEnemy uses it for the
        /// level roll.
        /// </summary>
        private Random mRandom;
        /// <summary>
        /// Set by the "flip" trigger and cleared by "flip_end". While it is true, Update checks the
        /// player's animation every frame.
        /// </summary>
        private bool mFlipInstructionsActive;
        /// <summary>
        /// Set by "hopeshot" and cleared by "hope_end", following the same pattern as the flip
        /// flag.
        /// </summary>
        private bool mHopeInstructionsActive;
        /// <summary>
        /// Player one spawns at this x; player two starts 100 units behind, at 620.
        /// </summary>
        private float mStartX = 720f;
        /// <summary>
        /// Tile count for the ground, wall, sky and rear-tree strips. It is also the loop bound in
        /// DrawWall and DrawStageBack.
        /// </summary>
        private int mLen = 30;

        public ParkLevel()
        {
            mChangeLayerUpTime = 51.0f;
            mChangeLayerDownTime = 52.0f;

            // Width shared by both floor boxes. The x position -100 + 43520/2 = 21660 puts half
            // the width on each side, so a box centred on its position spans x -100 to 43420.
            float totalH = 43520f;
            // Lower box at y 600, the main floor. It is not flagged as a platform.
            AddGeometry(new Box(new Vector2(-100+totalH/2f, 600), new Vector2(totalH, 40), 1));

            // Upper box at y 340, flagged as a platform. Enemies that AddEnemy places on the upper
            // level get mPlatformCollision and layer 1.
            Box ba = new Box(new Vector2(-100 + totalH / 2f, 340), new Vector2(totalH, 40), 1);
            ba.Platform = true;
            AddGeometry(ba);

            // Song indices for this level. The "hillary" trigger later switches to song 9.
            mFirstSong=1;
            mSecondSong=2;

            // Each zone name here must match a string branch in Trigger. The three tutorial zones
            // come first by x: flip at 1600, hopeshot at 2200 and dummy at 3000. Each stops the
            // camera until its end event.
            AddTriggerZone("flip", 1600f, 1700f);
            AddTriggerZone("hopeshot", 2200f, 2300f);
            AddTriggerZone("dummy", 3000,3100);
            AddTriggerZone("instructions",4700, 5800);
            // The cam_speed zone spans 6700 to 21300 and switches the camera to the slow,
            // forward-only scroll set in Trigger.
            AddTriggerZone("cam_speed", 6700, 21300);

            // The second name of each enemy zone is one of the type strings AddEnemy handles. The
            // remaining numbers differ between zones and are not read anywhere in this class.
            AddEnemyZone("NpcRunningPawn", "NpcRunningPawn", 7100f, 25000f, 1, 940, 420, 100000, 0);

            AddEnemyZone("CatLadyPawn", "CatLadyPawn", 6100f, 9000f, 2, 80, 60, 100, 1);
            AddEnemyZone("CatLadyPawn", "CatLadyPawn", 9150f, 11050f, 3, 80, 40, 80, 1);
            // Spawns a bus ahead of the camera moving left. The later bus_2 and bus_3 come from
            // behind moving right.
            AddTriggerZone("bus", 11650f, 11750f);
            AddEnemyZone("CatLadyPawn", "CatLadyPawnWithCat", 12650f, 17500f, 3, 80, 40, 80, 4);
            AddTriggerZone("bus_2", 17800f, 19400f);
            // The agent zone covers 19000 to 22000. The rush trigger at 20000 falls inside it, at
            // the same x as the NukePawn placed in Initalize.
            AddEnemyZone("AgentPawn", "AgentPawn", 19000f, 22000f, 4, 80, 40, 80, 2);
            AddTriggerZone("rush", 20000f, 20100f);

            // Two zones over the same range, 22101 to 25000, so agents and cat ladies can appear
            // together.
            AddEnemyZone("AgentPawn", "AgentPawn", 22101f, 25000f, 3, 80, 40, 80, 4);
            AddEnemyZone("CatLadyPawn", "CatLadyPawn", 22101f, 25000f, 2, 60, 20, 20, 4);
           
            // wright at 25640 stops the camera for a boss. act_1-2 just after it, at 26140, clears
            // enemies and sets show_menus to 1.
            AddTriggerZone("wright", 25640f, 25740f);
            AddTriggerZone("act_1-2", 26140f, 26240f);
            
            AddEnemyZone("CatLadyPawn", "CatLadyPawnWithCat", 26280f, 30000f, 5, 1, 0, 20,5);
            // A second stream of running NPCs covering the second act, from 26280 to 34500.
            AddEnemyZone("NpcRunningPawn", "NpcRunningPawn", 26280f, 34500f, 1, 940, 420, 100000, 0);
            AddTriggerZone("bus_3", 30300f, 30400f);
            AddEnemyZone("AgentPawn", "AgentPawnTough", 31001f, 35000f, 5, 80, 40, 80, 5);
            // Last trigger of the level. The graffiti placements run slightly further, to x 36206.
            AddTriggerZone("hillary", 35640f, 35740f);

            DoGraffiti();

        }

        /// <summary>
        /// Registers the wall graffiti between x 1220 and 36206. The first argument ranges over the
        /// same 0 to 16 numbers as the park_grafitti_ textures loaded in GetResources.
        /// </summary>
        private void DoGraffiti()
        {
            // The value 1.05 equals the depth argument of every call below and the depth DrawWall
            // uses for the wall.
            mGraffitiDepth = 1.05f;

            // The fifth argument is 1.05 in every call, matching mGraffitiDepth. The position and
            // the other two arguments vary per piece.
            AddGraffiti(0, new Vector2(1220.203f, 461.6004f), 0.04799656f, 0.7400001f, 1.05f);
            AddGraffiti(2, new Vector2(2474.793f, 462.601f), -0.02181662f, 0.6999999f, 1.05f);
            AddGraffiti(3, new Vector2(3785.976f, 471.2005f), -0.01745329f, 0.7160004f, 1.05f);

            AddGraffiti(6, new Vector2(5534.029f, 435.6008f), -0.04799656f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(5658.753f, 435.0008f), -0.03490658f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(5781.111f, 432.6007f), 0.008726643f, 1f, 1.05f);

            AddGraffiti(5, new Vector2(6374.117f, 480.0012f), 0f, 1.1f, 1.05f);
            AddGraffiti(4, new Vector2(6940.292f, 472.2011f), 0f, 0.9f, 1.05f);

            AddGraffiti(6, new Vector2(7394.264f, 430.8007f), 0f, 1f, 1.05f);

            AddGraffiti(7, new Vector2(7688.104f, 434.4008f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(8, new Vector2(7791.517f, 513.0015f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(6, new Vector2(8124.207f, 524.4011f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(4, new Vector2(8149.337f, 426.6006f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(12, new Vector2(8303.483f, 515.4014f), 0.2007129f, 0.6999999f, 1.05f);
            AddGraffiti(11, new Vector2(8441.394f, 431.4007f), -0.03926991f, 0.4999999f, 1.05f);

            AddGraffiti(8, new Vector2(8813.786f, 417.0006f), 0f, 0.5999999f, 1.05f);

            AddGraffiti(5, new Vector2(9430.925f, 504.0015f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(4, new Vector2(9478.197f, 395.4004f), 0f, 0.2999999f, 1.05f);

            AddGraffiti(16, new Vector2(9659.794f, 475.2012f), 0.09162978f, 0.5999999f, 1.05f);
            AddGraffiti(5, new Vector2(9999.803f, 463.8011f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(4, new Vector2(10194.81f, 517.2014f), 0.03054326f, 0.2999999f, 1.05f);

            AddGraffiti(9, new Vector2(10304.26f, 427.2007f), 0f, 0.8f, 1.05f);
            AddGraffiti(12, new Vector2(10391.59f, 531.6008f), 0.148353f, 0.5999999f, 1.05f);
            AddGraffiti(14, new Vector2(10743.73f, 472.8011f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(15, new Vector2(10967.23f, 459.601f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(9, new Vector2(11294.74f, 472.8011f), 0f, 0.2999999f, 1.05f);
            AddGraffiti(8, new Vector2(11466.27f, 541.2004f), -0.03054326f, 0.3999999f, 1.05f);

            AddGraffiti(10, new Vector2(11487.21f, 460.201f), 0.5846852f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(11566.64f, 396.6004f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(4, new Vector2(11674.84f, 400.2004f), 0.2879795f, 0.2999999f, 1.05f);
            AddGraffiti(6, new Vector2(11782.01f, 457.201f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(16, new Vector2(12115.26f, 469.2011f), -0.1527163f, 0.5999999f, 1.05f);
            AddGraffiti(13, new Vector2(12807.78f, 468.6011f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(14, new Vector2(13034.88f, 478.8012f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(12, new Vector2(13348.72f, 505.8015f), 0f, 0.3999999f, 1.05f);

            AddGraffiti(11, new Vector2(13408.35f, 424.2007f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(6, new Vector2(13514.16f, 400.8004f), -0.148353f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(13590.83f, 389.4003f), 0f, 0.4999999f, 1.05f);

            AddGraffiti(11, new Vector2(13623.65f, 486.0013f), -0.2792528f, 0.8f, 1.05f);
            AddGraffiti(4, new Vector2(13900.11f, 435.0008f), -0.5192357f, 0.3999999f, 1.05f);
            AddGraffiti(5, new Vector2(14094.54f, 444.6009f), -0.4057893f, 0.6999999f, 1.05f);
            AddGraffiti(4, new Vector2(14290.24f, 492.0013f), -0.2705262f, 0.5999999f, 1.05f);

            AddGraffiti(6, new Vector2(14660.98f, 461.401f), 0f, 0.9f, 1.05f);
            AddGraffiti(6, new Vector2(14797.02f, 432.6007f), 0.01745329f, 1f, 1.05f);
            AddGraffiti(4, new Vector2(14809.56f, 415.8006f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(4, new Vector2(14879f, 466.8011f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(6, new Vector2(15169.84f, 423.0006f), 0f, 0.8f, 1.05f);

            AddGraffiti(5, new Vector2(15556.11f, 478.2012f), 0f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(15957.44f, 432.0007f), 0f, 1f, 1.05f);
            AddGraffiti(10, new Vector2(16115.12f, 520.2012f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(12, new Vector2(16175.77f, 424.8007f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(16251.02f, 549.0001f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(11, new Vector2(16505.78f, 499.8014f), 0.008726646f, 0.4999999f, 1.05f);
            AddGraffiti(7, new Vector2(16573.84f, 461.401f), 0.698131f, 0.6999999f, 1.05f);
            AddGraffiti(4, new Vector2(16632.83f, 383.4002f), 0.3403394f, 0.2999999f, 1.05f);

            AddGraffiti(8, new Vector2(16881.72f, 471.6011f), 0.3839727f, 0.6999999f, 1.05f);
            AddGraffiti(15, new Vector2(17264.21f, 460.801f), -0.1134464f, 0.4999999f, 1.05f);
            AddGraffiti(16, new Vector2(17505.51f, 464.4011f), -0.2574362f, 0.5999999f, 1.05f);
            AddGraffiti(4, new Vector2(17890.27f, 445.8009f), 0f, 0.8f, 1.05f);
            AddGraffiti(13, new Vector2(18542.97f, 429.6007f), 0f, 0.2999999f, 1.05f);
            AddGraffiti(15, new Vector2(18750.95f, 478.8012f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(6, new Vector2(19260.77f, 442.2008f), -0.4319693f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(19410.51f, 431.4007f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(19480.32f, 424.2007f), 0.2705262f, 0.4999999f, 1.05f);
            AddGraffiti(8, new Vector2(19486.95f, 540.6004f), 0f, 0.5999999f, 1.05f);

            AddGraffiti(6, new Vector2(19549.87f, 430.8007f), -0.1047197f, 0.4999999f, 1.05f);
            AddGraffiti(5, new Vector2(19846.66f, 393.6003f), 0f, 0.2999999f, 1.05f);
            AddGraffiti(4, new Vector2(19987.32f, 472.2011f), 0f, 0.8f, 1.05f);

            AddGraffiti(7, new Vector2(20689.93f, 432.0007f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(9, new Vector2(20807.42f, 506.4015f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(6, new Vector2(20912.02f, 414.6006f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(21172.92f, 392.4003f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(4, new Vector2(21297.33f, 463.201f), 0f, 0.8f, 1.05f);
            AddGraffiti(6, new Vector2(21475.3f, 534.0007f), -0.03054326f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(21697.45f, 436.8008f), 0f, 1f, 1.05f);
            AddGraffiti(4, new Vector2(21895.4f, 433.8008f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(5, new Vector2(21913.43f, 535.2006f), -0.3054328f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(22102.78f, 411.0005f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(4, new Vector2(22111.78f, 518.4013f), 0.3839727f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(22166.95f, 406.2005f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(22395.02f, 425.4007f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(5, new Vector2(22720.01f, 415.2006f), 0.02617994f, 0.3999999f, 1.05f);
            AddGraffiti(8, new Vector2(23035.08f, 417.0006f), -0.2399829f, 0.2999999f, 1.05f);
            AddGraffiti(7, new Vector2(23279f, 499.8014f), 0.5454155f, 0.6999999f, 1.05f);
            AddGraffiti(11, new Vector2(23322.77f, 408.6005f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(9, new Vector2(23448.69f, 422.4006f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(14, new Vector2(23749.79f, 457.801f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(16, new Vector2(23998.87f, 474.6012f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(9, new Vector2(24540.82f, 456.601f), 0f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(25081.18f, 403.2004f), 0f, 0.5999999f, 1.05f);

            AddGraffiti(10, new Vector2(25200.35f, 454.801f), 0f, 0.6999999f, 1.05f);

            AddGraffiti(5, new Vector2(25300.39f, 524.4011f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(12, new Vector2(25657.93f, 410.4005f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(7, new Vector2(25684.91f, 474.6012f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(6, new Vector2(25756.87f, 526.801f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(11, new Vector2(25961.93f, 518.4013f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(9, new Vector2(26011.7f, 420.6006f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(8, new Vector2(26092.05f, 510.0015f), -0.2007129f, 0.3999999f, 1.05f);
            AddGraffiti(4, new Vector2(26464.77f, 454.201f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(10, new Vector2(27164.87f, 424.2007f), 0.0959931f, 0.6999999f, 1.05f);
            AddGraffiti(10, new Vector2(27291.86f, 493.2014f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(6, new Vector2(27650.28f, 427.8007f), 0f, 1f, 1.05f);
            AddGraffiti(5, new Vector2(27869.67f, 459.601f), 0f, 1f, 1.05f);
            AddGraffiti(11, new Vector2(28304.06f, 415.8006f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(28482.1f, 464.4011f), 0f, 0.8f, 1.05f);
            AddGraffiti(4, new Vector2(28503.59f, 408.0005f), 0.03054326f, 0.3999999f, 1.05f);
            AddGraffiti(4, new Vector2(28605.89f, 509.4015f), 0.3054328f, 0.4999999f, 1.05f);
            AddGraffiti(8, new Vector2(28696.1f, 430.2007f), 0f, 0.2999999f, 1.05f);
            AddGraffiti(9, new Vector2(28942.06f, 466.2011f), 1.326446f, 0.4999999f, 1.05f);
            AddGraffiti(5, new Vector2(29068.97f, 504.6015f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(29085.54f, 427.8007f), 0f, 0.9f, 1.05f);
            AddGraffiti(11, new Vector2(29236.19f, 417.6006f), -1.426802f, 0.6999999f, 1.05f);

            AddGraffiti(6, new Vector2(29691.32f, 437.4008f), -0.03054326f, 1f, 1.05f);

            AddGraffiti(6, new Vector2(29822.48f, 433.8008f), 0f, 1f, 1.05f);
            AddGraffiti(12, new Vector2(29892.7f, 457.801f), -0.3796094f, 0.5999999f, 1.05f);
            AddGraffiti(6, new Vector2(29917.82f, 402.0004f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(7, new Vector2(29972.36f, 526.801f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(16, new Vector2(30288.44f, 466.8011f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(15, new Vector2(30505.96f, 463.8011f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(13, new Vector2(31061.19f, 459.001f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(14, new Vector2(31282.21f, 464.4011f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(8, new Vector2(31599.23f, 528.6009f), 0.5497788f, 0.3999999f, 1.05f);
            AddGraffiti(4, new Vector2(31658.79f, 421.2006f), 0f, 0.3999999f, 1.05f);

            AddGraffiti(12, new Vector2(31753.76f, 448.8009f), 0f, 0.5999999f, 1.05f);
            AddGraffiti(5, new Vector2(31785.89f, 531.0008f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(11, new Vector2(32149.47f, 494.4014f), -0.3534294f, 0.4999999f, 1.05f);
            AddGraffiti(5, new Vector2(32288.29f, 529.2009f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(10, new Vector2(32396.64f, 466.8011f), 0.5628687f, 1.2f, 1.05f);
            AddGraffiti(4, new Vector2(32575.68f, 412.2005f), 0f, 0.3999999f, 1.05f);
            AddGraffiti(6, new Vector2(32923.88f, 436.2008f), 0f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(33030.09f, 429.6007f), 0f, 1f, 1.05f);
            AddGraffiti(7, new Vector2(33093f, 517.8013f), 0f, 0.6999999f, 1.05f);
            AddGraffiti(12, new Vector2(33424.64f, 472.2011f), -0.7417639f, 0.3999999f, 1.05f);

            AddGraffiti(5, new Vector2(33660.79f, 465.0011f), 0f, 0.9f, 1.05f);
            AddGraffiti(4, new Vector2(33891.87f, 463.8011f), 1.029742f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(33940.9f, 432.0007f), 0f, 1f, 1.05f);
            AddGraffiti(6, new Vector2(34161.67f, 447.0009f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(6, new Vector2(34161.83f, 529.2009f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(8, new Vector2(34328.59f, 490.2013f), -0.2792528f, 0.4999999f, 1.05f);
            AddGraffiti(7, new Vector2(34340.47f, 396.6004f), 0.2661628f, 0.6999999f, 1.05f);

            AddGraffiti(6, new Vector2(34455.7f, 493.8014f), 0f, 0.4999999f, 1.05f);

            AddGraffiti(6, new Vector2(34782.82f, 433.8008f), 0f, 1f, 1.05f);

            AddGraffiti(5, new Vector2(34992.59f, 459.001f), 0f, 0.8f, 1.05f);

            AddGraffiti(4, new Vector2(35191.8f, 471.0011f), -0.7635804f, 0.3999999f, 1.05f);
            AddGraffiti(5, new Vector2(35250.88f, 523.2011f), 0f, 0.2999999f, 1.05f);
            AddGraffiti(6, new Vector2(35431.82f, 406.8005f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(5, new Vector2(35633.35f, 483.0013f), -0.2007129f, 1.2f, 1.05f);
            AddGraffiti(11, new Vector2(35869.28f, 398.4004f), 0.1658063f, 0.3999999f, 1.05f);
            AddGraffiti(6, new Vector2(36027.97f, 502.2014f), 0f, 0.4999999f, 1.05f);
            AddGraffiti(4, new Vector2(36129.04f, 417.6006f), 0.4319693f, 0.3999999f, 1.05f);
            AddGraffiti(6, new Vector2(36206.04f, 507.6015f), 0f, 0.4999999f, 1.05f);
            
        }

        #region IResourceUser Members
        /// <summary>
        /// Loads everything this level draws by name from the resource library, then lets the base
        /// class load its own resources.
        /// </summary>
        public override void GetResources(ResourceLibrary mResources)
        {
            // Cleared first, so a repeated call rebuilds the set rather than adding a second copy.
            // The call order below fixes each texture's number, starting from 0.
            mGraffifiTextures.Clear();
            // White at alpha 160, about 63% of 255. Textures 7 to 12 use this tint and the others
            // use plain white.
            Color mGap = new Color(255, 255, 255, 160);

            AddGraffitiTexture("park_grafitti_" + (0), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (1), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (2), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (3), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (4), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (5), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (6), Color.White, mResources);

            AddGraffitiTexture("park_grafitti_" + (7), mGap, mResources);
            AddGraffitiTexture("park_grafitti_" + (8), mGap, mResources);
            AddGraffitiTexture("park_grafitti_" + (9), mGap, mResources);
            AddGraffitiTexture("park_grafitti_" + (10), mGap, mResources);
            AddGraffitiTexture("park_grafitti_" + (11), mGap, mResources);
            AddGraffitiTexture("park_grafitti_" + (12), mGap, mResources);
            AddGraffitiTexture("park_grafitti_" + (13), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (14), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (15), Color.White, mResources);
            AddGraffitiTexture("park_grafitti_" + (16), Color.White, mResources);

            mColorEffect = mResources.GetEffect("color_multiply");
            // Set once here rather than every frame.
            mColorEffect.Parameters["multiplier"].SetValue(100);

            mEffect = mResources.GetEffect("scroll_texture");
            mMask = mResources.GetEffect("mask");
            mVolumeLight = mResources.GetEffect("volume_light");
            
            // Shared render targets. DrawPreProcess writes A and B, and DrawBackground reads B.
            mRenderTargetA = mResources.GetRenderTarget("target_half_a");
            mRenderTargetB = mResources.GetRenderTarget("target_half_b");
            mRenderTargetC = mResources.GetRenderTarget("target_half_c");

            // The testblock texture is drawn stretched and tinted as a band inside the masked pass
            // of DrawPreProcess.
            mBlock = mResources.GetTexture("testblock");
            mTrees0 = mResources.GetTexture("park_trees_1");
            mTrees1 = mResources.GetTexture("park_trees_2");
            mTrees2 = mResources.GetTexture("park_foreground_tree");
            mClouds = mResources.GetTexture("park_clouds");
            mClouds2 = mResources.GetTexture("dusk_clouds");
            mGround = mResources.GetTexture("park_ground");
            mSky = mResources.GetTexture("park_skyline");
            mWall = mResources.GetTexture("park_wall");
            mBlimp = mResources.GetTexture("blimp");
            mBuilding0 = mResources.GetTexture("park_building");
            mPost = mResources.GetTexture("park_post");

            // The base class loads its resources after this level's own.
            base.GetResources(mResources);
        }

        /// <summary>
        /// Sets the camera limits, creates the players from the settings dictionary, and places
        /// every prop, NPC and the training dummy before calling the base class. Each settings key
        /// read here must be present, because Dictionary's indexer throws KeyNotFoundException for
        /// a missing key.
        /// </summary>
        public override void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // Large starting value. The cam_speed trigger later sets it to -100.
            mNewPlayerTimer = 1200000;
            // Seeded from the tick count modulo 65536, so the seed is between 0 and 65535 and
            // always fits in an int.
            mRandom = new Random((int)(DateTime.Now.Ticks % 65536));

            // Boundary is 45000 wide, more than the 43520 width of the floor boxes.
            mBoundary = new Vector2(45000, 720);

            mCamera.SetBorders(0, 0, -100, 0);
            // Free scrolling for the tutorial stretch. cam_speed later halves ScrollSpeed to 0.025
            // and lowers MaxSpeed from 2000 to 2.5.
            mCamera.ScrollSpeed = 0.05f;
            mCamera.MaxSpeed = 2000;
            mCamera.MaxZoom = 1.0f;
            mCamera.NoLeft = false;

            // The vote count for this level is copied into the generic required_votes key.
            int votesRequired = mSettings["level_votes_1"];
            mSettings["required_votes"] = votesRequired;

            PlayerPawn barry = null;
            int con0;
            // Player one exists only when player_1 is above zero. It then becomes mMainPlayer and
            // the camera target, and main_controller picks its entry in mControlManagers.
            if (mSettings["player_1"] > 0)
            {
                barry = new BarryPawn(new Vector2(mStartX, 450), mResources, mSettings);
                con0 = mSettings["main_controller"];
                barry.SetControlManager(mControlManagers[con0]);
                mCamera.SetTarget(barry);
                mMainPlayer = barry;
                AddPawn(barry);
                mMainPlayer.SetScore(mSettings["player_score_1"]);
                GameLogic.AddPlayer(barry, this, 0);
                // Tagged as player 0 here only in two-player mode. If player two is created below,
                // player one is tagged 0 there as well.
                if (mSettings["two_player"] == 1)
                {
                    barry.SetPlayer(0);
                }
            }

            PlayerPawn barry2 = null;
            int con1;
            // Player two starts 100 units behind, at x 620. The camera follows it only when player
            // one is absent, so with both players present the camera stays on player one.
            if (mSettings["player_2"] > 0)
            {
                barry2 = new BarryPawn(new Vector2(mStartX-100, 450), mResources, mSettings);
                barry2.SetPlayer(1);
                con1 = mSettings["second_controller"];
                barry2.SetControlManager(mControlManagers[con1]);
                mSecondPlayer = barry2;
                // Checked for null because a game can have only player two.
                if (mMainPlayer != null)
                {
                    mMainPlayer.SetPlayer(0);
                }
                AddPawn(barry2);
                mSecondPlayer.SetScore(mSettings["player_score_2"]);
                GameLogic.AddPlayer(barry2, this, 1);
                if (mSettings["player_1"] == 0)
                {
                    mCamera.SetTarget(barry2);
                }
            }
            
            // Three crates at x 14729, 23700 and 32700. The last one uses different first and
            // third arguments.
            AddPawn(new CratePawn(new Vector2(14729, 200), 1, 1.075f, 3, mResources));
            AddPawn(new CratePawn(new Vector2(23700, 200), 1, 1.075f, 3, mResources));
            AddPawn(new CratePawn(new Vector2(32700, 200), 0, 1.0f, 3, mResources));
            
            // The dummy at x 3000 sits at the start of the dummy trigger zone. Its platform
            // collision is turned off, unlike upper-level enemies from AddEnemy.
            mDummy = new AgentDummyPawn(new Vector2(3000, 450), mResources);
            mDummy.AddTarget(mMainPlayer);
            mDummy.AddTarget(mSecondPlayer);
            mDummy.mPlatformCollision = false;
            AddPawn(mDummy);

            // Three NPCs placed at y 250, each given a reference to this level.
            AddPawn(new Npc0Pawn(new Vector2(7590, 250), mResources, 0, this));
            AddPawn(new Npc0Pawn(new Vector2(11011, 250), mResources, 0, this));
            AddPawn(new Npc0Pawn(new Vector2(24163, 250), mResources, 0, this));


            // Benches and trash bins spread along the floor at y 450.
            AddPawn(new BenchPawn(new Vector2(2000, 450), mResources));
            AddPawn(new BenchPawn(new Vector2(3367, 450), mResources));
            AddPawn(new TrashBinPawn(new Vector2(4400, 450), mResources));
            AddPawn(new TrashBinPawn(new Vector2(9075, 450), mResources));
            AddPawn(new BenchPawn(new Vector2(15212, 450), mResources));
            AddPawn(new BenchPawn(new Vector2(16719, 450), mResources));
            AddPawn(new TrashBinPawn(new Vector2(20414, 450), mResources));
            AddPawn(new BenchPawn(new Vector2(22695, 450), mResources));
            AddPawn(new BenchPawn(new Vector2(24901, 450), mResources));
            AddPawn(new TrashBinPawn(new Vector2(27507, 450), mResources));
            AddPawn(new BenchPawn(new Vector2(33174, 450), mResources));

            // x 20000 is the start of the rush trigger zone.
            int pos = 20000;
            NukePawn pawn0 = new NukePawn(new Vector2(pos, 200), 1, 1.075f, mResources);
            AddPawn(pawn0);

            // Both tutorial flags start cleared, so a re-initialised level does not keep checking
            // animations from an earlier run.
            mFlipInstructionsActive = false;
            mHopeInstructionsActive = false;

            // The base class is initialised after every pawn of this level has been added.
            base.Initalize(mSettings, mWorld, mCamera, mControlManagers, mResources);
        }

        #region Update, Trigger, AddEnemy

        /// <summary>
        /// Advances the cloud scroll, may spawn one ambient particle, checks any active tutorial,
        /// then runs the base update.
        /// </summary>
        public override void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources, Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
        {
            mCloudsPosition += 0.0016666667f;

            // Next(0, 90) returns 0 to 89, so a particle spawns on about one call in 90.
            if (mRandom.Next(0, 90) < 1)
            {
                // pos ranges from camera X - 1280 to camera X + 1279. For example, with the camera
                // at 5000 the particle lands between 3720 and 6279.
                float pos = mCamera.Position.X - 1280;
                pos += mRandom.Next(0, 1280 * 2);

                int type = 0;
                // type2 is 0, 1 or 2 with equal chance, selecting particle type 12, 23 or 24.
                int type2 = mRandom.Next(0, 3);

                if (type2 == 0)
                {
                    type = 12;
                }
                else if (type2 == 1)
                {
                    type = 23;
                }
                else
                {
                    type = 24;
                }
                // Spawned at y 490 with zero velocity and gravity set to -mGravity * 1.01. The
                // last argument, 3, matches the group number both draw methods pass to
                // mParticleManager.Draw.
                mParticleManager.AddParticleNoHitsNoFade(new Vector2(pos, 490), 1, 1000, new Vector2(0, 0), -mGravity * 1.01f, false, type, false, 0, 0, 1.1f, Color.White, 3);
            }
            
            // Stays true from the flip trigger until the flip_end raised below. Because flip_end
            // clears the flag, the end event fires once per activation.
            if (mFlipInstructionsActive)
            {
                if ((mMainPlayer ?? mSecondPlayer) != null)
                {
                    // The flip tutorial ends the first time the main player plays animation 18.
                    // If only player two is present, player two completes it instead.
                    if ((mMainPlayer ?? mSecondPlayer).CurrentAnimationID == 18)
                    {
                        Trigger("flip_end", mSettings, mCamera, mResources);
                    }
                }
            }
            // Same pattern as the flip tutorial, but the hope tutorial ends on animation 19.
            if (mHopeInstructionsActive)
            {
                if ((mMainPlayer ?? mSecondPlayer) != null)
                {
                    Console.WriteLine((mMainPlayer ?? mSecondPlayer).CurrentAnimationID);
                    if ((mMainPlayer ?? mSecondPlayer).CurrentAnimationID == 19)
                    {
                        Trigger("hope_end", mSettings, mCamera, mResources);
                    }
                }
            }

            base.Update(mGameTime, mParticleManager, mResources, mSettings, mCamera, mControlManagers);
        }

        /// <summary>
        /// Builds one pawn for a type name at the given x. The 50/50 level roll happens before the
        /// type is checked, so it consumes a random number even for types that ignore it.
        /// </summary>
        protected override void AddEnemy(string mType, float mHorizontal, ResourceLibrary mResources)
        {
            // Next(0, 100) < 50 is true for 50 of the 100 possible values.
            bool upper = mRandom.Next(0, 100) < 50;
            // Spawn height is 80 above the chosen level position. For example, a level position of
            // 500 gives y 420.
            float vOffset = mLowerLevelPosition - 80;
            if (upper)
            {
                vOffset = mUpperLevelPosition - 80;
            }

            if (mType == "CatLadyPawn")
            {
                CatLadyPawn pawn = new CatLadyPawn(new Vector2(mHorizontal, vOffset), mResources);
                pawn.AddTarget(mMainPlayer);
                pawn.AddTarget(mSecondPlayer);
                // Upper spawns get platform collision and layer 1; lower spawns keep the pawn's
                // own settings.
                if (upper)
                {
                    pawn.mPlatformCollision = true;
                    pawn.LevelLayer = 1;
                }
                AddPawn(pawn);
            }
            else if (mType == "CatLadyPawnWithCat")
            {
                CatLadyPawn pawn = new CatLadyPawn(new Vector2(mHorizontal, vOffset), mResources);
                // Next(0, 2) returns 0 or 1, so half of these pawns get a cat and an attack
                // distance of 350.
                int agent = mRandom.Next(0, 2);
                if (agent < 1)
                {
                    pawn.HasCat = true;
                    pawn.AttackDistance = 350.0f;
                }
                if (upper)
                {
                    pawn.mPlatformCollision = true;
                    pawn.LevelLayer = 1;
                }
                pawn.AddTarget(mMainPlayer);
                pawn.AddTarget(mSecondPlayer);
                AddPawn(pawn);

            }
            else if (mType == "AgentPawn")
            {
                AgentPawn pawn = new AgentPawn(new Vector2(mHorizontal, vOffset), mResources);
                pawn.AddTarget(mMainPlayer);
                pawn.AddTarget(mSecondPlayer);
                if (upper)
                {
                    pawn.mPlatformCollision = true;
                    pawn.LevelLayer = 1;
                }
                AddPawn(pawn);
            }
            else if (mType == "AgentPawnTough")
            {
                // Built like AgentPawn, but with both Health and MaxHealth set to 4.
                AgentPawn pawngibb = new AgentPawn(new Vector2(mHorizontal, vOffset), mResources);
                pawngibb.AddTarget(mMainPlayer);
                pawngibb.AddTarget(mSecondPlayer);
                pawngibb.MaxHealth = 4;
                pawngibb.Health = 4;
                if (upper)
                {
                    pawngibb.mPlatformCollision = true;
                    pawngibb.LevelLayer = 1;
                }
                AddPawn(pawngibb);
            }
            else if (mType == "NpcRunningPawn")
            {
                // Runners ignore the level roll: they always start at y 350 and receive no
                // targets.
                NpcRunningPawn pawn = new NpcRunningPawn(new Vector2(mHorizontal, 350), mResources, 0, null);
                AddPawn(pawn);
            }
            // base.AddEnemy runs for every type name, including names that match none of the
            // branches above.
            base.AddEnemy(mType, mHorizontal, mResources);
        }

        /// <summary>
        /// Handles a named event by spawning pawns or changing camera, menu and tutorial state,
        /// then always passes the same name to base.Trigger. Tutorials and boss fights share one
        /// pattern: the start branch sets MaxSpeed to 0 and the matching end branch raises it
        /// again.
        /// </summary>
        public override void Trigger(string mName, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
        {
            if (mName == "bus")
            {
                // Enters 1680 to the right of the camera and is pushed left by a force of -65000.
                BusPawn pawn = new BusPawn(new Vector2(mCamera.Position.X+1680, 430), mMainPlayer, mSecondPlayer, 0, mResources);
                pawn.Force = new Vector2(-65000, 0);
                AddPawn(pawn);
            }
            else if (mName == "bus_2")
            {
                // Enters 1680 to the left of the camera, with a rightward force of 143000 and
                // FaceRight set to false; bus_3 repeats this exactly.
                BusPawn pawn = new BusPawn(new Vector2(mCamera.Position.X - 1680, 430), mMainPlayer, mSecondPlayer, 0, mResources);
                pawn.Force = new Vector2(143000, 0);
                pawn.FaceRight = false;
                AddPawn(pawn);
            }
            else if (mName == "bus_3")
            {
                BusPawn pawn = new BusPawn(new Vector2(mCamera.Position.X - 1680, 430), mMainPlayer, mSecondPlayer, 0, mResources);
                pawn.Force = new Vector2(143000, 0);
                pawn.FaceRight = false;
                AddPawn(pawn);
            }
            else if (mName == "cam_speed")
            {
                // From here on the camera cannot move left and is capped at 2.5. The new-player
                // timer drops from its starting 1200000 to -100.
                mNewPlayerTimer = -100;
                mCamera.NoLeft = true;
                mCamera.ScrollSpeed = 0.025f;
                mCamera.MaxSpeed = 2.5f;
            }
            else if (mName == "instructions")
            {
                GameLogic.Instructions();
            }
            else if (mName == "wright")
            {
                // Spawns at the camera's x and y 320 and stops the camera. wright_dead restores
                // exactly the cam_speed values, 0.025 and 2.5.
                WrightPawn wp = new WrightPawn(new Vector2(mCamera.Position.X, 320), mResources);
                AddPawn(wp);
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "wright_dead")
            {
                mCamera.ScrollSpeed = 0.025f;
                mCamera.MaxSpeed = 2.5f;
            }
            else if (mName == "hillary")
            {
                // Switches to song 9, spawns the boss at y -100 aimed at both players, and stops
                // the camera until hillary_dead.
                AudioManager.SetSong(9);
                HillaryPawn wp = new HillaryPawn(new Vector2(mCamera.Position.X, -100), mResources);
                wp.AddTarget(mMainPlayer);
                wp.AddTarget(mSecondPlayer);
                AddPawn(wp);
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "hillary_dead")
            {
                // This class only writes show_menus: 2 here and 1 in act_1-2. hillary_dead also
                // releases the camera with MaxSpeed 20000.
                mSettings["show_menus"] = 2;

                mCamera.MaxSpeed = 20000;
            }
            else if (mName == "boss_dead")
            {
                // Each player is checked separately because either slot can be empty.
                if (mMainPlayer != null)
                {
                    mMainPlayer.Invulnerable = true;
                }
                if (mSecondPlayer != null)
                {
                    mSecondPlayer.Invulnerable = true;
                }
            }
            else if (mName == "act_1-2")
            {
                // Enemies are removed before show_menus is set.
                DeleteEnemies();
                mSettings["show_menus"] = 1;
            }
            else if (mName == "dummy")
            {
                GameLogic.ComboInstructions(0);
                // Starts combo instruction 0 and marks the dummy ready. The flip and hopeshot
                // branches use instructions 1 and 2.
                mDummy.mCameraReady = true;
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "dummy_dead")
            {
                GameLogic.ComboInstructionsEnd();
                // Releases the camera stop. 20000 is far above the 2000 set in Initalize.
                mCamera.MaxSpeed = 20000;
            }
            else if (mName == "flip")
            {
                // Setting the flag hands the ending to Update, which raises flip_end when the
                // player reaches animation 18.
                mFlipInstructionsActive = true;
                GameLogic.ComboInstructions(1);
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "flip_end")
            {
                mFlipInstructionsActive = false;
                GameLogic.ComboInstructionsEnd();
                mCamera.MaxSpeed = 20000;
            }
            else if (mName == "hopeshot")
            {
                // Update raises hope_end from this flag when the player reaches animation 19.
                mHopeInstructionsActive = true;
                GameLogic.ComboInstructions(2);
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "hope_end")
            {
                mHopeInstructionsActive = false;
                GameLogic.ComboInstructionsEnd();
                mCamera.MaxSpeed = 20000;
            }
            else if (mName == "rush")
            {
                // The rush pawn appears 920 to the right of the camera at y 350, targeting both
                // players.
                RushPawn pawn = new RushPawn(new Vector2(mCamera.Position.X + 920, 350), mResources);
                pawn.AddTarget(mMainPlayer);
                pawn.AddTarget(mSecondPlayer);
                AddPawn(pawn);
            }
            else if (mName == "michelle")
            {
                // The bucket is created first so the runner can be given it. The runner faces
                // left, and both pawns are added to the level.
                ChickenBucketPawn bucket = new ChickenBucketPawn(new Vector2(mCamera.Position.X + 800),mResources);
                NpcRunningPawn pawn = new NpcRunningPawn(new Vector2(mCamera.Position.X + 800,350), mResources, 1,bucket);
                pawn.FaceRight = false;
                AddPawn(pawn);
                AddPawn(bucket);
            }
            base.Trigger(mName, mSettings, mCamera, mResources);
        }

        #endregion
        #region Draw
        /// <summary>
        /// Builds the volume-light overlay off screen before the main frame. It renders the
        /// scrolling clouds and a masked copy of the scene into mRenderTargetA, then draws that
        /// target through the volume-light effect into mRenderTargetB, which DrawBackground adds to
        /// the screen.
        /// </summary>
        public override void DrawPreProcess(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetA);
            // Cleared to opaque black before the clouds are drawn.
            mSpriteBatch.GraphicsDevice.Clear(Color.Black);

            // Blend mode None writes the cloud pixels as they are, replacing the black.
            mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

            // The negated mCloudsPosition is the scroll offset, and the colour is plain white.
            mEffect.Parameters["offset"].SetValue(new Vector2(-mCloudsPosition, 0));
            mEffect.Parameters["color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 1.0f));
            // The effect and its first pass are begun before DrawUI and ended in reverse order
            // before the batch ends.
            mEffect.Begin();
            mEffect.CurrentTechnique.Passes[0].Begin();
            Texture2D tex;
            // Act two swaps in the dusk clouds. DrawBackground makes the same choice, so both
            // passes match.
            if (!mAct2)
            {
                tex = mClouds;
            }
            else
            {
                tex = mClouds2;
            }
            mCamera.DrawUI(mSpriteBatch, tex, new Vector2(), Color.White, 0, new Vector2(), new Vector2(1.0f), SpriteEffects.None);

            mEffect.CurrentTechnique.Passes[0].End();
            mEffect.End();

            mSpriteBatch.End();
           
            // Everything in this batch goes through the mask effect in call order, since the batch
            // is deferred: pawn layer 2, far scenery, wall, pawn layers 1 and 0, then particle
            // group 3.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            mMask.Begin();
            mMask.CurrentTechnique.Passes[0].Begin();
            DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 2, false);
            DrawStageBack(mSpriteBatch, mCamera, mResources);
            DrawWall(mSpriteBatch, mCamera, mResources);
            DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 1, false);
            DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 0, false);
            mParticleManager.Draw(mSpriteBatch, mCamera, 3, mResources);

            // A testblock sprite scaled 20 by 2, tinted BlueViolet and placed by DrawUI at (0,
            // 0.75), is the last item in the masked scene.
            mCamera.DrawUI(mSpriteBatch, mBlock, new Vector2(0, 0.75f), Color.BlueViolet, 0, new Vector2(), new Vector2(20, 2), SpriteEffects.None);
       

            mMask.CurrentTechnique.Passes[0].End();
            mMask.End();
            mSpriteBatch.End();

            // Switching to mRenderTargetB ends drawing into A, so A's texture can be read below.
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetB);
            // Cleared to transparent black, so only the light pass fills B before DrawBackground
            // adds it.
            mSpriteBatch.GraphicsDevice.Clear(Color.TransparentBlack);

            mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            // The light position is set every frame to the fixed value (0.5, -0.5).
            mVolumeLight.Parameters["ScreenLightPos"].SetValue(new Vector2(0.5f, -0.5f));
            mVolumeLight.Begin();
            mVolumeLight.CurrentTechnique.Passes[0].Begin();

            mSpriteBatch.Draw(mRenderTargetA.GetTexture(), new Vector2(), Color.White);

            mVolumeLight.CurrentTechnique.Passes[0].End();
            mVolumeLight.End();
            mSpriteBatch.End();

            base.DrawPreProcess(mSpriteBatch, mResources, mCamera, mParticleManager);
        }

        /// <summary>
        /// Draws the visible frame in stages: dimmed clouds, far scenery, depth-ordered pawns and
        /// wall, ordered ground and foreground, the additive light overlay, and the front UI. The
        /// result of DrawMovies decides whether the scenery and overlay are drawn.
        /// </summary>
        public override void DrawBackground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
            mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            Texture2D tex;
            if (!mAct2)
            {
                tex = mClouds;
            }
            else
            {
                tex = mClouds2;
            }
            // The clouds again, dimmed to 180 of 255 per channel, as the backdrop behind
            // everything else.
            mCamera.DrawUI(mSpriteBatch, tex, new Vector2(), new Color(180, 180, 180, 255), 0, new Vector2(), new Vector2(1.0f), SpriteEffects.None);
            mSpriteBatch.End();

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            DrawStageBack(mSpriteBatch, mCamera, mResources);
            // When DrawMovies returns true, this method skips particle group 3, the wall, the
            // graffiti, the ground, the foreground trees and the light overlay.
            bool movies = DrawMovies(mSpriteBatch, mCamera, mResources);
            if (!movies)
            {
                mParticleManager.Draw(mSpriteBatch, mCamera, 3, mResources);
            }
            mSpriteBatch.End();

            // Content between BeginDepthOrdering and EndDepthOrdering is handed to the camera,
            // which finishes it with mColorEffect. Layer 1 content is drawn before the wall and
            // layer 0.
            mCamera.BeginDepthOrdering();

            DrawPawnsUI(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 1);

            DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 1, true);

            mParticleManager.Draw(mSpriteBatch, mCamera, 11, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 1, mResources);
            if (!movies)
            {
                DrawWall(mSpriteBatch, mCamera, mResources);
                DrawGraffitti(new Vector2(), mSpriteBatch, mResources, mCamera);
            }

            DrawPawnsUI(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 0);

            DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 0, true);

            mCamera.EndDepthOrdering(mSpriteBatch, mColorEffect);
            
            // A second ordered section, inside an alpha-blend batch, for particles, the ground,
            // the foreground trees and pawn layer 3.
            mCamera.BeginOrdering();

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            mParticleManager.Draw(mSpriteBatch, mCamera, 10, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 0, mResources);

            if (!movies)
            {
                // mLen ground tiles side by side from x 0 at y 546, one texture width apart. Their
                // depth of 0.95 is just in front of the pawns at 1.
                for (int i = 0; i < mLen; i++)
                {
                    SpriteEffects ef = 0;

                    Vector2 delta0 = new Vector2(mGround.Width, 0) * i;
                    mCamera.DrawSprite(mSpriteBatch, mGround, new Vector2(0, 546) + delta0, Color.White, 0, new Vector2(), new Vector2(1.0f), ef, 0.95f + mCameraZAdjust);

                }

                // The loop starts at i = 1, so the first tree is at x 1040 plus 3.5 widths. Trees
                // are scaled 0.4 at depth 0.85, the nearest depth in this level.
                for (int i = 1; i < mLen; i++)
                {
                    Color col = Color.White;
                    Vector2 delta0 = new Vector2(mTrees2.Width * 3.5f, 0) * i;
                    mCamera.DrawSpriteCenter(mSpriteBatch, mTrees2, new Vector2(1040, 330) + delta0, col, 0, new Vector2(0.4f), SpriteEffects.None, 0.85f + mCameraZAdjust);
                }
            }
            DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 3, false);

            mSpriteBatch.End();

            mCamera.EndOrdering();
            
            // Additive blend, so the volume-light result brightens the frame instead of covering
            // it. The target is drawn from the origin at scale 2.0.
            mSpriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);

            if (!movies)
            {
                mSpriteBatch.Draw(mRenderTargetB.GetTexture(), new Vector2(), null, Color.White, 0.0f, new Vector2(), 2.0f, SpriteEffects.None, 0);
            }
            mSpriteBatch.End();

            // The front UI for layer 1, then layer 0, is drawn last, over the light overlay.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
           
            DrawPawnsUIFront(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsUIFront(mSpriteBatch, new Vector2(), new Vector2(1.0f), 1 + mCameraZAdjust, mCamera, mResources, 0);

            mSpriteBatch.End();
        }

        /// <summary>
        /// Tiles the wall texture mLen times from x -40 at y 294, at depth 1.05, the same depth the
        /// graffiti uses. Both draw methods call it: once in the masked pass and once in the
        /// visible frame.
        /// </summary>
        private void DrawWall(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources)
        {
            for (int i = 0; i < mLen; i++)
            {
                Vector2 delta0 = new Vector2(mWall.Width, 0) * i;
                mCamera.DrawSprite(mSpriteBatch, mWall, new Vector2(-40, 294) + delta0, Color.White, 0, new Vector2(), new Vector2(1), SpriteEffects.None, 1.05f + mCameraZAdjust);

            }
        }

        /// <summary>
        /// Draws the far scenery in falling depth: tiled sky at 5, one blimp at 4, buildings at 2.5
        /// and the rear tree strip at 2.0. Both draw passes use it.
        /// </summary>
        private void DrawStageBack(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources)
        {
            for (int i = 0; i < mLen; i++)
            {
                SpriteEffects ef = 0;

                // Odd tiles are mirrored, so tile 0 is normal, tile 1 flipped and tile 2 normal
                // again. Each seam therefore joins a tile to its mirror image.
                if (i % 2 == 1)
                {
                    ef = SpriteEffects.FlipHorizontally;
                }

                // Tile centres are five texture widths apart, matching the scale of 5, starting at
                // x 640.
                Vector2 delta0 = new Vector2(mSky.Width * 5, 0) * i;
                mCamera.DrawSpriteCenter(mSpriteBatch, mSky, new Vector2(640, 180) + delta0, Color.White, 0, new Vector2(5), ef, 5f + mCameraZAdjust);

            }

            // A single blimp at x 14080, y -520, scale 2.
            mCamera.DrawSpriteCenter(mSpriteBatch, mBlimp, new Vector2(14080, -520), Color.White, 0, new Vector2(2f), 0, 4.0f + mCameraZAdjust);

            // i = 1 is skipped, so nine buildings are drawn at x 5000 + 9000 i: 5000, then 23000,
            // 32000 and so on up to 86000.
            for (int i = 0; i < 10; i++)
            {
                if (i != 1)
                {
                    float delta = i * 9000;
                    mCamera.DrawSpriteCenter(mSpriteBatch, mBuilding0, new Vector2(5000 + delta, -80), Color.White, 0, new Vector2(2.7f), 0, 2.5f + mCameraZAdjust);
                }
            }

            for (int i = 0; i < mLen; i++)
            {
                // Centres are two texture widths apart, matching the scale of 2.0, so neighbouring
                // tiles meet edge to edge.
                Vector2 delta1 = new Vector2(mTrees1.Width * 2f, 0) * i;
                mCamera.DrawSpriteCenter(mSpriteBatch, mTrees1, new Vector2(640, 390) + delta1, Color.White, 0, new Vector2(2.0f), 0, 2.0f + mCameraZAdjust);

            }
        }

        /// <summary>
        /// Returns White in act one and LightGoldenrodYellow once mAct2 is set. mAct2 also switches
        /// the cloud texture in both draw passes.
        /// </summary>
        public override Color LevelColor
        {
            get
            {
                Color m = Color.White;
                if (mAct2)
                {
                    m = Color.LightGoldenrodYellow;
                }
                return m;
            }
        }

        #endregion

        #endregion
    }
}
