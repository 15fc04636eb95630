/*
 * Builds and runs a side-scrolling level on two parallel trains. The constructor lays out
 * collision boxes, trigger zones, enemy zones and graffiti along the track, GetResources loads
 * textures, effects and render targets, and Initalize places players, NPCs, crates and a randomly
 * placed nuke before the base level initialises. Each Update advances one shared counter that
 * drives cloud scrolling, parallax scroll, tunnel movement and the front train's sine sway, and
 * moves the front collision box to match the drawn cars. Named triggers reached along the track
 * spawn pawns or change camera speed and menu state. Drawing has two stages: DrawPreProcess
 * renders a masked scene and then a volumetric light pass into render targets, and DrawBackground
 * composes sky, parallax strips, both trains, pawns, the tunnel and that light texture,
 * recomputing the in-tunnel flag as it goes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
	class TrainLevel : AngryBarryLevel
	{

		#region MemberVars

		/// <summary>
		/// Receives the sky, the scrolled clouds and the masked level back in DrawPreProcess; its
		/// texture is the input of the volumetric light pass.
		/// </summary>
		RenderTarget2D mRenderTargetA;
		/// <summary>
		/// Holds the volumetric light result, which DrawBackground draws additively at scale 2 over
		/// the scene near the end of its work.
		/// </summary>
		RenderTarget2D mRenderTargetB;
		RenderTarget2D mRenderTargetC;
		Effect mVolumeLight;
		Effect mMask;
		Effect mEffect;
		Effect mColorEffect;
		Texture2D mClouds;
		Texture2D mClouds2;
		Texture2D mSky;
		Texture2D mGrass;
		Texture2D[] mTrainCars;
		Texture2D mTunnelSide;
		Texture2D mBlock;
		Texture2D mDarkness;
		Texture2D mChain;
		Texture2D mTrees0;
		Texture2D mTrees1;
		Texture2D mTrees2;
		Texture2D[] mBillBoards;
		/// <summary>
		/// Shared animation counter, raised by 1/600 per Update; it offsets the cloud shader, sets
		/// the parallax value k and drives the front train sway, so all of these advance per update
		/// rather than per elapsed time.
		/// </summary>
		float mCloudsPosition = 0.0f;
		/// <summary>
		/// Spawn x of the first player; the autoscroll trigger zone starts 20 units before it, at
		/// 700.
		/// </summary>
		float mStartX = 720f;
		/// <summary>
		/// World x of the tunnel's left edge; the large negative start keeps the tunnel far off
		/// screen until a tunnel trigger places it, after which Update moves it left by 1000/60 per
		/// update.
		/// </summary>
		float mTunnelPosition = -1000000f;
		/// <summary>
		/// Depth passed to the camera for every tunnel sprite, and the factor the tunnel trigger
		/// uses to turn camera x into tunnel x.
		/// </summary>
		float mTunnelDepth = 1.5f;
		/// <summary>
		/// Added to the depth of most draw calls in this class, so those layers shift together.
		/// </summary>
		float mCameraZAdjust = 0f;
		/// <summary>
		/// Recomputed on each DrawBackground call by the foreground tree loop; true when a tree
		/// slot hidden by the tunnel lies within 800 units of the camera x.
		/// </summary>
		bool mInTunnel;

		Random mRandom;
		/// <summary>
		/// Length of both train collision boxes: 680 * 64 = 43520 units.
		/// </summary>
		float mLen = 680 * 64;
		/// <summary>
		/// Train box at y 510; Update moves it every frame by the sine sway.
		/// </summary>
		Box mFrontTrain;
		/// <summary>
		/// Train box at y 440, marked as a platform; it stays where the constructor puts it.
		/// </summary>
		Box mBackTrain;
		/// <summary>
		/// Sine sway of the front train, between -100 and 100, computed in Update and reused when
		/// drawing front chains, cars and graffiti so the visuals follow the collision box.
		/// </summary>
		float mFrontTrainShift;

		/// <summary>
		/// Kept so the blimp trigger can start its animation; it is added to mLocalPawns rather
		/// than through AddPawn.
		/// </summary>
		BlimpSmallPawn mSmallBlimp;
		/// <summary>
		/// Parallax offset set at the start of DrawBackground to -(mCloudsPosition * 10000) and
		/// read by DrawLevelBack, which therefore uses whatever value was last stored here.
		/// </summary>
		float k;

		#endregion

		#region Properties

		public bool InTunnel
		{
			// Returns the flag from the last DrawBackground call, so it follows drawing rather
			// than Update.
			get { return mInTunnel; }
		}

		#endregion

		#region Methods

		public TrainLevel()
		{
			mLayerChangeUpPower = 38000f;
			// Heights work out to 993 - 30 - 640 = 323 for the upper level and 1063 - 30 - 640 =
			// 393 for the lower; AddEnemy spawns upper-layer enemies 55 above, at 268.
			mUpperLevelPosition = 993.0f - 30f - 640f;
			mLowerLevelPosition = 1063.0f - 30f - 640f;
			mUpperLevelScale = 1.08f;
			mLowerLevelScale = 1.0f;
			mChangeLayerUpTime = 37f;
			mChangeLayerDownTime = 40f;
			mFirstSong = 3;
			mSecondSong = 4;

			// Both boxes share x = -100 + mLen / 2 = 21660 and a size of mLen by 40; Update
			// recomputes the same x for the front box and adds the sway to it.
			mFrontTrain = new Box(new Vector2(-100f + mLen / 2, 510f), new Vector2(mLen, 40), 1f);
			mBackTrain = new Box(new Vector2(-100f + mLen / 2, 440f), new Vector2(mLen, 40), 1f);
			// Only the upper train is a platform; players start with mPlatformCollision off, and
			// enemies put on the upper layer switch it on.
			mBackTrain.Platform = true;
			AddGeometry(mFrontTrain);
			AddGeometry(mBackTrain);

			// The autoscroll zone runs from 700 to far beyond the 45000 boundary set in Initalize,
			// so it covers the whole level.
			AddTriggerZone("autoscroll", mStartX - 20, 991100f);

			// Enemy zone type names are the ones AddEnemy below switches on, and trigger zone
			// names match branches of Trigger; entries are listed roughly in rising x along the
			// track.
			AddEnemyZone("NerdPawn", "NerdPawn", 25f * 40, 100f * 40, 3, 60, 60, 80, 3);

			AddTriggerZone("sign", 2500f, 2600f);

			AddEnemyZone("NpcRunningPawn", "NpcRunningPawn", 2500f, 17000f, 1, 940, 420, 100000, 0);
			AddEnemyZone("NerdPawn", "NerdPawn", 5000f, 8000f, 3, 60, 60, 80, 3);

			AddTriggerZone("sign", 6000f, 6100f);
			AddTriggerZone("sign", 7400f, 7500f);

			AddTriggerZone("blimp", 8500f, 8600f);

			AddEnemyZone("AgentPawn", "AgentPawn", 10300f, 12000f, 1, 100, 100, 100, 3);
			AddEnemyZone("NerdPawn", "NerdPawn", 9000f, 12000f, 3, 60, 60, 80, 3);

			AddTriggerZone("tunnel", 10500f, 10600f);

			AddTriggerZone("sign", 12000f, 12100f);
			AddTriggerZone("rush", 12000f, 12100f);

			AddEnemyZone("AgentPawn", "AgentPawn", 12000f, 16000f, 3, 100, 100, 100, 5);
			AddEnemyZone("NerdPawn", "NerdPawn", 12000f, 16000f, 1, 60, 60, 80, 5);

			AddTriggerZone("sign", 15000f, 15100f);
			AddTriggerZone("blimp", 17000f, 17100f);
			AddTriggerZone("sign", 18000f, 18100f);
			AddTriggerZone("gipper", 19000f, 19100f);

			// Reaching this zone makes Trigger delete current enemies and set show_menus to 3.
			AddTriggerZone("act_2-2", 19700f, 19900f);
			AddEnemyZone("AgentPawn", "AgentPawn", 20500f, 23500f, 5, 100, 100, 100, 5);

			AddTriggerZone("tunnel", 21200f, 21300f);
			AddEnemyZone("NpcRunningPawn", "NpcRunningPawn", 21200f, 33000f, 1, 940, 420, 100000, 0);

			AddEnemyZone("AgentPawn", "AgentPawn", 24000f, 26500f, 2, 100, 100, 100, 5);
			AddEnemyZone("NerdPawn", "NerdPawn", 24000f, 26500f, 3, 60, 60, 80, 5);

			AddTriggerZone("sign", 25000f, 25100f);
			AddTriggerZone("sign", 27000f, 27100f);

			AddEnemyZone("AgentPawn", "AgentPawn", 27000f, 31500f, 3, 100, 100, 100, 5);
			AddEnemyZone("NerdPawn", "NerdPawn", 27000f, 31500f, 2, 60, 60, 80, 5);

			AddTriggerZone("tunnel", 28500f, 28600f);

			AddTriggerZone("blimp", 32400f, 31100f);
			AddTriggerZone("michelle", 32000f, 32100f);

			AddEnemyZone("AgentPawn", "AgentPawn", 33000f, 38000f, 2, 100, 100, 100, 5);
			AddEnemyZone("NerdPawn", "NerdPawn", 33000f, 38000f, 3, 60, 60, 80, 5);

			AddTriggerZone("sign", 33000f, 33100f);
			AddTriggerZone("sign", 36000f, 34100f);

			AddTriggerZone("robo_ron", 39960f, 40060f);

			// Graffiti placement is fixed at construction; the textures it refers to are loaded
			// later in GetResources.
			DoGraffiti();
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			// Clearing first keeps repeated calls from stacking duplicate graffiti textures; the
			// nine textures go in for suffixes 0 to 8, the same range of indices DoGraffiti
			// passes.
			mGraffifiTextures.Clear();
			Color mDarkTint = new Color((byte)255, (byte)255, (byte)255, (byte)255);
			AddGraffitiTexture("train_grafitti_" + 0, Color.White, mResources);
			AddGraffitiTexture("train_grafitti_" + 1, Color.White, mResources);
			AddGraffitiTexture("train_grafitti_" + 2, Color.White, mResources);
			AddGraffitiTexture("train_grafitti_" + 3, mDarkTint, mResources);
			AddGraffitiTexture("train_grafitti_" + 4, mDarkTint, mResources);
			AddGraffitiTexture("train_grafitti_" + 5, mDarkTint, mResources);
			AddGraffitiTexture("train_grafitti_" + 6, mDarkTint, mResources);
			AddGraffitiTexture("train_grafitti_" + 7, mDarkTint, mResources);
			AddGraffitiTexture("train_grafitti_" + 8, mDarkTint, mResources);

			mColorEffect = mResources.GetEffect("color_multiply");
			// The multiplier is set once here; DrawBackground later hands mColorEffect to
			// EndDepthOrdering.
			mColorEffect.Parameters["multiplier"].SetValue(100);

			mEffect = mResources.GetEffect("scroll_texture");

			mMask = mResources.GetEffect("mask");

			mVolumeLight = mResources.GetEffect("volume_light");

			// A and B carry the two-stage light pipeline between DrawPreProcess and
			// DrawBackground.
			mRenderTargetA = mResources.GetRenderTarget("target_half_a");
			mRenderTargetB = mResources.GetRenderTarget("target_half_b");
			mRenderTargetC = mResources.GetRenderTarget("target_half_c");
			// Slots 0 to 3 are the repeating cars and slot 4 the engine, which the draw loops pick
			// only for the last car of each train row.
			mTrainCars = new Texture2D[5];
			mTrees0 = mResources.GetTexture("park_trees_1");
			mTrees1 = mResources.GetTexture("forest_trees_back");
			mTrees2 = mResources.GetTexture("forest_trees_front");
			mClouds = mResources.GetTexture("park_clouds");
			mClouds2 = mResources.GetTexture("dusk_clouds");
			mTrainCars[0] = mResources.GetTexture("train_car_1");
			mTrainCars[1] = mResources.GetTexture("train_car_2");
			mTrainCars[2] = mResources.GetTexture("train_car_3");
			mTrainCars[3] = mResources.GetTexture("train_car_4");
			mTrainCars[4] = mResources.GetTexture("train_engine");
			mSky = mResources.GetTexture("park_skyline");
			mGrass = mResources.GetTexture("forest_grass");
			// Six billboard textures; DrawLevelBack picks one per tile with i % 6, so array size
			// and modulus must stay equal.
			mBillBoards = new Texture2D[6];
			mBillBoards[0] = mResources.GetTexture("billboard_1");
			mBillBoards[1] = mResources.GetTexture("billboard_2");
			mBillBoards[2] = mResources.GetTexture("billboard_3");
			mBillBoards[3] = mResources.GetTexture("billboard_4");
			mBillBoards[4] = mResources.GetTexture("billboard_5");
			mBillBoards[5] = mResources.GetTexture("billboard_6");
			mTunnelSide = mResources.GetTexture("tunnel_side");
			mBlock = mResources.GetTexture("block");
			mDarkness = mResources.GetTexture("darkness");
			mChain = mResources.GetTexture("train_chain");
			// Base resources load after this level's own assets.
			base.GetResources(mResources);
		}

		public override void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
		{
			// Registers a sound logic object that is given this level.
			AudioManager.AddEffectRegistration("train", new TrainSoundLogic(this));
			// Ticks % 65536 fits in an int, giving a seed from 0 to 65535; the generator decides
			// enemy layers, agent bullets and the nuke position.
			mRandom = new Random((int)(DateTime.Now.Ticks % 65536L));

			// Boundary of 45000 by 720; every trigger zone here starts below x 40000.
			mBoundary = new Vector2(45000f, 720f);

			mCamera.SetBorders(0f, 0f, -100f, 0f);
			mCamera.MaxZoom = 1.0f;

			mCamera.ScrollSpeed = 0.025f;
			mCamera.MaxSpeed = 2.5f;
			// These ScrollSpeed and MaxSpeed values are the ones the gipper_dead trigger restores
			// after the gipper trigger sets MaxSpeed to 0.
			mCamera.NoLeft = true;

			// Both keys are read and written through the dictionary indexer, so level_votes_2 must
			// exist or a KeyNotFoundException is thrown.
			int mRequired = mSettings["level_votes_2"];
			mSettings["required_votes"] = mRequired;

			PlayerPawn mPlayer0;
			int mActivePlayer;

			//Check for player1 existence.
			if (mSettings["player_1"] > 0)
			{
				//Set the first player.
				mPlayer0 = new BarryPawn(new Vector2(mStartX, 250), mResources, mSettings);
				// main_controller indexes mControlManagers, so it must lie inside that array.
				mActivePlayer = mSettings["main_controller"];
				mPlayer0.SetControlManager(mControlManagers[mActivePlayer]);
				// Players start with platform collision off, the same as lower-layer enemies.
				mPlayer0.mPlatformCollision = false;
				mCamera.SetTarget(mPlayer0);
				mMainPlayer = mPlayer0;
				AddPawn(mPlayer0);
				mMainPlayer.SetScore(mSettings["player_score_1"]);

				GameLogic.AddPlayer(mPlayer0, this, 0);

				// In two-player mode the first player is marked player 0; the player 2 block below
				// does the same whenever both players exist.
				if (mSettings["two_player"] == 1)
				{
					mPlayer0.SetPlayer(0);
				}
			}

			PlayerPawn mPlayer1;
			int mSecondActivePlayer;

			//Check for player 2 existence.
			if (mSettings["player_2"] > 0)
			{
				//Set up the second player.
				mPlayer1 = new BarryPawn(new Vector2(mStartX - 100f, 250), mResources, mSettings);
				// Player 2 spawns 100 units left of player 1 at the same height.
				mPlayer1.SetPlayer(1);
				if (mMainPlayer != null)
				{
					mMainPlayer.SetPlayer(0);
				}
				mSecondActivePlayer = mSettings["second_controller"];
				mPlayer1.SetControlManager(mControlManagers[mSecondActivePlayer]);
				mPlayer1.mPlatformCollision = false;
				mSecondPlayer = mPlayer1;
				AddPawn(mPlayer1);
				mSecondPlayer.SetScore(mSettings["player_score_2"]);

				GameLogic.AddPlayer(mPlayer1, this, 1);
				// The camera follows player 2 only when player 1 is absent; otherwise it stays on
				// player 1.
				if (mSettings["player_1"] == 0)
				{
					mCamera.SetTarget(mPlayer1);
				}
			}

			// The small blimp goes into mLocalPawns instead of AddPawn and is kept for the blimp
			// trigger.
			mSmallBlimp = new BlimpSmallPawn(new Vector2(640, -460), mResources);
			mLocalPawns.Add(mSmallBlimp);

			// Ten fixed NPCs along the track, each passed 0 or 1 as the third argument and this
			// level as the last.
			AddPawn(new Npc0Pawn(new Vector2(3669, 200), mResources, 1, this));

			AddPawn(new Npc0Pawn(new Vector2(6800, 200), mResources, 0, this));

			AddPawn(new Npc0Pawn(new Vector2(9256, 200), mResources, 1, this));

			AddPawn(new Npc0Pawn(new Vector2(12999, 200), mResources, 0, this));

			AddPawn(new Npc0Pawn(new Vector2(13534, 200), mResources, 1, this));

			AddPawn(new Npc0Pawn(new Vector2(17220, 200), mResources, 1, this));

			AddPawn(new Npc0Pawn(new Vector2(22575, 200), mResources, 0, this));

			AddPawn(new Npc0Pawn(new Vector2(25424, 200), mResources, 0, this));

			AddPawn(new Npc0Pawn(new Vector2(29562, 200), mResources, 1, this));

			AddPawn(new Npc0Pawn(new Vector2(35931, 200), mResources, 0, this));

			// Crates passed 1 use scale 1.085 and those passed 0 use 1.00; all start at y 200.
			AddPawn(new CratePawn(new Vector2(20700, 200), 1, 1.085f, 3, mResources));

			AddPawn(new CratePawn(new Vector2(21050, 200), 0, 1.00f, 3, mResources));

			AddPawn(new CratePawn(new Vector2(21500, 200), 1, 1.085f, 3, mResources));

			AddPawn(new CratePawn(new Vector2(25580, 200), 0, 1.00f, 3, mResources));

			AddPawn(new CratePawn(new Vector2(26680, 200), 0, 1.00f, 3, mResources));

			AddPawn(new CratePawn(new Vector2(27980, 200), 0, 1.00f, 3, mResources));

			// Next excludes its upper bound, so the nuke lands at x 11750 to 26899 and is passed 1
			// and the upper-level scale.
			int mNukeLocation = mRandom.Next(11750, 26900);
			NukePawn mNuke0 = new NukePawn(new Vector2(mNukeLocation, 300f), 1, mUpperLevelScale, mResources);
			AddPawn(mNuke0);

			// Base initialisation runs after every pawn here has been added.
			base.Initalize(mSettings, mWorld, mCamera, mControlManagers, mResources);
		}

		public override void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources, Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
		{
			// After 60 updates the counter has grown by 0.1 and the tunnel has moved left by 1000
			// units.
			mCloudsPosition += 1.0f / 600f;
			mTunnelPosition -= 1000f / 60f;

			float mShift = -100f + mLen / 2;
			// The sine argument grows by 10/600 = 1/60 per update, so one full sway takes about 2π
			// * 60 ≈ 377 updates; the box moves before base.Update so collision uses the new
			// position.
			mFrontTrainShift = (float)Math.Sin(mCloudsPosition * 10) * 100f;
			mFrontTrain.SetPosition(new Vector2(mShift + mFrontTrainShift, 510f));

			base.Update(mGameTime, mParticleManager, mResources, mSettings, mCamera, mControlManagers);
		}

		protected override void AddEnemy(string mType, float mHorizontal, ResourceLibrary mResources)
		{
			// One roll picks the layer for NerdPawn and AgentPawn; NpcRunningPawn rolls again for
			// itself.
			bool mLayer = (mRandom.Next(0, 100) < 50);
			float mVertical = 320f;
			if (mLayer)
			{
				// Upper layer: 323 - 55 = 268; otherwise the default 320.
				mVertical = mUpperLevelPosition - 55f;
			}

			if (mType == "NerdPawn")
			{
				NerdPawn mNerd0 = new NerdPawn(new Vector2(mHorizontal, mVertical), mResources);
				AddPawn(mNerd0);
				mNerd0.AddTarget(mMainPlayer);
				mNerd0.AddTarget(mSecondPlayer);
				mNerd0.mPlatformCollision = false;
				mNerd0.mMaxEscapeTimer = 60;
				if (mLayer)
				{
					mNerd0.mPlatformCollision = true;
					mNerd0.LevelLayer = 1;
				}
			}
			else if (mType == "NpcRunningPawn")
			{
				// Always spawned at 268 whatever the first roll gave; only the second roll decides
				// whether it joins layer 1 with platform collision.
				NpcRunningPawn mM = new NpcRunningPawn(new Vector2(mHorizontal, mUpperLevelPosition - 55f), mResources, 0, null);
				if (mRandom.Next(0, 100) < 50)
				{
					mM.mPlatformCollision = true;
					mM.LevelLayer = 1;
				}
				AddPawn(mM);
			}
			else if (mType == "AgentPawn")
			{
				// Agents replace mVertical: 270 on the upper layer, 323 otherwise.
				mVertical = 270f;
				if (!mLayer)
				{
					mVertical = 323f;
				}
				AgentPawn mAgent0 = new AgentPawn(new Vector2(mHorizontal, mVertical), mResources);
				// About half of agents carry a bullet, and only those get an attack distance of
				// 350.
				mAgent0.HasBullet = (mRandom.Next(0, 100) < 50);
				if (mAgent0.HasBullet)
				{
					mAgent0.AttackDistance = 350f;
				}

				mAgent0.AddTarget(mMainPlayer);
				mAgent0.AddTarget(mSecondPlayer);

				// Halves the agent's escape timer from whatever its constructor set.
				mAgent0.mMaxEscapeTimer /= 2;
				if (mLayer)
				{
					mAgent0.mPlatformCollision = true;
					mAgent0.LevelLayer = 1;
				}
				AddPawn(mAgent0);
			}

			// Base AddEnemy runs for every type, after any pawn added here.
			base.AddEnemy(mType, mHorizontal, mResources);
		}

		public override void Trigger(string mName, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
		{

			if (mName == "tunnel")
			{
				// Turns camera x into tunnel x at depth 1.5: for camera x 10500, (10500 + 640) *
				// 1.5 = 16710; Update then moves it left 1000/60 per update.
				mTunnelPosition = mCamera.Position.X * mTunnelDepth + 640 * mTunnelDepth;
			}
			else if (mName == "blimp")
			{
				// A large blimp spawns at the camera x while the kept small blimp plays its
				// animation.
				BlimpPawn mBlimp0 = new BlimpPawn(new Vector2(mCamera.Position.X, 200), mResources);
				AddPawn(mBlimp0);
				mSmallBlimp.DoAnmation();
			}
			else if (mName == "sign")
			{
				// Two signs share one position; mSign1 becomes the back sign at the upper-level
				// scale, and only mSign0 gets the sound registration.
				SignPawn mSign0 = new SignPawn(new Vector2(mCamera.Position.X, 730), mResources);
				SignPawn mSign1 = new SignPawn(new Vector2(mCamera.Position.X, 730), mResources);
				AddPawn(mSign1);
				AddPawn(mSign0);
				mSign1.SetAsBackSign(mUpperLevelScale);
				AudioManager.AddEffectRegistration("train_sign", new SignSoundLogic(mSign0));
			}
			else if (mName == "nerd_drop")
			{
				float mRef = mCamera.Position.X;
				// Four nerds at camera x -410, -260, +260 and +410, y -160; the inner pair is on
				// layer 1, the outer pair has platform collision off, and all go into mLocalPawns
				// instead of AddPawn.
				FighterPawn mNerd0 = new NerdPawn(new Vector2(mRef - 410f, -160), mResources);
				FighterPawn mNerd2 = new NerdPawn(new Vector2(mRef - 260f, -160), mResources);
				FighterPawn mNerd3 = new NerdPawn(new Vector2(mRef + 260f, -160), mResources);
				FighterPawn mNerd4 = new NerdPawn(new Vector2(mRef + 410f, -160), mResources);

				mNerd0.AddTarget(mMainPlayer);
				mNerd0.AddTarget(mSecondPlayer);

				mNerd2.AddTarget(mMainPlayer);
				mNerd2.AddTarget(mSecondPlayer);

				mNerd3.AddTarget(mMainPlayer);
				mNerd3.AddTarget(mSecondPlayer);

				mNerd4.AddTarget(mMainPlayer);
				mNerd4.AddTarget(mSecondPlayer);

				mNerd0.mPlatformCollision = false;
				mNerd4.mPlatformCollision = false;

				mNerd2.LevelLayer = 1;
				mNerd3.LevelLayer = 1;

				mLocalPawns.Add(mNerd0);
				mLocalPawns.Add(mNerd2);
				mLocalPawns.Add(mNerd3);
				mLocalPawns.Add(mNerd4);

			}
			else if (mName == "gipper")
			{
				float mRef = mCamera.Position.X;
				GipperPawn mGipper = new GipperPawn(new Vector2(mRef, -150), mResources);
				AddPawn(mGipper);
				mGipper.AddTarget(mMainPlayer);
				mGipper.AddTarget(mSecondPlayer);

				// MaxSpeed 0 stops camera movement until gipper_dead restores 0.025 and 2.5.
				mCamera.MaxSpeed = 0f;

			}
			else if (mName == "gipper_dead")
			{

				mCamera.ScrollSpeed = 0.025f;
				mCamera.MaxSpeed = 2.5f;
			}
			else if (mName == "robo_ron")
			{
				// The song changes before the pawn spawns at the camera x.
				AudioManager.SetSong(9);
				float mRef = mCamera.Position.X;
				RoboRonPawn mBoss = new RoboRonPawn(new Vector2(mRef, -150), mResources);
				AddPawn(mBoss);
				mBoss.AddTarget(mMainPlayer);
				mBoss.AddTarget(mSecondPlayer);

				// Camera movement stops here too; roboron_dead later sets MaxSpeed to 20000.
				mCamera.MaxSpeed = 0f;
			}
			else if (mName == "boss_dead")
			{
				// Both players become invulnerable; either may be null when only one player
				// exists.
				if (mMainPlayer != null)
				{
					mMainPlayer.Invulnerable = true;
				}

				if (mSecondPlayer != null)
				{
					mSecondPlayer.Invulnerable = true;
				}
			}
			else if (mName == "roboron_dead")
			{
				// Sets show_menus to 4 and lifts MaxSpeed to 20000.
				mSettings["show_menus"] = 4;
				mCamera.MaxSpeed = 20000f;
			}
			else if (mName == "act_2-2")
			{
				DeleteEnemies();
				mSettings["show_menus"] = 3;
			}
			else if (mName == "autoscroll")
			{
				// Starts camera auto-move to the right at 1.25 per step.
				mCamera.SetAutoMove(true, new Vector2(1.25f, 0f));
			}
			else if (mName == "rush")
			{
				float mRef = mCamera.Position.X;
				// Spawns 920 units right of the camera x at height 350, targeting both players.
				RushPawn mRush = new RushPawn(new Vector2(mRef + 920f, 350), mResources);
				mRush.AddTarget(mMainPlayer);
				mRush.AddTarget(mSecondPlayer);
				AddPawn(mRush);
			}
			else if ( mName == "michelle")
			{
				float mRef = mCamera.Position.X;
				ChickenBucketPawn mBucket = new ChickenBucketPawn(new Vector2(mRef + 800), mResources);
				NpcRunningPawn mMichelle = new NpcRunningPawn(new Vector2(mRef + 800, 350), mResources, 1, mBucket);
				// The runner is handed the bucket pawn and faces left; both are added after
				// creation.
				mMichelle.FaceRight = false;
				AddPawn(mMichelle);
				AddPawn(mBucket);
			}
			// Base Trigger runs for every name, including ones not handled here.
			base.Trigger(mName, mSettings, mCamera, mResources);


		}

		public override void DrawPreProcess(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
		{
			// Stage one into target A: sky with blending off, then clouds through the scroll
			// shader, then the level back and pawn layers 0 and 1 through the mask shader.
			mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetA);
			mSpriteBatch.GraphicsDevice.Clear(Color.Black);
			mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

			Texture2D mSkyTexture;
			if (mAct2)
			{
				mSkyTexture = mClouds2;
			}
			else
			{
				mSkyTexture = mClouds;
			}

			// Drawn with alpha 0 while blending is off.
			mCamera.DrawUI(mSpriteBatch, mSkyTexture, new Vector2(), new Color(255,255,255,0), 0f, new Vector2(), new Vector2(1f, 1f), SpriteEffects.None);
			mSpriteBatch.End();

			mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
			// The offset is the negated counter, so clouds scroll left as mCloudsPosition grows;
			// the colour parameter carries alpha 0.70.
			mEffect.Parameters["offset"].SetValue(new Vector2(-mCloudsPosition, 0));
			mEffect.Parameters["color"].SetValue(new Vector4(1f, 1f, 1f, 0.70f));
			mEffect.Begin();
			mEffect.CurrentTechnique.Passes[0].Begin();
			mCamera.DrawUI(mSpriteBatch, mClouds, new Vector2(), Color.White, 0f, new Vector2(), new Vector2(1f, 1f), SpriteEffects.None);
			mEffect.CurrentTechnique.Passes[0].End();
			mEffect.End();

			mSpriteBatch.End();
			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

			mMask.Begin();
			mMask.CurrentTechnique.Passes[0].Begin();
			DrawLevelBack(mSpriteBatch, mCamera, mResources, 45);

			DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 0, true);
			DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 1, true);

			// A block stretched 120 by 20 in BlueViolet at UI position (0, 0.375) ends the masked
			// pass.
			mCamera.DrawUI(mSpriteBatch, mBlock, new Vector2(0f, 0.75f) * 0.5f, Color.BlueViolet, 0f, new Vector2(), new Vector2(120f, 20f), SpriteEffects.None);
			mMask.CurrentTechnique.Passes[0].End();
			mMask.End();
			mSpriteBatch.End();

			/*volumetric light on black*/
			mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mRenderTargetB);
			// Stage two: clear B to transparent and run target A's texture through the volume
			// light shader with ScreenLightPos (0.5, -0.25).
			mSpriteBatch.GraphicsDevice.Clear(Color.TransparentBlack);
			mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

			mVolumeLight.Parameters["ScreenLightPos"].SetValue(new Vector2(0.5f, -0.25f));
			mVolumeLight.Begin();
			mVolumeLight.CurrentTechnique.Passes[0].Begin();
			mSpriteBatch.Draw(mRenderTargetA.GetTexture(), new Vector2(), Color.White);
			mVolumeLight.CurrentTechnique.Passes[0].End();
			mVolumeLight.End();

			mSpriteBatch.End();

			base.DrawPreProcess(mSpriteBatch, mResources, mCamera, mParticleManager);
		}

		void DrawLevelBack(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, float mDrawLen)
		{

			// Pawn layer 3 goes first, before the parallax strips.
			DrawPawnsLayerNoShader(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 3, true);

			// Each strip has mDrawLen tiles spaced by a factor of texture width and shifted by k;
			// a tile left of x -2500 jumps forward one full strip length. For a 512-wide texture
			// and 45 tiles the spacing is 460.8 and the jump 20736.
			for (int i = 0; i < mDrawLen; i++)
			{
				Vector2 mMult = new Vector2(mTrees1.Width * 0.9f, 0f) * i;
				float mX = mMult.X + k;
				while (mX < -2500)
				{
					mX += mTrees1.Width * 0.9f * mDrawLen;
				}
				// Far trees at depth 5 and the nearer row at depth 3, flipped and tinted
				// differently so the rows differ.
				mCamera.DrawSpriteCenter(mSpriteBatch, mTrees1, new Vector2(mX, 280f + mMult.Y), Color.LightGray, 0f, new Vector2(2f, 2f), SpriteEffects.FlipHorizontally, 5.0f + mCameraZAdjust);
			}

			for (int i = 0; i < mDrawLen; i++)
			{
				Vector2 mMult = new Vector2(mTrees1.Width * 0.9f, 0f) * i;
				float mX = mMult.X + k;
				while (mX < -2500)
				{
					mX += mTrees1.Width * 0.9f * mDrawLen;
				}
				mCamera.DrawSpriteCenter(mSpriteBatch, mTrees1, new Vector2(mX, 390f + mMult.Y), Color.DarkGray, 0f, new Vector2(2f, 2f), SpriteEffects.None, 3.0f + mCameraZAdjust);
			}

			// Billboards sit 25 texture widths apart, cycle through the six textures with i % 6
			// and draw 1600 units left of the tile x.
			for (int i = 0; i < mDrawLen; i++)
			{
				int mShift = 25;
				Vector2 mMult = new Vector2(mBillBoards[0].Width * mShift, 0f) * i;
				float mX = mMult.X + k;
				while (mX < -2500)
				{
					mX += mBillBoards[0].Width * mShift * mDrawLen;
				}
				mCamera.DrawSpriteCenter(mSpriteBatch, mBillBoards[i % 6], new Vector2(mX - 1600f, 390f + mMult.Y), Color.White, 0f, new Vector2(3f, 3f), SpriteEffects.None, 2.75f + mCameraZAdjust);
			}

			float mStep = 700f;
			float mShift0 = mTunnelPosition;
			// The right tunnel side starts after the left side (width times scale 2) and the black
			// block, which is mBlock.Width stretched by 700.
			float mShift1 = mShift0 + mBlock.Width * mStep + mTunnelSide.Width * 2;


            mCamera.DrawSprite(mSpriteBatch, mTunnelSide, new Vector2(mShift0, -390), Color.White, 0f, new Vector2(), new Vector2(2f, 2), SpriteEffects.None, mTunnelDepth + mCameraZAdjust);
			mCamera.DrawSprite(mSpriteBatch, mTunnelSide, new Vector2(mShift1, -390), Color.White, 0f, new Vector2(), new Vector2(2f, 2), SpriteEffects.FlipHorizontally, mTunnelDepth + mCameraZAdjust);

			// The black block fills the span between the two sides at a vertical scale of 500.
			mCamera.DrawSprite(mSpriteBatch, mBlock, new Vector2(mShift0 + mTunnelSide.Width * 2, -390), Color.Black, 0f, new Vector2(), new Vector2(mStep, 500f), SpriteEffects.None, mTunnelDepth + mCameraZAdjust);
		}

		public override void DrawBackground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
		{
			// k falls by 10000/600 ≈ 16.67 per update, the same rate Update moves the tunnel, so
			// strips and tunnel scroll together.
			k = -(mCloudsPosition * 10000f);

			float mStep = 700f;
			float mShift0 = mTunnelPosition;
			// Tunnel interior length in world units, used by the foreground tree test below.
			float mShiftLen = mBlock.Width * mStep;

			mResources.GetEffect("scroll_texture");
			float mDrawLen = 45;

			/*actual sky*/
			mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

			Texture2D mSkyTexture;
			if (mAct2)
			{
				mSkyTexture = mClouds2;
			}
			else
			{
				mSkyTexture = mClouds;
			}

			// The sky is drawn grey here, while DrawPreProcess uses it untinted.
			mCamera.DrawUI(mSpriteBatch, mSkyTexture, new Vector2(), new Color(180, 180, 180, 255), 0f, new Vector2(), new Vector2(1f, 1f), SpriteEffects.None);

			mSpriteBatch.End();
			// Back parallax strips and far grass, sorted back to front by depth.
			mCamera.BeginOrdering();
			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);
			DrawLevelBack(mSpriteBatch, mCamera, mResources, mDrawLen);

			for (int i = 0; i < mDrawLen; i++)
			{
				Color mDarkTint = new Color((byte)60, (byte)60, (byte)60, (byte)255);
				Vector2 mMult = new Vector2(mGrass.Width, 0f) * i;
				float mX = mMult.X + k;
				while (mX < -2500)
				{
					mX += mGrass.Width * 0.9f * mDrawLen;
				}
				mCamera.DrawSpriteCenter(mSpriteBatch, mGrass, new Vector2(mX, 970f + mMult.Y), mDarkTint, 0f, new Vector2(3.4f, 3.4f), SpriteEffects.None, 2.50f + mCameraZAdjust);
			}

			// When DrawMovies returns true, trains, near grass, graffiti, foreground trees,
			// darkness and the light overlay are all skipped.
			bool mMovie = DrawMovies(mSpriteBatch, mCamera, mResources);


			mSpriteBatch.End();


			mCamera.EndOrdering();

			// Depth-ordered section: pawn layer 1 and the back train, then layer 0 and the front
			// train, then layer 2, resolved by EndDepthOrdering with mColorEffect.
			mCamera.BeginDepthOrdering();

			/*back*/
			DrawPawnsUI(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 1);
			DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 1, true);
			mParticleManager.Draw(mSpriteBatch, mCamera, 11, mResources);
			mParticleManager.Draw(mSpriteBatch, mCamera, 1, mResources);

			if (!mMovie)
			{
				// Chains for the 43 back cars, spaced 0.8 * width - 360, drawn before the cars.
				for (int i = 0; i < 43; i++)
				{
					int mTrainCarNumber = (i + 2) % 4;
					float mTrainTexLen = mTrainCars[0].Width;
					Vector2 mShift2;
					Vector2 mChainShift = new Vector2(-75, 12f);
					if (mTrainCarNumber < 3)
					{
						mShift2 = new Vector2(mTrainTexLen * 0.8f - 360f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mChain, new Vector2(-540, 410) + mShift2 + mChainShift, Color.White, 0, new Vector2(), new Vector2(0.35f, 0.35f), SpriteEffects.None, 1.08f);
					}
					else
					{
						mShift2 = new Vector2(mTrainTexLen * 0.8f - 360f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mChain, new Vector2(-540, 410) + mShift2 + mChainShift, Color.White, 0, new Vector2(), new Vector2(0.35f, 0.35f), SpriteEffects.None, 1.08f);
					}
				}
				for (int i = 0; i < 43; i++)
				{
					// Back car slots cycle 2, 3, 0, 1 from (i + 2) % 4; the last of the 43 (i =
					// 42) becomes the engine in slot 4.
					int mTrainCarNumber = (i + 2) % 4;
					if (i == 42)
					{
						mTrainCarNumber = 4;
					}
					Texture2D mTrainCar = mTrainCars[mTrainCarNumber];
					Color mShadow = new Color((byte)200, (byte)200, (byte)200, (byte)255);
					float mTrainTexLen = mTrainCars[0].Width;
					Vector2 mShift2;
					if (mTrainCarNumber < 3)
					{
						mShift2 = new Vector2(mTrainTexLen * 0.8f - 360f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mTrainCar, new Vector2(-540, 385) + mShift2, mShadow, 0, new Vector2(), new Vector2(0.6f, 0.6f), SpriteEffects.None, 1.08f + mCameraZAdjust);
					}
					else if (mTrainCarNumber == 3)
					{
						mShift2 = new Vector2(mTrainTexLen * 0.8f - 360f, 0f) * i;
						// Slot 3 cars sit 25 lower and use origin (-100, 0).
						mCamera.DrawSprite(mSpriteBatch, mTrainCar, new Vector2(-540, 410) + mShift2, mShadow, 0, new Vector2(-100f, 0), new Vector2(0.6f, 0.6f), SpriteEffects.None, 1.08f + mCameraZAdjust);
					}
					else
					{
						mShift2 = new Vector2(mTrainTexLen * 0.8f - 360f, 0f) * i;
						// The engine draws at full scale, at y 250 and untinted.
						mCamera.DrawSprite(mSpriteBatch, mTrainCar, new Vector2(-555, 250) + mShift2, Color.White, 0, new Vector2(), new Vector2(1f,1f), SpriteEffects.None, 1.08f + mCameraZAdjust);
					}
				}
			}

			/*middle*/
			DrawPawnsUI(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 0);
			DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 0, true);

			if (!mMovie)
			{
				for (int i = 0; i < mDrawLen; i++)
				{
					Color mDarkTint = new Color((byte)170, (byte)170, (byte)170, (byte)255);
					Vector2 mMult = new Vector2(mGrass.Width, 0f) * i;
					float mX = mMult.X + k;
					while (mX < -2500)
					{
						mX += mGrass.Width * 0.9f * mDrawLen;
					}
					mCamera.DrawSpriteCenter(mSpriteBatch, mGrass, new Vector2(mX, 760f + mMult.Y), mDarkTint, 0f, new Vector2(1f, 1f), SpriteEffects.None, 1.04f + mCameraZAdjust);
				}

				// Front train: 37 chains and cars spaced 0.7 * width - 50, all offset by
				// mFrontTrainShift so they sway with the collision box.
				for (int i = 0; i < 37; i++)
				{
					int mTrainCarNumber = i % 4;
					Vector2 mShift2;
					float mTrainTexLen = mTrainCars[0].Width;
					Vector2 mChainShift = new Vector2(-75, 42f);
					if (mTrainCarNumber < 3)
					{
						mShift2 = new Vector2(mTrainTexLen * 0.7f - 50f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mChain, new Vector2(mFrontTrainShift, 448f) + mShift2 + mChainShift, Color.White, 0f, new Vector2(), new Vector2(0.35f, 0.35f), SpriteEffects.None, 1.0f);
					}
					else
					{
						mShift2 = new Vector2(mTrainTexLen * 0.7f - 50f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mChain, new Vector2(mFrontTrainShift, 448f) + mShift2 + mChainShift, Color.White, 0f, new Vector2(), new Vector2(0.35f, 0.35f), SpriteEffects.None, 1.0f);
					}
				}

				for (int i = 0; i < 37; i++)
				{
					SpriteEffects mEffect = SpriteEffects.None;
					int mTrainCarNumber = i % 4;
					// Car 36 is the engine, drawn 15 further left at y 323.
					if (i == 36)
					{
						mTrainCarNumber = 4;
					}
					Texture2D mTrainCar = mTrainCars[mTrainCarNumber];

					float mTrainTexLen = mTrainCars[0].Width;
					Vector2 mShift2;
					if (mTrainCarNumber < 3)
					{
						mShift2 = new Vector2(mTrainTexLen * 0.7f - 50f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mTrainCar, new Vector2(mFrontTrainShift, 448f) + mShift2, Color.White, 0, new Vector2(), new Vector2(0.7f, 0.7f), mEffect, 1.00f + mCameraZAdjust);
					}
					else if (mTrainCarNumber == 3)
					{
						mShift2 = new Vector2(mTrainTexLen * 0.7f - 50f, 0f) * i;
						mCamera.DrawSprite(mSpriteBatch, mTrainCar, new Vector2(mFrontTrainShift, 448f) + mShift2, Color.White, 0, new Vector2(-100, -38), new Vector2(0.7f, 0.7f), mEffect, 1.00f + mCameraZAdjust);
					}
					else
					{
						mShift2 = new Vector2(mTrainTexLen * 0.7f - 50f, 0f) * i;
						mShift2.X = mShift2.X - 15;
						mCamera.DrawSprite(mSpriteBatch, mTrainCar, new Vector2(mFrontTrainShift, 323f) + mShift2, Color.White, 0, new Vector2(), new Vector2(1f, 1f), mEffect, 1.00f + mCameraZAdjust);
					}
				}

				// Graffiti gets the same sway offset as the front cars.
				DrawGraffitti(new Vector2(mFrontTrainShift, 0.0f), mSpriteBatch, mResources, mCamera);
			}

			DrawPawnsLayer(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 2, true);
			mParticleManager.Draw(mSpriteBatch, mCamera, 10, mResources);
			mParticleManager.Draw(mSpriteBatch, mCamera, 0, mResources);

			mCamera.EndDepthOrdering(mSpriteBatch, mColorEffect);
			mCamera.BeginOrdering();
			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);

			// Reset before the tree loop; it stays false while a movie plays.
			mInTunnel = false;
			if (!mMovie)
			{
				/*trees*/
				for (int i = 0; i < mDrawLen; i++)
				{
					Color mDarkTint = new Color((byte)255, (byte)255, (byte)255, (byte)240);
					Vector2 mMult = new Vector2(mTrees2.Width, 0f) * i;
					float mX = mMult.X + k;
					while (mX < -2500)
					{
						mX += mTrees2.Width * 0.9f * mDrawLen;
					}

					// Camera x cancels out: a tree is hidden when mShift0 + 1280 <= mX <= mShift0
					// + mShiftLen. With mShift0 16000 and a block 4 wide, mShiftLen is 2800, so
					// trees from 17280 to 18800 are hidden.
					bool mInRange = !(mX - mCamera.Position.X < mShift0 - mCamera.Position.X + 1280) && !(mX - mCamera.Position.X > mShift0 - mCamera.Position.X + mShiftLen);
					if (!mInRange)
					{
						mCamera.DrawSpriteCenter(mSpriteBatch, mTrees2, new Vector2(mX, 630f + mMult.Y), mDarkTint, 0f, new Vector2(1f, 1f), SpriteEffects.None, 0.75f + mCameraZAdjust);
					}
					else
					{
						// Hidden trees within 800 units of camera x mark the camera as in the
						// tunnel.
						if( Math.Abs(mX - mCamera.Position.X) < 800f)
						{
							mInTunnel = true;
						}
					}
				}

				/*darkness*/
				float mWidthTunnel = mStep / 50f;
                // 700 / 50 = 14 is the horizontal scale of the darkness overlay across the tunnel.
                mCamera.DrawSprite(mSpriteBatch, mDarkness, new Vector2(mShift0 + mTunnelSide.Width * 2, -390), new Color(2, 2, 2, 170), 0f, new Vector2(), new Vector2(mWidthTunnel, 500f), SpriteEffects.None, mTunnelDepth + mCameraZAdjust);
			}
			mSpriteBatch.End();
			mCamera.EndOrdering();

			if (!mMovie)
			{
				// Target B is drawn additively at scale 2, adding the volumetric light on top of
				// the scene.
				mSpriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None);
				mSpriteBatch.Draw(mRenderTargetB.GetTexture(), new Vector2(), null, Color.White, 0f, new Vector2(), 2f, SpriteEffects.None, 0f);
				mSpriteBatch.End();
			}

			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

			// Front UI for pawn layer 1, then layer 0.
			DrawPawnsUIFront(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 1);
			DrawPawnsUIFront(mSpriteBatch, new Vector2(), new Vector2(1f), 1f + mCameraZAdjust, mCamera, mResources, 0);
			mSpriteBatch.End();
		}

		public override Color LevelColor
		{
			get
			{
				// The second act gets a warm tint; otherwise white.
				Color mReturn;
				if (mAct2)
				{
					mReturn = Color.LightGoldenrodYellow;
				}
				else
				{
					mReturn = Color.White;
				}
				return mReturn;
			}
		}

		void DoGraffiti()
		{
			// Depth 1 matches the front cars' depth; then 59 entries follow in rising x from about
			// 590 to 40166, each with a texture index from 0 to 8.
			mGraffitiDepth = 1f;

			AddGraffiti(1, new Vector2(592.6285f, 580.3981f), 0.04799656f, 0.9400002f, 1f);
			AddGraffiti(0, new Vector2(1618.293f, 577.7989f), -0.1788963f, 0.6999999f, 1f);
			AddGraffiti(5, new Vector2(1968.75f, 607.7977f), 0f, 0.8f, 1f);
			AddGraffiti(3, new Vector2(2733.359f, 595.7982f), 0f, 0.8f, 1f);
			AddGraffiti(0, new Vector2(3160.487f, 590.3984f), 0.4930559f, 0.5999999f, 1f);
			AddGraffiti(8, new Vector2(3738.667f, 580.1988f), -0.01745329f, 0.9f, 1f);
			AddGraffiti(0, new Vector2(4177.871f, 560.3996f), 0.2094396f, 0.4999999f, 1f);
			AddGraffiti(7, new Vector2(4608.809f, 559.1996f), -0.08726646f, 0.4999999f, 1f);
			AddGraffiti(5, new Vector2(5132.593f, 575.999f), 0f, 0.8f, 1f);
			AddGraffiti(1, new Vector2(5679.918f, 547.8001f), -0.2094396f, 0.4999999f, 1f);
			AddGraffiti(7, new Vector2(6007.408f, 569.9992f), 0f, 0.8f, 1f);
			AddGraffiti(1, new Vector2(7096.599f, 560.3996f), 0f, 0.8f, 1f);
			AddGraffiti(0, new Vector2(7517.8f, 604.1978f), 0f, 0.5999999f, 1f);
			AddGraffiti(4, new Vector2(8177.315f, 562.7995f), 0.2792528f, 1f, 1f);
			AddGraffiti(1, new Vector2(8586.419f, 566.3994f), 0.2443462f, 0.4999999f, 1f);
			AddGraffiti(1, new Vector2(8987.328f, 556.7997f), -0.3097961f, 0.4999999f, 1f);
			AddGraffiti(0, new Vector2(9214.348f, 580.1988f), -0.2879795f, 0.6999999f, 1f);
			AddGraffiti(0, new Vector2(9471.214f, 587.3985f), 0f, 0.8f, 1f);
			AddGraffiti(3, new Vector2(10426.88f, 587.9985f), 0, 0.6999999f, 1f);
			AddGraffiti(5, new Vector2(11293.88f, 593.9982f), 0f, 1f, 1f);
			AddGraffiti(0, new Vector2(11784.81f, 611.3975f), 0f, 1f, 1f);
			AddGraffiti(6, new Vector2(12356.33f, 566.9993f), 0.0959931f, 0.8f, 1f);
			AddGraffiti(0, new Vector2(12643.2f, 577.1989f), 0f, 0.4999999f, 1f);
			AddGraffiti(0, new Vector2(12899.89f, 583.1987f), 0f, 0.4999999f, 1f);
			AddGraffiti(1, new Vector2(13528.05f, 576.5989f), 0f, 1.2f, 1f);
			AddGraffiti(6, new Vector2(14012.39f, 577.1989f), 0.0741765f, 0.9f, 1f);
			AddGraffiti(0, new Vector2(14538.51f, 599.398f), -0.3970627f, 0.8f, 1f);
			AddGraffiti(8, new Vector2(15017.43f, 605.9977f), 0f, 1.1f, 1f);
			AddGraffiti(1, new Vector2(15590.38f, 572.3991f), -0.440696f, 0.5999999f, 1f);
			AddGraffiti(4, new Vector2(15869.72f, 607.1977f), 0.1265364f, 1.1f, 1f);
			AddGraffiti(0, new Vector2(16295.09f, 602.9979f), 0f, 0.8f, 1f);
			AddGraffiti(1, new Vector2(17018.9f, 579.5988f), 0f, 1f, 1f);
			AddGraffiti(0, new Vector2(18906.38f, 607.7977f), 0f, 1f, 1f);
			AddGraffiti(1, new Vector2(19315.57f, 572.9991f), 0f, 1f, 1f);
			AddGraffiti(0, new Vector2(20120.41f, 589.7984f), 0f, 0.8f, 1f);
			AddGraffiti(0, new Vector2(20517.73f, 607.1977f), 0f, 1f, 1f);
			AddGraffiti(4, new Vector2(21395.95f, 556.1998f), 0.3054328f, 1f, 1f);
			AddGraffiti(1, new Vector2(22308.31f, 559.7996f), -0.122173f, 0.6999999f, 1f);
			AddGraffiti(1, new Vector2(22740.42f, 586.7985f), 0.135263f, 1f, 1f);
			AddGraffiti(3, new Vector2(23295.95f, 575.399f), 0f, 0.6999999f, 1f);
			AddGraffiti(7, new Vector2(23854.54f, 582.5987f), 0f, 0.9f, 1f);
			AddGraffiti(6, new Vector2(24462.21f, 601.1979f), 0f, 1f, 1f);
			AddGraffiti(0, new Vector2(24981.57f, 601.1979f), 0f, 1f, 1f);
			AddGraffiti(1, new Vector2(25626.46f, 559.1996f), 0f, 0.6999999f, 1f);
			AddGraffiti(0, new Vector2(26062.09f, 559.7996f), 0f, 0.4999999f, 1f);
			AddGraffiti(4, new Vector2(26839.99f, 586.1985f), 0.2268929f, 0.8f, 1f);
			AddGraffiti(7, new Vector2(27211.33f, 579.5988f), 0f, 0.6999999f, 1f);
			AddGraffiti(8, new Vector2(27944.56f, 608.3976f), -0.0741765f, 1.3f, 1f);
			AddGraffiti(1, new Vector2(28351.12f, 561.5995f), 0.2748895f, 0.4999999f, 1f);
			AddGraffiti(0, new Vector2(30034.82f, 610.7975f), 0f, 1f, 1f);
			AddGraffiti(1, new Vector2(31234.27f, 571.1992f), 0f, 1.2f, 1f);
			AddGraffiti(5, new Vector2(32384.23f, 593.9982f), 0f, 1f, 1f);
			AddGraffiti(4, new Vector2(33473.32f, 574.799f), 0.2967061f, 1.6f, 1f);
			AddGraffiti(0, new Vector2(34415.82f, 591.5983f), 0f, 0.6999999f, 1f);
			AddGraffiti(6, new Vector2(36722.24f, 584.3986f), 0.07853982f, 1f, 1f);
			AddGraffiti(0, new Vector2(37834.15f, 602.3979f), 0f, 1f, 1f);
			AddGraffiti(0, new Vector2(38682.34f, 581.9987f), 0f, 0.5999999f, 1f);
			AddGraffiti(0, new Vector2(39221.41f, 590.9984f), 0f, 0.6999999f, 1f);
			AddGraffiti(1, new Vector2(40166.11f, 566.9993f), 2.793968E-09f, 1.1f, 1f);
		}

		#endregion
	}
}
