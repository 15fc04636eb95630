/*
 * Implements a projectile with two looks: a fire ball, or a big bullet after SetBullet. It starts
 * fixed and without gravity, showing the charge animation while fading in. SetGo launches it once:
 * it enters state go, unfixes the body, clears velocity, sets the facing and nudges it 10 units.
 * SetBullet has to come before SetGo because SetGo branches on mBullet. UpdateLogic removes the
 * projectile when it is far from the camera, frozen or below Y 1000, and keeps its trigger live
 * until GetHit marks it done.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class FireBallPawn : FighterPawn
    {
        int mSparkleAnimation;
        int mChargeAnimation;
        float mMainAnimationCounter;
        Vector2 mAddForce;
        bool mDirection = true;
        public float mSpeed = 160.0f;
        Random mRnd;
        bool mBullet;
        bool mDone;

        public void SetBullet()
        {
            // Switches to the big_bullet look and scales the body by 80/30, about 2.67. It also
            // shrinks trigger 0, the BoxTrigger added in the constructor, from 60 by 60 to 30 by
            // 30.
            mBullet = true;
            SetAnimation(1);
            mBodyGeometry.Scale = 80.0f / 30.0f;
            ((BoxTrigger)mTriggers[0]).Size = new Vector2(30,30);
        }

        public bool mDrawMe = true;

        public FireBallPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mIsWeapon = true;

            mSparkleAnimation = 16;
            mChargeAnimation = 15;

            MaxBashes = 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0, -92);

            mDamp = 1.0f;
            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;

            mCollisionResponse = false;

            mFixed = true;

            // The animation indices used below follow this order: 0 fire ball, 1 big bullet, 2
            // charge.
            AddAnimation("fire_ball", mResources);
            AddAnimation("big_bullet", mResources);
            AddAnimation("charge", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(30, 30), 1);

            mRnd = new Random(574684);

            mFighterLayer = -9166502;

            // 300 * 0.2 gives a 60 by 60 trigger with power 8.
            Trigger mTrigger = new  BoxTrigger(mPosition, new Vector2(300*0.2f, 300*0.2f), "fireball") as Trigger;
            mTriggers.Add(mTrigger);
            mTrigger.Power = 8;
            mTrigger.Enabled = true;

            mGravityEnabled = false;
            mMovementOrdering = false;

            SetFade(0.05f, 1, 1 / 30f);
            SetAnimation(2);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mMainAnimationCounter++;
            mLevelLayer = mLevelLayer;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            Vector2 mVec = mCamera.Position - mBodyGeometry.Position;
            float mDistance = mVec.Length();
            // Distance is measured from the camera position, so anything beyond 900 units, or any
            // frozen projectile, is deleted.
            if (mDistance > 900 || mFrozen)
            {
                DeleteMe = true;
            }

            if (mBodyGeometry.Position.Y > 1000)
            {
                DeleteMe = true;
            }

            mDampMultiplier = new Vector2(1.0f, 1.0f);

            // Only a fire ball in flight sheds particles. With x and y in 0..0.999, the offset
            // spans -45..45 horizontally and -60..20 vertically, and the particle drifts along the
            // normalized offset at speed 5. For x = 0.5 and y = 0.25 the offset is (0, -40) and
            // the drift is (0, -5).
            if ((mBullet == false )&& (State == "go"))
            {
                float x = mRandom.Next(0, 1000) / 1000.0f;
                float y = mRandom.Next(0, 1000) / 1000.0f;

                Vector2 mVec2 = new Vector2((x * 90) - 45, (y * 80) - 60);
                Vector2 mVec3 = mVec2 + new Vector2(0, 0);
                mVec3.Normalize();
                mParticleManager.AddParticle(mBodyGeometry.Position + mVec2, 0.15f, 100, mVec3 * 5, Vector2.Zero, false, mChargeAnimation, true, SpriteEffects.None, 0, 1.05f, new Color(255, 255, 128, 50), LevelLayer);
            }

            // The trigger is re-enabled on every update until the projectile is done; after that
            // it only shows the shield effect.
            if (mDone == false)
            {
                mTriggers[0].Enabled = true;
            }
            else
            {
                Shield(25, mSparkleAnimation, mParticleManager);
            }
        }

        public void SetGo(bool mFace)
        {
            // Once the state is go, later calls do nothing, so the launch happens once.
            if (State != "go")
            {
                if (mBullet == false)
                {
                    SetAnimation(0);
                }

                SetFade(1);
                mDrawMe = true;
                State = "go";
                mFighterLayer = 100000;

                // For either kind, tracing the branches gives a final FaceRight equal to mFace,
                // with a nudge of +10 X when mFace is true and -10 X when false. The fire ball
                // reaches this by setting the opposite facing first and restoring mFace at the
                // end.
                if (mBullet == false)
                {
                    FaceRight = !mFace;
                }
                else
                {
                    FaceRight = mFace;
                }

                mFixed = false;

                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();

                if (mBullet == false)
                {
                    if (FaceRight == false)
                    {
                        mBodyGeometry.Position += new Vector2(10, 0);
                    }
                    else
                    {
                        mBodyGeometry.Position += new Vector2(-10, 0);
                    }
                }
                else
                {
                    if (FaceRight == true)
                    {
                        mBodyGeometry.Position += new Vector2(10, 0);
                    }
                    else
                    {
                        mBodyGeometry.Position += new Vector2(-10, 0);
                    }
                }

                if (mBullet == false)
                {
                    FaceRight = mFace;
                }
            }
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Melee hits pass straight through and report false.
            if (mColliderType == "sweep" || mColliderType == "punch" || mColliderType == "combo1" || mColliderType == "combo2")
            {
                return false;
            }
            
            // After a connected or deflected report, every later hit returns false, so each
            // outcome happens only once.
            if (mDone)
            {
                return false;
            }

            if (mColliderType == "connected")
            {
                // A connected report leaves a sparkle particle and deletes the projectile at once.
                mDone = true;

                mParticleManager.AddParticle(mBodyGeometry.Position, 1, 1000, Vector2.Zero, Vector2.Zero, true, mSparkleAnimation, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                DeleteMe = true;
                mDone = true;
            }

            if (mColliderType == "deflected")
            {
                // A deflected report plays the shield sound and starts a fade with the arguments
                // 1, 0 and 1/35. GetDeadTest then reports the projectile dead once alpha reaches
                // zero.
                if (mDone == false)
                {
                    AudioManager.PlaySound("hit_shield", 1.0f, 0);
                    SetFade(1, 0, 1 / 35f);
                }
                mDone = true;
            }
            
            // Any other type, unknown tags included, returns true without changing the projectile.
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
