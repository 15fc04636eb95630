/*
 * Models a walking bystander that can be picked up and thrown: it faces toward the camera once,
 * then walks that way each update while standing on the floor. The constructor sets it up as one
 * of two types. Type 0 shows a speech bubble, and type 1 carries a ChickenBucketPawn that
 * UpdateLogic pins beside it every frame. Picking it up turns speech off, moves it one layer
 * behind the holder, releases the bucket for good and stops its walking. GetHit and Draw use the
 * held state to apply a killing bash and to draw the pawn upside down.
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
using TelneRia;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class NpcRunningPawn : FighterPawn
    {
        // Properties
        bool mDirection = true;
        /// <summary>
        /// Walk speed passed to MoveLeft/MoveRight; the constructor lowers it to 5.0 for type 1.
        /// </summary>
        float mWalkSpeed = 7.5f;
        public float mSpeed = 160.0f;

        // Animation data
        int[] mSparkleAnimation;

        float mMainAnimationCounter;

        bool mHideEnergy = true;

        Vector2 mAddForce;

        int mSpeechBubblesID = 90;

        float mTargetDistanceAdjustment;
        float mAttackDistance;

        Random mRnd;

        float tx;
        bool mLeaving;
        int mSoundIDSpray;
        int mSoundIDCat;

        int mType;
        ChickenBucketPawn mBucket;
        bool mFaced;
        float dx;

        /// <summary>
        /// mType selects the build (0 or 1); type 1 writes to the bucket's layer right away, so it
        /// needs a non-null mBucket.
        /// </summary>
        public NpcRunningPawn(Vector2 mPosition, ResourceLibrary mResources, int mType, ChickenBucketPawn mBucket)
            :base(mPosition, mResources)
        {
            this.mType = mType;
            this.mBucket = mBucket;

            // Set common properties
            mHealthBar = true;

            mMaxBashes = 2;
            Health = 1;
            MaxHealth = 1;
            AsWeaponSize = 210.0f;
            mFighterLayer = 99930;
            
            HoldOffset = new Vector2(0.0f, -95.0f);

            mPlatformCollision = false;

            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            // Set type based properties
            if (mType == 0)
            {
                // The box is 72 by 177 after the 1.5 scale, and a 50/50 roll picks one of two
                // animation sets.
                mBodyGeometry = new Box(mPosition, new Vector2(48.0f, 118.0f) * 1.5f, 1);

                if (mRandom.Next(0, 100) < 50)
                {
                    AddAnimation("npc1", mResources);
                }
                else
                {
                    AddAnimation("npc2", mResources);
                }
            }
            else if (mType == 1)
            {
                // 72 by 162 after scaling, so type 1 stands 15 units shorter than type 0.
                mBodyGeometry = new Box(mPosition, new Vector2(48.0f, 108.0f)* 1.5f, 1);

                AddAnimation("michelle_walk", mResources);

                mWalkSpeed = 5.0f;

                // One below this pawn's layer, so the carried bucket draws behind it.
                mBucket.mFighterLayer = mFighterLayer - 1;
            }

            mDeleteDistance *= 2.0f;

            mRnd = new Random(574684);
            // Next's upper bound is exclusive, so this lands in 110 to 119.
            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "walk";

            mHealthBarAdjust = new Vector2(0.0f, -20.0f);

            mGrabable = true;
            mRemoveOffScreen = true;

            // A 20 by 20 "mace" trigger 100 units to the right; SubPosition repeats the same
            // offset.
            Trigger mTrigger = new BoxTrigger(mPosition + new Vector2(100.0f, 0.0f), new Vector2(20.0f), "mace");

            mTrigger.SubPosition = new Vector2(100.0f, 0.0f);
            mTriggers.Add(mTrigger);
            mTrigger.Power = 2;

            mStrikeable = false;

            // Picks one of the three texture IDs 142, 143 or 144 for the bubble DrawUIFront shows.
            mSpeechBubblesID = 142 + mRandom.Next(0, 3);

            mSpeech = true;
        }

        /// <summary>
        /// Turns speech off before the base class takes over the pickup.
        /// </summary>
        public override void SetHeld(FighterPawn mHolder)
        {
            mSpeech = false;

            base.SetHeld(mHolder);
        }

        public override bool Grabable
        {
            get
            {
                return true;
            }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel,
                Dictionary<string, int> mSettings, Camera mCamera,
                ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // Runs on the first update only. The pawn faces the side the camera is on; for
            // example, camera X 500 and body X 900 give -400, so it faces left and then walks
            // left.
            if (!mFaced)
            {
                mFaced = true;

                if ((mCamera.Position - mBodyGeometry.Position).X < 0.0f)
                {
                    FaceRight = false;
                }
                else
                {
                    FaceRight = true;
                }
            }

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // While held, the pawn sorts one layer behind its holder and drops the bucket
            // reference permanently. Returning here skips walking and bucket pinning.
            if (mHeld)
            {
                mSpeech = false;

                mFighterLayer = mTargets[mHeldID].mFighterLayer - 1;

                mBucket = null;

                MainAnimationCounter = 0.0f;
                mMainAnimationCounter = 0.0f;

                mSpeech = false;
                return;
            }

            // "escape" set by GetHit lasts until the next update only, so a thrown pawn resumes
            // walking on landing.
            if (State == "escape")
            {
                State = "walk";
            }

            if (!mHeld && mOnFloor && State == "walk")
            {
                if (!FaceRight)
                {
                    MoveLeft(mWalkSpeed, mGameTime);
                }
                else
                {
                    MoveRight(mWalkSpeed, mGameTime);
                }
            }

            // Pins the bucket at (-35, -35) from the body and zeroes its velocity, so physics
            // cannot pull it away between frames.
            if (mBucket != null)
            {
                mBucket.LevelLayer = mLevelLayer;

                mBucket.mBodyGeometry.Position = mBodyGeometry.Position + new Vector2(-35.0f, -35.0f);
                mBucket.mBodyGeometry.KillVelocityX();
                mBucket.mBodyGeometry.KillVelocityY();
            }

            mMainAnimationCounter++;
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower,
            Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // A bash while held takes Health (max 1) down by 100, so one bash kills.
            if (mHeld && mColliderType == "bash")
            {
                PlaySound(mSoundIDEnemyHitHard, mResources);
                Health -= 100;
            }

            bool mReturn = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

            // The result is always true, whatever the base class returns.
            if (!mReturn)
                return true;

            // Being thrown or dropped sets "escape", which UpdateLogic turns back into "walk".
            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                State = "escape";
            }

            return true;
        }

        public override bool GetDeadTest()
        {
            // The pawn is only reported dead once it is in "dead" and fully faded out.
            if (mAlpha <= 0.0f && State == "dead")
            {
                return true;
            }

            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            float mDrawAngle = 0.0f;
            // Tilts 45 degrees while dead and airborne, the direction chosen by the sign of dx.
            if (State == "dead" && !mOnFloor)
            {
                if (dx < 0.0f)
                {
                    mDrawAngle += MathHelper.ToRadians(45.0f);
                }
                else
                {
                    mDrawAngle -= MathHelper.ToRadians(45.0f);
                }
            }

            // Adds half a turn, so a held pawn draws upside down.
            if (mHeld)
            {
                mDrawAngle += MathHelper.ToRadians(180.0f);
            }

            // The computed angle replaces mAngleModify, which is ignored.
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mDrawAngle, mCamera, mResources);
        }

        /// <summary>
        /// Empty override, so this pawn draws nothing in this pass and the base version is not run.
        /// </summary>
        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
        }

        public override void DrawUIFront(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // Only type 0 pawns show the bubble, and only while speech is on and the pawn is not
            // held. It is drawn at 0.4 scale, offset up and to the left of the body.
            if (!mHeld && mType == 0 && mSpeech)
            {
                mCamera.DrawSprite(mSpriteBatch, mResources.GetTexture(mSpeechBubblesID),
                    mBodyGeometry.Position + new Vector2(-150.0f, -210.0f),
                    mSpeechColor, 0.0f, new Vector2(0.0f), new Vector2(0.4f), SpriteEffects.None, 1.0f);
            }
        }
    }
}
