/*
 * Holds a level's static geometry, triggers and live pawn list, and advances them one frame at a
 * time. Update integrates physics for unfrozen pawns and resolves pawn-against-geometry overlaps
 * in repeated passes. It then gathers trigger overlaps into a shared record list, and only
 * afterwards dispatches GetHit for each record. Next it runs pawn logic, removes dead or flagged
 * pawns, and finally refreshes layers. The TriggerChecker instances are built in the constructor
 * around the same mLocalPawns list and record list, so those lists are mutated in place. Settle
 * reuses the physics and collision steps with a fixed gravity force so a freshly initialised level
 * comes to rest.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelneRia.Engine
{
    abstract class Level
    {
        Texture2D mBlockTexture;
        Texture2D mCircleTexture;

        /// <summary>
        /// One overlap found during trigger checking. mPawn0 is the pawn whose body entered the
        /// trigger and receives GetHit; mPawn1 owns the trigger and is passed as the collider.
        /// Type, power, normal and depth come from the trigger's Collide call and the trigger's
        /// Power.
        /// </summary>
        public struct TriggerHitRecord
        {
            public Pawn mPawn0;
            public Pawn mPawn1;
            public string mTriggerType;
            public Vector2 mNormal;
            public float mDepth;
            public float mPower;

            public TriggerHitRecord(Pawn mPawn0, Pawn mPawn1, string mTriggerHitType, float mPower, Vector2 mNormal, float mDepth)
            {
                this.mPawn0 = mPawn0;
                this.mPawn1 = mPawn1;
                this.mPower = mPower;
                this.mTriggerType = mTriggerHitType;
                this.mNormal = mNormal;
                this.mDepth = mDepth;
            }
        }

        #region Trigger Checkers
        /// <summary>
        /// Tests pawn bodies against the triggers carried by other pawns, for one slice of the pawn
        /// list, and appends hits to a record list shared with the other checkers.
        /// </summary>
        private class TriggerChecker
        {
            private List<Pawn> mLocalPawns;
            private List<TelneRia.Engine.LevelGeometry.Trigger> mTriggerList;
            private ResourceLibrary mResources;
            private ParticleManager mParticleManager;
            private int mCheckerCount;
            private int mCheckerID;
            private int mAffinity;
            private ManualResetEvent doneEvent;
            private List<TriggerHitRecord> mHitRecords;

            public TriggerChecker(List<Pawn> mLocalPawns, List<TelneRia.Engine.LevelGeometry.Trigger> mTriggerList, ResourceLibrary mResources, ParticleManager mParticleManager, int mCheckerCount, int mCheckerID, int mAffinity, List<TriggerHitRecord> mHitRecords, ManualResetEvent doneEvent)
            {
                this.mLocalPawns = mLocalPawns;
                this.mTriggerList = mTriggerList;
                this.mResources = mResources;
                this.mParticleManager = mParticleManager;
                this.mCheckerCount = mCheckerCount;
                this.mCheckerID = mCheckerID;
                this.mAffinity = mAffinity;
                this.doneEvent = doneEvent;
                this.mHitRecords = mHitRecords;
            }

            public void SetResetEvent(ManualResetEvent doneEvent, ParticleManager mParticleManager)
            {
                this.doneEvent = doneEvent;
                this.mParticleManager = mParticleManager;
            }

            /// <summary>
            /// Runs the check and then signals doneEvent. Level.Update calls this directly, so the
            /// checkers run one after another on the calling thread and append to the shared list
            /// in turn.
            /// </summary>
            public void ThreadPoolCallback(Object threadContext)
            {
                CheckTriggers();
                int threadIndex = (int)threadContext;
                doneEvent.Set();
            }
            
            public void CheckTriggers()
            {
                // Work is split by index: a pawn is handled by the checker whose ID equals its
                // index modulo mCheckerCount. With 3 checkers, ID 1 handles pawns 1, 4, 7 and so
                // on, and together the three cover each pawn once.
                for (int a = 0; a < mLocalPawns.Count; a++)
                {
                    if (a % mCheckerCount != mCheckerID)
                        continue;

                    // Deleted, frozen or non-detecting pawns cannot be hit by triggers, though
                    // their own triggers are still tested against others in the inner loop.
                    if (mLocalPawns[a].Deleted || !mLocalPawns[a].mCollisionDetection || mLocalPawns[a].Frozen)
                        continue;

                    string TriggerType = null;

                    for (int k = 0; k < mLocalPawns.Count; k++)
                    {
                        List<TelneRia.Engine.LevelGeometry.Trigger> mPawnTriggerList = mLocalPawns[k].mTriggers;
                        for (int j = 0; j < mPawnTriggerList.Count; j++)
                        {
                            // A pawn is never tested against its own triggers, and disabled
                            // triggers are skipped.
                            if (k == a || !mPawnTriggerList[j].Enabled)
                                continue;

                            // Only circle and box bodies are tested; a body of any other geometry
                            // type produces no trigger hits.
                            if (mLocalPawns[a].mBodyGeometry.Type == TelneRia.Engine.LevelGeometry.Geometry.CIRCLE)
                            {
                                float mCollisionDepth;
                                Vector2 mCollisionNormal;

                                if (mPawnTriggerList[j].Collide((TelneRia.Engine.LevelGeometry.Circle)mLocalPawns[a].mBodyGeometry, out mCollisionNormal, out mCollisionDepth, out TriggerType))
                                    mHitRecords.Add(new TriggerHitRecord(mLocalPawns[a], mLocalPawns[k], TriggerType,
                                       mPawnTriggerList[j].Power, mCollisionNormal, mCollisionDepth));
                            }
                            else
                            {
                                float mCollisionDepth;
                                Vector2 mCollisionNormal;

                                if (mLocalPawns[a].mBodyGeometry.Type == TelneRia.Engine.LevelGeometry.Geometry.BOX)
                                {
                                    if (mPawnTriggerList[j].Collide((TelneRia.Engine.LevelGeometry.Box)mLocalPawns[a].mBodyGeometry, out mCollisionNormal, out mCollisionDepth, out TriggerType))
                                    {
                                        mHitRecords.Add(new TriggerHitRecord(mLocalPawns[a], mLocalPawns[k], TriggerType,
                                       mPawnTriggerList[j].Power, mCollisionNormal, mCollisionDepth));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Static level geometry. TestPawnAgainstLevel collides pawns only with entries whose Solid
        /// flag is set.
        /// </summary>
        private List<TelneRia.Engine.LevelGeometry.Geometry> mGeometryList  = new List<TelneRia.Engine.LevelGeometry.Geometry>(100);
        private List<TelneRia.Engine.LevelGeometry.Trigger> mTriggerList = new List<TelneRia.Engine.LevelGeometry.Trigger>(100);
        /// <summary>
        /// The live pawn list. The TriggerCheckers hold this same instance, and Reset clears and
        /// refills it in place, keeping that reference valid.
        /// </summary>
        protected List<Pawn> mLocalPawns = new List<Pawn>(100);

        //Level Dimensions
        public Vector2 mBoundary;
        
        ResourceLibrary mResources;
        ParticleManager mParticleManager;

        #region Collision Checking Threads

        /// <summary>
        /// The constructor fills slots 0 to 2, matching the checker count of 3 given to each
        /// checker, and Update calls those same three.
        /// </summary>
        private TriggerChecker[] mTriggerCheckers = new TriggerChecker[4];
        private ManualResetEvent[] mDoneEvents = new ManualResetEvent[4];
        /// <summary>
        /// This list is cleared and rebuilt every Update; 1000 is only its initial capacity.
        /// </summary>
        private List<TriggerHitRecord> mTriggerHitRecords = new List<TriggerHitRecord>(1000);

        #endregion

        public Level()
        {
            mDoneEvents[0] = new ManualResetEvent(false);
            mDoneEvents[1] = new ManualResetEvent(false);
            mDoneEvents[2] = new ManualResetEvent(false);

            // Each checker gets a count of 3 and its own ID from 0 to 2, which together partition
            // the pawn list.
            mTriggerCheckers[0] = new TriggerChecker(mLocalPawns, mTriggerList, mResources, mParticleManager, 3, 0, 1, mTriggerHitRecords, mDoneEvents[0]);
            mTriggerCheckers[1] = new TriggerChecker(mLocalPawns, mTriggerList, mResources, mParticleManager, 3, 1, 3, mTriggerHitRecords, mDoneEvents[1]);
            mTriggerCheckers[2] = new TriggerChecker(mLocalPawns, mTriggerList, mResources, mParticleManager, 3, 2, 4, mTriggerHitRecords, mDoneEvents[2]);
        }

        //This function will perform a reset on the level that will reset all of the pawns within a said level
        public void Reset(List<Pawn> mGlobalPawns)
        {
            //Remove the current pawns from the list
            mLocalPawns.Clear();

            //Copy pawns into the scene
            for (int k = 0; k < mGlobalPawns.Count; k++)
            {
                //Copy and store the level pawns
                mLocalPawns.Add(mGlobalPawns[k]);
            }
        }

        //the game includes a few initialization steps that should be run when the level is (re)acquired.
        //anything that can't or shouldn't be taken care of in the constructor is called from here.
        public virtual void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // Settles for 120 fixed steps of 1/60 second, about two seconds of simulated time,
            // using a default GameTime since no real frame has elapsed.
            Settle(120, false, new GameTime(), mSettings, mCamera);
        }

        //the game "levels" are a more complicated than simple backgrounds.  also included is a good basis for the rest
        //of the geometry, pawns and form of the level.
        //pulls up appropriate graphical resources out of the graphical resource library.  nothing terribly complicated.
        public virtual void GetResources(ResourceLibrary mResources)
        {
            mBlockTexture = mResources.GetTexture("testblock");
            mCircleTexture = mResources.GetTexture("testcircle");

            // Stored so TestPawnAgainstPawns can pass it along with its GetHit calls.
            this.mResources = mResources;
        }

        public void AddPawn(Pawn mNewPawn)
        {
            mLocalPawns.Add(mNewPawn);
        }

        public void AddGeometry(LevelGeometry.Geometry mNewGeometry)
        {
            mGeometryList.Add(mNewGeometry);
        }


        public void AddTrigger(LevelGeometry.Trigger mNewTrigger)
        {
            mTriggerList.Add(mNewTrigger);
        }

        public System.Collections.Generic.List<LevelGeometry.Geometry> GetGeometry()
        {
            return mGeometryList;
        }

        public System.Collections.Generic.List<LevelGeometry.Trigger> GetTriggers()
        {
            return mTriggerList;
        }

        public int CountPawnsOfType(string mTypeName)
        {
            int mReturnValue = 0;

            for (int k = 0; k < mLocalPawns.Count; k++)
            { 
                // Matches on the runtime class's short name, so passing "RomneyPawn" counts
                // instances of exactly that class, not subclasses. Frozen pawns are left out of
                // the count.
                string mCheckName = mLocalPawns[k].GetType().Name.ToString();
                if (mTypeName == mCheckName)
                {
                    if (mLocalPawns[k].Frozen == false)
                        mReturnValue++;
                }
            }

            return mReturnValue;
        }
        //this function performs a dumb update on all physical quantities within the level, but based on this and zero
        //starting velocities, will tend the level towards an equillibrium of sorts.
        public void Settle(int mIterations, bool mDoLogic, GameTime mGameTime, Dictionary<string, int> mSettings, Camera mCamera)
        {
            // Each iteration gives every pawn a fixed downward force of 1300 and one physics step,
            // running a full GenerateCollisions after each single pawn moves. The camera is
            // snapped and updated after every iteration so it ends on the settled scene.
            for (int k = 0; k < mIterations; k++)
            {
                for (int a = 0; a < mLocalPawns.Count; a++)
                {
                    float mPhysicsStep = 0.016666668f;

                    mLocalPawns[a].Force = new Vector2(0, 1300.0f);
                    mLocalPawns[a].UpdatePhysics(mPhysicsStep, this);

                    GenerateCollisions();
                }
                mCamera.Snap();
                mCamera.Update(mGameTime, mBoundary);
            }
        }

        //this function performs an update on all physical quantities within the level in the forward direction.  however,
        //before the frame is completely advanced, the function polls the forward frame occurence to test for collisions.  if
        //a collision occurs, it responds in an appropriate manner so that the collision does not occur.  if done properly, then
        //this -should- result in a level that ticks through time * velocity-wise and looks like it follows the laws of 
        //transforming geometry.
        public virtual void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources, Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
        {
            // Cached so TestPawnAgainstPawns can forward it to GetHit.
            this.mParticleManager = mParticleManager;

            TimeSpan mElapsedTimeSpan = mGameTime.ElapsedGameTime;
            // Physics here uses the real elapsed seconds, unlike the fixed step in Settle.
            float mElapsedTime = (float)mElapsedTimeSpan.TotalSeconds;

            for (int a = 0; a < mLocalPawns.Count; a++)
            {
                if (mLocalPawns[a].Frozen == false)
                {
                    mLocalPawns[a].UpdatePhysics(mElapsedTime, this);
                }
            }

            // Geometry collisions are resolved before triggers, so trigger overlaps are tested on
            // the corrected positions.
            GenerateCollisions();
            //Trigger Collisions
            mTriggerHitRecords.Clear();
            
            // Hits are only collected here and dispatched in the loop below, so GetHit reactions
            // such as health changes or delete flags cannot change pawn state partway through the
            // scan.
            mTriggerCheckers[0].ThreadPoolCallback(0);
            mTriggerCheckers[1].ThreadPoolCallback(1);
            mTriggerCheckers[2].ThreadPoolCallback(2);

            for (int k = 0; k < mTriggerHitRecords.Count; k++)
            {
                TriggerHitRecord mTriggerHitRecord = mTriggerHitRecords[k];
                mTriggerHitRecord.mPawn0.GetHit(mTriggerHitRecord.mPawn1, mTriggerHitRecord.mTriggerType, mTriggerHitRecord.mPower, 
                    mTriggerHitRecord.mNormal, mTriggerHitRecord.mDepth, mResources, mParticleManager);
            }
            
            for (int a = 0; a < mLocalPawns.Count; a++)
            {
                {
                    // A pawn whose dead test is true is removed without a logic update. The loop
                    // then breaks, so pawns after it get no UpdateLogic until the next frame.
                    if (!mLocalPawns[a].GetDeadTest())
                    {
                        mLocalPawns[a].UpdateLogic(mGameTime, this, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);
                    }
                    else
                    {
                        //Remove all trigger references to pawn
                        mLocalPawns[a].OnDelete(this, mSettings, mCamera, mResources);

                        // These flags mark the pawn as gone for any code still holding a
                        // reference, such as the Deleted test in the trigger checkers.
                        mLocalPawns[a].mAlive = false;
                        mLocalPawns[a].Deleted = true;
                        mLocalPawns.RemoveAt(a);
                        break;
                    }

                    // DeleteMe, set by a pawn's own logic, removes it right after its update in
                    // the same frame.
                    if (mLocalPawns[a].DeleteMe && !mLocalPawns[a].Deleted)
                    {
                        mLocalPawns[a].OnDelete(this, mSettings, mCamera, mResources);

                        mLocalPawns[a].mAlive = false;
                        mLocalPawns[a].Deleted = true;
                        mLocalPawns.RemoveAt(a);
                    }
                }
            }

            // Layers are refreshed only after all logic has run, so they reflect this frame's
            // final states.
            for (int a = 0; a < mLocalPawns.Count; a++)
            {
                if (!mLocalPawns[a].GetDeadTest())
                {
                    mLocalPawns[a].UpdateLayer();
                }
            }
        }

        public void GenerateCollisions()
        {
            // Whole passes over all pawns repeat while any pawn's overlap was corrected, since
            // fixing one contact can push a pawn into another. At most six passes run.
            int mTestcounter = 0;
            while (true)
            {
                bool mEnd = false;
                for (int k = 0; k < mLocalPawns.Count; k++)
                {
                    Vector2 mCollisionNormal;
                    float mCollisionDepth;

                    if (TestPawnAgainstLevel(k, out mCollisionNormal, out mCollisionDepth))
                    {
                        mEnd = true;
                    }
                }

                if (!mEnd)
                    break;

                mTestcounter++;
                if (mTestcounter > 5)
                    break;
            }

            // The counter holds how many passes found overlaps, and values from 3 up are raised by
            // one. It therefore reaches 6 or more only when five or six passes found overlaps. For
            // example, contact in passes 1 to 5 and none in pass 6 leaves 5, which is raised to 6.
            if (mTestcounter > 2)
                mTestcounter++;

            for (int k = 0; k < mLocalPawns.Count; k++)
            {
                if (mLocalPawns[k].mCollisionTest == true)
                {
                    // Below that threshold, a pawn's accumulated normals are divided by
                    // mCollisionCount and normalized; otherwise the normal is forced to (0, 1).
                    // For example, two contacts summing to (0, -2) average to (0, -1).
                    if (mTestcounter < 6)
                    {
                        if (mLocalPawns[k].mCollisionCount > 0)
                        {
                            mLocalPawns[k].mAverageCollisionNormal = mLocalPawns[k].mAverageCollisionNormal / mLocalPawns[k].mCollisionCount;
                            mLocalPawns[k].mAverageCollisionNormal.Normalize();
                        }
                    }
                    else
                        mLocalPawns[k].mAverageCollisionNormal = new Vector2(0, 1);
                }
            }
        }

        /// <summary>
        /// Collides one pawn against each solid geometry piece and lets the geometry correct the
        /// body through Respond. It returns true if any response reported an overlap reset. The out
        /// normal and depth hold only the last geometry tested; the combined result lives in the
        /// pawn's accumulated normal.
        /// </summary>
        private bool TestPawnAgainstLevel(int k, out Vector2 mCollisionNormal, out float mCollisionDepth)
        {
            bool mReturn = false;
            mCollisionNormal = new Vector2();
            mCollisionDepth = 0.0f;
            // Fixed, frozen, deleted or geometry-exempt pawns skip environment collision entirely.
            if (mLocalPawns[k].Deleted == false)
                if (mLocalPawns[k].mCollisionDetection && !mLocalPawns[k].mFixed)
                    if (mLocalPawns[k].mGeometryCollisionDetection && mLocalPawns[k].Frozen == false)
                        for (int a = 0; a < mGeometryList.Count; a++)
                        {
                            //test pawns against environment
                            if (mGeometryList[a].Solid)
                            {
                                Pawn mPawn = mLocalPawns[k];

                                int mCollidedStatus = -1;

                                if (mPawn.mBodyGeometry.Type == LevelGeometry.Geometry.CIRCLE)
                                {
                                    mCollidedStatus = mGeometryList[a].Collide((LevelGeometry.Circle)mPawn.mBodyGeometry, out mCollisionNormal, out mCollisionDepth);
                                }
                                else
                                {
                                    mCollidedStatus = mGeometryList[a].Collide((LevelGeometry.Box)mPawn.mBodyGeometry, out mCollisionNormal, out mCollisionDepth);
                                }


                                // A status of 1 from Collide means contact. Only then is Respond
                                // asked to push the body out, using the pawn's friction and
                                // platform flag.
                                if (mCollidedStatus == 1)
                                {
                                    bool mOverlapReset = mGeometryList[a].Respond(mPawn.mBodyGeometry, mCollisionNormal, mCollisionDepth, mPawn.mStaticFriction, mPawn.mKeneticFriction, mPawn.mPlatformCollision);

                                    // Each reset adds this contact's normal and bumps
                                    // mCollisionCount, which GenerateCollisions later divides by
                                    // to get the average.
                                    if (mOverlapReset){ mReturn = true; mPawn.mWorldCollisionTest = true; mPawn.mCollisionTest = true; mPawn.mAverageCollisionNormal += mCollisionNormal; mPawn.mCollisionCount++; }
                                }
                            }
                        }

            return mReturn;
        }

        /// <summary>
        /// Tests pawn k against every other pawn that detects collisions, has collisions enabled
        /// and is not frozen. If the other pawn has collision response, both are flagged,
        /// accumulate the normal in opposite directions and exchange GetHit calls with power 0 and
        /// each other's class name as the hit type. Otherwise only pawn k receives a GetHit, with
        /// no push.
        /// </summary>
        private bool TestPawnAgainstPawns(int k, out Vector2 mCollisionNormal, out float mCollisionDepth)
        {
            bool mReturn = false;
            mCollisionNormal = new Vector2();
            mCollisionDepth = 0.0f;

            if (mLocalPawns[k].mPawnCollisionDetection)
                for (int a = 0; a < mLocalPawns.Count; a++)
                {
                    Pawn mPawn = mLocalPawns[k];
                    Pawn mPawnB = mLocalPawns[a];

                    //test pawns against other pawns
                    if (k != a)
                    {
                        if (mPawnB.mCollisionDetection)
                        {
                            if(mPawnB.mCollisionsEnabled)
                                if (mPawnB.Frozen == false)
                            {
                                int mCollisionState = -1;

                                if (mPawn.mBodyGeometry.Type == LevelGeometry.Geometry.CIRCLE)
                                {
                                    mCollisionState = mPawnB.mBodyGeometry.Collide((LevelGeometry.Circle)mPawn.mBodyGeometry, out mCollisionNormal, out mCollisionDepth);
                                }
                                else
                                {
                                    mCollisionState = mPawnB.mBodyGeometry.Collide((LevelGeometry.Box)mPawn.mBodyGeometry, out mCollisionNormal, out mCollisionDepth);
                                }

                                if (mCollisionState == 1)
                                {
                                    if (mPawnB.mCollisionResponse)
                                    {
                                        mReturn = true;

                                        mPawnB.mCollisionTest = true;
                                        mPawn.mCollisionTest = true;

                                        mPawnB.mAverageCollisionNormal -= mCollisionNormal;
                                        mPawn.mAverageCollisionNormal += mCollisionNormal;

                                        mPawnB.mCollisionCount++;
                                        mPawn.mCollisionCount++;

                                        mPawnB.mPawnCollisionTest = true;
                                        mPawn.mPawnCollisionTest = true;

                                        // The depth is scaled by 1.001, so the push is slightly
                                        // larger than the measured overlap.
                                        mPawnB.mBodyGeometry.RespondPawn(mPawn.mBodyGeometry, mCollisionNormal, mCollisionDepth * 1.001f, mPawn.mStaticFriction, mPawn.mKeneticFriction);

                                        mPawn.GetHit(mPawnB, mPawnB.GetType().Name, 0.0f, mCollisionNormal, mCollisionDepth, mResources, mParticleManager);
                                        mPawnB.GetHit(mPawn, mPawn.GetType().Name, 0.0f, mCollisionNormal, mCollisionDepth, mResources, mParticleManager);
                                    }
                                    else
                                    {
                                        Type mPawnBType = mPawnB.GetType();

                                        mPawn.GetHit(mPawnB, mPawnBType.Name, 0.0f, mCollisionNormal, mCollisionDepth * 1.001f, mResources, mParticleManager);
                                    }
                                }
                            }
                        }
                    }
                }

            return mReturn;
        }

        protected virtual void TriggerHit(TelneRia.Engine.LevelGeometry.Trigger mTrigger, Pawn mPawn, ResourceLibrary mResources)
        {

        }

        //this function is called by the game to render the level's background for every new frame.
        public virtual void DrawBackground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
        }

        public virtual void DrawPreProcess(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera, ParticleManager mParticleManager)
        {
        }

        //this function is called by the game to render the level's foreground for every new frame.
        public virtual void DrawForeground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
        {
        }


        /// <summary>
        /// Orders pawns by Layer, then SubLayer, then UniqueID, so two pawns compare equal only
        /// when all three match.
        /// </summary>
        protected virtual int PawnComparison(Pawn a, Pawn b)
        {
            if (a.Layer > b.Layer)
                return 1;
            else
                if (a.Layer < b.Layer)
                    return -1;

            if (a.SubLayer > b.SubLayer)
                return 1;
            else
                if (a.SubLayer < b.SubLayer)
                    return -1;

            if (a.UniqueID > b.UniqueID)
                return 1;
            else
            if (a.UniqueID < b.UniqueID)
                return -1;

            return 0;
        }

        protected virtual void DrawPawns(SpriteBatch mSpriteBatch, Vector2 mAdjustPosition, Vector2 mAdjustScale, float mZoomModify, Camera mCamera, ResourceLibrary mGraphicsLibrary)
        {
        }

        /// <summary>
        /// Draws each pawn's front pass in list order, not in PawnComparison order.
        /// </summary>
        public void DrawPawnsFront( SpriteBatch mSpriteBatch, Vector2 mAdjustPosition, Vector2 mAdjustScale, float mZoomModify, Camera mCamera, ResourceLibrary mGraphicsLibrary)
        {
            for (int a = 0; a < mLocalPawns.Count; a++)
            mLocalPawns[a].DrawFront(mSpriteBatch, mZoomModify, mCamera, mGraphicsLibrary);
        }

        //this function is called by the game to render geometry and trigger debugging aids if they are enabled.
        public void TestDrawPawns(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mGraphicsLibrary)
        {
            for (int a = 0; a < mLocalPawns.Count; a++)
                mLocalPawns[a].TestDraw(mSpriteBatch, mCamera, mGraphicsLibrary);
        }

        //this function is called by the game to render geometry and trigger debugging aids if they are enabled.
        public virtual void TestDraw(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
        {
            // Geometry is drawn first, with triggers drawn over it.
            for (int k = 0; k < mGeometryList.Count; k++)
                mGeometryList[k].Draw(mSpriteBatch, mResources, mCamera);

            for (int k = 0; k < mTriggerList.Count; k++)
                mTriggerList[k].Draw(mSpriteBatch, mResources, mCamera);
        }
    }
}
