/*
 * A throwable rusted car with a one-shot sweep. Picking it up arms the sweep; after release, while
 * it is airborne and moving sideways, a box trigger the size of its body follows it. The first
 * "connected" hit disarms the sweep, and the next update switches the trigger off. Landing plays a
 * clang and spawns two mirrored particles at its sides. A "vanish" hit fades the car until
 * GetDeadTest reports it dead.
 */
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
    class OldCarPawn : FighterPawn
    {
        private bool mDirection = true;
        public float mSpeed = 160.0f;
        private int[] mSparkleAnimation;
        private float mMainAnimationCounter;
        private ParticleManager mParticleManager;
        private Vector2 mAddForce;

        private bool mSweep;

        private Random mRnd;

        public OldCarPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;
            mIsWeapon = true;
            MaxBashes = 6;
            AsWeaponSize = 475.0f;
            HoldOffset = new Vector2(0, -256.0f);
            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            AddAnimation("rustedcar", mResources);
            // A size of (320, 100) at scale 1.5 gives world extents of 480 by 150.
            mBodyGeometry = new Box(mPosition, new Vector2(320.0f, 100.0f), 1.5f);
            mRnd = new Random(574684);
            mFighterLayer = 10;

            mRotateHeld = true;

            // The sweep trigger starts disabled and must stay at index 0 of mTriggers, because
            // UpdateLogic reaches it by that index.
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

            // The sweep and landing checks below read mOnFloor, mHeld and velocity after the base
            // update has run for this frame.
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            float mXVel = Math.Abs(mBodyGeometry.Velocity.X);
            // The trigger switches on only while the sweep is armed and the car is airborne, not
            // held, and moving faster than 0.2 horizontally in either direction. It is moved to
            // the body each frame so it tracks the flying car.
            if (!mOnFloor && !mHeld && mXVel > 0.2f && mSweep == true)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }
            // Holding arms the sweep; the flag stays set through the throw, so the car can sweep
            // after release.
            if(mHeld == true)
            {
                mSweep = true;
            }
            // Only a cleared mSweep switches the trigger off; landing or slowing down alone leaves
            // an enabled trigger enabled.
            if (mSweep == false)
            {
                mTriggers[0].Enabled = false;
            }

            // Damping is reset to neutral on every update.
            mDampMultiplier = new Vector2(1, 1);

            // Any pending extra force is applied once and then cleared.
            Force += mAddForce;
            if (mAddForce.Length() > 1)
            {
                mAddForce = new Vector2();
            }
            mAddForce = new Vector2();
            
            // True only on the frame the car goes from airborne to on the floor.
            if (mOnFloor == true && mWasOnFloor == false)
            {
                PlaySound(mSoundIDClang2, 0.25f, mResources);

                Vector2 mPos = mBodyGeometry.Position;
                // Size divided by Scale is the unscaled size, so the particles sit 100 - 60 = 40
                // units below the centre and 320 units to each side.
                mPos.Y += mBodyGeometry.Size.Y / mBodyGeometry.Scale - 60.0f;
                float mX = mBodyGeometry.Size.X / mBodyGeometry.Scale;
                mParticleManager.AddParticle(mPos - new Vector2(mX, 0.0f), 0.3f, 60, new Vector2(), -mGravity * 0.5f, true, 14,
                        true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                // This particle matches the left one except that it is flipped horizontally, which
                // gives a mirrored pair.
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
            // A "vanish" hit starts a fade of alpha from 1 to 0; once alpha reaches zero,
            // GetDeadTest returns true.
            if(mColliderType == "vanish")
            {
                SetFade(1.0f, 0.0f, 0.5f / 60.0f);
            }
            // The sweep hit takes effect only while the sweep is armed, so its sounds play once
            // per throw.
            if (mColliderType == "connected" && mSweep == true)
            {
                mSweep = false;
                PlaySound(mSoundIDEnemyHitHard, mResources);
                PlaySound(mSoundIDClang2, 0.25f, mResources);
            }
            if(mColliderType == "thrown"  || mColliderType == "dropped")
            {
                // A throw or drop snaps the car to 183 units above the colliding pawn's position
                // and removes all of its velocity.
                mBodyGeometry.Position = mColliderPawn.Position + new Vector2(0, -183.0f);
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.KillVelocityX();
            }

            // Every hit of any type sets both frictions to 1 before the base handling runs, and
            // the method returns true whatever the base returns.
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

        public override void Draw(SpriteBatch mSpriteBatch,
            bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera,
            ResourceLibrary mResources)
        {
            if(mHeld == true)
            {
                // While the car is held, the drawing origin is set before the base draw uses it.
                mHoldOrigin = new Vector2(0, 0.22f);
            }

            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
    }
}
