/*
 * Defines a throwable pawn that can be carried as a weapon. The constructor places it on the lower
 * or upper level layer with that layer's perspective scale and gives it a random facing. Once it
 * has been held, it arms a "sweep" trigger while it is airborne and moving sideways. A "connected"
 * hit disarms the trigger and plays impact sounds. Landing while not held plays a clang and two
 * dust puffs. A "vanish" hit fades it out, it counts as dead at zero alpha, and while held it is
 * drawn upside down.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
	class Npc0Pawn : FighterPawn
	{
		public float mSpeed = 160f;
		bool mDirection = true;
		int[] mSparkleAnimation;

		float mMainAnimationCounter;
		Vector2 mAddForce;
		Random mRnd;
		bool mSweep;

		int mSoundID;

		public Npc0Pawn(Vector2 mPosition, ResourceLibrary mResources, int mLayer, Level mLevel)
			: base(mPosition, mResources)
		{
			mMovementOrdering = false;

			mIsWeapon = true;
			MaxBashes = 2;
			// 150 × 1.75 = 262.5.
			AsWeaponSize = 150 * 1.75f;
			HoldOffset = new Vector2(0, -112);

			mStrikeable = false;
			mPlatformCollision = false;
			mPawnCollisionDetection = false;
			mCollisionResponse = false;

			AddAnimation("npc0", mResources);

			mBodyGeometry = new Box(mPosition, new Vector2(100, 120) * 1.5f, 1);
			mRnd = new Random(574684);

			mFighterLayer = 10;
			mRotateHeld = false;

			// The cast throws if mLevel is any other level type.
			AngryBarryLevel mActl = (AngryBarryLevel)mLevel;

			// Any layer other than 0 goes to the upper layer, which also turns on platform
			// collision.
			if (mLayer == 0)
			{
				mLevelLayer = 0;
				mPlatformCollision = false;
				mBodyGeometry.PerspectiveScale = mActl.mLowerLevelScale;
			}
			else
			{
				mLevelLayer = 1;
				mPlatformCollision = true;
				mBodyGeometry.PerspectiveScale = mActl.mUpperLevelScale;
			}


			// The inherited mRandom, not mRnd, decides the facing: there is a 50 in 100 chance of
			// facing left.
			if (mRandom.Next(0, 100) < 50)
				FaceRight = false;

			// UpdateLogic and GetHit reach this trigger as mTriggers[0]; it starts disabled and
			// matches the body box size.
			Trigger mSweepTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
			mTriggers.Add(mSweepTrigger);
			mSweepTrigger.Enabled = false;

			mSoundID = mSoundIDClang1;
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			base.GetResources(mResources);
		}

		public override void UpdateLogic(GameTime mGameTime, TelneRia.Engine.Level mLevel, Dictionary<string, int> mSettings, TelneRia.Engine.Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
		{
			// Animation time freezes while the pawn is held or fading.
			if (!mHeld && !Fading)
				mMainAnimationCounter++;

			UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

			base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

			
			
			float cX = Math.Abs(mBodyGeometry.Velocity.X);
			// Example: thrown, airborne, with |velocity.X| 5 and mSweep set, the trigger turns on
			// and follows the body position.
			if (mOnFloor == false && mHeld == false && cX > 0.2f && mSweep)
			{
				mTriggers[0].Enabled = true;
				mTriggers[0].Position = mBodyGeometry.Position;
			}

			

			// Picking the pawn up arms the sweep, so the trigger can only activate on a later
			// update once it is no longer held.
			if (mHeld == true)
			{
				mSweep = true;
			}

			if (mSweep == false)
			{
				mTriggers[0].Enabled = false;
			}

			mDampMultiplier = new Vector2(1, 1);

			// mAddForce is applied once and then zeroed on every update, so anything added to it
			// only acts for a single update.
			Force += mAddForce;

			if(mAddForce.Length() > 1.0f)
				mAddForce = new Vector2();

			mAddForce = new Vector2();

			// This only fires on the first update with mOnFloor true after one with mWasOnFloor
			// false, so a landing plays once.
			if (mOnFloor && !mWasOnFloor && !mHeld)
			{
				PlaySound(mSoundID, mResources);
				
				Vector2 cPos = mBodyGeometry.Position;
				// If Size.Y is 180 at scale 1, the puffs sit 110 below the body position and ±150
				// to the sides.
				cPos.Y += (mBodyGeometry.Size.Y / mBodyGeometry.Scale) - 70;
				float cSize = (mBodyGeometry.Size.X / mBodyGeometry.Scale) ;
				mParticleManager.AddParticle(cPos - new Vector2(cSize, 0), 0.3f, 60, new Vector2(), -mGravity * 0.5f, true, 14, true,
					SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
				mParticleManager.AddParticle(cPos + new Vector2(cSize, 0), 0.3f, 60, new Vector2(), -mGravity * 0.5f, true, 14, true,
					SpriteEffects.FlipHorizontally, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
			}
		}

		public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, TelneRia.Engine.ResourceLibrary mResources, TelneRia.Engine.ParticleManager mParticleManager)
		{
			if (mColliderType == "vanish")
			{
				SetFade(1, 0, 1f / 120);
			}


			

			// Only the first contact after a throw plays these sounds, because mSweep is cleared;
			// the clang plays at half volume.
			if (mColliderType == "connected" && mSweep)
			{
				mSweep = false;
				PlaySound(mSoundID, 0.5f, mResources);
				PlaySound(mSoundIDEnemyHitHard, mResources);
			}
			// Every hit, of any collider type, sets both frictions to 1 before base handling runs.
			mStaticFriction = 1;
			mKeneticFriction = 1;

			base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

			return true;
		}


		

		/// <summary>
		/// The pawn counts as dead only once a fade has taken alpha to 0 or below.
		/// </summary>
		public override bool GetDeadTest()
		{
			if (mAlpha <= 0.0f)
				return true;

			return false;
		}

		public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			// While held, the given angle is replaced by 180°, so the pawn is drawn upside down.
			if (mHeld == true)
				mAngleModify = MathHelper.ToRadians(180);

			base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
		}
	}
}
