/*
 * Runs a boss fighter as a string-keyed state machine that UpdateLogic advances once per call, and
 * GetHit filters and scores incoming hits. After its first landing it walks toward TargetPawn and
 * kicks when in range, or at random it ducks and fires fireballs. It hops between level layers 0
 * and 1 to follow the target, dodge a charge or get back near the camera, then backs away and
 * walks again. mNoHitTimer is shared by both methods: GetHit starts it and UpdateLogic counts it
 * down, draws the shield while it runs, and sets it very high once Health drops below zero so the
 * fade-out and level triggers finish.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;

namespace AngryBarry
{
    class RoboRonPawn : FighterPawn
    {
        /// <summary>
        /// Sparkle animation id passed to Shield while the no-hit window runs.
        /// </summary>
        int mSparkleAnimation = 16;

        public float mSpeed = 160;

        bool mDirection = true;
        float mWalkSpeed = 4.5f;

        /// <summary>
        /// Counts UpdateLogic calls; it gates the random shot and sets the spacing of explosion
        /// particles and sounds.
        /// </summary>
        float mMainAnimationCounter = 0.0f;

        Vector2 mAddForce;
        float mTargetDistanceAdjustment;

        float mAttackDistance;

        // Random
        System.Random mRnd;

        float tx;

        // Options
        bool mLeaving = false;

        bool mEntered = false;

        /// <summary>
        /// Latest fireball spawned by the shoot state; walk and escape release it and drop the
        /// reference, and the struck state marks it for deletion.
        /// </summary>
        FireBallPawn mFireBall;

        /// <summary>
        /// CurrentFrame as it stood at the start of the previous update, so the shoot block fires
        /// only when a frame is first reached.
        /// </summary>
        int mLastFrame;

        /// <summary>
        /// Counts updates spent in the dead state; the pawn is removed only after more than 400 and
        /// a finished fade.
        /// </summary>
        int mDeathTimer = 0;

        bool mShot = false;

        /// <summary>
        /// Decremented on every update and may go negative; any positive value makes GetHit ignore
        /// hits and draws the shield.
        /// </summary>
        int mNoHitTimer = 0;

        /// <summary>
        /// Armed by a sweep hit; the next hit that passes the base check uses it to start a
        /// 130-update no-hit window.
        /// </summary>
        bool mSheildEnabled = false;

        public RoboRonPawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            mSparkleAnimation = 16;

            mBloodType = 3;

            mHealthBar = true;
            // Health must fall below zero, not just to zero, to trigger death, so 25 damage still
            // leaves the boss alive.
            Health = 25;
            MaxHealth = 25;

            AsWeaponSize = 140;

            mFighterLayer = 30;

            HoldOffset = new Vector2(0, -123);

            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            // SetAnimation indices used below match this order: 0 walk, 1 kick, 2 idle, 3 jump, 4
            // crouch, 5 shoot.
            AddAnimation("ron_walk", mResources);
            AddAnimation("ron_kick", mResources);
            AddAnimation("ron_idle", mResources);
            AddAnimation("ron_jump", mResources);
            AddAnimation("ron_crouch", mResources);
            AddAnimation("ron_shoot", mResources);

            // Size is scaled by 1.4, so the body box is 112 by about 180.6.
            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(80, 129) * 1.4f, 1.4f);

            mRnd = new System.Random(574684);

            mTargetDistanceAdjustment = NewTDA();
            mAttackDistance = 160;

            // Stays "null" until the first landing, which switches to "walk" in the enter check.
            State = "null";

            mHealthBarAdjust = new Vector2(0, -65);

            mGrabable = false;

            // This trigger is mTriggers[0]; the kick block repositions and enables it, and the
            // "mace" tag matches a collider type that GetHit ignores.
            TelneRia.Engine.LevelGeometry.Trigger t1 = new TelneRia.Engine.LevelGeometry.BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(170, 80), "mace");
            t1.SubPosition = new Vector2(100, 0);
            mTriggers.Add(t1);

            TelneRia.Engine.AudioManager.AddEffectRegistration("robot_walk", new RobotWalkSoundLogic(this));

            SetAnimation(2);
        }

        /// <summary>
        /// The setter adds a random 0 to 9, so assigning 160 gives a value from 160 to 169; the
        /// getter returns it unchanged.
        /// </summary>
        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            set
            {
                mAttackDistance = value + mRandom.Next(0, 10);
            }
        }

        /// <summary>
        /// Picks a magnitude from 200 to 499 and negates it when a 0 to 99 roll is below 50, so
        /// either sign is equally likely.
        /// </summary>
        float NewTDA()
        {
            float mAmt = (float)mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                mAmt = -mAmt;
            }


            return mAmt;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The timer is decremented before any check in this update, so a value of 1 set by
            // GetHit is already 0 here.
            mNoHitTimer--;
            mLastFrame = CurrentFrame;

            // Song Logic
            float mHealthPerc = (float)Health / (float)MaxHealth;
            if (mHealthPerc < 0.2f && State != "dead" && TelneRia.Engine.AudioManager.CurrentSong != 10)
            {
                TelneRia.Engine.AudioManager.SetSong(10);
            }
            else if (State == "dead")
            {
                TelneRia.Engine.AudioManager.SetSong(-1);
            }

            // Animation
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);


            // Shield
            if (mNoHitTimer > 0 && mAlpha > 0.01f)
            {
                // Shows the shield effect only while hits are ignored and the pawn is not yet
                // faded out.
                Shield(80, mSparkleAnimation, mParticleManager);
            }


            // Kick
            if (mStrikeConnected == false && mCurrentAnimationID == 1 && CurrentFrame >= 8 && CurrentFrame <= 10)
            {
                if (mFaceRight == false)
                {
                    mTriggers[0].SubPosition = new Vector2(18, -20);
                }
                else
                {
                    mTriggers[0].SubPosition = new Vector2(-18, -20);
                }

                mTriggers[0].Enabled = true;
                mTriggers[0].Tag = "mace";
            }

            // When the target charges on the same layer, the boss stops and jumps at once to the
            // other layer to dodge, then goes back to walking.
            if (State == "walk" || State == "escape" || State == "attack")
            {
                if (TargetPawn.State == "charging" && TargetPawn.LevelLayer == mLevelLayer)
                {
                    SetAnimation(2);
                    mStaticFriction = 1;
                    mKeneticFriction = 1;

                    if (mLevelLayer == 0)
                    {
                        State = "walk";
                        mBodyGeometry.KillVelocityX();
                        ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);

                        mStaticFriction = 1;
                        mKeneticFriction = 1;
                    }
                    else if (mLevelLayer == 1)
                    {
                        State = "walk";
                        mBodyGeometry.KillVelocityX();
                        ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);

                        mStaticFriction = 1;
                        mKeneticFriction = 1;
                    }
                }
            }


            // Dir
            Vector2 mDir = TargetPawn.Position - mBodyGeometry.Position;


            // Check Enter
            if (mOnFloor == true && mEntered == false)
            {
                mEntered = true;

                GameLogic.Shake(20, 0.97f);

                State = "walk";

                PlaySound(mSoundIDEnemyHitHard, mResources);
            }


            if (State == "walk" || State == "escape")
            {
                // Sends any held fireball off again and drops the reference, so a later struck
                // state cannot delete it.
                if (mFireBall != null)
                {
                    mFireBall.SetGo(!FaceRight);
                    mFireBall = null;
                }


                Vector2 mCamDir = mCamera.Position - mBodyGeometry.Position;
                if (mOnFloor == true)
                {
                    // More than 520 away from the camera on either side, the boss crouches to
                    // change layer and steps 15 toward the camera. For example, a camera 600 to
                    // the right gives X = 600, so the body moves +15.
                    if (mCamDir.X > 520 || mCamDir.X < -520)
                    {
                        if (mLevelLayer == 0)
                        {
                            State = "crouch";
                            mBodyGeometry.KillVelocityX();
                            SetAnimation(4, 0, 0.998f, "change_up");

                            mOnFloor = false;
                        }
                        else if (mLevelLayer == 1)
                        {
                            State = "crouch";
                            mBodyGeometry.KillVelocityX();
                            SetAnimation(4, 0, 0.998f, "change_down");

                            mOnFloor = false;
                        }


                        if (mCamDir.X > 520)
                        {
                            mBodyGeometry.Position += new Vector2(15, 0);
                        }
                        else
                        {
                            mBodyGeometry.Position -= new Vector2(15, 0);
                        }
                    }



                    // About a 1 in 80 chance per update, and only once the counter passes 50, on
                    // the target's layer and more than 80 away horizontally. The "shoot" string
                    // passed to SetAnimation matches the state handled by the Shoot block.
                    if (mLevelLayer == TargetPawn.LevelLayer && mRandom.Next(0, 80) < 1 && mMainAnimationCounter > 50 && Math.Abs(mDir.X) > 80)
                    {
                        mStaticFriction = 1;
                        mKeneticFriction = 1;


                        State = "shoot_duck";
                        AudioManager.PlaySound("robot_duck", 1.0f, 0);
                        SetAnimation(4, 0, 0.999f, "shoot");


                        // Faces the target, using the same convention as the walk block.
                        if (mDir.X > 0)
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


            // Walk
            if (State == "walk" && mOnFloor)
            {
                // Friction is dropped to 0 so MoveRight and MoveLeft can slide the body; every
                // stopping branch sets it back to 1.
                mStaticFriction = 0;
                mKeneticFriction = 0;
                SetAnimation(0);

                // Closes in until the target is within mAttackDistance on either side; inside that
                // band the boss either changes layer or attacks.
                if (mDir.X > mAttackDistance)
                {
                    MoveRight(mWalkSpeed, mGameTime);
                    FaceRight = false;
                }
                else if (mDir.X < -mAttackDistance)
                {
                    MoveLeft(mWalkSpeed, mGameTime);
                    FaceRight = true;
                }
                else
                {
                    mStaticFriction = 1;
                    mKeneticFriction = 1;

                    // Change Level
                    if (TargetPawn.LevelLayer == 1 && mLevelLayer == 0)
                    {
                        // When the target is on the other layer there is a 3 in 100 chance per
                        // update of crouching to follow it, so the boss can stand idle for several
                        // updates first.
                        if (mRandom.Next(0, 100) < 3)
                        {
                            mBodyGeometry.KillVelocityX();

							State = "crouch";
							
							AudioManager.PlaySound("robot_duck", 1.0f, 0);
							SetAnimation(4, 0, 0.998f, "change_up");
                            
							mOnFloor = false;
                        }
                    }
                    else if (TargetPawn.LevelLayer == 0 && mLevelLayer == 1)
                    {
                        if (mRandom.Next(0, 100) < 3)
                        {
                            mBodyGeometry.KillVelocityX();

							State = "crouch";
                            
							AudioManager.PlaySound("robot_duck", 1.0f, 0);
							SetAnimation(4, 0, 0.998f, "change_down");
                            
							mOnFloor = false;
                        }
                    }

                    // Attack
                    else
                    {
                        mStaticFriction = 1;
                        mKeneticFriction = 1;

                        // Faces the target before the kick; the kick block's trigger offset
                        // depends on this.
                        if (mDir.X < 0)
                        {
                            FaceRight = true;
                        }
                        else
                        {
                            FaceRight = false;
                        }


                        
                        // Starts kick animation 1, which the kick block above watches on frames 8
                        // to 10; "escape" names the state handled further down.
                        SetAnimation(1, 0, 0.998f, "escape");

                        State = "attack";

                        AudioManager.PlaySound("robot_punch", 1.0f, 0);
                    }
                }
            }


            // Struck
            if (State == "struck")
            {
                // While struck the boss turns toward the target and any live fireball is marked
                // for deletion.
                mStaticFriction = 1;
                mKeneticFriction = 1;

                if (mDir.X > 0)
                {
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }


                if (mFireBall != null)
                {
                    mFireBall.DeleteMe = true;
                }
            }


            // Level 
            if (State == "change_up")
            {
                AudioManager.PlaySound("robot_jump", 1.0f, 0);

                mStaticFriction = 1;
                mKeneticFriction = 1;

                ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
                State = "jump";
                mOnFloor = false;
            }
            if (State == "change_down")
            {
                AudioManager.PlaySound("robot_jump", 1.0f, 0);

                mStaticFriction = 1;
                mKeneticFriction = 1;

                ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
                State = "jump";
                mOnFloor = false;
            }
            if (State == "jump")
            {
                mStaticFriction = 1;
                mKeneticFriction = 1;

                SetAnimation(3);
                
                if (mOnFloor == true)
                {
                    State = "walk";
                }
            }


            // Shoot
            if (State == "shoot")
            {
                mStaticFriction = 1;
                mKeneticFriction = 1;

                SetAnimation(5, 0, 0.998f, "escape");

                // Comparing with mLastFrame fires one fireball on entering frame 1 and another on
                // entering frame 4, so each shoot animation launches two. Without it, a frame
                // shown for several updates would spawn a fireball on each of them.
                if ((CurrentFrame == 1 && mLastFrame != 1) || (CurrentFrame == 4 && mLastFrame != 4))
                {
                    AudioManager.PlaySound("cannon", 1, 0);
                    mShot = true;

                    // Spawn point is 70 below the body centre and 80 toward the facing side;
                    // FaceRight true means facing toward negative X.
                    Vector2 mAppendFireBall = new Vector2(0, 70);
                    if (FaceRight == true)
                    {
                        mAppendFireBall.X -= 80;
                    }
                    else
                    {
                        mAppendFireBall.X += 80;
                    }

                    mFireBall = new FireBallPawn(mBodyGeometry.Position + mAppendFireBall, mResources);
                    mFireBall.SetBullet();
                    mLocalPawns.Add(mFireBall);

                    mFireBall.LevelLayer = mLevelLayer;
                    mFireBall.SetGo(!FaceRight);
                }
            }
            if (State == "shoot_duck")
            {
                mShot = false;

                mStaticFriction = 1;
                mKeneticFriction = 1;
            }


            // Attack
            if (State == "attack")
            {
                mStaticFriction = 1;
                mKeneticFriction = 1;
            }


            // Escape
            if (State == "escape")
            {
                mStaticFriction = 0;
                mKeneticFriction = 0;
                SetAnimation(0);


                if (mDir.X < 0)
                {
                    MoveRight(mWalkSpeed, mGameTime);
                    FaceRight = false;
                }
                else if (mDir.X > 0)
                {
                    MoveLeft(mWalkSpeed, mGameTime);
                    FaceRight = true;
                }

                // Reads the MainAnimationCounter member, not the mMainAnimationCounter field. The
                // early return skips the death check, particles and counter increment for this
                // update.
                if (MainAnimationCounter > 65)
                {
                    mStaticFriction = 1;
                    mKeneticFriction = 1;

                    State = "walk";
                    return;
                }
            }


            // Dead
            if (Health < 0 && State != "struck" && State != "dead")
            {
                mNoHitTimer = 1000;

                ((AngryBarryLevel)mLevel).Trigger("boss_dead", mSettings, mCamera, mResources);

                mStrikeable = false;

                if (State != "dead") { SetFade(1, 0, 1 / 120.0f); }

                State = "dead";
            }

            if (State == "dead")
            {
                mStaticFriction = 1;
                mKeneticFriction = 1;

                // Removal needs both a finished fade and more than 400 dead updates, and it raises
                // "roboron_dead" just before.
                if (mAlpha < 0.001f && mDeathTimer > 400)
                {
                    ((AngryBarryLevel)mLevel).Trigger("roboron_dead", mSettings, mCamera, mResources);

                    DeleteMe = true;
                }

                mDeathTimer++;
            }


            // Particles
            if (Health < 0 && mAlpha > 0.01f && mOnFloor)
            {
                // While Health is below zero the step is 1, so an explosion particle spawns on
                // every update.
                int mAddSpeed = 8;
                if (Health < 0)
                {
                    mAddSpeed = 1;
                }

                if (Health < 0)
                {
                    ExplosionSounds(mMainAnimationCounter);

                }

                if (mMainAnimationCounter % mAddSpeed == 0)
                {
                    int mAppendExplosionAnim = mExplosionBlueAnim;
                    if (Health < 0)
                    {
                        mAppendExplosionAnim = mExplosionAnim;
                    }


                    // A random direction is normalised, scaled to a length of 0 to 139 and raised
                    // by 40, which scatters blasts around the upper body.
                    float tx = (float)mRandom.Next(0, 200) - 100;
                    float ty = (float)mRandom.Next(0, 200) - 100;
                    Vector2 mAppendPos = new Vector2(tx, ty);

                    mAppendPos.Normalize();
                    mAppendPos *= ((float)mRandom.Next(0, 140));

                    // Refinement
                    mAppendPos -= new Vector2(0, 40);


                    float mScale = 1.0f;
                    if (Health < 0) { mScale = 2.4f; }

                    float mLayer = 100;

                    mParticleManager.AddParticle(mBodyGeometry.Position + mAppendPos, mScale, mLayer, new Vector2(), new Vector2(), true, mAppendExplosionAnim, true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                }
            }


            mMainAnimationCounter++;
        }


        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // A sweep counts as a punch but also arms the shield for the next hit that passes the
            // base check.
            if (mColliderType == "sweep")
            {
                mSheildEnabled = true;
                mColliderType = "punch";
            }


            if (mColliderType == "fireball")
            {
                return false;
            }

            if (mColliderType == "mace")
            {
                return false;
            }


            if (mNoHitTimer > 0)
            {
                return false;
            }


            // When the base check rejects the hit this returns true without extra damage or
            // shield.
            bool mBaseCheck = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            if (mBaseCheck == false)
            {
                return true;
            }



            if (mSheildEnabled)
            {
                mSheildEnabled = false;
                mNoHitTimer = 130;
            }


            // Combo 2hit
            if (mColliderType == "combo1" || mColliderType == "combo2")
            {
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
                AudioManager.PlaySound("doing", 1.0f, 0);

                // Combo hits take 3 extra health and start a 130-update no-hit window; a power
                // punch takes only 1 extra and starts none.
                Health -= 3;
                
                mNoHitTimer = 130;
            }
            else if (mColliderType == "powerpunch")
            {
                Health -= 1;
            }

            return true;
        }

        /// <summary>
        /// Returns false in every case; this pawn sets DeleteMe itself at the end of its death
        /// sequence.
        /// </summary>
        public override bool GetDeadTest()
        {
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

        public override void DrawUI(Microsoft.Xna.Framework.Graphics.SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, TelneRia.Engine.Camera mCamera, TelneRia.Engine.ResourceLibrary mResources)
        {
            // Draws only the health bar, offset by mHealthBarAdjust.
            DrawHealth(mSpriteBatch, mCamera, mResources);
        }
    }
}
