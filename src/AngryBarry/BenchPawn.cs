/*
 * Turns a bench into a weapon that a fighter can hold and then throw. Holding the bench arms it to
 * sweep. While it is airborne, not held and moving sideways, its first trigger follows it and
 * stays on until a "connected" hit disarms it and plays impact sounds. Landing plays a clang and
 * spawns two mirrored dust particles, and a "vanish" hit fades the bench out until GetDeadTest
 * reports it dead.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class BenchPawn : FighterPawn
    {
        int[] mSparkleAnimation;
        float mMainAnimationCounter;
        Vector2 mAddForce = Vector2.Zero;

        public float mSpeed = 160;

        Random mRnd;

        private bool mSweep;

        private bool mDirection = true;

        

        /// <summary>
        /// The bench's own platform and pawn collisions are off, so it affects other pawns only
        /// through the sweep trigger set up at the end.
        /// </summary>
        public BenchPawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            mMovementOrdering = false;
            mIsWeapon = true;
            MaxBashes = 6;
            AsWeaponSize = 262.5f;

            HoldOffset = new Vector2(0, -142);

            mStrikeable = false;

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("bench", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(160, 128), 1.1f);

            mRnd = new Random(574684);

            mFighterLayer = 10;

            mRotateHeld = true;

            // The sweep trigger matches the body box and starts disabled; UpdateLogic reaches it
            // as mTriggers[0], so it must stay the first entry in mTriggers.
            Trigger sweeper = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
            mTriggers.Add(sweeper);
            sweeper.Enabled = false;


           
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mMainAnimationCounter++;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            float mHorzVelocity = Math.Abs(mBodyGeometry.Velocity.X);

            // Once enabled, the trigger stays on and follows the body only while these conditions
            // hold, until mSweep is cleared by a connected hit.
            if (!mOnFloor && !mHeld && mHorzVelocity > 0.2f && mSweep)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }

            // This runs after the check above, so the bench is armed while held and can sweep from
            // the first airborne tick after it is released.
            if (mHeld)
            {
                mSweep = true;
            }

            if (!mSweep)
            {
                mTriggers[0].Enabled = false;
            }

            mDampMultiplier = new Vector2(1, 1);
            // mAddForce is cleared right after it is applied, so any value placed in it acts for
            // one tick only.
            Force += mAddForce;

            if (mAddForce.Length() > 1)
            {
                mAddForce = Vector2.Zero;
            }

            mAddForce = Vector2.Zero;

            // A landing is the first tick on the floor after a tick off it.
            if (mOnFloor && !mWasOnFloor)
            {
                PlaySound(mSoundIDClang1, mResources);

                Vector2 mDustColumn = mBodyGeometry.Position;
                // The dust column is the body position moved down by the body height divided by
                // scale, less 70. One particle sits that far out on each side by the width divided
                // by scale, and the right one is flipped to mirror the left.
                mDustColumn.Y += mBodyGeometry.Size.Y / mBodyGeometry.Scale - 70;

                float mDustOffset = mBodyGeometry.Size.X / mBodyGeometry.Scale;

                mParticleManager.AddParticle(mDustColumn - new Vector2(mDustOffset, 0), 0.3f, 60, Vector2.Zero, -mGravity * 0.5f, true, 14, true, SpriteEffects.None, 0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                mParticleManager.AddParticle(mDustColumn + new Vector2(mDustOffset, 0), 0.3f, 60, Vector2.Zero, -mGravity * 0.5f, true, 14, true, SpriteEffects.FlipHorizontally, 0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
            }
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // A vanish hit starts a fade; once alpha reaches zero, GetDeadTest reports the bench
            // dead.
            if (mColliderType == "vanish")
            {
                SetFade(1, 0.0f, 0.008333334f);
            }

            // Only the first connected hit of a sweep plays the impact sounds, because clearing
            // mSweep disables the trigger on the next update.
            if (mColliderType == "connected" && mSweep)
            {
                mSweep = false;
                PlaySound(mSoundIDClang1, 0.5f, mResources);
                PlaySound(mSoundIDEnemyHitHard, mResources);
            }

            // Friction is set to 1 on every hit, whatever its type, before the base handler runs.
            mStaticFriction = 1;
            mKeneticFriction = 1;
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

            return true;
        }

        public override bool GetDeadTest()
        {
            if (mAlpha <= 0)//Fading goes off the screen
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // While the bench is held, the hold origin is moved to (0, 0.15) before the base draw;
            // it is not reset on release.
            if (mHeld)
                mHoldOrigin = new Vector2(0, 0.15f);

            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

    }
}
