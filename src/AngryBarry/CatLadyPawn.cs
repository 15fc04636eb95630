/*
 * A foot enemy that walks toward TargetPawn, changes level layer to reach it, and attacks when in
 * range, either with a spray that enables her first trigger or by throwing a CatPawn. UpdateLogic
 * runs a string state machine. "walk" leads to "attack", and the attack animations are started
 * with "escape" as their follow-up state. Escape walks her away from the target, and she returns
 * to "walk" when IsTimeToAttackAgain reports true. GetHit applies damage and moves her to
 * "struck", or to "dead" once Health drops below zero. While dead she fades out, and GetDeadTest
 * reports her removable when alpha reaches zero. The fields tx and death_tx carry the last
 * hitter's and target's horizontal offsets into the facing and drawing decisions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using TelneRia;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class CatLadyPawn : FighterPawn
    {
        bool mDirection = true;
        public float mSpeed = 160;
        int[] mSparkleAnimation;
        /// <summary>
        /// Counts updates while she is not held and has not returned early because she is airborne;
        /// the death particles are spawned whenever it is a multiple of 8.
        /// </summary>
        float mMainAnimationCounter = 0f;

        /// <summary>
        /// Passed to MoveLeft and MoveRight as the walking speed; it is halved when she decides to
        /// leave, so 5 becomes 2.5.
        /// </summary>
        float mWalkSpeed = 5f;


        Vector2 mAddForce;


        private Random mRnd;
        /// <summary>
        /// X offset from the pawn that last hit her to her own body, set in GetHit; a positive
        /// value (hitter to her right) makes the struck and dead states face her left.
        /// </summary>
        private float tx;

        /// <summary>
        /// While true, DrawUI draws no health bar; it is private and no code in this class ever
        /// sets it to false.
        /// </summary>
        bool mHideEnergy = true;
        /// <summary>
        /// Set when she gives up and walks off; it stops escape from turning back into walk, hides
        /// the health bar and enables the speech bubble in DrawUIFront.
        /// </summary>
        bool mLeaving = false;

        int mSoundIDSpray;
        int mSoundIDCat;


        

        public CatLadyPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mSoundIDSpray = mResources.GetSoundEffectID("spray");
            mSoundIDCat = mResources.GetSoundEffectID("cat_sound");

            mHealthBar = true;
            mMaxBashes = 2;
            // With one health point a punch (-1) leaves her at 0, which still counts as alive
            // because every check uses Health >= 0; a second punch reaches -1 and kills her, while
            // being below MaxHealth after the first hit makes her eligible to leave.
            Health = 1;
            MaxHealth = 1;

            AsWeaponSize = 50 * 3.7f;

            mFighterLayer = 30;

            HoldOffset = new Vector2(0, -103);

            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("catlady_walk", mResources);
            AddAnimation("catlady_attack", mResources);
            AddAnimation("catlady_idle", mResources);
            AddAnimation("catlady_throw", mResources);
            AddAnimation("catlady_hit", mResources);

            AddAnimation("catlady_dead", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(48.0f, 128), 1.5f);

            mRnd = new Random(574684);


            // Random sideways offset of 200 to 499 in either direction, used to aim at a spot
            // beside the target while it stands on another layer.
            mTargetDistanceAdjustment = NewTDA();


            // Writes the field directly rather than through AttackDistance, so only one random 0
            // to 9 is added, giving a range of 110 to 119.
            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "walk";

            mHealthBarAdjust = new Vector2(0, -20);
            mGrabable = true;

            mRemoveOffScreen = true;


            // Her only trigger, reached later as mTriggers[0]; the spray attack moves it to 38
            // units ahead of her before enabling it.
            BoxTrigger mTrigger = new BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(20), "mace");
            mTrigger.SubPosition = new Vector2(100, 0);
            mTriggers.Add(mTrigger);
            mTrigger.Power = 2f;

        }

        public override void SetHeld(FighterPawn mHolder)
        {
            // Clearing the speech flag hides her bubble while she is carried, and it also means
            // Grabable then depends only on her being in escape.
            mSpeech = false;
            base.SetHeld(mHolder);
        }

        /// <summary>
        /// When true, the in-range attack is the cat throw (animation 3) instead of the spray
        /// (animation 1); it starts false, so she only throws if HasCat is set, and spawning the
        /// cat clears it again.
        /// </summary>
        bool mHasCat = false;


        public bool HasCat
        {
            get
            {
                return mHasCat;
            }
            set
            {
                mHasCat = value;
            }
        }

        /// <summary>
        /// She can be picked up only while alive (Health 0 counts) and only while escaping or
        /// showing her speech bubble.
        /// </summary>
        public override bool Grabable
        {
            get
            {
                if (Health >= 0)
                {
                    if (State == "escape")
                    {
                        return true;
                    }
                    if (mSpeech)
                    {
                        return true;
                    }
                }

                return false;
            }
        }


        float mAttackDistance;
        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            // The setter adds a random 0 to 9 to the value given, so reading back after setting
            // 100 yields anything from 100 to 109.
            set
            {
                mAttackDistance = value + mRandom.Next(0, 10);
            }
        }
        

        /// <summary>
        /// Picks a magnitude with Next(200, 500), so 200 to 499, then negates it when a 0 to 99
        /// roll is below 50; for example, a roll of 320 with a coin of 12 returns -320.
        /// </summary>
        private float NewTDA()
        {
            
            float mPointChosen = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                mPointChosen = -mPointChosen;
            }
            return mPointChosen;
        }

        /// <summary>
        /// Horizontal offset to the target, refreshed every update while she is alive and frozen at
        /// death; it sets her facing while dead and the direction of her tilt in Draw.
        /// </summary>
        float death_tx;
        /// <summary>
        /// Added to her horizontal distance when the target is on another layer, so she heads for a
        /// point beside the target before switching layers.
        /// </summary>
        float mTargetDistanceAdjustment;


        public override void GetResources(ResourceLibrary mResources)
        {

            

            base.GetResources(mResources);
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<String, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // While carried, all logic is skipped, including the animation update and the counter,
            // and she is held in animation 2.
            if (mHeld)
            {
                mSpeech = false;
                SetAnimation(2);
            }
            else
            {

                UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
                base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

                mDampMultiplier = new Vector2(1f, 1f);

                // TargetPawn is dereferenced on every update while she is not held, so it must be
                // set before the first update.
                Vector2 mToTarget = TargetPawn.Position - mBodyGeometry.Position;


                if (Health >= 0)
                {
                    death_tx = mToTarget.X;
                }
                else
                {
                    // Full friction stops her sliding once dead; this block runs on every update
                    // while Health is below zero.
                    mStaticFriction = 1f;
                    mKeneticFriction = 1f;
                    // The first update after death reaches the else branch, because State becomes
                    // "dead" only at the end of this block; later updates land here once she
                    // touches the floor.
                    if (mOnFloor && State == "dead")
                    {
                        // Fading guards against restarting the fade each update; the step of
                        // 0.008333334 is roughly 1/120 of full alpha.
                        if (!Fading)                        {
                            SetFade(1f, 0f, 0.008333334f);
                        }
                        // Facing here is the reverse of the airborne branch below, which faces
                        // right when death_tx is positive.
                        if (death_tx < 0f)
                        {
                            FaceRight = true;
                        }
                        else
                        {
                            FaceRight = false;
                        }
                        SetAnimation(5);

                        // On every eighth counter value a particle spawns with X from -100 to 99,
                        // pushed by half her scaled width toward her facing, and Y from 27.5 to
                        // 51.5 (Next(0, 25) - 12.5 + 40).
                        if (mMainAnimationCounter % 8 == 0)
                        {
                            float mParticleX = mRandom.Next(0, 200) - 100;
                            float mParticleY = (mRandom.Next(0, 25) - 12.5f) + 40;
                            float mFlip = (mBodyGeometry.Size.X * mBodyGeometry.Scale) / 2;
                            if (FaceRight)
                            {
                                mParticleX += mFlip;
                            }
                            else
                            {
                                mParticleX -= mFlip;
                            }

                            Vector2 mAddPos = new Vector2(mParticleX, mParticleY);

                            mParticleManager.AddParticle(mBodyGeometry.Position + mAddPos, 1, (100),
                                new Vector2(),
                                 new Vector2(),
                                 true, mExplosionHumanAnim, true, SpriteEffects.None,
                                 0, mBodyGeometry.PerspectiveScale,
                                 Color.White, LevelLayer);
                        }
                    }
                    else
                    {
                        mOnFloor = false;
                        if (death_tx > 0f)
                        {
                            FaceRight = true;
                        }
                        else
                        {
                            FaceRight = false;
                        }
                        SetAnimation(4);
                    }
                    State = "dead";
                }

                // While she shares the target's layer and stands on the floor, the offset is
                // re-rolled every update, so it only stays fixed while the target is on another
                // layer.
                if (TargetPawn.LevelLayer == mLevelLayer)
                {
                    if (mOnFloor)
                    {
                        mTargetDistanceAdjustment = NewTDA();
                    }
                }


                // During a fall, a timer below 58 shows animation 4 in the air and 5 on the
                // ground; from 58 on it stays at 4.
                if (State == "fall")
                {
                    if (mFallTimer < 58)
                    {
                        if (!mOnFloor)
                        {
                            SetAnimation(4);
                        }
                        else
                        {
                            SetAnimation(5);
                        }
                    }
                    else
                    {
                        SetAnimation(4);
                    }
                }

                // Any airborne update outside dead and fall shows animation 2 and returns here, so
                // none of the state logic below runs and mMainAnimationCounter is not advanced.
                if ((State != "dead") && (State != "fall") && (!mOnFloor))
                {
                    if (mBodyGeometry.Velocity.Y > 0)
                    {
                        SetAnimation(2);
                    }
                    else
                    {
                        SetAnimation(2);

                    }
                    return;
                }
                else
                {


                    // Struck shows the hit animation and turns her according to tx, the side of
                    // the last hitter.
                    if (State == "struck")
                    {
                        SetAnimation(4);
                        if (tx > 0f)
                        {
                            mFaceRight = false;
                        }
                        else
                        {
                            mFaceRight = true;
                        }
                    }

                    // Escape walks her directly away from the target, turning her to face away
                    // from it first.
                    if (State == "escape")
                    {

                        SetAnimation(0);
                        if (mToTarget.X > 0f)
                        {
                            mFaceRight = false;
                        }
                        else
                        {
                            mFaceRight = true;
                        }

                        // Escape ends only when the attack cooldown allows it and she is not
                        // leaving; the rest of this block still runs on this update, so she takes
                        // one more step away.
                        if (IsTimeToAttackAgain && !mLeaving)
                        {
                            State = "walk";
                            mBodyGeometry.KillVelocityX();

                            if (mRandom.Next(0, 2) == 1)
                            {
                                // State was just set to "walk", so this test holds whenever she is
                                // on the floor.
                                if (((mOnFloor && State == "walk") || State == "escape"))
                                {



                                    // Cleared before the attempt; on a failed change the offset is
                                    // re-rolled, so she picks a new spot rather than retrying in
                                    // place.
                                    mOnFloor = false;
                                    // With an even chance she changes layer, downward from layer 1
                                    // and upward from any other layer.
                                    if (mLevelLayer == 1)
                                    {
                                        if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                        {
                                            mTargetDistanceAdjustment = NewTDA();
                                        }
                                    }
                                    else
                                    {
                                        if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                        {
                                            mTargetDistanceAdjustment = NewTDA();
                                        }
                                    }
                                }
                            }
                        }

                        // Friction is zeroed so that MoveLeft and MoveRight are not resisted while
                        // she walks.
                        mStaticFriction = 0f;
                        mKeneticFriction = 0f;
                        if (mToTarget.X > 0f)
                        {

                            MoveLeft(mWalkSpeed, mGameTime);
                        }
                        else
                        {
                            MoveRight(mWalkSpeed, mGameTime);
                        }
                    }

                    if (State == "walk")
                    {
                        // mLocalDR is her horizontal distance to the point she is aiming at; on
                        // the same layer that point is the target itself.
                        float mLocalDR = mToTarget.X;
                        if (TargetPawn.LevelLayer != mLevelLayer)
                        {
                            mLocalDR += mTargetDistanceAdjustment;
                            // Near the offset point beside a target on another layer she stops and
                            // tries to change layer toward it.
                            if (Math.Abs(mLocalDR) < mAttackDistance)
                            {
                                if (mOnFloor && (State == "walk" || State == "escape"))
                                {
                                    mBodyGeometry.KillVelocityX();



                                    mOnFloor = false;
                                    if (TargetPawn.LevelLayer < mLevelLayer)
                                    {
                                        if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                        {
                                            // A failed change stores a new roll plus the current
                                            // distance, so the aim point moves well away; for
                                            // example, with the target 80 units right and a roll
                                            // of 300 the offset becomes 380, giving a distance
                                            // near 460, beyond attack range, so she walks on
                                            // before trying again.
                                            mTargetDistanceAdjustment = NewTDA() + mToTarget.X;
                                        }
                                    }
                                    else
                                    {
                                        if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                        {
                                            mTargetDistanceAdjustment = NewTDA() + mToTarget.X;
                                        }
                                    }
                                }
                            }
                        }

                        if (mLocalDR < 0f)
                        {
                            mFaceRight = false;
                        }
                        else
                        {
                            mFaceRight = true;
                        }


                        // Beyond attack distance she walks toward the aim point, but only while on
                        // the floor.
                        if (Math.Abs(mLocalDR) > mAttackDistance)
                        {
                            if (mOnFloor)
                            {
                                SetAnimation(0);
                                mStaticFriction = 0f;
                                mKeneticFriction = 0f;
                                if (mLocalDR < 0f)
                                {
                                    MoveLeft(mWalkSpeed, mGameTime);
                                }
                                else
                                {
                                    MoveRight(mWalkSpeed, mGameTime);
                                }
                            }
                        }
                        else
                        {
                            // Within range she attacks only when on the target's layer and on the
                            // floor; full friction brings her to a stop for the animation.
                            if (TargetPawn.LevelLayer == mLevelLayer)
                            {
                                if (mOnFloor)
                                {
                                    if (!mHasCat)
                                    {
                                        State = "attack";
                                        SetAnimation(1, 0, 1f, "escape");
                                        mStaticFriction = 1f;
                                        mKeneticFriction = 1f;
                                    }
                                    else
                                    {
                                        State = "attack";
                                        SetAnimation(3, 0, 1f, "escape");
                                        mStaticFriction = 1f;
                                        mKeneticFriction = 1f;

                                    }
                                }
                            }
                        }
                    }

                    // The cat is released on frame 6 of the throw; clearing mHasCat first makes
                    // sure only one cat spawns even if frame 6 lasts several updates.
                    if (mCurrentAnimationID == 3 && CurrentFrame == 6 && mHasCat)
                    {
                        Vector2 mPos = mBodyGeometry.Position;
                        Vector2 mVel = new Vector2();
                        mHasCat = false;

                        if (mFaceRight)
                        {
                            // The cat appears 55 units ahead of her and 62 up, moving 10 units per
                            // step in the direction she faces.
                            mPos = mPos + new Vector2(55, -62);
                            mVel = new Vector2(10, 0);
                        }
                        else
                        {
                            mPos = mPos + new Vector2(-55, -62);
                            mVel = new Vector2(-10, 0);
                        }

                        CatPawn mNew = new CatPawn(mPos, mVel, mResources);
                        mNew.FaceRight = mFaceRight;

                        // Resets the range to 110 to 119 after a throw, bypassing the setter so
                        // only one random is added.
                        mAttackDistance = 110 + mRandom.Next(0, 10);

                        // Added to mLocalPawns and given her layer so it joins the same layer she
                        // is on.
                        mLocalPawns.Add(mNew);
                        mNew.LevelLayer = mLevelLayer;
                    
                    }


                    // From frame 5 of the spray onward, until a strike connects, the trigger is
                    // placed 38 units ahead and 20 up and is enabled.
                    if ((!mStrikeConnected))
                    {
                        if ((mCurrentAnimationID == 1) && (CurrentFrame >= 5))
                        {
                            if (mFaceRight)
                            {
                                mTriggers[0].SubPosition = new Vector2(38, -20);
                            }
                            else
                            {
                                mTriggers[0].SubPosition = new Vector2(-38, -20);
                            }

                            mTriggers[0].Enabled = true;
                            mTriggers[0].Tag = "mace";
                        }
                    }



                    // State was set to "dead" earlier in this same update, so this block runs on
                    // every dead update after the death handling above; its facing, animation and
                    // particle choices come later than that handling's.
                    if (State == "dead")
                    {
                        mStaticFriction = 1f;
                        mKeneticFriction = 1f;
                        if (tx > 0f)
                        {
                            mFaceRight = false;
                        }
                        else
                        {
                            mFaceRight = true;
                        }
                        if (!mOnFloor)
                        {
                            SetAnimation(4);
                        }
                        else
                        {
                            SetAnimation(5);
                        }


                        // These particles use lifetime 1000 and a Y offset of 37.5 to 61.5
                        // (Next(0, 25) - 12.5 + 50).
                        if (mOnFloor && mMainAnimationCounter % 8 == 0)
                        {
                            float mParticleX = mRandom.Next(0, 200) - 100;
                            float mParticleY = (mRandom.Next(0, 25)-12.5f)+50;
                            float mFlip = (mBodyGeometry.Size.X * mBodyGeometry.Scale) / 2;
                            if (FaceRight)
                            {
                                mParticleX += mFlip;
                            }
                            else
                            {
                                mParticleX -= mFlip;
                            }

                            Vector2 mAddPos = new Vector2(mParticleX, mParticleY);

                            mParticleManager.AddParticle(mBodyGeometry.Position + mAddPos, 1, (1000),
                                new Vector2(),
                                 new Vector2(),
                                 true, mExplosionHumanAnim, true, SpriteEffects.None,
                                 0, mBodyGeometry.PerspectiveScale,
                                 Color.White, LevelLayer);
                        }
                    }







                    // Sound 5 is requested on every attack update; which sound plays follows the
                    // attack animation, spray for 1 and cat for 3.
                    if (State == "attack")
                    {

                        if (mCurrentAnimationID == 1)
                        {
                            PlaySound(5, mSoundIDSpray, mResources);
                        }
                        
                        if (mCurrentAnimationID == 3)
                        {
                            PlaySound(5, mSoundIDCat, mResources);
                        }
                    }

                    
                    // Once hurt, while walking on layer 0 without speaking, she has a 1 in 310
                    // chance per update to give up and leave.
                    if (Health < mMaxHealth)
                    {
                        if (State == "walk")
                        {
                            if (!mSpeech && mLevelLayer == 0)
                            {
                                if (mRandom.Next(0, 310)== 0)
                                {
                                    State = "escape";
                                    mWalkSpeed = mWalkSpeed/ 2;
                                    // Health 0 keeps her alive, and together with the speech flag
                                    // it makes her grabable; because mLeaving is set, escape never
                                    // returns to walk.
                                    Health = 0;
                                    mLeaving = true;
                                    mSpeech = true;
                                }
                            }
                        }
                    }
                }


                mMainAnimationCounter++;
            }
        
        }

        float dx;

        public override bool GetHit(Pawn mColliderPawn, String mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {

            // A bash while she is carried deals 100 damage before the base class decides whether
            // the hit counts.
            if ( mHeld)
            {
                if (mColliderType == "bash")
                {
                    PlaySound(mSoundIDEnemyHitHard, mResources);
                    Health -= 100;
                }
            }

            bool mIsHit = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            // Every path returns true, including hits the base class rejects.
            if (!mIsHit)
            {
                return true;
            }

            mStaticFriction = 1f;
            mKeneticFriction = 1f;
            Vector2 mToTarget = mColliderPawn.Position - mBodyGeometry.Position;
            // Kept for facing in the struck and dead states.
            tx = mToTarget.X;
            // Typed damage applies only while she is strikeable and standing on the floor; each
            // type plays animation 4.
            if (mStrikeable)
            {
                
                if (mOnFloor)
                {
                    int mAnimationID = 4;


                    if (mColliderType == "punch")
                    {
                        Health -= 1;
                        SetAnimation(mAnimationID);
                    }
                    else if (mColliderType == "sweep")
                    {

                        // Sets a fall push away from the hitter with a random 0 to 999 added to
                        // both components; for a hitter on her left (dx < 0) and a roll of 500 the
                        // push is (40500, -19500).
                        float dx = (mColliderPawn.Position - mBodyGeometry.Position).X;
                        float mRandom2 = mRandom.Next(0, 1000);
                        if (dx < 0f)
                        {
                            mFallDirection = new Vector2((40000f + mRandom2), (-20000f + mRandom2));
                            FaceRight = false;
                        }
                        else
                        {
                            FaceRight = true;
                            mFallDirection = new Vector2((-40000f + mRandom2), (-20000f + mRandom2));
                        }
                        PlayHitSound(mResources);


                        // She goes to struck now and to fall afterward; the hitter is told that
                        // its hit "connected", and the hitch timer is started.
                        mStateAfterStruck = "fall";
                        State = "struck";
                        mColliderPawn.GetHit(this, "connected", 0f, new Vector2(), 1f, mResources, mParticleManager);
                        mHitchTimer = mHitchLength;
                        

                        Health -= 1;
                        SetAnimation(mAnimationID);
                    }
                    else if (mColliderType == "item")
                    {
                        // Any item hit kills her outright, whatever her health.
                        Health = -1;
                        SetAnimation(mAnimationID);
                    }


                    else if (mColliderType == "combo1")
                    {
                        mOnFloor = false;
                        Health -= 100;
                        SetAnimation(mAnimationID);
                    }
                    else if (mColliderType == "combo2")
                    {
                        Health -= 100;
                        SetAnimation(mAnimationID);
                    }
                    else if (mColliderType == "powerpunch")
                    {
                        Health -= 100;
                        SetAnimation(mAnimationID);
                    }
                    else if (mColliderType == "nuke")
                    {
                        Health -= 100;
                        SetAnimation(mAnimationID);
                    }
                }
            }
            // On death she is made unstrikeable, so later hits skip the damage block; the hitter
            // gets "death_count", and she is launched away from it with the same push values as a
            // sweep.
            if (Health < 0 )
            {
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);

                mStrikeable = false;

                mColliderPawn.GetHit(this, "death_count", 0, new Vector2(), 0, mResources, mParticleManager);

                mOnFloor = false;
                float dx = (mColliderPawn.Position - mBodyGeometry.Position).X;
                float mRandom2 = mRandom.Next(0, 1000);
                if (dx < 0f)
                {
                    Force = new Vector2((40000f + mRandom2), (-20000f + mRandom2));
                }
                else
                {
                    Force = new Vector2((-40000f + mRandom2), (-20000f + mRandom2));
                }
            }

            // After being thrown or dropped she is put into escape; a drop also stops all her
            // motion first.
            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                if (mColliderType == "dropped")
                {
                    mBodyGeometry.KillVelocityX();
                    mBodyGeometry.KillVelocityY();
                }
                State = "escape";
            }


            return true;
        }



        public override bool GetDeadTest()
        {
            // Removable only once fully faded while dead; other fades do not remove her.
            if (mAlpha <= 0f && State == "dead")
            {
                return true;
            }
            return false;
        }
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            
            // The incoming mAngleModify is not forwarded; this rotation replaces it.
            float mDeadRotation = 0;
            // Dead and airborne, she is tilted 45 degrees in a direction chosen from death_tx;
            // while held she is drawn upside down instead.
            if (Health < 0 && !mOnFloor && !mHeld)
            {
                if (death_tx < 0f)
                {
                    mDeadRotation += MathHelper.ToRadians(45);
                }
                else
                {
                    mDeadRotation -= MathHelper.ToRadians(45);
                }
            }
            else if (mHeld)
            {
                mDeadRotation += MathHelper.ToRadians(180);
            }
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mDeadRotation, mCamera, mResources);


        }


        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The health bar is drawn only while she is not leaving and mHideEnergy is false.
            if (!mLeaving)
            {
                if (!mHideEnergy)
                {
                    DrawHealth(mSpriteBatch, mCamera, mResources);
                }
            }
        }

        public override void DrawUIFront(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The speech bubble shows only while she is leaving, speaking, alive and not struck,
            // 150 left of and 260 above her centre at half scale.
            if (mLeaving)
            {
                if (mSpeech)
                {
                    if (Health >= 0)
                    {
                        if (State != "struck")
                        {
                            mCamera.DrawSprite(mSpriteBatch, mResources.GetTexture(mSpeechBubblesStartID), mBodyGeometry.Position + new Vector2(-150 * 1, -260), mSpeechColor, 0, new Vector2(),
                            new Vector2(0.5f, 0.5f), SpriteEffects.None, 1f);

                        }
                    }
                }
            }
        }
    }
}
