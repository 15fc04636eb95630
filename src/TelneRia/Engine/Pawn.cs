/*
 * Abstract base for every game object. It gives each object an ID, a named state with a counter of
 * updates spent in that state, frame-counted animation playback that can switch state when a clip
 * ends, an alpha fade, and one physics step through its body geometry. Subclasses must assign
 * mBodyGeometry, because Position, Velocity, UpdatePhysics, UpdateAnimation and TestDraw all read
 * it and the constructor leaves it null. AddAnimation builds the list that mCurrentAnimationID
 * indexes into, and UpdateAnimation and UpdateLogic each advance their counters by one per call,
 * whatever the frame time.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine.LevelGeometry;

namespace TelneRia.Engine
{
    abstract class Pawn
    {
        public bool mAlive = true;

        /// <summary>
        /// Shared by all pawns and increased once in each constructor, so IDs 0, 1, 2, … follow the
        /// order the pawns were created in.
        /// </summary>
        private static int mIDCounter;

        private bool mDeleteMe;
        private bool mDeleted;

        string mState = "";
        int mStateChangeTimer;
        float mUniqueID = -1;

        int mLayer;
        int mSubLayer;

        protected bool mFrozen;

        protected List<int> mAnimationIDs;
        protected List<string> mAnimationNames;
        protected int mCurrentAnimationID;

        protected float mAlpha = 1.0f;

        bool mFading;
        float mFadeAlphaStart = 1.0f;
        float mFadeAlphaEnd = 1.0f;
        float mFadeTimer;
        float mFadeSpeed = 1.0f;

        public bool mFixed = false;
        public float mTriggerDepth = 0.0f;
        public Vector2 mTriggerNormal = new Vector2();
        protected Random mRandom;

        Vector2 mForce = new Vector2();

        /// <summary>
        /// Passed unchanged to the geometry's Update along with mDampMultiplier, which applies
        /// them.
        /// </summary>
        protected float mDamp = .992f;
        protected Vector2 mDampMultiplier = new Vector2(1, 1);

        protected Vector2 mGravity = new Vector2(0, 1950.0f);

        public Geometry mBodyGeometry;

        public bool mGravityEnabled = true;

        public bool mCollisionDetection = true;
        public bool mPawnCollisionDetection = true;
        public bool mCollisionsEnabled = true;
        public bool mCollisionTest = false;
        public bool mPawnCollisionTest = false;
        public bool mWorldCollisionTest = false;
        public bool mCollisionResponse = true;
        public bool mGeometryCollisionDetection = true;

        public Vector2 mAverageCollisionNormal = new Vector2();
        public int mCollisionCount = 0;

        public float mStaticFriction = 0.04f;
        public float mKeneticFriction = 0.05f;
        public bool mPlatformCollision = true;

        public string mTriggerType = "";

        public List<Trigger> mTriggers = new List<Trigger>(20);

        public bool Frozen
        {
            get { return mFrozen; }
        }

        public float UniqueID
        {
            get { return mUniqueID; }
        }
        public int Layer
        {
            get { return mLayer; }
            set { mLayer = value; }
        }
        public int SubLayer
        {
            get { return mSubLayer; }
            set { mSubLayer = value; }
        }

        /// <summary>
        /// This flag and DeleteMe are latches: once set to true, any later assignment is ignored,
        /// so a pawn can never be undeleted.
        /// </summary>
        public bool Deleted
        {
            get { return mDeleted; }
            set { if (mDeleted == false) mDeleted = value; }
        }

        public bool DeleteMe
        {
            get { return mDeleteMe; }
            set { if (mDeleteMe == false) mDeleteMe = value; }
        }

        public bool Fading
        {
            get { return mFading; }
        }

        public float Alpha
        {
            get { return mAlpha; }
        }

        public int CurrentAnimationID
        {
            get { return mCurrentAnimationID; }
        }

        public void AddForce(Vector2 f)
        {
            mForce += f;
        }

        public Vector2 Position 
        {
            get { return mBodyGeometry.Position; }
        }

        protected int StateChangeTimer
        {
            get { return mStateChangeTimer; }
        }

        public string State 
        {
            get { return mState; }
            set
            {
                // State changes are dropped once the pawn is dead or flagged for deletion.
                // Assigning the same state again still resets the timer.
                if (mAlive && !mDeleteMe && !mDeleted)
                {
                    mStateChangeTimer = 0;
                    mState = value;
                }
            }
        }

        public Vector2 Force
        {
            get { return mForce; }
            set { mForce = value; }
        }

        public Pawn(Vector2 mPosition)
        {
            mRandom = Engine.mRandom;
            // Give the pawn a unique ID.
            mUniqueID = mIDCounter++;

            mAverageCollisionNormal = new Vector2();

            mForce = new Vector2();

            mAnimationIDs = new List<int>(30);
            mAnimationNames = new List<string>(30);
        }

        public virtual void GetResources(ResourceLibrary mResources)
        {
            
        }

        int mStartFrame;
        float mAnimationLoops;
        float mMainAnimationCounter;

        string mStatePop = "";

        int mCurrentFrame;
        int mLastFrame = -1;
        int mAnimationType = -1;

        protected float MainAnimationCounter
        {
            get { return mMainAnimationCounter; }
            set { mMainAnimationCounter = value; }
        }

        protected int CurrentFrame
        {
            get { return mCurrentFrame; }
        }

        protected int LastFrame
        {
            get { return mLastFrame; }
        }

        public void SetAnimation(int mID)
        {
            // Looping mode (type 0) restarts only when a different clip is chosen or when
            // switching from timed mode, so calling this every frame with the same ID keeps the
            // clip playing. Clearing mStatePop stops any pending state change.
            if (mCurrentAnimationID != mID || mAnimationType != 0)
            {
                mAnimationType = 0;
                mStatePop = "";
                mCurrentAnimationID = mID;
                mMainAnimationCounter = 0;
                mCurrentFrame = 0;
                mLastFrame = -1;
            }
        }

        public void SetAnimation(int mID, int mStartFrame, float mAnimationLoops, string mStatePop)
        {
            // These three values are overwritten even when the same timed clip keeps playing, so a
            // repeated call can change the target state without restarting the clip.
            this.mStartFrame = mStartFrame;
            this.mAnimationLoops = mAnimationLoops;
            this.mStatePop = mStatePop;

            if (mCurrentAnimationID != mID || mAnimationType != 1)
            {
                mAnimationType = 1;

                mCurrentFrame = 0;
                mLastFrame = -1;

                mCurrentAnimationID = mID;

                // The counter starts at mStartFrame, and that value is taken away again in the end
                // test inside UpdateAnimation.
                mMainAnimationCounter = mStartFrame;

                mCurrentFrame = mStartFrame;
                mLastFrame = mStartFrame - 1;
            }
        }

        protected virtual bool UpdateAnimation(GameTime mGameTime, Level mLevel,
            ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            bool mStartNextAnimation = false;

            // Triggers follow the body's position and scale but are disabled here every frame, so
            // an override has to enable the ones it wants active after this base call.
            for (int i = 0; i < mTriggers.Count; i++)
            {
                mTriggers[i].Position = mBodyGeometry.Position;
                mTriggers[i].Scale = mBodyGeometry.Scale;
                mTriggers[i].PerspectiveScale = mBodyGeometry.PerspectiveScale;
                mTriggers[i].Enabled = false;
            }

            if (mAnimationIDs.Count > 0)
            {
                // mCurrentAnimationID is an index into this pawn's mAnimationIDs list, which
                // AddAnimation fills in order, and not a library ID.
                Animation mAnimation = mResources.GetAnimation(mAnimationIDs[mCurrentAnimationID]);

                mLastFrame = mCurrentFrame;

                if (mStatePop != "")
                {
                    // This is a tolerance of two frame times plus a small margin, so the clip ends
                    // slightly early instead of showing a frame past its last loop.
                    float mAnimationCounter = (float)mGameTime.ElapsedGameTime.TotalSeconds * 2.0f + 0.001f;

                    int mFrameCount = mAnimation.Count;

                    mCurrentFrame = (int)(mMainAnimationCounter * mAnimation.Speed);

                    // Loops completed are frames advanced since mStartFrame divided by the frame
                    // count. For example, with speed 0.5, 8 frames, start 0, one loop and a 1/60 s
                    // step, the tolerance is about 0.034. At counter 15 the value is 7.5/8 =
                    // 0.9375, which does not pass 0.966, but at counter 16 it is 1.0, so the state
                    // switches.
                    float mUnroundedFrame = mMainAnimationCounter * mAnimation.Speed - mStartFrame;
                    float mUnroundedFrame2 = mUnroundedFrame / ((float)mFrameCount);

                    if (mUnroundedFrame2 > mAnimationLoops - mAnimationCounter )
                    {
                        mStartNextAnimation = true;

                        // This goes through the State setter, so a dead or deleting pawn keeps its
                        // state, and the pending pop is cleared either way.
                        State = mStatePop;
                        mStatePop = "";

                        // This undoes the increment at the end, so the last frame is held for this
                        // update.
                        mMainAnimationCounter--;
                    }
                }

                mCurrentFrame = mAnimation.CurrentFrame(mMainAnimationCounter);
            }

            mMainAnimationCounter++;

            return mStartNextAnimation;
        }

        public virtual void UpdateLogic(GameTime mGameTime, Level mLevel,
            Dictionary<string, int> mSettings, Camera mCamera,
            ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The timer is checked before it is advanced, so the final update of a fade shows
            // mFadeAlphaEnd exactly. For example, SetFade(1, 0, 0.25) gives alpha 1, 0.75, 0.5,
            // 0.25 and then 0 on the fifth call, when the timer reaches 1.
            if (mFadeTimer >= 1.0f)
            { 
                mFading = false;    
            }

            if (mFading)
            {
                mAlpha = MathHelper.Lerp(mFadeAlphaStart, mFadeAlphaEnd, mFadeTimer);
            }
            else
            {
                mAlpha = mFadeAlphaEnd;
            }

            mFadeTimer += mFadeSpeed;
            
            // Counts UpdateLogic calls since the last accepted State assignment.
            mStateChangeTimer++;
        }

        public virtual void UpdateLayer()
        {
            
        }

        public void UpdatePhysics(float mDt, Level mLevel)
        {
            // The per-step collision results are cleared before moving, so they only describe this
            // step, and a fixed pawn still has them cleared.
            mCollisionTest = false;
            mPawnCollisionTest = false;
            mWorldCollisionTest = false;
            mAverageCollisionNormal = new Vector2();
            mCollisionCount = 0;
            mTriggerType = "";

            if (mFixed == false)
            {
                DoPhysics(mDt);
            }
        }

        private void DoPhysics(float mDt)
        {
            // The force built up through AddForce is applied once. With gravity enabled it is then
            // reset to gravity alone, so added forces last one step. With gravity disabled it is
            // not reset here, so forces keep adding up across steps.
            mBodyGeometry.Update(mDt, mForce, mDamp, mDampMultiplier);

            if (mGravityEnabled)
            {
                mForce = mGravity;
            }
        }

        /// <summary>
        /// Base answers: never dead, and every hit is accepted.
        /// </summary>
        public virtual bool GetDeadTest()
        {
            return false;
        }

        public virtual void OnDelete(Level mLevel,
            Dictionary<string, int> mSettings, Camera mCamera,
            ResourceLibrary mResources)
        {

        }

        public virtual bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower,
            Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources,
            ParticleManager mParticleManager)
        {
            return true;
        }

        public Vector2 Velocity
        {
            get { return mBodyGeometry.Velocity; }
        }

        public void AddAnimation(string mName, ResourceLibrary mResources)
        {
            mAnimationIDs.Add(mResources.GetAnimationID(mName));
        }

        /// <summary>
        /// This is ignored while a fade is running, so repeated calls do not restart it. mFadeSpeed
        /// is the timer step per UpdateLogic call, so 0.1 finishes in about ten updates.
        /// </summary>
        public void SetFade(float mAlphaStart, float mAlphaEnd, float mFadeSpeed)
        {
            if (mFading == false)
            {
                mFadeTimer = 0;
                mFading = true;
                mFadeAlphaStart = mAlphaStart;
                mFadeAlphaEnd = mAlphaEnd;
                this.mFadeSpeed = mFadeSpeed;
            }
        }

        /// <summary>
        /// Sets alpha at once by making the start and the end equal. It leaves mFading unchanged,
        /// so a running fade keeps lerping between two equal values and ends on the next update
        /// once the timer reaches 1.
        /// </summary>
        public void SetFade(float mAlpha)
        {
            mFadeTimer = 0;
            mFadeAlphaStart = mAlpha;
            mFadeAlphaEnd = mAlpha;
            mFadeSpeed = 1.0f;
        }

        public virtual void Draw(SpriteBatch mSpriteBatch, bool mToTarget,
            float mZoomModify, float mAngleModify, Camera mCamera,
            ResourceLibrary mResources)
        { 

        }

        public virtual void DrawUI(SpriteBatch mSpriteBatch,
            float mZoomModify, float mAngleModify,
            Camera mCamera, ResourceLibrary mResources)
        {

        }

        public virtual void DrawUIFront(SpriteBatch mSpriteBatch,
            float mZoomModify, float mAngleModify,
            Camera mCamera, ResourceLibrary mResources)
        {

        }
        
        public virtual void DrawFront(SpriteBatch mSpriteBatch, float mZoomModify,
            Camera mCamera, ResourceLibrary mResources)
        {

        }

        /// <summary>
        /// Draws the body geometry and then every trigger shape with the camera, whether or not
        /// each trigger is enabled.
        /// </summary>
        public void TestDraw(SpriteBatch mSpriteBatch, 
            Camera mCamera, ResourceLibrary mResources)
        {
            mBodyGeometry.Draw(mSpriteBatch, mResources, mCamera);
            for (int i = 0; i < mTriggers.Count; i++)
            {
                mTriggers[i].Draw(mSpriteBatch, mResources, mCamera);
            }
        }
    }
}
