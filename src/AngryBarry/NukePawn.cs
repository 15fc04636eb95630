/*
 * Runs a grabbable nuke weapon that goes off when a BarryPawn hits it with a punch, combo or
 * sweep. The hit starts a fade. During the fade, UpdateLogic scatters random explosions across the
 * view, enables a 2000-unit "powerpunch" trigger, and repeats the shockwave, shake and sound every
 * 50 updates. Once alpha reaches zero, GetDeadTest reports the nuke as dead, and falling below Y =
 * 1000 deletes it at any time.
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
     class NukePawn : FighterPawn
     {
          int[] mSparkleAnimation;
          float mMainAnimationCounter = 0f;

          Vector2 mAddForce;

          System.Random mRnd;

          bool mDirection = true;

          int mSuperPunchSoundID;

          public float mSpeed = 160.0f;

          public NukePawn(Vector2 mPosition, int mLevelLayer, float mDepth, ResourceLibrary mResources)
               : base(mPosition, mResources)
          {
               mMovementOrdering = false;

               mIsWeapon = true;

               MaxBashes = 6;

               AsWeaponSize = 140;

               HoldOffset = new Vector2(0, -92);

               mStrikeable = false;

               mPlatformCollision = false;

               mPawnCollisionDetection = true;
               mCollisionResponse = false;

               AddAnimation("nuke", mResources);


               #region Trigger setup

               mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(60, 60), 2f);
               #endregion Trigger setup

               mRnd = new System.Random(574684);

               mFighterLayer = 9;

               mGrabable = true;

               this.mLevelLayer = mLevelLayer;

               // Only nukes placed on layer 1 collide with platforms.
               if (LevelLayer == 1)
               {
                    mPlatformCollision = true;
               }

               mGetHitTestLayer = true;

               // A large trigger that stays disabled until the nuke goes off. Its position also
               // anchors every shockwave.
               TelneRia.Engine.LevelGeometry.Trigger mTrigger1 = new TelneRia.Engine.LevelGeometry.BoxTrigger(mPosition, new Vector2(2000), "powerpunch");
               mTriggers.Add(mTrigger1);

               mTrigger1.Enabled = false;

               mBodyGeometry.PerspectiveScale = mDepth;

               mSuperPunchSoundID = mResources.GetSoundEffectID("super_punch");

          }

          public override void GetResources(ResourceLibrary mResources)
          {
               base.GetResources(mResources);
          }

          public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
          {
               // The counter rises twice per update, here and at the end. After GetHit resets it
               // to 0, every check below therefore sees an odd value.
               mMainAnimationCounter++;
               UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

               base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

               if (mBodyGeometry.Position.Y > 1000)
               {
                    DeleteMe = true;
               }

               mDampMultiplier = new Vector2(1, 1);


               Vector2 pos = mBodyGeometry.Position;

               if (Fading)
               {
                    // Odd values are never divisible by 18, so the trigger switches on during the
                    // first fading update.
                    if ((mMainAnimationCounter) % 18 > 0)
                    {
                         mTriggers[0].Enabled = true;
                    }

                    // Picks a random point in a 1280 by 720 area: dx is -640..639 around the
                    // camera X and dy is 0..719. The particle size is 1.00..2.99.
                    float dx = mRandom.Next(0, 1280) - 640;
                    float dy = mRandom.Next(0, 720);
                    Vector2 add = new Vector2(dx + mCamera.Position.X, dy);
                    float dMask = mRandom.Next(100, 300) / 100f;



                    mParticleManager.AddParticle(add, dMask, 100, new Vector2(), new Vector2(), true, mExplosionAnim, true, SpriteEffects.None, 0, 1, Color.White, 0);

                    // Only a remainder of 99 passes. Counting 1, 3, 5, … from the reset, that is
                    // the 50th fading update, and then every 50 updates after it.
                    if (mMainAnimationCounter % 100 > 98)
                    {
                         GameLogic.SetShockwave(mTriggers[0].Position);
                         GameLogic.Shake(30f, 0.98f);
                         AudioManager.PlaySound(mSuperPunchSoundID, 1f, 0f);
                    } 
                    
               }



               mMainAnimationCounter++;
          }

          public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
          {
               if (mColliderType == "punch" || mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "sweep")
               {
                    // Compares the full runtime type name, so only exactly BarryPawn qualifies,
                    // not a subclass of it.
                    string name = mColliderPawn.GetType().ToString();

                    if (name == "AngryBarry.BarryPawn")
                    {



                         // The base class decides whether the hit lands. If it refuses, the method
                         // returns before anything goes off.
                         bool mVal = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

                         if (!mVal)
                         {
                              return false;
                         }

                         // Makes the attacker the only entry in mTargets.
                         mTargets.Clear();
                         mTargets.Add((FighterPawn)mColliderPawn);


                         GameLogic.SetShockwave(mTriggers[0].Position);
                         GameLogic.Shake(30f, 0.98f);
                         GameLogic.HowardDean();

                         AudioManager.PlaySound(mSuperPunchSoundID, 1f, 0f);


                         // Freezes the nuke, fades it out with a step of 1/120, restarts the
                         // counter, and stops any further hits.
                         mFixed = true;

                         SetFade(1f, 0, 0.008333334f);

                         mMainAnimationCounter = 0;

                         mGetHitTestLayer = false;
                         mStrikeable = false;


                         return true;
                    }


               }



               // Other collider types, and hits from any other pawn type, are refused.
               return false;
          }

          public override bool GetDeadTest()
          {

               // The nuke counts as dead as soon as the fade reaches zero, whatever its state.
               if (mAlpha <= 0)
               {
                    return true;
               }

               return false;
          }



          public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
          {

               base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
          }

     }
}
