/*
 * Stores a segment from mStart to mEnd with its length, unit direction and left-hand normal (-y,
 * x), plus d = normal·start. From these, Dot gives a point's signed distance from the infinite
 * line, and PointAlongPlane checks whether the point's projection falls within the segment. Update
 * recomputes every derived field the same way the constructor does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace TelneRia.Engine.LevelGeometry
{
	public class Plane
	{
		public Vector2 mStart;

		public Vector2 mEnd;

		public Vector2 mNormal;

		public Vector2 mDirection;

		public float mLength;

		public float d;

		public Plane(Vector2 mStart, Vector2 mEnd)
		{
			this.mStart = mStart;
			this.mEnd = mEnd;
			mDirection = mEnd - mStart;
			mLength = mDirection.Length();
			mDirection.Normalize();
			// Example: from (0,0) to (10,0), the direction is (1,0), the normal is (0,1) and d is
			// 0, so Dot((3,5)) returns 5.
			mNormal = new Vector2(-mDirection.Y, mDirection.X);
			d = Vector2.Dot(mNormal, mStart);
		}

		public void Update(Vector2 mStart, Vector2 mEnd)
		{
			this.mStart = mStart;
			this.mEnd = mEnd;
			mDirection = mEnd - mStart;
			mLength = mDirection.Length();
			mDirection.Normalize();
			mNormal = new Vector2(-mDirection.Y, mDirection.X);
			d = Vector2.Dot(mNormal, mStart);
		}

		public float Dot(Vector2 mPoint)
		{
			return Vector2.Dot(mNormal, mPoint) - d;
		}

		public bool PointAlongPlane(Vector2 mPoint)
		{
			// The projection runs from 0 at mStart to mLength at mEnd, and both ends count as
			// inside.
			float projection = Vector2.Dot(mPoint - mStart, mDirection);
			if (projection >= 0f && projection <= mLength)
			{
				return true;
			}
			return false;
		}
	}
}
