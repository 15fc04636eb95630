/*
 * Draws a decorative balloon, in one of three colors picked at random when it is created, that
 * ignores gravity, collisions and hits. Each tick it pushes itself against gravity and marks
 * itself for deletion once it strays from the camera or leaves a vertical band. It is drawn only
 * after its first few ticks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class BaloonPawn : FighterPawn
    {
        int[] mChargeAnimation;
        float mMainAnimationCounter;
        Vector2 mAddForce = Vector2.Zero;

        public float mSpeed = 160;

        Random mRnd;

        int mFrameID;

        private bool mDirection = true;

        /// <summary>
        /// Striking, platform and pawn collisions, collision response and gravity are all off, so
        /// the only movement comes from the force added in UpdateLogic.
        /// </summary>
        public BaloonPawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            mBodyGeometry = new Box(mPosition, new Vector2(30, 30), 1.0f);

            // Next(0, 3) excludes its upper bound, so rando is 0, 1 or 2 and exactly one of the
            // three textures below is chosen.
            int rando = mRandom.Next(0, 3);

            if (rando == 0)
                mFrameID = mResources.GetTextureID("balloon_red");
            if (rando == 1)
                mFrameID = mResources.GetTextureID("balloon_green");
            if (rando == 2)
                mFrameID = mResources.GetTextureID("balloon_blue");

            mDamp = 1;

            mStrikeable = false;

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            mRnd = new Random(574684);

            mFighterLayer = -166502;
            mLevelLayer = 2;

            mMovementOrdering = false;

            mBodyGeometry.PerspectiveScale = 1.1f;

            mGravityEnabled = false;

        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The layer is set again every tick, so a value changed elsewhere does not carry over
            // into drawing.
            mLevelLayer = 2;
            mMainAnimationCounter++;

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // Deletion happens when the balloon is more than 900 units from the camera position,
            // below Y 1000 or above Y -280; for example, a balloon at Y -300 is removed even when
            // it is near the camera.
            float mDistanceToPlayer = (mCamera.Position - mBodyGeometry.Position).Length();

            if (mDistanceToPlayer > 900)
            {
                DeleteMe = true;
            }

            if (mBodyGeometry.Position.Y > 1000)
                DeleteMe = true;

            if (mBodyGeometry.Position.Y < -280)
                DeleteMe = true;

            mDampMultiplier = new Vector2(1, 1);
            // With gravity disabled, this negated and scaled gravity is the steady push that moves
            // the balloon against the usual gravity direction.
            Force += -mGravity * 0.0025f;
        }

        /// <summary>
        /// Hits have no effect, and the base handler is never called.
        /// </summary>
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
     
            return true;
        }

        public override bool GetDeadTest()
        {
            if (mAlpha <= 0)//Fading goes off the screen
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The counter grows once per UpdateLogic, so nothing is drawn until three updates have
            // run.
            if (mMainAnimationCounter > 2)
        {
            mLevelLayer = 2;
            Microsoft.Xna.Framework.Graphics.Texture2D mTexture = mResources.GetTexture(mFrameID);

            Vector2 mTextureCenter = new Vector2(mTexture.Width, mTexture.Height);

            // Half the texture size gives a centered origin, so the position marks the middle of
            // the sprite; the sprite is drawn unrotated, at perspective scale times zoom.
            mCamera.DrawSprite(mSpriteBatch, mTexture, mBodyGeometry.Position, mColor, 0.0f, new Vector2(0.5f) * mTextureCenter, new Vector2(1), SpriteEffects.None, mBodyGeometry.PerspectiveScale * mZoomModify);

        }
        }

    }
}
