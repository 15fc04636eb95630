/*
 * Axis-aligned box geometry with collision tests against other boxes and circles, plus a debug
 * draw. The stored size is unscaled; the Size property and both collision tests apply the current
 * scale, and the tests use CollisionPosition rather than Position. The box test picks the axis of
 * least penetration and returns a unit normal pointing from the other box toward this one. The
 * circle test rebuilds four edge planes from the current corners, tries the nearest face first,
 * then falls back to the corners. Both tests return 1 on contact and -1 on none, and the circle
 * test returns 0 for contact shallower than 0.0005.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
namespace TelneRia.Engine.LevelGeometry
{
    class Box : Geometry
    {
        /// <summary>
        /// The constructor sets this to the scaled half size, but the box test overwrites it with
        /// the unscaled half size.
        /// </summary>
        public Vector2 mHalfSize;
        private Vector2 mSize;
        /// <summary>
        /// Edges in the order top, right, bottom, left, each running from one corner to the next;
        /// their start points are the four corners.
        /// </summary>
        private Plane[] mPlanes;
        public Box(Vector2 mPosition, Vector2 mSize, float mScale) : base(mPosition, mScale)
        {
            mType = BOX;
            this.mPosition = mPosition;
            this.mSize = mSize;
            mPlanes = new Plane[4];
            Vector2 mTempHalfSize = (mSize / 2.0f) * mScale;
            mHalfSize = mTempHalfSize;
            Vector2 mTopLeft = mPosition + new Vector2(-mTempHalfSize.X, -mTempHalfSize.Y);
            Vector2 mTopRight = mPosition + new Vector2(mTempHalfSize.X, -mTempHalfSize.Y);
            Vector2 mLowRight = mPosition + new Vector2(mTempHalfSize.X, mTempHalfSize.Y);
            Vector2 mLowLeft = mPosition + new Vector2(-mTempHalfSize.X, mTempHalfSize.Y);
            mPlanes[0] = new Plane(mTopLeft, mTopRight);
            mPlanes[1] = new Plane(mTopRight, mLowRight);
            mPlanes[2] = new Plane(mLowRight, mLowLeft);
            mPlanes[3] = new Plane(mLowLeft, mTopLeft);
        }
        public override Vector2 Position
        {
            get { return mPosition; }
            // Assigns directly and leaves mLastPosition unchanged, unlike SetPosition.
            set { mPosition = value; }
        }
        public override float Scale
        {
            get { return mScale; }
            set
            {
                mScale = value;
                // Setting the same position again also records it as mLastPosition.
                SetPosition(mPosition);
            }
        }
        public override Vector2 Size
        {
            // Scaled on read, while the setter stores the value as the unscaled size.
            get { return mSize * mScale; }
            set { mSize = value; }
        }
        public override void SetPosition(Vector2 p)
        {
            mLastPosition = mPosition;
            mPosition = p;
        }
        public override int Collide(
            Box mCollider, 
            out Vector2 mCollisionNormal, out float mCollisionDepth)
        {
            mCollisionDepth = 0.0f;
            mCollisionNormal = new Vector2();
            Vector2 mBCollisionPosition = mCollider.CollisionPosition;
            Vector2 mACollisionPosition = CollisionPosition;

            mHalfSize = mSize / 2.0f;
            
            // Both boxes use their scaled Size, so each extent is the centre plus or minus half
            // the world size.
            Vector2 mAExtents = mACollisionPosition + (Size / 2.0f);
            Vector2 mAExtentsInverse = mACollisionPosition - (Size / 2.0f);
            Vector2 mBExtents = mBCollisionPosition + (mCollider.Size / 2.0f);
            Vector2 mBExtentsInverse = mBCollisionPosition - (mCollider.Size / 2.0f);

            Vector2 mHalfLengths;
            mHalfLengths = new Vector2();
            // These sum the two full widths and heights, twice the sum of the half sizes. The
            // distance below is likewise twice the offset between centres, so the overlap test
            // compares values doubled on both sides.
            mHalfLengths.X = mAExtents.X - mAExtentsInverse.X + (mBExtents.X - mBExtentsInverse.X);
            mHalfLengths.Y = mAExtents.Y - mAExtentsInverse.Y + (mBExtents.Y - mBExtentsInverse.Y);
            
            Vector2 mDistance;
            mDistance = new Vector2();
            mDistance.X = mBExtentsInverse.X + mBExtents.X - (mAExtentsInverse.X + mAExtents.X);
            mDistance.Y = mBExtentsInverse.Y + mBExtents.Y - (mAExtentsInverse.Y + mAExtents.Y);
                       
            
            // The comparisons are strict, so boxes that only share an edge do not collide.
            if (Math.Abs(mDistance.X) < mHalfLengths.X && Math.Abs(mDistance.Y) < mHalfLengths.Y)
            {
                // Negative doubled penetration on each axis; the axis with less penetration is
                // used, and halving it gives the real depth. Example: A at (0,0) and B at (80,10),
                // both 100 by 100 in world size, give lengths (200,200), distance (160,20) and
                // offsets (-40,-180). The X axis wins with depth 20, and the normal flips to
                // (-1,0), pointing from B toward A.
                float mOffsetX = Math.Abs(mDistance.X) - mHalfLengths.X;
                float mOffsetY = Math.Abs(mDistance.Y) - mHalfLengths.Y;
                if (Math.Abs(mOffsetY) < Math.Abs(mOffsetX))
                {
                    mCollisionDepth = Math.Abs(mOffsetY) / 2.0f;
                    // offsetY is negative, so this points toward +Y before the flip; the flip
                    // makes it point away from the collider.
                    mCollisionNormal = -new Vector2(0.0f, mOffsetY);
                    if(mDistance.Y > 0.0f)
                    {
                        mCollisionNormal = -mCollisionNormal;
                    }
                    mCollisionNormal.Normalize();
                }
                else
                {
                    mCollisionDepth = Math.Abs(mOffsetX) / 2.0f;
                    mCollisionNormal = -new Vector2(mOffsetX, 0.0f);
                    if (mDistance.X > 0.0f)
                    {
                        mCollisionNormal = -mCollisionNormal;
                    }
                    mCollisionNormal.Normalize();
                }

                return 1;
            }

            return -1;
        }
        public override int Collide(
            Circle mCollider, 
            out Vector2 mCollisionNormal, out float mCollisionDepth)
        {
            mCollisionDepth = 0.0f;
            mCollisionNormal = new Vector2();

            Vector2 mCCollisionPosition = mCollider.CollisionPosition;
            Vector2 mBCollisionPosition = CollisionPosition;

            // Corners are rebuilt from the current collision position and scale on every call, and
            // the planes are updated to match.
            Vector2 mOffset = (mSize / 2.0f) * mScale;
            Vector2 mTopLeft = mBCollisionPosition + new Vector2(-mOffset.X, -mOffset.Y);
            Vector2 mTopRight = mBCollisionPosition + new Vector2(mOffset.X, -mOffset.Y);
            Vector2 mLowRight = mBCollisionPosition + new Vector2(mOffset.X, mOffset.Y);
            Vector2 mLowLeft = mBCollisionPosition + new Vector2(-mOffset.X, mOffset.Y);

            mPlanes[0].Update(mTopLeft, mTopRight);
            mPlanes[1].Update(mTopRight, mLowRight);
            mPlanes[2].Update(mLowRight, mLowLeft);
            mPlanes[3].Update(mLowLeft, mTopLeft);

            bool mHit = false;
            Vector2 mClosestPoint;
            mClosestPoint = new Vector2();
            float mClosestDistanceSquared = float.MaxValue;
            int mClosestPlane = -1;
            for (int i = 0; i < 4; i++)
            {
                // A face qualifies only when Dot plus the radius is positive. The projection
                // offset is that value times the plane normal, and the plane with the smallest
                // such offset is chosen.
                float mPlaneDistance = mPlanes[i].Dot(mCCollisionPosition) + mCollider.Radius;
                Vector2 mDistanceProject = mCCollisionPosition - mPlaneDistance * mPlanes[i].mNormal;
                // The point reached by moving from the circle's centre against the normal by the
                // plane's Dot value.
                Vector2 mSurfacePoint = mCCollisionPosition - (mPlaneDistance - mCollider.Radius) * mPlanes[i].mNormal;
                
                Vector2 mTemp = mDistanceProject - mCCollisionPosition;
                float mTempDistanceSquared = mTemp.LengthSquared();
                if(mTempDistanceSquared < mClosestDistanceSquared && mPlaneDistance > 0.0f)
                {
                    mHit = true;
                    mClosestPoint = mSurfacePoint;
                    mClosestDistanceSquared = mTempDistanceSquared;
                    mClosestPlane = i;
                }
            }

            if (mHit)
            {
                float mDis = (mClosestPoint - mCCollisionPosition).LengthSquared();
                // The face hit counts only when that surface point lies within the radius and
                // along the edge's extent.
                if (mDis < mCollider.Radius * mCollider.Radius)
                {
                    if (mPlanes[mClosestPlane].PointAlongPlane(mClosestPoint))
                    {
                        mCollisionNormal = mPlanes[mClosestPlane].mNormal;
                        // Depth is the square root of the chosen squared offset; a depth below
                        // 0.0005 is reported as touching (0).
                        mCollisionDepth = (float)Math.Sqrt(mClosestDistanceSquared);
                        if (Math.Abs(mCollisionDepth) < 0.0005f)
                        {
                            return 0;
                        }
                        return 1;
                    }
                }
            }

            // Corner fallback: the first corner inside the circle, checked in top-left, top-right,
            // low-right, low-left order, gives depth equal to the radius minus its distance, and a
            // unit normal from the circle's centre toward that corner.
            for (int i = 0; i < 4; i++)
            {
                Vector2 mPoint = mPlanes[i].mStart;
                Vector2 mDis = mPoint - mCCollisionPosition;
                float mLength = mDis.Length();
                mDis.Normalize();
                if (mLength < mCollider.Radius)
                {
                    mCollisionDepth = mCollider.Radius - mLength;
                    mCollisionNormal = mDis;
                    if (Math.Abs(mCollisionDepth) < 0.0005f)
                    {
                        return 0;
                    }
                    return 1;
                }
            }
                   
               
            return -1;
        }
        public override void Draw(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
        {
            Texture2D mTexture = mResources.GetTexture("testblock");
            // Stretches the texture to the box's world size: for a 64 by 64 texture, size (85, 60)
            // and scale 1.5 give a scale of (1.99, 1.41), drawn 127.5 by 90 before camera zoom.
            // The sprite is tinted half-transparent red and centred on the position plus the
            // sub-position.
            Vector2 mScaleOut = new Vector2((1.0f / mTexture.Width) * mSize.X, (1.0f / mTexture.Height) * mSize.Y) * mScale;
            mCamera.DrawSprite(mSpriteBatch, mTexture, mPosition + mSubPosition,
                new Color((byte)255, 0, 0, (byte)128), 0.0f, new Vector2(mTexture.Width / 2, mTexture.Height / 2),
                mScaleOut, SpriteEffects.None, mPerspectiveScale);
        }
    }
}
