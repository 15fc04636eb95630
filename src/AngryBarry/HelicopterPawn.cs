/*
 * Runs a helicopter that moves through depth along a PathMovie, fires at its target through a
 * CrosshairPawn, and can only be downed by punch-type hits while it is at its closest. UpdateLogic
 * treats the path scalar as a distance and turns it into perspective scale, level layer, screen
 * height and sway width on every update. DoAnimation sets mMode and plays the next leg of the
 * path. While a mode-1 leg has stopped, the crosshair is armed and shots fire at random. A
 * qualifying hit sets the "dead" state, which spawns explosions as the pawn fades, and OnDelete
 * then raises the level trigger "palin_dead".
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using AngryBarry;
using Microsoft.Xna.Framework.Audio;

namespace AngryBarry
{
     class HelicopterPawn : FighterPawn
     {
          float mMainAnimationCounter = 0f;
          ParticleManager mParticleManager;

          float mAttackDistance;

          System.Random mRnd;

          Vector2 mStartPosition;

          public float mSpeed = 160.0f;

          float mDistance = 4.0f;

          PathMovie mPath;
          /// <summary>
          /// Created in the first UpdateLogic, which has the camera and pawn list it needs. It
          /// stays null until then.
          /// </summary>
          private CrosshairPawn mCrosshair;

          /// <summary>
          /// Frame graphics of the "helicopter" animation. Draw alternates between the first two.
          /// </summary>
          int[] mHelicopterFrames;

          /// <summary>
          /// Latch set when a shot starts, so the shot fires only once on frame 4 even if that
          /// frame is shown for several updates.
          /// </summary>
          bool mShoot;

          public float AttackDistance
          {
               get { return mAttackDistance; }
               set { mAttackDistance = value + mRandom.Next(0, 10); }
          }

          public HelicopterPawn(Vector2 mPosition, ResourceLibrary mResources)
               : base(mPosition, mResources)
          {
               mHealthBar = true;
               Health = 10;
               MaxHealth = 10;

               AsWeaponSize = 140;

               mFighterLayer = -999930;

               HoldOffset = new Vector2(0,-123);

               mPlatformCollision = false;

               mPawnCollisionDetection = false;
               mCollisionResponse = false;
               mGeometryCollisionDetection = false;

               AddAnimation("palin_idle", mResources);

               AddAnimation("palin_shoot", mResources);

               mHelicopterFrames = mResources.GetAnimation("helicopter").mFrameGraphics;

               mFixed = true;

               #region Trigger setup

               mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(188, 168), 1.4f);
               mBodyGeometry.PerspectiveScale = 2f;

               #endregion Trigger setup

               mRnd = new System.Random(574684);

               mAttackDistance = 110 + mRandom.Next(0, 10);

               State = "appear";

               mHealthBarAdjust = new Vector2(0, 30);

               mStartPosition = mPosition;

               mGrabable = false;
               mGetHitTestLayer = false;
               mGetHitWhileNotOnFloor = true;

               mPath = new PathMovie();

               mPath.Update(0);

               SetAnimation(0);

               // The constructor leaves the pawn in "idle", which replaces the "appear" state set
               // above.
               State = "idle";

               mMovementOrdering = false;

               mLevelLayer = 0;

               mFixed = true;

               mHealthBar = false;

               mCrosshair = null;


               // Registers a HelicopterSoundLogic bound to this pawn under the effect name
               // "helicopter".
               AudioManager.AddEffectRegistration("helicopter", new HelicopterSoundLogic(this));

          }

          public override void GetResources(ResourceLibrary mResources)
          {
               base.GetResources(mResources);
          }

          /// <summary>
          /// Each branch tests the parameter, not the field, so at most one branch runs. 0 plays
          /// from frame 0 and sets mode 1. 1 plays from 101 and sets mode 2. 2 plays from 501 and
          /// sets mode 1. 3 plays from 901 and sets mode 0. Any other value does nothing. Each
          /// start frame is one past a "stop" mark in PathMovie.
          /// </summary>
          public void DoAnimation(int mMode)
          {
               if (mMode == 0)
               {
                    this.mMode = 1;
                    mPath.Play(0);
               }

               if (mMode == 1)
               {
                    this.mMode = 2;
                    mPath.Play(101);
               }

               if (mMode == 2)
               {
                    this.mMode = 1;
                    mPath.Play(501);
               }
               if (mMode == 3)
               {
                    this.mMode = 0;
                    mPath.Play(901);
               }
          }

          /// <summary>
          /// Based on the values keyed in PathMovie, mode 1 follows a leg that ends at distance 2,
          /// mode 2 follows one that ends at 0, and mode 0 follows one that ends at 4.
          /// </summary>
          int mMode = 0;

          public void SetCrossHairTarget(Pawn mTarget)
          {
               mCrosshair.SetTarget(mTarget);
          }

          int mHeliAnimCounter;

          public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
          {
               this.mParticleManager = mParticleManager;


               if (mCrosshair == null)
               {
                    // Placed at the camera X with y = 320, then added to the local pawns so the
                    // level updates and draws it.
                    mCrosshair = new CrosshairPawn(new Vector2(mCamera.Position.X,320), mResources);
                    mLocalPawns.Add(mCrosshair);
                    SetCrossHairTarget(TargetPawn);
               }

               if (mCrosshair != null)
               {
                    // The crosshair is armed only in mode 1, and only after the path has stopped.
                    if (mMode == 1 && !mPath.IsPlaying)
                    {
                         mCrosshair.mEnabled = true;
                    }
                    else
                    {
                         mCrosshair.mEnabled = false;
                    }

                    // About 1 update in 400 re-aims the crosshair at the current TargetPawn.
                    if (mRandom.Next(0, 400) < 1)
                    {
                        SetCrossHairTarget(TargetPawn);
                    }
               }


               if (State == "idle") {
                    SetAnimation(0);
               }



               UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

               base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

               mPath.Update((int)mMainAnimationCounter);

               // The distance runs 4 at both ends of the path and 0 at its midpoint. The scale is
               // clamped to 1–4, so any distance below 1 draws at scale 1.
               mDistance = mPath.GetScalar(0);

               mBodyGeometry.PerspectiveScale = MathHelper.Clamp(mDistance, 1, 4);

               float height = 0;

               float mPosY = mDistance;

               // Piecewise linear map from distance to screen height, continuous at each whole
               // number: 4 → -460, 3 → -180, 2 → 20, 1 → 50, 0 → 300. For example, 3.5 gives
               // Lerp(-180, -460, 0.5) = -320.
               if (mPosY > 4)
               {
                    height = MathHelper.Lerp(-460, -460, 0);
               }
               else if (mPosY <= 4 && mPosY > 3)
               {
                    height = MathHelper.Lerp(-180, -460, (mPosY - 3));
               }
               else if (mPosY <= 3 && mPosY > 2)
               {
                    height = MathHelper.Lerp(20, -180, (mPosY - 2));
               }
               else if (mPosY <= 2 && mPosY > 1)
               {
                    height = MathHelper.Lerp(50, 20, (mPosY - 1));
               }
               else if (mPosY <= 1) {
                    height = MathHelper.Lerp(300, 50, (mPosY));
               }

 

               // Only a scale below 1.05 puts the pawn on layer 0, which is the only layer on
               // which GetHit accepts hits.
               if (mBodyGeometry.PerspectiveScale < 1.05f)
               {
                    mLevelLayer = 0;
               }
               else
               {
                    mLevelLayer = 1;
               }

               // Near the low end of its scale range, the helicopter emits a small explosion on
               // every update.
               if (mBodyGeometry.PerspectiveScale < 1.1f)
               {
                    mParticleManager.Explode(mBodyGeometry.Position, 0.2f);
               }

               float mx = (float)mCamera.Position.X;

               // The sway angle grows by 0.0086 per update. The width is 700 times distance/4,
               // giving ±700 at distance 4, ±175 at distance 1, and exactly the camera X at
               // distance 0.
               float tx = (float)Math.Cos((double)(mHeliAnimCounter * 0.43f * 0.02f)) * 700;

               tx *= (mDistance /4f);

               mBodyGeometry.Position = new Vector2(mx + tx, height);


               // There is a 1-in-50 chance per update of starting a shot while idle in a stopped
               // mode-1 leg.
               if (State == "idle" && mMode == 1 && !mPath.IsPlaying && mRandom.Next(0,50)<1)
               {
                    mShoot = true;
                    SetAnimation(1, 0, 0.99f, "idle");
                    State = "shoot";
                    AudioManager.PlaySound("rifle", 1f, 0);
                    mMainAnimationCounter = 0;
               }

               // The shot lands on frame 4 of the shoot animation. Clearing mShoot ensures it
               // fires only once per shot.
               if (mCrosshair != null && State == "shoot" && CurrentFrame == 4 && mShoot)
               {
                    mShoot = false;
                    Vector2 offset2 = new Vector2(0, -60);

                    mCrosshair.Shoot();

                    // Adds an explosion particle 60 units above the crosshair, using the target
                    // pawn's perspective scale.
                    mParticleManager.AddParticle(mCrosshair.mBodyGeometry.Position + offset2, 1f, 1000, new Vector2(), new Vector2(), true, mExplosionAnim, true, SpriteEffects.None, 0, TargetPawn.mBodyGeometry.PerspectiveScale, Color.White, 0);
               }

               // While the pawn is dead, one explosion spawns around the hull on every update,
               // because ff = 1 makes the modulo test always pass.
               if (State == "dead")
               {
                    ExplosionSounds(mHeliAnimCounter);

                    int ff = 1;

                    if (mMainAnimationCounter % ff == 0)
                    {
                         int mAnimation = mExplosionAnim;
                         // dx spans -300..499 and dy spans -100..99. After Normalize, the offset
                         // length is a random 0..229, and the result is then raised by 40. For
                         // example, dx = 400 and dy = 0 gives the direction (1,0) times that
                         // length.
                         float dx = ((float)mRandom.Next(0, 800) - 300);
                         float dy = ((float)mRandom.Next(0, 200) - 100);
                         Vector2 add = new Vector2(dx, dy);
                         add.Normalize();
                         add *= (float)mRandom.Next(0, 230);

                         Vector2 offset = new Vector2(0, -40);

                         add += offset;

                         mParticleManager.AddParticle((mBodyGeometry.Position) + add, 3f, 1000, new Vector2(), new Vector2(), true, mAnimation, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                    }

               }


               mHeliAnimCounter++;
               mMainAnimationCounter++;
          }

          public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
          {

               // Hits count only on layer 0 at a scale of at most 1.5. Any other hit is rejected.
               if (mLevelLayer != 0 || mBodyGeometry.PerspectiveScale>1.5f) {
                    return false;
               }

               

               // Any other collider type that arrives within range returns true without causing
               // damage.
               if (mColliderType == "combo1" || mColliderType == "powerpunch" || mColliderType == "punch" || mColliderType == "combo2")
               {
                    Health = -10;

                    // Removes the crosshair together with the helicopter, blocks further strikes,
                    // and fades alpha from 1 to 0 with a step of 0.008333334 (1/120).
                    mCrosshair.DeleteMe = true;

                    mStrikeable = false;
                    SetFade(1f, 0, 0.008333334f);
                    State = "dead";

                    mPath.Stop();

               }
               return true;
          }

          public override void OnDelete(Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
          {
               // The cast throws if the level is not an AngryBarryLevel.
               AngryBarryLevel level = (AngryBarryLevel)mLevel;

               level.Trigger("palin_dead", mSettings, mCamera, mResources);

          }

          public override bool GetDeadTest()
          {

               // Returns true only after the fade reaches zero while the pawn is in the "dead"
               // state.
               if (mAlpha<=0 && State=="dead")
               {
                    return true;
               }

               return false;
          }

          public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
          {
               // mHeliAnimCounter % 2 alternates between the first two frames on each update.
               Texture2D mT = mResources.GetTexture(mHelicopterFrames[mHeliAnimCounter % 2]);

               Vector2 texOrigin = new Vector2((float)mT.Width, (float)mT.Height);

               // Converts the 0..1 alpha to a byte, so the fade shows on the hull.
               Color c = new Color((byte)(255), (byte)(255), (byte)(255), (byte)(mAlpha * 255f));

               // The origin is placed at 32% of the width and 53% of the height, and the sprite is
               // scaled by 1.6.
               mCamera.DrawSprite(mSpriteBatch, mT, mBodyGeometry.Position, c, 0, new Vector2(0.32f,0.53f) * texOrigin, new Vector2(2.0f) * 0.8f, SpriteEffects.None, mBodyGeometry.PerspectiveScale * mZoomModify);

               // The base class then draws the pawn's own animations, with the angle forced to 0.
               base.Draw(mSpriteBatch, mToTarget, mZoomModify, 0f, mCamera, mResources);
          }

          /// <summary>
          /// Four legs over a 1000-frame timeline, each ending in a "stop" function at 100, 500,
          /// 900 and 1000. Read in order, the AddScalar calls step the value 4→2, 2→0, 0→2 and 2→4.
          /// </summary>
          class PathMovie : Movie
          {
               public PathMovie()
                    : base(1000)
               {


                    AddScalar(4.0f, 3f, 0, 50, 2, 0);
                    AddScalar(3.0f, 2f, 50, 100, -2, 0);

                    AddFunction("stop", 100, 0);

                    AddScalar(2.0f, 1f, 100, 300, 2, 0);
                    AddScalar(1.0f, 0f, 300, 500, -2, 0);

                    AddFunction("stop", 500, 0);

                    AddScalar(0.0f, 1f, 500, 700, 2, 0);
                    AddScalar(1.0f, 2f, 700, 900, -2, 0);

                    AddFunction("stop", 900, 0);

                    AddScalar(2.0f, 3f, 900, 950, 2, 0);
                    AddScalar(3.0f, 4f, 950, 1000, -2, 0);

                    AddFunction("stop", 1000, 0);
               }

               public override void Functions(string mFunctionName)
               {
                    // Every function name, including "stop", is passed on to the base Movie
                    // handling.
                    base.Functions(mFunctionName);
               }
          }


     }
}
