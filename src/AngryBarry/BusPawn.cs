/*
 * A throwable bus pawn that slides to a halt, lets out cat-lady pawns one at a time, and then
 * becomes a weapon. UpdateLogic runs each frame. It latches mStopped once horizontal speed drops
 * below 3. While the bus is stopped on the floor, it releases a passenger through EmptyPassengers
 * every 41 updates, and it sets mIsWeapon once all six are out. Holding the bus arms a sweep
 * trigger that UpdateLogic enables while the bus flies free, and a "connected" hit in GetHit
 * disarms it. Draw layers a separate wheels texture over the base body sprite.
 */
using TelneRia.Engine;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine.LevelGeometry;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
    #region KittyRoller

    class BusPawn : FighterPawn
    {
        #region members

        int[] mSparkleAnimation;
        float mMainAnimationCounter = 0;

        private ParticleManager mParticleManager;
        private Vector2 mAddForce;
        int mMode;
        
        
        bool mDirection = true;
        private System.Random mRnd;
        public float mSpeed = 160;

        PlayerPawn mMainPlayer;
        PlayerPawn mSecondPlayer;

        /// <summary>
        /// Counts down as passengers are released; once it reaches zero, UpdateLogic sets mIsWeapon
        /// on every update.
        /// </summary>
        int mPassengers = 6;

        /// <summary>
        /// Armed whenever the bus is held and cleared by the first "connected" hit; the sweep
        /// trigger is only enabled while this is true.
        /// </summary>
        bool mSweep;

        /// <summary>
        /// Latches true once the absolute X velocity drops below 3 and is not reset here, so
        /// passengers can only be released after the bus has come to rest.
        /// </summary>
        bool mStopped;
        /// <summary>
        /// Number of passengers spawned so far; when mMode is not 0, its parity picks the side they
        /// spawn on.
        /// </summary>
        int mReleased;

        bool mSoundStarted;

        public bool mEngineStopped;

        /// <summary>
        /// Updates left before the next release. It starts at 0 and a release needs a value below
        /// 0, so the first release comes no earlier than the second update.
        /// </summary>
        float mReleaseTimer;
        #endregion


        public BusPawn(Vector2 mPosition, PlayerPawn mMainPlayer, PlayerPawn mSecondPlayer, int mMode, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMovementOrdering = false;

            this.mMainPlayer = mMainPlayer;
            this.mSecondPlayer = mSecondPlayer;

            AsWeaponSize = 550;
            HoldOffset = new Vector2(0, - 583);

            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            
            AddAnimation("catladybus", mResources);
            mBodyGeometry = new Box(mPosition, new Vector2(560, 138), 2.1f);
            mRnd = new Random(574684);

            mFighterLayer = 10;
            mRotateHeld = true;
            MaxBashes = 6;
            this.mMode = mMode;

            // The sweep trigger takes the body's size and starts disabled; UpdateLogic refers to
            // it as mTriggers[0].
            Trigger t = new BoxTrigger(mPosition, ((Box)mBodyGeometry).Size , "sweep");
            mTriggers.Add(t);
            t.Enabled = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }


        protected override bool UpdateAnimation(GameTime mGameTime, Level mLevel, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            if (mEngineStopped == false)
            {
                // Cycles the tilt through +0.3°, 0° and -0.3° so the body rocks while the engine
                // runs. For example, a counter of 2 gives 0.8, truncated to index 0; 3 gives index
                // 1; 5 gives index 2. Each tilt therefore lasts about 2.5 counts.
                int aIndex = (int)((MainAnimationCounter * 0.4f) % 3f);
                if (aIndex == 0) this.mLocalAngle = MathHelper.ToRadians(0.3f);
                if (aIndex == 1) this.mLocalAngle = MathHelper.ToRadians(0f);
                if (aIndex == 2) this.mLocalAngle = MathHelper.ToRadians(-0.3f);
            }
            else mLocalAngle = 0;

            return base.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // Registers the engine sound logic once, on the first update, using the camera passed
            // to that update.
            if (mSoundStarted == false)
            {
                mSoundStarted = true;
                AudioManager.AddEffectRegistration("bus", new BusSoundLogic(this, mCamera));
            }


            mStaticFriction = 0.5f;
            mKeneticFriction = 0.009f;
            this.mParticleManager = mParticleManager;
            this.mMainAnimationCounter++;
            this.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            float vel = Math.Abs(mBodyGeometry.Velocity.X);
            // While armed, the trigger is enabled and moved to the body only when the bus is
            // airborne, not held and moving faster than 0.2 horizontally. Once enabled, it stays
            // on until mSweep is cleared.
            if (mOnFloor == false && mHeld == false && vel > 0.2f && mSweep == true)
            {
                mTriggers[0].Enabled = true;
                mTriggers[0].Position = mBodyGeometry.Position;
            }
            if (mHeld == true)
                mSweep = true;
            if (mSweep == false)
                mTriggers[0].Enabled = false;

            // The crash sound plays only on the update where the bus goes from airborne to on the
            // floor.
            if (mOnFloor && !mWasOnFloor)
                AudioManager.PlaySound("bus_crash",1,0);

            mDampMultiplier = new Vector2(1.0f, 1.0f);

            if (mStopped == false)
            {
                float vev = Math.Abs(mBodyGeometry.Velocity.X);
                if (vev < 3)
                {
                    mBodyGeometry.KillVelocityX();
                    mStopped = true;
                }
            }
            

            if (mPassengers > 0) //LEAVING OUT PASSENGERS
            {
                // The timer is reset to 40 and decremented on the same update, so releases are 41
                // updates apart. A release leaves 39, and the check passes again only when the
                // timer reads -1.
                if (mStopped == true && mOnFloor == true && mReleaseTimer < 0)
                {
                    mPassengers--;
                    mReleaseTimer = 40;
                    this.EmptyPassengers(mLocalPawns, mResources);
                }
            }
            else
            {
                mIsWeapon = true;
            }

            mReleaseTimer--;
            
        }

        private void EmptyPassengers(List<Pawn> mLocalPawns, ResourceLibrary mResources)
        {
            FighterPawn p;
            // Mode 0 spawns every passenger 510 units left of the bus. Other modes alternate
            // sides, left when mReleased is even and right when it is odd, so the first passenger
            // goes left.
            if (mMode == 0)
            {
                p = new CatLadyPawn(mBodyGeometry.Position + new Vector2(-510, 0), mResources);
            }
            else
            {
                if ((int)(mReleased % 2) == 0)
                {
                    p = new CatLadyPawn(mBodyGeometry.Position + new Vector2(-510, 0), mResources);
                }
                else
                {
                    p = new CatLadyPawn(mBodyGeometry.Position + new Vector2(510, 0), mResources);
                }
            }
            // Each new pawn targets both players before it joins the local pawn list.
            p.AddTarget(mMainPlayer);
            p.AddTarget(mSecondPlayer);
            mLocalPawns.Add(p);

            mReleased++;            
        }

        public override bool GetHit(TelneRia.Engine.Pawn mColliderPawn, string mColliderType, float mHitPower, Microsoft.Xna.Framework.Vector2 mHitNormal, float mHitDepth, TelneRia.Engine.ResourceLibrary mResources, TelneRia.Engine.ParticleManager mParticleManager)
        {
            // An impact while armed disarms the sweep, so one swing gives one crash, and it plays
            // both hit sounds.
            if(mColliderType == "connected" && mSweep)
            {
                mSweep = false;
                AudioManager.PlaySound(this.mSoundIDEnemyHitHard, 1, 0);
                AudioManager.PlaySound("bus_crash", 1, 0);
            }

            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                // A thrown or dropped bus is placed 313 units (83 plus 230) above the colliding
                // pawn's position, with all velocity removed.
                mBodyGeometry.Position = mColliderPawn.Position + new Vector2(0, - 83);
                mBodyGeometry.Position += new Vector2(0,-230);
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.KillVelocityX();
            }
            if (mColliderType == "vanish")
                this.SetFade(1f, 0f, 1 / 120f);
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            return true;
        }

        /// <summary>
        /// Returns true once the pawn has faded out completely.
        /// </summary>
        public override bool GetDeadTest()
        {
            if (this.mAlpha <= 0)
                return true;
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            float tHoldAngle = 0;
            // Starts from the holder's HoldAngle so the wheels turn with the held body.
            if (mHeld == true) tHoldAngle = this.mTargets[mHeldID].HoldAngle;
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);

            Texture2D tTexWheels = mResources.GetTexture("bus_wheels");
            // The wheels are drawn after the body. Their origin is shifted by half of 140 and 290
            // pixels, and the X shift is reversed when the sprite is mirrored horizontally.
            Vector2 tWheelOrigin = new Vector2(tTexWheels.Width + 140, tTexWheels.Height - 290) / 2.0f;

            if (mDrawEffects == SpriteEffects.FlipHorizontally)
            {
                tWheelOrigin = new Vector2(tTexWheels.Width - 140, tTexWheels.Height - 290) / 2.0f;
            }

            // A held bus with mRotateHeld gets an extra quarter turn. When facing left, it sets
            // the pawn's own mDrawEffects field to FlipVertically. The origin X uses integer
            // division, for example a width of 301 gives 421/2 = 210.
            if (mHeld == true && mRotateHeld == true)
            {
                tWheelOrigin.X = (tTexWheels.Width + 120) / 2;
                if (mFaceRight == false)
                {
                    mDrawEffects = SpriteEffects.FlipVertically;
                    tWheelOrigin.Y = (tTexWheels.Height + 348) / 2;
                }
                tHoldAngle += (float)Math.PI / 2.0f;
            }

            // Wheel alpha follows mAlpha so the wheels fade with the body; an mAlpha of 1 gives
            // 255.
            Color tColor = new Color((byte)255, (byte)255, (byte)255, (byte)(this.mAlpha * 255));

            // The wheels are drawn at 0.375 of the body scale, with mHoldOrigin added to their
            // origin.
            mCamera.DrawSprite(mSpriteBatch, tTexWheels, this.mBodyGeometry.Position, tColor, tHoldAngle, tWheelOrigin + mHoldOrigin, new Vector2(mBodyGeometry.Scale * 0.375f), mDrawEffects, mZoomModify);

            
        }
    }



    #endregion
}
