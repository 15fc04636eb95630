/*
 * A boss fighter driven by a string State machine in UpdateLogic, which starts at "null" until the
 * first landing switches it to "idle". From there the code handles "walk", "attack", "escape",
 * "struck" and "dead". While airborne only the jump animations are chosen. On the floor, walking
 * closes on TargetPawn until within mAttackDistance, switching level layer to match the target
 * when needed, and attacking positions the "mace" trigger on the body and enables it after frame
 * 4. GetHit filters hit types, subtracts health, and sets mNoHitTimer, which both blocks further
 * hits and makes UpdateLogic draw a shield. Health below zero fires the level's "boss_dead" event,
 * and after the fade and over 400 dead ticks it fires "mccain_dead" and removes the pawn.
 */
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;



namespace AngryBarry
{
    class McCainPawn : FighterPawn
    {
        private int mSparkleAnimation;
        private float mMainAnimationCounter = 0;
        private Vector2 mAddForce;
        private float mWalkSpeed=7.5f;
        public float mSpeed = 160f;
        private float mTargetDistanceAdjustment;
        private float mAttackDistance;
        private Random mRnd;
        private float tx;
        private bool mLeaving;
        private bool mEntered;
        private FireBallPawn mFireBall;
        private int mDeathTimer;
        private int mNoHitTimer;
        private bool mSheildEnabled = false;
        private bool mDirection = true;

