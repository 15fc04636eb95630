/*
 * A fixed, non-colliding sign sprite, set each update 600 units right of the camera at height 535.
 * It starts in "enter" and blinks for about 100 updates. It then switches to "go" and slides left
 * at a constant rate relative to the camera, until it is more than 3500 units away and flags
 * itself for deletion. A box trigger tagged "sign" goes with it. SetAsBackSign moves it to level
 * layer 1 at a given perspective scale and draws it 50 units higher.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TelneRia.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class SignPawn : FighterPawn
    {
        private int[] mChargeAnimation;
        private float mMainAnimationCounter = 0.0f;
        private ParticleManager mParticleManager;
        private bool mDirection = true;
        private Vector2 mAddForce;
        private Random mRnd = new Random(574684);
        private int mFrameID;

        public float mSpeed = 160.0f;

        public SignPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            //Fighter defaults.
            this.mBodyGeometry = new Box(mPosition, new Vector2(30, 30), 0.75f);
            // The texture id is looked up once here and reused on every draw.
            this.mFrameID = mResources.GetTextureID("train_sign"); 
            this.mDamp = 1f;
            this.mStrikeable = false;
            this.mPlatformCollision = false;
            this.mPawnCollisionDetection = false;
            this.mCollisionResponse = false;

            this.mFighterLayer = -166502;
            this.mMovementOrdering = false;
            this.mBodyGeometry.PerspectiveScale = 1f;

            this.mFixed = true;

            this.mLevelLayer = 2;
            this.State = "enter";

            this.mGetHitTestLayer = false;
            this.mFreezable = false;

            // The trigger box is 100 by 360 (20 by 72, times 5) with power 8. UpdateLogic enables
            // mTriggers[0] each update in the "go" state.
            Trigger mTrigger = new BoxTrigger(mPosition, new Vector2(20, 72) * 5.0f, "sign");
            this.mTriggers.Add(mTrigger);
            mTrigger.Power = 8;

            mTrigger.Enabled = true;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public float EnterTime
        {
            // Counts updates since the current state began, because the counter is reset to 0 when
            // "enter" turns into "go".
            get { return this.mMainAnimationCounter; }
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<String, Int32> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            this.mParticleManager = mParticleManager;

            this.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            float mF1 = 0f;
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // The distance uses the position set on the previous update, since the new position is
            // assigned further down.
            float mDistance = (mCamera.Position - this.mBodyGeometry.Position).Length();
            // The horizontal gap is |600 − 16.67·c| after c updates of "go", and it passes 3500 by
            // c = 247 (600 − 4116.7 = −3516.7). So deletion is flagged no later than that.
            if (mDistance > 3500)
            {
                this.DeleteMe = true;
            }
            // In "enter" the counter runs 0..101. On the update where it exceeds 100 it resets, so
            // "go" starts its slide from offset 0.
            if (this.State == "enter"
                && this.mMainAnimationCounter > 100)
            {
                this.mMainAnimationCounter = 0;
                this.State = "go";
            }
            // This local hides the public mSpeed field (160). The slide always uses 16.666666 per
            // update, about 1000 units per 60 updates.
            float mSpeed = 16.666666f;
            if (State == "go")
            {
                this.mTriggers[0].Enabled = true;
                mF1 += (((float)(-mMainAnimationCounter) * (mSpeed)));
            }

            // The position is rebuilt from the camera every update instead of being integrated
            // from force. The sign therefore holds its place relative to the view until "go" adds
            // the leftward offset.
            this.mBodyGeometry.Position = new Vector2(mCamera.Position.X + 600f, 535f) + new Vector2(mF1, 0);
            this.mDampMultiplier = new Vector2(1.0f, 1.0f);
            this.Force = this.Force + new Vector2(0, 0);

            this.mMainAnimationCounter++;
        }

        public override bool GetHit(Pawn mColliderPawn, String mColliderType, float mHitPower,
                          Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Returns true without changing any state.
            return true;
        }

        public override Boolean GetDeadTest()
        {
            // Counts as dead only once mAlpha reaches zero or below; leaving the camera range goes
            // through DeleteMe instead.
            if (mAlpha <= 0)
            {
                return true;
            }
            return false;
        }


        public override void Draw(SpriteBatch mSpriteBatch, Boolean mToTarget, float mZoomModify,
                            float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            Boolean mDraw = true;
            // While entering, the sign is hidden whenever the counter mod 6 is below 3, so it
            // shows for three updates and hides for three.
            if (this.State == "enter")
            {
                if ((this.mMainAnimationCounter % 6) < 3)
                {
                    mDraw = false;
                }
            }

            if (mDraw)
            {
                Texture2D mTempTexture = mResources.GetTexture(this.mFrameID);
                // Scaled by 0.5 below, this becomes half the texture size, centring the sprite on
                // the body position.
                Vector2 mTempOrigin = new Vector2(mTempTexture.Width, mTempTexture.Height);
                Vector2 mOffset = Vector2.Zero;
                if (mBackSign)
                {
                    mOffset = new Vector2(0f, -50f);
                }
                mCamera.DrawSprite(mSpriteBatch, mTempTexture,
                    this.mBodyGeometry.Position + mOffset, this.mColor, 0, new Vector2(0.5f) * mTempOrigin,
                    new Vector2(this.mBodyGeometry.Scale), SpriteEffects.None, this.mBodyGeometry.PerspectiveScale * mZoomModify);
            }
        }

        bool mBackSign = false;
        /// <summary>
        /// Called after construction. It puts the sign on level layer 1 at the upper level's
        /// perspective scale, and Draw then lifts it by 50 units.
        /// </summary>
        public void SetAsBackSign(float mUpperLevelScale)
        {
            mBackSign = true;
            this.mLevelLayer = 1;
            this.mBodyGeometry.PerspectiveScale = mUpperLevelScale;
        }
    }
}
