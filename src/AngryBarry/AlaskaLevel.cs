/*
 * Builds a scrolling level. The constructor lays out a long ground box, an upper platform, and
 * overlapping enemy and trigger zones along X. GetResources loads textures, effects and three
 * render targets, and Initalize places the players, a helicopter, ice blocks and crates. Update
 * scrolls the clouds and adds one falling particle per call. AddEnemy and Trigger act on zone
 * names like those registered in the constructor: they spawn pawns, or stop and release the
 * camera. Drawing happens in two stages: DrawPreProcess fills the render targets, and
 * DrawBackground then layers sky, mountains, wall, the distorted target, pawns, ground and
 * particles.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class AlaskaLevel: AngryBarryLevel
    {
        public AlaskaLevel()
        {
            // The layer-change times and the spawn distance are handed to the base level. The two
            // song indices select the level's music, and the final trigger later switches to song
            // 9.
            mChangeLayerUpTime = 46.0f;
            mChangeLayerDownTime = 55.0f;
            mEnemySpawnDistance = 900;
            mFirstSong = 7;
            mSecondSong = 8;
            
            // The multiplication is done in long and then stored as a float, so length = 32 * 1360
            // = 43520. The box centre then sits at -100 + 21760 = 21660, which makes the ground
            // run from X = -100 to X = 43420.
            float length = 32l * 1360l;
            AddGeometry(new Box(new Vector2(-100 + length / 2, 600), new Vector2(length, 40), 1));

            // Same span as the ground, at Y 300 instead of 600. Marking it as a platform lets
            // pawns that have platform collision enabled stand on it as an upper walkway (layer 1
            // in AddEnemy).
            Box b = new Box(new Vector2(-100 + length / 2, 300), new Vector2(length, 40), 1);
            b.Platform = true;
            AddGeometry(b);

            // Zones are keyed by horizontal range and may overlap, as wolves and agents do from
            // 4000 to 6000. Most trigger zones are 100 units wide. The same trigger name, such as
            // the truck, can be registered several times, and each registration fires separately.
            AddEnemyZone("WolfPawn", "WolfPawn", 1500, 4000, 2, 380, 300, 500, 0);
            AddTriggerZone("palin_in_1", 3000, 3100);
            AddEnemyZone("WolfPawn", "WolfPawn", 4000, 6000, 2, 380, 300, 500, 0);
            AddEnemyZone("AgentPawn", "AgentPawn", 4000, 6000, 5, 80, 40, 80, 2);
            AddTriggerZone("palin_out_2", 6000, 6100);

            AddTriggerZone("truck", 6700, 6800);
            AddEnemyZone("AgentPawn", "AgentPawn", 7500, 10000, 5, 80, 40, 80, 2);
            AddEnemyZone("WolfPawn", "WolfPawn", 7500, 10000, 2, 380, 300, 500, 0);
            AddTriggerZone("palin_in_1", 8200, 8300);
            AddTriggerZone("truck", 10000, 10100);
            AddTriggerZone("palin_out_2", 11000, 11100);
            
            AddEnemyZone("AgentPawn", "AgentPawn", 11000, 15000, 7, 80, 40, 80, 2);
            AddTriggerZone("truck", 15000, 15100);
            // Two triggers share the range 15000–15100, so a truck and a helicopter animation both
            // fire at the same spot.
            AddTriggerZone("palin_in_1", 15000, 15100);
            AddEnemyZone("WolfPawn", "WolfPawn", 15000, 18000, 3, 380, 300, 500, 0);
            AddEnemyZone("AgentPawn", "AgentPawn", 15000, 18000, 7, 80, 40, 80, 2);

            AddTriggerZone("gipper", 19500, 19600);
            AddEnemyZone("AgentPawn", "AgentPawn", 18700, 20300, 3, 80, 40, 80, 2);
            AddTriggerZone("palin_out_2", 21000, 21100);
            // This trigger clears all enemies and sets show_menus to 7 (see Trigger). It sits
            // between the middle boss fight at 19500 and the later helicopter section.
            AddTriggerZone("act_4-2", 22000, 22100);

            AddTriggerZone("palin_in_1", 24000, 24100);
            AddEnemyZone("WolfPawn", "WolfPawn", 24000, 28000, 1, 380, 300, 500, 0);
            AddEnemyZone("AgentPawn", "AgentPawn", 24000, 28000, 4, 80, 40, 80, 2);
            AddTriggerZone("truck", 25000, 25100);

            AddTriggerZone("truck", 27000, 27100);
            AddTriggerZone("michelle", 27500, 27600);
            AddEnemyZone("AgentPawn", "AgentPawn", 29000, 32000, 7, 80, 40, 80, 2);
            AddTriggerZone("truck", 30500, 30600);
            AddEnemyZone("WolfPawn", "WolfPawn", 31000, 34500, 1, 380, 300, 500, 0);
            AddEnemyZone("AgentPawn", "AgentPawn", 31000, 39500, 3, 80, 40, 80, 2);

            AddTriggerZone("palin_in_2", 35000, 35100);
            // This is the only trigger zone here that is 1000 wide. It spawns the final pawn,
            // stops the camera and changes the song.
            AddTriggerZone("mccain", 37000, 38000);
            
       }

        public override void GetResources(ResourceLibrary mResources)
        {
            // The multiplier is set once here. The effect is used later by Camera.EndDepthOrdering
            // to draw the depth-ordered pass.
            mColorEffect = mResources.GetEffect("color_multiply");
            mColorEffect.Parameters["multiplier"].SetValue(100);

            mRenderTargetA = mResources.GetRenderTarget("target_a");
            mRenderTargetB = mResources.GetRenderTarget("target_b");
            mRenderTargetC = mResources.GetRenderTarget("target_c");

            mIce = mResources.GetTexture("alaska_ice");
            mTrees0 = mResources.GetTexture("japan_trees_front");
            mTrees1 = mResources.GetTexture("japan_trees_back");
            mTrees2 = mResources.GetTexture("park_foreground_tree");
            mClouds = mResources.GetTexture("alaska_clouds");
            mGround = mResources.GetTexture("alaska_front");
            mSky = mResources.GetTexture("alaska_mountains");
            mWall = mResources.GetTexture("alaska_back");
            mDistortEffect = mResources.GetEffect("distort");
            mIceMatte = mResources.GetTexture("ice_matte");

            // The base call comes last, after this level's own textures and effects have been
            // fetched.
            base.GetResources(mResources);
        }

        public override void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // Ticks % 65536 keeps the seed between 0 and 65535, so the cast to int cannot
            // overflow. The same generator drives ice-block variants, enemy rolls and particles.
            mRandom = new Random((int)(DateTime.Now.Ticks % 65536));
            mBoundary = new Vector2(48144, 720);
            // NoLeft and the 2.5 MaxSpeed set the normal scrolling. Triggers later set MaxSpeed to
            // 0 to lock the screen and back to 2.5 to release it.
            mCamera.SetBorders(0, 0, -100, 0);
            mCamera.MaxZoom = 1.0f;
            mCamera.ScrollSpeed = 0.025f;
            mCamera.MaxSpeed = 2.5f;
            mCamera.NoLeft = true;

            // The vote count for this level is copied into required_votes, the generic key that
            // other code reads.
            int votes = mSettings["level_votes_4"];
            mSettings["required_votes"] = votes;

            int j;

            if (mSettings["player_1"] > 0)
            {
                // Player 1 starts at mStartX (720), Y 450. Platform collision is off, so the
                // player begins on the lower ground rather than the upper platform.
                PlayerPawn p1 = new BarryPawn(new Vector2(mStartX, 450.0f), mResources, mSettings);
                j = mSettings["main_controller"];
                p1.SetControlManager(mControlManagers[j]);
                p1.mPlatformCollision = false;
                mCamera.SetTarget(p1);
                mMainPlayer = p1;
                AddPawn(p1);
                mMainPlayer.SetScore(mSettings["player_score_1"]);
                GameLogic.AddPlayer(p1, this, 0);

                // Player 1 is given player index 0 only in two-player mode. Player 2's block below
                // also sets index 0 whenever player 1 exists.
                if (mSettings["two_player"] == 1)
                {
                    p1.SetPlayer(0);
                }
            }
            
            if (mSettings["player_2"] > 0)
            {
                // Player 2 starts 100 units behind player 1, at X 620.
                PlayerPawn p2 = new BarryPawn(new Vector2(mStartX - 100, 450.0f), mResources, mSettings);
                p2.SetPlayer(1);
                
                if (mMainPlayer != null)
                {
                    mMainPlayer.SetPlayer(0);
                }
                
                j = mSettings["second_controller"];
                p2.SetControlManager(mControlManagers[j]);
                p2.mPlatformCollision = false;
                mSecondPlayer = p2;
                AddPawn(p2);
                mSecondPlayer.SetScore(mSettings["player_score_2"]);
                GameLogic.AddPlayer(p2, this, 1);

                // The camera follows player 2 only when player 1 is absent; otherwise it keeps
                // following player 1.
                if (mSettings["player_1"] == 0)
                {
                    mCamera.SetTarget(p2);
                }
            }

            // These two values are reset on every initialisation, because the gipper kill count
            // and the boss flag both change during play.
            mGippersDead = 0;
            mBossDead = false;

            mHelicopter = new HelicopterPawn(new Vector2(500, 630), mResources);
            // Both players are added as targets even if one of them is null in single-player mode.
            // Enemies created in AddEnemy and Trigger do the same.
            mHelicopter.AddTarget(mMainPlayer);
            mHelicopter.AddTarget(mSecondPlayer);
            AddPawn(mHelicopter);
            
            // Each ice block gets a variant from 0 to 3 and a coin-flip bool, so a replay can lay
            // the blocks out differently at the same fixed X positions.
            AddPawn(new IceBlockPawn(new Vector2(2800, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(6157, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(9427, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(11777, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(13044, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(16935, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(18450, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));

            AddPawn(new CratePawn(new Vector2(23300, 200), 0, 1, 8, mResources));
            AddPawn(new CratePawn(new Vector2(23000, 200), 0, 1, 8, mResources));
            AddPawn(new IceBlockPawn(new Vector2(29816, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(32222, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            AddPawn(new IceBlockPawn(new Vector2(34226, 150), mRandom.Next(0, 4), mRandom.Next(0, 100) < 50, this, mResources));
            
            // The base initialisation runs after all pawns are added.
            base.Initalize(mSettings, mWorld, mCamera, mControlManagers, mResources);
        }

        public override void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources, Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
        {
            // The offset grows by 1/600 on each call. The scroll_texture effect in DrawBackground
            // reads it to slide the cloud overlay sideways.
            mCloudsPosition += 1.0f / 60.0f / 10.0f;

            // The spawn X ranges over camera X - 1460 to camera X + 1259 once the extra -720 on
            // the next line is applied, at Y -240 above the view. This covers a band wider than
            // the screen around the camera.
            float offset = mCamera.Position.X - 740 + mRandom.Next(0, 2720);
            Vector2 position = new Vector2(offset - 640 - 80, -240);
            int type = mRandom.Next(0, 3);
            // The velocity is between -650 and -351. Negated and scaled by 0.7, it becomes a
            // downward speed between about 245.7 and 455. For example, a velocity of -650 gives
            // (0, 455).
            int velocity = mRandom.Next(0, 300) - 650;
            // type is 0 to 2, so time is 9 to 11.
            int time = 9 + type;
            // The rotation is -4 to +3 degrees. sca is 0 to 0.594, so the particle scale handed
            // over is 1.0 to about 1.594.
            float rotation = MathHelper.ToRadians(mRandom.Next(0, 8) - 4);
            float sca = mRandom.Next(0, 100) / 100.0f * 0.6f;
            Color c = new Color((byte)255, (byte)170, (byte)255, (byte)250);
            // One particle is added every update, drawn into particle layer 5. DrawBackground
            // draws that layer in its own texture-sorted batch.
            mParticleManager.AddParticle(position, 0.42f, 300, Vector2.Zero, -new Vector2(0, velocity) * 0.7f, false, time, false, SpriteEffects.None, rotation, 1.0f + sca, new Color((byte)255, (byte)255, (byte)255, (byte)150), 5);


            base.Update(mGameTime, mParticleManager, mResources, mSettings, mCamera, mControlManagers);
        }
        
        protected override void AddEnemy(string mType, float mHorizontal, ResourceLibrary mResources)
        {
            // The platform roll is made for every enemy type but is only used for agents.
            bool platform = mRandom.Next(0, 100) < 50;
            // After the boss_dead trigger, no new wolves or agents are created here, although
            // base.AddEnemy is still called.
            if (!mBossDead)
            {
                if (mType == "WolfPawn")
                {
                    WolfPawn w = new WolfPawn(new Vector2(mHorizontal, 320), mResources);
                    AddPawn(w);
                    w.AddTarget(mMainPlayer);
                    w.AddTarget(mSecondPlayer);
                    // The wolf is dropped at Y 320 on the ground layer. A delete distance of 1100
                    // lets it be discarded once it falls that far from the action.
                    w.mDeleteDistance = 1100;
                }
                else if (mType == "AgentPawn")
                {
                    AgentPawn a = new AgentPawn(new Vector2(mHorizontal, 200), mResources);
                    // One agent in five carries a bullet, and those attack from 350 away. Every
                    // agent gets half the default escape timer.
                    a.HasBullet = mRandom.Next(0, 100) < 20;
                    if (a.HasBullet) a.AttackDistance = 350;
                    a.AddTarget(mMainPlayer);
                    a.AddTarget(mSecondPlayer);
                    a.mMaxEscapeTimer /= 2;
                    a.mDeleteDistance = 1100;

                    // Half of the agents are put on layer 1 with platform collision, so they land
                    // on the upper platform at Y 300 instead of the ground.
                    if (platform)
                    {
                        a.mPlatformCollision = true;
                        a.LevelLayer = 1;
                    }

                    AddPawn(a);
                }
            }
            
            base.AddEnemy(mType, mHorizontal, mResources);
        }

        public override void Trigger(string mName, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
        {
            // Each name is compared in turn. The names in this chain are distinct, so at most one
            // branch runs, and base.Trigger is called afterwards for every name.
            if (mName == "palin_in_1")
            {
                // The helicopter animations are indexed 0 to 3 by these four triggers. The second
                // entry trigger also locks the camera, and both exit triggers release it at the
                // normal 2.5 speed.
                mHelicopter.DoAnimation(0);
            }

            else if (mName == "palin_in_2")
            {
                mCamera.MaxSpeed = 0;
                mHelicopter.DoAnimation(1);
            }

            else if (mName == "palin_out_1")
            {
                mCamera.MaxSpeed = 2.5f;
                mHelicopter.DoAnimation(2);
            }

            else if (mName == "palin_out_2")
            {
                mCamera.MaxSpeed = 2.5f;
                mHelicopter.DoAnimation(3);
            }

            else if (mName == "palin_dead")
            {
                mCamera.MaxSpeed = 2.5f;
                // After this the helicopter field is null.
                mHelicopter = null;
            }

            else if (mName == "mccain")
            {
                // The final pawn enters at the camera's X, 150 above the top, and the camera is
                // frozen until its death trigger.
                AudioManager.SetSong(9);
                McCainPawn mc = new McCainPawn(new Vector2(mCamera.Position.X, -150), mResources);
                mc.AddTarget(mMainPlayer);
                mc.AddTarget(mSecondPlayer);
                AddPawn(mc);
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "mccain_dead")
            {
                // A show_menus value of 8 asks for the end-of-level menu. MaxSpeed 20000
                // effectively removes the camera's speed cap.
                mSettings["show_menus"] = 8;
                mCamera.MaxSpeed = 20000;
            }
            else if (mName == "boss_dead")
            {
                // LeaveEnemies runs, both players become invulnerable, and mBossDead stops
                // AddEnemy from spawning more wolves and agents.
                LeaveEnemies();
                if (mMainPlayer != null) mMainPlayer.Invulnerable = true;
                if (mSecondPlayer != null) mSecondPlayer.Invulnerable = true;
                mBossDead = true;
            }

            else if (mName == "truck")
            {
                // The truck appears 1680 to the right of the camera at Y 380. A force of -68250
                // drives it leftward across the screen toward the players.
                TruckPawn t = new TruckPawn(new Vector2(mCamera.Position.X + 1680, 380), mMainPlayer, mSecondPlayer, 0, mResources);
                t.Force = new Vector2(-68250, 0);
                AddPawn(t);
            }

            else if (mName == "gipper")
            {
                // Two gippers enter together. The second one fights on the upper platform (layer
                // 1) facing left. The camera stays locked until both have sent gipper_dead.
                GipperPawn g = new GipperPawn(new Vector2(mCamera.Position.X, -150), mResources);
                AddPawn(g);
                g.AddTarget(mMainPlayer);
                g.AddTarget(mSecondPlayer);
                GipperPawn g2 = new GipperPawn(new Vector2(mCamera.Position.X, -150), mResources);
                AddPawn(g2);
                g2.AddTarget(mMainPlayer);
                g2.AddTarget(mSecondPlayer);
                g2.mPlatformCollision = true;
                g2.LevelLayer = 1;
                g2.FaceRight = false;
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "gipper_dead")
            {
                // The screen is released only when the count reaches two, one for each gipper
                // spawned above.
                mGippersDead++;
                if (mGippersDead >= 2)
                {
                    mCamera.ScrollSpeed = 0.025f;
                    mCamera.MaxSpeed = 2.5f;
                }
            }
            else if (mName == "wright")
            {
                // This pawn is added with mGetHitTestLayer set and no targets. It locks the camera
                // until wright_dead restores the normal speed.
                WrightPawn w = new WrightPawn(new Vector2(mCamera.Position.X, 320), mResources);
                w.mGetHitTestLayer = true;
                AddPawn(w);
                mCamera.MaxSpeed = 0;
            }
            else if (mName == "wright_dead")
            {
                mCamera.ScrollSpeed = 0.025f;
                mCamera.MaxSpeed = 2.5f;
            }
            else if (mName == "act_4-2")
            {
                // This clears every enemy and sets show_menus to 7, an intermediate menu between
                // acts.
                DeleteEnemies();
                mSettings["show_menus"] = 7;
            }
            else if (mName == "rush")
            {
                RushPawn r = new RushPawn(new Vector2(mCamera.Position.X + 920, 350), mResources);
                r.AddTarget(mMainPlayer);
                r.AddTarget(mSecondPlayer);
                AddPawn(r);
            }
            else if (mName == "michelle")
            {
                // The running NPC receives the bucket pawn in its constructor, and both are added.
                // The runner faces left, 800 to the right of the camera.
                ChickenBucketPawn c = new ChickenBucketPawn(new Vector2(mCamera.Position.X + 800), mResources);
                NpcRunningPawn n = new NpcRunningPawn(new Vector2(mCamera.Position.X + 800, 350), mResources, 1, c);
                n.FaceRight = false;
                AddPawn(n);
                AddPawn(c);
            }

            base.Trigger(mName, mSettings, mCamera, mResources);
        }

        public override void DrawPreProcess(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
            // Target B holds only the ice strip: 130 tiles (mLen * 2) at Y 210 and camera depth
            // 1.05. The distort shader uses it as a second input.
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetB);
            mSpriteBatch.GraphicsDevice.Clear(Color.TransparentBlack);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            for (int i = 0; i < mLen * 2; i++)
            {
                mCamera.DrawSprite(mSpriteBatch, mIce, new Vector2(mIce.Width * i, 150 + 60), Color.White, 0, Vector2.Zero, Vector2.One, SpriteEffects.None, 1.5f - 0.45f);
            }

            mSpriteBatch.End();

            // Target A holds what the ice reflects: the ice matte stretched by 3 x 1.5, layer-0
            // pawns, the ground tinted bluish, and the clouds.
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetA);
            mSpriteBatch.GraphicsDevice.Clear(Color.TransparentBlack);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            mCamera.DrawBasic(mSpriteBatch, mIceMatte, Vector2.Zero, Color.White, 0, Vector2.Zero, new Vector2(3.0f, 1.5f), SpriteEffects.None, 0, 0);
            DrawPawnsLayer(mSpriteBatch, Vector2.Zero, Vector2.One, 1.1f, mCamera, mResources, 0, false);

            Color col = new Color((byte)180, (byte)180, (byte)255, (byte)255);
            for (int i = 0; i < mLen * 2; i++)
            {
                SpriteEffects f = SpriteEffects.None;
                Vector2 mod = new Vector2(mGround.Width - 50, 0) * i;
                mCamera.DrawSprite(mSpriteBatch, mGround, new Vector2(0, 550) + mod, col, 0, Vector2.Zero, Vector2.One, f, 1);
            }

            mSpriteBatch.Draw(mClouds, Vector2.Zero, new Color((byte)128, (byte)128, (byte)128, (byte)120));

            mSpriteBatch.End();

            // Switching the render target away from A and B before calling GetTexture makes both
            // finished images available as textures.
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetC);
            mSpriteBatch.GraphicsDevice.Clear(Color.TransparentWhite);

            // A and B are bound to sampler slots 1 and 2 for the distort effect. Then A is drawn
            // through the effect into C, which DrawBackground places behind the pawns.
            mSpriteBatch.GraphicsDevice.Textures[1] = mRenderTargetA.GetTexture();

            mSpriteBatch.GraphicsDevice.Textures[2] = mRenderTargetB.GetTexture();
            
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            mDistortEffect.Begin();
            mDistortEffect.Techniques[0].Passes[0].Begin();
            mSpriteBatch.Draw(mRenderTargetA.GetTexture(), Vector2.Zero, Color.White);
            mDistortEffect.Techniques[0].Passes[0].End();
            mDistortEffect.End();
            mSpriteBatch.End();

            base.DrawPreProcess(mSpriteBatch, mResources, mCamera, mParticleManager);
        }

        public override void DrawBackground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {

            // The clouds are drawn twice. The first pass is opaque with no blending; the second
            // uses the scroll effect at alpha 0.3, offset by mCloudsPosition, to make a moving
            // overlay.
            Effect sky = mResources.GetEffect("scroll_texture");

            mSpriteBatch.Begin(SpriteBlendMode.None);
            mCamera.DrawUI(mSpriteBatch, mClouds, Vector2.Zero, Color.White, 0, Vector2.Zero, Vector2.One, SpriteEffects.None);
            mSpriteBatch.End();
            
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            sky.Parameters["offset"].SetValue(new Vector2(mCloudsPosition, 0));
            sky.Parameters["color"].SetValue(new Vector4(1, 1, 1, 0.3f));
            sky.Begin();
            sky.CurrentTechnique.Passes[0].Begin();
            mCamera.DrawUI(mSpriteBatch, mClouds, Vector2.Zero, Color.White, 0, Vector2.Zero, Vector2.One, SpriteEffects.None);
            sky.CurrentTechnique.Passes[0].End();
            sky.End();
            mSpriteBatch.End();
            
            // The mountains use camera depth 5 and a 5x scale. Each tile is spaced 5 * width
            // apart, and every second tile is flipped so the edges match up.
            mCamera.BeginOrdering();

            /* Background
             */
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);

            for (int i = 0; i < mLen; i++)
            {
                SpriteEffects f = SpriteEffects.None;
                if (i % 2 == 1) f = SpriteEffects.FlipHorizontally;
                Vector2 mod = new Vector2(mSky.Width * 5f, 0) * i;
                mCamera.DrawSpriteCenter(mSpriteBatch, mSky, new Vector2(40, -140) + mod, Color.White, 0, new Vector2(5f), f, 5f + mCameraZAdjust);
            }

            // When DrawMovies returns true, the wall, the reflection in target C and the front
            // ground are skipped, and only pawns and particles are drawn over the sky.
            bool movies = DrawMovies(mSpriteBatch, mCamera, mResources);

            mSpriteBatch.End();

            mCamera.EndOrdering();
            // Layer-1 pawns and particle layers 11 and 1 are drawn before the wall and the
            // reflection, inside the depth-ordered pass that EndDepthOrdering finishes with the
            // colour effect.
            mCamera.BeginDepthOrdering();

            /* Foreground
             */
            DrawPawnsUI(mSpriteBatch, Vector2.Zero, Vector2.One, 1 + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsLayer(mSpriteBatch, Vector2.Zero, Vector2.One, 1 + mCameraZAdjust, mCamera, mResources, 1, true);
            mParticleManager.Draw(mSpriteBatch, mCamera, 11, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 1, mResources);

            /* Main
             */

            if (!movies)
            {
                for (int i = 0; i < mLen; i++)
                {
                    SpriteEffects f = SpriteEffects.None;
                    if (i % 2 == 1) f = SpriteEffects.FlipHorizontally;
                    // Wall tiles overlap by 4 pixels to hide seams. At depth 1.05, the wall and
                    // target C sit behind the pawns at depth 1.
                    Vector2 mod = new Vector2(mWall.Width - 4, 0) * i;
                    mCamera.DrawSprite(mSpriteBatch, mWall, new Vector2(0, 50 + 215) + mod, Color.White, 0, Vector2.Zero, Vector2.One, f, 1 + 0.05f + mCameraZAdjust);
                }

                // Target C was built in DrawPreProcess during this same frame, so DrawPreProcess
                // must run before DrawBackground.
                mCamera.Draw(mSpriteBatch, mRenderTargetC.GetTexture(), Vector2.Zero, 1.05f);
            }

            DrawPawnsUI(mSpriteBatch, Vector2.Zero, Vector2.One, 1 + mCameraZAdjust, mCamera, mResources, 0);
            DrawPawnsLayer(mSpriteBatch, Vector2.Zero, Vector2.One, 1 + mCameraZAdjust, mCamera, mResources, 0, true);
            DrawPawnsLayer(mSpriteBatch, Vector2.Zero, Vector2.One, 1 + mCameraZAdjust, mCamera, mResources, 3, true);

            // Closing the depth ordering here draws everything queued since BeginDepthOrdering.
            // Layers 0 and 3 are included, as well as layer 1.
            mCamera.EndDepthOrdering(mSpriteBatch, mColorEffect);

            mCamera.BeginOrdering();

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);

            mParticleManager.Draw(mSpriteBatch, mCamera, 10, mResources);
            mParticleManager.Draw(mSpriteBatch, mCamera, 0, mResources);

            if (!movies)
            {
                for (int i = 0; i < mLen; i++)
                {
                    SpriteEffects f = SpriteEffects.None;
                    Vector2 mod = new Vector2(mGround.Width - 50, 0) * i;
                    // The front ground uses depth 0.95, so in this back-to-front batch it lands in
                    // front of the pawns. Tiles overlap by 50 pixels.
                    mCamera.DrawSprite(mSpriteBatch, mGround, new Vector2(0, 550) + mod, Color.White, 0, Vector2.Zero, Vector2.One, f, 1 - 0.05f + mCameraZAdjust);
                }
            }
                // The base background is drawn inside the still-open batch, so it is sorted
                // together with the front ground.
                base.DrawBackground(mSpriteBatch, mResources, mCamera, mParticleManager);

            mSpriteBatch.End();

            mCamera.EndOrdering();

            
            
            // Particle layer 5 (the falling particles from Update) is drawn after everything else
            // in the scene, sorted by texture.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.None);
            mParticleManager.Draw(mSpriteBatch, mCamera, 5, mResources);
            mSpriteBatch.End();
            
            
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // The front UI for layer 1 is drawn before layer 0, so layer-0 UI ends up on top.
            DrawPawnsUIFront(mSpriteBatch, Vector2.Zero, Vector2.One, 1.0f + mCameraZAdjust, mCamera, mResources, 1);
            DrawPawnsUIFront(mSpriteBatch, Vector2.Zero, Vector2.One, 1.0f + mCameraZAdjust, mCamera, mResources, 0);

            mSpriteBatch.End();
        }

        // Textures
        RenderTarget2D mRenderTargetA, mRenderTargetB, mRenderTargetC;
        /// <summary>
        /// mIce, mIceMatte and mGround feed the render targets. mClouds, mSky and mWall are drawn
        /// directly in DrawBackground.
        /// </summary>
        Texture2D mClouds, mSky, mWall, mGround, mTrees0, mTrees1, mTrees2, mIce, mIceMatte;
        Effect mDistortEffect, mColorEffect;

        /// <summary>
        /// This value only grows and is never wrapped here. The scroll effect receives it as its X
        /// offset.
        /// </summary>
        private float mCloudsPosition;

        /// <summary>
        /// This value is added to every depth in DrawBackground to shift all layers together.
        /// </summary>
        float mCameraZAdjust;

        Random mRandom;
        /// <summary>
        /// The spawn X for player 1. Player 2 starts 100 units behind it.
        /// </summary>
        float mStartX = 720;

        HelicopterPawn mHelicopter;
        /// <summary>
        /// Reset in Initalize. It counts gipper_dead triggers and releases the camera when it
        /// reaches two.
        /// </summary>
        int mGippersDead;
        bool mBossDead;

        /// <summary>
        /// The tile count for every repeated backdrop. The ice and reflected ground use twice this
        /// count, 130 tiles.
        /// </summary>
        int mLen = 65;
    }
}
