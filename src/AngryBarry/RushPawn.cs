/*
 * A floating enemy fighter that homes in on its target pawn, with gravity and collision turned
 * off. Each UpdateLogic picks a level layer from its perspective scale, pushes it toward the
 * target or away when escaping, and keeps it above a floor line blended between the level's two
 * depths. GetHit records how hard it was hit in mHit, and the next UpdateLogic turns that into a
 * knockback force before resetting it. When Health drops below zero it explodes, fades and becomes
 * "dead", and GetDeadTest reports it as removable once fully faded.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class RushPawn : FighterPawn
    {
        int mSparkleAnimation;
        float mMainAnimationCounter = 0;
        float mAttackDistance;
        Random mRnd;
        int mPathCounter;

        /// <summary>
        /// Midpoint of the level's lower and upper perspective scales, computed once on the first
        /// UpdateLogic; a scale below it puts the pawn on layer 0, otherwise layer 1.
        /// </summary>
        float avgp = 1f;
        bool mFoundPersp = false;

        Vector2 mStartPosition;

        /// <summary>
        /// GetHit rejects every hit while this is positive; UpdateLogic lowers it by one each
        /// frame.
        /// </summary>
        int mShieldTimer = 0;
        /// <summary>
        /// Hit strength from the last GetHit: -1 none, 1 light, 2 heavy; it is consumed and reset
        /// by the next UpdateLogic, so each hit pushes for one frame only.
        /// </summary>
        int mHit = -1;

        bool mLeaving = false;

        /// <summary>
        /// mLeaving stops UpdateLogic from turning "escape" back into "attack".
        /// </summary>
        public override void Leave()
        {
            State = "escape";
            mLeaving = true;

            base.Leave();
        }

        SwordPawn mSword;
        float mLifeCounter = 0;

        public float mSpeed = 160;
        #region constructor

        public RushPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mSparkleAnimation = 16;

            mHealthBar = true;

            Health = 15;
            MaxHealth = Health;
            AsWeaponSize = 140;

            mFighterLayer = 30;
            HoldOffset = new Vector2(0, -123);

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            mGeometryCollisionDetection = false;

            AddAnimation("rush", mResources);
            

            mFixed = false;

            mBodyGeometry = new Box(mPosition, new Vector2(74, 168), 1.75f);

            mRnd = new Random(574684);
            // Adds 0 to 9 through the base class generator, so each pawn keeps a slightly
            // different distance.
            mAttackDistance = 110 + mRandom.Next(0, 10);
            State = "attack";

            mHealthBarAdjust = new Vector2(0, -70);

            mStartPosition = mPosition;

            mGrabable = false;
            mGetHitTestLayer = false;

            this.mGetHitWhileNotOnFloor = true;

            this.mMovementOrdering = false;

            // Trigger named "mace" sits 100 units to the right of the body, 20 units in size.
            Trigger t = new BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(20), "mace");
            t.SubPosition = new Vector2(100, 0);
            mTriggers.Add(t);

            mGravityEnabled = false;

            SetFade(1);

            mBloodType = 1;
        }

        #endregion

        public float AttackDistance
        {
            get { return mAttackDistance; }
            // The stored value is the given one plus 0 to 9, so reading it back may differ:
            // setting 100 yields 100 to 109.
            set { mAttackDistance = value + mRandom.Next(0, 10); }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }
        public override void UpdateLogic(
            GameTime mGameTime,
            Level mLevel,
            Dictionary<string, int> mSettings,
            Camera mCamera,
            ParticleManager mParticleManager,
            ResourceLibrary mResources,
            List<Pawn> mLocalPawns)
        {
            // The cast requires an AngryBarryLevel. Example: scales 0.6 and 1.0 give avgp 0.8.
            if (!mFoundPersp)
            {
                mFoundPersp = true;
                avgp = ((AngryBarryLevel)mLevel).mLowerLevelScale + ((AngryBarryLevel)mLevel).mUpperLevelScale;
                avgp *= 0.5f;
            }

            // Scale from before this frame's easing; it also sets the floor line below.
            float p = mBodyGeometry.PerspectiveScale;
            if (p < avgp)
            {
                mLevelLayer = 0;

               
            }
            else
            {
                mLevelLayer = 1;
            }

            SetAnimation(0);

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // Without a prior Leave, "escape" and "struck" fall back to "attack", so a sweep's
            // "struck" lasts only until this point.
            if (State == "escape" || State == "struck")
            {
                if (!mLeaving)
                {
                    State = "attack";
                }
            }

            if (State == "attack" || State == "escape")
            {
                if (Health >= 0)
                {
                    Vector2 vToTarget = (TargetPawn.Position
                        + new Vector2(0f, -45f) - mBodyGeometry.Position);

                    // Beyond 2560 units (64 * 40) the pawn flags itself for deletion but still
                    // moves this frame.
                    if (vToTarget.Length() > 64 * 40)
                    {
                        DeleteMe = true;
                    }

                    vToTarget.Normalize();

                    // Escaping reverses the direction and scales it by 6, giving a homing force of
                    // 3300 away from the target.
                    if (State == "escape") { vToTarget *= -6f; ; }

                    mDampMultiplier = new Vector2(0.9f);

                    // A light hit pushes with 50000 and a heavy one with 150000 against vToTarget;
                    // while escaping vToTarget is already reversed and scaled by 6, so the push
                    // points toward the target and is six times larger.
                    if (mHit == -1)
                    {
                        Force = vToTarget * 550f;
                    }
                    else
                    {
                        if (mHit == 1)
                        {

                            Force = -vToTarget * 50000;
                        }
                        else
                        {
                            Force = -vToTarget * 150000;
                        }
                    }

                    // Closes 3.5% of the scale gap per frame: own 0.8 and target 1.0 become 0.807.
                    mBodyGeometry.PerspectiveScale += (TargetPawn.mBodyGeometry.PerspectiveScale -
                        mBodyGeometry.PerspectiveScale) * 0.035f;
                }
            }

            AngryBarryLevel lvl = (AngryBarryLevel)mLevel;
            float p1 = (p - lvl.mLowerLevelScale) / (lvl.mUpperLevelScale - lvl.mLowerLevelScale);
            float y1 = lvl.mLowerLevelPosition - 150;
            float y2 = lvl.mUpperLevelPosition - 150;
            float y = MathHelper.Lerp(y1, y2, p1);

            // Below the line the pawn is snapped onto it, loses vertical speed and is lifted 3
            // units so the next frame starts just above.
            if (mBodyGeometry.Position.Y > y)
            {
                mBodyGeometry.Position = new Vector2(mBodyGeometry.Position.X, y);
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.Position += new Vector2(0.0f, -3);
            }

            // Inside this branch Health is always below zero, so mAnimSpeed is 2: a large
            // explosion (scale 2.2) spawns every second frame, and explosion sounds run each frame
            // from the counter.
            if (Health < 0)
            {
                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();

                int mAnimSpeed = 8;
                if (Health < 0)
                {
                    mAnimSpeed = 2;
                }

                if (Health < 0)
                {
                    ExplosionSounds(mMainAnimationCounter);
                }

                if (mMainAnimationCounter % mAnimSpeed == 0)
                {
                    int mExplosion = mExplosionBlueAnim;
                    float mScale = 1f;
                    if (Health < 0) { mExplosion = mExplosionAnim; mScale = 2.2f; }
                    float mX = (float)(mRandom.Next(0, 200) - 100);
                    float mY = (float)(mRandom.Next(0, 200) - 100);

                    // Random direction, length 0 to 139, then moved 40 up, so blasts cluster
                    // around the upper body.
                    Vector2 mSpot = new Vector2(mX, mY);
                    mSpot.Normalize();
                    mSpot *= (float)mRandom.Next(0, 140);
                    mSpot -= new Vector2(0, 40);

                    mParticleManager.AddParticle(mBodyGeometry.Position + mSpot,
                        mScale, 100f, Vector2.Zero, Vector2.Zero, true, mExplosion, true, SpriteEffects.None, 0f,
                        mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                }
            }

            if (Health < 0)
            {
                // Runs only on entering "dead": stops motion, disables strikes and starts a fade
                // from 1 to 0 with a step of 0.008333334 (1/120).
                if (State != "struck" && State != "dead")
                {
                    mBodyGeometry.KillVelocityX();
                    mBodyGeometry.KillVelocityY();
                    mStrikeable = false;
                    if (State != "dead")
                    {
                        SetFade(1f, 0f, 0.008333334f);
                    }

                    State = "dead";
                }
            }

            mShieldTimer--;

            mMainAnimationCounter++;

            mHit = -1;
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // False means the hit was not taken (shield active or fireball); otherwise the result
            // is true even when the base class rejects the hit. A "nuke" counts as a punch.
            if (mShieldTimer > 0) { return false; }
            if (mColliderType == "nuke") { mColliderType = "punch"; }
            if (mColliderType == "fireball") { return false; }

            bool mHitGood = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            if (!mHitGood) { return true; }

            // Heavy attacks cost 2 health, punches and sweeps 1. From 15, fifteen punches reach 0
            // and the sixteenth reaches -1, which triggers death.
            if (mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "powerpunch" || mColliderType == "item")
            {
                Health -= 2;
                mHit = 2;
            }

            if (mColliderType == "punch")
            {
                mShakeTime = -1;
                Health -= 1;
                mHit = 1;
            }

            if (mColliderType == "sweep")
            {
                mLastHitTimer = 0;
                PlayHitSound(mResources);
                mShakeTime = -1;
                Health -= 1;
                mHit = 1;
                // A sweep also sets "struck" and tells the attacker it "connected", with zero
                // power.
                this.State = "struck";
                mColliderPawn.GetHit(this, "connected", 0, Vector2.Zero, 1, mResources, mParticleManager);
            }
            return true;
        }

        public override bool GetDeadTest()
        {
            // Removal waits until the death fade has brought alpha to zero.
            if (mAlpha <= 0 && State == "dead") { return true; }
            return false;
        }
        public override void Draw(
            SpriteBatch mSpriteBatch,
            bool mToTarget,
            float mZoomModify,
            float mAngleModify,
            Camera mCamera,
            ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // Only the health bar is drawn in the UI pass.
            DrawHealth(mSpriteBatch, mCamera, mResources);
           
        }
    }
}