        public McCainPawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            mSparkleAnimation = 16;
            mBloodType = 2;
            mHealthBar = true;
            Health = 50;
            MaxHealth = 50;
            AsWeaponSize = 140;
            mFighterLayer  = 30;
            HoldOffset = new Vector2(0, -123);
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            AddAnimation("mccain_walk", mResources);
            AddAnimation("mccain_attack", mResources);
            AddAnimation("mccain_idle", mResources);
            AddAnimation("mccain_jump_up", mResources);
            AddAnimation("mccain_jump_down", mResources);
            AddAnimation("hillary_hadoken", mResources);
            AddAnimation("mccain_hit", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(80,160), 1.3f);
            mRnd = new Random(574684);
            mTargetDistanceAdjustment = NewTDA();
            mAttackDistance = 130;
            State = "null";
            mHealthBarAdjust = new Vector2(0, -20);
            mGrabable = false;
            // The attack hitbox is 260 by 200 and tagged "mace". It starts offset 100 to the
            // right, but the attack state moves it onto the body position each tick.
            Trigger t = new BoxTrigger(mPosition +new Vector2(100, 0), new Vector2(260,200) , "mace");
            mTriggers.Add(t);
            // Index 4 is the fifth animation added, "mccain_jump_down", so the boss shows it until
            // UpdateLogic takes over.
            SetAnimation(4);
            AudioManager.AddEffectRegistration("splatter", new BlobWalkSoundLogic(this));
        }
        /// <summary>
        /// The setter adds a random 0 to 9, so assigning 130 yields 130 to 139. The constructor
        /// writes the field directly, so the initial distance is exactly 130.
        /// </summary>
        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            set
            {
                mAttackDistance = value + mRandom.Next(0, 10); ;
            }
        }
        /// <summary>
        /// The magnitude is an integer from 200 to 499, negated on a roughly 50 percent roll. For
        /// example, a draw of 320 with a roll of 12 returns -320.
        /// </summary>
        private float NewTDA()
        {
            
            float temp = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                temp = -temp;
            }
            return temp;
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
           
        }
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera,
            ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The timer counts down every tick. While it is positive, GetHit rejects hits and the
            // shield effect is drawn as long as the boss is still visible.
            mNoHitTimer -= 1;
            if (mNoHitTimer >0 && mAlpha>0.01f)
            {
                Shield(80, mSparkleAnimation, mParticleManager);
            }
            // The fraction is health over max health, so 9 of 50 gives 0.18, which is below 0.2.
            // Song 10 is requested only when it isn't already playing, while the dead state
            // requests song -1 on every tick.
            float fr = (float)Health / (float)MaxHealth;
            if (fr <0.2f && AudioManager.CurrentSong!= 10 && !State.Equals("dead"))
            {
                AudioManager.SetSong(10);
            } else if (State.Equals("dead"))
            {
                AudioManager.SetSong(-1);
            }
            
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager,
               mResources, mLocalPawns);

           // This early return skips the whole state machine while airborne, including the death
           // handling and the counter increment at the end. Positive Y velocity picks animation 3,
           // and anything else picks 4.
           if (!mOnFloor)
            {
                if (mBodyGeometry.Velocity.Y > 0)
                {
                    SetAnimation(3);
                }
                else
                {
                    SetAnimation(4);
                }
                return;
            }
            // targetDiff.X is positive when the target is to the right. It drives the movement and
            // facing in every state below.
            Vector2 targetDiff = TargetPawn.Position - mBodyGeometry.Position;
           
            // The first tick on the floor ends the "null" entry state, shakes the camera and
            // restarts the idle counter.
            if (mOnFloor && !mEntered)
            {
                mEntered = true;
                GameLogic.Shake(20, 0.97f);
                State = "idle";
                mMainAnimationCounter = 0f;
            }
            // When the boss is more than 600 units horizontally from the camera, it flips between
            // layers 0 and 1 on each such tick. It is also nudged 1 unit toward the camera, and an
            // escaping boss is turned back to walking.
            if (State.Equals("walk") || State.Equals("escape"))
            {
                Vector2 mCameraDiff = mCamera.Position - mBodyGeometry.Position;
                if (mOnFloor) { 
                    if (mCameraDiff.X > 600 || mCameraDiff.X < -600)
                    {
                        if (mLevelLayer == 0)
                        {
                            State = "walk";
                            mBodyGeometry.KillVelocityX();
                            ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
                            AudioManager.PlaySound("fart",1f,0f);
                        } else if (mLevelLayer == 1)
                        {
                            State = "walk";
                            mBodyGeometry.KillVelocityX();
                            ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
                            AudioManager.PlaySound("fart", 1f, 0f);
                        }
                        if (mCameraDiff.X > 600)
                        {
                            mBodyGeometry.Position += new Vector2(1,0);

                        } else
                        {
                            mBodyGeometry.Position += new Vector2(-1, 0);
                        }
                    }
                }
            }
                // This block runs only on the tick the boss lands. On the first landing it runs
                // alongside the entry block above.
                if (mOnFloor && !mWasOnFloor)
            {
                GameLogic.Shake(20, 0.97f);
                AudioManager.PlaySound("splatter2", 1f, 0f);
                PlaySound(mSoundIDEnemyHitHard, mResources);
            }
            // Friction is zeroed so the movement calls glide. For example, with an attack distance
            // of 130, a target 200 to the right makes the boss move right. A target 50 away on
            // another layer gives a 3 percent chance per tick of changing layer, and the boss
            // stands still until then. A target 50 away on the same layer starts an attack.
            if (State.Equals("walk") && mOnFloor)
            {
                mStaticFriction = 0;
                mKeneticFriction = 0;
                SetAnimation(0);
               if (targetDiff.X > mAttackDistance)
                {
                    MoveRight(5.5f,  mGameTime);
                    FaceRight = false;
                } else if (targetDiff.X < -mAttackDistance)
                {
                    MoveLeft(5.5f,  mGameTime);
                    FaceRight = true;
                }
                else if (TargetPawn.LevelLayer == 1 && mLevelLayer == 0)
                {
                    if (mRandom.Next(0, 100) < 3)
                    {
                        mBodyGeometry.KillVelocityX();
                        ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
                        AudioManager.PlaySound("fart", 1f, 0f);
                    }
                }
                else if (TargetPawn.LevelLayer == 0 && mLevelLayer == 1)
                {
                    if (mRandom.Next(0, 100) < 3)
                    {
                        mBodyGeometry.KillVelocityX();
                        ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
                        AudioManager.PlaySound("fart", 1f, 0f);
                    }
                }
                else
                {
                    mMainAnimationCounter = 0f;
                    State = "attack";
                    SetAnimation(1, 0, 0.99f, "walk");
                    AudioManager.PlaySound("splatter2", 1f, 0f);
                }
            }
            // Idle ends on a 1 percent roll per tick or once the counter passes 60. The counter
            // was reset on entry, so idle lasts at most about 61 ticks.
            if (State.Equals("idle"))
            {
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
                SetAnimation(2);
                if (mRandom.Next(0, 100) < 1 || mMainAnimationCounter > 60)
                {
                    State = "walk";
                   
                }
            }
            // While struck, the boss turns toward the target and flags any held fireball for
            // deletion.
            if (State.Equals("struck"))
            {
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
                SetAnimation(6);
                if (targetDiff.X < 0)
                {
                    mFaceRight = true;
                } else
                {
                    mFaceRight = false;
                }

                if (mFireBall!=null)
                {
                    mFireBall.DeleteMe = true;
                }
            }
            // The hitbox is re-centred on the body every attack tick but only enabled from
            // animation frame 5 onward, so the wind-up frames do no damage.
            if (State.Equals("attack"))
            {
                mTriggers[0].Position = mBodyGeometry.Position;
                if (CurrentFrame > 4)
                {
                    mTriggers[0].Enabled = true;
                }
                mStaticFriction = 1f;
                mKeneticFriction = 1f;
                if (targetDiff.X < 0)
                {
                    FaceRight= true;
                } else
                {
                    FaceRight=false;
                }
            }
            // Escape moves away from the target, the reverse of walk. Once the counter passes 65,
            // it restores friction and returns to walk early, skipping the death check and counter
            // increment for that tick.
            if (State.Equals("escape"))
            {
                mStaticFriction = 0;
                mKeneticFriction = 0;
                SetAnimation(0);
                if (targetDiff.X < 0)
                {
                    MoveRight(5.5f, mGameTime);
                    FaceRight = false;
                } else if (targetDiff.X > 0)
                {
                    MoveLeft(5.5f, mGameTime);
                    FaceRight = true;
                }
                if (mMainAnimationCounter > 65)
                {
                    mStaticFriction = 1f;
                    mKeneticFriction = 1f;
                    State = "walk";
                    return;
                }
            }

            // The boss dies only when health is below zero, so exactly 0 keeps it alive. Setting
            // State to "dead" makes this block run once, so "boss_dead" fires a single time, while
            // the 1000-tick timer blocks further hits during the fade.
            if (Health < 0 && !State.Equals("struck") && !State.Equals("dead"))
            {
                mNoHitTimer = 1000;
                ((AngryBarryLevel)mLevel).Trigger("boss_dead", mSettings, mCamera, mResources);
                mStrikeable = false;
                if (!State.Equals("dead"))
                {
                    SetFade(1f, 0.0f, 0.008333334f);
                }
                State = "dead";
            }

            // Removal needs both a near-zero alpha and more than 400 dead ticks. mDeathTimer only
            // advances on floor ticks, because the airborne return comes first.
            if (State.Equals("dead"))

            {
                SetAnimation(6);
                if (mAlpha < 0.001f && mDeathTimer > 400)
                {
                    ((AngryBarryLevel)mLevel).Trigger("mccain_dead", mSettings, mCamera, mResources);
                    DeleteMe = true;
                }
                mDeathTimer += 1;
            }

            // Inside this block health is below zero, so jm is 3 and particles spawn on every
            // third counter value. Each offset takes a random direction, scales it to 0 to 139
            // units and lifts it by 40. For example, jx = -100 and jy = 0 normalise to (-1, 0),
            // and a length of 70 gives (-70, -40).
            if (Health < 0 && mAlpha > 0.01f && mOnFloor)
            {
                int jm = 8;
                if (Health < 0)
                {
                    jm = 3;
                }
                ExplosionSounds(mMainAnimationCounter);
                if (mMainAnimationCounter % jm == 0)
                {
                    int mExpPar = mExplosionBlueAnim;
                    if (Health < 0)
                    {
                        mExpPar = mExplosionAnim;
                    }
                    float jx = mRandom.Next(0, 200) - 100;
                    float jy = mRandom.Next(0, 200) - 100;
                    Vector2 mOFE = new Vector2(jx, jy);
                    mOFE.Normalize();
                    mOFE *= mRandom.Next(0, 140);
                    mOFE -= new Vector2(0, 40);
                    float size = 1;
                    if (Health<0)
                    {
                        size = 1.4f;
                    }
                    mParticleManager.AddParticle(mBodyGeometry.Position + mOFE, size, 1000, Vector2.Zero,
                        Vector2.Zero, true, mExpPar, true, SpriteEffects.None, 0,
                        mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                }
            }

            // The counter advances only on ticks that reach the end. Airborne ticks and the tick
            // escape ends do not count toward the idle, escape or explosion timing.
            mMainAnimationCounter += 1f;

        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal,
            float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {

            // Hits tagged "fireball" are ignored before any other check.
            if (mColliderType.Equals("fireball"))
            {
                return false;
            }
            // A sweep is downgraded to a punch. It also arms the shield, so that once the hit is
            // accepted it grants 130 ticks of immunity.
            if (mColliderType.Equals("sweep"))
            {
                mSheildEnabled = true;
                mColliderType = "punch";
            }

            if (mNoHitTimer>0)
            {
                return false;
            }


            bool res = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth,
                mResources, mParticleManager);
            // Here a base rejection returns true rather than false, and no damage is applied.
            if (!res)
            {
                return true;
            }

            if (mSheildEnabled)
            {
                mSheildEnabled = false;
                mNoHitTimer = 130;
            }

            // Combo and power-punch hits cost 3 health and give 130 ticks of immunity, while a
            // plain punch costs 1. From 50 health, a boss at 2 that takes a combo drops to -1 and
            // dies on its next floor tick.
            if (mColliderType.Equals("combo1") || mColliderType.Equals("combo2") || mColliderType.Equals("powerpunch"))
            {
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
                AudioManager.PlaySound("doing",1f,0f);
                Health -= 3 ;
                mNoHitTimer = 130;
            }
            else if (mColliderType.Equals("punch"))
            {
                mShakeTime = -1;
                Health -= 1;
            }
            return true;

        }
        /// <summary>
        /// Death is never reported here. Removal happens through DeleteMe in the dead state
        /// instead.
        /// </summary>
        public override bool GetDeadTest()
        {
            return false;
        }
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify,
           Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }
        /// <summary>
        /// The only UI element drawn for this boss is its health bar.
        /// </summary>
        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify,
            Camera mCamera, ResourceLibrary mResources)
        {
                DrawHealth(mSpriteBatch, mCamera, mResources);
        }
    }
}
