/*
 * An enemy fighter that walks toward a target pawn and jumps between level layers when the target
 * is on another one. It attacks either with a close bite or, in cat mode, with a long leaping
 * jump. UpdateLogic runs a string-keyed state machine (null, walk, escape, attack, jump_start,
 * jump, jump_attack, struck, fall, dead) around the base update. GetHit applies damage by collider
 * type, can turn on cat mode or a knock-down fall, and launches the body on death. The two share
 * tx, death_tx, mCat and mAttackDistance. GetDeadTest ends the wolf once it is dead and fully
 * faded.
 */
#region usings
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework.Content;
#endregion

namespace AngryBarry
{
    class WolfPawn : FighterPawn
    {
        private int[] mSparkleAnimation;

        private float mMainAnimationCounter;

        // ANIMATION
        private Vector2 mAddForce;
        private bool mDirection = true;

        public float mSpeed = 160;
        private float mWalkSpeed = 7.5f;
        bool mHideEnergy = true;

        /// <summary>
        /// Horizontal offset of 200 to 499 to either side. It is added to the target distance only
        /// while the target is on another layer, so the wolf aims beside the target and jumps
        /// layers there.
        /// </summary>
        private float mTargetDistanceAdjustment;
        private float mAttackDistance;
        bool mLeaving;
        /// <summary>
        /// Cat mode: when set, reaching attack distance on the target's layer starts a long jump
        /// attack instead of a bite, and the attack distance is widened to 400 or 600 while it
        /// lasts.
        /// </summary>
        bool mCat;

        /// <summary>
        /// The attacker's x offset from the last hit, used to face the attacker while in the struck
        /// state.
        /// </summary>
        float tx;
        /// <summary>
        /// The target's x offset, saved only while alive; after death it fixes which way the body
        /// faces.
        /// </summary>
        float death_tx;
        private System.Random mRnd;
        private bool mSweep;

        public WolfPawn(Vector2 mPosition, ResourceLibrary mResources) :
            base(mPosition, mResources)
        {
            mCat = false;
            mHealthBar = true;

            // The death check is Health < 0, so with 2 health it takes at least 3 damage: a punch
            // of 2 then one of 1 kills, but two punches of 1 leave the wolf alive at 0.
            Health = 2;
            MaxHealth = 2;
            
            AsWeaponSize = 140;
            mFighterLayer = -5;

            HoldOffset = new Vector2(0, -123);

            // disable collision detection against own type
            mPawnCollisionDetection = false;
            mCollisionResponse = false;


            // ------- ANIMATIONS ------------
            base.AddAnimation("wolf_walk", mResources);
            base.AddAnimation("wolf_attack", mResources);
            base.AddAnimation("wolf_stand", mResources);
            base.AddAnimation("catlady_throw", mResources);
            base.AddAnimation("wolf_hit", mResources);
            base.AddAnimation("wolf_dead", mResources);
            base.AddAnimation("wolf_jump", mResources);
            base.AddAnimation("wolf_jump", mResources);

            mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(108, 48), 2.1f);
            // -------------------------------

            this.mRnd = new System.Random(574684);
            this.mTargetDistanceAdjustment = NewTDA();
            this.mAttackDistance = 122f;
            if(mCat)
                this.mAttackDistance = 600f;

            // Starting state: UpdateLogic waits in "null" until the wolf first lands, then
            // switches to walk.
            this.State = "null";
            
            // HEALTH
            this.mHealthBarAdjust = new Vector2(0, 0);

            //--------------
            this.mRemoveOffScreen = true;

            mGrabable = false;
            mGetHitWhileNotOnFloor = true;

            //-----
            mHealthBar = true;
            mMaxEscapeTimer = 40;

