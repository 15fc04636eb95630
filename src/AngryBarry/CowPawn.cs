/*
 * A cow that other fighters pick up and use as a weapon; it has no platform or pawn collision and
 * cannot be struck. Holding it arms a sweep trigger. After release, that trigger follows the body
 * and hits while the cow is airborne and moving sideways faster than 0.2. The first "connected"
 * report disarms it and plays sounds. Each landing plays the cow sound and spawns two mirrored
 * particles. A "vanish" hit fades it out, and GetDeadTest reports it removable once alpha reaches
 * zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using TelneRia;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class CowPawn : FighterPawn
    {
        bool mDirection = true;
        public float mSpeed = 160;
        int[] mSparkleAnimation;
        float mMainAnimationCounter = 0f;


        Vector2 mAddForce;


        private Random mRnd;
        /// <summary>
        /// Armed by being held and cleared on the first connected hit, so each throw can land at
        /// most one sweep.
        /// </summary>
        bool mSweep = false;

        int mSoundID;

        public CowPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;
            mIsWeapon = true;
            MaxBashes = 6;


            AsWeaponSize = 50 * 5.25f;

            HoldOffset = new Vector2(0, -0.7f * 80 * 2);

            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("cow", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(50 * 3.2f, 50 * 2.4f), 1.1f);

            mRnd = new Random(574684);


            mFighterLayer = 10;

            mRotateHeld = true;




            // About half of the cows start facing left.
            if (mRandom.Next(0, 100) < 50)
            {
                FaceRight = false;
            }
            // Sized to the whole body and left disabled until a thrown cow is moving fast enough.
            BoxTrigger mTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
            mTriggers.Add(mTrigger);
            mTrigger.Enabled = false;




            mSoundID = mResources.GetSoundEffectID("cow");
        }

        public override void GetResources(ResourceLibrary mResources)
        {

            

            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<String, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            if (!mHeld && !Fading)
            {
                // Counts only while the cow is free and not fading.
                mMainAnimationCounter++;              
            }
            
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            float mWidth = Math.Abs(mBodyGeometry.Velocity.X);
            // Airborne, free, armed and moving sideways faster than 0.2 enables the sweep and
            // keeps it on the body.
            if (!mOnFloor && !mHeld && mWidth > 0.2f && mSweep)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }
            if (mHeld)
            {
                mSweep = true;
            }

            // An unarmed cow never keeps an enabled trigger, so the disarm in GetHit takes effect
            // on the next update.
            if (!mSweep)
            {
                mTriggers[0].Enabled = false;
            }

         
            

            mDampMultiplier = new Vector2(1f, 1f);
            // mAddForce is applied and then cleared on every update.
            Force += mAddForce;
            if (mAddForce.Length() > 1f)
            {
                mAddForce = new Vector2();
            }
            mAddForce = new Vector2();


            // Runs only on the update it lands, when mOnFloor is true but was false on the
            // previous update.
            if ((mOnFloor == true) && (mWasOnFloor == false))
            {
                PlaySound(mSoundID, mResources);

                Vector2 mCowMouthZero = mBodyGeometry.Position;

                // Both particles sit at the same height below the centre, one body width to each
                // side, the right one flipped to mirror the left.
                mCowMouthZero.Y += (mBodyGeometry.Size.Y / mBodyGeometry.Scale - 70);

                float mSizeX = (mBodyGeometry.Size.X / mBodyGeometry.Scale);


                mParticleManager.AddParticle(mCowMouthZero - new Vector2(mSizeX, 0),
                    0.3f, (60),
                    new Vector2(),
                    -mGravity * 0.5f,
                    true, 14, true, SpriteEffects.None,
                    0, mBodyGeometry.PerspectiveScale,
                    Color.White, LevelLayer);

                mParticleManager.AddParticle(mCowMouthZero + new Vector2(mSizeX, 0),
                   0.3f, (60),
                   new Vector2(),
                   -mGravity * 0.5f,
                   true, 14, true, SpriteEffects.FlipHorizontally,
                   0, mBodyGeometry.PerspectiveScale,
                   Color.White, LevelLayer);

            }
        }


        public override bool GetHit(Pawn mColliderPawn, String mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            if (mColliderType == "vanish")
            {
                SetFade(1f, 0f, 0.008333334f);
            }
            // Only a hit made while armed disarms the cow and plays the cow sound at half volume
            // plus the hard-hit sound.
            if (mColliderType == "connected")
            {
                if (mSweep)
                {
                    mSweep = false;
                    PlaySound(mSoundID, 0.5f, mResources);
                    PlaySound(mSoundIDEnemyHitHard, mResources);
                }
            }
            mStaticFriction = 1f;
            mKeneticFriction = 1f;
            // The base result is ignored; the cow always reports a hit.
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

            return true;
        }



        public override bool GetDeadTest()
        {
            // Unlike fighters, it is removable at zero alpha whatever its state.
            if (mAlpha <= 0f)
            {
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            if (mHeld)
            {
                // Sets the hold origin before drawing whenever the cow is carried.
                mHoldOrigin = new Vector2(0, 0.15f);
            }
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

    }
}
