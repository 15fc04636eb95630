/*
 * Follows one or more target pawns and maps world positions and UI coordinates onto the screen.
 * Update averages the targets' positions, eases toward that point or moves at a fixed auto-move
 * speed, caps horizontal speed, clamps to the level boundary plus extra borders, and eases zoom
 * toward a goal that a single player pawn can widen. The draw methods share one order counter that
 * drops by one millionth per sprite. Between BeginDepthOrdering and EndDepthOrdering, sprites are
 * buffered as DrawItem values, then sorted by layer and submission order and drawn in one batch.
 * UI and digit helpers take positions as fractions of the display size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


using AngryBarry;

namespace TelneRia.Engine
{
    class Camera
    {
        /// <summary>
        /// One buffered draw call: mZoomModify acts as the layer key, and mOrderedDrawDepth keeps
        /// submission order within a layer.
        /// </summary>
        struct DrawItem
        {
            public Texture2D mTexture;
            public Vector2 mPosition;
            public Color mColor;
            public float mRotation;
            public Vector2 mOrigin;
            public Vector2 mScale;
            public SpriteEffects mSpriteEffects;
            public float mZoomModify;
            public float mOrderedDrawDepth;

            public DrawItem(Texture2D mTexture, Vector2 mPosition, Color mColor, float mRotation, Vector2 mOrigin, Vector2 mScale,
                SpriteEffects mSpriteEffects, float mZoomModify, float mOrderedDrawDepth)
            {
                this.mTexture = mTexture;
                this.mPosition = mPosition;
                this.mColor = mColor;
                this.mRotation = mRotation;
                this.mOrigin = mOrigin;
                this.mScale = mScale;
                this.mSpriteEffects = mSpriteEffects;
                this.mZoomModify = mZoomModify; 
                this.mOrderedDrawDepth = mOrderedDrawDepth;
            }
        }

        /// <summary>
        /// Fraction of the gap to the target average covered per update, before the speed
        /// multiplier.
        /// </summary>
        private float mScrollSpeed = 0.025f;
        /// <summary>
        /// Per-update limit on horizontal camera movement, in world units.
        /// </summary>
        private float mMaxSpeed = 2.5f;
        private Vector2 mVirtualScreenSize = new Vector2(1280, 720);
        private float mZoom = 1f;
        private float mZoomTarget = 1f;
        private Vector2 mLastPosition = new Vector2();

        private float mSpeedMultiplier = 1f;
        private float mSpeedMultiplierTarget = 1f;

        private Vector2 mAutoMoveSpeed = new Vector2();

        /// <summary>
        /// Used by the digit helpers to turn a number's decimal text into character codes.
        /// </summary>
        private System.Text.ASCIIEncoding mEncoding = new System.Text.ASCIIEncoding();

        private float mMaxZoom = 2.4f;

        public float MaxZoom
        {
            set { mMaxZoom = value; }
        }

        public float SpeedMultiplier
        {
            set { mSpeedMultiplierTarget = value; }
        }

        public Vector2 Position
        {
            get { return mPosition; }
        }

        public Vector2 VirtualScreenSize
        {
            get { return mVirtualScreenSize; }
        }

        public float MaxSpeed
        {
            set { mMaxSpeed = value; }
        }

        private bool mNoLeft;

        public bool NoLeft
        {
            set { mNoLeft = value; }
        }

        public float ScrollSpeed
        {
            // This setter writes mMaxSpeed, so it changes the movement cap and leaves mScrollSpeed
            // as it is.
            set { mMaxSpeed = value; }
        }

        private bool mDrawOrdering;
        private bool mDrawDepthOrdering;
        private List<DrawItem> mDrawList;
        private float mOrderedDrawDepth;

        private List<Pawn> mTargets;
        private Vector2 mPosition;
        private Vector2 mDisplaySize;
        private float mAspectRatio;
        private Vector2 mAverageTargetPosition;

        private bool mAutoMove;

        public float Zoom { get { return mZoom; } }

        /// <summary>
        /// When on, Update moves the camera by mSpeed each call and ignores where the targets are.
        /// </summary>
        public void SetAutoMove(bool mOnOff, Vector2 mSpeed)
        {
            mAutoMoveSpeed = mSpeed;
            mAutoMove = mOnOff;
        }
        public Camera(Vector2 mDisplaySize, float mAspectRatio)
        {
            this.mAspectRatio = mAspectRatio; 
            this.mDisplaySize = mDisplaySize;

            mTargets = new List<Pawn>();
            mPosition = new Vector2();

            mDrawList = new List<DrawItem>(6500);
        }

        private float mBoundaryBorderTop;
        private float mBoundaryBorderBottom;
        private float mBoundaryBorderLeft;
        private float mBoundaryBorderRight;
        /// <summary>
        /// The borders extend the clamping range found in Update: left and top lower the minimum,
        /// right and bottom raise the maximum.
        /// </summary>
        public void SetBorders(float top, float bottom, float left, float right)
        {
            mBoundaryBorderTop = top;
            mBoundaryBorderBottom = bottom;
            mBoundaryBorderLeft = left;
            mBoundaryBorderRight = right;
        }

        /// <summary>
        /// Clears targets and zoom but keeps the position, auto-move setting and borders.
        /// </summary>
        public void Reset()
        {
            mZoom = 1f;
            mZoomTarget = 1f;
            mTargets.Clear();
        }

        /// <summary>
        /// Adds a target and jumps the camera straight to it; NewTarget swaps to a single target
        /// and lets Update ease over.
        /// </summary>
        public void SetTarget(Pawn mTarget)
        {
            mTargets.Add(mTarget);
            mPosition = mTarget.Position;
        }
        public void NewTarget(Pawn mTarget)
        {
            mTargets.Clear();
            mTargets.Add(mTarget);
        }
        /// <summary>
        /// The first target, or null when there are none.
        /// </summary>
        public Pawn Target
        {
            get 
            {
                if (mTargets.Count > 0)
                {
                    return mTargets[0];
                }
                return null;
            }
        }
        /// <summary>
        /// mBoundary is the far corner of the level in world units; the camera centre is kept at
        /// least half a screen from each edge.
        /// </summary>
        public void Update(GameTime mGameTime, Vector2 mBoundary)
        {
            // Targets must be non-empty here, since both sums are divided by the count.
            mAverageTargetPosition = new Vector2();
            Vector2 mVelocity = new Vector2();
            for (int i = 0; i < mTargets.Count; i++)
            {
                mAverageTargetPosition += mTargets[i].Position;
                mVelocity += mTargets[i].Velocity;

            }
            mAverageTargetPosition /= mTargets.Count;
            mVelocity /= mTargets.Count;

            

            float mMaxDistance = float.MinValue;

            // Measures how far the targets spread from their average, stretching horizontal
            // offsets by 1.85 and, for vertical ones, dividing by aspect/2.65. At an aspect of
            // 1.78 an offset of (100,0) becomes 185 and (0,100) about 149; the padded maximum for
            // the first would be 245.
            for (int i = 0; i < mTargets.Count; i++)
            {
                Vector2 mTargetPosition = mTargets[i].Position - mAverageTargetPosition;
                Vector2 mSquish = mTargetPosition / (mAspectRatio / 2.65f);
                Vector2 mDirection = mTargetPosition;
                mDirection.Normalize();

                // 0 for a purely horizontal offset and 1 for a purely vertical one, choosing how
                // much of the squished value to use.
                float mModify = Math.Abs(Vector2.Dot(mDirection, new Vector2(0, 1)));

                mTargetPosition.X *= 1.85f;

                mDirection.X = MathHelper.Lerp(mTargetPosition.X, mSquish.X, mModify);
                mDirection.Y = MathHelper.Lerp(mTargetPosition.Y, mSquish.Y, mModify);

                float mLength = mDirection.Length();
                
                if (mLength > mMaxDistance)
                {
                    float mPadding = 60f;
                    Vector2 mDistance = mTargets[i].Position;
                    mMaxDistance = mLength + mPadding;
                }
            }

            // Screen-to-virtual ratio at the current zoom; at a 1280x720 display and zoom 1 it is
            // 1, so the centre stays between (640,360) and mBoundary minus (640,360).
            Vector2 mHalfScreenSize = mDisplaySize / 2;
            Vector2 mRatio = mDisplaySize / (mVirtualScreenSize * mZoom);
            Vector2 mUpperBoundary = mBoundary - mHalfScreenSize / mRatio;
            Vector2 mLowerBoundary = mHalfScreenSize / mRatio;

            mLastPosition = mPosition;

            Vector2 mPositionModify;
            if (mAutoMove)
            {
                mPositionModify = mAutoMoveSpeed;
            }
            else
            {
                // Eases toward the target average; a gap of 200 with scroll speed 0.025 moves the
                // camera 5 units.
                mPositionModify = (mAverageTargetPosition - mPosition) * (mScrollSpeed * mSpeedMultiplier);
            }
            mPosition += mPositionModify; ;

            // The multiplier is put back to 1 after each update, so any other value lasts for one
            // update only.
            mSpeedMultiplier = 1f;

            Vector2 mMove = mLastPosition - mPosition;
            float mLength2 = mMove.Length();
            mMove.Normalize();
            float mMaxSpeed = this.mMaxSpeed;
            if (!mAutoMove)
            {
                if (mNoLeft && mPositionModify.X < 0)
                {
                    mMaxSpeed *= 0.25f;
                }
            }
            // Only X is capped. Moving from x 0 to 5 gives mMove (-1,0) and length 5; with a cap
            // of 2.5 the X becomes 5 - 2.5 = 2.5. With NoLeft set, leftward tracking is capped at
            // a quarter, 0.625 by default.
            if (mLength2 > mMaxSpeed)
            {
                mPosition.X -= mMove.X * (mMaxSpeed - mLength2);
            }

            mLowerBoundary.X -= mBoundaryBorderLeft;
            mLowerBoundary.Y -= mBoundaryBorderTop;

            mUpperBoundary.X += mBoundaryBorderRight;
            mUpperBoundary.Y += mBoundaryBorderBottom;

            // The clamps run after the speed cap, so the boundary wins over the eased movement.
            if (mPosition.X < mLowerBoundary.X)
            {
                mPosition.X = mLowerBoundary.X;
            }
            if (mPosition.Y < mLowerBoundary.Y)
            {
                mPosition.Y = mLowerBoundary.Y;
            }
            if (mPosition.X > mUpperBoundary.X)
            {
                mPosition.X = mUpperBoundary.X;
            }
            if (mPosition.Y > mUpperBoundary.Y)
            {
                mPosition.Y = mUpperBoundary.Y;
            }

            // The spread-based goal here is replaced on the next lines by 1, so the zoom goal
            // depends only on mExtraZoom.
            float mLargest = Math.Max(mMaxDistance / mVirtualScreenSize.X, 0.4f);
            mLargest *= 2f;

            mZoomTarget = mLargest + mVelocity.Length() / 6f;

            mZoomTarget = 1f;

            float mExtraZoom = 1f;
            // The only zoom change comes from a single target, which is cast to PlayerPawn and
            // throws if it is any other pawn type. ForceZoomOut raises zoom toward 1 / 0.75, a
            // wider view.
            if (mTargets.Count == 1)
            {
                for (int i = 0; i < mTargets.Count; i++)
                {
                    PlayerPawn mPlayer = (PlayerPawn)mTargets[i];

                    mExtraZoom = 1f;
                    if (mPlayer.ForceZoomOut)
                    {
                        mExtraZoom = 1f / 0.75f;
                    }
                }
            }

            float mChange = 0.05f;
            // Zoom eases 5% of the remaining gap per update. From 1 toward 1 / 0.75 the first step
            // reaches about 1.0167.
            mZoom += ((mZoomTarget * mExtraZoom) - mZoom) * mChange;
        }
        /// <summary>
        /// Jumps to the average found by the last Update, so Update must have run at least once.
        /// </summary>
        public void Snap()
        {
            mPosition = mAverageTargetPosition;
        }
        /// <summary>
        /// Direct drawing with a layer depth that starts at 1 and drops for each sprite, so each
        /// sprite gets its own depth.
        /// </summary>
        public void BeginOrdering()
        {
            mDrawOrdering = true;
            mOrderedDrawDepth = 1f;
        }
        public void EndOrdering()
        {
            mDrawOrdering = false;
        }

        /// <summary>
        /// Starts buffering: DrawSprite, DrawBasic and Draw add to the list until EndDepthOrdering
        /// draws it.
        /// </summary>
        public void BeginDepthOrdering()
        {
            mOrderedDrawDepth = 1f;
            mDrawDepthOrdering = true;
            mDrawList.Clear();
        }
        /// <summary>
        /// Sorts and draws the buffer inside pass 0 of the given effect; Deferred mode keeps the
        /// sorted list order as the draw order.
        /// </summary>
        public void EndDepthOrdering(SpriteBatch mSpriteBatch, Effect mEffect)
        {
            mDrawDepthOrdering = false;
            mDrawList.Sort(new Comparison<DrawItem>(DepthComparison));
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            mEffect.Begin();
            mEffect.CurrentTechnique.Passes[0].Begin();
            for (int i = 0; i < mDrawList.Count; i++)
            {
                mSpriteBatch.Draw(mDrawList[i].mTexture, mDrawList[i].mPosition, null, mDrawList[i].mColor,
                    mDrawList[i].mRotation, mDrawList[i].mOrigin, mDrawList[i].mScale, mDrawList[i].mSpriteEffects, 0);

            }
            mEffect.CurrentTechnique.Passes[0].End();
            mEffect.End();
            mSpriteBatch.End();
        }

        public void EndDepthOrdering(SpriteBatch mSpriteBatch)
        {
            mDrawDepthOrdering = false;
            mDrawList.Sort(new Comparison<DrawItem>(DepthComparison));
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            for (int i = 0; i < mDrawList.Count; i++)
            {
                mSpriteBatch.Draw(mDrawList[i].mTexture, mDrawList[i].mPosition, null, mDrawList[i].mColor,
                    mDrawList[i].mRotation, mDrawList[i].mOrigin, mDrawList[i].mScale, mDrawList[i].mSpriteEffects, 0);

            }
            mSpriteBatch.End();
        }
        /// <summary>
        /// Higher mZoomModify comes first, so farther parallax layers are drawn first and lie
        /// behind. Within a layer, higher order depth comes first, which means earlier submissions.
        /// Depths are unique within a pass, so the result does not depend on the sort being
        /// unstable.
        /// </summary>
        private static int DepthComparison(DrawItem a, DrawItem b)
        {
            if (a.mZoomModify > b.mZoomModify)
            {
                return -1;
            }
            else if (a.mZoomModify < b.mZoomModify)
            {
                return 1;
            }

            if (a.mOrderedDrawDepth > b.mOrderedDrawDepth)
            {
                return -1;
            }
            else if (a.mOrderedDrawDepth < b.mOrderedDrawDepth)
            {
                return 1;
            }
            return 0;
        }
        public float CurrentOrderDepth
        {
            get { return mOrderedDrawDepth; }
        }

        public void DrawSpriteCenter(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, Color mColor,
            float mRotation, Vector2 mScale, SpriteEffects mSpriteEffects, float mZoomModify)
        {
            // Uses the texture centre as origin, so mLocation marks the sprite's middle.
            Vector2 mOrigin = new Vector2(mTexture.Width, mTexture.Height) / 2f;
            DrawSprite(mSpriteBatch, mTexture, mLocation, mColor, mRotation, mOrigin, mScale, mSpriteEffects, mZoomModify);
        }

        public void DrawSprite(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, Color mColor,
            float mRotation, Vector2 mOrigin, Vector2 mScale, SpriteEffects mSpriteEffects, float mZoomModify)
        {
            Viewport mViewPort = mSpriteBatch.GraphicsDevice.Viewport;
            Vector2 mSize = new Vector2(mViewPort.Width, mSpriteBatch.GraphicsDevice.Viewport.Height);
            // World-to-screen scale: at a 1280x720 viewport and zoom 1, a point 100 right of the
            // camera lands at x 740 with modify 1 and at x 690 with modify 2, so higher modifiers
            // scroll more slowly.
            Vector2 mRatio = mSize / (mVirtualScreenSize * mZoom * mZoomModify);

            Vector2 mCentre = mSize / 2;
            Vector2 mConvertedLocation = ((mLocation - mPosition) * mRatio) + mCentre;
            Vector2 mScaledSize = mScale * mRatio;

            if(mDrawDepthOrdering)
            {
                // In buffered mode, sprites more than 4000 pixels from the viewport's top-left
                // corner (squared length 16,000,000) are left out of the list.
                if (mConvertedLocation.LengthSquared() < 20000 * 800)
                {
                    mDrawList.Add(new DrawItem(mTexture, mConvertedLocation, mColor, mRotation,
                        mOrigin, mScaledSize, mSpriteEffects, mZoomModify, mOrderedDrawDepth));
                    // Each buffered sprite gets a depth one millionth lower than the one before,
                    // so later sprites sort after earlier ones in their layer.
                    mOrderedDrawDepth -= (1.0f / 1000000.0f);
                }
            }
            else if(!mDrawOrdering)
            {
                mSpriteBatch.Draw(mTexture, mConvertedLocation, null, mColor, mRotation,
                    mOrigin, mScaledSize, mSpriteEffects, 0);
            }
            else
            {
                mSpriteBatch.Draw(mTexture, mConvertedLocation, null, mColor, mRotation,
                     mOrigin, mScaledSize, mSpriteEffects, mOrderedDrawDepth);
                mOrderedDrawDepth -= (1.0f / 1000000.0f);
            }

        }

        /// <summary>
        /// UI positions are fractions of the display: (0.5,0.5) on 1280x720 is (640,360); scale
        /// follows the display-to-virtual ratio, without camera offset or zoom.
        /// </summary>
        public void DrawUI(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, Color mColor,
            float mRotation, Vector2 mOrigin, Vector2 mScale, SpriteEffects mSpriteEffects)
        {
            Vector2 mRatio = mDisplaySize / mVirtualScreenSize;

            Vector2 mRealPosition = mLocation * mDisplaySize;
            Vector2 mRealScale = mScale * mRatio;

            mSpriteBatch.Draw(mTexture, mRealPosition, null, mColor, mRotation, mOrigin, mRealScale, mSpriteEffects, 0);
        }

        /// <summary>
        /// In buffered mode, mDepth goes into the layer slot and sorts like a zoom modifier;
        /// otherwise mOrder is passed straight through as the layer depth.
        /// </summary>
        public void DrawBasic(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, Color mColor,
            float mRotation, Vector2 mOrigin, Vector2 mScale, SpriteEffects mSpriteEffects, float mOrder, float mDepth)
        {
            Vector2 mRatio = mDisplaySize / mVirtualScreenSize;

            Vector2 mRealPosition = mLocation * mDisplaySize;
            Vector2 mRealScale = mScale * mRatio;

            if (mDrawDepthOrdering)
            {
                mDrawList.Add(new DrawItem(mTexture, mRealPosition, mColor,
                    mRotation, mOrigin, mRealScale, mSpriteEffects, mDepth, mOrderedDrawDepth));
                mOrderedDrawDepth -= (1.0f / 1000000.0f);
            }
            else
            {
                mSpriteBatch.Draw(mTexture, mRealPosition, null, mColor, mRotation, mOrigin,
                    mRealScale, mSpriteEffects, mOrder);
                mOrderedDrawDepth -= (1.0f / 1000000.0f);
            }
        }
        /// <summary>
        /// Draws at raw pixel position with unit scale and no camera transform.
        /// </summary>
        public void Draw(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, float mDepth)
        {
            Vector2 mRealPosition = mLocation;

            if (mDrawDepthOrdering)
            {
                mDrawList.Add(new DrawItem(mTexture, mRealPosition, Color.White,
                    0, new Vector2(), new Vector2(1), 0, mDepth, mOrderedDrawDepth));
                mOrderedDrawDepth -= (1.0f / 1000000.0f);
            }
            else
            {
                mSpriteBatch.Draw(mTexture, mRealPosition, null, Color.White, 0, new Vector2(),
                    new Vector2(1), 0, CurrentOrderDepth);
                mOrderedDrawDepth -= (1.0f / 1000000.0f);
            }
        }

        /// <summary>
        /// Same as the other DrawUI, except that mOrder is passed as the layer depth and the shared
        /// order counter is advanced.
        /// </summary>
        public void DrawUI(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, Color mColor,
            float mRotation, Vector2 mOrigin, Vector2 mScale, SpriteEffects mSpriteEffects, float mOrder)
        {
            Vector2 mRatio = mDisplaySize / mVirtualScreenSize;

            Vector2 mRealPosition = mLocation * mDisplaySize;
            Vector2 mRealScale = mScale * mRatio;

            mSpriteBatch.Draw(mTexture, mRealPosition, null, mColor, mRotation, mOrigin, mRealScale, mSpriteEffects, mOrder);
            mOrderedDrawDepth -= (1.0f / 1000000.0f);
        }

        public void DrawUICenter(SpriteBatch mSpriteBatch, Texture2D mTexture, Vector2 mLocation, Color mColor,
            float mRotation, Vector2 mScale, SpriteEffects mSpriteEffects)
        {
            Vector2 mRatio = mDisplaySize / mVirtualScreenSize;

            Vector2 mRealPosition = mLocation * mDisplaySize;
            Vector2 mRealScale = mScale * mRatio;
            Vector2 mOrigin = new Vector2(mTexture.Width, mTexture.Height) * 0.5f;

            mSpriteBatch.Draw(mTexture, mRealPosition, null, mColor, mRotation, mOrigin, mRealScale, mSpriteEffects, 0);
        }

        /// <summary>
        /// Only the position is scaled; the text is drawn at the font's own size.
        /// </summary>
        public void DrawFont(SpriteBatch mSpriteBatch, string mText, SpriteFont mFont, Vector2 mLocation, Color mColor)
        {
            Vector2 mRealPosition = mLocation * mDisplaySize;

            mSpriteBatch.DrawString(mFont, mText, mRealPosition, mColor);
        }

        /// <summary>
        /// Negative numbers draw nothing. Each character code minus 48 picks the texture, so
        /// mDigits must hold 0 to 9 in order; 305 picks textures 3, 0 and 5, each spacing*scale
        /// further right in UI fractions.
        /// </summary>
        public void DrawDigits(SpriteBatch mSpriteBatch, int mNumber, Texture2D[] mDigits, Vector2 mLocation,
            float mSpacing, float mScale, Color mColor)
        {
            if (mNumber >= 0)
            {
                string mNumberString = System.Convert.ToString(mNumber);
                byte[] mNumberCharacters = mEncoding.GetBytes(mNumberString);
                for (int i = 0; i < mNumberCharacters.Length; i++)
                {
                    int mDigit = mNumberCharacters[i] - 48;
                    Vector2 mDigitOrigin = new Vector2(mDigits[mDigit].Width, mDigits[mDigit].Height) / 2f;
                    DrawUI(mSpriteBatch, mDigits[mDigit], mLocation + new Vector2(i * mSpacing * mScale, 0),
                        mColor, 0, mDigitOrigin,
                        new Vector2(mScale), 0);
                }
            }

        }

        public void DrawDigitsCenter(SpriteBatch mSpriteBatch, int mNumber, Texture2D[] mDigits, Vector2 mLocation,
            float mSpacing, float mScale, Color mColor)
        {
            if (mNumber >= 0)
            {
                string mNumberString = System.Convert.ToString(mNumber);
                byte[] mNumberCharacters = mEncoding.GetBytes(mNumberString);
                // Shifts left by half the total width, and each digit then sits half a spacing in.
                // Three digits at spacing 0.02 and scale 1 land at -0.02, 0 and +0.02 around
                // mLocation.
                mLocation.X -= (mSpacing * mScale * mNumberCharacters.Length) / 2f;
                for (int i = 0; i < mNumberCharacters.Length; i++)
                {
                    int mDigit = mNumberCharacters[i] - 48;
                    Vector2 mDigitOrigin = new Vector2(mDigits[mDigit].Width, mDigits[mDigit].Height) / 2f;
                    float mSpace = mSpacing * 0.5f;
                    DrawUI(mSpriteBatch, mDigits[mDigit], mLocation + new Vector2((i * mSpacing + mSpace) * mScale, 0),
                        mColor, 0, mDigitOrigin,
                        new Vector2(mScale), 0);
                }
            }

        }

        /// <summary>
        /// Right-aligns the number: the reversed text puts the last digit at mLocation and each
        /// earlier digit one spacing further left, so 305 draws 5 at x, 0 at x - s and 3 at x - 2s.
        /// </summary>
        public void DrawDigitsReverse(SpriteBatch mSpriteBatch, int mNumber, Texture2D[] mDigits, Vector2 mLocation,
            float mSpacing, float mScale, Color mColor)
        {
            if (mNumber >= 0)
            {
                string mNumberString = System.Convert.ToString(mNumber);
                string mReversed = "";
                foreach (var chars in mNumberString.ToCharArray())
                {
                    mReversed = chars + mReversed;
                }
                byte[] mNumberCharacters = mEncoding.GetBytes(mReversed);
                for (int i = 0; i < mNumberCharacters.Length; i++)
                {
                    int mDigit = mNumberCharacters[i] - 48;
                    Vector2 mDigitOrigin = new Vector2(mDigits[mDigit].Width, mDigits[mDigit].Height) / 2f;
                    DrawUI(mSpriteBatch, mDigits[mDigit], mLocation + new Vector2(i * -mSpacing * mScale, 0),
                        mColor, 0, mDigitOrigin, new Vector2(mScale), 0);
                }
            }

        }


    }
}
