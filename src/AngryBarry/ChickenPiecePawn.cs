/*
 * A collectible pickup pawn that ignores platforms but detects pawn contact, and carries a single
 * "health" box trigger that is live only while the pickup is not yet done. Each UpdateLogic tick
 * picks animation 0 or 1 from mDone, runs animation and base logic, enforces the fall-out and
 * lifetime limits, and syncs the trigger to mDone. A "connected" hit while the pickup rests on the
 * floor plays a sound, marks it done and starts a fade. Expiry runs the same way after more than
 * 1000 ticks. GetDeadTest then reports death once the fade has driven alpha to zero, so both paths
 * end in removal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using TelneRia.Engine.LevelGeometry;
using TelneRia.Engine;

namespace AngryBarry
{
    class ChickenPiecePawn : FighterPawn
    {
        private int[] mSparkleAnimation;  
        private float mMainAnimationCounter = 0;
        private Vector2 mAddForce;
        private Random mRnd;
        public float mSpeed = 160f;
        private int mLifeTime;
        private bool mDirection = true;
        private bool mDone;

        public ChickenPiecePawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition,mResources)
        {
            MaxBashes= 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0, -92);
             mStrikeable = false;
            mPlatformCollision = false;
            mPawnCollisionDetection = true;
            mCollisionResponse = false;
            AddAnimation("chicken_piece", mResources);
            AddAnimation("chicken_piece_collected", mResources);
            mBodyGeometry = new Box(mPosition, new Vector2(30, 12), 1.2f);
            mRnd = new Random(574684);
            mFighterLayer = 166502;
            mGrabable = false;


            // The trigger starts disabled. The first UpdateLogic tick enables it because mDone is
            // still false.
            Trigger t = new BoxTrigger(mPosition, new Vector2(40), "health");
            mTriggers.Add(t);
            t.Enabled = false;
            mIsWeapon = true;
            mLifeTime = 0;
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, 
            ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            mMainAnimationCounter += 1f;
             if (!mDone)
            {
                SetAnimation(0);
            } else {
                SetAnimation(1);
            }
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources,mLocalPawns);
            
            // Anything that falls below Y 1000 is flagged for deletion regardless of its collected
            // state.
            if (mBodyGeometry.Position.Y > 1000)
            {
                DeleteMe = true;
            }
            // These values are assigned after base.UpdateLogic has run, so they take effect from
            // the next tick's base update. The first tick uses whatever the base constructor set.
            mDampMultiplier = new Vector2(1, 1);
            mStaticFriction = 1f;
            mKeneticFriction = 1f;
            if (!mDone)
            {
                mTriggers[0].Enabled = true;
            } else {
                mTriggers[0].Enabled = false;
            }

            // mLifeTime is checked before it is incremented. The call that sees 1001 is the 1002nd
            // tick, and it and every later tick mark the pickup done and call SetFade again.
            if (mLifeTime >1000)
            {
                mDone = true;
                SetFade(1f, 0.0f, 0.033333335f);
            }
            mLifeTime += 1;
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal,
            float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            bool res = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, 
                mResources, mParticleManager);
            // When the base rejects the hit, the pickup is not collected and the rejection is
            // passed straight back.
            if (!res)
            {
                return false;
            }

            // Only a "connected" hit collects, and only while the pickup is on the floor and not
            // already done. Every other case returns false, including a second contact after
            // collection.
            if (mColliderType.Equals("connected"))
            {
                if (mOnFloor && !mDone)
                {
                    AudioManager.PlaySound("combo_sound", 1f,0);
                    mDone = true;
                    SetFade(1f, 0.0f, 0.033333335f);
                    return true;
                }
            }
            return false;

        }
        public override bool GetDeadTest()
        {
            // Death is tied purely to the fade from either the collection or the lifetime path,
            // not to health.
            if (mAlpha <= 0)
            {
                return true;
            }
            return false;
        }
    }
}
