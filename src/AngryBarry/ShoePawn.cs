/*
 * Implements a heavy shoe weapon that turns into a sweeping object after it has been held. Holding
 * it arms mSweep. After release, a box trigger tagged "sweep" is enabled at its position while it
 * is airborne, not held and moving faster than 0.2 horizontally. A "connected" hit while armed
 * stops its horizontal motion, disarms it and plays impact sounds, and the next UpdateLogic
 * disables the trigger. Landing plays a clang and adds a particle at each side.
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
    class ShoePawn : FighterPawn
    {
        private bool mDirection = true;

        private int[] mSparkleAnimation;

        private float mMainAnimationCounter;

        public float mSpeed = 160.0f;

        private Vector2 mAddForce;
        Random mRnd;

        bool mSweep;
        public ShoePawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;
            mIsWeapon = true;

            MaxBashes = 6000000;

            AsWeaponSize = 262.5f;
            HoldOffset = new Vector2(0, -188);

            mStrikeable = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("shoe", mResources);
            mBodyGeometry = new Box(mPosition, new Vector2(200, 128), 1.0f);
            mRnd = new Random(574684);

            mFighterLayer = 10;

            mRotateHeld = true;

            mBodyGeometry.PerspectiveScale = 1.08f;

            mLevelLayer = 1;

            mPlatformCollision = true;

            // The trigger shares the body's size and starts disabled; UpdateLogic reaches it as
            // mTriggers[0], so it relies on being the first trigger in the list.
            Trigger mSweepTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");

            mTriggers.Add(mSweepTrigger);


        
           

            mSweepTrigger.Enabled = false;
        

            mGetHitTestLayer = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {

            base.GetResources(mResources);
        }

        public override void UpdateLogic(Microsoft.Xna.Framework.GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, Engine.ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mMainAnimationCounter += 1.0f;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);


            float vx = (float)Math.Abs(mBodyGeometry.Velocity.X);

            // The trigger follows the body only under all four conditions; arming happens below,
            // so the update in which the shoe is held does not enable it.
            if(!mOnFloor && !mHeld && vx > 0.2f && mSweep)
            {

                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }

            if(mHeld)
            {
                mSweep = true;
            }


            // A disarmed shoe always has the trigger off; an armed shoe that lands keeps any
            // enabled trigger at its last position until disarmed.
            if(!mSweep)
            {
                mTriggers[0].Enabled = false;
            }
            mDampMultiplier = new Vector2(1.0f, 1.0f);

            // mAddForce is applied once and then cleared, so extra force lasts a single update.
            Force += mAddForce;

            if (mAddForce.Length() > 1)
            {
                mAddForce = new Vector2();
            }
            mAddForce = new Vector2();

            if(mOnFloor && !mWasOnFloor)
            {
                PlaySound(mSoundIDClang1, mResources);
             
                Vector2 mPos = mBodyGeometry.Position;
                // The spawn point moves down by Size.Y/Scale − 70, which is 58 with the
                // constructor's 128 and 1.0, and the two particles sit ±Size.X/Scale (±200) to
                // each side, the right one mirrored.
                mPos.Y += mBodyGeometry.Size.Y / mBodyGeometry.Scale - 70;
                float mAdSize = mBodyGeometry.Size.X / mBodyGeometry.Scale;
                mParticleManager.AddParticle(mPos - new Vector2(mAdSize, 0), 0.3f, 60.0f, new Vector2(), -mGravity * 0.5f, true, 14, true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                mParticleManager.AddParticle(mPos + new Vector2(mAdSize, 0), 0.3f, 60.0f, new Vector2(), -mGravity * 0.5f, true, 14, true, SpriteEffects.FlipHorizontally, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
            }
        }
     
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, Engine.ParticleManager mParticleManager)
        {
            if (mColliderType == "vanish")
            {
                SetFade(1.0f, 0.0f, 1.0f / 120.0f);
            }

            if(mColliderType == "connected")
            {
                // Only the first connection after arming counts: horizontal velocity is zeroed and
                // mSweep cleared, so the next UpdateLogic turns the trigger off.
                if(mSweep)
                {
                    mBodyGeometry.KillVelocityX();
                    mSweep = false;

                    PlaySound(mSoundIDClang1, 0.5f, mResources);
                    PlaySound(mSoundIDEnemyHitHard, mResources);
                }
            }

            // Every hit, whatever its type, sets both frictions to 1 before the base handles it.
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
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
    }
}
