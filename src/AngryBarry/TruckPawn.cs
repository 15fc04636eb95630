/*
 * Runs a truck enemy that carries six passengers. Each tick, UpdateLogic rocks the body while the
 * engine runs and arms a sweep trigger while the truck is airborne after being held. It also stops
 * the truck dead once its horizontal speed drops below 3. After that, while the truck sits on the
 * floor, it releases one WolfPawn aimed at both players every 41 ticks. GetHit ends the sweep on a
 * connected hit, moves the truck above a pawn that throws or drops it, and starts a fade on
 * vanish, which GetDeadTest then turns into death. Once the last passenger is out, the truck is
 * flagged as a weapon.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AngryBarry
{
    class TruckPawn : FighterPawn
    {
        public float mSpeed = 160.0f;
        private int[] mSparkleAnimation;
        private float mMainAnimationCounter;
        private ParticleManager mParticleManager;
        private Vector2 mAddForce;
        private int mMode;
        private System.Random mRnd;
        private PlayerPawn mMainPlayer;
        private PlayerPawn mSecondPlayer;
        private bool mDirection = true;
        bool mSweep;
        bool mStopped;
        /// <summary>
        /// The truck is unstrikeable and has no platform collision, pawn collision or collision
        /// response, so only its own physics and being held move it. The sweep trigger is created
        /// disabled, and UpdateLogic addresses it as mTriggers[0].
        /// </summary>
        public TruckPawn(Vector2 mPosition, PlayerPawn mMainPlayer, PlayerPawn mSecondPlayer, int mMode, ResourceLibrary mResources) 
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;
            this.mMainPlayer = mMainPlayer;
            this.mSecondPlayer = mSecondPlayer;
            AsWeaponSize = 550.0f;

            HoldOffset = new Vector2(0, -400.0f);

            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            AddAnimation("truck", mResources);


            mBodyGeometry = new Box(mPosition, new Vector2(186, 90f), 3.36f);

            mRnd = new System.Random(574684);
            mFighterLayer = 10;
            mRotateHeld = true;

            MaxBashes = 6;
            this.mMode = mMode;

            // The trigger takes the body box's size, so the swept area matches the truck's
            // footprint.
            Trigger mSweepTrigger = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size, "sweep");
            mTriggers.Add(mSweepTrigger);
            mSweepTrigger.Enabled = false;
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }
        protected override bool UpdateAnimation(GameTime mGameTime, Level mLevel, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            int mBobCounter;

            if (!mEngineStopped)
            {
                // Picks one of three tilt steps from MainAnimationCounter. For example, a counter
                // of 7 gives 2.8 % 3 = 2.8, truncated to 2, for -0.3 degrees. A counter of 8 gives
                // 3.2 % 3 = 0.2, truncated to 0, for +0.3 degrees. The full rock therefore repeats
                // about every 7.5 counts.
                mBobCounter = (int)((this.MainAnimationCounter * 0.4f) % 3);
                if (mBobCounter == 0)
                {
                    mLocalAngle = MathHelper.ToRadians(0.3f);
                }
                else if (mBobCounter == 1)
                {
                    mLocalAngle = MathHelper.ToRadians(0.0f);
                }
                else if (mBobCounter == 2)
                {
                    mLocalAngle = MathHelper.ToRadians(-0.3f);
                }
            }
            else
            {
                // With the engine stopped, the truck sits level instead of rocking.
                mLocalAngle = 0.0f;
            }

            return base.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
        }
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings,
            Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mStaticFriction = 0.5f;
            mKeneticFriction = 0.009f;
            this.mParticleManager = mParticleManager;
            // The counter is advanced before UpdateAnimation is called directly, ahead of the base
            // update.
            mMainAnimationCounter++;
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            

            //Activeate speedtrigger
            float mAbsVelocity = Math.Abs(mBodyGeometry.Velocity.X);

            // The sweep trigger is switched on and moved with the body only while all of these
            // hold: the truck is off the floor, no longer held, moving sideways faster than 0.2,
            // and armed. Once on, it stays on until mSweep is cleared.
            if (!mOnFloor && !mHeld && mAbsVelocity > 0.2f && mSweep)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }
            // Being held is what arms the sweep. Only a connected hit in GetHit disarms it, and
            // while it is disarmed the trigger is forced off.
            if (mHeld)
            {
                mSweep = true;
            }
            if (!mSweep)
            {
                mTriggers[0].Enabled = false;

            }


            // The crash sound plays only on the tick the truck goes from airborne to on the floor,
            // not on every grounded tick.
            if (mOnFloor == true && mWasOnFloor == false)
            {
                AudioManager.PlaySound("bus_crash", 1.0f, 0.0f);
            }

            mDampMultiplier = new Vector2(1, 1);

            // The first tick with horizontal speed under 3 zeroes X velocity and latches mStopped.
            // Nothing in this class clears the latch, so later pushes do not trigger the check
            // again.
            if (!(mStopped))
            {
                float mVelocity = Math.Abs(mBodyGeometry.Velocity.X);

                if (mVelocity < 3.0f)
                {
                    mBodyGeometry.KillVelocityX();
                    mStopped = true;
                }
            }

            if (mPassengers > 0)
            {
                // Passengers leave only while the truck is stopped, grounded and the timer is
                // below zero. After a release the timer is set to 40 and then drops by 1 each
                // tick, so the next check that sees it below zero comes 41 ticks later. Six
                // passengers therefore take five such gaps.
                if (mStopped && mOnFloor && (mReleaseTimer < 0))
                {
                    mPassengers--;
                    mReleaseTimer = 40;
                    EmptyPassengers(mLocalPawns, mResources);
                }
            }
            else
            {
                // With no passengers left, the truck counts as a weapon.
                mIsWeapon = true;
            }
            // The timer starts at 0 and is -1 after the first tick, so the first passenger can
            // leave as soon as the other conditions are met.
            mReleaseTimer--;
        }
        /// <summary>
        /// Passengers still aboard. Each release in UpdateLogic decrements it once.
        /// </summary>
        int mPassengers = 6;
        int mReleased = 0;
        bool mSoundStarted = false;
        /// <summary>
        /// Spawns one WolfPawn 320 units left of the truck and pushes it with negative X and Y
        /// force. It faces left and targets both players. The new pawn is added to mLocalPawns, the
        /// list the caller passed in.
        /// </summary>
        private void EmptyPassengers(List<Pawn> mLocalPawns, ResourceLibrary mResources)
        {
            FighterPawn mNewEnemy;
            mNewEnemy = new WolfPawn(mBodyGeometry.Position + new Vector2(-320, 0), mResources);
            mNewEnemy.Force += new Vector2(-10000f, -25000f);
            mNewEnemy.FaceRight = false;
            mNewEnemy.AddTarget(mMainPlayer);
            mNewEnemy.AddTarget(mSecondPlayer);
            mLocalPawns.Add(mNewEnemy);
            mReleased++;
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, 
            Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // A connected hit ends the current sweep and plays both impact sounds once. Later
            // connected hits stay silent until the truck is held again.
            if (mColliderType == "connected" && mSweep)
            {
                mSweep = false;
                AudioManager.PlaySound(mSoundIDEnemyHitHard, 1.0f, 0.0f);
                AudioManager.PlaySound("bus_crash", 1.0f, 0.0f);
            }
            // When thrown or dropped, the truck is placed 313 units above the colliding pawn's
            // position (-83 then -230) with both velocity components zeroed.
            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                mBodyGeometry.Position = mColliderPawn.Position + new Vector2(0, (-73.0f + -10));
                mBodyGeometry.Position += new Vector2(0, -230.0f);
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.KillVelocityX();
            }
            // Vanish fades alpha from 1 toward 0, which GetDeadTest watches.
            if (mColliderType == "vanish")
            {
                SetFade(1, 0, 0.5f / 60.0f);
            }
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            // Returns true whatever the base handler did with the hit.
            return true;
        }
        /// <summary>
        /// While set, UpdateAnimation holds the truck level instead of rocking it.
        /// </summary>
        public bool mEngineStopped = false;
        float mReleaseTimer = 0;
        /// <summary>
        /// The truck counts as dead only once its alpha has reached zero or below, for example
        /// after a vanish fade.
        /// </summary>
        public override bool GetDeadTest()
        {
            if (mAlpha <= 0.0f)
            {
                return true;
            }
            return false;
        }
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            if (mHeld)
            {
                float mHeldAngle = mTargets[mHeldID].HoldAngle;
            }
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
    }
}
