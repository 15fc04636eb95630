/*
 * Drives a boss enemy that stays frozen until earlier foes are gone. It then walks to its target,
 * swings a short-range trigger, retreats, throws fireballs from a distance, and hops between level
 * layers 0 and 1 to dodge charges or follow the target. UpdateLogic checks State in a fixed order
 * each update, so a state set early can run later branches in the same update. GetHit and
 * UpdateLogic share mNoHitTimer, which grants invulnerability after heavy hits and also gates new
 * attacks. On death the boss fires level triggers, changes the music and fades out before deleting
 * itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;
using TelneRia;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class HillaryPawn : FighterPawn
    {
        int mSparkleAnimation = 16;
        
        // Main animation counter
        float mMainAnimationCounter;
        Vector2 mAddForce;

        // Distance xp between target and self
        float mTargetDistanceAdjustment;

        // Distance xp for current attack type
        float mAttackDistance;
        bool mDirection = true;
        float tx;
        
        // Random generator
        Random mRnd;

        // Move speed
        float mWalkSpeed = 7.5f;
        public float mSpeed = 160;

        bool mLeaving;
        bool mEntered;

        /// <summary>
        /// Holds the fireball between spawning and launch; it is set to null after launch, so each
        /// throw is released once.
        /// </summary>
        FireBallPawn mFireBall;
        int mDeathTimer;
        int mLifeCounter;
        /// <summary>
        /// Counts down every update. Positive values block hits and show a shield, and a new attack
        /// needs it below zero.
        /// </summary>
        int mNoHitTimer;
        
        /// <summary>
        /// Set when a sweep arrives. When a hit then lands, it grants 130 updates of
        /// invulnerability and clears itself.
        /// </summary>
        bool mSheildEnabled;
        public HillaryPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mBloodType = 1;

            mHealthBar = true;
            Health = 20;
            MaxHealth = 20;

            AsWeaponSize = 140;

            mFighterLayer = 30;
            HoldOffset = new Vector2(0, -123f);

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            // Indices used in UpdateLogic: 0 walk, 1 punch, 2 stand, 5 hadoken, 6 hit.
            AddAnimation("hillary_walk", mResources);
            AddAnimation("hillary_punch", mResources);
            AddAnimation("hillary_stand", mResources);
            AddAnimation("hillary_jump_up", mResources);
            AddAnimation("hillary_jump_down", mResources);
            AddAnimation("hillary_hadoken", mResources);
            AddAnimation("hillary_hit", mResources);
            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(66, 125), 1.3f);
            mRnd = new Random(574684);

            mTargetDistanceAdjustment = NewTDA();
            mAttackDistance = 110;

            // "null" is the waiting state handled at the top of UpdateLogic; the boss becomes
            // "walk" on its first floor contact.
            State = "null";

            mHealthBarAdjust = new Vector2(0, -35f);

            mGrabable = false;

            // A 60-unit square "mace" trigger placed 33 units to the side. UpdateLogic reaches it
            // as mTriggers[0], enables it during attacks and moves it to the facing side.
            Trigger t = new BoxTrigger(mPosition, new Vector2(20) * 3, "mace");
            t.SubPosition = new Vector2(33, 0);
            mTriggers.Add(t);

            SetAnimation(2);
        }
        public float AttackDistance
        {
            get { return mAttackDistance; }
            set { mAttackDistance = value + mRandom.Next(0, 10); }
        }
        float NewTDA()
        {
            // Next(200, 500) gives 200 to 499, negated about half the time, so the result lies in
            // [-499, -200] or [200, 499].
            float a = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
                a = -a;
            return a;
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel,
            Dictionary<string, int> mSettings,
            Camera mCamera, ParticleManager mParticleManager,
            ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // Decremented before anything else, including during the frozen wait, so
            // invulnerability also runs down then.
            mNoHitTimer--;

            // For example, 3 of 20 health gives 0.15, below 0.2, so song 10 starts; at 4 health
            // (0.2) it does not. SetSong(-1) is called on every dead update.
            float mHealthPercent = (float)Health / (float)MaxHealth;

            if (mHealthPercent < 0.2f && State != "dead" && AudioManager.CurrentSong != 10)
            {
                AudioManager.SetSong(10);
            }
            else if (State == "dead")
            {
                AudioManager.SetSong(-1);
            }

            int oldTargetCount;
            if (State == "null")
            {
                oldTargetCount = mLevel.CountPawnsOfType("AgentPawn") + mLevel.CountPawnsOfType("CatLadyPawn");
                mLifeCounter++;
                // The 600 limit releases the boss even if earlier foes are still alive.
                // mLifeCounter advances on every "null" update, including frozen ones.
                if (oldTargetCount <= 0 || mLifeCounter > 600)
                {
                    mFrozen = false;
                }
                else
                {
                    mFrozen = true;
                    // Returning here skips animation and the base update, so the boss does nothing
                    // while frozen.
                    return;
                }
            }
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // Target minus self: positive X means the target is to the right. TargetPawn must be
            // set from this point on.
            Vector2 mVectorPath = TargetPawn.Position - mBodyGeometry.Position;

            if (Health < 0)
            {
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
            }

            if (mNoHitTimer > 0 && mAlpha > 0.01f)
            {
                Shield(80f, mSparkleAnimation, mParticleManager);
            }

            // While struck, the hit animation plays, any held fireball is deleted instead of
            // launched, and the update ends. Death handling therefore waits until the struck state
            // ends.
            if (State == "struck")
            {
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
                SetAnimation(6);
                if (mFireBall != null)
                {
                    mFireBall.DeleteMe = true;
                }
                return;
            }

            if (State == "walk" || State == "escape" || State == "attack")
            {
                // When the target charges on the same layer, the boss stops and switches to the
                // other layer: 0 goes up to 1, 1 goes down to 0.
                if (TargetPawn.State == "charging" && TargetPawn.LevelLayer == mLevelLayer)
                {
                    SetAnimation(2);
                    mStaticFriction = 1f;
                    mKeneticFriction = 1f;
                    
                    if (mLevelLayer == 0)
                    {
                        State = "walk";
                        mBodyGeometry.KillVelocityX();
                        ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
                        mStaticFriction = 1f;
                        mKeneticFriction = 1f;
                    }
                    else if (mLevelLayer == 1)
                    {
                        State = "walk";
                        mBodyGeometry.KillVelocityX();
                        ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
                        mStaticFriction = 1f;
                        mKeneticFriction = 1f;
                    }
                }
            }

            // On first floor contact after spawning, the boss shakes the screen, plays a hit sound
            // and starts walking.
            if (this.mOnFloor && !mEntered)
            {
                mEntered = true;
                GameLogic.Shake(20, 0.97f);
                State = "walk";
                PlaySound(mSoundIDEnemyHitHard, mResources);
            }
            
            if (State == "walk" || State == "escape")
            {
                // A fireball still held when the state is walk or escape is launched in the facing
                // direction.
                if (mFireBall != null)
                {
                    mFireBall.SetGo(FaceRight);
                    mFireBall = null;
                }

                Vector2 mCameraPath = mCamera.Position - mBodyGeometry.Position;

                if (mOnFloor)
                {
                    // More than 600 units from the camera, the boss faces the camera, switches
                    // layer and is nudged 1 unit toward the camera each update until back in
                    // range.
                    if (mCameraPath.X > 600 || mCameraPath.X < -600)
                    {
                        if (mCameraPath.X < -600)
                        {
                            FaceRight = false;
                        }
                        else
                        {
                            FaceRight = true;
                        }
                        SetAnimation(2);

                        if (mLevelLayer == 0)
                        {
                            State = "walk";
                            mBodyGeometry.KillVelocityX();
                            ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
                            mStaticFriction = 1f;
                            mKeneticFriction = 1f;
                        }
                        else if (mLevelLayer == 1)
                        {
                            State = "walk";
                            mBodyGeometry.KillVelocityX();
                            ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
                            mStaticFriction = 1f;
                            mKeneticFriction = 1f;
                        }
                        if (mCameraPath.X > 600)
                        {
                            mBodyGeometry.Position += new Vector2(1, 0);
                        }
                        else
                        {
                            mBodyGeometry.Position += new Vector2(-1, 0);
                        }
                    }

                    // Roughly a 2% chance per update to throw. It also needs more than 40 updates
                    // since the counter reset and a target over 160 units away horizontally. The
                    // new fireball shares the boss's layer and joins the local pawns.
                    if (mRandom.Next(0, 100) < 2 && mMainAnimationCounter > 40 && Math.Abs(mVectorPath.X) > 160)
                    {
                        AudioManager.PlaySound("energy_power", 1, 0);
                        mFireBall = new FireBallPawn(mBodyGeometry.Position, mResources);
                        mFireBall.LevelLayer = mLevelLayer;
                        mFireBall.mFighterLayer = -999999;
                        mLocalPawns.Add(mFireBall);

                        mStaticFriction = 1f;
                        mKeneticFriction = 1f;
                        State = "hadoken";
                        SetAnimation(5, 0, 0.999f, "walk");
                        if (mVectorPath.X < 0)
                        {
                            FaceRight = false;
                        }
                        else
                        {
                            FaceRight = true;
                        }
                    }
                }
            }

            if (State == "hadoken" && mFireBall != null)
            {
                // Until the animation frame passes 5, the fireball stays at the boss's position;
                // then it is launched and released.
                mFireBall.mBodyGeometry.Position = this.mBodyGeometry.Position;
                if (mFireBall != null && CurrentFrame > 5)
                {
                    AudioManager.PlaySound("energy_blast",1,0);
                    mFireBall.SetGo(FaceRight);
                    mFireBall = null;
                }
            }

            if (State == "walk" && mOnFloor)
            {
                mStaticFriction = 0f;
                mKeneticFriction = 0f;
                SetAnimation(0);
                // The boss approaches at speed 5.5 until the target is within mAttackDistance
                // (110) horizontally. In range, it stops and either changes layer toward the
                // target with a 3% chance per update, or starts an attack and resets the counter.
                // An attack needs mNoHitTimer below zero and a counter above 40.
                if (mVectorPath.X > mAttackDistance)
                {
                    MoveRight(5.5f, mGameTime);
                    FaceRight = true;
                }
                else if (mVectorPath.X < -mAttackDistance)
                {
                    MoveLeft(5.5f, mGameTime);
                    FaceRight = false;
                }
                else
                {
                    SetAnimation(2);
                    mStaticFriction = 1f;
                    mKeneticFriction = 1f;
                    if (TargetPawn.LevelLayer == 1 && mLevelLayer == 0)
                    {
                        if (mRandom.Next(0, 100) < 3)
                        {
                            mBodyGeometry.KillVelocityX();
                            ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
                        }
                    }
                    else if (TargetPawn.LevelLayer == 0 && mLevelLayer == 1)
                    {
                        if (mRandom.Next(0, 100) < 3)
                        {
                            mBodyGeometry.KillVelocityX();
                            ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
                        }
                    }
                    else if (mNoHitTimer < 0 && mMainAnimationCounter > 40)
                    {
                        AudioManager.PlaySound(mSoundIDWoosh2, 1, 0);
                        mMainAnimationCounter = 0;
                        State = "attack";
                    }
                }
            }

            if (State == "attack")
            {
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
                SetAnimation(1);
                if (mVectorPath.X < 0)
                {
                    FaceRight = false;
                }
                else
                {
                    FaceRight = true;
                }
                if (MainAnimationCounter > 35)
                {
                    State = "escape";
                }

                // The counter is reset to 0 when the attack begins and increased at the end of
                // each update, so the trigger is enabled from the second attack update. The state
                // switches to escape once MainAnimationCounter exceeds 35.
                if (mMainAnimationCounter > 0)
                {
                    mTriggers[0].Enabled = true;
                }

                if (FaceRight)
                {
                    mTriggers[0].SubPosition = new Vector2(33, 0);
                }
                else
                {
                    mTriggers[0].SubPosition = new Vector2(-33, 0);
                }
            }

            // Escape moves away from the target; once MainAnimationCounter exceeds 65, the boss
            // returns to walk and ends the update early.
            if (State == "escape")
            {
                mStaticFriction = 0f;
                mKeneticFriction = 0f;
                SetAnimation(0);
                if (mVectorPath.X < 0)
                {
                    MoveRight(5.5f, mGameTime);
                    FaceRight = true;
                }
                else if (mVectorPath.X > 0)
                {
                    MoveLeft(5.5f, mGameTime);
                    FaceRight = false;
                }

                if ( MainAnimationCounter > 65)
                {
                    mStaticFriction = 1f;
                    mKeneticFriction = 1f;
                    State = "walk";
                    return;
                }
            }

            if (Health < 0 && State != "struck" && State != "dead")
            {
                // A timer of 1000 makes GetHit refuse further hits. "boss_dead" fires once here,
                // and "hillary_dead" fires later at removal. The fade from 1 to 0 at 1/120 per
                // step lasts 120 updates.
                mNoHitTimer = 1000;

                ((AngryBarryLevel)mLevel).Trigger("boss_dead", mSettings, mCamera, mResources);
                
                mStrikeable = false;
                if (State != "dead")
                {
                    SetFade(1f, 0f, 1f / 120f);
                }
                State = "dead";
            }

            if (State == "dead")
            {
                SetAnimation(6);
                // Removal needs both a finished fade and more than 400 dead updates.
                if (mAlpha < 0.001f && mDeathTimer > 400)
                {
                    ((AngryBarryLevel)mLevel).Trigger("hillary_dead", mSettings, mCamera, mResources);
                    DeleteMe = true;
                }
                mDeathTimer++;
            }
            if (Health < 0 && mAlpha > 0.01f)
            {
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
                // Explosions spawn only while the boss is on the floor. Because Health is
                // negative, metric is 3, so a particle appears every third update at scale 1.4.
                // Each one is offset up to 139 units in a random direction and 40 units up.
                if (mOnFloor)
                {
                    int metric = 8;
                    if (Health < 0)
                    {
                        metric = 3;
                    }

                    ExplosionSounds(mMainAnimationCounter);

                    if (mMainAnimationCounter % metric == 0)
                    {
                        int explosionAnim = mExplosionBlueAnim;
                        if (Health < 0)
                        {
                            explosionAnim = mExplosionAnim;
                        }
                        float x = (float)mRandom.Next(0, 200) - 100;
                        float y = (float)mRandom.Next(0, 200) - 100;

                        Vector2 mOffset = new Vector2(x, y);
                        mOffset.Normalize();
                        mOffset *= mRandom.Next(0, 140);

                        mOffset -= new Vector2(0, 40);

                        float mScaleDelta = 1f;
                        if (Health < 0)
                        {
                            mScaleDelta = 1.4f;
                        }

                        mParticleManager.AddParticle(mBodyGeometry.Position + mOffset, mScaleDelta, 1000, new Vector2(), new Vector2(), true,
                                         explosionAnim, true, SpriteEffects.None,
                                         0f, this.mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                    }
                }
            }
            mMainAnimationCounter++;
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Fireball hits are ignored entirely.
            if (mColliderType == "fireball")
            {
                return false;
            }
            if (mColliderType == "sweep")
            {
                // The sweep flag is set before the invulnerability check, so a sweep blocked by
                // mNoHitTimer keeps the flag on until the next hit that lands.
                mSheildEnabled = true;
                mColliderType = "punch";
            }

            if (mNoHitTimer > 0)
            {
                return false;
            }

            bool mIsHit = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            if (!mIsHit)
            {
                // A hit the base rejects still reports true but changes nothing here.
                return true;
            }

            if (mSheildEnabled)
            {
                mSheildEnabled = false;
                mNoHitTimer = 130;
            }

            // Heavy hits take 3 health and grant 130 updates of invulnerability. From 20 health it
            // takes seven of them, at least 130 updates apart, to go below zero (20 - 21 = -1). A
            // punch, including a converted sweep, takes 1 and shakes for 6.
            if (mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "powerpunch")
            {
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
                AudioManager.PlaySound("doing", 1, 0);
                Health -= 3;
                mNoHitTimer = 130;
            }
            else if (mColliderType == "punch")
            {
                Health -= 1;
                mShakeTime = 6;
            }
            return true;
        }
        public override bool GetDeadTest()
        {
            // Always false; death is decided by the Health check in UpdateLogic.
            return false;
        }
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // Only the health bar is drawn in the UI pass; the base DrawUI is not called.
            DrawHealth(mSpriteBatch, mCamera, mResources);
        }
    }
}
