/*
 * Draws a blimp that sweeps back and forth across the view. Each UpdateLogic advances a frame
 * counter, samples the BlimpPathMovie scalar at that counter for a vertical offset, and rebuilds
 * the body position from the camera position, so the blimp stays tied to the camera rather than to
 * the level. Collision with platforms, pawns and geometry is switched off and it cannot be
 * grabbed, so it only moves where UpdateLogic places it. Draw renders one "blimp" texture and does
 * not call the base Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using AngryBarry;

namespace AngryBarry
{
     class BlimpSmallPawn : FighterPawn
     {
          int[] mSparkleAnimation;
          float mMainAnimationCounter = 0f;
          ParticleManager mParticleManager;
          Vector2 mAddForce;

          float mTargetDistanceAdjustment;

          float mAttackDistance;

          System.Random mRnd;

          float tx;

          bool mLeaving = false;
          bool mEntered = false;

          int mPathCounter;

          Vector2 mStartPosition;


          bool mDirection = true;

          float mWalkSpeed = 7.5f;

          public float mSpeed = 160.0f;


          int mFrameID;

          BlimpPathMovie mPath;

          public float AttackDistance
          {
               get { return mAttackDistance; }
               // Adds a random 0–9 on every set, since Next's upper bound of 10 is exclusive.
               set { mAttackDistance = value + mRandom.Next(0, 10); }
          }

          public BlimpSmallPawn(Vector2 mPosition, ResourceLibrary mResources)
               : base(mPosition, mResources)
          {
               mHealthBar = true;
               Health = 10;
               MaxHealth = 10;



               AsWeaponSize = 140;

               mFighterLayer = -999930;

               HoldOffset = new Vector2(0, -123);

               mPlatformCollision = false;

               mPawnCollisionDetection = false;
               mCollisionResponse = false;
               mGeometryCollisionDetection = false;

               AddAnimation("revwright_fly", mResources);

               mFixed = true;

               #region Trigger setup

               mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(84, 168), 1.75f);
               mBodyGeometry.PerspectiveScale = 4f;

               #endregion Trigger setup

               mRnd = new System.Random(574684);

               // The constructor applies the same 110 plus 0–9 spread that the AttackDistance
               // setter uses.
               mAttackDistance = 110 + mRandom.Next(0, 10);

               State = "appear";

               mHealthBarAdjust = new Vector2(0, 30);

               mStartPosition = mPosition;

               mGrabable = false;
               mGetHitTestLayer = false;
               mGetHitWhileNotOnFloor = true;

               SetFade(0);

               // The texture ID is looked up once here, so Draw only fetches the texture by index.
               mFrameID = mFrameID = mResources.GetTextureID("blimp");

               mPath = new BlimpPathMovie();

               // Samples the path at frame 0 before the first update runs.
               mPath.Update(0);

               mMovementOrdering = false;

               mLevelLayer = 3;

               mFixed = true;
          }

          /// <summary>
          /// Calls Play(0) on the path. This is the only place in this class that starts the path.
          /// </summary>
          public void DoAnmation()
          {
               mPath.Play(0);
          }

          public override void GetResources(ResourceLibrary mResources)
          {
               base.GetResources(mResources);
          }

          public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
          {

               mLevelLayer = 3;

               this.mParticleManager = mParticleManager;

               // Animation 0 is the only one added ("revwright_fly"), so it is selected again on
               // every update.
               SetAnimation(0);

               UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

               base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

               mPath.Update((int)mMainAnimationCounter);

               // The sweep centre sits 640 to the right of the camera position, so it follows the
               // camera as it scrolls.
               float mx = (float)mCamera.Position.X + 640;

               // Worked example: at counter 0, cos(0)*700 = 700, so the blimp starts 700 to the
               // right of centre. The angle grows by 0.0043 per update, so one full swing takes
               // about 2π/0.0043 ≈ 1461 updates.
               float tx = (float)Math.Cos((double)(mMainAnimationCounter * 0.43f * 0.01f)) * 700;


               mBodyGeometry.Position = new Vector2(mx + tx, -460);

               // The path scalar times 900 is added to the fixed height of -460. For example, a
               // scalar of -1 moves the blimp to -1360.
               mBodyGeometry.Position += new Vector2(0, mPath.GetScalar(0) * 900);


               mMainAnimationCounter++;
          }


          public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
          {
               // Every hit is reported as accepted, but health and state are left unchanged.
               return true;

          }

          public override bool GetDeadTest()
          {

               // Returns true only when the pawn has fully faded and is in the "dead" state.
               if (mAlpha <= 0 && State == "dead")
               {
                    return true;
               }

               return false;
          }

          public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
          {

               mLevelLayer = 3;

               Texture2D mT = mResources.GetTexture(mFrameID);

               // Half of this size is used as the origin, which centres the sprite on the body
               // position. The sprite is drawn at scale 2, with depth equal to PerspectiveScale
               // (4) times the zoom.
               Vector2 texOrigin = new Vector2((float)mT.Width, (float)mT.Height);


               mCamera.DrawSprite(mSpriteBatch, mT, mBodyGeometry.Position, mColor, 0, new Vector2(0.5f) * texOrigin, new Vector2(2.0f), SpriteEffects.None, mBodyGeometry.PerspectiveScale * mZoomModify);
          }

          /// <summary>
          /// A movie of length 700 whose scalar UpdateLogic reads through GetScalar(0).
          /// </summary>
          class BlimpPathMovie : Movie
          {
               public BlimpPathMovie()
                    : base(700)
               {
                    AddScalar(0.0f, -1f, 0, 100, -4, 0);
                    AddScalar(-1f, -1f, 100, 300, 1f, 0);
                    AddScalar(-1f, -1f, 100, 500, 1f, 0);
                    AddScalar(-1f, 0f, 500, 700, 4, 0);



               }
          }
     }
}
