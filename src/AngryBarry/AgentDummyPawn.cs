/*
 * An agent enemy with little health that ignores hits until mCameraReady is set and accepts combo
 * hits only straight after a punch. On death it is knocked back, tumbles and lands, then fades out
 * with explosion particles, fires the level's "dummy_dead" trigger and deletes itself. UpdateLogic
 * runs every frame and drives the death sequence from Health and State. GetHit filters and applies
 * incoming hits and sets the "escape" State, which UpdateLogic consumes on the next update.
 * death_tx and mMainAnimationCounter are shared by the update, draw and UI code for facing, tilt,
 * particle timing and icon blinking. RobotWalkSoundLogic keeps a looping walk sound paused unless
 * its pawn walks or escapes on the floor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class AgentDummyPawn : FighterPawn
    {
        int[] mSparkleAnimation;
        /// <summary>
        /// Frame counter, advanced once per UpdateLogic call; death particles fire on every 8th
        /// value and DrawUI shows the icon for 5 of every 10.
        /// </summary>
        float mMainAnimationCounter = 0;
        Vector2 mAddForce;
        bool mLeaving;
        /// <summary>
        /// Set once in the constructor from NewTDA, so it holds a magnitude from 200 to 499 with a
        /// random sign.
        /// </summary>
        float mTargetDistanceAdjustment;
        float mAttackDistance;
        Random mRnd;
        /// <summary>
        /// Horizontal offset to the target pawn, or to the last attacker after GetHit; negative
        /// means that pawn is to the left.
        /// </summary>
        float tx;
        
        bool mDirection = true;
        public float mSpeed = 160;
        float mWalkSpeed = 7.5f;
        /// <summary>
        /// Texture ID of the "kick_icon" that DrawUI blinks over the agent.
        /// </summary>
        int mTag;
        /// <summary>
        /// Type of the last accepted hit, which GetHit uses to let combo hits through only after a
        /// punch; it is cleared once mLastHitTimer passes 60.
        /// </summary>
        string mLastHitType = "";
        int mSoundIDShot;

        bool mBullet;

        /// <summary>
        /// Holds the target's horizontal offset while Health is 0 or more and stops updating once
        /// Health drops below 0, so the death facing and the falling tilt keep the direction from
        /// the moment of death.
        /// </summary>
        float death_tx;
        float dx;
        /// <summary>
        /// While false, GetHit ignores every hit and DrawUI draws nothing.
        /// </summary>
        public bool mCameraReady;//set by an outside function


        public AgentDummyPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mSoundIDShot = mResources.GetSoundEffectID("shoot1");


            
            // Every death check in this class tests Health < 0, so a Health of exactly 0 is not
            // treated as dead; the 100-point hits below kill in one blow.
            Health = 2;
            MaxHealth = 2;
            AsWeaponSize = 140;

            mFighterLayer = -103;
            mMaxBashes = 2;
            HoldOffset = new Vector2(0, -123);

            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            // The numeric SetAnimation calls in this class line up with this list: 2 is idle, 4 is
            // hit and 5 is dead, so reordering these lines changes which clip plays.
            AddAnimation("agent_walk", mResources);
            AddAnimation("agent_attack", mResources);
            AddAnimation("agent_idle", mResources);
            AddAnimation("agent_shoot", mResources);
            AddAnimation("agent_hit", mResources);
            AddAnimation("agent_dead", mResources);
            AddAnimation("agent_jumpup", mResources);
            AddAnimation("agent_jumpdown", mResources);

            
            mBodyGeometry = new Box(mPosition, new Vector2(48, 110), 1.5f);
            
            mRnd = new Random(574684);
            mTargetDistanceAdjustment = NewTDA();
            // mRandom.Next(0, 10) yields 0 to 9, so the distance lands between 110 and 119.
            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "walk";

            // The agent is not dropped for leaving the screen; it is removed when UpdateLogic sets
            // DeleteMe after the death fade.
            mRemoveOffScreen = false;
            
            mHealthBarAdjust = new Vector2(0, -50);
            mHealthBar = true;

            SetAnimation(2);

            // Grabable returns either this flag or false, so the agent stays ungrabbable until
            // something sets mGrabable to true.
            mGrabable = false;
            mPlatformCollision = false;
            
            mTag = mResources.GetTextureID("kick_icon");
        }

        /// <summary>
        /// Whether or not this agent has a bullet;
        /// </summary>
        public bool HasBullet
        {
            get
            {
                return mBullet;
            }
            set
            {
                mBullet = value;
            }
        }

        /// <summary>
        /// What distance the agent is supposed to maintain
        /// </summary>
        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            set
            {
                // Each write adds a fresh 0 to 9 of jitter, so writing 100 reads back as anything
                // from 100 to 109.
                mAttackDistance = value + mRandom.Next(0,10);
            }
        }


        public override bool Grabable
        {
            get
            {
                // Grabbing requires a living agent (Health above 0) that is in the walk, escape or
                // attack State and is not speaking.
                if (Health > 0 && (State == "walk" || State == "escape" || State == "attack") && !mSpeech)
                {
                    return mGrabable;
                }
                return false;
            }
        }
        /// <summary>
        /// Picks a magnitude from 200 to 499 and negates it on a roughly even draw, so 350 comes
        /// back as either 350 or -350.
        /// </summary>
        float NewTDA()
        {
            float mCurrentTDA = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                mCurrentTDA = -mCurrentTDA;
            }
            return mCurrentTDA;
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        /// <summary>
        /// Animation is advanced before the base update; the rest of the method reads TargetPawn,
        /// so a target must be set before the first call.
        /// </summary>
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);
            // Assigned after the base call, so this value stands for the rest of the frame
            // whatever the base set.
            mDampMultiplier = new Vector2(1, 1);


            Vector2 dir = TargetPawn.Position - mBodyGeometry.Position;
            tx = dir.X;

            // While Health is 0 or more, death_tx follows the target; below 0 it freezes and both
            // frictions are set to 1.
            if (Health >= 0)
            {
                death_tx = dir.X;
            }
            else
            {
                mStaticFriction = 1;
                mKeneticFriction = 1;
            }

            if (Health < 0)
            {
                // The first frame with Health below 0 always takes this branch, because State only
                // becomes "dead" further down. Clearing mOnFloor here makes the landing branch
                // wait until the physics reports floor contact again.
                if (mOnFloor == false || State != "dead")
                {
                    mOnFloor = false;
                    // Faces away from where the target stood at death: a target to the left
                    // (negative offset) turns the agent to the right.
                    if (death_tx < 0)
                    {
                        FaceRight = true;
                    }
                    else
                    {
                        FaceRight = false;
                    }
                    SetAnimation(4);
                }
                else
                {
                    if (Fading == false)
                    {
                        // Fades alpha from 1 to 0 in steps of 1/120, roughly 120 updates; the
                        // Fading check keeps the fade from restarting every frame.
                        SetFade(1, 0, 1 / 120.0f);
                    }
                    if (death_tx < 0)
                    {
                        FaceRight = true;
                    }
                    else
                    {
                        FaceRight = false;
                    }
                    SetAnimation(5);

                    
                    if (mMainAnimationCounter % 8 == 0)
                    {
                        // rx spans -100 to 99 and ry 37.5 to 61.5, then half the scaled body width
                        // shifts the spread toward the side the agent faces.
                        float rx = mRandom.Next(0, 200) - 100;
                        float ry = mRandom.Next(0, 25) - 12.5f + 50;
                        float dif = mBodyGeometry.Size.X * mBodyGeometry.Scale/2;
                        if (FaceRight)
                        {
                            rx += dif;
                        }
                        else
                        {
                            rx -= dif;
                        }
                        Vector2 r = new Vector2(rx, ry);
                        mParticleManager.AddParticle(mBodyGeometry.Position + r, 1, 1000, new Vector2(), new Vector2(), true, mExplosionHumanAnim, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                    }
                }
                State = "dead";
            }

            // With a 1/120 fade, alpha falls below 0.7 after about 36 updates, so the trigger
            // fires and the agent is deleted well before the fade completes.
            if (State == "dead" && mAlpha < 0.7f)
            {
                ((AngryBarryLevel)mLevel).Trigger("dummy_dead", mSettings, mCamera, mResources);
                DeleteMe = true;
            }

            // GetHit sets "escape" for thrown or dropped hits. It lasts one update, after which
            // the idle clip shows and State becomes "null", which also makes Grabable false and
            // pauses RobotWalkSoundLogic.
            if (State == "escape")
            {
                SetAnimation(2);
                State = "null";
            }

            mMainAnimationCounter++;
        }

        /// <summary>
        /// Hits pass a filter chain first: nothing counts before mCameraReady, some types are
        /// ignored, item and sweep count as punches, and combo hits need a punch before them.
        /// Accepted hits go to the base, followed by type-specific damage, death handling and the
        /// escape State.
        /// </summary>
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            if (mCameraReady == false)
            {
                return false;
            }

            if (mColliderType == "blood" || mColliderType == "deflected")
            {
                return false;
            }
            if (mColliderType == "powerpunch")
            {
                return false;
            }

            // From here on, item and sweep hits are recorded as "punch", so they can open a combo.
            if (mColliderType == "item" || mColliderType == "powerpunch" || mColliderType == "sweep")
            {
                mColliderType = "punch";
            }

            // After 60 ticks of mLastHitTimer the chain is forgotten: a punch followed by combo1
            // at timer 40 is accepted, but at timer 70 it is rejected.
            if (mLastHitTimer > 60)
            {
                mLastHitType = "";
            }

            if (mLastHitType != "punch") //you must punch first
            {
                // A rejected combo also clears the record, so two combos in a row both fail.
                if (mColliderType == "combo1" || mColliderType == "combo2")//wont it't combo
                {
                    mLastHitType = "";
                    return false;
                }
            }
            
            // Recorded before the base call, so a hit the base rejects still counts as the opener
            // for a combo.
            mLastHitType = mColliderType;

            // A bash while held takes 100 Health, which kills in one hit.
            if (mHeld && mColliderType == "bash")
            {
                PlaySound(mSoundIDEnemyHitHard, mResources);
                Health -= 100;
            }

            bool mReturn = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            // A hit the base rejects is still reported as taken, but friction, type damage, death
            // handling and escape are all skipped.
            if (mReturn == false)
            {
                
                return true;
            }
            mStaticFriction = 1;
            mKeneticFriction = 1;
            Vector2 dir = mColliderPawn.Position - mBodyGeometry.Position;
            tx = dir.X;
            
            // Extra damage applies only while strikeable and on the floor, and mHit is the index
            // of the hit clip; combo1 also lifts the agent off the floor.
            if (mStrikeable == true && mOnFloor)
            {
                int mHit = 4;
                if (mColliderType == "punch")
                {
                }
                else if (mColliderType == "sweep")
                {

                    mHitchTimer = mHitchLength;
                }
                else if (mColliderType == "item")
                {
                    //nothing
                }
                else if (mColliderType == "combo1")
                {
                    mOnFloor = false;
                    Health -= 100;
                    SetAnimation(mHit);
                }
                else if (mColliderType == "combo2")
                {
                    Health -= 100;
                    SetAnimation(mHit);
                }
                else if (mColliderType == "powerpunch")
                {
                    Health -= 100;
                }
                else if (mColliderType == "nuke")
                {
                    Health -= 100;
                }
                else if (mColliderType == "sign")
                {
                    Health -= 100;
                }
                
            }


            // Calls Acorns, clears mStrikeable so the type damage above stops applying, and,
            // unless held, sends the attacker a zero-power "death_count" hit.
            if (Health < 0)
            {
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
                mStrikeable = false;
                if (mHeld == false)
                {
                    mColliderPawn.GetHit(this, "death_count", 0, new Vector2(), 0, mResources, mParticleManager);
                }
                mOnFloor = false;
                // Knock-back pushes away from the attacker: an attacker on the left (negative
                // dif.X) gives a force of (40000 + n, -20000 + n), with n from 0 to 999.
                float n = mRandom.Next(0, 1000);
                Vector2 dif = mColliderPawn.Position - mBodyGeometry.Position;
                if (dif.X < 0)
                {
                    Force = new Vector2(40000 + n, -20000 + n);
                }
                else
                {
                    Force = new Vector2(-40000 + n, -20000 + n);
                }
            }

            // UpdateLogic turns this State into the idle clip on the next update.
            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                State = "escape";
            }

            return true;
        }

        /// <summary>
        /// Only a dead agent whose alpha has reached 0 reports as dead here.
        /// </summary>
        public override bool GetDeadTest()
        {
            if (mAlpha <= 0 && State == "dead")
            {
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            float angle = 0;
            // A dying agent that is airborne and not held is drawn tilted 45 degrees, with the
            // sign taken from death_tx; the computed angle replaces mAngleModify in the base call.
            if (mHeld == false && Health < 0 && !mOnFloor)
            {
                if (death_tx < 0)
                {
                    angle += MathHelper.ToRadians(45);
                }
                else
                {
                    angle -= MathHelper.ToRadians(45);
                }
            }
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, angle, mCamera, mResources);
        }

        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The icon appears only for a living agent once mCameraReady is set, blinking 5 frames
            // on and 5 off. It is drawn at (-70, -120) from the body and turned -45 degrees.
            if (Health > 0 && mCameraReady)
            {
                if (mMainAnimationCounter % 10 < 5)
                {
                    Vector2 r = new Vector2(-70, -120);
                    Texture2D t = mResources.GetTexture(mTag);
                    
                    mCamera.DrawSpriteCenter(mSpriteBatch, t, mBodyGeometry.Position + r, Color.White, -MathHelper.ToRadians(45), new Vector2(1, 1), SpriteEffects.None, 1);
                }
            }
        }
    }

    /// <summary>
    /// Exposes the playback state of a walk sound for the pawn given to the constructor; Update
    /// refreshes Paused and DeleteMe, while Play and Stop are only stored and Volume stays 1.
    /// </summary>
    class RobotWalkSoundLogic : SoundLogicUnit
    {
        private FighterPawn mPawn;
        private bool mDelete = false;
        private float mVolume = 1;
        private bool mPaused;
        private bool mPlay;
        private bool mStop;
        private float mPitch;

        public RobotWalkSoundLogic(FighterPawn mRobot)
        {
            mPawn = mRobot;
        }



        public bool Play
        {
            get
            {
                return mPlay;
            }
            set
            {
                mPlay = value;
            }
        }

        public bool Stop
        {
            get
            {
                return mStop;
            }
            set
            {
                mStop = value;
            }
        }

        public bool DeleteMe
        {
            get
            {
                return mDelete;
            }
        }

        public bool Paused
        {
            get
            {
                return mPaused;
            }
        }

        public float Volume
        {
            get { return mVolume; }
        }

        public float Pitch
        {
            get { return mPitch; }
        }

        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            // Starts the sound looping at full volume with centre pitch and pan, then pauses it at
            // once so it is ready but silent.
            SoundEffectInstance mISE = mSound.Play(1.0f, 0.0f, 0.0f, true);
            mISE.Pause();
            return mISE;
        }

        public void Update()
        {
            // A deleted pawn flags this unit for deletion; otherwise the sound runs only while the
            // pawn is in "walk" or "escape" and on the floor, and is paused in the air or in any
            // other State.
            if (mPawn.Deleted)
            {
                mDelete = true;
            }
            else if (mPawn.State == "walk" || mPawn.State == "escape")
            {
                if (mPawn.OnFloor)
                {
                    mPaused = false;
                }
                else
                {
                    mPaused = true;
                }
            }
            else
            {
                mPaused = true;
            }
        }
    }
}
