/*
 * Defines an enemy fighter that drops into the level, paces back and forth within 350 units either
 * side of the camera, and now and then launches a missile. UpdateLogic runs a string-keyed state
 * machine once per frame. "appear" becomes "walk" on the first landing, "walk" alternates with
 * "idle" at the pacing limits and with "attack" when a missile is due, and health below zero
 * switches it to "dead". Only "nuke" hits reach the damage path in GetHit. Once dead, the pawn
 * fades out among explosions and deletes itself after raising a level trigger.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;


using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AngryBarry
{
    /// <summary>
    /// The counters mAttackTimer, mIdleCounter, mDeathTimer and mMainAnimationCounter advance by
    /// one per UpdateLogic call, not by elapsed time.
    /// </summary>
    internal class RomneyPawn : FighterPawn
    {
        int mSparkleAnimation;

        float mMainAnimationCounter;
        float mWalkSpeed = 7.5f;
        Vector2 mAddForce;

        public float mSpeed = 160.0f;

        float mAttackDistance;

        Random mRnd;

        float tx;
        bool mLeaving;
        bool mEntered;
        int mPathCounter;
        Vector2 mStartPosition;
        /// <summary>
        /// A box trigger 2000 units on a side tagged "powerpunch". UpdateLogic disables it every
        /// frame and re-enables it only in the "dead" state, so other pawns overlapping it get a
        /// "powerpunch" hit through the level's trigger pass only while this pawn is dying.
        /// </summary>
        BoxTrigger mAttackTrigger;

        int mIdleCounter;
        int mAttackTimer;

        public RomneyPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            Health = 60;
            MaxHealth = 60;

            AsWeaponSize = 140.0f;

            mFighterLayer = 9930;

            HoldOffset = new Vector2(0, -123.0f);

            mSparkleAnimation = 16;

            #region Animations

            AddAnimation("romney_idle", mResources);
            AddAnimation("romney_attack", mResources);

            #endregion

            // The body is a 336 by 168 box, and the level's trigger and geometry tests take their
            // box branch for it.
            mBodyGeometry = new Box(mPosition, new Vector2(336.0f, 168.0f), 1.3125f);
            mBodyGeometry.PerspectiveScale = 1.00f;

            mRnd = new Random(574684);
            // The base distance is 110 plus a jitter of 0 to 9 from mRandom, giving 110 to 119.
            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "appear";
            mStartPosition = mPosition;

            #region Defaults
            mPlatformCollision = true;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            mGeometryCollisionDetection = true;
            mFixed = false;
            mGrabable = false;
            mGetHitTestLayer = true;
            mGetHitWhileNotOnFloor = false;
            mMovementOrdering = true;
            mHealthBar = true;
            mHealthBarAdjust = new Vector2(0.0f, -50.0f);
            #endregion

            this.FaceRight = false;

            mBloodType = -1;

            mFighterLayer = -100;
            mLevelLayer = 1;

            mFaceRight = false;

            mShakeTime = 130;

            mAttackTrigger = new BoxTrigger(mPosition, new Vector2(2000.0f), "powerpunch");
            mAttackTrigger.SubPosition = new Vector2(0, 0);

            // Adding it to mTriggers puts it in the per-pawn list that Level's TriggerChecker
            // scans for every other pawn.
            mTriggers.Add(mAttackTrigger);

            mIsWeapon = true;
        }

        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            set
            {
                // The setter adds the same 0 to 9 jitter, so assigning 200 stores a value from 200
                // to 209, and reading the property back does not return the assigned number.
                mAttackDistance = value + mRandom.Next(0, 10);
            }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);

        }

        bool mSoundStarted;

        int mDeathTimer;
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The sound logic is registered on the first update only, since the camera it takes is
            // available in this method and not in the constructor.
            if(!mSoundStarted)
            {
                mSoundStarted = true;

                AudioManager.AddEffectRegistration("bus", new BigTankSoundLogic(this, mCamera));
            }

            // Below 20 percent of MaxHealth (for example Health 11 of 60 gives 0.183), the music
            // switches to song 10. The CurrentSong check keeps SetSong from being called again
            // every frame.
            float HealthRatio = Health / (float)MaxHealth;
            if (HealthRatio < 0.2f && AudioManager.CurrentSong != 10 && this.State != "dead")
            {
                AudioManager.SetSong(10);
            }
            else
                if (this.State == "dead")
                {
                    AudioManager.SetSong(-1);
                }

            this.SetAnimation(0);

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            Vector2 mLocalPosition = mBodyGeometry.Position - mCamera.Position;

            // The first frame on the floor counts as the landing: it plays the heavy hit sound,
            // shakes the screen and starts walking. mEntered keeps this from repeating.
            if (mOnFloor && !mEntered)
            {
                this.PlaySound(mSoundIDEnemyHitHard, mResources);
                mEntered = true;
                GameLogic.Shake(20.0f, 0.97f);
                State = "walk";
            }

            // An attack starts either after more than 400 frames or by a 1-in-400 chance per
            // frame, but only from "walk", so idle, struck and dead pawns never begin one.
            if (mAttackTimer > 400 || mRandom.Next(0, 400) < 1)
            {
                if (State == "walk")
                {
                    this.mStaticFriction = 1.0f;
                    this.mKeneticFriction = 1.0f;

                    mAttackTimer = 0;
                    State = "attack";
                }
            }

            //attack
            if (State == "attack" && mAttackTimer > 40)
            {
                // The attack state fires once its timer, zeroed on entry, passes 40. It then
                // zeroes the timer again and returns to walking, so each attack launches one
                // missile.
                mAttackTimer = 0;

                Vector2 HoldOffset = new Vector2(0, -50.0f);

                AudioManager.PlaySound("rocket", 1.0f, 0.0f);

                // The missile spawns 50 units above the body origin on this pawn's level layer,
                // with its direction taken from the inverted facing flag. It is added to
                // mLocalPawns, the level's live pawn list.
                MissilePawn Rocket = new MissilePawn(this.mBodyGeometry.Position + HoldOffset, mResources);
                Rocket.mBodyGeometry.PerspectiveScale = 1.08f;
                Rocket.LevelLayer = 1;
                Rocket.SetGo(!FaceRight);
                Rocket.mSpawn = true;
                Rocket.mFighterLayer = -199;
                Rocket.mDelay = 15;
                mLocalPawns.Add(Rocket);
                State = "walk";
            }

            if (State == "struck")
            {
                this.mStaticFriction = 1.0f;
                this.mKeneticFriction = 1.0f;
            }

            if (State == "escape")
            {
                // "escape" is turned into idle with the counter already at 200, past the 100-frame
                // wait, so the pawn walks again on its next frame on the floor.
                mIdleCounter = 200;
                State = "idle";
            }

            if (State == "walk")
            {
                if (mOnFloor)
                {
                    // This local speed shadows the public mSpeed field; only 5.5 reaches MoveLeft
                    // and MoveRight here.
                    float mSpeed = 5.5f;

                    this.SetAnimation(0);


                    // Friction is zeroed only while walking. Every other state sets it back to 1,
                    // and Level passes these values to the geometry's Respond.
                    this.mStaticFriction = 0.0f;
                    this.mKeneticFriction = 0.0f;

                    // Pacing limits are measured relative to the camera position. With FaceRight
                    // false the pawn calls MoveRight until its camera-relative X reaches 350, then
                    // flips its facing and idles. With FaceRight true it calls MoveLeft down to
                    // -350.
                    if (!FaceRight)
                    {
                        if (mLocalPosition.X < 350)
                            MoveRight(mSpeed, mGameTime);
                        else
                        {
                            State = "idle";

                            FaceRight = !FaceRight;
                            mIdleCounter = 0;
                        }
                    }
                    else
                    {
                        if (mLocalPosition.X > -350.0f)
                            MoveLeft(mSpeed, mGameTime);
                        else
                        {
                            State = "idle";

                            FaceRight = !FaceRight;

                            mIdleCounter = 0;
                        }
                    }
                }
            }

            if (State == "idle")
            {
                this.mStaticFriction = 1.0f;
                this.mKeneticFriction = 1.0f;

                // After more than 100 idle frames on the floor, the pawn resumes walking unless
                // its health has dropped below zero.
                if (mOnFloor && mIdleCounter > 100)
                {
                    if(this.Health >= 0)
                        State = "walk";
                }
                mIdleCounter++;
            }

            if (State == "dead")
            {
                this.mStaticFriction = 1.0f;
                this.mKeneticFriction = 1.0f;
            }

            // Death needs Health below zero, not equal to zero. With 11 damage per nuke from 60,
            // health runs 49, 38, 27, 16, 5, -6, so the sixth nuke kills.
            if (Health < 0 && State != "struck" && State != "dead")
            {
                this.mStaticFriction = 1.0f;
                this.mKeneticFriction = 1.0f;

                (mLevel as AngryBarryLevel).Trigger("stoppawns", mSettings, mCamera, mResources);

                // Once dying, the pawn can no longer be struck and starts fading alpha from 1
                // toward 0 in steps of 1/180.
                mStrikeable = false;
                if (State != "dead")
                {
                    this.SetFade(1.0f, 0.0f, 1.0f / 180.0f);
                }

                State = "dead";
            }

            // The trigger is disabled here every frame, so the block below makes it live only
            // during "dead".
            mAttackTrigger.Enabled = false;

            if (this.State == "dead")
            {
                if (mAlpha > 0.01f)
                {
                    Shield(120.0f, this.mSparkleAnimation, mParticleManager);
                }
                mAttackTrigger.Tag = "powerpunch";
                mAttackTrigger.Enabled = true;

                // Deletion waits until both the fade is nearly complete and more than 400 dead
                // frames have passed. DeleteMe is what makes Level remove this pawn, because
                // GetDeadTest always returns false.
                if (mAlpha < 0.001f && mDeathTimer > 400)
                {
                    (mLevel as AngryBarryLevel).Trigger("romney_dead", mSettings, mCamera, mResources);

                    this.DeleteMe = true;
                }

                mDeathTimer++;
            }

            mAttackTimer++;

            //Particles
            #region Particles
            if (Health < 0 && mAlpha > 0.01f && mOnFloor)
            {
                // Inside this block Health is always below zero, so mMod is always 3. An explosion
                // spawns every third frame at an offset of -170 to 169 in X and -100 to 49 in Y
                // from the body origin.
                int mMod = 8;

                if (Health < 0)
                    mMod = 3;

                if (Health < 0)
                    this.ExplosionSounds(mMainAnimationCounter);

                if (mMainAnimationCounter % mMod == 0)
                {
                    int mLocalAnimation = mExplosionAnim;

                    float mXPos = ((float)(mRandom.Next(0, 340)) - 170.0f);
                    float mYPos = ((float)(mRandom.Next(0, 150)) - 75.0f) - 25;

                    Vector2 mPosAdjust = new Vector2(mXPos, mYPos);

                    float mLocalScroll = 2.4f;

                    mParticleManager.AddParticle(this.mBodyGeometry.Position + mPosAdjust, mLocalScroll, 100.0f, new Vector2(), new Vector2(), true, mLocalAnimation, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                }
            }
            #endregion

            mMainAnimationCounter++;
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Every hit type except "nuke" is ignored and reported as not taken, so ordinary
            // attacks and pawn-contact hits never reduce this pawn's health.
            if (mColliderType != "nuke")
                return false;

            bool mBase = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            // If the base class rejects the nuke, the hit still counts as taken but no health is
            // lost.
            if (!mBase)
                return true;

            if (mColliderType == "nuke")
            {
                // mShakeTime is reset to 130, and the screen shakes harder than on landing (30
                // versus 20).
                mShakeTime = 130;
                GameLogic.Shake(30.0f, 0.97f);

                Health -= 11;
            }
            else
                Health -= 1;

            return true;
        }

        public override bool GetDeadTest()
        {
            // Because this always returns false, Level's Update never removes this pawn through
            // its dead-test branch; removal goes only through DeleteMe.
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The UI pass draws only the health bar.
            DrawHealth(mSpriteBatch, mCamera, mResources);
        }
    }
}
