using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace TelneRia.Engine.LevelGeometry
{
    /// <summary>
    /// A quad tree over level geometry. Each node keeps the geometry that overlaps its box, and
    /// geometry crossing a split is stored in every child it overlaps.
    /// </summary>
    class QuadTree
    {
        /// <summary>
        /// mNodes counts the nodes on the current construction path, going up on entry and down on
        /// exit. That makes it work as a depth limit, though it is shared statically by every tree.
        /// </summary>
        static int mMaxDepth = 34;
        static int mLeafGeometryCount = 1;
        QuadTree[] mChildNodes = null;
        public Box mBoundingBox;
        bool mNodeIsLeaf = false;
        List<Geometry> mGeometry;
        static int mNodes = 0;
        //This makes recursive generation of child nodes easier
        static Vector2[] mBoundsOffsetTable = new Vector2[] {
            //Left
            new Vector2(-0.5f, -0.5f), //Top		
            new Vector2(-0.5f, 0.5f), //Bottom
            //Right
            new Vector2(0.5f, -0.5f),
            new Vector2(0.5f, 0.5f)
        };
        public QuadTree(List<Geometry> mInputGeometry, Box mBoundingBox)
        {
            //Assigned the bounding box to the node
            this.mBoundingBox = mBoundingBox;
            //Trim excess
            mInputGeometry.TrimExcess();

            //Increment node counter
            mNodes++;
            //New geometry list to hold the geometry for the *child* nodes
            List<Geometry> mNextGeometry = new List<Geometry>();
            //Test geometry against box and add it to mNextGeometry if it's within the creation box.
            for (int i = 0; i < mInputGeometry.Count; i++)
            {
                Vector2 mTestIntersect;
                float mTestDepth;
                if (mInputGeometry[i].Type == Geometry.CIRCLE)
                {
                    int mTestResult = mBoundingBox.Collide((Circle)mInputGeometry[i], out mTestIntersect, out mTestDepth);
                    if (mTestResult != -1)
                    {
                        mNextGeometry.Add(mInputGeometry[i]);
                    }
                }
                else if (mInputGeometry[i].Type == Geometry.BOX)
                {
                    int mTestResult = mBoundingBox.Collide((Box)mInputGeometry[i], out mTestIntersect, out mTestDepth);
                    if (mTestResult != -1)
                    {
                        mNextGeometry.Add(mInputGeometry[i]);
                    }
                }
            }
            //Test to see if we can make any more child nodes based on the amount of geometry in this node and
            //the maximum depth preference. If not, we're obviously a leaf node.
            if (mNextGeometry.Count <= mLeafGeometryCount || mNodes >= mMaxDepth)
            {
                this.mNodeIsLeaf = true;
                //Allocate geometry array for this node and copy children to this node
                this.mGeometry = new List<Geometry>();
                for (int i = 0; i < mNextGeometry.Count; i++)
                {
                    this.mGeometry.Add(mNextGeometry[i]);
                }
                //Decrement node counter
                mNodes--;
                return;
            }
            //If we are not a leaf node, construct 4 new child nodes
            this.mChildNodes = new QuadTree[4];
            //Create new child bounds' bounding box
            Vector2 mHalfSize = mBoundingBox.mHalfSize;
            Box[] mChildBounds = new Box[4];
            //Iterate to create 4 B-quad bounding boxes
            for (int i = 0; i < 4; i++)
            {
                //With the use of a lookup table, we can recursively generate sub-nodes
                //in this constructor rather than individually.
                Vector2 mBoundsOffset = mBoundsOffsetTable[i] * mHalfSize;
                mChildBounds[i] = new Box(mBoundingBox.Position + mBoundsOffset, mBoundingBox.mHalfSize, 1.0f);
            }
            //Call this constructor recursively to generate child nodes in the tree
            mChildNodes[0] = new QuadTree(mNextGeometry, mChildBounds[0]);
            mChildNodes[1] = new QuadTree(mNextGeometry, mChildBounds[1]);
            mChildNodes[2] = new QuadTree(mNextGeometry, mChildBounds[2]);
            mChildNodes[3] = new QuadTree(mNextGeometry, mChildBounds[3]);
            mNodes--;
        }
        public Geometry QueryGeometry(Geometry mTestGeometry, Geometry mHitGeometry)
        {
            if (this.mBoundingBox != null)
            {
                Vector2 mTestIntersect;
                float mTestDepth;
                int mTestResult;
                if (this.mNodeIsLeaf == true)
                {
                    for (int i = 0; i < mGeometry.Count; i++)
                    {
                        if (mTestGeometry.Type == Geometry.CIRCLE)
                        {
                            mTestResult = mGeometry[i].Collide((Circle)mTestGeometry, out mTestIntersect, out mTestDepth);
                            if (mTestResult != -1)
                            {
                                mHitGeometry = mGeometry[i];
                                break;
                            }
                        }
                        else if (mTestGeometry.Type == Geometry.BOX)
                        {
                            mTestResult = mGeometry[i].Collide((Box)mTestGeometry, out mTestIntersect, out mTestDepth);
                            if (mTestResult != -1)
                            {
                                mHitGeometry = mGeometry[i];
                                break;
                            }
                        }
                    }
                    return mHitGeometry;
                }
                //Until we reach a leaf node, perform tests
                else
                {
                    bool mTestPassed = false;
                    if (mTestGeometry.Type == Geometry.CIRCLE)
                    {
                        if (mBoundingBox.Collide((Circle)mTestGeometry, out mTestIntersect, out mTestDepth) != -1)
                        {
                            mTestPassed = true;
                        }
                    }
                    else if (mTestGeometry.Type == Geometry.BOX)
                    {
                        if (mBoundingBox.Collide((Box)mTestGeometry, out mTestIntersect, out mTestDepth) != -1)
                        {
                            mTestPassed = true;
                        }
                    }
                    if (mTestPassed == true)
                    {
                        // Every child is queried and each result overwrites the one before, so the
                        // hit from the last matching child is the one kept. The caller's
                        // mHitGeometry comes back unchanged when nothing overlaps.
                        for (int i = 0; i < 4; i++)
                        {
                            if (mChildNodes[i] != null)
                            {
                                mHitGeometry = mChildNodes[i].QueryGeometry(mTestGeometry, mHitGeometry);
                            }
                        }
                    }
                    return mHitGeometry;
                }
            }
            else
            {
                //There was a problem. Geometry will of course be incorrectly collided, but there will be no
                //exception.
                return mHitGeometry;
            }
        }
    }
}
