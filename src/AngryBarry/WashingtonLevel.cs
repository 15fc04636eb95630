/*
 * Sets up and draws one side-scrolling stage. The constructor lays a long floor with a platform
 * above it and registers an AgentPawn enemy zone. Initalize places up to two players and the first
 * boss pawn. Trigger moves a two-stage boss sequence forward through named events. AddEnemy uses
 * the flags Trigger sets to decide whether agents spawn: only after the first stage dies and
 * before "boss_dead". DrawBackground layers clouds, scenery, pawns, particles and foliage in a
 * fixed back-to-front order. Pawns on layer 1 go behind the middle foliage strip and layer 0 in
 * front of it, and all foliage is skipped while a movie plays.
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
    class WashingtonLevel : AngryBarryLevel
    {
        Effect mColorEffect;

        Texture2D mClouds;
        Texture2D mWhiteHouse;
        Texture2D mFoliage0;
        Texture2D mFoliage1;
        Texture2D mFoliage2;

        float mCloudsPosition = 0;

        float mCameraZAdjust = 0.0f;

        float mStartX = 720.0f;

        Random mRandom;

        RomneySmallPawn mTank;

        bool mBoss1Dead;
        Bush1Pawn mBush1;

        bool mBossDead;

        public WashingtonLevel()
        {
            mUpperLevelPosition = 454.0f;
            mLowerLevelPosition = 484.0f;

            mUpperLevelScale = 1.08f;
            mLowerLevelScale = 1.0f;

            mLayerChangeUpPower = 38000.0f;
            mChangeLayerUpTime = 42;
            mChangeLayerDownTime = 36;

            mFirstSong = 11;
            mSecondSong = 11;

            // Centring at -100 + 25600 makes the floor span x -100 to 51100.
            float mLength = 51200.0f;
            
            AddGeometry(new Box(new Vector2(-100.0f + (mLength / 2.0f), 600.0f), new Vector2(mLength, 40.0f), 1.0f));
            // A copy 30 units higher, flagged as a platform, gives the lower lane something to
            // stand on.
            Box mPlatform1 = new Box(new Vector2(-100.0f + (mLength / 2.0f), 600.0f - 30.0f), new Vector2(mLength, 40.0f), 1.0f);
            mPlatform1.Platform = true;

            AddGeometry(mPlatform1);

            // AgentPawn spawns requested by this zone pass through AddEnemy below, which can
            // refuse them.
            AddEnemyZone("AgentPawn", "AgentPawn", 0.0f, 18000.0f, 4, 260, 100, 280, 4);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            // The multiplier is set once here and stays for every later draw with this effect.
            mColorEffect = mResources.GetEffect("color_multiply");
            mColorEffect.Parameters["multiplier"].SetValue(100);

            mClouds = mResources.GetTexture("park_clouds");
            mWhiteHouse = mResources.GetTexture("dc_white_house");
            mFoliage0 = mResources.GetTexture("dc_foliage_0");
            mFoliage1 = mResources.GetTexture("dc_foliage_1");
            mFoliage2 = mResources.GetTexture("dc_foliage_2");

            base.GetResources(mResources);
        }

        public override void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // Seeded from the clock's ticks modulo 65536, so lanes and bullets vary from run to
            // run.
            mRandom = new Random((int)(DateTime.Now.Ticks % 65536));

            mBoundary = new Vector2(1700.0f, 720.0f);

            mCamera.SetBorders(0, 0, -100, 0);

            mCamera.MaxZoom = 1.0f;
            mCamera.NoLeft = true;
            mCamera.ScrollSpeed = 0.025f;
            mCamera.MaxSpeed = 100000.0f;
            mCamera.SetAutoMove(false, new Vector2(0.0f));

            // The indexer throws if the key is absent, so "level_votes_3" must exist even though
            // only "required_votes" is then set, to 0.
            int mNumReqVotes = mSettings["level_votes_3"];
            mSettings["required_votes"] = 0;

            int mMainController;

            PlayerPawn mTempPlayerPawn = null;

            // Player 1 starts at x 720 and becomes the camera target. "two_player" then marks it
            // as player 0.
            if (mSettings["player_1"] > 0)
            {
                mTempPlayerPawn = new BarryPawn(new Vector2(mStartX, 416.0f), mResources, mSettings);
                mMainController = mSettings["main_controller"];
                mTempPlayerPawn.SetControlManager(mControlManagers[mMainController]);
                mTempPlayerPawn.mPlatformCollision = false;
                mCamera.SetTarget(mTempPlayerPawn);
                mMainPlayer = mTempPlayerPawn;
                AddPawn(mTempPlayerPawn);

                mMainPlayer.SetScore(mSettings["player_score_1"]);

                GameLogic.AddPlayer(mTempPlayerPawn, this, 0);

                if (mSettings["two_player"] == 1)
                {
                    mTempPlayerPawn.SetPlayer(0);
                }
            }

            // Player 2 starts 100 units behind player 1 and renumbers an existing main player as
            // 0. It takes the camera only when player 1 is absent.
            if (mSettings["player_2"] > 0)
            {
                mTempPlayerPawn = new BarryPawn(new Vector2(mStartX - 100.0f, 416.0f), mResources, mSettings);
                mTempPlayerPawn.SetPlayer(1);

                if (mMainPlayer != null)
                {
                    mMainPlayer.SetPlayer(0);
                }

                int mSecondController = mSettings["second_controller"];
                mTempPlayerPawn.SetControlManager(mControlManagers[mSecondController]);
                mTempPlayerPawn.mPlatformCollision = false;
                mSecondPlayer = mTempPlayerPawn;
                AddPawn(mTempPlayerPawn);

                mSecondPlayer.SetScore(mSettings["player_score_2"]);

                GameLogic.AddPlayer(mTempPlayerPawn, this, 1);

                if (mSettings["player_1"] == 0)
                {
                    mCamera.SetTarget(mTempPlayerPawn);
                }
            }

            // The first boss stands on layer 1 with platform collision. It is added to mLocalPawns
            // directly, not through AddPawn.
            mBush1 = new Bush1Pawn(new Vector2(1000, 350.0f), mResources);
            mBush1.mPlatformCollision = true;
            mBush1.LevelLayer = 1;
            mLocalPawns.Add(mBush1);

            NoticePawn mNoticePawn = new NoticePawn(new Vector2(1500.0f, 350.0f), 0, mLowerLevelScale, 1, mResources);
            AddPawn(mNoticePawn);

            base.Initalize(mSettings, mWorld, mCamera, mControlManagers, mResources);
        }

        public override void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources,
            Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
        {
            // The offset grows by 1/600 each update, so it advances 1.0 every 600 updates.
            mCloudsPosition += 0.01f / 6.0f;

            // Written on every update, so this flag stays 1 for the whole stage.
            mSettings["enough_votes_scored"] = 1;

            base.Update(mGameTime, mParticleManager, mResources, mSettings, mCamera, mControlManagers);
        }

        protected override void AddEnemy(string mType, float mHorizontal, ResourceLibrary mResources)
        {
            // A 50/50 roll, made even when the request is not an agent.
            bool mLowerLevel = mRandom.Next(0, 100) < 50;

            // Agents are made only between the "bush_1_dead" and "boss_dead" triggers. Half of
            // them get bullets and a 350 attack distance.
            if (!mBossDead && mBoss1Dead && mType == "AgentPawn")
            {
                AgentPawn mPawn = new AgentPawn(new Vector2(mHorizontal, 350.0f), mResources);

                mPawn.HasBullet = (mRandom.Next(0, 100) < 50);

                if (mPawn.HasBullet)
                {
                    mPawn.AttackDistance = 350;
                }

                mPawn.AddTarget(mMainPlayer);
                mPawn.AddTarget(mSecondPlayer);
                mPawn.mGrabable = false;
                // Upper-lane agents go on layer 0 without platform collision, and lower-lane
                // agents on layer 1 with it.
                if (!mLowerLevel)
                {
                    mPawn.mPlatformCollision = false;
                    mPawn.LevelLayer = 0;
                }
                else
                {
                    mPawn.mPlatformCollision = true;
                    mPawn.LevelLayer = 1;
                }
                AddPawn(mPawn);
            }

            // The base class gets every request, whether or not an agent was added above.
            base.AddEnemy(mType, mHorizontal, mResources);
        }

        public override void Trigger(string mName, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
        {
            // Spawns the second boss at the first one's X and y 700, aimed at both players.
            // Setting mBoss1Dead lets AddEnemy start making agents.
            if (mName == "bush_1_dead")
            {
                FighterPawn mBush2 = new Bush2Pawn(new Vector2(mBush1.mBodyGeometry.Position.X, 700.0f), mResources);

                mBush2.AddTarget(mMainPlayer);
                mBush2.AddTarget(mSecondPlayer);

                mLocalPawns.Add(mBush2);

                mBoss1Dead = true;
            }
            else if (mName == "boss_dead")
            {
                // Each player that exists becomes invulnerable, then mBossDead stops new agents
                // and LeaveEnemies is called.
                if (mMainPlayer != null)
                {
                    mMainPlayer.Invulnerable = true;
                }

                if (mSecondPlayer != null)
                {
                    mSecondPlayer.Invulnerable = true;
                }

                mBossDead = true;

                LeaveEnemies();
            }
            else if (mName == "bush_2_dead")
            {
                // The value 9 is written to "show_menus" without any other change here.
                mSettings["show_menus"] = 9;
            }

            // Every trigger name, handled or not, also reaches the base class.
            base.Trigger(mName, mSettings, mCamera, mResources);
        }

        public override void DrawBackground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
            Effect mScrollEffect = mResources.GetEffect("scroll_texture");
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            // The first cloud draw uses no blending and covers the cleared background completely.
            mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

            mCamera.DrawUI(mSpriteBatch, mClouds,
                new Vector2(0.0f, 0.0f),
                Color.White, 0.0f, new Vector2(0.0f), new Vector2(1.0f), SpriteEffects.None);

            mSpriteBatch.End();

            // The same cloud texture is drawn again through the scroll shader at 0.3 alpha, giving
            // a translucent drifting layer over the fixed one.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            mScrollEffect.Parameters["offset"].SetValue(new Vector2(mCloudsPosition, 0.0f));
            mScrollEffect.Parameters["color"].SetValue(new Vector4(1.0f, 1.0f, 1.0f, 0.3f));

            mScrollEffect.Begin();
            mScrollEffect.CurrentTechnique.Passes[0].Begin();

            mCamera.DrawUI(mSpriteBatch, mClouds,
                new Vector2(0.0f, 0.0f),
                Color.White, 0.0f, new Vector2(0.0f), new Vector2(1.0f), SpriteEffects.None);

            mScrollEffect.CurrentTechnique.Passes[0].End();
            mScrollEffect.End();

            mSpriteBatch.End();

            mCamera.BeginOrdering();

            // Back-to-front sorting with depths 2.2 for the building and 1.75 for the far foliage.
            // DrawMovies reports whether a movie is playing, which later gates the foliage.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);

            mCamera.DrawSprite(mSpriteBatch, mWhiteHouse, new Vector2(-670.0f, -520.0f),
                Color.White, 0.0f, new Vector2(0.0f), new Vector2(2.5f), SpriteEffects.None, 2.2f);

            mCamera.DrawSprite(mSpriteBatch, mFoliage2, new Vector2(250.0f, 515.0f),
                Color.White, 0.0f, new Vector2(0.0f), new Vector2(1.050f), SpriteEffects.None, 1.75f);

            bool mMovieIsPlayed = DrawMovies(mSpriteBatch, mCamera, mResources);

            mSpriteBatch.End();

            mCamera.EndOrdering();

            // Inside depth ordering, layer 1 pawns and particle groups 11 and 1 draw first. The
            // middle foliage follows, then layer 0 pawns, so that foliage sits between the two
            // lanes.
            mCamera.BeginDepthOrdering();

            DrawPawnsUI(mSpriteBatch, new Vector2(0.0f), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsLayer(mSpriteBatch, new Vector2(0.0f), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 1, true);

            mParticleManager.Draw(mSpriteBatch, mCamera, 11, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 1, mResources);

            if (!mMovieIsPlayed)
            {
                for (int i = 0; i < 5; i++)
                {
                    // Five tiles, each placed Width - 2 from the last so neighbours overlap by 2
                    // pixels; the strip covers 5·Width - 8 from x 0.
                    Vector2 mPos = new Vector2(mFoliage1.Width - 2, 0) * (float)i;

                    Color mFoliageColor = Color.White;

                    // Each tile is drawn twice at the same place and depth.
                    for (int c = 0; c < 2; c++)
                    {
                        mCamera.DrawSprite(mSpriteBatch, mFoliage1, new Vector2(0, 513) + mPos,
                            mFoliageColor, 0.0f, new Vector2(0.0f), new Vector2(1.0f), SpriteEffects.None, 1.05f + mCameraZAdjust);
                    }
                }
            }

            DrawPawnsUI(mSpriteBatch, new Vector2(0.0f), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 0);
            DrawPawnsLayer(mSpriteBatch, new Vector2(0.0f), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 0, true);

            // The depth-ordered batch is closed with the color effect whose multiplier
            // GetResources set.
            mCamera.EndDepthOrdering(mSpriteBatch, mColorEffect);

            // The front pass draws particle groups 10 and 0, the near foliage and the base
            // background inside one sorted batch.
            mCamera.BeginOrdering();

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);

            mParticleManager.Draw(mSpriteBatch, mCamera, 10, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 0, mResources);

            if (!mMovieIsPlayed)
            {
                for (int i = 0; i < 5; i++)
                {
                    SpriteEffects mFlipHorizontal = SpriteEffects.None;

                    Vector2 mPos = new Vector2(mFoliage0.Width - 2, 0) * (float)i;

                    Color mFoliageColor = Color.LightGray;

                    mCamera.DrawSprite(mSpriteBatch, mFoliage0, new Vector2(0, 540) + mPos,
                        mFoliageColor, 0.0f, new Vector2(0.0f), new Vector2(1.0f), mFlipHorizontal, 0.95f + mCameraZAdjust);

                    mCamera.DrawSprite(mSpriteBatch, mFoliage0, new Vector2(0, 540) + mPos,
                        mFoliageColor, 0.0f, new Vector2(0.0f), new Vector2(1.0f), mFlipHorizontal, 0.95f + mCameraZAdjust);

                    // Two near rows at y 540 and 605. The second copy in the 605 row is mirrored
                    // horizontally, and the 540 row is drawn twice unflipped.
                    mCamera.DrawSprite(mSpriteBatch, mFoliage0, new Vector2(0, 605) + mPos,
                        mFoliageColor, 0.0f, new Vector2(0.0f), new Vector2(1.0f), SpriteEffects.None, 0.95f + mCameraZAdjust);

                    mCamera.DrawSprite(mSpriteBatch, mFoliage0, new Vector2(0, 605) + mPos,
                        mFoliageColor, 0.0f, new Vector2(0.0f), new Vector2(1.0f), SpriteEffects.FlipHorizontally, 0.95f + mCameraZAdjust);
                }
            }

            base.DrawBackground(mSpriteBatch, mResources, mCamera, mParticleManager);

            mSpriteBatch.End();

            mCamera.EndOrdering();

            // Front UI for layer 1 draws before layer 0, so layer 0 ends on top.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            DrawPawnsUIFront(mSpriteBatch, new Vector2(0.0f), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsUIFront(mSpriteBatch, new Vector2(0.0f), new Vector2(1.0f), 1.0f + mCameraZAdjust, mCamera, mResources, 0);

            mSpriteBatch.End();

        }
    }
}
