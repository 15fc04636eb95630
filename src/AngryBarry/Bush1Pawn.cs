/*
 * Controls an enemy bush. After 80 updates it walks back and forth within 350 units of the camera
 * with pawn and platform collisions off, and it takes damage from a fixed set of hit types. Once
 * its health drops below zero, it fades out amid explosions, fires a level trigger and removes
 * itself. UpdateLogic runs the state handling each update, GetHit filters and applies damage, and
 * Draw moves the health bar according to state. GetHit reads mCharge and mHitTimer, which
 * UpdateLogic changes, so hits during a charge or while the hit timer is positive are ignored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;
using TelneRia;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class Bush1Pawn : FighterPawn
    {
        int mSparkleAnimation = 16;

        // Main animation counter
        float mMainAnimationCounter;

        // Distance xp for current attack type
        float mAttackDistance;

        // Random generator
        Random mRnd;

        public float mSpeed = 160;

        bool mEntered;
        bool mCharge;

        BoxTrigger mAttackTrigger;

        // Used to check if we've landed
        bool mLastOnFloor;

        int mDeathTimer;
        int mIdleCounter;

        string mHitType = "";

        int mHitTimer;
        int mCounter;

        public Bush1Pawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mSparkleAnimation = 16;
            mHealthBar = true;
            // Health must go below zero, not just reach zero, before the death branch runs. For
            // example, powerpunch (10) then combo1 (6) leaves exactly 0 and the bush is still
            // alive.
            Health = 16;
            MaxHealth = 16;

            AsWeaponSize = 140;

            mFighterLayer = 30;
            HoldOffset = new Vector2(0, -123f);

            // Platform collision, pawn-to-pawn collision and collision response are all turned off
            // for this pawn.
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            // The same walk animation is registered five times, so indices 0 to 4 all show it;
            // SetAnimation(2) here and SetAnimation(0) in UpdateLogic play the same frames.
            AddAnimation("bush_1_walk", mResources);
            AddAnimation("bush_1_walk", mResources);
            AddAnimation("bush_1_walk", mResources);
            AddAnimation("bush_1_walk", mResources);
            AddAnimation("bush_1_walk", mResources);
            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(60, 86), 2f);
            mRnd = new Random(574684);

            mAttackDistance = 320f;

            State = "walk";

            mHealthBarAdjust = new Vector2(0, -85f);

            mGrabable = false;

            // A 170-unit square trigger of type "electric" centered on the body (zero
            // sub-position). GetHit also refuses hits whose type is "electric".
            mAttackTrigger = new BoxTrigger(mPosition, new Vector2(170), "electric");

            mAttackTrigger.SubPosition = new Vector2();

            mTriggers.Add(mAttackTrigger);

            SetAnimation(2);
            State = "walk";
            mBloodType = 1;
            FaceRight = true;
            mReverseBlood = true;

        }
        public float AttackDistance
        {
            get { return mAttackDistance; }
            // The setter adds a random 0 to 9 (Next's upper bound is exclusive), so the stored
            // value can be up to 9 above the one assigned.
            set { mAttackDistance = value + mRandom.Next(0, 10); }
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel,
            Dictionary<string, int> mSettings,
            Camera mCamera, ParticleManager mParticleManager,
            ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mCounter++;
            // Captured before the base update so it holds the previous update's floor contact.
            mLastOnFloor = mOnFloor;
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // Pawn minus camera: negative X means the bush is left of the camera.
            Vector2 mVectorPath = mBodyGeometry.Position - mCamera.Position;

            if (mHitTimer > 0)
            {
                // mHitTimer is decremented once per update at the end, so shield sparkles show
                // only while it is still positive.
                Shield(150f, 0.4f, mSparkleAnimation, mParticleManager);
            }

            if (State == "struck")
            {
                mStaticFriction = 1f; mKeneticFriction = 1f;
            }


            // This pawn has no escape behavior, so "escape" is turned straight back into "walk".
            if (State == "escape")
            {
                State = "walk";
            }

            // mMainAnimationCounter starts at 0 and only rises, so the bush stands still until its
            // counter passes 80.
            if (State == "walk" && mMainAnimationCounter > 80)
            {
                float mWalkSpeed = 5.5f;
                if (mOnFloor)
                {
                    SetAnimation(0);
                    mStaticFriction = 0f;
                    mKeneticFriction = 0f;
                    // The patrol keeps the bush within 350 units on either side of the camera.
                    // Facing right, it moves left until it is 350 units left of the camera, then
                    // flips and moves right until it is 350 units to the right. Each flip clears
                    // mIdleCounter and mCharge.
                    if (FaceRight)
                    {
                        if (mVectorPath.X > -350)
                        {
                            MoveLeft(mWalkSpeed, mGameTime);
                        }
                        else
                        {
                            FaceRight = !FaceRight; mIdleCounter = 0;
                            mCharge = false;
                        }
                    }
                    else
                    {
                        if (mVectorPath.X < 350)
                        {
                            MoveRight(mWalkSpeed, mGameTime);
                        }
                        else
                        {
                            FaceRight = !FaceRight; mIdleCounter = 0;
                            mCharge = false;
                        }
                    }
                }
            }

            // Health below zero triggers death once, and a struck pawn waits until it leaves that
            // state. The fade runs alpha from 1 to 0 at 1/120 per step, which takes 120 updates.
            if (Health < 0 && State != "struck" && State != "dead")
            {
                mStrikeable = false;
                if (State != "dead")
                {
                    SetFade(1f, 0f, 1f / 120f);
                }
                State = "dead";
            }

            if (State == "dead")
            {
                // Both the fade and the 400-update delay must finish, so removal and the
                // "bush_1_dead" trigger come after at least 401 dead updates.
                if (mAlpha < 0.001f && mDeathTimer > 400)
                {
                    ((AngryBarryLevel)mLevel).Trigger("bush_1_dead", mSettings, mCamera, mResources);
                    DeleteMe = true;
                }
                mDeathTimer++;
            }
            // While dying and still visible, metric is 1, so an explosion particle spawns on every
            // update, at scale 2.
            if (Health < 0 && mAlpha > 0.01f)
            {
                int metric = 8;
                if (Health < 0)
                {
                    metric = 1;
                }

                if (Health < 0)
                {
                    ExplosionSounds(mMainAnimationCounter);
                }

                if (mMainAnimationCounter % metric == 0)
                {
                    int explosionAnim = mExplosionBlueAnim;
                    if (Health < 0)
                    {
                        explosionAnim = mExplosionAnim;
                    }
                    float x = (float)mRandom.Next(0, 200) - 100;
                    float y = (float)mRandom.Next(0, 200) - 100;

                    // A random direction is scaled to a radius of 0 to 139 units, then shifted 40
                    // units up (negative Y) from the body position.
                    Vector2 mOffset = new Vector2(x, y);
                    mOffset.Normalize();
                    mOffset *= mRandom.Next(0, 140);

                    mOffset -= new Vector2(0, 40);

                    float mScaleDelta = 1f;
                    if (Health < 0)
                    {
                        mScaleDelta = 2f;
                    }

                    mParticleManager.AddParticle(mBodyGeometry.Position + mOffset, mScaleDelta, 1000, new Vector2(), new Vector2(), true,
                                     explosionAnim, true, SpriteEffects.None,
                                     0f, this.mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                }
            }
            
            mHitTimer--;
            mMainAnimationCounter++;
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // These types, an active charge or a positive hit timer make the bush ignore the hit
            // and report false.
            if (mColliderType == "electric" || mColliderType == "deflected" || mColliderType == "connected")
            {
                return false;
            }

            if (mCharge)
            {
                return false;
            }

            if (mHitTimer > 0)
            {
                return false;
            }

            // A sweep is handled as a punch from here on, including in the base call.
            if (mColliderType == "sweep")
            {
                mColliderType = "punch";
            }

            bool mIsHit = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            if (!mIsHit)
            {
                // A hit the base rejects still returns true but applies no damage here.
                return true;
            }

            // Damage applies only while strikeable and on the floor: item 4, combo1 6, combo2 4,
            // powerpunch 10, nuke 100. A punch takes no health here and only sets mShakeTime to
            // -1.
            if (mStrikeable && mOnFloor)
            {
                if (mColliderType != "connected" && mColliderType != "deflected")
                {
                    mHitType = mColliderType;
                }


                if (mColliderType == "punch")
                {
                    mShakeTime = -1;
                    Health = Health;
                }

                if (mColliderType == "item")
                {
                    Health -= 4;
                }
                else if (mColliderType == "combo1")
                {
                    AudioManager.PlaySound("doing", 1, 0);
                    Health -= 6;
                }
                else if (mColliderType == "combo2")
                {
                    AudioManager.PlaySound("doing", 1, 0);
                    Health -= 4;
                }
                else if (mColliderType == "powerpunch")
                {
                    AudioManager.PlaySound("doing", 1, 0);
                    Health -= 10;
                }
                else if (mColliderType == "nuke")
                {
                    AudioManager.PlaySound("doing", 1, 0);
                    Health -= 100;
                }
            }
            return true;
        }
        public override bool GetDeadTest()
        {
            // Always false; death is handled by the Health checks in UpdateLogic.
            return false;
        }
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The bar sits higher (-145) while attacking or airborne and at -85 otherwise.
            if (State == "attack" || !mOnFloor)
            {
                mHealthBarAdjust = new Vector2(0, -145);
            }
            else
            {
                mHealthBarAdjust = new Vector2(0, -85);
            }
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);

        }
        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // Only the health bar is drawn in the UI pass; the base DrawUI is not called.
            DrawHealth(mSpriteBatch, mCamera, mResources);
        }
    }
}
