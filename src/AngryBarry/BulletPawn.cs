/*
 * A projectile that flies without gravity. It is removed when it leaves the play area or is
 * punched, or it fades out after being deflected. The constructor stores the power vector, and the
 * first UpdateLogic adds it to the position once. While the bullet is not done, its "projectile"
 * trigger stays enabled. GetHit sets mDone on attacks and deflections; after that, later hits are
 * refused and each update plays a shield effect. GetDeadTest reports the bullet dead once its
 * alpha reaches zero.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class BulletPawn : FighterPawn
    {
        int mSparkleAnimation, mMainAnimationCounter;
        bool mDirection = true;
        public float mSpeed = 160f; 
        Vector2 mAddForce;
        bool mForced;
        System.Random mRnd;
        bool mDone;
        
        public BulletPawn(Vector2 mPosition, Vector2 mPower, ResourceLibrary mResources):base(mPosition, mResources)
        {
            
            mSparkleAnimation = 16;
            MaxBashes = 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0, -92);
            mDamp = 1f;
            mStrikeable = true;
            mPlatformCollision= false;
            mPawnCollisionDetection = true;
            mCollisionResponse = false;


            AddAnimation("bullet", mResources);

            // 30 × 0.8 / 3.2 = 7.5 per side, and the same 3.2 is passed as the third argument.
            mBodyGeometry = new Box(mPosition, new Vector2(30f, 30f) * 0.8f / 3.2f, 3.2f);

            mRnd = new System.Random(574684);

            mFighterLayer = 166502;
            
            // The trigger is 15 by 15 (half of 30). It must stay at index 0, because UpdateLogic
            // and GetHit reach it as mTriggers[0].
            Trigger mIndicator = new BoxTrigger(mPosition, new Vector2(30, 30) * 0.5f, "projectile");
            mTriggers.Add(mIndicator);
            mIndicator.Enabled = true;
            mGetHitWhileNotOnFloor = true;
            mGrabable = false;
            mBloodType = 3;
            mIsWeapon = true;
            // Applied once, as a single displacement, on the first UpdateLogic.
            mAddForce = mPower;
            mGravityEnabled = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);

        }

        public override void UpdateLogic(Microsoft.Xna.Framework.GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            if (!this.mForced)
            {
                mForced = true;
                mBodyGeometry.Position += mAddForce;
            }
            mMainAnimationCounter++;

            Vector2 mPos = mBodyGeometry.Position;

            // The bullet is removed when below Y 1000, when frozen, or when farther than 1080 from
            // the camera.
            if (mBodyGeometry.Position.Y > 1000)
            {
                DeleteMe = true;
            }

            if (Frozen || (mCamera.Position - mPos).Length() > 1080)
            {
                DeleteMe = true;
            }

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);
            mDampMultiplier = new Vector2(1f, 1f);



            // Next(0, 200) < 1 holds only for 0, so in about 1 update in 200 the bullet goes back
            // to the position it had before base.UpdateLogic, and mDirection is flipped.
            if (mRnd.Next(0, 200) < 1)
            {
                mBodyGeometry.SetPosition(mPos);
                if (mDirection)
                {
                    mDirection = false;
                }
                else
                {
                    mDirection = true;
                }

                
                
            }

            mDamp = 1f;

            // Once mCollisionTest is set, collision detection is switched off.
            if (mCollisionTest)
            {
                mCollisionDetection = false;
            }

            if (!mDone)
            {
                mTriggers[0].Enabled = true;
            }
            else 
            {
                // After mDone, the trigger is no longer re-enabled each frame, and the shield
                // effect plays instead.
                Shield(25f, mSparkleAnimation, mParticleManager);

            }
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Once the bullet is done, every later hit is refused.
            if (mDone)
            {
                return false;
            }

            // Only these attack types destroy the bullet. Any other type falls through and still
            // returns true.
            if (mColliderType == "punch" || mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "sweep" || mColliderType == "connected" || mColliderType == "item" || mColliderType == "powerpunch")
            {
                mDone = true;
                Vector2 mOffset = new Vector2(0, -15);
                int mID = mExplosionHumanAnim;

                // "connected" hits use explosion particle type 2; all other types use type 1.
                if (mColliderType == "connected")
                {
                    mParticleManager.AddParticle(mBodyGeometry.Position + mOffset, 2, 1000, Vector2.Zero, Vector2.Zero, true, mID, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                }
                else
                {
                    mParticleManager.AddParticle(mBodyGeometry.Position + mOffset, 1, 1000, Vector2.Zero, Vector2.Zero, true, mID, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                }

                float mFlip = 1f;
                if (!this.FaceRight)
                {
                    mFlip = -1f;
                }
                // Sends a "blood" hit back to the attacker, passing the trigger position and a ±1
                // facing sign in the normal and depth slots.
                mColliderPawn.GetHit(this, "blood", 0, mTriggers[0].Position, mFlip, mResources, mParticleManager);

                PlaySound(mSoundIDLightPunch, mResources);
                // Deletion is immediate, so no fade-out follows a punch.
                DeleteMe = true;
                mDone = true;
            }

            // A deflection does not delete the bullet. It plays the shield sound and fades alpha
            // from 1 to 0 in steps of 1/35, about 35 updates, after which GetDeadTest returns
            // true. The sound and the fade run only on the first such hit.
            if (mColliderType == "deflected")
            {
                if (!mDone)
                {
                    AudioManager.PlaySound("hit_shield", 1f, 0f);
                    SetFade(1f, 0f, 1f / 35f);
                    
                } 
                mDone = true;
            }

            return true;
        }
        public override bool GetDeadTest()
        {
            if (mAlpha <= 0f)
            {
                return true;
            }

            return false;
        }
    }
}
