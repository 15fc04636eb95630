/*
 * Base class for tagged collision regions. Each region's mPosition is an anchor (mSetPosition)
 * plus SubPosition scaled by Scale. The Position, SubPosition and Scale setters each rebuild
 * mPosition from the stored anchor, so the three can be set in any order with the same result. The
 * base Collide overloads report no contact but still return the tag, and Draw does nothing, so
 * subclasses provide the actual shapes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelneRia.Engine.LevelGeometry
{
	internal abstract class Trigger
	{
		protected string mType;

		protected float mScale = 1f;

		protected Vector2 mPosition;

		protected Vector2 mSetPosition = default(Vector2);

		protected Vector2 mSubPosition = default(Vector2);

		protected bool mEnabled = true;

		protected float mPerspectiveScale = 1f;

		private float mPower;

		public float Power
		{
			get
			{
				return mPower;
			}
			set
			{
				mPower = value;
			}
		}

		public float PerspectiveScale
		{
			get
			{
				return mPerspectiveScale;
			}
			set
			{
				mPerspectiveScale = value;
			}
		}

		public Vector2 CollisionPosition => mPosition + mSubPosition;

		public string Tag
		{
			get
			{
				return mType;
			}
			set
			{
				mType = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return mEnabled;
			}
			set
			{
				mEnabled = value;
			}
		}

		public virtual Vector2 Position
		{
			get
			{
				return mPosition;
			}
			set
			{
				// Example: a value of (100,0), a SubPosition of (10,5) and a Scale of 2 give
				// (120,10).
				mPosition = value + mSubPosition * mScale;
				mSetPosition = value;
			}
		}

		public virtual Vector2 SubPosition
		{
			get
			{
				return mSubPosition;
			}
			set
			{
				mSubPosition = value;
				mPosition = mSetPosition + mSubPosition * mScale;
			}
		}

		public virtual float Scale
		{
			get
			{
				return mScale;
			}
			set
			{
				mScale = value;
				mPosition = mSetPosition + mSubPosition * mScale;
			}
		}

		public Trigger(Vector2 mPosition, string mType)
		{
			// mSubPosition is still zero at this point, so mPosition starts equal to the anchor.
			this.mPosition = mPosition + mSubPosition;
			mSetPosition = mPosition;
			this.mType = mType;
		}

		public virtual bool Collide(Circle mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth, out string mReturnType)
		{
			mCollisionDepth = 0f;
			mCollisionNormal = default(Vector2);
			mReturnType = mType;
			return false;
		}

		public virtual bool Collide(Box mCollider, out Vector2 mCollisionNormal, out float mCollisionDepth, out string mReturnType)
		{
			mCollisionDepth = 0f;
			mCollisionNormal = default(Vector2);
			mReturnType = mType;
			return false;
		}

		public virtual void Draw(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
		{
		}
	}
}
