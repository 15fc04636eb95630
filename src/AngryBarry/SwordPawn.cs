/*
 * Defines a short-lived thrown projectile. It spawns pinned in place with collision off and plays
 * a start animation. Once its state becomes "stop", it is released and pushed sideways by a force
 * tied to gravity while its "fireball" trigger is live. The first "connected" or "deflected" hit
 * fades it out and turns the trigger off, and melee hit types are refused. It asks to be deleted
 * when it is more than 900 units from the camera or below Y 1000, and GetDeadTest reports it dead
 * once the fade reaches 0.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class SwordPawn : FighterPawn
    {
        int[] mChargeAnimation;

        float mMainAnimationCounter = 0.0f;
        public float mSpeed = 160f;

        ParticleManager mParticleManager;

        Vector2 mAddForce;

        bool mDirection = true;
        System.Random mRnd;

        /// <summary>
        /// Set by the first "connected" or "deflected" hit; after that the trigger stays off and
        /// every hit is refused.
        /// </summary>
        bool mHit;

        public SwordPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;

            MaxBashes = 6;
            AsWeaponSize = 140f;
            HoldOffset = new Vector2(0.0f, -92.0f);
            mDamp = 0.9f;

            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            mCollisionDetection = false;

            AddAnimation("sword", mResources);

            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(30, 20), 1.0f);

            mRnd = new Random(574684);

            mFighterLayer = 9166502;
            // Starts pinned; only the "stop" state releases it.
            mFixed = true;
            
            // Create an attacksweep.
            Trigger mSweep = new BoxTrigger(mPosition, new Vector2(60, 60), "fireball");
            // Trigger index 0, enabled with power 3 at creation but switched off on every update
            // outside the "stop" state.
            mTriggers.Add(mSweep);
            mSweep.Enabled = true;
            mSweep.Power = 3f;

            mChargeAnimation = mResources.GetAnimation("charge").mFrameGraphics;


            State = "start";
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }


        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            this.mParticleManager = mParticleManager;
            mDamp = 0.9f;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            

            float mLength = (mCamera.Position - mBodyGeometry.Position).Length() ;

            // Distance is measured from the camera position; either test sets DeleteMe, and
            // nothing here clears it again.
            if (mLength > 900f)
            {
                DeleteMe = true;
            }
            if(mBodyGeometry.Position.Y > 1000f)
            {
                DeleteMe = true;
            }

            mDampMultiplier = new Vector2(1f, 1f);


            // Initial thrower.
            if (State == "start")
            {
                // Runs on the first update only: the animation starts with "stop" passed to
                // SetAnimation, the state moves to "enter", and velocity is zeroed so the sword
                // hangs in place.
                SetAnimation(0, 0, 0.9f, "stop");
                State = "enter";
                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();
            }

            if (State == "stop")
            {
                // Holds the animation counter at 31 on every update while the sword flies.
                MainAnimationCounter = 31f;

                mFixed = false;

                // The push is 2.2 times the gravity Y component, negated when facing right; for a
                // gravity Y of 9 that is -19.8 facing right and 19.8 facing left, added as a force
                // every update.
                float mDirection = -mGravity.Y;
                if (!FaceRight)
                {
                    mDirection = mGravity.Y;
                }
                Force += new Vector2(mDirection * 2.2f, 0f);
            }

            if (State == "stop")
            {
                if (mHit == false)
                {
                    mTriggers[0].Enabled = true;
                }
                else
                {
                    mTriggers[0].Enabled = false;
                }
            }
            else
            {
                mTriggers[0].Enabled = false;
            }
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Microsoft.Xna.Framework.Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Returning false for these melee types, and for any hit after the first, leaves the
            // sword unaffected.
            if (mColliderType == "sweep" || mColliderType == "punch" || mColliderType == "combo1" || mColliderType == "combo2")
            {
                return false;
            }
            if (mHit == true)
            {
                return false;
            }
            if (mColliderType == "connected")
            {

                if (mHit == false)
                {
                    // Fades alpha from 1 to 0 in steps of 1/35, after which GetDeadTest reports
                    // the sword dead; other hit types return true with no change.
                    SetFade(1f, 0f, 1f / 35f);
                }
                mHit = true;
            }
            if (mColliderType == "deflected")
            {
                if (mHit == false)
                {
                    SetFade(1f, 0f, 1f / 35f);
                }
                mHit = true;
            }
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
    }
}
