/*
 * A sign prop that the fighter system treats as a weapon but that rejects every hit and does no
 * per-frame work beyond a frame counter. Its type number chooses between two sign animations, and
 * its body is a fixed-size box whose perspective scale follows the depth it is given. It counts as
 * dead once its alpha reaches zero.
 */
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
    class NoticePawn : FighterPawn
    {
        public float mSpeed = 160.0f;
        private int[] mSparkleAnimation;
        private float mMainAnimationCounter;
        private Vector2 mAddForce;
        private int mType;

        private Random mRnd;
        private bool mDropped = false;

        /// <summary>
        /// Configures the sign as a weapon pawn that cannot be struck or grabbed and that detects
        /// other pawns without responding to them. A type of 0 loads the "sign_hope" animation; any
        /// other value loads "sign_shoe".
        /// </summary>
        public NoticePawn(Vector2 mPosition, int mLevelLayer, float mDepth, int mType, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            this.mType = mType;

            mMovementOrdering = false;
            mIsWeapon = true;
            MaxBashes = 6;
            AsWeaponSize = 140.0f;
            HoldOffset = new Vector2(0, -40 * 2.3f);
            mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = true;
            mCollisionResponse = false;

            if (mType == 0)
            {
                AddAnimation("sign_hope", mResources);
            }
            else
            {
                AddAnimation("sign_shoe", mResources);
            }
                

            // A size of (85, 60) at scale 1.5 gives world extents (Size) of 127.5 by 90 and a half
            // size of 63.75 by 45.
            mBodyGeometry = new Box(mPosition, new Vector2(85.0f, 60.0f), 1.5f);
            // Fixed seed, so every instance draws the same random sequence.
            mRnd = new Random(574684);
            mFighterLayer = 9;

            mGrabable = false;

            mBodyGeometry.PerspectiveScale = mDepth;
            this.mLevelLayer = mLevelLayer;

            if (LevelLayer == 1)
            {
                mPlatformCollision = true;
            }

            mGetHitTestLayer = true;

            mLevelLayer = 0;

            mPlatformCollision = false;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel,
            Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager,
            ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // Only counts frames; base.UpdateLogic is not called, so none of the base update runs
            // for this pawn.
            mMainAnimationCounter++;
        }

        public override bool GetHit(
            Pawn mColliderPawn,
            string mColliderType,
            float mHitPower,
            Vector2 mHitNormal,
            float mHitDepth,
            ResourceLibrary mResources,
            ParticleManager mParticleManager)
        {
            // Every hit type is refused and no state changes, so a vanish request does not fade
            // this sign.
            return false;
        }

        public override bool GetDeadTest()
        {
            if (mAlpha <= 0.0f)
            {
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch,
            bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera,
            ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
    }
}
