/*
 * Defines a trash bin that can be picked up and thrown as a weapon with six bashes. Once it has
 * been held, it arms a "sweep" trigger while it is airborne and moving sideways. A "connected" hit
 * disarms the trigger and plays impact sounds. Landing while not held plays a quiet clang and two
 * dust puffs. A "vanish" hit fades it out, and it counts as dead at zero alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
	class TrashBinPawn : FighterPawn
	{
		public float mSpeed = 160f;
		bool mDirection = true;
		int[] mSparkleAnimation;

		float mMainAnimationCounter;
		Vector2 mAddForce;
		Random mRnd;
		bool mSweep;

		public TrashBinPawn(Vector2 mPosition, ResourceLibrary mResources)
			: base(mPosition, mResources)
		{
			mMovementOrdering = false;

			mIsWeapon = true;
			MaxBashes = 6;
			AsWeaponSize = 225;
			HoldOffset = new Vector2(0, -92);

			mStrikeable = false;
			mPlatformCollision = false;
			mPawnCollisionDetection = false;
			mCollisionResponse = false;

			AddAnimation("trashbin", mResources);

			// The size is 160 × 128 with 1.5 as the third Box argument.
			mBodyGeometry = new Box(mPosition, new Vector2( 160 , 128) , 1.5f);
			mRnd = new Random(574684);

			mFighterLayer = 10;

			// Stored as mTriggers[0], disabled until a held-then-thrown flight arms it.
			Trigger mSweepTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
			mTriggers.Add(mSweepTrigger);
			mSweepTrigger.Enabled = false;
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			base.GetResources(mResources);
		}

		public override void UpdateLogic(GameTime mGameTime, TelneRia.Engine.Level mLevel, Dictionary<string, int> mSettings, TelneRia.Engine.Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
		{
			// Unlike the held check in the other throwable pawn, the animation counter advances
			// every update, even while held.
			mMainAnimationCounter++;

			UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

			base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

			
			
			float cX = Math.Abs(mBodyGeometry.Velocity.X);
			// All four conditions must hold: airborne, not held, |velocity.X| above 0.2, and armed
			// by an earlier pickup.
			if (mOnFloor == false && mHeld == false && cX > 0.2f && mSweep)
			{
				mTriggers[0].Enabled = true;
				mTriggers[0].Position = mBodyGeometry.Position;
			}

			

			// Being held re-arms the sweep for the next throw.
			if (mHeld == true)
			{
				mSweep = true;
			}

			if (mSweep == false)
			{
				mTriggers[0].Enabled = false;
			}

			mDampMultiplier = new Vector2(1, 1);

			// The extra force acts for one update only, because mAddForce is zeroed right after.
			Force += mAddForce;

			if (mAddForce.Length() > 1.0f)
				mAddForce = new Vector2();

			mAddForce = new Vector2();

			// When the bin lands on the floor and is not held, it plays a clang and puffs
			// dust at both edges. The right-hand puff is mirrored.
			if (mOnFloor && !mWasOnFloor && !mHeld)
			{
				PlaySound(mSoundIDClang2, 0.25f, mResources);

				Vector2 cPos = mBodyGeometry.Position;
				// If Size.Y is 128 at scale 1, the puffs sit 75 below the body position and ±160
				// to the sides.
				cPos.Y += (mBodyGeometry.Size.Y / mBodyGeometry.Scale) - 53;
				float cSize = (mBodyGeometry.Size.X / mBodyGeometry.Scale);
				mParticleManager.AddParticle(cPos - new Vector2(cSize,0), 0.3f, 60, new Vector2(), -mGravity * 0.6f, true, 14, true,
					SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
				mParticleManager.AddParticle(cPos + new Vector2(cSize, 0), 0.3f, 60, new Vector2(), -mGravity * 0.6f, true, 14, true,
					SpriteEffects.FlipHorizontally, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
			}
		}

		

		public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, TelneRia.Engine.ResourceLibrary mResources, TelneRia.Engine.ParticleManager mParticleManager)
		{
			if (mColliderType == "vanish")
			{
				SetFade(1, 0, 1f / 120);
			}

			mStaticFriction = 1;
			mKeneticFriction = 1;

			// Base hit handling runs before the sweep check here, after the frictions are set to
			// 1.
			base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

			

			// The first contact of a throw plays the hard hit and a clang at 0.25 volume, then
			// disarms so later contacts stay silent.
			if (mColliderType == "connected" && mSweep)
			{
				mSweep = false;
				PlaySound(mSoundIDEnemyHitHard, mResources);
				PlaySound(mSoundIDClang2, 0.25f, mResources);
			}
			return true;
		}


		

		public override bool GetDeadTest()
		{
			if (mAlpha <= 0.0f)
				return true;

			return false;
		}
	}
}