            // --------------------
            BoxTrigger mPowerCol = new BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(20), "mace");
            mPowerCol.SubPosition = new Vector2(100, 0);
            mTriggers.Add(mPowerCol);
        }

        /// <summary>
        /// Grabbing is allowed only while alive (Health 0 or more) and in walk, escape or attack;
        /// even then the result is mGrabable, which the constructor sets false.
        /// </summary>
        public override bool Grabable
        {
            get
            {
                if (Health >= 0)
                {
                    if (State == "walk" || State == "escape" || State == "attack")
                    {
                        return mGrabable;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        public bool HasCat
        {
            get
            {
                return mCat;
            }
            set
            {
                mCat = value;
            }
        }

        public float AttackDistance
        {
            get
            {
                return mAttackDistance;
            }
            // The setter adds 0 to 9 of random slack (Next excludes its upper bound), e.g. setting
            // 120 stores 120 to 129; direct writes to mAttackDistance elsewhere skip this.
            set
            {
                mAttackDistance = value + mRandom.Next(0, 10);
            }
        }

        /// <summary>
        /// Returns a size of 200 to 499 that is negated half the time, e.g. 350 or -350, so the aim
        /// point falls on either side of the target.
        /// </summary>
        private float NewTDA()
        {
            float t = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                t = -t;
            }
            return t;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        // ----------------------------------------------------------
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            //------------------------------
            if (TargetPawn.LevelLayer != this.mLevelLayer)
            {
                // Whenever the target is on another layer, cat mode is dropped and the attack
                // distance is reset to 140 before any state runs.
                this.mCat = false;
                this.mAttackDistance = 140;
            }

            if (State == "fall")
            {
                // When the fall timer drops below 1 the knock-down ends. Three times in four, the
                // wolf then tries to jump down from layer 1 or up from layer 0 and enters
                // jump_start. It returns, skipping the base update and the rest of this method for
                // that update.
                if (mFallTimer - 1 < 0)
                {
                    State = "walk";

                    // JUMP DOWN
                    if (mRandom.Next(0, 100) < 75)
                    {
                        if (this.mLevelLayer == 1)
                        {
                            base.ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel);
                        }
                        else if (this.mLevelLayer == 0)
                        {
                            base.ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel);
                        }

                        this.mMainAnimationCounter = 0;
                        this.State = "jump_start";
                        SetAnimation(0, 0, 0.6f, "jump");
                        return;
                    }
                }
            }

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            //--------------------------
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

           

            // ------------------------------

            if (State == "null")
            {
                // Spawn state: shows animation 0 and does nothing else until the wolf is on the
                // floor, then starts walking on fighter layer 30.
                SetAnimation(0);

                if (mOnFloor)
                {
                    State = "walk";
                    mFighterLayer = 30;
                }
                else
                    return;
            }
            mDampMultiplier = new Vector2(1, 1);

            Vector2 diff = TargetPawn.Position - this.mBodyGeometry.Position;

            if (Health >= 0)
            {
                // Updated only while alive, so after death it keeps the last x offset to the
                // target.
                death_tx = diff.X;
            }
            else
            {
                // DEAD 
                mStaticFriction = 1;
                mKeneticFriction = 1;

               


                // The first dead update always lands here, because State is not yet "dead": it
                // forces the wolf airborne with animation 4. Only once the wolf is on the floor
                // and already marked dead does the fade and blood branch run.
                if (mOnFloor == false || this.State != "dead")
                {

                    mOnFloor = false;
                    if (death_tx > 0)
                    {

                        this.FaceRight = true;
                    }
                    else
                        FaceRight = false;
                    SetAnimation(4);
                }
                else
                {
                    // SPILL THE BLOOD
                    if (!Fading)
                    {
                        // Starts one fade from 1 to 0 in steps of 1/120; GetDeadTest removes the
                        // wolf once alpha reaches 0.
                        base.SetFade(1, 0, 1f / 120f);

                    }


                    if (death_tx > 0)
                    {
                        FaceRight = true;
                    }
                    else
                        FaceRight = false;
                    SetAnimation(5);



                    // On every 8th counted update, a blood particle is spawned at a random offset
                    // of -75 to 74 in x and -12.5 to 11.5 in y from the body.
                    if ((this.mMainAnimationCounter % 8) == 0)
                    {
                        float ox =  ((float)mRandom.Next(0, 150) - 75f);
                        float oy = ((float)mRandom.Next(0, 25) - 12.5f);
                        float os = 0;
                        if (this.FaceRight)
                        {
                            ox += os;
                        }
                        else
                        {
                            ox -= os;
                        }
                        Vector2 mOffset = new Vector2(ox, oy);
                        mParticleManager.AddParticle(this.mBodyGeometry.Position + mOffset, 1, 100, new Vector2(), new Vector2(), true, mExplosionHumanAnim, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, mLevelLayer);
                    }
                }

                // Once State is "dead", none of the state branches below match, but the hitbox
                // block at the end still runs.
                State = "dead";

            }

            //------------------------------
            if (State == "jump_attack")
            {
                // Adds (0,-800) to Force on every update of the leap until the wolf lands and
                // returns to walk.
                Force += new Vector2(0, -800);
                if (mOnFloor)
                    State = "walk";
            }
            
            if (State == "fall")
            {
                // On the floor with a fall timer under 58 it shows animation 5; otherwise
                // animation 4.
                if (mOnFloor && mFallTimer < 58)
                {
                    SetAnimation(5);
                }
                else
                {
                    SetAnimation(4);
                    
                }
            }



            if (State == "jump")
            {
                SetAnimation(6);
                if (this.mOnFloor)
                {
                    State = "walk";
                }

            }

            // choose a new TDA !
            if (this.TargetPawn.LevelLayer == this.mLevelLayer)
            {
                // its back on the same level ? new target off set
                if (mOnFloor)
                {
                    // The offset is rolled again on every floor update while on the target's
                    // layer, so when the target changes layer the wolf keeps the last value
                    // rolled.
                    mTargetDistanceAdjustment = NewTDA();
                }
            }

            // --------------
            if (State == "struck")
            {
                SetAnimation(2);

                // Faces the attacker, using the tx that GetHit recorded.
                if (tx < 0)
                {
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }
            }
            // ---
            if (State == "escape")
            {
                SetAnimation(0);

                // Escape faces and moves away from the target, with zero friction so the walk
                // force is not braked.
                if (diff.X > 0)
                {
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }

                // its time to stuck !!!
                if (IsTimeToAttackAgain && !mLeaving)
                {
                    // When IsTimeToAttackAgain holds and the wolf is not leaving, it goes back to
                    // walk. Half the time it also tries to jump to the other layer: a blocked jump
                    // rolls a new offset, a clear one enters jump_start and returns.
                    State = "walk";
                   
                    mBodyGeometry.KillVelocityX();
                    if (mRandom.Next(0, 2) == 1)
                    { 
                        if (mOnFloor && State == "walk" || State == "escape")
                        {

                            mOnFloor = false;

                            if (this.mLevelLayer == 1)
                            {
                                if (!ChangeLayerDownIfClear(mGroundDirection, 0.4f, (AngryBarryLevel)mLevel))
                                {
                                    mTargetDistanceAdjustment = NewTDA();
                                }
                                else
                                {
                                    this.mMainAnimationCounter = 0;
                                    State = "jump_start";
                                    SetAnimation(0, 0, 0.6f, "jump");
                                    return;
                                }
                            }
                            else if (!ChangeLayerUpIfClear(mGroundDirection, 0.4f, (AngryBarryLevel)mLevel))
                            {
                                mTargetDistanceAdjustment = NewTDA();
                            }
                            else
                            {
                                this.mMainAnimationCounter = 0;
                                State = "jump_start";
                                SetAnimation(0, 0, 0.6f, "jump");
                                return;
                            }

                        }
                    }
                }

                
                this.mStaticFriction = 0f;
                this.mKeneticFriction = 0f;

                if (diff.X > 0)
                {
                    base.MoveLeft(this.mWalkSpeed, mGameTime);
                }
                else
                {
                    base.MoveRight(this.mWalkSpeed, mGameTime);
                }

            }

            // --
            if (State == "walk")
            {
                // More than 500 from the target, cat mode can switch on, which widens the attack
                // distance to 600.
                if (Math.Abs(diff.X) > 500)
                {
                    // look more long
                    if (mRandom.Next(0,60) == 0 && mRandom.Next(0,1) == 0)
                    {
                        this.mAttackDistance = 600;
                        this.mCat = true;
                    }
                }

                // Example: a target 300 to the right on another layer with an offset of -250 gives
                // 50, inside the default 122, so the wolf jumps layers there instead of walking
                // on.
                float diffWithAdjustment = diff.X;
                // compensate for diff floor for now !!!!
                if (TargetPawn.LevelLayer != mLevelLayer)
                    diffWithAdjustment += mTargetDistanceAdjustment;

                if (Math.Abs(diffWithAdjustment) < mAttackDistance)
                {
                    // Layer jump toward the target: down when the target's layer number is lower,
                    // otherwise up. If the jump is blocked, the offset becomes a new random value
                    // plus the current x distance and the wolf carries on walking.
                    if(TargetPawn.LevelLayer != mLevelLayer)
                    if (mOnFloor)
                    {
                        // close enough attack 


                        // ------
                        if (State == "walk" || State == "escape")
                        {
                            // perform the jump
                            mBodyGeometry.KillVelocityX();
                            mOnFloor = false;

                            if (TargetPawn.LevelLayer < this.mLevelLayer)
                            {
                                if (!ChangeLayerDownIfClear(mGroundDirection, 0.4f, (AngryBarryLevel)mLevel))
                                {
                                    mTargetDistanceAdjustment = NewTDA() + diff.X;
                                }
                                else
                                {
                                    this.mMainAnimationCounter = 0;
                                    State = "jump_start";
                                    SetAnimation(0, 0, 0.6f, "jump");
                                    return;
                                }
                            }
                            else if (!ChangeLayerUpIfClear(mGroundDirection, 0.4f, (AngryBarryLevel)mLevel))
                            {
                                mTargetDistanceAdjustment = NewTDA() + diff.X;
                            }
                            else
                            {
                                this.mMainAnimationCounter = 0;
                                State = "jump_start";
                                SetAnimation(0, 0, 0.6f, "jump");
                                return;
                            }
                        }
                    }
                }


                if (diffWithAdjustment < 0)
                {
                    // Faces the adjusted aim point, which is not always the target itself.
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }

                if (Math.Abs(diffWithAdjustment) > mAttackDistance)
                {
                    // need to walk there first

                    if (this.mOnFloor)
                    {

                        // Walks only when on the floor; in the air the wolf keeps its current
                        // motion.
                        SetAnimation(0);
                        this.mStaticFriction = 0f;
                        this.mKeneticFriction = 0f;
                        if (diffWithAdjustment < 0)
                        {
                            base.MoveLeft(this.mWalkSpeed, mGameTime);
                        }
                        else
                        {
                            base.MoveRight(this.mWalkSpeed, mGameTime);
                        }
                    }
                }
                else
                {
                    if(TargetPawn.LevelLayer == mLevelLayer)
                    if (this.mOnFloor)
                    {
                        // attack 
                        if (!mCat)
                        {
                            // In range, on the same layer and on the floor, a normal wolf growls
                            // and bites, passing "escape" to SetAnimation the way jump_start
                            // passes "jump". In cat mode it barks, leaves cat mode and leaps with
                            // a force of 24000 sideways in its facing direction and -20000
                            // vertically.
                            AudioManager.PlaySound("growl", 1f, 0f);

                            State = "attack";
                            SetAnimation(1, 0, 1.0f, "escape");

                            this.mStaticFriction = 1f;
                            this.mKeneticFriction = 1f;
                        }
                        else
                        {
                            AudioManager.PlaySound("bark", 1f, 0f);

                            mCat = false;
                            mAttackDistance = 140;

                            State = "jump_attack";
                            // jump
                            if (FaceRight == true)
                            {
                                Force = new Vector2(24000, -20000);

                            }
                            else
                                Force = new Vector2(-24000, -20000);

                            SetAnimation(1);

                            this.mStaticFriction = 1f;
                            this.mKeneticFriction = 1f;
                        }
                    }
                }
            }

            // ------ COLLISION DETECTION ------ //
            if (this.mStrikeConnected == false && mCurrentAnimationID == 1)
            {
                // From frame 3 of animation 1, until a strike connects, the bite hitbox is placed
                // 38 units in front and 20 up, then enabled with the tag "mace".
                if (CurrentFrame >= 3)
                {

                    if (this.mFaceRight)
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

            // Counted after all the branches; the early returns set it to 0 instead.
            this.mMainAnimationCounter++;
        }

        // ----------------------------------------------------------
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Cleared on every hit and set again only by a sweep.
            mSweep = false;

            // A bash while held costs 100 health before the base handler runs, so it counts even
            // if the base refuses the hit.
            if (mHeld)
            {
                if (mColliderType == "bash")
                {
                    this.PlaySound(this.mSoundIDEnemyHitHard, mResources);
                    Health -= 100;
                }
            }




            // If the base handler refuses the hit, the rest is skipped but true is still returned.
            if(!base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager))
                return true;

            mStaticFriction = 1.0f;
            mKeneticFriction = 1.0f;

            mFighterLayer = 30;

            Vector2 diff = mColliderPawn.Position - mBodyGeometry.Position;

            // Stored so that the struck state in UpdateLogic can face the attacker.
            tx =  diff.X;

            if (mStrikeable)
            {
                int i = 4;
              
              
                if (mColliderType == "punch")
                {
                    // CAN BE PUNCHED A FEW TIMES ONLY! - Sweep is on plan though ?
                    int damage = mRandom.Next(1,3);
                    Health -= damage;

                    this.SetAnimation(i);
                }
                else if (mColliderType == "sweep")
                {
                    // A sweep gives a one-in-three chance of cat mode, which sets the attack
                    // distance to 400.
                    if (mCat == false)
                    {
                        mCat = mRandom.Next(0, 3) == 0;
                    }

                    if (mCat)
                    {
                        mAttackDistance = 400;
                    }


                    float diffX = (mColliderPawn.Position - mBodyGeometry.Position).X;

                    // Kitty has nice legs !!!! WANT to sweep it
                    float push = mRandom.Next(0, 1000);
                    mBodyGeometry.KillVelocityX();
                    mBodyGeometry.KillVelocityY();

                    // Knocked away from the attacker, with push from 0 to 999. An attacker to the
                    // left (diffX < 0) gives x = 40000 + push, otherwise x = -40000 + push, and y
                    // is always -20000 + push; e.g. push 500 from the left gives (40500, -19500).
                    if (diffX < 0)
                    {
                        // sweep left.
                        mFallDirection = new Vector2((40000f + push), (-20000f + push));
                        this.FaceRight = false;
                    }
                    else
                    {
                        this.FaceRight = true;
                        // sweep right.
                        mFallDirection = new Vector2((-40000f + push), (-20000f + push));

                    }

                    // bounce 
                    PlayHitSound(mResources); // Hit the ground
                        // The wolf enters struck at once and falls afterwards; the attacker is
                        // sent a "connected" hit and the hitch timer is started.
                        mStateAfterStruck = "fall";
                        this.State = "struck"; // immdieate struck
                        mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 1f, mResources, mParticleManager);

                        this.mHitchTimer = mHitchLength;

                    mSweep = true;

                    // doesnt kill it !!!
                    Health = Health - 1;
                    this.SetAnimation(i);
                }
                else if(mColliderType == "item")
                {
                    // An item hit kills outright by setting health to -1.
                    Health = -1;

                    this.SetAnimation(i);
                }
                else if (mColliderType == "combo1")
                {
                    mOnFloor = false;
                    Health -= 100;

                    this.SetAnimation(i);
                    
                }
                else if (mColliderType == "combo2")
                {
                    Health -= 100;

                    this.SetAnimation(i);

                }
                else if (mColliderType == "powerpunch")
                {
                    Health -= 100;

                    this.SetAnimation(i);
                    
                }
                else if (mColliderType == "nuke")
                {
                    Health -= 100;

                    this.SetAnimation(i);

                }

            }

            //--------------------------------------
            // Dead !
            if (Health < 0)
            {
                // On death the attacker receives a "death_count" hit, and the wolf is no longer
                // strikeable, so the typed damage above is skipped from then on. It is launched
                // away with the same force pattern as a sweep.
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
                mStrikeable = false;
                mColliderPawn.GetHit(this, "death_count", 0, new Vector2(), 0, mResources, mParticleManager);

                // Get Force !
                mOnFloor = false;
                float push = mRandom.Next(0, 1000);

                float diffX = (mColliderPawn.Position - mBodyGeometry.Position).X;
                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();

                if (diffX < 0)
                {
                   
                    // sweep left.
                        Force = new Vector2((40000f + push), (-20000f + push));
                    
                    
                }
                else
                {

                    Force = new Vector2((-40000f + push), (-20000f + push));

                }
            }
            //-------------------------------
           
            //-------------------------------
            if (mColliderType == "thrown" || mColliderType == "dropped")
            {
                // Being thrown or dropped always leaves the wolf in escape, after all the steps
                // above.
                State = "escape";
            }

            return true;
        }
        // ----------------------------------
        public override bool GetDeadTest()
        {
            // fade first
            if (this.mAlpha <= 0 && this.State == "dead")
            {
                // Needs the dead state as well as zero alpha, so a fade alone does not end the
                // wolf.
                return true;
            }
            else
                return false;
        }
        // ----------------------------------
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // mAngleModify is not used; the base always receives an angle of 0.
            float angle = 0;
            
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, angle,  mCamera, mResources);
        }
    }
}
