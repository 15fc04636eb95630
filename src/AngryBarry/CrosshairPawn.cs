using System;
using System.Collections.Generic;
using System.Linq;

using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace AngryBarry
{
	/// <summary>
	/// Floating crosshair. It drifts toward a target, bobs, and enables its hit trigger briefly
	/// after Shoot.
	/// </summary>
	class CrosshairPawn : FighterPawn
	{
		public float mSpeed = 160f;

		/// <summary>
		/// -1 keeps the trigger off until the first Shoot.
		/// </summary>
		private int mTimer = -1;
		public bool mEnabled = false;

		private Vector2 mPos = new Vector2(0f, 0f);
		private int[] mChargeAnimation;
		private Pawn mTargetPawn;

		private float mMainAnimationCounter;
		
		private Random mRnd;

		public CrosshairPawn(Vector2 mPosition, ResourceLibrary mResources)
			: base(mPosition, mResources)
		{
			MaxBashes = 6;
			AsWeaponSize = 140f;
			HoldOffset = new Vector2(0, -92);
			mDamp = 1f;
			mStrikeable = false;
			mPlatformCollision = false;
			mPawnCollisionDetection = false;
			mCollisionResponse = false;
			mFixed = true;
			AddAnimation("crosshair", mResources);
			mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(30, 30), 8f / 3f);
			// A fixed seed gives the same random sequence on every run.
			mRnd = new Random(574684);
			mFighterLayer = 9166502;
			TelneRia.Engine.LevelGeometry.Trigger mTrigger = new TelneRia.Engine.LevelGeometry.BoxTrigger(mPosition, new Vector2(10f), "mace");
			mTriggers.Add(mTrigger);
			mTrigger.Enabled = true;
			mGetHitTestLayer = false;
			mLevelLayer = 3;
			mChargeAnimation = mResources.GetAnimation("charge").mFrameGraphics;
		}

		public void SetTarget(Pawn mTarget)
		{
			mTargetPawn = mTarget;
		}

		public void Shoot()
		{
			AudioManager.PlaySound("bullet_thud", 1f, 0f);
			// The trigger stays on for the next four updates while enabled (timer values 3, 2, 1,
			// 0).
			mTimer = 3;
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			base.GetResources(mResources);
		}

		// This function calculates the Pawns movements, it does the
		// job of working out which direction the Pawn user is attempting
		// to move, sets the flags describing movements such as FaceRight, 
		// mOnfloor, as well as any other request, like sound or graphical
		// effect calling
		public override void UpdateLogic(GameTime mGameTime, Level mLevel, 
			Dictionary<string, int> mSettings, Camera mCamera, 
			ParticleManager mParticleManager, ResourceLibrary mResources, 
			List<Pawn> mLocalPawns)
		{
			SetAnimation(0);
			UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
			base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, 
				mResources, mLocalPawns);
			float mCameraDistance = (mCamera.Position - mBodyGeometry.Position).Length();
			Vector2 mDirVec;
			float xOffset; float yOffset;
			if (mTargetPawn != null)
			{
				if (mEnabled == true)
				{
					mDirVec = mTargetPawn.Position - mBodyGeometry.Position;
				
					if (mDirVec.Length() > 1f)
					{
						mDirVec.Normalize();
					}
					// apply bobbing
					xOffset = (float)Math.Sin(mMainAnimationCounter * 0.03f) * 60f;
					// The different sine and cosine rates make a wandering path within ±60 units
					// on each axis.
					yOffset = (float)Math.Cos(mMainAnimationCounter * 0.02f) * 60f;
					// Moves 1.8 units per update toward the target. Bobbing is added only to the
					// drawn position, so it does not feed back into the chase.
					mPos = mPos + mDirVec * 1.8f;
					mBodyGeometry.Position = mPos + new Vector2(xOffset, yOffset);
				}
				else
				{
					// While disabled, the chase point is parked at the camera's X and a height of
					// 320, so enabling starts it from there.
					mPos = new Vector2(mCamera.Position.X, 320f);
				}
			}
			// Disabled every update by default; only a live Shoot timer turns it back on.
			mTriggers[0].Enabled = false;
			if ((mEnabled == true) && (mTimer >= 0))
			{
				mTriggers[0].Enabled = true;
			}
			mTimer--;
			// zero characteristics so pawn doesnt move
			mDampMultiplier = new Vector2(1f, 1f);
			mMainAnimationCounter++;
		}

		// Any pawn that is a fighter should have a GetHit function and a 
		// GetDead function, the GetHit outputs true or false
		// depending on whether the hit should be passed onto the health 
		// of the pawn or not, some pawns may have shields and armor,
		// therefor wont want the mHit function to return true all 
		// the time, whereas if its just a simple pawn with no 
		// shield, mHit may alwasy be true. This function also 
		// determines the response to a hit, whether it be shrinking 
		// the pawn depending on how hard it been hit, changing animations,
		// particle effects, sound effects, anything...
		public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth,
			ResourceLibrary mResources, ParticleManager mParticleManager)
		{
			// Every hit is accepted.
			return true;
		}

		// This function defines the point when a pawn is destroyed,
		// think of it as the point where the pawn has dropped
		// 0% health and is dead. This test must return true so
		// the pawn can be removed from the list of pawns
		public override bool GetDeadTest()
		{
			// Removal depends only on the pawn fading out, not on health.
			if (mAlpha <= 0f)
			{
				return true;
			}
			return false;
		}

		public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify,
			float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			// A disabled crosshair is not drawn, but its logic still updates.
			if (mEnabled == false)
			{
				return;
			}
			base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
		}
	}
}
