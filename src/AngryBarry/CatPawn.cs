/*
 * A short-lived projectile pawn that is pushed once by a given offset and floats with no gravity
 * or platform collision. It is removed by the first melee or item hit, by leaving the area around
 * the camera, or after fading out once deflected. UpdateLogic and GetHit share mDone, which
 * switches the cat from keeping its projectile trigger on to showing a shield effect. GetDeadTest
 * ties final removal to the fade reaching zero alpha.
 */
#region usings
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework.Content;
#endregion

namespace AngryBarry
{
    class CatPawn : FighterPawn
    {
        private int mSparkleAnimation;

        private float mMainAnimationCounter;

        // ANIMATION
        private Vector2 mAddForce;

        bool mForced;
        private bool mDone;
        private bool mDirection = true;

        public float mSpeed = 160;

        private System.Random mRnd;

        public CatPawn(Vector2 mPosition, Vector2 mPower, ResourceLibrary mResources) :
            base(mPosition, mResources)
        {
            mSparkleAnimation = 16;
            // mPower is not applied as a velocity: it is stored and added straight to the position
            // once, on the first UpdateLogic.
            mAddForce = mPower;
            MaxBashes = 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0f, -92);
            mDamp = 1;
            mStrikeable = true;
            mPlatformCollision = false;
            mPawnCollisionDetection = true;
            mCollisionResponse = false;

            // ------- ANIMATIONS ------------
            base.AddAnimation("cat", mResources);
            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(30, 30), 0.8f);
            // -------------------------------

            this.mRnd = new System.Random(574684);

            this.mFighterLayer = 166502;

            // This becomes mTriggers[0], and UpdateLogic enables it again on every update while
            // mDone is false.
            BoxTrigger mPowerCol = new BoxTrigger(mPosition, new Vector2(30), "projectile");
            mTriggers.Add(mPowerCol);
            mPowerCol.Enabled = true;

            mGetHitWhileNotOnFloor = true;

            mGrabable = false;

            mBloodType = 1;

            //---------------------
            mGravityEnabled = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        // ----------------------------------------------------------
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // mForced makes the constructor's offset land exactly once, on the first update.
            if (!mForced)
            {
                mForced = true;
                mBodyGeometry.Position += mAddForce;
            }

            mMainAnimationCounter++;

            // The position is captured before the base update, so the random branch below can put
            // the cat back where this update started.
            Vector2 true_pos = mBodyGeometry.Position;
            if (mBodyGeometry.Position.Y > 1000)
            {
                DeleteMe = true;

            }


            // Removed when frozen or farther than 1080 units from the camera position, e.g. a cat
            // at (0,0) with the camera at (900,700) is about 1140 away and is deleted.
            if (this.Frozen || (mCamera.Position - true_pos).Length() > 1080)
            {
                this.DeleteMe = true;
            }
            //-------------------------------------
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);



            // -----
            mDampMultiplier = new Vector2(1, 1);


            // About one update in 200 (Next returns 0 to 199), this update's movement is undone
            // and mDirection is flipped.
            if (mRnd.Next(0, 200) < 1)
            {
                mBodyGeometry.SetPosition(true_pos);

                if (this.mDirection)
                {
                    this.mDirection = false;
                }
                else
                {
                    this.mDirection = true;
                }
            }

            mDamp = 1;
            if (mCollisionTest)
            {
                mCollisionDetection = false;
            }

            // ------------------

            if (mDone == false)
            {
                // While armed, the projectile trigger stays on; once a hit or a deflection sets
                // mDone, the cat shows a shield effect with mSparkleAnimation on each update
                // instead.
                this.mTriggers[0].Enabled = true;
            }
            else
            {
                base.Shield(25, this.mSparkleAnimation, mParticleManager);

            }
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Once done, later hits are refused with false, so a cat is consumed only once.
            if (mDone)
            {
                return false;
            }

            // Any of these hit types destroys the cat at once: it spawns an effect at its
            // position, plays the light punch sound and marks itself for deletion.
            if (mColliderType == "punch" || 
                mColliderType == "combo1" || 
                mColliderType == "combo2" || 
                mColliderType == "sweep" || 
                mColliderType == "connected" ||
                mColliderType == "item" ||
                mColliderType == "powerpunch")
            {
                mDone = true;
                int s = 18;
                // A "connected" hit passes 0.5 instead of 1 to the particle and skips Acorns; the
                // other listed types also call Acorns with the attacker.
                if (mColliderType == "connected")
                {
                    SpriteEffects effects = SpriteEffects.None;
                    if (!this.mFaceRight)
                    {
                        effects = SpriteEffects.FlipHorizontally;
                    }
                    mParticleManager.AddParticle(this.mBodyGeometry.Position, 0.50f, 1000, new Vector2(0, 0), new Vector2(0, 0), true, s, true, effects, 0, this.mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                }
                else
                {
                    Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
                    SpriteEffects effects = SpriteEffects.None;
                    if (!this.mFaceRight)
                    {
                        effects = SpriteEffects.FlipHorizontally;
                    }
                    mParticleManager.AddParticle(this.mBodyGeometry.Position, 1f, 1000, new Vector2(0, 0), new Vector2(0, 0), true, s, true, effects, 0, this.mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                }

                this.PlaySound(mSoundIDLightPunch, mResources);


                // KILL OFF THIS CAT
                this.DeleteMe = true;
                mDone = true;
            }
            // A deflection does not delete the cat: the first time, it plays the shield sound and
            // starts a fade from 1 to 0 in steps of 1/35, and GetDeadTest reports it dead when
            // alpha reaches 0.
            if (mColliderType == "deflected")
            {
                if (!mDone)
                {
                    AudioManager.PlaySound("hit_shield", 1f, 0f);
                    SetFade(1, 0, 1f / 35f);
                }
                mDone = true;
            }
            // The base handler runs for every call that gets past the mDone check, including
            // collider types not listed, and the method then reports true.
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

            return true;
        }
        // ----------------------------------
        public override bool GetDeadTest()
        {
            // fade first
            if (this.mAlpha <= 0)
            {
                return true;
            }
            else
                return false;
        }
    }
}
