/*
 * Builds a weapon pawn that ignores gravity, platforms, pawn collision and collision response, and
 * carries one box trigger tagged "powerpunch". Each logic update emits one particle near its body
 * and marks it for deletion once it is too far from the camera, frozen, or too low in the level.
 * GetHit counts "connected" reports: from the third one on it adds score to the first target, and
 * the third one also triggers a cheer. It reports itself dead once its alpha reaches zero.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class PowerPunchPawn: FighterPawn
    {
        private int mChargeAnimation;
        private float mMainAnimationCounter = 0;
        private bool mDirection = true;
        public float mSpeed = 160f;
        private ParticleManager mParticleManager;
        private Vector2 mAddForce;
        private Random mRnd;
        private int mHits = 0;
        /// <summary>
        /// Turns the fighter base into a held weapon: all collision handling is off, and gravity is
        /// off too, so damping of 1 leaves its velocity unchanged between updates.
        /// </summary>
        public PowerPunchPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mIsWeapon = true;
            MaxBashes = 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0, -92);
            this.mDamp = 1.00f;
            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            AddAnimation("power_punch", mResources);
            mBodyGeometry = new Box(mPosition, new Vector2(30), 1);
            this.mRnd = new Random(574684);
            mFighterLayer = 266502;
            // The 60x70 trigger is the pawn's only trigger, which is why UpdateLogic and other
            // code can refer to it as mTriggers[0].
            Trigger mTrigger = new BoxTrigger(mPosition, new Vector2(60f, 70), "powerpunch");
            mTriggers.Add(mTrigger);
            mTrigger.Enabled = true;
            mGetHitTestLayer = true;
            mChargeAnimation = 15;
            mGravityEnabled = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager,
            ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // Keeps the manager from the latest update so other members can spawn particles
            // outside this call.
            this.mParticleManager = mParticleManager;

            mMainAnimationCounter++;
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // Deletion happens when the body is more than 900 units from the camera centre or the
            // pawn is frozen; the Y check below adds a fall limit at 1000.
            Vector2 mDiff = mCamera.Position - mBodyGeometry.Position;
            float mLength = mDiff.Length();
            if (mLength > 900 || this.mFrozen == true)
            {
                DeleteMe = true;
            }

            if (mBodyGeometry.Position.Y > 1000f)
            {
                this.DeleteMe = true;
            }

            mDampMultiplier = new Vector2(1f, 1f);
            // Each random component lies in 0 to 0.999, so the offset below spans -40 to about 40
            // on each axis.
            float mRandomX = mRandom.Next(0, 1000) / 1000f;
            float mRandomY = mRandom.Next(0, 1000) / 1000f; 
            Vector2 mRandomDirection = new Vector2(mRandomX * 80f - 40f, mRandomY * 80f-40f);
            // Biasing the offset by 20 upward makes the sparks drift mostly up; with both randoms
            // at 0.5 the offset is (0,0), the blast is (0,-1), and the particle moves at (0,-5).
            Vector2 mBlast = mRandomDirection + new Vector2(0, -20);
            mBlast.Normalize();
            mParticleManager.AddParticle(this.mBodyGeometry.Position + mRandomDirection, 0.15f, 100f,
                mBlast*5, new Vector2(), false, mChargeAnimation, true, SpriteEffects.None, 0f, 1.05f, Color.White,
                this.LevelLayer);
            // Re-enabled every update so the weapon's trigger stays active.
            mTriggers[0].Enabled = true;
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, 
            float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Only "connected" collisions count; every other collider type is accepted without
            // effect.
            if (mColliderType == "connected")
            {
                // The first target is cast to PlayerPawn, so this assumes the weapon's first
                // target is a player.
                if(mTargets[0] != null) 
                {
                    PlayerPawn mPlayer = (PlayerPawn)mTargets[0];
                    // mHits is read before the increment, so the 250 bonus starts on the third
                    // connection (mHits 0, 1, 2 gives no bonus, bonus, bonus... on counts 2, 3,
                    // and so on).
                    if (mHits >= 2)
                    {
                        mPlayer.SubScore += 250;
                    }
                }
                // Cheers only once, on the third connection.
                if (mHits == 2)
                {
                    GameLogic.Cheer();
                }
                mHits++;
            }
            // Always reports that the hit was taken, whatever the collider type.
            return true;
        }

        public override bool GetDeadTest()
        {
            if(mAlpha <= 0)
            {
                return true;
            }
            return false;
        }


    }
}
