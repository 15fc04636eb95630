/*
 * Models a breakable crate that can be grabbed and carried as a weapon and bursts apart when
 * punched. GetHit accepts only the punch, combo1, combo2, sweep and powerpunch collider types. An
 * accepted hit plays the super punch sound, fixes the crate in place and starts a fade.
 * UpdateLogic then sees Fading, adds mPieces ChickenPiecePawn objects to the shared local pawn
 * list once, and adds one explosion particle per update. This continues until GetDeadTest reports
 * the crate dead at zero alpha.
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
    class CratePawn : FighterPawn
    {
        int[] mSparkleAnimation;
        float mMainAnimationCounter;
        Vector2 mAddForce;
        bool mDirection = true;
        public float mSpeed = 160.0f;

        Random mRnd;

        int mSuperPunchSoundID;
        int mPieces;
        bool mDropped;

        public CratePawn(Vector2 mPosition, int mLevelLayer, float mDepth, int mPieces, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            this.mPieces = mPieces;

            mMovementOrdering = false;

            mIsWeapon = true;

            MaxBashes = 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0, -92);

            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = true;

            mCollisionResponse = false;

            AddAnimation("crate", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(85, 60), 2);

            mRnd = new Random(574684);

            mFighterLayer = 9;

            mGrabable = true;

            mBodyGeometry.PerspectiveScale = mDepth;
            this.mLevelLayer = mLevelLayer;
            // Only a crate placed on layer 1 collides with platforms; on any other layer the false
            // value set above stays.
            if (LevelLayer == 1)
            {
                mPlatformCollision = true;
            }

            mGetHitTestLayer = true;

            Trigger mTrigger = new BoxTrigger(mPosition, new Vector2(2000), "powerpunch") as Trigger;
            mTriggers.Add(mTrigger);
            mTrigger.Enabled = false;

            mSuperPunchSoundID = mResources.GetSoundEffectID("super_punch");
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mMainAnimationCounter++;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // A crate that drops below Y 1000 is flagged for deletion whatever its fade state.
            if (mBodyGeometry.Position.Y > 1000)
            {
                DeleteMe = true;
            }

            mDampMultiplier = new Vector2(1.0f, 1.0f);

            if (Fading)
            {
                // mDropped makes the pieces spawn on the first fading update only; later fading
                // updates only add burst particles.
                if (mDropped == false)
                {
                    for (int i = 0; i < mPieces; i++)
                    {
                        mDropped = true;

                        // x falls in -500..499 and z in -1500..-501, so every direction has a
                        // negative Y component. For x = -500 and z = -1500 the normalized vector
                        // is about (-0.316, -0.949). The piece then starts about (-7.6, -22.8)
                        // from the crate and gets a force near (-16440, -36050) after the 40000
                        // factor and the (1.3, 0.95) stretch.
                        float x = mRandom.Next(0, 1000) - 500;
                        float z = mRandom.Next(0, 1000) - 1500;

                        Vector2 mVec = new Vector2(x, z) / 1000.0f;
                        mVec.Normalize();

                        ChickenPiecePawn mNew = new ChickenPiecePawn(mBodyGeometry.Position + mVec * 24, mResources);
                        // Each piece copies the crate's depth scale, layer and platform collision,
                        // so it moves in the same plane as the crate.
                        mNew.mBodyGeometry.PerspectiveScale = mBodyGeometry.PerspectiveScale;
                        mNew.LevelLayer = mLevelLayer;
                        mNew.mPlatformCollision = mPlatformCollision;

                        mNew.AddForce(mVec * 40000 * new Vector2(1.3f, .95f));

                        mLocalPawns.Add((Pawn)mNew);
                    }
                }

                // Burst offsets span -90..89 horizontally and -100..-1 vertically around the
                // crate, with a particle scale of 1.00 to 2.99.
                float mAdjX = mRandom.Next(0, 180) - 90;
                float mAdjY = mRandom.Next(0, 100) - 100;

                Vector2 boom = new Vector2(mAdjX, mAdjY) + mBodyGeometry.Position;
                float mScale = mRandom.Next(100, 300) / 100.0f;
                mParticleManager.AddParticle(boom, mScale, 100, Vector2.Zero, Vector2.Zero, true, mExplosionHumanAnim, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, mLevelLayer);
            }


            mMainAnimationCounter++;
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Any other collider type returns false without reaching the base hit logic.
            if (mColliderType == "punch" || mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "sweep" || mColliderType == "powerpunch")
            {
                bool mHit = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

                if (mHit == false)
                {
                    return false;
                }

                AudioManager.PlaySound(mSuperPunchSoundID, 1.0f, 0);

                // Fixing the crate and starting the fade begin the breaking sequence that
                // UpdateLogic carries out on later updates.
                mFixed = true;
                SetFade(1, 0, 0.05f);

                mMainAnimationCounter = 0;
                mGetHitTestLayer = false;

                mStrikeable = false;

                return true;
            }

            return false;
        }

        public override bool GetDeadTest()
        {
            // Removal waits until the fade started in GetHit has brought alpha to zero or below.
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
