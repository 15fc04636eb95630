/*
 * A portable-toilet prop that fighters pick up and use as a weapon for up to six bashes. Being
 * held arms a sweep. Once released and flying sideways off the floor, its body-sized sweep trigger
 * follows it, and a pawn that reports connected back disarms it with hit sounds. Each landing
 * plays a clang and throws two dust puffs. A vanish hit fades it out until GetDeadTest reports it
 * gone.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry {
    class PottyPawn : FighterPawn {
        int[] mSparkleAnimation;
        float mMainAnimationCounter;
        bool mDirection = true;
        public float mSpeed = 160.0f;
        Vector2 mAddForce;
        /// <summary>
        /// Set whenever the potty is held and cleared only by a connected report in GetHit. While
        /// it is false, the sweep trigger stays disabled.
        /// </summary>
        bool mSweep;

        System.Random mRnd;

        ParticleManager mParticleManager;

        public PottyPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources) {

            mMovementOrdering = false;
            mIsWeapon = true;

            MaxBashes = 6;

            AsWeaponSize = 175;

            HoldOffset = new Vector2(0, -132);

            mStrikeable = false;

            mPlatformCollision = false;

            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("portapotty", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(160, 128), 1.5f);

            mRnd = new System.Random(574684);

            mFighterLayer = 10;

            // The trigger is the size of the body and starts disabled. UpdateLogic addresses it as
            // mTriggers[0].
            Trigger lTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
            this.mTriggers.Add(lTrigger);
            lTrigger.Enabled = false;
        }

        public override void GetResources(ResourceLibrary mResources) {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(
            GameTime mGameTime,
            Level mLevel,
            Dictionary<string, int> mSettings,
            Camera mCamera,
            ParticleManager mParticleManager,
            ResourceLibrary mResources,
            List<Pawn> mLocalPawns
        ) {
            this.mParticleManager = mParticleManager;

            mMainAnimationCounter++;

            UpdateAnimation(
                mGameTime,
                mLevel,
                mParticleManager,
                mResources,
                mLocalPawns
            );

            base.UpdateLogic(
                mGameTime,
                mLevel,
                mSettings,
                mCamera,
                mParticleManager,
                mResources,
                mLocalPawns
            );

            // The trigger is enabled only when the potty is off the floor, not held, armed and
            // moving more than 0.2 units sideways per update. While those hold, it is moved onto
            // the body each update.
            float velX = Math.Abs(mBodyGeometry.Velocity.X);

            if (!mOnFloor && !mHeld && velX > 0.2f && mSweep) {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }

            if (mHeld) {
                mSweep = true;
            }

            if (!mSweep) {
                mTriggers[0].Enabled = false;
            }

            mDampMultiplier = new Vector2(1, 1);


            Force = Force + mAddForce;
            if (mAddForce.Length() > 1.0f)
                mAddForce = new Vector2();

            mAddForce = new Vector2();


            // This runs on the frame the potty lands, so the clang and the dust come once per
            // landing.
            if (mOnFloor && !mWasOnFloor) {
                base.PlaySound(mSoundIDClang2, 0.25f, mResources);

                // The dust Y is the centre plus Size.Y divided by Scale, minus 60. The two puffs
                // sit Size.X divided by Scale to either side, the right one mirrored, and both
                // drift upward at half of gravity.
                Vector2 lPos = mBodyGeometry.Position;
                    lPos.Y += mBodyGeometry.Size.Y / mBodyGeometry.Scale - 60;
                float lWidth = mBodyGeometry.Size.X / mBodyGeometry.Scale;

                mParticleManager.AddParticle(
                    lPos - new Vector2( lWidth, 0 ),
                    0.3f,
                    60,
                    new Vector2(),
                    -mGravity * 0.5f,
                    true,
                    14,
                    true,
                    SpriteEffects.None,
                    0,
                    mBodyGeometry.PerspectiveScale,
                    Color.White,
                    LevelLayer
                );

                mParticleManager.AddParticle(
                    lPos + new Vector2(lWidth, 0),
                    0.3f,
                    60,
                    new Vector2(),
                    -mGravity * 0.5f,
                    true,
                    14,
                    true,
                    SpriteEffects.FlipHorizontally,
                    0,
                    mBodyGeometry.PerspectiveScale,
                    Color.White,
                    LevelLayer
                );
            }
        }

        #region Pawn Collision Interface Methods

        public override bool GetHit(Pawn mColliderPawn,
                                    string mColliderType,
                                    float mHitPower,
                                    Vector2 mHitNormal,
                                    float mHitDepth,
                                    ResourceLibrary mResources,
                                    ParticleManager mParticleManager) {


            // Vanish starts a fade at 0.5/60 per step, which equals the 1/120 rate the agent uses
            // for its death fade.
            if (mColliderType == "vanish") {
                this.SetFade(1, 0, 0.5f / 60);
            }

            // An agent hit by the sweep reports connected. That disarms the sweep once and plays
            // the hard-hit and clang sounds.
            if (mColliderType == "connected") {
                if (mSweep) {
                    mSweep = false;
                    base.PlaySound(mSoundIDEnemyHitHard, mResources);
                    base.PlaySound(mSoundIDClang2, 0.25f, mResources);
                }
            }

            mStaticFriction = 1.0f;
            mKeneticFriction = 1.0f;

            
            // The base result is ignored; this override returns true for every hit.
            base.GetHit(
                mColliderPawn,
                mColliderType,
                mHitPower,
                mHitNormal,
                mHitDepth,
                mResources,
                mParticleManager
            );

            return true;
        }

        #endregion

        /// <summary>
        /// Removable as soon as alpha reaches zero, regardless of state.
        /// </summary>
        public override bool GetDeadTest() {
            if (Alpha <= 0.0f)
                return true;

            return false;
        }
    }
}
