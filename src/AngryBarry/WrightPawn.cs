/*
 * Runs a flying enemy that starts fully faded out and waits in "appear" until no AgentPawn or
 * CatLadyPawn pawns remain, or 600 updates pass, then fades in and attacks. While attacking it
 * traces a figure-eight around its spawn point, spawns a sword pawn every 100 updates, and holds
 * still while that sword's State is anything but "stop". GetHit scores hits only in the attack
 * state and starts a short shield after heavy hits; mShieldTimer is shared by both methods. Health
 * below zero starts a fade-out, raises a level trigger, and GetDeadTest then reports death once
 * the pawn is fully transparent.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;

namespace AngryBarry
{
    class WrightPawn : FighterPawn
    {
        int mSparkleAnimation = 16;

        public float mSpeed = 160;

        /// <summary>
        /// Counts updates; the sword timing and the explosion spacing are taken from it.
        /// </summary>
        float mMainAnimationCounter = 0.0f;

        TelneRia.Engine.ParticleManager mParticleManager;

        float mAttackDistance;

        // Random
        System.Random mRnd;

        int mPathCounter = 0;
        /// <summary>
        /// Centre of the flight path; each attack update sets the body position as an offset from
        /// it.
        /// </summary>
        Vector2 mStartPosition;

        /// <summary>
        /// Set by heavy hits and decremented every update; while positive, GetHit ignores hits and
        /// the shield is drawn.
        /// </summary>
        int mShieldTimer = 0;

        /// <summary>
        /// Most recent sword spawned; its State decides whether the flight path pauses.
        /// </summary>
        SwordPawn mSword;

        /// <summary>
        /// Counts updates spent in "appear", so the pawn shows up after 600 even if other enemies
        /// remain.
        /// </summary>
        float mLifeCounter = 0;

        public WrightPawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            mHealthBar = true;
            Health = 10;
            MaxHealth = 10;

            AsWeaponSize = 140;

            mFighterLayer = 30;

            HoldOffset = new Vector2(0, -123);

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            // Collision is off and mFixed is set because the position is written directly from the
            // path rather than moved by physics.
            mGeometryCollisionDetection = false;

            AddAnimation("revwright_fly", mResources);

            mFixed = true;

            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(74, 168), 1.75f);

            mRnd = new System.Random(574684);

            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "appear";

            mHealthBarAdjust = new Vector2(0, -30);

            mStartPosition = mPosition;

            mGrabable = false;

            mGetHitTestLayer = false;
            // Lets hits land even though this pawn never stands on a floor.
            mGetHitWhileNotOnFloor = true;

            TelneRia.Engine.LevelGeometry.Trigger t1 = new TelneRia.Engine.LevelGeometry.BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(20, 20), "mace");
            t1.SubPosition = new Vector2(100, 0);
            mTriggers.Add(t1);

            // Starts invisible; the appear block fades it in, and the attack block waits until
            // Fading is false.
            SetFade(0);

            mBloodType = 1;
        }

        public float AttackDistance
        {
            get { return mAttackDistance; }
            set
            {
                // Adds a random 0 to 9 to the assigned value, the same spread the constructor
                // uses.
                mAttackDistance = value + mRandom.Next(0, 10);
            }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            this.mParticleManager = mParticleManager;

            // Animation
            SetAnimation(0);
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);


            // Head back if someone if you're escaping!
            if (State == "escape")
            {
                State = "attack";
            }

            // Shield
            if (mShieldTimer > 0 || Health < 0)
            {
                Shield(100, mSparkleAnimation, mParticleManager);
            }


            // Attack
            if (State == "attack" && Fading == false)
            {
                bool mSwordActive = true;
                // A sword counts as active unless it exists and its State is not "stop"; the
                // flight path pauses while a sword is still moving.
                if (mSword != null && mSword.State != "stop")
                {
                    mSwordActive = false;
                }


                if (mSwordActive)
                {
                    // Path
                    float mAmt = (float)mPathCounter * 1.4f;
                    float mX = (float)Math.Sin(-mAmt * 0.01f) * 500;
                    float mY = (float)Math.Sin(-(mAmt * 2.0f) * 0.01f) * 140;
                    Vector2 mAppendPos = new Vector2(mX, mY);
                    mBodyGeometry.Position = mStartPosition + mAppendPos;
                    mPathCounter++;

                    // Facing comes from the body's X velocity, not from the change in position.
                    if (mBodyGeometry.Velocity.X < 0)
                    {
                        FaceRight = true;
                    }
                    else
                    {
                        FaceRight = false;
                    }
                }

                // Sword
                if ((mMainAnimationCounter % 100) == 98)
                {
                    Vector2 mAppendSwordPosition = new Vector2(-100, -70);
                    if (FaceRight == false)
                    {
                        mAppendSwordPosition = new Vector2(100, -70);
                    }

                    AudioManager.PlaySound("sword", 0.24f, 0.8f);

                    SwordPawn mNewSword = new SwordPawn(mBodyGeometry.Position + mAppendSwordPosition, mResources);
                    mLocalPawns.Add(mNewSword);

                    mSword = mNewSword;

                    mSword.FaceRight = FaceRight;
                }
            }

            // Appear....
            if (State == "appear")
            {
                // Fades in over steps of 1/60 once the counted enemies are gone or the life
                // counter passes 600.
                int mCount = mLevel.CountPawnsOfType("AgentPawn") + mLevel.CountPawnsOfType("CatLadyPawn");

                if (mCount <= 0 || mLifeCounter > 10 * 60)
                {
                    SetFade(0, 1, 1 / 60.0f);
                    State = "attack";
                }

                mLifeCounter++;
            }


            // Particles
            if (Health < 5)
            {
                // Below 5 health, blue explosions spawn every 8 updates; below 0 they switch to
                // the regular explosion at scale 1.4 every 3 updates, with sounds.
                int mAddSpeed = 8;
                if (Health < 0)
                {
                    mAddSpeed = 3;
                }

                if (Health < 0)
                {
                    ExplosionSounds(mMainAnimationCounter);
                }

                if (mMainAnimationCounter % mAddSpeed == 0)
                {
                    int mAppendExplosionAnim = mExplosionBlueAnim;
                    float mScale = 1.0f;

                    if (Health < 0)
                    {
                        mAppendExplosionAnim = mExplosionAnim;
                        mScale = 1.4f;
                    }


                    // A random direction is normalised, scaled to 0 to 139 and raised by 40, which
                    // scatters blasts around the body.
                    float tx = (float)mRandom.Next(0, 200) - 100;
                    float ty = (float)mRandom.Next(0, 200) - 100;
                    Vector2 mAppendPos = new Vector2(tx, ty);

                    mAppendPos.Normalize();
                    mAppendPos *= ((float)mRandom.Next(0, 140));

                    // Refinement
                    mAppendPos -= new Vector2(0, 40);

                    mParticleManager.AddParticle(mBodyGeometry.Position + mAppendPos, mScale, 100, new Vector2(), new Vector2(), true, mAppendExplosionAnim, true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                }
            }


            // Dead
            if (Health < 0 && State != "struck" && State != "dead")
            {
                // Runs once: State becomes "dead", so this block does not repeat, and the 1/120
                // fade that starts here drives GetDeadTest.
                mStrikeable = false;

                if (State != "dead") { SetFade(1, 0, 1 / 120.0f); }

                State = "dead";

                ((AngryBarryLevel)mLevel).Trigger("wright_dead", mSettings, mCamera, mResources);
            }


            // Decremented on every update and may go negative; only positive values block hits.
            mShieldTimer--;

            mMainAnimationCounter++;
        }


        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // While the shield runs, every hit is refused before any other check.
            if (mShieldTimer > 0)
            {
                return false;
            }


            // Convert
            if (mColliderType == "sweep")
            {
                mColliderType = "punch";
            }

            // Outside "attack" (appearing or dead), hits return true but cause no damage.
            if (State == "attack")
            {
                // Whileworm to flameball can't
                if (mColliderType == "fireball")
                {
                    return false;
                }

                // When the base check rejects the hit this returns true without extra damage.
                bool mBaseCheck = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
                if (mBaseCheck == false)
                {
                    return true;
                }


                // Combo Two Hit
                if (mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "powerpunch")
                {
                    if (mSword != null && mSword.State == "stop")
                    {
                        mSword.DeleteMe = true;
                    }

                    AudioManager.PlaySound("doing", 1.0f, 0);

                    mShieldTimer = 120;
                    Health -= 2;
                }
                else if (mColliderType == "punch")
                {
                    // A plain punch takes 1 health and sets mShakeTime to -1, but starts no
                    // shield.
                    mShakeTime = -1;

                    if (mSword != null && mSword.State == "stop")
                    {
                        mSword.DeleteMe = true;
                    }

                    Health -= 1;
                }
            }


            return true;
        }

        public override bool GetDeadTest()
        {
            // Reports death only after the fade has reached zero alpha in the dead state.
            if (mAlpha <= 0.0f && State == "dead") { return true; }
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

        public override void DrawUI(Microsoft.Xna.Framework.Graphics.SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, TelneRia.Engine.Camera mCamera, TelneRia.Engine.ResourceLibrary mResources)
        {
            DrawHealth(mSpriteBatch, mCamera, mResources);
        }
    }
}
