/*
 * Maps a frame counter to one of a list of textures for a sprite animation. Frame names are
 * collected with AddFrame and turned into texture IDs by GetResources. The counter is scaled by
 * the speed and wrapped by the frame count, and CurrentFrame, GetAnimate and both Draw overloads
 * share that mapping, so GetResources or Copy must first leave at least one frame. Draw turns the
 * normalized origin into pixels, mirrors it for horizontal flips and multiplies the caller's scale
 * by mAnimScale.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelneRia.Engine
{
    class Animation
    {
        float mCounter;

        public float mAnimationSpeed = 0.3f;

        public List<string> mFrameNames;

        public int[] mFrameGraphics;

        public Vector2 mOrigin = Vector2.Zero;

        public float mAnimScale = 1.0f;

        int mCurrentFrame;

        /// <summary>
        /// Negative counters count as 0; for example, speed 0.3, counter 25 and 4 frames give 7.5 %
        /// 4 = 3.5, truncated to frame 3.
        /// </summary>
        public int CurrentFrame(float mFrameCounter)
        {
            float mLocalCounter = mFrameCounter;
            if (mLocalCounter < 0) mLocalCounter = 0;

            int count = mFrameGraphics.Length;
            mCurrentFrame = (int)(mLocalCounter * mAnimationSpeed % count);

            return mCurrentFrame;
        }

        public int Count { get { return mFrameGraphics.Length; } }

        public float Speed{ get { return mAnimationSpeed; } }

        public Animation()
        {
            mFrameNames = new List<string>(100);
        }

        public Animation(float mAnimationSpeed, Vector2 mOrigin)
        {
            this.mAnimationSpeed = mAnimationSpeed;
            this.mOrigin = mOrigin;
            mFrameNames = new List<string>(100);
        }

        public Animation(float mAnimationSpeed, Vector2 mOrigin, float mScale)
        {
            mAnimScale = mScale;

            this.mAnimationSpeed = mAnimationSpeed;
            this.mOrigin = mOrigin;
            mFrameNames = new List<string>(100);
        }

        public void Reset()
        {
            mCounter = 0;
        }

        public void AddFrame(string mName)
        {
            mFrameNames.Add(mName);
        }

        /// <summary>
        /// Rebuilds the ID array from the current names in the same order, so frames added later
        /// are not drawn until this runs again.
        /// </summary>
        public void GetResources(ResourceLibrary mResources)
        {
            mFrameGraphics = new int[mFrameNames.Count];

            for (int i = 0; i < mFrameNames.Count; i++)
            {
                mFrameGraphics[i] = mResources.GetTextureID(mFrameNames[i]);
            }
        }

        public void Update(GameTime mGameTime)
        {
        }

        /// <summary>
        /// Uses the same index as CurrentFrame, but returns the texture ID at that index rather
        /// than the index itself.
        /// </summary>
        public int GetAnimate(float mAnimCounter)
        {
            int mNumFrames = mFrameGraphics.Length;
            // Like CurrentFrame, negative counters are clamped to 0.
            if (mAnimCounter < 0) mAnimCounter = 0;
            return mFrameGraphics[(int)(mAnimCounter * mAnimationSpeed % mNumFrames)];
        }

        

        /// <summary>
        /// Copies the resolved frames, origin and speed, but not mAnimScale or the frame names. The
        /// loop is bounded by the source's frame array length.
        /// </summary>
        public void Copy(Animation mAnimation)
        {
            mOrigin = mAnimation.mOrigin;
            mAnimationSpeed = mAnimation.mAnimationSpeed;

            mFrameGraphics = new int[mAnimation.mFrameGraphics.Length];

            for (int i = 0; i < mAnimation.mFrameGraphics.Length; i++)
            {
                mFrameGraphics[i] = mAnimation.mFrameGraphics[i];
            }
        }

        public void Draw(SpriteBatch mSpriteBatch, Vector2 mPosition, SpriteEffects mEffects, float mFrameCounter, float mScale, float mRotation, Color mColor, float mZoomModify, Camera mCamera, ResourceLibrary mResources)
        {
            float mLocalCounter = mFrameCounter;
            if (mLocalCounter < 0) mLocalCounter = 0;

            int count = mFrameGraphics.Length;
            mCurrentFrame = (int)(mLocalCounter * mAnimationSpeed % count);

            int mFrame = mFrameGraphics[mCurrentFrame];

            Microsoft.Xna.Framework.Graphics.Texture2D mTexture = mResources.GetTexture(mFrame);

            // mOrigin is a fraction of the texture size, so (0.5, 1) becomes the bottom center in
            // pixels once it is multiplied by the texture dimensions below.
            Vector2 mNewOrigin = mOrigin;

            // Only an exact FlipHorizontally mirrors the origin, so origin (0.2, 1) becomes (0.8,
            // 1) and the pivot stays on the same part of the flipped image.
            if(mEffects == SpriteEffects.FlipHorizontally) mNewOrigin = new Vector2(1 - mOrigin.X, mOrigin.Y);

            Vector2 mTextureCenter = new Vector2(mTexture.Width, mTexture.Height);

            // The final scale is the caller's scale times mAnimScale; for example, 2 × 1.5 = 3.
            mCamera.DrawSprite(mSpriteBatch, mTexture, mPosition, mColor, mRotation, mNewOrigin * mTextureCenter, new Vector2(mScale) * mAnimScale, mEffects, mZoomModify);
        }

        public void Draw(SpriteBatch mSpriteBatch, Vector2 mPosition, Vector2 mOriginModify, SpriteEffects mEffects, float mFrameCounter, float mScale, float mRotation, Color mColor, float mZoomModify, Camera mCamera, ResourceLibrary mResources)
        {
            float mLocalCounter = mFrameCounter;
            if (mLocalCounter < 0) mLocalCounter = 0;

            int count = mFrameGraphics.Length;
            mCurrentFrame = (int)(mLocalCounter * mAnimationSpeed % count);

            int mFrame = mFrameGraphics[mCurrentFrame];

            Microsoft.Xna.Framework.Graphics.Texture2D mTexture = mResources.GetTexture(mFrame);

            // The caller's offset is added to the stored origin before mirroring, so origin (0.5,
            // 0.5) with offset (0, 0.15) pivots at (0.5, 0.65), and at the same point when flipped
            // because X is centered.
            Vector2 mNewOrigin =  mOrigin + mOriginModify;

            if (mEffects == SpriteEffects.FlipHorizontally) mNewOrigin = new Vector2(1 - (mOrigin + mOriginModify).X, (mOrigin + mOriginModify).Y);

            Vector2 mTextureCenter = new Vector2(mTexture.Width, mTexture.Height);

            mCamera.DrawSprite(mSpriteBatch, mTexture, mPosition, mColor, mRotation, mNewOrigin * mTextureCenter, new Vector2(mScale) * mAnimScale, mEffects, mZoomModify);
        }
    }
}
