/*
 * Defines a heavy object that a fighter can carry and use as a weapon, with a box body, platform
 * collision and one "sweep" trigger stored as mTriggers[0]. Being held arms the sweep. After
 * release the trigger follows the body while it is airborne and moving sideways, and the first
 * "connected" hit disarms it and plays the impact sounds. A "thrown" or "dropped" hit snaps it on
 * top of the colliding pawn instead of passing the hit to the base class. A "vanish" hit fades it
 * out, and GetDeadTest reports it dead once alpha reaches 0.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class BarnPawn : FighterPawn
    {
        int[] mSparkleAnimation;

        float mMainAnimationCounter = 0.0f;
        public float mSpeed = 160f;

        ParticleManager mParticleManager;

        Vector2 mAddForce;

        bool mDirection = true;
        /// <summary>
        /// Armed while held; cleared by the first "connected" hit, after which the next update
        /// turns the sweep trigger off.
        /// </summary>
        bool mSweep = false;

        System.Random mRnd;

        public BarnPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;

            mIsWeapon = true;

            MaxBashes = 6;

            AsWeaponSize = 850f;
            HoldOffset = new Vector2(0.0f, -368.0f);

            mStrikeable = false;
            mPlatformCollision = true;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;


            AddAnimation("barn", mResources);

            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(360, 160), 3.4f);

            mRnd = new Random(574684);

            mFighterLayer = -105;
            mRotateHeld = true;

            mLevelLayer = 1;


            // Create an attack sweep.
            Trigger mSweep = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
            // The local trigger hides the mSweep flag field by name; it is added at index 0, which
            // UpdateLogic relies on, and starts disabled so an idle barn hits nothing.
            mTriggers.Add(mSweep);
            mSweep.Enabled = false;
 
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }


        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            this.mParticleManager = mParticleManager;
            mMainAnimationCounter++;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            float mVelocityX = System.Math.Abs(mBodyGeometry.Velocity.X);

            // The trigger switches on only when the barn is off the floor, not held, armed, and
            // moving faster than 0.2 horizontally; once on it stays on until mSweep is cleared.
            if (!mOnFloor && !mHeld && mVelocityX > 0.2f && mSweep == true)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }

            // Tested after the enable check, so arming happens while held but the trigger waits
            // until the barn is released and airborne.
            if (mHeld == true)
            {
                mSweep = true;
            }

            if (mSweep == false)
            {
                mTriggers[0].Enabled = false;
            }

            mDampMultiplier = new Vector2(1f, 1f);

            // mAddForce is applied for one update and then reset to zero.
            Force += mAddForce;
            if (mAddForce.Length() > 1f)
            {
                mAddForce = new Vector2();
            }
            mAddForce = new Vector2();

            // Plays the clang once on landing, at quarter volume.
            if (mOnFloor && !mWasOnFloor)
            {
                PlaySound(mSoundIDClang2, 0.25f, mResources);
            }
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Microsoft.Xna.Framework.Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            if (mColliderType == "vanish")
            {
                // Fades alpha from 1 to 0 in steps of 1/120, about 120 steps before GetDeadTest
                // reports the barn dead.
                SetFade(1f, 0f, 1f / 120f);
            }

            if (mColliderType == "connected")
            {
                if (mSweep == true)
                {

                    mSweep = false;

                    PlaySound(mSoundIDEnemyHitHard, mResources);
                    PlaySound(mSoundIDClang2, 0.25f, mResources);
                }
            }            

            // &&&&&&&&&&&&&&&&&
            // Climb onto thrower
            // &&&&&&&&&&&&&&&&&
            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                // Places the barn 313 units above the collider (83 + 230) and stops it, then
                // returns before the friction change and the base hit handling.
                mBodyGeometry.Position = mColliderPawn.Position + new Vector2(0, -83f);
                mBodyGeometry.Position += new Vector2(0, -230f);
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.KillVelocityX();
                return true;
            }
            
            // All other hit types set both friction values to 1 before passing to the base class.
            mStaticFriction = 1.0f;
            mKeneticFriction = 1.0f;

            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

            return true;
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
            
            // While held, the sprite is turned a quarter turn to match the holder: +90° when the
            // holder faces right, -90° when it faces left.
            if (this.mHeld)
            {
                if (this.mTargets[this.mHeldID].FaceRight)
                {
                    mAngleModify += MathHelper.ToRadians(90f);
                }
                else
                {
                    mAngleModify -= MathHelper.ToRadians(90f);
                }
            }

            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
    }

    
}
