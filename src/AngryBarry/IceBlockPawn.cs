/*
 * Defines an ice block that a fighter can pick up and swing as a weapon. Once held, it becomes a
 * sweeping hazard. While it flies loose, a "sweep" box trigger follows it, and the first
 * "connected" hit disarms it with impact sounds. Each landing plays the ice sound and spawns two
 * mirrored particles. A "vanish" hit fades the block out, and GetDeadTest reports it dead when
 * alpha reaches zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using System;


namespace AngryBarry
{
    class IceBlockPawn : FighterPawn
    {
        int[] mSparkleAnimation;

        float mMainAnimationCounter;

        public float mSpeed = 160;
        bool mDirection = true;


        Vector2 mAddForce;

        bool mSweep;

        System.Random mRnd;

        int mSoundID;

        /// <summary>
        /// mType picks the animation suffix, and mTop picks the upper or lower level of mLevel.
        /// </summary>
        public IceBlockPawn(Vector2 mPosition, int mType, bool mTop, AngryBarryLevel mLevel, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            mSoundID = mResources.GetSoundEffectID("ice");

            mMovementOrdering = false;

            mIsWeapon = true;
            // These weapon settings are read by the holding fighter, not by this class.
            MaxBashes = 6;
            AsWeaponSize = 175;
            HoldOffset = new Vector2(0, -132);

            // Ordinary strikes and pawn collisions are switched off, so the block interacts mostly
            // through its sweep trigger and GetHit.
            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;


            AddAnimation("alaska_item_" + mType, mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(160, 110), 1.75f);

            // A fixed seed gives the same random sequence on every run.
            mRnd = new System.Random(574684);

            mFighterLayer = 10;

            // Geometry Setup
            {
                // The cast holds because mBodyGeometry was just created as a Box. The trigger
                // copies its size and stays disabled until the block is thrown.
                Box mBox = (Box)mBodyGeometry;
                Trigger mTrigger = new BoxTrigger(mPosition, mBox.Size, "sweep");
                mTriggers.Add(mTrigger);
                mTrigger.Enabled = false;
            }

            // Upper-level blocks also get level layer 1 and platform collision, so they can rest
            // on upper platforms.
            if (mTop)
            {
                mBodyGeometry.PerspectiveScale = mLevel.mUpperLevelScale;
                mLevelLayer = 1;
                mPlatformCollision = true;
            }
            else
            {
                mBodyGeometry.PerspectiveScale = mLevel.mLowerLevelScale;
                mPlatformCollision = false;
            }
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

            float mVelocity = Math.Abs(mBodyGeometry.Velocity.X);

            // The trigger is armed only while the block is airborne, not held, moving faster than
            // 0.2 horizontally, and mSweep is set. Its position is copied each frame so the
            // trigger moves with the block.
            if (!mOnFloor && !mHeld && mVelocity > 0.2f && mSweep)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }

            // Holding sets mSweep, so the next throw can arm the trigger.
            if (mHeld)
            {
                mSweep = true;
            }
            // The trigger is turned off only here, so it stays enabled after landing until a
            // connected hit clears mSweep.
            if (!mSweep)
            {
                mTriggers[0].Enabled = false;
            }
            

            // Damping is reset each update, so a change made elsewhere lasts for one frame only.
            mDampMultiplier = new Vector2(1, 1);

            // mAddForce is applied once and then cleared, so any force queued in it acts for a
            // single update.
            Force += mAddForce;

            if (mAddForce.Length() > 1)
                mAddForce = new Vector2();

            mAddForce = new Vector2();

            // This is true only on the first update after touching the floor, so a landing plays
            // its sound and spawns particles once.
            if (mOnFloor && !mWasOnFloor)
            {
                PlaySound(mSoundID, 0.25f, mResources);

                Vector2 mAddPosition = mBodyGeometry.Position;
                mAddPosition.Y += mBodyGeometry.Size.Y / mBodyGeometry.Scale - 44;

                // For example, if Size.X / Scale is 160, the two puffs sit 128 units to each side
                // of the impact point.
                float mDistance = mBodyGeometry.Size.X / mBodyGeometry.Scale * 0.8f;

                // The puffs drift opposite to gravity at half its strength. The second one is
                // mirrored to match the opposite side.
                mParticleManager.AddParticle(mAddPosition - new Vector2(mDistance, 0), 0.3f, 60, Vector2.Zero, -mGravity * 0.5f, true, 14, true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                mParticleManager.AddParticle(mAddPosition + new Vector2(mDistance, 0), 0.3f, 60, Vector2.Zero, -mGravity * 0.5f, true, 14, true, SpriteEffects.FlipHorizontally, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
            }

        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            if (mColliderType == "vanish")
            {
                // The fade runs alpha from 1 to 0. Once alpha reaches zero, GetDeadTest removes
                // the block.
                SetFade(1, 0, 1.0f / 120);
            }
            // The hard-hit sound plays only while sweeping, and clearing mSweep limits it to one
            // per throw.
            if (mColliderType == "connected" && mSweep)
            {
                mSweep = false;
                PlaySound(mSoundIDEnemyHitHard, mResources);

                PlaySound(mSoundID, 0.25f, mResources);
            }
            // Friction is raised to 1 on every hit, before the base class handles it.
            mStaticFriction = 1;
            mKeneticFriction = 1;
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            return true;
        }

        /// <summary>
        /// Death depends only on the fade, not on health.
        /// </summary>
        public override bool GetDeadTest()
        {
            if (mAlpha <= 0)
            {
                return true;
            }

            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
    }
}
