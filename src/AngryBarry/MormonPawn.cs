/*
 * Drives an enemy that approaches TargetPawn, swings a mace or throws, then backs off, using the
 * string State inside UpdateLogic. In walk it closes in; when the target sits on another layer, it
 * aims at a point offset by mTargetDistanceAdjustment and tries to change layer. In range it
 * attacks with animation 1 and the follow-on state reposition, which adds the lunge offset that
 * UpdateAnimation stores in SubPosition and moves to escape. Escape walks away until
 * IsTimeToAttackAgain returns it to walk. GetHit lowers Health by hit type; below zero the pawn is
 * flung away, then lands, fades and is removed by GetDeadTest.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class MormonPawn : FighterPawn
    {
        int[] mSparkleAnimation;
        float mMainAnimationCounter;
        Vector2 mAddForce;
        bool mDirection = true;
        public float mSpeed = 160.0f;
        bool mCat;
        float mTargetDistanceAdjustment;
        float mWalkSpeed = 5.5f;
        bool mHideEnergy = true;
        float mAttackDistance;

        bool mLeaving;
        Random mRnd;

        float target_x;
        int mSpeechBubblesID;
        float death_tx;

        public MormonPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition, mResources)
        {
            mMaxBashes = 3;
            // Health and its maximum are 1, so any damage brings Health below the maximum and
            // enables the random flee check at the end of UpdateLogic. Death is Health below zero,
            // so Health 0 still counts as alive.
            Health = 1;
            mMaxHealth = 1;
            AsWeaponSize = 185;
            mFighterLayer = 103;
            mHealthBar = true;

            HoldOffset = new Vector2(0, -93);

            mPawnCollisionDetection = false;
            mCollisionResponse = false;

            AddAnimation("mormon_walk", mResources);
            AddAnimation("mormon_attack", mResources);
            AddAnimation("mormon_stand", mResources);
            AddAnimation("catlady_throw", mResources);
            AddAnimation("mormon_hit", mResources);
            AddAnimation("mormon_dead", mResources);
            AddAnimation("mormon_jump_up", mResources);
            AddAnimation("mormon_jump_down", mResources);

            mBodyGeometry = new Box(mPosition, new Vector2(48, 110), 1.72f);
            mHealthBarAdjust = new Vector2(0, -35);

            mRnd = new Random(574684);
            // The starting layer-change offset is 200 to 499 with a random sign, the same rule
            // NewTDA and UpdateLogic use.
            mTargetDistanceAdjustment = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                mTargetDistanceAdjustment = -mTargetDistanceAdjustment;
            }

            // Mace range is 165 to 174; the AttackDistance setter adds the same 0..9 jitter to any
            // value assigned.
            mAttackDistance = 165 + mRandom.Next(0, 10);

            State = "walk";

            mGrabable = true;
            mRemoveOffScreen = true;

            // Trigger 0 is the mace hit box, 40 by 40 and 100 to the side. UpdateLogic later moves
            // it to 65 on either side and enables it late in the attack animation.
            Trigger mTrigger = new BoxTrigger(mPosition + new Vector2(100, 0), new Vector2(40), "mace") as Trigger;
            mTrigger.SubPosition = new Vector2(100, 0);
            mTriggers.Add(mTrigger);
            mSpeechBubblesID = 136;
        }

        public override void SetHeld(FighterPawn mHolder)
        {
            // Speech is turned off before the base class takes over, which also removes the bubble
            // and mSpeech's part in Grabable.
            mSpeech = false;
            base.SetHeld(mHolder);
        }

        public override bool Grabable
        {
            get
            {
                // The checks run in order: a pawn below zero Health is never grabbable; otherwise
                // an escaping or speaking pawn is, and a walking or attacking one is not.
                if (Health < 0)
                {
                    return false;
                }

                if (State == "escape")
                {
                    return true;
                }

                if (mSpeech)
                {
                    return true;
                }

                return false;
            }
        }

        public override void Leave()
        {
            // mLeaving stops escape from returning to walk. Together with mSpeech, it also enables
            // the speech bubble in DrawUIFront.
            State = "escape";
            mLeaving = true;
            base.Leave();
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
            set
            {
                // The stored distance is the assigned value plus 0..9, so reading the property
                // back can differ from what was set; setting 160 may yield 167.
                mAttackDistance = value + mRandom.Next(0, 10);
            }
        }

        float NewTDA()
        {
            // Returns a magnitude of 200 to 499 with either sign equally likely, for example -312.
            float mAdjustment = mRandom.Next(200, 500);
            if (mRandom.Next(0, 100) < 50)
            {
                mAdjustment = -mAdjustment;
            }
            return mAdjustment;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public override void UpdateLogic(
            GameTime mGameTime,
            Level mLevel,
            Dictionary<string, int> mSettings,
            Camera mCamera,
            ParticleManager mParticleManager,
            ResourceLibrary mResources,
            List<Pawn> mLocalPawns)
        {
            // A held pawn only switches to the hit animation and returns before the animation,
            // base and AI updates run.
            if (mHeld)
            {
                mFighterLayer = 30;
                mSpeech = false;
                SetAnimation(4);
                return;
            }

            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // TargetPawn has to be set before the first update that is not held, since its
            // position is read here.
            Vector2 mTarget = TargetPawn.Position - mBodyGeometry.Position;

            target_x = mTarget.X;

            // death_tx keeps the target's X offset from the last update with Health at zero or
            // above. Facing and tilt while dying therefore follow where the target stood at the
            // moment of death.
            if (Health >= 0)
            {
                death_tx = mTarget.X;
            }
            else
            {
                mStaticFriction = 1;
                mKeneticFriction = 1;

                // The first update after death still has State not yet dead, so it takes the
                // airborne branch, clears mOnFloor and plays the hit animation. Only a later
                // update that finds the body on the floor in state dead starts the 1/120 fade and
                // the dead animation.
                if (mOnFloor && State == "dead")
                {
                    if (!Fading)
                    {
                        SetFade(1, 0, 1 / 120f);
                    }

                    // On the floor the pawn faces away from the death-time target side: a target
                    // to the left (negative death_tx) gives FaceRight true. The airborne branch
                    // below uses the opposite mapping.
                    if (death_tx < 0)
                    {
                        FaceRight = true;
                    }
                    else
                    {
                        FaceRight = false;
                    }

                    SetAnimation(5);

                    // Every eighth count adds one explosion particle. Its X offset is -100..99,
                    // shifted by half the scaled box width toward the facing side, and its Y
                    // offset is 37.5..61.5.
                    if (mMainAnimationCounter % 8 == 0)
                    {
                        float mX = mRandom.Next(0, 200) - 100;
                        float mY = (mRandom.Next(0, 25) - 12.5f) + 50;
                        float mXSize = (mBodyGeometry.Size.X * mBodyGeometry.Scale) / 2.0f;

                        if (FaceRight)
                        {
                            mX += mXSize;
                        }
                        else
                        {
                            mX -= mXSize;
                        }

                        Vector2 mVec = new Vector2(mX, mY);

                        mParticleManager.AddParticle(mBodyGeometry.Position + mVec, 1, 100, Vector2.Zero, Vector2.Zero, true, mExplosionHumanAnim, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);

                    }
                }
                else
                {
                    mOnFloor = false;

                    if (death_tx > 0)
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

            if (State == "fall")
            {
                // In fall, the hit animation shows while airborne or once mFallTimer reaches 58; a
                // landed pawn before that point shows the dead animation.
                if (mFallTimer >= 58)
                {
                    SetAnimation(4);
                }
                else
                {
                    if (mOnFloor)
                    {
                        SetAnimation(5);
                    }
                    else
                    {
                        SetAnimation(4);
                    }
                }
            }

            if ((State != "dead") && (State != "fall"))
            {
                target_x = mTarget.X;
                // An airborne pawn outside dead and fall shows animation 6 when Y velocity is
                // positive and 7 otherwise, and it skips the AI below for this update.
                if (mOnFloor == false)
                {
                    if (mBodyGeometry.Velocity.Y > 0)
                    {
                        SetAnimation(6);
                    }
                    else
                    {
                        SetAnimation(7);
                    }
                    return;
                }
            }

            if ((Health >= 0) && (State != "fall"))
            {
                if (mOnFloor == false)
                {
                    if (mBodyGeometry.Velocity.Y > 0)
                    {
                        SetAnimation(6);
                    }
                    else
                    {
                        SetAnimation(7);
                    }
                    return;
                }
            }

            mDampMultiplier = new Vector2(1.0f, 1.0f);

            Vector2 mNextPositionReal = TargetPawn.Position - mBodyGeometry.Position;

            // While both pawns share a layer and this one stands, the adjustment is rerolled every
            // update. It is only read when the layers differ, so a fresh value applies the moment
            // they part.
            if (TargetPawn.LevelLayer == mLevelLayer)
            {
                if (mOnFloor)
                {
                    mTargetDistanceAdjustment = mRandom.Next(200, 500);
                    if (mRandom.Next(0, 100) < 50)
                    {
                        mTargetDistanceAdjustment = -mTargetDistanceAdjustment;
                    }
                }
            }

            // A struck pawn shows the hit animation and uses the escape facing rule: a target to
            // the right gives mFaceRight false.
            if (State == "struck")
            {
                SetAnimation(4);

                if (target_x > 0)
                {
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }
            }

            if (State == "reposition")
            {
                // This state is reached through the state name given with the mace animation
                // below. UpdateAnimation ran above, so SubPosition holds the lunge offset only
                // while animation 1 is still current. Adding it makes the lunge permanent, and the
                // velocity is cleared before escaping.
                mBodyGeometry.Position += mBodyGeometry.SubPosition;
                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();
                State = "escape";
            }

            if (State == "escape")
            {
                SetAnimation(0);
                // Escape faces away from the target and moves away from it at mWalkSpeed with zero
                // friction.
                if (mNextPositionReal.X > 0)
                {
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }

                // A pawn that has a cat, or that is leaving, never returns to walk from here.
                if (IsTimeToAttackAgain && !mCat)
                {
                    if (!mLeaving)
                    {
                        // The state checks run in sequence, so a pawn switched to walk here still
                        // moves away this update and then also runs the walk block below.
                        State = "walk";
                        mBodyGeometry.KillVelocityX();

                        // Half the time, when standing, the pawn tries to change layer: from layer
                        // 1 it tries downward, from any other layer upward. If the move is
                        // blocked, the adjustment is rerolled.
                        if (((mRandom.Next(0, 2) == 1) && (mOnFloor)) && ((State == "walk") || (State == "escape")))
                        {
                            if (mLevelLayer == 1)
                            {
                                if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                {
                                    mTargetDistanceAdjustment = mRandom.Next(200, 500);
                                    if (mRandom.Next(0, 100) < 50)
                                    {
                                        mTargetDistanceAdjustment = -mTargetDistanceAdjustment;
                                    }
                                }
                            }
                            else
                            {
                                if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                {
                                    mTargetDistanceAdjustment = mRandom.Next(200, 500);
                                    if (mRandom.Next(0, 100) < 50)
                                    {
                                        mTargetDistanceAdjustment = -mTargetDistanceAdjustment;
                                    }
                                }
                            }
                        }
                    }
                }

                mStaticFriction = 0.0f;
                mKeneticFriction = 0.0f;

                if (mNextPositionReal.X > 0)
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
                float mDistance = mNextPositionReal.X;

                // With the target on another layer, the pawn aims at a point offset from the
                // target rather than at the target itself. Once within attack distance of that
                // point while standing, it stops and tries to step toward the target's layer. If
                // that is blocked, the new adjustment is NewTDA() plus the current X offset to the
                // target.
                if (TargetPawn.LevelLayer != mLevelLayer)
                {
                    mDistance += mTargetDistanceAdjustment;

                    if (Math.Abs(mDistance) < mAttackDistance)
                    {
                        if (mOnFloor && ((State == "walk") || (State == "escape")))
                        {
                            mBodyGeometry.KillVelocityX();

                            if (TargetPawn.LevelLayer < mLevelLayer)
                            {
                                if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                {
                                    mTargetDistanceAdjustment = NewTDA() + mNextPositionReal.X;
                                }
                            }
                            else
                            {
                                if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
                                {
                                    mTargetDistanceAdjustment = NewTDA() + mNextPositionReal.X;
                                }
                            }
                        }
                    }
                }

                // Walk facing follows the sign of the distance, so the pawn faces its goal.
                if (mDistance < 0)
                {
                    mFaceRight = false;
                }
                else
                {
                    mFaceRight = true;
                }

                // Beyond attack distance, a standing pawn walks toward its goal at mWalkSpeed with
                // zero friction. Within range it attacks only when it stands on the target's
                // layer.
                if (Math.Abs(mDistance) > mAttackDistance)
                {
                    if (mOnFloor)
                    {
                        SetAnimation(0);
                        mStaticFriction = 0.0f;
                        mKeneticFriction = 0.0f;

                        if (mDistance < 0)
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
                    if ((TargetPawn.LevelLayer == mLevelLayer) && mOnFloor)
                    {
                        // Without a cat it swings the mace with the woosh sound, using animation 1
                        // that leads to reposition. With a cat it plays animation 3 that leads to
                        // throw. In both cases friction is set to 1.
                        if (!mCat)
                        {
                            AudioManager.PlaySound(mSoundIDWoosh2, 1.0f, 0);
                            State = "attack";
                            SetAnimation(1, 0, 1.0f, "reposition");
                            mStaticFriction = 1;
                            mKeneticFriction = 1;
                        }
                        else
                        {
                            State = "attack";
                            SetAnimation(3, 0, 1.0f, "throw");
                            mStaticFriction = 1;
                            mKeneticFriction = 1;

                        }
                    }
                }
            }

            // From frame 5 of the attack, one frame after the lunge reaches its full 100 units,
            // the mace box is placed at (±65, -2) toward the facing side. It is enabled on each
            // such update while no strike has connected.
            if ((mStrikeConnected == false) && (mCurrentAnimationID == 1) && (CurrentFrame >= 5))
            {
                if (mFaceRight)
                {
                    mTriggers[0].SubPosition = new Vector2(65, -2);
                }
                else
                {
                    mTriggers[0].SubPosition = new Vector2(-65, -2);
                }

                mTriggers[0].Enabled = true;
                mTriggers[0].Tag = "mace";
            }

            // A damaged pawn in walk has a 1 in 310 chance per update to flee: it escapes at half
            // speed and shows its speech bubble. Setting Health to 0 keeps it alive and, through
            // mSpeech, grabbable.
            if ((Health < mMaxHealth) && (State == "walk"))
            {
                if (!mSpeech)
                {
                    if (mRandom.Next(0, 310) == 0)
                    {
                        State = "escape";
                        mWalkSpeed *= 0.5f;
                        Health = 0;
                        mLeaving = true;
                        mSpeech = true;
                    }
                }
            }

            // The counter paces the dying particles and the DrawUI cut-off during attacks.
            mMainAnimationCounter++;
        }

        protected override bool UpdateAnimation(GameTime mGameTime, Level mLevel, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // SubPosition is reset each update, so it carries the lunge offset only during
            // animation 1. Frames are capped at 4 and the offset is frame / 4 * 100 toward the
            // facing side; frame 2 gives 50 and frame 6 gives 100.
            mBodyGeometry.SubPosition = Vector2.Zero;

            if (mCurrentAnimationID == 1)
            {
                int mFrame = CurrentFrame;

                if (mFrame > 4)
                {
                    mFrame = 4;
                }

                float mModX = ((float)mFrame / 4.0f) * 100;
                if (FaceRight)
                {
                    mBodyGeometry.SubPosition = new Vector2(mModX, 0);
                }
                else
                {
                    mBodyGeometry.SubPosition = new Vector2(-mModX, 0);
                }
            }

            return base.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // A bash while held costs 100 Health before the base class decides whether the hit
            // counts, so the loss stands even when the base class rejects it.
            if (mHeld)
            {
                if (mColliderType == "bash")
                {
                    PlaySound(mSoundIDEnemyHitHard, mResources);
                    Health -= 100;
                }
            }

            bool mHit = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

            if (mHit == false)
            {
                return false;
            }

            // Every accepted hit sets full friction and records the attacker's X offset for the
            // struck facing rule.
            mStaticFriction = 1;
            mKeneticFriction = 1;

            Vector2 mTarget = mColliderPawn.Position - mBodyGeometry.Position;
            target_x = mTarget.X;

            // Damage by type applies only to a strikeable, standing pawn with Health of zero or
            // above. Types not listed change nothing here.
            if (mStrikeable && mOnFloor)
            {
                float mFallX;
                float mRand;

                if (Health >= 0)
                {
                    int mHitAnimation = 4;

                    switch (mColliderType)
                    {
                        case "punch":
                            // Next(1, 3) removes 1 or 2, so a punch on a full-health pawn leaves
                            // Health at 0 or kills it at -1.
                            int mHitTop = mRandom.Next(1, 3);
                            Health -= mHitTop;
                            SetAnimation(mHitAnimation);
                            break;
                        case "sweep":
                            // The fall force pushes away from the attacker: with the attacker to
                            // the left and mRand 500, mFallDirection is (40500, -19500). The
                            // attacker is told connected, the hitch timer starts, and the state
                            // becomes struck with fall to follow.
                            mFallX = (mColliderPawn.Position - mBodyGeometry.Position).X;

                            mRand = mRandom.Next(0, 1000);
                            if (mFallX < 0)
                            {
                                mFallDirection = new Vector2(40000 + mRand, -20000 + mRand);
                                FaceRight = false;
                            }
                            else
                            {
                                FaceRight = true;
                                mFallDirection = new Vector2(-40000 + mRand, -20000 + mRand);
                            }

                            PlayHitSound(mResources);

                            mStateAfterStruck = "fall";
                            State = "struck";

                            mColliderPawn.GetHit(this, "connected", 0, Vector2.Zero, 1.0f, mResources, mParticleManager);

                            mHitchTimer = mHitchLength;

                            Health -= 1;
                            SetAnimation(mHitAnimation);
                            break;
                        case "item":
                            // item sets Health to -1 outright. Health is 0 or 1 in this branch, so
                            // each 100-point loss below also kills, and combo1 additionally takes
                            // the pawn off the floor.
                            Health = -1;
                            SetAnimation(mHitAnimation);
                            break;
                        case "combo1":
                            mOnFloor = false;
                            Health -= 100;
                            SetAnimation(mHitAnimation);
                            break;
                        case "combo2":
                            Health -= 100;
                            SetAnimation(mHitAnimation);
                            break;
                        case "powerpunch":
                            Health -= 100;
                            SetAnimation(mHitAnimation);
                            break;
                        case "nuke":
                            Health -= 100;
                            SetAnimation(mHitAnimation);
                            break;
                    }
                }
            }

            if (Health < 0)
            {
                // On a hit that leaves Health below zero, the attacker gets a death_count report
                // and the pawn can no longer be struck. A force of 40000 plus up to 999 on X and
                // -20000 plus the same amount on Y then throws it away from the attacker.
                Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);

                mStrikeable = false;
                mColliderPawn.GetHit(this, "death_count", 0, Vector2.Zero, 0, mResources, mParticleManager);
                mOnFloor = false;

                float mFallX;
                float mRand;

                mRand = mRandom.Next(0, 1000);
                mFallX = (mColliderPawn.Position - mBodyGeometry.Position).X;
                if (mFallX < 0)
                {
                    Force = new Vector2(40000 + mRand, -20000 + mRand);
                }
                else
                {
                    Force = new Vector2(-40000 + mRand, -20000 + mRand);
                }
            }

            if ((mColliderType == "thrown") || (mColliderType == "dropped"))
            {
                // A dropped pawn loses its velocity; after either a throw or a drop it resumes
                // escape.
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
            // A finished fade alone is not enough; the pawn must also be in state dead.
            if ((mAlpha <= 0) && (State == "dead"))
            {
                return true;
            }
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The bar moves higher (-60 instead of -35) only after three consecutive airborne
            // checks, so brief hops do not shift it.
            if ((mOnFloor == false) && (mWasOnFloor == false) && (mLastLastOnFloor == false))
            {
                mHealthBarAdjust = new Vector2(0, -60);
            }
            else
            {
                mHealthBarAdjust = new Vector2(0, -35);
            }

            float mAngle = 0;

            // A dying airborne pawn tilts 45 degrees, positive when the target was to its left at
            // death, and a held pawn is turned 180 degrees. The computed angle is passed in place
            // of mAngleModify.
            if ((Health < 0) && !mOnFloor && !mHeld)
            {
                if (death_tx < 0)
                {
                    mAngle += MathHelper.ToRadians(45);
                }
                else
                {
                    mAngle -= MathHelper.ToRadians(45);
                }
            }
            else
            {
                if (mHeld)
                {
                    mAngle += MathHelper.ToRadians(180);
                }
            }

            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngle, mCamera, mResources);
        }

        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // During an attack the health bar is skipped once the counter passes 3, and a leaving
            // pawn never shows it.
            if (State == "attack")
            {
                if (mMainAnimationCounter > 3)
                {
                    return;
                }
            }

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
            // The bubble texture is drawn at half scale, offset (-150, -260), only for a living,
            // leaving, speaking pawn that is not being struck.
            if ((mLeaving) && (mSpeech) && (Health >= 0) && (State != "struck"))
            {
                mCamera.DrawSprite(
                        mSpriteBatch,
                        mResources.GetTexture(mSpeechBubblesID),
                        mBodyGeometry.Position + new Vector2(-150, -260),
                        mSpeechColor,
                        0,
                        Vector2.Zero,
                        new Vector2(.5f),
                        SpriteEffects.None,
                        1.0f);
            }
        }
    }
}
