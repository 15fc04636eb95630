/*
 * An enemy fighter that chases a target pawn and changes floor layers to reach it. On the target's
 * layer it either swings a melee attack or, while carrying a bullet, fires one BulletPawn.
 * UpdateLogic runs each update as a state machine keyed by strings (walk, attack, escape, struck,
 * fall, dead), after the base class update. GetHit changes health and state between updates, so
 * the next UpdateLogic acts on them. With one point of health most hits kill it: it is thrown away
 * from the attacker, lands, fades and reports itself removable through GetDeadTest. A damaged
 * survivor may give up, show a speech bubble and become grabable.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry {
    class AgentPawn : FighterPawn {

        int[] mSparkleAnimation;
        /// <summary>
        /// Counts updates that reach the end of UpdateLogic. Held and airborne updates return early
        /// and do not advance it, so the dead-body particle cadence counts only full updates.
        /// </summary>
        float mMainAnimationCounter;

        bool mDirection = true;
        public float mSpeed = 160.0f;

        Vector2 mAddForce;

        bool mLeaving;

        /// <summary>
        /// Horizontal offset added to the target distance while the target is on another layer. The
        /// agent then heads for a spot 200 to 499 units to one side of the target and changes layer
        /// there.
        /// </summary>
        float mTargetDistanceAdjustment = 0;

        /// <summary>
        /// Distance within which the agent stops walking, then attacks or tries a layer change. It
        /// starts at 110 to 119.
        /// </summary>
        float mAttackDistance = 0;

        System.Random mRnd;

        float mWalkSpeed = 6.2f;

        /// <summary>
        /// Signed X distance to the target in UpdateLogic, or to the attacker in GetHit. The struck
        /// branch reads it to pick a facing.
        /// </summary>
        float tx;
        /// <summary>
        /// Last target X distance seen while alive. It stays frozen after death, so the falling
        /// tilt in Draw and the dead-body facing keep the direction the agent had when it died.
        /// </summary>
        float death_tx;
        int mSoundIDShot;
        int mSpeechBubblesID;

        /// <summary>
        /// Marks one carried shot. While it is set, attacks use the shoot animation instead of
        /// melee and walk speed drops to 5. It is cleared when the BulletPawn spawns.
        /// </summary>
        bool mBullet;

        bool mHideEnergy = true;

        float dx;


        /// <summary>
        /// Starts with 1 health. The SetAnimation indices used in this class line up with the
        /// AddAnimation order below: 0 walk, 1 attack, 2 idle, 3 shoot, 4 hit, 5 dead, 6 jumpup, 7
        /// jumpdown.
        /// </summary>
        public AgentPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources) {

            mSoundIDShot = mResources.GetSoundEffectID("shoot1");

            Health = 1;
            MaxHealth = 1;

            AsWeaponSize = 185;

            mFighterLayer = 103;

            mMaxBashes = 2;

            HoldOffset = new Vector2(0, -123);

            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("agent_walk", mResources);
            AddAnimation("agent_attack", mResources);
            AddAnimation("agent_idle", mResources);
            AddAnimation("agent_shoot", mResources);
            AddAnimation("agent_hit", mResources);
            AddAnimation("agent_dead", mResources);
            AddAnimation("agent_jumpup", mResources);
            AddAnimation("agent_jumpdown", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(48 , 110), 1.5f);

            mRnd = new System.Random(574684);

            mTargetDistanceAdjustment = NewTDA();

            mAttackDistance = 110 + mRandom.Next(0, 10);

            State = "walk";

            mRemoveOffScreen = true;

            mHealthBarAdjust = new Vector2(0, -50);
            mHealthBar = true;

            // Melee hit box. UpdateLogic addresses it as mTriggers[0], moves it beside the agent
            // and enables it from frame 5 of the attack animation.
            Trigger lTrigger = new BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(30, 30), "mace");
            lTrigger.SubPosition = new Vector2(100, 0.0f);
            this.mTriggers.Add(lTrigger);

            mGrabable = true;
            mPlatformCollision = false;

            mSpeechBubblesID = 90;
        }

        /// <summary>
        /// Clears mSpeech when picked up, so DrawUIFront stops drawing the speech bubble.
        /// </summary>
        public override void SetHeld(FighterPawn mHolder) {
            mSpeech = false;
            base.SetHeld(mHolder);
        }

        /// <summary>
        /// Sets escape together with mLeaving. The escape branch of UpdateLogic then never turns
        /// back to walk, and the agent keeps moving away from the target.
        /// </summary>
        public override void Leave() {
            State = "escape";
            mLeaving = true;
            base.Leave();
        }

        public bool HasBullet {
            get { return mBullet; }
            set { mBullet = value; }
        }
        /// <summary>
        /// The setter adds 0 to 9 of jitter, so setting 300 stores 300 to 309. Firing the shot
        /// later resets the value to the melee range of 110 to 119.
        /// </summary>
        public float AttackDistance {
            get { return mAttackDistance; }
            set { mAttackDistance = value + mRandom.Next(0, 10); }
        }

        /// <summary>
        /// True only while health is not negative and the agent is escaping or showing its speech
        /// bubble. An attacking, walking or dead agent cannot be picked up.
        /// </summary>
        public override bool Grabable {
            get {
                if (Health >= 0 && ( ( State == "escape" ) || mSpeech) ) {
                    return true; 
                }
                return false; 
            }
        }

        /// <summary>
        /// Picks a magnitude from 200 to 499 and negates it with even odds, so a roll of 350 gives
        /// either 350 or -350.
        /// </summary>
        private float NewTDA() {
            float lX = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
                lX = -lX;

            return lX;
        }

        public override void GetResources(ResourceLibrary mResources) {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(
            GameTime mGameTime,
            Level mLevel,
            Dictionary<string, int> mSettings,
            Camera mCamera,
            ParticleManager mParticleManager,
            ResourceLibrary mResources,
            List<Pawn> mLocalPawns
        ) {

            // A bullet carrier walks at 5 instead of 6.2, and mWalkSpeed stays at 5 after the shot
            // is fired.
            if (mBullet) mWalkSpeed = 5;

            // While held, the agent only shows the idle pose on fighter layer 30. It skips
            // UpdateAnimation, base.UpdateLogic and all of the chase logic for this update.
            if (mHeld) {
                mSpeech = false;

                mFighterLayer = 30;
                SetAnimation(2);
                return;
            }

            UpdateAnimation(
                mGameTime,
                mLevel,
                mParticleManager,
                mResources,
                mLocalPawns
            );

            base.UpdateLogic(
                mGameTime,
                mLevel,
                mSettings,
                mCamera,
                mParticleManager,
                mResources,
                mLocalPawns 
            );

            mDampMultiplier = new Vector2(1, 1);

            

            Vector2 ltdiff = TargetPawn.Position - mBodyGeometry.Position;
            tx = ltdiff.X;

            // A fresh offset is drawn every update while the agent stands on the floor and shares
            // the target's layer. Once the layers differ, the agent uses the last offset drawn, or
            // one set after a refused layer change.
            if (TargetPawn.LevelLayer == mLevelLayer && mOnFloor  ) {
                mTargetDistanceAdjustment = NewTDA();
            }


            // Health below zero means dead; a health of exactly 0 still counts as alive.
            if (Health >= 0) {
                death_tx = ltdiff.X;
            } else {
                mStaticFriction = 1.0f;
                mKeneticFriction = 1.0f;

                // Once the dead body has landed, it starts fading a single time at 1/120 per step,
                // faces by death_tx and holds the dead pose.
                if (mOnFloor && State == "dead") {
                    if (!Fading)
                        SetFade(1, 0.0f, 1.0f / 120.0f);
                    if (death_tx < 0)
                        FaceRight = true;
                    else
                        FaceRight = false;

                    SetAnimation(5);


                    // On every 8th counted update one explosion particle spawns. Its X offset is
                    // -100 to 99 plus half the scaled body width toward the facing side, and its Y
                    // offset is +37.5 to +61.5.
                    if (mMainAnimationCounter % 8 == 0) {

                        float lX = mRandom.Next(0, 200) - 100;
                        float lY = mRandom.Next(0, 25) - 12.5f + 50;

                        float xDiff = (mBodyGeometry.Size.X * mBodyGeometry.Scale) / 2;
                        if (FaceRight)
                            lX += xDiff;
                        else
                            lX -= xDiff;

                        Vector2 lPos = new Vector2(lX, lY);

                        mParticleManager.AddParticle(
                            mBodyGeometry.Position + lPos,
                            1.0f,
                            1000,
                            new Vector2(),
                            new Vector2(),
                            true,
                            mExplosionHumanAnim,
                            true,
                            SpriteEffects.None,
                            0,
                            mBodyGeometry.PerspectiveScale,
                            Color.White,
                            LevelLayer
                        );
                    }

                } else {
                    // Dying but not yet landed in the dead state. mOnFloor is forced false here
                    // after the base update, so the landed branch waits for a later update in
                    // which the base update reports floor contact again.
                    mOnFloor = false;

                    if (death_tx < 0)
                        FaceRight = true;
                    else
                        FaceRight = false;

                    SetAnimation(4);
                } 
                State = "dead";
            }

            // While falling, a grounded body lies in the dead pose until mFallTimer reaches 58,
            // then switches to the hit pose.
            if (State == "fall" ) {
                if (mFallTimer >= 58) {
                    SetAnimation(4);
                } else {
                    if (mOnFloor)
                        SetAnimation(5);
                    else
                        SetAnimation(4);
                }
            }

            // A live, non-falling agent off the floor shows jumpup while rising and jumpdown
            // otherwise, then skips the rest of the logic until it lands. Velocity is last minus
            // current position, so rising gives a positive Y.
            if (State != "dead" && State != "fall" && !mOnFloor) {
                if (mBodyGeometry.Velocity.Y > 0) {
                    SetAnimation(6);
                } else {
                    SetAnimation(7);
                }
                return;
            }

            // Recoils by facing away from the target. With tx > 0 the target is to the right and
            // the agent faces left, the same meaning mFaceRight has in the walk branch.
            if (State == "struck") {
                SetAnimation(4);
                if (tx > 0)
                    mFaceRight = false;
                else
                    mFaceRight = true;
            }

            // Faces away from the target and moves to the side opposite ltdiff.X.
            if (State == "escape") {
                SetAnimation(0);

                if (ltdiff.X > 0)
                    mFaceRight = false;
                else
                    mFaceRight = true;

                // Once the attack cooldown passes, an agent that is neither leaving nor carrying a
                // bullet returns to walk. With even odds and while grounded, it also tries a layer
                // change: down from layer 1, up from any other layer, with a new offset drawn if
                // the move is refused. State is now walk, so the walk block below also runs during
                // this update.
                if (IsTimeToAttackAgain && !mBullet && !mLeaving) {
                    State = "walk";
                    mBodyGeometry.KillVelocityX();
                    if (mRandom.Next(0, 2) == 1 && mOnFloor && (State == "walk" || State == "escape")) {
                        mOnFloor = false; 
                        if (mLevelLayer == 1) {
                            if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel)) {
                                mTargetDistanceAdjustment = NewTDA();
                            }
                        } else {
                            if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel)) {
                                mTargetDistanceAdjustment = NewTDA();
                            }
                        }
                    }
                }

                // Friction is zeroed while the agent moves under its own power. It is set back to
                // 1 when the agent stops to attack, dies or is hit.
                mStaticFriction = 0.0f;
                mKeneticFriction = 0.0f;

                if (ltdiff.X > 0) {
                    MoveLeft(mWalkSpeed, mGameTime);                    
                } else {
                    MoveRight(mWalkSpeed, mGameTime);
                }

            } 


            // lToMoveX is the X distance left to cover. For example, a target 100 units to the
            // right on another layer, with an offset of -350, gives -250, so the agent walks left
            // to a spot away from the target.
            if (State == "walk") {
                float lToMoveX = ltdiff.X;

                if (TargetPawn.LevelLayer != mLevelLayer) {
                    lToMoveX += mTargetDistanceAdjustment;

                    // Reaching the layer-change spot while grounded stops the agent, lifts it off
                    // the floor and steps it one layer toward the target. If the move is refused,
                    // a new offset shifted by the current target distance sends it to a different
                    // spot.
                    if (Math.Abs(lToMoveX) < mAttackDistance) {
                        if (mOnFloor && (State == "walk" || State == "escape")) {
                            mBodyGeometry.KillVelocityX();
                            mOnFloor = false;

                            if (TargetPawn.LevelLayer < mLevelLayer) {
                                if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel)) {
                                    mTargetDistanceAdjustment = NewTDA() + ltdiff.X;
                                }
                            } else {
                                if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel)) {
                                    mTargetDistanceAdjustment = NewTDA() + ltdiff.X;
                                }
                            }
                        }
                    }

                }

                if (lToMoveX < 0)
                    mFaceRight = false;
                else
                    mFaceRight = true;

                // Farther than the attack distance and grounded, the agent walks toward the spot.
                // Otherwise, grounded on the target's layer, it stops with full friction and
                // starts the melee animation, or the shoot animation with a woosh when it carries
                // a bullet.
                if (Math.Abs(lToMoveX) > mAttackDistance && mOnFloor) {
                    SetAnimation(0);
                    mStaticFriction = 0.0f;
                    mKeneticFriction = 0.0f;
                    if (lToMoveX < 0) {
                        MoveLeft(mWalkSpeed, mGameTime);
                    } else {
                        MoveRight(mWalkSpeed, mGameTime);
                    }
                } else if (TargetPawn.LevelLayer == mLevelLayer && mOnFloor) {
                    if (!mBullet) {
                        State = "attack";
                        SetAnimation(1, 0, 1.0f, "escape");
                        mStaticFriction = 1.0f;
                        mKeneticFriction = 1.0f;
                    } else {
                        State = "attack";

                        SetAnimation(3, 0, 1.0f, "escape");
                        PlaySound(0, mSoundIDWoosh1, mResources);
                        mStaticFriction = 1.0f;
                        mKeneticFriction = 1.0f;
                    }
                }
            }

            // The shot leaves on frame 2 of the shoot animation. Clearing mBullet first makes it
            // fire once even if frame 2 lasts several updates. The bullet starts 74 units ahead
            // and 45 up with a force of 10 toward the facing side, takes this agent's layer, and
            // the attack distance returns to 110 to 119.
            if (mCurrentAnimationID == 3 && CurrentFrame == 2) {
                if (mBullet) {
                    Vector2 lPosition = mBodyGeometry.Position;
                    Vector2 lForce = new Vector2(0, 0);
                    mBullet = false;


                    if (mFaceRight) {
                        lPosition += new Vector2(74, -45);
                        lForce = new Vector2(10, 0);
                    } else {
                        lPosition += new Vector2(-74, -45);
                        lForce = new Vector2(-10, 0);
                    }

                    BulletPawn lBullet = new BulletPawn(lPosition, lForce, mResources);

                    lBullet.FaceRight = !mFaceRight;

                    mAttackDistance = 110 + mRandom.Next(0, 10);

                    mLocalPawns.Add(lBullet);

                    lBullet.LevelLayer = this.mLevelLayer;
                }
            }

            // Attack sounds follow the active animation: the second woosh plays for melee and the
            // shot sound plays for shooting.
            if (State == "attack") {
                if (mCurrentAnimationID == 1) {
                    PlaySound(2, mSoundIDWoosh2, mResources);
                }

                if (mCurrentAnimationID == 3) {
                    PlaySound(1, mSoundIDShot, 0.5f, mResources);
                }
            }

            // Until a strike has connected, frames 5 and later of the melee animation enable the
            // mace trigger. The trigger sits 40 units toward the facing side and 12 units up.
            if (!mStrikeConnected) {
                if (mCurrentAnimationID == 1 && CurrentFrame >= 5) {
                    if (mFaceRight) {
                        mTriggers[0].SubPosition = new Vector2(40, -12);
                    } else {
                        mTriggers[0].SubPosition = new Vector2(-40, -12);
                    }
                    mTriggers[0].Enabled = true;
                    mTriggers[0].Tag = "mace";
                }
            }

            // An agent below full health that is walking without speech has a 1 in 310 chance each
            // update to give up. It escapes at half walk speed, drops to 0 health, leaves for good
            // and shows its speech bubble, which makes it grabable.
            if (Health < mMaxHealth && State == "walk" && !mSpeech) {
                if (mRandom.Next(0, 310) == 0) {
                    this.State = "escape";
                    mWalkSpeed *= 0.5f;
                    Health = 0;
                    mLeaving = true;
                    mSpeech = true;
                }
            }

            mMainAnimationCounter++;
        }

        #region Pawn Collision Interface Methods

        /// <summary>
        /// Returns true on every path. A bash taken while held is applied before the base call.
        /// When base.GetHit rejects the hit, everything after that call is skipped.
        /// </summary>
        public override bool GetHit( Pawn mColliderPawn, 
                                     string mColliderType,
                                     float mHitPower,
                                     Vector2 mHitNormal,
                                     float mHitDepth,
                                     ResourceLibrary mResources,
                                     ParticleManager mParticleManager) {




            // A bash landing while the agent is held costs 100 health. The death block below
            // applies only if the base call also accepts the hit.
            if (mHeld) {
                if (mColliderType == "bash" ) {
                    PlaySound(mSoundIDEnemyHitHard, mResources);
                    Health -= 100;
                }
            }


                bool lHit = base.GetHit(
                    mColliderPawn,
                    mColliderType,
                    mHitPower,
                    mHitNormal,
                    mHitDepth,
                    mResources,
                    mParticleManager
                );

                if (!lHit)
                    return true;

                mStaticFriction = 1.0f;
                mKeneticFriction = 1.0f;
                

                Vector2 ltdiff = mColliderPawn.Position - mBodyGeometry.Position;
                tx = ltdiff.X;

            if (mStrikeable && mOnFloor) {
                int lAnimationID = 4;
                // A punch deals 1 or 2 damage, since Next(1, 3) excludes 3. From 1 health that
                // leaves 0, alive and able to give up, or -1, dead.
                if (mColliderType == "punch") {
                    int lDamage = mRandom.Next(1, 3);
                    Health -= lDamage;
                    SetAnimation(lAnimationID);
                } else
                    if (mColliderType == "sweep") {
                        float lNewXForce = (mColliderPawn.Position - mBodyGeometry.Position).X;

                        int lRandomForce = mRandom.Next(0, 1000);

                        if (lNewXForce < 0) {
                            mFallDirection = new Vector2((40000 + lRandomForce), -20000 + lRandomForce);
                            FaceRight = false;
                        } else {
                            FaceRight = true;
                            mFallDirection = new Vector2((-40000 + lRandomForce), -20000 + lRandomForce);
                        }

                        PlayHitSound(mResources);
                        mStateAfterStruck = "fall";
                        State = "struck";

                        mColliderPawn.GetHit(
                            this,
                            "connected",
                            0.0f,
                            new Vector2(),
                            1.0f,
                            mResources,
                            mParticleManager
                        );

                        mHitchTimer = mHitchLength;
                        Health -= 1;
                        SetAnimation(4);
                } else if (mColliderType == "item") {
                    Health = -1;
                    SetAnimation(lAnimationID);
                } else if (mColliderType == "combo1") {
                    mOnFloor = false;
                    Health -= 100;
                    SetAnimation(lAnimationID);
                } else if (mColliderType == "combo2") {
                    Health -= 100;
                    SetAnimation(lAnimationID);
                } else if (mColliderType == "powerpunch") {
                    Health -= 100;
                    SetAnimation(lAnimationID);
                } else if (mColliderType == "nuke") {
                    Health -= 100;
                    SetAnimation(lAnimationID);
                } else if (mColliderType == "sign") {
                    Health -= 100;
                    SetAnimation(lAnimationID);
                } 

            }

            // On death, Acorns runs and the agent stops being strikeable, so the damage block
            // above no longer applies. The attacker receives death_count unless the agent is held.
            // The body is then thrown off the floor away from the attacker, with the same force
            // shape as the sweep.
            if (Health < 0) {
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);

                mStrikeable = false;

                if (!mHeld)
                    mColliderPawn.GetHit(
                        this,
                        "death_count",
                        0.0f,
                        new Vector2(),
                        0.0f,
                        mResources,
                        mParticleManager
                    );

                mOnFloor = false;

                float lNewXForce = (mColliderPawn.Position - mBodyGeometry.Position).X;

                float lRandomForce = mRandom.Next(0, 1000);

                if (lNewXForce < 0) {
                    Force = new Vector2((40000 + lRandomForce), -20000 + lRandomForce);
                } else {
                    Force = new Vector2((-40000 + lRandomForce), -20000 + lRandomForce);
                }




            }

            // Being thrown or dropped puts the agent in escape. A drop also stops its motion on
            // both axes.
            if (mColliderType == "thrown" || mColliderType == "dropped") {
                if (mColliderType == "dropped") {
                    mBodyGeometry.KillVelocityX();
                    mBodyGeometry.KillVelocityY();
                }

                State = "escape";
            }

            return true;
        }

        #endregion


        /// <summary>
        /// The agent becomes removable only once it is dead and its alpha has faded to zero.
        /// </summary>
        public override bool GetDeadTest() {
            if (Alpha <= 0.0f && State == "dead")
                return true;

            return false;
        }

        public override void Draw(
            SpriteBatch mSpriteBatch,
            bool mToTarget,
            float mZoomModify,
            float mAngleModify,
            Camera mCamera,
            ResourceLibrary mResources
        ) {
            // Tilts the sprite 45 degrees while the body is dead and airborne, positive when
            // death_tx is negative. A held agent is drawn upside down instead. This value replaces
            // mAngleModify in the base call.
            float lRotModify = 0.0f;
            if (!mHeld) {
                if (Health < 0 && !mOnFloor) {
                    if (death_tx < 0)
                        lRotModify += MathHelper.ToRadians(45);
                    else
                        lRotModify -= MathHelper.ToRadians(45);
                }
            } else
                if (mHeld) {
                    lRotModify += MathHelper.ToRadians(180);
                }

            base.Draw(
                mSpriteBatch,
                mToTarget,
                mZoomModify,
                lRotModify,
                mCamera,
                mResources
            );
        }


        public override void DrawUI(
            SpriteBatch mSpriteBatch, 
            float mZoomModify, 
            float mAngleModify, 
            Camera mCamera, 
            ResourceLibrary mResources 
        ) {

            if (!mLeaving && !mHideEnergy)
                DrawHealth(mSpriteBatch, mCamera, mResources);

        }

        public override void DrawUIFront(
            SpriteBatch mSpriteBatch, 
            float mZoomModify, 
            float mAngleModify, 
            Camera mCamera, 
            ResourceLibrary mResources 
        ) {

            // The speech bubble is drawn only while the agent is leaving with speech, alive and
            // not struck. It appears at half scale, 150 units left of and 260 units above the
            // body.
            if (mLeaving && mSpeech && Health >= 0 && State != "struck")
                mCamera.DrawSprite(
                    mSpriteBatch,
                    mResources.GetTexture(mSpeechBubblesID),
                    mBodyGeometry.Position + new Vector2(-150, -260),
                    mSpeechColor,
                    0.0f,
                    new Vector2(0, 0),
                    new Vector2(0.5f, 0.5f),
                    SpriteEffects.None,
                    1.0f
        );

        }
    }
}
