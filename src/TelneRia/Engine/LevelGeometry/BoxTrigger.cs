/*
 * An axis-aligned box trigger that reports overlaps with box and circle colliders, returning a
 * push normal, a depth and the trigger's type. The box test compares centre offsets with combined
 * extents and picks the shallower axis. The circle test rebuilds four edge planes from the scaled
 * size, then tries an edge contact, a corner within the radius and finally a centre inside the
 * box, in that order. mScale multiplies the stored size in both tests and in Draw, and Draw shows
 * the box only when mEnabled is set.
 */
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace TelneRia.Engine.LevelGeometry
{
    class BoxTrigger : Trigger
    {
       
        /// <summary>
        /// Unscaled size: the Size getter returns it times mScale while the setter stores the value
        /// as given, so setting and then reading differs by the scale. Both tests rebuild their
        /// extents from it, so a new size applies on the next test.
        /// </summary>
        private Vector2 mSize;
        private Vector2 mHalfSize;
        /// <summary>
        /// Edges in the order top, right, bottom, left, each running from one corner to the next;
        /// the circle test rebuilds them on every call from the current position and scale.
        /// </summary>
        private Plane[] mPlanes;

        public BoxTrigger(Vector2 mPosition, Vector2 mSize, string mType)
            : base(mPosition, mType)
        {
            this.mSize = mSize;
            mPlanes = new Plane[4];

            mHalfSize = mSize / 2;
            Vector2 mTopLeft = mPosition + new Vector2(-mHalfSize.X, -mHalfSize.Y);
            Vector2 mTopRight = mPosition + new Vector2(mHalfSize.X, -mHalfSize.Y);
            Vector2 mBottomRight = mPosition + new Vector2(mHalfSize.X, mHalfSize.Y);
            Vector2 mBottomLeft = mPosition + new Vector2(-mHalfSize.X, mHalfSize.Y);
            mPlanes[0] = new Plane(mTopLeft, mTopRight);
            mPlanes[1] = new Plane(mTopRight, mBottomRight);
            mPlanes[2] = new Plane(mBottomRight, mBottomLeft);
            mPlanes[3] = new Plane(mBottomLeft, mTopLeft);
        }
        private void SetPosition(Vector2 p)
        {
            mPosition = p;
        }

        public Vector2 Size
        {
            get
            {
                return mSize*mScale;
            }
            set
            {
                mSize = value;
            }
        }

        public override bool Collide(Box mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth, out string mReturnType)
        {
            mCollisionDepth = 0;
            mCollisionNormal = new Vector2();
            mReturnType = mType;
            Vector2 t = mCollider.CollisionPosition;
            Vector2 us = CollisionPosition;
            // Recomputed from the scaled size, so box tests apply mScale as circle tests and
            // Draw do.
            mHalfSize = mSize / 2*mScale;

            // ux and ix are this box's maximum and minimum corners, and cx and cxm are the
            // collider's.
            Vector2 ux = us + mHalfSize;
            Vector2 ix = us - mHalfSize;
            Vector2 cx = t + mCollider.Size / 2;
            Vector2 cxm = t - mCollider.Size / 2;

            //compare the half widths against the distance
            Vector2 mHalf;
            // mHalf is the sum of both full widths and mDistance is twice the centre offset, so
            // this is the usual offset-below-summed-half-extents test with both sides doubled.
            mHalf.X = ux.X - ix.X + (cx.X - cxm.X);
            mHalf.Y = ux.Y - ix.Y + (cx.Y - cxm.Y);

            Vector2 mDistance;
            mDistance.X = cxm.X + cx.X - (ux.X + ix.X);
            mDistance.Y = cxm.Y + cx.Y - (ux.Y + ix.Y);

            //Check to see if this is a colliding cube
            if (Math.Abs(mDistance.X) < mHalf.X && Math.Abs(mDistance.Y) < mHalf.Y)
            {
                // x and y are minus twice the overlap on each axis, and halving gives the real
                // depth, with X taken on a tie. Example at scale 1: this box at (0, 0) sized 100
                // by 100 and a collider at (60, 10) sized 40 by 40 give mDistance (120, 20) and
                // mHalf (140, 140). That yields x = -20 and y = -120, so X wins with depth 10 and
                // normal (-1, 0).
                float x = Math.Abs(mDistance.X) - mHalf.X;
                float y = Math.Abs(mDistance.Y) - mHalf.Y;
                if (Math.Abs(y) < Math.Abs(x))
                {
                    mCollisionDepth = Math.Abs(y)/2;
                    // The normal starts along the positive axis and is flipped when the collider
                    // lies on the positive side, so it points from the collider back toward this
                    // box.
                    mCollisionNormal = -new Vector2(0, y);
                    if (mDistance.Y > 0)
                    {
                        mCollisionNormal = -mCollisionNormal;
                    }
                    mCollisionNormal.Normalize();
                }
                else
                {
                    mCollisionDepth = Math.Abs(x)/2;
                    mCollisionNormal = -new Vector2(x, 0);
                    if (mDistance.X > 0)
                    {
                        mCollisionNormal = -mCollisionNormal;
                    }
                    mCollisionNormal.Normalize();
                }
                return true;
            }
            return false;
        }

        public override bool Collide(Circle mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth, out string mReturnType)
        {
            mCollisionDepth = 0;
            mCollisionNormal = new Vector2();

            // The half size is recomputed with the scale, the corners are rebuilt around mPosition
            // as top-left, top-right, bottom-right and bottom-left, and the planes are updated
            // from them.
            Vector2 mHalfSizeLocal = mSize / 2*mScale;
            Vector2 tLeft = mPosition + new Vector2(-mHalfSizeLocal.X, -mHalfSizeLocal.Y);
            Vector2 tRight = mPosition + new Vector2(mHalfSizeLocal.X, -mHalfSizeLocal.Y);
            Vector2 mBottomLeft = mPosition + new Vector2(mHalfSizeLocal.X, mHalfSizeLocal.Y);
            Vector2 mBottomRight = mPosition + new Vector2(-mHalfSizeLocal.X, mHalfSizeLocal.Y);
            mPlanes[0].Update(tLeft, tRight);
            mPlanes[1].Update(tRight, mBottomLeft);
            mPlanes[2].Update(mBottomLeft, mBottomRight);
            mPlanes[3].Update(mBottomRight, tLeft);

            mReturnType = mType;
            //check collision twice - once for line detection, once for enclosed detection
            bool mCor = false;
            Vector2 mPotentialCollisionPoint = new Vector2();
            float mPotentialDistance = float.MaxValue;
            int mPotentialPlaneIndex = -1;
            for (int i = 0; i < 4; i++)
            {
                // mPotentialLength equals mPushAlong squared times the squared length of the
                // normal, so the loop keeps the plane with the smallest positive mPushAlong.
                // mPotentialCollision is the centre moved back along the normal by mPushAlong
                // minus the radius.
                float mPushAlong = mPlanes[i].Dot(mCollider.Position) + mCollider.Radius;

                Vector2 mPotentialCenter = mCollider.Position - (mPushAlong) * mPlanes[i].mNormal;
                Vector2 mPotentialCollision = mCollider.Position - (mPushAlong - mCollider.Radius) * mPlanes[i].mNormal;
                Vector2 mLengthCheck = mPotentialCenter-mCollider.Position;
                float mPotentialLength = mLengthCheck.LengthSquared();

                //change potential collision to the closest point
                if (mPotentialLength < mPotentialDistance && mPushAlong > 0)
                {
                    mCor = true;
                    mPotentialCollisionPoint = mPotentialCollision;
                    mPotentialDistance = mPotentialLength;
                    mPotentialPlaneIndex = i;
                }
            }

            if (mCor == true)
            {

                //nowwww we check if the potnetial collision is on the line;
                float mPointLength = (mPotentialCollisionPoint - mCollider.Position).LengthSquared();
                // The candidate counts only if that point is closer to the centre than the radius
                // and PointAlongPlane accepts it; the depth is then the square root of the stored
                // squared length.
                if (mPointLength < mCollider.Radius * mCollider.Radius && mPlanes[mPotentialPlaneIndex].PointAlongPlane(mPotentialCollisionPoint))
                {
                    mCollisionNormal = mPlanes[mPotentialPlaneIndex].mNormal;
                    mCollisionDepth = (float)Math.Sqrt(mPotentialDistance);
                    return true;
                }
            }

            //if a collision did not occur between the circle and the plane, we need
            //to test the case where the circle is inside the polygon. if it is, we just
            //return the distance from the plane with a normal that is backwards -
            //it doesn't really matter what it returns as it's already nuked by this point
            for (int i = 0; i < 4; i++)
            {
                // Each plane's start is a box corner. The first corner within the radius gives a
                // depth of radius minus distance and a unit normal from the circle's centre toward
                // that corner, so radius 10 with a corner 6 away gives depth 4.
                Vector2 p1 = mPlanes[i].mStart;
                Vector2 vV = p1 - mCollider.Position;
                float len = vV.Length();
                vV.Normalize();
                if (len < mCollider.Radius)
                {
                    mCollisionDepth = mCollider.Radius-len;
                    mCollisionNormal = vV;
                    return true;
                }
            }

            // Enclosed case: the centre lies inside the box, so report the nearest edge with its
            // plane's inward normal.
            Vector2 mOffset = mCollider.Position - mPosition;
            // Example: half size (50, 30), offset (40, 5) and radius 8 give gaps of 10 and 25, so
            // the X edge wins with depth 18 and normal (-1, 0). Equal gaps pick the Y axis, and a
            // zero offset on the chosen axis gives a zero normal.
            float mGapX = mHalfSizeLocal.X - Math.Abs(mOffset.X);
            float mGapY = mHalfSizeLocal.Y - Math.Abs(mOffset.Y);
            if (mGapX > 0 && mGapY > 0)
            {
                if (mGapX < mGapY)
                {
                    mCollisionDepth = mGapX + mCollider.Radius;
                    mCollisionNormal = new Vector2(-Math.Sign(mOffset.X), 0);
                }
                else
                {
                    mCollisionDepth = mGapY + mCollider.Radius;
                    mCollisionNormal = new Vector2(0, -Math.Sign(mOffset.Y));
                }
                return true;
            }
            return false;

        }

        public override void Draw(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
        {
            if (mEnabled == true)
            {
                Texture2D t = mResources.GetTexture("testblock");
                // Scales the texture to cover the scaled box, so a 64-pixel-wide texture on a
                // 128-wide box at scale 1 is drawn at 2; the half-transparent tint marks the area.
                Vector2 v = new Vector2(1 / (float)t.Width * mSize.X*mScale, 1 / (float)t.Height * mSize.Y*mScale);
                mCamera.DrawSprite(mSpriteBatch, t, CollisionPosition, new Color(128, 128, 255, 128), 0, new Vector2((float)(t.Width / 2), (float)(t.Height / 2)), v, SpriteEffects.None, mPerspectiveScale);
            }
        }
    }
}
