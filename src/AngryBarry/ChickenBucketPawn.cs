/*
 * A health pickup: while not yet collected, every update turns on a "health" box trigger with
 * power 24. The bucket becomes collected when an accepted "connected" hit arrives or after about a
 * thousand updates. Collecting it switches to the second animation, turns the trigger off and
 * starts a fade. GetDeadTest reports the pawn dead once mAlpha is at or below zero, and dropping
 * past Y 1000 marks it for deletion directly.
 */
namespace AngryBarry
{
	using System;
	using System.Collections.Generic;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;

	using TelneRia.Engine.LevelGeometry;
	using TelneRia.Engine;

	/// <summary>
	/// A collectable chicken bucket.  It carries a health trigger and fades away
	/// once it is collected or its lifetime runs out.
	/// </summary>
	class ChickenBucketPawn : FighterPawn
	{

		int[] mSparkleAnimation;
		float mMainAnimationCounter;

		public float mSpeed = 160;

		Vector2 mAddForce;

		bool mDirection = true;
		Random mRnd;

		public ChickenBucketPawn(Vector2 mPosition, ResourceLibrary mResources)
			: base(mPosition, mResources)
		{
			MaxBashes = 6;
			AsWeaponSize = 140;
			HoldOffset = new Vector2(0f, -92);

			//NEVER Strikeable, can always strike
			mStrikeable = false;
			mPlatformCollision = false;

			//Never Stick to myself
			mPawnCollisionDetection = true;
			mCollisionResponse = false;

			AddAnimation("chicken_bucket", mResources);
			AddAnimation("chicken_bucket_collected", mResources);

			mBodyGeometry = new Box(mPosition, new Vector2(30), 1.0f);
			mRnd = new Random(574684);

			mFighterLayer = 166502;
			mGrabable = false;

			// The trigger starts disabled, and only UpdateLogic turns it on. UpdateLogic reaches
			// it as mTriggers[0], so it relies on this being the first entry in that list.
			var trigger = new BoxTrigger(mPosition, new Vector2(40), "health");
			mTriggers.Add(trigger);
			trigger.Enabled = false;
			trigger.Power = 24;

			mIsWeapon = true;
			mLifeTime = 0;

		}

		bool mDone = false;

		public override void GetResources(ResourceLibrary mResources)
		{
			base.GetResources(mResources);
		}

		int mLifeTime;

		public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
		{
			mMainAnimationCounter++;
			// Index 0 is chicken_bucket and 1 is chicken_bucket_collected, following the
			// AddAnimation order in the constructor.
			if (!mDone)
				SetAnimation(0);
			else
				SetAnimation(1);
			UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

			base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

			if (mBodyGeometry.Position.Y > 1000)
			{
				DeleteMe = true;
			}

			//Add forces and movement
			mDampMultiplier = new Vector2(1.0f, 1.0f);
			mStaticFriction = 1.0f; mKeneticFriction = 1.0f;

			// This is checked every update, so the trigger is on from the first update until
			// collection and off from then on.
			if (!mDone)
				mTriggers[0].Enabled = true;
				else
				mTriggers[0].Enabled = false;

			// mLifeTime is tested before it is incremented, reading 0 on the first update. So this
			// first fires on the 1002nd update, when it reads 1001.
			if (mLifeTime > 1000)
			{
				mDone = true;
				SetFade(1, 0, 1f / 30f);
			}

			mLifeTime++;
		}

		public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, TelneRia.Engine.ParticleManager mParticleManager)
		{
			bool ret = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

			if (!ret)
				return false;

				// Only a "connected" hit collects the bucket; mDone stops a second one from
				// replaying the sound or restarting the fade.
				if (mColliderType == "connected" && !mDone)
				{
					AudioManager.PlaySound("combo_sound", 1, 0);
					mDone = true;
					SetFade(1, 0, 1f / 30f);
				}
			return true;
		}

		public override bool GetDeadTest()
		{
			if (mAlpha <= 0)
			{
				return true;
			} else
				return false;
		}
	}
}
