/*
 * Runs an acorn that homes in on the first pawn in mTargets and ignores every hit; its Draw
 * override draws nothing itself. Each UpdateLogic call first runs the base update. It then pulls
 * the acorn toward the target with a fixed-size force, eases its perspective scale toward the
 * target's and picks level layer 10 or 11. It also keeps the acorn above a ground line
 * interpolated between the level's lower and upper bands. The acorn fades once it closes to 100
 * units, after 240 updates, or when the target is deleted or its health drops below zero, and
 * GetDeadTest reports it dead at zero alpha.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;
using Engine = TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class AcornPawn : FighterPawn
    {
        private bool mDirection = true;

        private int mSoundID;

        private int[] mSparkleAnimation;

        private float mMainAnimationCounter;

        public float mSpeed = 160.0f;

        private Vector2 mAddForce;
        Random mRnd;

        private float mPitch = 0;

        private int mTexture0;
        private int mTexture1;

        private bool mDone;

        /// <summary>
        /// Guards the one-time computation of avgp, the midpoint of the level's lower and upper
        /// scales, which needs the level passed to UpdateLogic.
        /// </summary>
        private bool mFoundPersp;

        private int mLifeTimer = 0;

        private float mAcornAngle = 0;

        float md = 0.0000015625f;

        float avgp = 1;

        public AcornPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mSoundID = 21;

            mTexture0 = mResources.GetTextureID("acorn0");
            mTexture1 = mResources.GetTextureID("acorn1");
            mPitch = (float)mRandom.Next(0, 1000) / 1000.0f;
            mPitch *= 2.0f;

            MaxBashes = 6;

            AsWeaponSize = 140.0f;
            HoldOffset = new Vector2(0, -92);

            mStrikeable = false;

            mPlatformCollision = false;
            mPawnCollisionDetection = true;
            mCollisionResponse = false;

            mBodyGeometry = new Box(mPosition, new Vector2(30, 30), 1.5f);
            mRnd = new Random(574684);

            mFighterLayer = 166502;

            mLevelLayer = 10;

            mHealthBar = false;
            mMovementOrdering = false;
            mGrabable = false;
            mCollisionDetection = false;
            mPlatformCollision = false;
            mCollisionsEnabled = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {

            base.GetResources(mResources);
        }

        public override void UpdateLogic(Microsoft.Xna.Framework.GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, Engine.ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            if (!mFoundPersp)
            {
                mFoundPersp = true;

                avgp = (((AngryBarryLevel)mLevel).mLowerLevelScale + ((AngryBarryLevel)mLevel).mUpperLevelScale);

                avgp *= 0.5f;
            }
            mMainAnimationCounter += 1.0f;

            if (!mDone)
            {
                SetAnimation(0);
            }
            else
            {
                SetAnimation(1);
            }
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // With the target gone, only the fade starts: no forces, layering or ground clamp are
            // applied, and mLifeTimer does not advance.
            if (mTargets[0].Deleted || mTargets[0].Health < 0)
            {
                SetFade(1.0f, 0.0f, 1.0f / 18.0f);
                return;
            }

            Vector2 mPosition = mBodyGeometry.Position;

            Force -= new Vector2(0, 1300);

            // Closes 3.5% of the gap to the target's scale each update; e.g. from 1.0 toward 1.4
            // the first step gives 1.014.
            mBodyGeometry.PerspectiveScale += (mTargets[0].mBodyGeometry.PerspectiveScale - mBodyGeometry.PerspectiveScale) * 0.035f;

            float mPerspScale = mBodyGeometry.PerspectiveScale;

            // Layers only switch when the level's mid scale exceeds 1.026: a scale below the mid
            // gives layer 10, otherwise 11.
            if(avgp > 1.026f)
            {
                if (mPerspScale < avgp)
                {
                    mLevelLayer = 10;
                }
                else
                {
                    mLevelLayer = 11;
                }
            }
            else
            {
                mLevelLayer = 10;
            }
            mDamp = 0.993f;
            Vector2 mModForce = mTargets[0].mBodyGeometry.Position - mBodyGeometry.Position;

            float mDistance2 = mModForce.LengthSquared();

            // Squared distance is clamped to 2,500–202,500; times 7e-9 that is at most 0.0014175,
            // under the 0.0016 floor, so the floor sets mPowerEq and the pull is the unit
            // direction divided by 0.0016, a magnitude of 625.
            float mClampDistance = MathHelper.Clamp(mDistance2, 50 * 50, 450 * 450);

            float mCurve = 0.0000000070f;
            float mPowerEq = mClampDistance * mCurve;

            if (mPowerEq < 0.0016f)
            {
                mPowerEq = 0.0016f;
            }
            Vector2 mForceMod = mModForce;
            mForceMod.Normalize();
            mForceMod /= mPowerEq;
            Force += mForceMod;

            
            // Only during the first 240 updates can the acorn finish by closing in (squared
            // distance under 10,000); after that it fades regardless.
            if (mLifeTimer < (60*4))
            {
                float mDistance = 100.0f * 100.0f;
                if (mDistance2 < mDistance)
                {
                    if (!Fading)
                    {
                        if(!mDone)
                        {
                            mDone = true;
                        }
                    }
                    SetFade(1.0f, 0.0f, 1.0f / 18.0f);
                }

                float mModDistance = 100.0f * 100.0f;
                if (mDistance2 < mModDistance)
                {
                    // Damping follows the squared-distance fraction: at distance 50, 2500 / 10000
                    // = 0.25 gives 0.993 + (0.84 − 0.993) × 0.25 ≈ 0.955.
                    mDamp = MathHelper.Lerp(0.993f, 0.84f, mDistance2 / mModDistance);
                }
            }
            else
            {
                SetFade(1.0f, 0.0f, 1.0f / 18.0f);
            }

            AngryBarryLevel mABLevel = (AngryBarryLevel)mLevel;

            float mADjScalLower = mABLevel.mLowerLevelScale;
            float mADjLower = mABLevel.mLowerLevelPosition + 75;

            float mADjScalUpper = mABLevel.mUpperLevelScale;
            float mADjUpper = mABLevel.mUpperLevelPosition + 75;

            // E.g. lower scale 1.0, upper 1.4 and scale 1.1 give 0.25, so the ground sits a
            // quarter of the way from the lower to the upper position, each offset by 75.
            float mADjLoc = (mPerspScale - mADjScalLower) / (mADjScalUpper - mADjScalLower);
            
            float mGround = MathHelper.Lerp(mADjLower, mADjUpper, mADjLoc);

            // Below the line the acorn is snapped onto it, its vertical velocity zeroed, then
            // lifted 3 units.
            if (mBodyGeometry.Position.Y > mGround)
            {
                mBodyGeometry.Position = new Vector2(mBodyGeometry.Position.X, mGround);
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.Position += new Vector2(0, -3);
            }

            mAcornAngle += MathHelper.ToRadians(Force.Length()) * 0.005f;
            mLifeTimer++;
        }

        /// <summary>
        /// Hits never affect the acorn.
        /// </summary>
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, Engine.ParticleManager mParticleManager)
        {
            

            return false;
        }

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
        }
    }
}
