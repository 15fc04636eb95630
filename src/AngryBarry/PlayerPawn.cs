/*
 * Runs the per-frame behaviour of a player-controlled fighter: input, movement, grabbing, taking
 * hits, scoring, dying and drawing. UpdateLogic runs in a fixed order each frame: the invulnerable
 * pose, the death sequence, clamping to the level and camera, combo scoring, the base update and
 * animation, and then a dispatch on the State string to one of four movement modes. GetHit filters
 * incoming hit types and turns some into others. It then handles grabbing and bashing, and answers
 * the attacker with "connected" or "deflected". Points go into SubScore first and move into Score
 * once SubScore has stayed unchanged for more than 140 frames. Subclasses add animation-driven
 * behaviour through AnimationUpdate.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using Engine = TelneRia.Engine;


namespace AngryBarry {
	/// <summary>
	/// Abstract: subclasses override AnimationUpdate, which UpdateLogic calls at the end of every
	/// active frame.
	/// </summary>
	abstract class PlayerPawn : ControllablePawn {
		/// <summary>
		/// While set, UpdateLogic plays the pose once the timer runs out, and GetHit returns false
		/// for every hit.
		/// </summary>
		public bool Invulnerable{
			set
			{
				mInvulnerable = value;
			}
		}
		public int Lives{
			get
			{
				return mLives;
			}
			set
			{
				mLives = value;
			}
		}
		/// <summary>
		/// UpdateLogic adds one on every call, including frames where it returns early.
		/// </summary>
		public int Age{
			set{
				mAge = value;
			}
			get{
				return mAge;
			}
		}
		public bool SlippyMode{
			set{
				mSlippyMode = value;
			}
			get{
				return mSlippyMode;
			}
		}
		public int Profile{
			get{
				return mProfileID;
			}
			set{
				mProfileID = value;
			}
		}
		public override bool Grabable {
			get{
				return false;
			}
		}
		/// <summary>
		/// Includes SubScore points that UpdateLogic has not yet moved into Score.
		/// </summary>
		public int TotalScore{
			get{
				return mScore + mSubScore;
			}
		}
		public int Score{
			get{
				return mScore;
			}
		}
		public void SetScore(int mScore)
		{
			this.mScore = mScore;
		}
		/// <summary>
		/// Setting this resets mSubScoreChangeTimer, so each award delays the move into Score by
		/// another 141 frames. GetHit's "score" case writes mSubScore directly and does not delay
		/// it.
		/// </summary>
		public int SubScore{
			get{
				return mSubScore;
			}
			set{
				mSubScore = value;
				mSubScoreChangeTimer = 0;
			}
		}
		public string PowerUp
		{
			get
			{
				return mPowerUp;
			}
		}
		public float Timer{
			get{
				return mTimer;
			}
		}
		public bool ForceZoomOut
		{
			get
			{
				return mForceZoomOut;
			}
		}
		/// <summary>
		/// Full standing collision size. Every frame UpdateLogic restores it, and ducking or some
		/// attack animations halve the height again.
		/// </summary>
		protected Vector2 mBodySize = new Vector2(48,128);
		protected float mBodyScale = 1.5f;
		float mWalkSpeed = 8.75f;
		/// <summary>
		/// ID 1 also lowers the fighter layer by one. Calling this twice with 1 lowers it twice.
		/// </summary>
		public void SetPlayer(int mID)
		{
			if(mID == 1)
				mFighterLayer--;
			mPlayerID = mID;
		}
		public int PlayerID{
			get{
				return mPlayerID;
			}
		}
		/// <summary>
		/// Stays -1 until SetPlayer is called. Draw, DrawUI and the death code treat ID 1 as the
		/// second player and any other value as the first.
		/// </summary>
		private int mPlayerID = -1;
		private int mProfileID = -1;
		protected string mPowerUp = "";
		
		float mRunForce = 800;
		public void RefillHealth(){
			Health = MaxHealth;
		}
		protected int mSoundItemID = 1;
		/// <summary>
		/// Counts up every frame in which animation 18 is not playing.
		/// </summary>
		protected int mBackFlipTimer = 165;

		private int mLives = -1;
		/// <summary>
		/// A hold ends once Bashes reaches the grabbed pawn's MaxBashes times this value. For
		/// example, MaxBashes 3 gives 9 bashes.
		/// </summary>
		private int mMaxBashMultiplier = 3;
		private int mAge;
		bool mTestMode = false;
		
		// Power up 
		int mPowerAnimID;
		int mPowerUpCounter;
		
		/// <summary>
		/// Spawn point. The "dead" state returns the body here once StateChangeTimer passes 30.
		/// </summary>
		Vector2 mResetPosition;
		int mScore;
		bool mSlippyMode;
		/// <summary>
		/// Frames since SubScore was last set through its property. It is compared against 140 in
		/// UpdateLogic.
		/// </summary>
		int mSubScoreChangeTimer = 0;
		int mSubScore;
		int mLastSubScore = 0;
		protected int mLastMovementMode;
		protected int mMovementMode;
		protected bool mDucking;
		
		// Die
		protected int mSoundDieID = 0;
		
		
		// shield
		int mChargeAnimation;
		int mSoundShieldID;
		float mTimer;
		bool mTimerActive;
		
		
		// Control
		protected FighterPawn mGrabbedPawn = null;
		/// <summary>
		/// Goes up by one on every grab, so each newly grabbed pawn gets a higher sublayer than the
		/// one before.
		/// </summary>
		int mGrabbedPawnSubLayer;
		
		// Die
		int mDeathTimer = 0;
		
		protected float mCounter = 0;
		
		// Striking
		protected float mPunchHoldTimer = 0;
		protected int mSoundIDSuperPunch;
		protected bool mDropKick;
		
		bool mTwoPlayer = false;
		bool mInvulnerable = false;
		bool mPoseDone = false;

		int mPoseTimer = 0;
		
		bool mForceZoomOut = false;
		
		bool mDead = false;
		
		
		/// <summary>
		/// Starts in "walk" with pawn collision off. It adds a 20-unit "punch" box trigger placed
		/// 100 units to the side of the spawn point.
		/// </summary>
		public PlayerPawn (Vector2 mPosition, Engine.ResourceLibrary mResources) : base (mPosition, mResources) {
			mConnectLimiter = 3;
			mIsPlayer = true;
			mGrabable = false;
			State = "walk"; 
			mTimer	 = 0;
			mResetPosition = mPosition;
			MaxBashes = 3;
			mPawnCollisionDetection = false;
			Engine.LevelGeometry.Trigger mTrigger = new Engine.LevelGeometry.BoxTrigger(mPosition + new Vector2(100,0), new Vector2(20), "punch");
			mTrigger.SubPosition = new Vector2(100,0);
			mTriggers.Add(mTrigger);
			
			mSoundIDSuperPunch = mResources.GetSoundEffectID("super_punch");
			mChargeAnimation = 15;
			// POWER UPS ETC
			mPowerAnimID = mResources.GetAnimationID("power");
			mPlatformCollision = false;
		}
	
		
		public override void GetResources (Engine.ResourceLibrary mResources) {
			base.GetResources(mResources);
		}
		
		
		public void SetFaceLeft () {
			mFaceRight = false;
		}
		
		public void SetFaceRight () {
			mFaceRight = true;
		}
		
		/// <summary>
		/// Runs once per frame while Health is below zero, using mDeathTimer as a frame counter.
		/// Until frame 300 it spawns one random explosion on screen each frame, plus a burst around
		/// the body every mDelay frames. It stops drawing after frame 300 and asks for deletion
		/// after frame 500.
		/// </summary>
		void Die (Engine.Camera mCamera, Engine.ParticleManager mParticleManager) {
			mKeneticFriction = 1.0f;
			mStaticFriction 	= 1.0f;
			if(mDeathTimer < 300)
			{
				ExplosionSounds(mDeathTimer);
				int mAnim;
				if(mRandom.Next(0,100) < 50)
					mAnim = mExplosionAnim;
				else mAnim = mExplosionHumanAnim;
				// X falls within 640 units either side of the camera centre. Y is an absolute 0 to
				// 719 and does not follow the camera.
				float mX = mRandom.Next(0, 1280) - 640;
				float mY = mRandom.Next(0, 720);
				Vector2 mPos = new Vector2 (mX + mCamera.Position.X, mY);
				// The scale is between 1.00 and 1.69.
				float mScaleEffect = (mRandom.Next(100,170) / 100.0f);
				mParticleManager.AddParticle(mPos, mScaleEffect, 1000,  new Vector2(), new Vector2(), true, mAnim,
												true, SpriteEffects.None, 0, 1.0f, Color.White, 0);
				// The bursts come faster over time. At frame 0 the delay is floor(200/15) = 13, at
				// frame 140 it is 4, and from frame 186 on it drops to 0 or below and is clamped
				// to 1, so there is a burst every frame.
				int mDelay = (int)(Math.Floor((double)(200.0f - mDeathTimer) / 15.0f));
				if(mDelay < 1)
					mDelay = 1;
				if(mDeathTimer % mDelay == 0)
				{
					
					float mX2 = mRandom.Next(0, 200) - 100;
					float mY2 = mRandom.Next(0, 200) - 100;
					Vector2 mOffset = new Vector2 (mX2, mY2);
					mOffset.Normalize();
					// The burst lands up to 139 units from the body in a random direction, then is
					// lifted 40 units.
					mOffset *= (float)mRandom.Next(0, 140);
					mOffset -= new Vector2(0,40);
					mParticleManager.AddParticleNoExplosionHits(mBodyGeometry.Position + mOffset, 1.5f,  1000,  new Vector2(), new Vector2(), true, mAnim,
													true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
				}
			}
			// True when the timer modulo 70 equals 69, so shockwaves fire at frames 69, 139, 209
			// and 279.
			if(mDeathTimer < 300 && (mDeathTimer % 70) > 68)
			{
				GameLogic.SetShockwave(mBodyGeometry.Position);
			}
			if(mDeathTimer > 300)
				mDraw = false;
			if(mDeathTimer > 500)
				DeleteMe = true;
			mDeathTimer++;
			
		}
		/// <summary>
		/// The order matters: pose and death handling come first, then position clamps, scoring,
		/// the base update and animation. Only a living, visible pawn reaches the movement modes
		/// and AnimationUpdate.
		/// </summary>
		public override void UpdateLogic (GameTime mGameTime, Engine.Level mLevel, Dictionary<string,int> mSettings, Engine.Camera mCamera, Engine.ParticleManager mParticleManager, Engine.ResourceLibrary mResources, List<Engine.Pawn> mLocalPawns) {
			
			mAge++;
			// Backflip combo handler
			if(mCurrentAnimationID != 18)
				mBackFlipTimer++;
			
			
			// Reads the "two_player" key from the Dictionary indexer, so that key must be present
			// in mSettings.
			if(mSettings["two_player"] == 1)
				mTwoPlayer = true;
			
			if(Health > mMaxHealth)
				Health = mMaxHealth;
			
			// After 240 frames, or 272 for player ID 1, and only while on the floor, the pawn
			// holds the pose animation. It plays the voice line once and returns before any other
			// logic, death included.
			if(mInvulnerable)
			{
				int mMax = 240;
				if(mPlayerID == 1)
					mMax += 32;
				mPoseTimer++;
				if(mPoseTimer > mMax && mOnFloor)
				{
					mStaticFriction = 1.0f;
					mKeneticFriction = 1.0f;
					if(!mPoseDone)
					{
						Engine.AudioManager.PlaySound("voice_iambarry", 1f, 0f);
					}
					mPoseDone = true;
					SetAnimation(1);
					mBodyGeometry.SubPosition = new Vector2(0,0);
					mBodyGeometry.Size = mBodySize;
					mDucking = false;
					SetAnimation(21);
					return;
				}
			}
			// A Health of exactly 0 still counts as alive. The first dying frame starts the fade
			// and flash and clears this player's own settings flag: ID 1 maps to "player_2" and
			// any other ID to "player_1", matching the tags in DrawUI.
			if(Health < 0)
			{
				if(!mDead)
				{
					SetFade(1.0f,0.0f,0.004f);
					mHitchTimer = 1000;
					if(mPlayerID == 1)
						mSettings["player_2"] = 0;
					else
						mSettings["player_1"] = 0;						
					GameLogic.Flash();
					mTriggers[0].Enabled = true;
				}
				Die (mCamera, mParticleManager);
				State = "null";
				mStateAfterStruck = "null";
				mDead = true;
			}
			// During death frames 1 to 229, trigger 0 becomes a 1000-unit "powerpunch" box centred
			// on the body, so it hits everything nearby while the screen shakes.
			if(mDeathTimer > 0 && mDeathTimer < 230)
			{
				// Special position for death, setting required parameters
				mCollisionDetection = true;
				mFrozen = false;
				mTriggers[0].SubPosition = new Vector2();
				mTriggers[0].Position = mBodyGeometry.Position;
				mTriggers[0].Enabled = true;
				mTriggers[0].Tag = "powerpunch";
				((Engine.LevelGeometry.BoxTrigger)mTriggers[0]).Size = new Vector2(1000);
				
				mGetHitTestLayer = false;
				
				mFlashTimer = -1000;
				mShakeTime = 1000;
				mForceShake = true;
				
			}			
			// Once Die hides the pawn after frame 300, nothing below runs.
			if(Deleted || !mDraw)
				return;
			// Make sure we stay where we should be
			if(Health >= 0)
			{
				// Keeps the body at least 120 units from the level edges and within 510 units of
				// the camera centre. For example, with the camera at 2000 a body at 2600 is pulled
				// back to 2510.
				if(mBodyGeometry.Position.X < 120)
					mBodyGeometry.Position = new Vector2 (120, mBodyGeometry.Position.Y);
				else if(mBodyGeometry.Position.X > mLevel.mBoundary.X - 120)
					mBodyGeometry.Position = new Vector2 (mLevel.mBoundary.X - 120, mBodyGeometry.Position.Y);
				if(mBodyGeometry.Position.X > mCamera.Position.X + 510)
					mBodyGeometry.Position = new Vector2 (mCamera.Position.X + 510, mBodyGeometry.Position.Y);
				else if(mBodyGeometry.Position.X < mCamera.Position.X - 510)
					mBodyGeometry.Position = new Vector2 (mCamera.Position.X - 510, mBodyGeometry.Position.Y);
			}
			
			// Buttons
			mButtonsState = mControlManager.GetState();
			mLastButtonsState = mControlManager.GetLastState();
			
			// Kills from these hit types cheer at 3 or more and play a combo at exactly 2. The
			// bonus below pays 500, 1000 or 1500 for 2, 3 or 4 kills during the listed animations,
			// and 5 or more pays nothing.
			if(KilledCount > 0)
			{
				if(LastHitType == "item" || LastHitType == "combo1" || LastHitType == "combo2" || LastHitType == "powerpunch")
				{
					if(KilledCount > 2)
					{
						GameLogic.Cheer();
					}
					else if(KilledCount > 1)
					{
						GameLogic.Combo();
					}					
				}
				if(KilledCount > 1)
				{
                                        if(LastHitType == "combo1" || LastHitType == "combo2" || LastHitType == "item")
                                        {
                                                if(mCurrentAnimationID == 3 || mCurrentAnimationID == 4 || mCurrentAnimationID == 14 || mCurrentAnimationID == 15)
                                                {
                                                        if(KilledCount == 2)
                                                                SubScore+= 500;
                                                        if(KilledCount == 3)
                                                                SubScore+= 1000;

                                                        if(KilledCount == 4)
                                                                SubScore+= 1500;
                                                }
                                        }
				}

			}
			// Moves the pending points into Score once more than 140 frames have passed since
			// SubScore was last set.
			if(mSubScoreChangeTimer > 140)
			{
				mScore += mSubScore;
				mSubScore = 0;
				mSubScoreChangeTimer = 0;
			}
			mSubScoreChangeTimer++;
			
			// Control logic
			base.UpdateLogic (mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns); // Things are handled by the animationlist
			UpdateAnimation (mGameTime, mLevel, mParticleManager, mResources, mLocalPawns); // This is for physics, etc, too

			
			// && binds tighter than ||, so this returns during death frames 1 to 229 or whenever
			// Health is negative. The base update and animation above still run in those frames.
			if(mDeathTimer > 0 && mDeathTimer < 230 || Health < 0)
				return;
			// Holding
			if(mGrabbedPawn != null)
				mHolding = true;
			else
				mHolding = false;
				
			mDampMultiplier = new Vector2(1,1);
			bool mControlling = false;
			
			if(mOnFloor)
				mDropKick = false;
			
			if(mCollisionTest)
				mCollisionTest = true;
			// This is the perpendicular of the average collision normal, or of the ground
			// direction when there is no collision test. It is used below only to test for NaN
			// before a movement mode is chosen.
			Vector2 mRestingDirection = -new Vector2 (-mAverageCollisionNormal.Y, mAverageCollisionNormal.X);
			if(!mCollisionTest)
				mRestingDirection = -new Vector2 (-mGroundDirection.Y, mGroundDirection.X);
			
			// A fresh X press prints the body position, with each number followed by "f".
			if(mButtonsState[(int)ControlManager.Buttons.X] && !mLastButtonsState[(int)ControlManager.Buttons.X])
			{
				Console.WriteLine(string.Concat(new object[] {
					mBodyGeometry.Position.X,
					"f, ",
					mBodyGeometry.Position.Y,
					"f"
				}));	
			}
			
			// ~Holding
			if(State != "dead") {
				
				// Landed early or maybe never went into knockdown (back flip resolution)
				if((mOnFloor || mTriggerType == "") && (State != "attack" && State != "holding" && State != "struck" && State != "dropkick"))
					State = "walk";
			} else {
				// Set by Reset. This branch waits more than 30 frames, then restores collision,
				// unfreezes the body, resets the fade and moves back to mResetPosition.
				if(StateChangeTimer > 30){
					State = "walk";
					mPawnCollisionDetection = true;
					mCollisionResponse = true;
					mFixed = false;
					SetFade(1.0f);
					mBodyGeometry.SetPosition(mResetPosition);
				}
			}
			
			// Movement modes
			mLastMovementMode = mMovementMode;
			mMovementMode = -1;
			// Important that this is done first
			// Going like this removes the need for timers etc
			if(State == "charging")
				State = "charging";
			
			// Char up punch
			if(mPunchHoldTimer > 20.0f)
                        {
				State = "charging";
			}
			if(State == "charging")
			{
				if(!mLastButtonsState[(int)ControlManager.Buttons.Y])
				{
					State = "walk";
					mPunchHoldTimer = 0;
				}
				
				
				float mLocalX	= (mRandom.Next(0, 1000) / 1000.0f);
				float mLocalY 	= (mRandom.Next(0, 1000) / 1000.0f);
				

				// Particles spawn between -45 and 45 in X and between -60 and 20 in Y, and drift
				// outward with an extra upward bias.
				Vector2 mOffset = new Vector2 (mLocalX * 90 - 45, mLocalY*80 - 60);
				Vector2 mDirection = mOffset + new Vector2 (0,-20);
				mDirection.Normalize();
				mParticleManager.AddParticle(mBodyGeometry.Position + mOffset, 0.15f, 100,
				                                                mDirection * 5.0f, new Vector2(), false, mChargeAnimation,
				                                                 true, SpriteEffects.None, 0, 1.05f, Color.White, LevelLayer);
			}
			
			if(State == "holding" && mGrabbedPawn == null)
				State = "walk";
			
			// Mode -1 is used when the direction is NaN or the state matches none of these, and
			// then no movement branch runs this frame.
			if(!float.IsNaN(mRestingDirection.X))
			{
				// Set a new movemode
				if (State == "walk")
					mMovementMode = 0;
				else  if (State == "attack" || State == "struck" || State == "charging")
					mMovementMode = 1;
				else  if(State == "holding")
					mMovementMode = 2;
				else  if(State == "dropkick")
					mMovementMode = 3;
			}
			else
				mMovementMode = -1;
			
			mForceZoomOut = false;
			if(mButtonsState[(int)ControlManager.Buttons.RightTrigger])
			{
				mForceZoomOut = true;
			}
			
		
			// Ducking and the halved body are cleared every frame. Only the branches below put
			// them back.
			mDucking = false;
			mBodyGeometry.SubPosition = new Vector2(0,0);
			mBodyGeometry.Size = mBodySize;			
			
			
			// Switch move modes
			if(mMovementMode == 0) // Walk mode
			{	
				mStrikeable = true;
				
				// Ducking
				if (mButtonsState[(int)ControlManager.Buttons.Down] && mCollisionTest && mOnFloor)
				{
					// Halves the height to 64 and moves the box down by 64 * 1.5 / 2 = 48, so its
					// bottom stays on the ground.
					Vector2 mSize = mBodySize;
					mSize.Y /= 2;
					mBodyGeometry.Size = mSize;
					mBodyGeometry.SubPosition = new Vector2(0, ((mSize.Y * mBodyScale) / 2));
					mControlling = true;
					mDucking = true;
				}
				
			
				// Kick
				if (mButtonsState[(int)ControlManager.Buttons.A]) {
					// Jump high
					mBodyGeometry.SubPosition = new Vector2(0,0);
					mBodyGeometry.Size = mBodySize;
					mDucking = false;
					if(mCollisionTest && mOnFloor )
					{	
						mBodyGeometry.KillVelocityY();
						// ~Change levels
						if (mButtonsState[(int)ControlManager.Buttons.Up]  && mLevelLayer == 0) {
							ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
						}
						else if(mButtonsState[(int)ControlManager.Buttons.Down] && mLevelLayer == 1) {
							ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
						}
						else
						{
							Force = -mGroundDirection * 34500 * 1.35f * 1.22f;
						}
					}
				} else if(mButtonsState[(int)ControlManager.Buttons.Y] && State == "walk") {
					// Charged punch
					mPunchHoldTimer++;
				}
				// Drop Kick
				else if(mButtonsState[(int)ControlManager.Buttons.X] && !mLastButtonsState[(int)ControlManager.Buttons.X] && !mOnFloor && !mDucking)
				{
					mDropKick = true;
					State = "dropkick";
					mMovementMode = 3;
				}
				else {
					// Letting go of Y, or pressing none of these buttons, clears the hold timer,
					// so a charge needs 21 unbroken frames.
					mPunchHoldTimer = 0;
					
				}
				if(!mDucking)
					mControlling = WalkingControls(mRestingDirection, mGameTime);
				else
					mControlling = DuckingControls(mRestingDirection, mGameTime);
				// Friction
				WalkingFriction(mControlling, mGroundAngle);
			}
			else if(mMovementMode == 1) // attack mode
			{
				// Manual ducking check
				if(mCurrentAnimationID == 10 || mCurrentAnimationID == 9)
				{
					Vector2 mSize = mBodySize;
					mSize.Y /= 2;
					mBodyGeometry.Size = mSize;
					mBodyGeometry.SubPosition = new Vector2(0, ((mSize.Y * mBodyScale) / 2));	
				}
				mStaticFriction = 1.0f;
				mKeneticFriction = 1.0f;
				
				if(State == "struck") {
					SetAnimation(12);
				}
			}
			else if(mMovementMode == 2) // Holding mode
			{
				mStrikeable = true;
				mControlling = WalkingControls(mRestingDirection, mGameTime);
				WalkingFriction(mControlling, mGroundAngle);
				// Do a strike
				if(mGrabbedPawn != null && Bashes >= mGrabbedPawn.MaxBashes * mMaxBashMultiplier)
				{
					State = "walk";
					mGrabbedPawn.GetHit(this, "vanish", 0, new Vector2(), 0, mResources, mParticleManager);
					Drop(false, mResources, mParticleManager); // Careful to do this here, bash count will be off otherwise!
				}
				// A fresh B press throws the held pawn.
				if(mButtonsState[(int)ControlManager.Buttons.B] && !mLastButtonsState[(int)ControlManager.Buttons.B] && mGrabbedPawn != null) {
					State = "walk";
					Drop(true, mResources, mParticleManager);
				}					
			}
			else if(mMovementMode == 3) // Drop Kick
			{
				// The body stays fixed in the air while mHitchTimer is positive, and landing
				// returns the state to walk.
				if(!mOnFloor)
				{
					mDropKick = true;
					if(mHitchTimer > 0)
						mFixed = true;
					else
						mFixed = false;
				}
				else
					State = "walk";
			}
			AnimationUpdate(mResources, mLocalPawns, mParticleManager, mLevel);
			// Increment time for charged punches
			mCounter++;
		}

		/// <summary>
		/// Always clears mHolding. When a pawn is held, it gets back its collision, this pawn's
		/// layer and platform setting, and is then told it was "thrown" or "dropped". The throw
		/// force is (±40000, -20000) in the facing direction.
		/// </summary>
		void Drop(bool mThrow, Engine.ResourceLibrary mResources, Engine.ParticleManager mParticleManager) {
			// Opponent mustn't ever hold without us
			mHolding = false;
			if(mGrabbedPawn != null)
			{
				mStateAfterStruck = "walk";
				mGrabbedPawn.mCollisionDetection = true;
				mGrabbedPawn.Held = false;
				mGrabbedPawn.LevelLayer = mLevelLayer;
				mGrabbedPawn.mPlatformCollision = mPlatformCollision;
				if (mThrow)
				{
					Vector2 mForce;
					if(mFaceRight)
						mForce = new Vector2(10000, -5000) * 4;
					else
						mForce = new Vector2(-10000, -5000) * 4;
					mGrabbedPawn.GetHit(this, "thrown", 0,  mForce, 0, mResources, mParticleManager);
				}
				else
					mGrabbedPawn.GetHit(this, "dropped", 0, new Vector2(), 0, mResources, mParticleManager);
				mGrabbedPawn = null;
			}
		}
		
		/// <summary>
		/// Empty hook called at the end of each active UpdateLogic frame.
		/// </summary>
		protected virtual void AnimationUpdate(Engine.ResourceLibrary mResources, List<Engine.Pawn> mLocalPawns, Engine.ParticleManager mParticleManager, Engine.Level mLevel)
		{
		}
		/// <summary>
		/// Holding both directions moves both ways, and the pawn ends up facing right because Right
		/// is checked second. Returns whether either direction was held.
		/// </summary>
		bool WalkingControls(Vector2 mRestingDirection, GameTime mGameTime) {
			bool mControlling = false;
			// Pedal
			if(mButtonsState[(int)ControlManager.Buttons.Left]) {
				MoveLeft (mWalkSpeed, mGameTime);
				mControlling = true;
				mFaceRight = false;
			}
			if(mButtonsState[(int)ControlManager.Buttons.Right]) {
				MoveRight (mWalkSpeed, mGameTime);
				mControlling = true;
				mFaceRight = true;
			}
			
			return mControlling;
		}
		
		/// <summary>
		/// Only turns the pawn. It returns false, so WalkingFriction treats a ducking pawn as
		/// resting.
		/// </summary>
		bool DuckingControls(Vector2 mRestingDirection, GameTime mGameTime) {
			if(mButtonsState[(int)ControlManager.Buttons.Left])
				mFaceRight = false;
			if(mButtonsState[(int)ControlManager.Buttons.Right])
				mFaceRight = true;
			return false;
		}
						
		/// <summary>
		/// Controlled movement on the floor has no friction. At rest against a pawn, static
		/// friction is 0.4. Otherwise friction is 1.0, drops to 0.04/0.08 below a ground angle of
		/// 0.9, and to zero below 0.75. For example, an angle of 0.8 gives 0.04/0.08.
		/// </summary>
		void WalkingFriction (bool mControlling, float mGroundAngle) {
			if(mOnFloor && mControlling == true) { // On ground and controlling ourselves
				mStaticFriction = 0;
				mKeneticFriction = 0;
			}
			else if(mOnFloor && mControlling == false) //Resting
			{
				if(mPawnCollisionTest)
				{
					mStaticFriction = 0.4f;
					mKeneticFriction = 0;
				}
				else
				{
					mStaticFriction = 1.0f;
					mKeneticFriction = 1.0f;
					if(mGroundAngle < 0.9)
					{
						mStaticFriction = 0.04f;
						mKeneticFriction = 0.08f;
					}
					if(mGroundAngle < 0.75)
					{
						mStaticFriction = 0.0f;
						mKeneticFriction = 0.0f;
					}	
				}
			}
			else { // falling through air
				mStaticFriction = 0;
				mKeneticFriction = 0;
			}
			
			// Remove friction if moving in both directions
			if(mLastButtonsState[(int)ControlManager.Buttons.Left] && mButtonsState[(int)ControlManager.Buttons.Right])
			{
				mStaticFriction = 1;
				mKeneticFriction = 1;
			}
			else
			if(mLastButtonsState[(int)ControlManager.Buttons.Right] && mButtonsState[(int)ControlManager.Buttons.Left])
			{
				mStaticFriction = 1;
				mKeneticFriction = 1;
			}
		}
		
		/// <summary>
		/// Moves the body directly, without going through forces.
		/// </summary>
		public void Bump(Vector2 v)
		{
			mBodyGeometry.Position += v;
			
		}
		
		
		/// <summary>
		/// Checks run in order. Invulnerability rejects everything, "score" adds one point, player
		/// attack types and "deflected" are ignored, and sword and sign hits become "mace". A sword
		/// also sends "player" back to its owner. If the base class rejects the hit, processing
		/// stops there.
		/// </summary>
		public override bool GetHit (Engine.Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, Engine.ResourceLibrary mResources, Engine.ParticleManager mParticleManager) {
			if(mInvulnerable)
				return false;
			if(mColliderType == "score")
			{
				mSubScore += 1;
				return true;
			}
			if(mColliderType == "deflected")
				return false;
			if(mColliderType == "punch" ||
                                mColliderType == "combo1" ||
                                mColliderType == "sweep" ||
                                mColliderType == "combo2" ||
                                mColliderType == "powerpunch" ||
				mColliderType == "nuke")
				return false;
			
			if(mColliderType == "sword")
			{
				mColliderType = "mace";
				mColliderPawn.GetHit(this, "player", 0, new Vector2(), 0, mResources, mParticleManager);
			}
				
			if(mColliderType	== "sign")
			{
				mColliderType = "mace";
			}
			if(mColliderType == "fireball")
				mColliderType = "fireball";
			bool mSuccessful = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
			if(!mSuccessful)
				return false;
			
			// A grab only happens when nothing is held and the attacker is grabable and not
			// fading.
			if(mColliderType == "grab" && (!mHolding) && State != "holding" && mGrabbedPawn == null && ((FighterPawn)mColliderPawn).Grabable && !mColliderPawn.Fading)
			{
				mGrabbedPawn = (FighterPawn)mColliderPawn;
				SetAnimation(6);
				State = "holding";
				Bashes = 0;
				mHolding = true;
				// The compound assignment raises the counter first, so the first grab gets
				// sublayer 1 and the next gets 2.
				mGrabbedPawn.SubLayer = mGrabbedPawnSubLayer += 1;
				mGrabbedPawn.SetHeld(this);
			}
			// Bashing enemies
			if(mColliderType == "connected" && mGrabbedPawn != null)
			{
				Bashes++;
				mGrabbedPawn.GetHit(this, "bash", 0, new Vector2(), 0, mResources, mParticleManager);
			}
			
			// While any listed animation is playing, hits are deflected and do no damage. Electric
			// and fireball hits get through regardless.
			bool mCantHit = CantHit(mCurrentAnimationID);
			if(mColliderType == "electric" || mColliderType == "fireball")
				mCantHit = false;
			// Hard condition to check for
			if(mColliderType == "connected")
			{
				mStrikeConnected = true;
				if(mGrabbedPawn != null)
				{
					mGrabbedPawn.GetHit(this, "connected", 0, new Vector2(), 0, mResources, mParticleManager);						
				}
				return true;
			}
			// Heals only if the pickup accepts "connected". It adds 1 plus the truncated power, so
			// 2.7 gives 3, and UpdateLogic caps Health at the maximum on the next frame.
			if(mColliderType == "health")
			{
				// Only get health if the player smacked us
				if(mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 0, mResources, mParticleManager))
					Health+= (1 + (int)mHitPower);
				return true;
			}
			// This sends the attacker its reply. It gets "deflected" while flashing or immune,
			// "connected" for damaging types, and "deflected" for any other type except grab,
			// which gets no reply.
			if(mFlashTimer > 0 || mCantHit)
			{
				// Deflect
				mColliderPawn.GetHit(this, "deflected", 0, mHitNormal, 1.0f, mResources, mParticleManager);
			}
			else if(mColliderType == "mace" || mColliderType == "electric" || mColliderType == "fireball" || mColliderType == "projectile")
				mColliderPawn.GetHit(this, "connected", 0, mHitNormal, 1.0f, mResources, mParticleManager);
			else if(mColliderType != "grab")
				mColliderPawn.GetHit(this, "deflected", 0, mHitNormal, 1.0f, mResources, mParticleManager);
			
			// There are many types of getting hit, handle it here, keep this clean	
			// Can we get hurt by this object?
			if(mStrikeable && !mCantHit)
			{
				if(mColliderType == "projectile")
				{
					if(mFlashTimer < 0)
					{
						PlaySound(mSoundIDLightPunch, mResources);
						mPunchHoldTimer = 0;
						SetAnimation(12);
						Hurt(1 + mHitPower);
						mHitchTimer = mHitchLength;
						mStateAfterStruck = "walk";
						State = "struck";
						Drop(false, mResources, mParticleManager);
					}
				}
				// Mace is always a break attack
				if(mColliderType == "mace")
				{
					if(mFlashTimer < 0)
					{
						Drop(false, mResources, mParticleManager);
						PlaySound(mSoundIDLightPunch, mResources);
						mPunchHoldTimer = 0;
						SetAnimation(12);
						Hurt(1 + mHitPower);
						mHitchTimer = mHitchLength;
						mStateAfterStruck = "walk";
						State = "struck";
					}
				}
				if(mColliderType == "fireball")
				{
					if(mFlashTimer < 0)
					{
						Drop(false, mResources, mParticleManager);
						PlaySound(mSoundIDLightPunch, mResources);
						PlaySound(mSoundIDHardKick, mResources);
						mPunchHoldTimer = 0;
						SetAnimation(12);
						Hurt(1 + mHitPower);
						mHitchTimer = mHitchLength;
						mStateAfterStruck = "walk";
						State = "struck";
					}
				}
				if(mColliderType == "electric")
				{
					Drop(false, mResources, mParticleManager);
					if(mFlashTimer < 0)
					{
						mPunchHoldTimer = 0;
						SetAnimation(12);
						Hurt(1 + mHitPower);
						mHitchTimer = mHitchLength;
						mStateAfterStruck = "walk";
						State = "struck";
					}
				}				
			}
			return true;
		}
		/// <summary>
		/// Returns true for the animation IDs during which the player deflects hits and does not
		/// bleed.
		/// </summary>
		bool CantHit (int m) {
			if(m == 3 || m == 4 || m == 10 || m == 14 || m == 15 || m == 18 || m == 19 || m == 20 || m == 11 || m == 2 || m == 13)
				return true;
			return false;
		
		}
		/// <summary>
		/// Bleeds only outside the immune animations, and passes on the base result.
		/// </summary>
		protected override bool Bleed (Vector2 mHitNormal, float mHitDepth, Engine.Pawn mColliderPawn, Engine.ResourceLibrary mResources, Engine.ParticleManager mParticleManager, string mColliderType) {
			if(!CantHit(mCurrentAnimationID))
			{
                               if(base.Bleed(mHitNormal, mHitDepth, mColliderPawn, mResources, mParticleManager, mColliderType))
                               {

                                               return true;
                                       }
                                       return false;
                               }
                               return false;
		}
		
		/// <summary>
		/// The hurt sound plays on every call, but damage lands only when not flashing. The cast
		/// truncates, so 1.5 does 1 damage, and 120 frames of flashing follow during which further
		/// calls do no damage.
		/// </summary>
		protected void Hurt (float hp) {
		Engine.AudioManager.PlaySound("barry_hurt", 1f, 0f);
                       if(mFlashTimer < 0)
                       {

                               Health	-= (int) hp;
                               mFlashTimer = 120;
                       }
		}
		/// <summary>
		/// Starts the "dead" state. Collision is off and the body is fixed while it fades, until
		/// UpdateLogic restores it.
		/// </summary>
		public void Reset () {
			State = "dead";
			mPawnCollisionDetection = false;
			mCollisionResponse = false;
			mFixed = true;
			SetFade(1.0f,0.0f,1.0f/6.0f);
		}
		public override void Draw (SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Engine.Camera mCamera, Engine.ResourceLibrary mResources) {
			if(!mDraw)
				return;
			Engine.Animation mAnimation = mResources.GetAnimation(mAnimationIDs[mCurrentAnimationID]);
			
			SpriteEffects mSpriteEffect = SpriteEffects.None;
			if(!mFaceRight)
				mSpriteEffect = SpriteEffects.FlipHorizontally;
			Color mColor = this.mColor;
			// While flashing, frames where the timer modulo 20 is 11 to 19 draw in black, so the
			// sprite blinks every 10 frames.
			if(mFlashTimer > 0)
			{
				if(((mFlashTimer % 20) > 10))
				{
					mColor = Color.Black;
				}
			}
			
			Color mDrawCol;
			// Player ID 1 is darkened by subtracting 52, 52 and 42 from the colour channels. For
			// white this gives roughly 0.80, 0.80 and 0.84.
			if(mPlayerID == 1)
			{
				float mX = (mColor.R - 52) / 255.0f;
				float mY = (mColor.G - 52) / 255.0f;
				float mZ = (mColor.B - 42) / 255.0f;
				mDrawCol = new Color(mX, mY, mZ, mAlpha);
			}
			else
				mDrawCol = new Color(mColor.R, mColor.G, mColor.B, mAlpha);
			
				mAnimation.Draw(mSpriteBatch, mBodyGeometry.Position + mBodyGeometry.SubPosition + mPositionAdjust, mSpriteEffect, MainAnimationCounter, mBodyGeometry.Scale * 0.375f, 0, 
				               mDrawCol,
				               mZoomModify * mBodyGeometry.PerspectiveScale, mCamera, mResources);
		
			// Animation 17 draws the power overlay at the body position, without the sub-position
			// or the flip.
			if(mCurrentAnimationID == 17)
			{
				Engine.Animation mPowerUpAnimation = mResources.GetAnimation(mPowerAnimID);
				mPowerUpAnimation.Draw(mSpriteBatch, mBodyGeometry.Position, SpriteEffects.None, MainAnimationCounter, mBodyGeometry.Scale * 0.375f, 0, Color.White, mZoomModify * mBodyGeometry.PerspectiveScale, mCamera, mResources);
			}
		}
		/// <summary>
		/// Only in two-player mode and while not fading, this draws a player tag 130 units above
		/// the body, 16 units higher when airborne, scaled by 0.4 times perspective. ID 0 gets the
		/// first tag and any other ID the second.
		/// </summary>
		public override void DrawUI (SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Engine.Camera mCamera, Engine.ResourceLibrary mResources) {
			if(mTwoPlayer && !Fading)
			{
				float mScale = mBodyGeometry.PerspectiveScale;
				Texture2D mTexture;
				if(mPlayerID == 0)
					mTexture = mResources.GetTexture("tag_p1");
				else
					mTexture = mResources.GetTexture("tag_p2");
				Vector2 mOffset = new Vector2(0, -130);
				if(!mOnFloor)
					mOffset.Y -= 16;
				mCamera.DrawSpriteCenter(mSpriteBatch, mTexture, mBodyGeometry.Position + mOffset, Color.White, 0.0f, new Vector2(0.4f) * mScale, SpriteEffects.None, mBodyGeometry.PerspectiveScale);
			}
			base.DrawUI (mSpriteBatch, mZoomModify, mAngleModify, mCamera, mResources);
		}
	}
}
