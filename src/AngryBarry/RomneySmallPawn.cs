/*
 * Drives a fixed, non-colliding pawn whose horizontal position is scripted by a private PathMovie.
 * Each update places it at its start point plus 1200 times the movie's scalar channel 0, shows it
 * only while the movie plays, and spawns a MissilePawn when the movie fires its "missile" event.
 * DoAnmation moves the start point to a new X and starts playback. UpdateLogic registers the "bus"
 * sound logic on its first call, keeps animation 0, runs the base update, then advances the movie
 * and consumes the missile flag the movie sets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;
using Engine = TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class RomneySmallPawn : FighterPawn
    {
        private bool mDirection = true;

        private int[] mSparkleAnimation;

        private float mMainAnimationCounter;

        public float mSpeed = 160.0f;

        private Vector2 mAddForce;

        float mWalkSpeed = 7.5f;

        private float mTargetDistanceAdjustment = 0.0f;

        private float mAttackDistance;
        Random mRnd;
        float tx;
        bool mLeaving = false;
        bool mEntered = false;
        int mPathCounter = 0;

        Vector2 mStartPosition;

        int mFrameID = 0;

        private PathMovie mPath;

        private bool mSoundStarted;

        public RomneySmallPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mHealthBar = true;
            Health = 10;
            MaxHealth = 10;

            AsWeaponSize = 140.0f;
            mFighterLayer = 9930;

            HoldOffset = new Vector2(0, -123);

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            mGeometryCollisionDetection = false;
            mCollisionDetection = false;

            AddAnimation("romney_idle", mResources);
            AddAnimation("romney_attack", mResources);

            mFixed = true; 
            
            mBodyGeometry = new Box(mPosition, new Vector2(84, 168), 1.3125f);
            mBodyGeometry.PerspectiveScale = 1.55f;
            mRnd = new Random(574684);

   

            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "appear";

            mHealthBarAdjust = new Vector2(0, 30);

            mStartPosition = mPosition;

            mGrabable = false;
            mGetHitTestLayer = false;
            mGetHitWhileNotOnFloor = true;

            mPath = new PathMovie();

            mPath.Update(0);

            mMovementOrdering = false;

            mLevelLayer = 2;

            mHealthBar = false;

            FaceRight = false;
        }
        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            set
            {
                // Stores the value plus a random offset from mRandom.Next(0, 10), so reading it
                // back may not return what was assigned.
                mAttackDistance = (float)value + mRandom.Next(0, 10);
            }
        }
        public override void GetResources(ResourceLibrary mResources)
        {

            base.GetResources(mResources);
        }

        /// <summary>
        /// Re-anchors both the body and the start point at mX, keeping the start Y, then plays the
        /// movie from 0; UpdateLogic positions the pawn relative to this start point every update.
        /// </summary>
        public void DoAnmation(float mX)
        {
            mBodyGeometry.Position = new Vector2(mX, mStartPosition.Y);
            mStartPosition = new Vector2(mX, mStartPosition.Y);
            mPath.Play(0);
        }


        public override void UpdateLogic(Microsoft.Xna.Framework.GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, Engine.ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            if (!mSoundStarted)
            {
                mSoundStarted = true;
                AudioManager.AddEffectRegistration("bus", new TankSoundLogic(this, mCamera));
            }
            SetAnimation(0);

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // The movie's frame is mMainAnimationCounter, which starts at 0 and rises by one at
            // the end of each update.
            mPath.Update((int)mMainAnimationCounter);

            if (mPath.IsPlaying == false)
            {
                mDraw = false;
            }
            else
            {
                mDraw = true;
            }

            // The flag is raised by PathMovie.Functions during the Update call above and cleared
            // here, so each event spawns one missile.
            if (mPath.mMissile)
            {
                mPath.mMissile = false;
                Vector2 mAdjust = new Vector2(0, -50);

                AudioManager.PlaySound("rocket", 1, 0);

                // Spawned 50 units above the body at the same 1.55 scale on layer 2; SetGo gets
                // !FaceRight, which is true while FaceRight stays false as the constructor set it.
                MissilePawn mMissiles = new MissilePawn(mBodyGeometry.Position + mAdjust, mResources);
                mMissiles.mBodyGeometry.PerspectiveScale = 1.55f;
                mMissiles.LevelLayer = 2;
                mMissiles.SetGo(!FaceRight);
                mMissiles.mSpawn = true;
                mMissiles.mFighterLayer = -9166502;
                mMissiles.mRandomLayer = true;
                mLocalPawns.Add(mMissiles);
            }

            // Position is rebuilt from the start point every update, so nothing accumulates;
            // scalar 0.2 puts the pawn 240 units right of the start and −1 puts it 1200 left.
            mBodyGeometry.Position = mStartPosition;

            mBodyGeometry.Position += new Vector2(mPath.GetScalar(0) * 1200, 0);

            mMainAnimationCounter += 1.0f;

        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, Engine.ParticleManager mParticleManager)
        {


            return true;
        }

        public override bool GetDeadTest()
        {
            // Requires both zero alpha and state "dead"; this class only ever sets "appear".
            if (mAlpha <= 0 && State == "dead")
            {
                return true;
            }

            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            if(!mDraw)
            {
                return;
            }

            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

        private class PathMovie : Movie
        {
            private List<Pawn> mLocalPawns;

            public bool mMissile;

            /// <summary>
            /// The channel 0 segments chain end to end: −1 to 0.2 over 0–150, holding 0.2 until
            /// 200, 0.2 to 0.8 by 300, then up to 10 by 1000; the missile event at 165 falls inside
            /// the hold.
            /// </summary>
            public PathMovie()
                : base(700)
            {
                AddScalar(-1.0f, 0.2f, 0, 150, -4.0f, 0);
                AddScalar(0.2f, 0.2f, 150, 200, 1.0f, 0);
                AddFunction("missile", 165, 0);
                AddScalar(0.2f, 0.8f, 200, 300, 2.0f, 0);
                AddScalar(0.8f, 10.0f, 300, 1000, 1.0f, 0);
            }

            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "missile")
                {
                    mMissile = true;
                }
                base.Functions(mFunctionName);
            }
        }
    }
}
