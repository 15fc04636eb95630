/*
 * A circular collider whose radius is multiplied by the geometry's scale. It can test against
 * another circle and draw a half-transparent red debug disc. Collide reports an overlap depth and
 * a normal that points from the other circle toward this one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TelneRia.Engine;

namespace TelneRia.Engine.LevelGeometry {
    class Circle : Geometry {
        float mRadius;

        /// <summary>
        /// For example, radius 20 at scale 1.5 gives 30.
        /// </summary>
        public float Radius { get { return mRadius * mScale; } }

        public Circle(Vector2 mPosition, float mRadius, float mScale)
            : base(mPosition, mScale) {
            mType = CIRCLE;
            this.mPosition = mPosition;
            this.mRadius = mRadius;
        }

        public override int Collide(Circle mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth) {
            mCollisionNormal = new Vector2();
            mCollisionDepth = 0.0f;

            // When the centres coincide there is no direction to normalize, so the normal is
            // taken along +X.
            Vector2 direction = mCollider.CollisionPosition - CollisionPosition;
            float distance = direction.Length();
            if (distance > 0.0f)
                direction.Normalize();
            else
                direction = new Vector2(-1.0f, 0.0f);

            float lColliderRadius = mCollider.Radius;
            float lRadius = Radius;
            // Circles overlap when their centres are closer than the summed radii, so radii 30 and
            // 20 at distance 40 give depth 10. Circles that exactly touch do not count, and a
            // depth under 0.0005 is reported as a corner collision.
            if (distance < lColliderRadius + lRadius) {
                mCollisionDepth = (lColliderRadius + lRadius) - distance;
                mCollisionNormal = -direction;

                if (Math.Abs(mCollisionDepth) < 0.0005f)
                    return (int)CollisionResult.CORNER_COLLISION;

                return (int)CollisionResult.COLLISON;
            }


            return (int)CollisionResult.NO_COLLISION;
        }

        public override void Draw(
            SpriteBatch mSpriteBatch, 
            ResourceLibrary mResources,
            Camera mCamera
        ) {
            Texture2D ltex_circle = mResources.GetTexture("testcircle");

            // Scales the texture to the scaled diameter. For example, a 64-wide texture with
            // radius 20 and scale 1.5 gives 1/64 × 40 × 1.5 = 0.9375, about 60 units across.
            float scaleX = (1.0f / (float)ltex_circle.Width) * mRadius * 2.0f * (mScale);

            mCamera.DrawSprite(

                mSpriteBatch,
                ltex_circle,
                mPosition + mSubPosition,
                new Color(255, 0, 0, 128),
                0.0f,
                new Vector2((float)(ltex_circle.Width / 2), (float)(ltex_circle.Height / 2)),
                new Vector2(scaleX),
                SpriteEffects.None,
                PerspectiveScale
            );

        }
    }
}
