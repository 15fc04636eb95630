/*
 * A scripted flying enemy that cannot be hurt or collided with and moves vertically along a fixed
 * path from its spawn point. Each UpdateLogic samples the path at the current frame counter to set
 * the body position, then advances the path. When the counter passes 200, and again when it passes
 * 400, the blimp fires the level's "nerd_drop" trigger once each time. Drawing uses the "blimp"
 * texture rather than the registered animation and begins only after two updates.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class BlimpPawn : FighterPawn
    {

        /// <summary>
        /// A vertical motion script of length 500, built from four scalar segments. Only channel 0
        /// is sampled, by UpdateLogic.
        /// </summary>
        class BlimpPathMovie : Movie
        {
            public BlimpPathMovie() : base(500)
            {
                AddScalar(0, 0, 0, 100, -4, 0);
                AddScalar(0, 1, 100, 200, -4, 0);
                AddScalar(1, 1, 200, 400, 1, 0);
                AddScalar(1, 0, 400, 500, 4, 0);

            }
        }

        int[] mSparkleAnimation;
        int mMainAnimationCounter;
        float mTargetDistanceAdjustment, mAttackDistance;
        bool mDirection = true;
        public float mSpeed = 160f;
        float mWalkSpeed = 7.5f;
        Vector2 mAddForce;
        System.Random mRnd;
        float tx;
        bool mLeaving, mEntered;
        int mPathCounter;
        Vector2 mStartPosition;
        int mFrameID;
        BlimpPathMovie mPath;
        bool mDrop0, mDrop1;
            
        public BlimpPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mHealthBar = true;
            Health = 10;
            MaxHealth = 10;
            AsWeaponSize = 140;
            mFighterLayer = 999930;
            HoldOffset = new Vector2(0, -123);
            mPlatformCollision = false;

            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            mGeometryCollisionDetection = false;

            AddAnimation("revwright_fly", mResources);
            mFixed = true;


            // The body is placed by script, so the flags above turn off geometry, pawn and
            // platform collision as well as collision response.
            mBodyGeometry = new Box(mPosition, new Vector2(84, 168), 1.75f);

            mRnd = new System.Random(574684);
            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "appear";


            mHealthBarAdjust = new Vector2(0, 30);
            mStartPosition = mPosition;
            mGrabable = false;
            mGetHitTestLayer = false;
            
            mGetHitWhileNotOnFloor = true;
            
            // The blimp starts fully transparent. GetDeadTest needs alpha at zero as well as the
            // state "dead".
            SetFade(0f);

            mFrameID = mFrameID = mResources.GetTextureID("blimp");

            mPath = new BlimpPathMovie();
            // Playing and updating at 0 makes GetScalar valid before the first UpdateLogic.
            mPath.Play(0);
            mPath.Update(0);
            mMovementOrdering = false;
            mLevelLayer = 1;

        }

        public float AttackDistance
        {
            // Adds 0–9 random units to the value given, since the upper bound of Next is
            // exclusive.
            set { this.mAttackDistance = value + mRandom.Next(0, 10); }
            get { return this.mAttackDistance; }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(Microsoft.Xna.Framework.GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            SetAnimation(0);

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            
            // Y = spawn Y + scalar * 200 - 600, so a scalar of 0 gives an offset of -600 and a
            // scalar of 1 gives -400. The path is sampled before it is updated, so the position
            // lags one frame behind mMainAnimationCounter.
            mBodyGeometry.Position = mStartPosition + new Vector2(0, mPath.GetScalar(0) * 200 - 600);
            mPath.Update(mMainAnimationCounter);

            // Each flag makes its drop fire only once. A counter starting at 0 first exceeds 200
            // on the 202nd update.
            if (mMainAnimationCounter > 200 && !mDrop0)
            {
                mDrop0 = true;
                ((AngryBarryLevel)mLevel).Trigger("nerd_drop", mSettings, mCamera, mResources);
            }

            if (mMainAnimationCounter > 400 && !mDrop1)
            {
                mDrop1 = true;
                ((AngryBarryLevel)mLevel).Trigger("nerd_drop", mSettings, mCamera, mResources);
            }

            mMainAnimationCounter++;
        }      

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {

            // Accepts every hit without changing health or state.
            return true;
        }


        public override bool GetDeadTest()
        {
            if (mAlpha <= 0f && State == "dead")
            {
                return true;
            }

            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // Nothing is drawn while the counter is 0 or 1, that is, before two updates have run.
            if (mMainAnimationCounter > 1)
            {
                this.mLevelLayer = 1;
                Texture2D mTexture = mResources.GetTexture(mFrameID);
                Vector2 mDim = new Vector2(mTexture.Width, mTexture.Height);
                // Drawn with a centred origin at four times the texture size, scaled by
                // perspective and zoom.
                mCamera.DrawSprite(mSpriteBatch, mTexture, this.mBodyGeometry.Position, this.mColor, 0, new Vector2(0.5f) * mDim, new Vector2(4f), SpriteEffects.None, this.mBodyGeometry.PerspectiveScale * mZoomModify);
            }
        }
    }
}
