/*
 * Base class for collision shapes, keeping the current and previous position for Verlet
 * integration, so velocity comes from their difference rather than being stored. Update advances
 * one step, and KillVelocityX or KillVelocityY cancels motion on one axis by copying the current
 * coordinate into the previous one. Shapes override Collide per pairing. Respond and RespondPawn
 * then separate colliding geometry along the reported normal: the first applies platform and
 * friction rules, the second splits the correction evenly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using TelneRia.Engine;

namespace TelneRia.Engine.LevelGeometry {
    /// <summary>
    /// What Collide returns: 1 for an overlap, 0 for an overlap shallower than the 0.0005 contact
    /// tolerance, and -1 when the shapes are apart or exactly touch.
    /// </summary>
    enum CollisionResult { NO_COLLISION = -1, CORNER_COLLISION = 0, COLLISON = 1 }

    abstract class Geometry {
        /// <summary>
        /// Values of Type, one per collider shape.
        /// </summary>
        public const int CIRCLE = 0;
        public const int BOX = 1;

        protected Vector2 mPosition;
        protected Vector2 mLastPosition;
        /// <summary>
        /// Offset from mPosition at which the shape is tested; CollisionPosition adds it to
        /// mPosition.
        /// </summary>
        protected Vector2 mSubPosition;

        protected bool mPlatform;

        protected int mType;
        public int Type { get { return mType; } }

        protected bool mSolid = true;
        public bool Solid {
            get { return mSolid; }
            set { mSolid = value; }
        }

        protected float mScale = 1.0f;
        protected float mMass = 1.0f;

        protected float mPerspectiveScale = 1.0f;

        public float PerspectiveScale {
            get { return mPerspectiveScale; }
            set {mPerspectiveScale = value;}
        }

        public bool Platform { set { mPlatform = value; } }

        public virtual Vector2 Position {
            get { return mPosition; }
            set { mPosition = value; }
        }

        public virtual Vector2 LastPosition {
            get { return mLastPosition; }
            set { mLastPosition = value; }
        }

        public virtual Vector2 SubPosition {
            get { return mSubPosition; }
            set { mSubPosition = value; }
        }

        public Vector2 CollisionPosition {
            get { return mPosition + mSubPosition;  }
        }

        /// <summary>
        /// Points from the current position back to the previous one, opposite to the motion, so a
        /// body moving down has a negative Y.
        /// </summary>
        public Vector2 Velocity {
            get { return mLastPosition - mPosition; }
        }

        public virtual Vector2 Size {
            get { return new Vector2(); }
            set { }
        }

        public void KillVelocityY() {
            mLastPosition = new Vector2(mLastPosition.X, mPosition.Y);
        }

        public void KillVelocityX() {
            mLastPosition = new Vector2(mPosition.X, mLastPosition.Y);
        }

        public virtual float Scale {
            get { return mScale; }
            set { mScale = value; }
        }

        public float Mass {
            get { return mMass; }
            set { mMass = value; }
        }

        public Geometry(Vector2 mPosition, float mScale) {
            this.mPosition = mPosition;
            this.mLastPosition = mPosition;
            this.mScale = mScale;
        }

        /// <summary>
        /// Verlet step: position += damp × (position − last) + force × dt². For example, X at 10,
        /// last X at 8, damp 0.9 and no force give X 11.8, with last X becoming 10.
        /// </summary>
        public void Update(float mDt, Vector2 mForce, float mDamp, Vector2 mDampMultiplier) {
            Vector2 lMultiply = mDamp * mDampMultiplier;
            Vector2 lTmp = mPosition;
            mPosition += (lMultiply * mPosition) - (lMultiply * mLastPosition) + (mForce * (mDt * mDt));
            mLastPosition = lTmp;
        }

        public virtual void SetPosition(Vector2 mPosition) {
            this.mPosition = mPosition;
        }

        public Vector2 GetVelocity() {
            return mLastPosition - mPosition;
        }

        /// <summary>
        /// Any shape without an override for this pairing reports -1, no collision.
        /// </summary>
        public virtual int Collide(Circle mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth) {
            mCollisionNormal = new Vector2();
            mCollisionDepth = 0.0f;
            return -1;
        }

        public virtual int Collide(Box mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth) {
            mCollisionNormal = new Vector2();
            mCollisionDepth = 0.0f;
            return -1;
        }

        /// <summary>
        /// Moves only the colliding geometry, pushing it out along the normal by depth × 1.001 so
        /// it ends just clear. The tangential part of the relative velocity is then added to its
        /// position: in full if its squared length is within mStaticFriction², otherwise scaled by
        /// mKeneticFriction. With both at 0 no sliding is cancelled; with both at 1, all of it is.
        /// Returns whether a response happened.
        /// </summary>
        public bool Respond(Geometry mColliderGeometry, Vector2 mCollisionNormal, float mCollisionDepth, float mStaticFriction, float mKeneticFriction, bool mPlatformCollision) {

            Vector2 up_direction = new Vector2(0, 1);
            Vector2 objectVelocity = mColliderGeometry.Velocity - Velocity;

            // if its a platform then we must first see if the object is coming from
            // above the platform before any collision response occurs.
            bool platformResponse = false;

            Vector2 vnv = objectVelocity;
            vnv.Normalize();
            // A platform responds only when platform collision is on and the collider is above it
            // (smaller Y) and moving down relative to it. Because Velocity's sign is reversed,
            // moving down gives a negative dot product with (0, 1).
            if (!mPlatform)
                platformResponse = true;
            else if (mPlatformCollision) {
                Vector2 to_platform = mColliderGeometry.Position - Position;
                if (Vector2.Dot(to_platform, up_direction) < 0 &&
                    Vector2.Dot(vnv, up_direction) < 0) {
                    platformResponse = true;
                }
            }

            if (platformResponse) {
                mColliderGeometry.Position -= mCollisionNormal * (mCollisionDepth * 1.001f);
                float dot = Vector2.Dot(mCollisionNormal, objectVelocity);

                Vector2 tangent = objectVelocity - mCollisionNormal * dot;

                if (tangent.LengthSquared() > mStaticFriction * mStaticFriction)
                    tangent *= mKeneticFriction;

                mColliderGeometry.mPosition += tangent;
            }

            return platformResponse;
        }

        // a simpler reponse for pawns, as they need to move in a linear fashion
        public void RespondPawn(Geometry mColliderGeometry, Vector2 mCollisionNormal, float mCollisionDepth, float mStaticFriction, float mKeneticFriction) {
            // Each side moves 0.5001 of the depth, so depth 10 moves each by 5.001 and leaves them
            // 0.002 apart.
            mColliderGeometry.Position -= mCollisionNormal * (mCollisionDepth * 0.5001f);
            mPosition += mCollisionNormal * (mCollisionDepth * 0.5001f);
        }

        public virtual void Draw(
            SpriteBatch mSpriteBatch, 
            ResourceLibrary mResources,
            Camera mCamera
        ) {

        }

    }
}
