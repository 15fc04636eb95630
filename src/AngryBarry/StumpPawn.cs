/*
 * A throwable tree stump with the same sweep cycle as the other thrown props. Holding it arms a
 * sweep. Once it is released and moving sideways in the air, a box trigger the size of its body
 * follows it until a "connected" hit disarms the sweep. Landing plays a clang and spawns two
 * mirrored particles at its unscaled edges. A "vanish" hit fades it until GetDeadTest reports it
 * dead.
 */
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
    class StumpPawn : FighterPawn
    {
        private bool mDirection = true;
        public float mSpeed = 160.0f;
        private int[] mSparkleAnimation;
        private float mMainAnimationCounter;
        private ParticleManager mParticleManager;
        private Vector2 mAddForce;

        private bool mSweep;

        private Random mRnd;

        public StumpPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;
            mIsWeapon = true;
            MaxBashes = 6;
            AsWeaponSize = 212.5f;
            HoldOffset = new Vector2(0, -146.0f);
            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            AddAnimation("treestump", mResources);
            // (160, 128) halved is (80, 64); at scale 2.5, Size becomes 200 by 160 and the half
            // size 100 by 80.
            mBodyGeometry = new Box(mPosition, new Vector2(160.0f, 128.0f) / 2.0f, 2.5f);
            mRnd = new Random(574684);
            mFighterLayer = 10;

            // The trigger starts disabled at index 0 of mTriggers, the index UpdateLogic uses.
            Trigger mSweepTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
            mTriggers.Add(mSweepTrigger);
            mSweepTrigger.Enabled = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);            
        }
        
        public override void UpdateLogic(GameTime mGameTime, Level mLevel,
            Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager,
            ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            this.mParticleManager = mParticleManager;
            mMainAnimationCounter++;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            // The checks below read mOnFloor, mHeld and velocity after the base update has run.
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            float mXVel = Math.Abs(mBodyGeometry.Velocity.X);
            // The trigger is on only while the sweep is armed and the stump is airborne, not held,
            // and moving faster than 0.2 sideways. It follows the body's position each frame.
            if (!mOnFloor && !mHeld && mXVel > 0.2f && mSweep == true)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }
            // Holding arms the sweep, and the flag survives the throw.
            if (mHeld == true)
            {
                mSweep = true;
            }
            // Only a cleared sweep flag turns the trigger off; landing does not.
            if (mSweep == false)
            {
                mTriggers[0].Enabled = false;
            }

            mDampMultiplier = new Vector2(1, 1);

            // Pending extra force is applied once, then cleared.
            Force += mAddForce;
            if (mAddForce.Length() > 1)
            {
                mAddForce = new Vector2();
            }
            mAddForce = new Vector2();

            // Landing frame: the stump was airborne last update and is on the floor now.
            if (mOnFloor == true && mWasOnFloor == false)
            {
                PlaySound(mSoundIDClang1, mResources);

                Vector2 mPos = mBodyGeometry.Position;
                // Size over Scale is the unscaled (80, 64), so the particles sit 64 units below
                // the centre and 80 units to each side.
                mPos.Y += mBodyGeometry.Size.Y / mBodyGeometry.Scale;
                float mX = mBodyGeometry.Size.X / mBodyGeometry.Scale;
                mParticleManager.AddParticle(mPos - new Vector2(mX, 0.0f), 0.3f, 60, new Vector2(), -mGravity * 0.5f, true, 14,
                        true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                mParticleManager.AddParticle(mPos + new Vector2(mX, 0.0f), 0.3f, 60, new Vector2(), -mGravity * 0.5f, true, 14,
                        true, SpriteEffects.FlipHorizontally, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
            }
        }

        public override bool GetHit(
            Pawn mColliderPawn,
            string mColliderType,
            float mHitPower,
            Vector2 mHitNormal,
            float mHitDepth,
            ResourceLibrary mResources,
            ParticleManager mParticleManager)
        {
            if(mColliderType == "vanish")
            {
                // A fade from alpha 1 to 0; at zero, GetDeadTest reports the stump dead.
                SetFade(1.0f, 0.0f, 0.5f / 60.0f);
            }
            // The first sweep hit after arming disarms the sweep and plays the hit sounds once.
            if (mColliderType == "connected" && mSweep == true)
            {
                mSweep = false;
                PlaySound(mSoundIDEnemyHitHard, mResources);
                PlaySound(mSoundIDClang1, 0.5f, mResources);
            }

            // Every hit sets both frictions to 1. Unlike the car, the stump is not repositioned on
            // throw or drop. The method always returns true.
            mStaticFriction = 1.0f;
            mKeneticFriction = 1.0f;
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            return true;
        }

        public override bool GetDeadTest()
        {
            if (mAlpha <= 0.0f)
            {
                return true;
            }
            return false;
        }
    }
}
