/*
 * A flying boss pawn that glides along a looped path of 25 waypoints: its start, a point straight
 * below at y 270, and 23 random points. It eases between two perspective depths that choose its
 * level layer and floor. After a cooldown it plays an AttackMovie that tilts it, and while the
 * movie is at full strength it fires a laser whose damage trigger jumps along the beam; it is
 * shielded for the whole attack. Health thresholds drive events: a flash and a falling ShoePawn,
 * then a song change, then explosions, a fade-out and the level triggers "boss_dead" and
 * "bush_2_dead". GetHit remaps or ignores hit types and removes 1 or 2 health.
 */
namespace AngryBarry
{
    using TelneRia.Engine;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    internal class Bush2Pawn : FighterPawn
    {
        public float mSpeed = 160f;

        private int mSparkleAnimation;

        /// <summary>
        /// Frame graphic IDs of the "laser" animation; Draw alternates between the first two of
        /// them each update.
        /// </summary>
        private int[] mLaserFrames;

        private float mMainAnimationCounter;

        /// <summary>
        /// Number of waypoints; segment indices wrap modulo this value.
        /// </summary>
        private int mPosCount = 25;

        /// <summary>
        /// Base distance plus a random 0 to 9, because Next's upper bound is exclusive.
        /// </summary>
        private float mAttackDistance;

        /// <summary>
        /// Length of the AttackMovie, and the number of updates after which a shot ends.
        /// </summary>
        private int mAttackLength = 350;

        private Random mRnd;

        private int mPathCounter;

        private Vector2 mStartPosition;

        /// <summary>
        /// PerspectiveScale eases toward this value. Scales below 1.06 put the pawn on layer 0 and
        /// on the lower floor; scales at or above 1.06 use layer 1 and the upper floor.
        /// </summary>
        private float mTargetPerspective = 1.082f;

        /// <summary>
        /// While above 0, GetHit rejects every hit and the shield sparkle is drawn; it is
        /// decremented every update and may go negative.
        /// </summary>
        private int mShieldTimer;

        private int mHit = -1;

        private bool mLeaving;

        private List<Vector2> mPositionList;

        private int mPositionIndex;

        /// <summary>
        /// Updates since the current segment began; multiplied by 3 it gives the distance
        /// travelled, so the pawn moves 3 units per update.
        /// </summary>
        private float mPositionLerpCounter;

        private AttackMovie mAttackMovie;

        private float avgp = 1f;

        private SwordPawn mSword;

        private Vector2 mLastLastPosition;

        private Vector2 mLastPosition;

        private float mLifeCounter;

        private bool mFoundPersp;

        private bool mShoot;

        private int mShootTimer;

        /// <summary>
        /// Set once health falls below 80%; mShoeTimer then counts to 180 before a ShoePawn drops,
        /// and mShoe2 stops a second drop.
        /// </summary>
        private bool mShoe;

        private int mShoeTimer;

        private bool mShoe2;

        private int mLaserAnimCounter;

        private int mDeathTimer;

        public Bush2Pawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        {
            this.mLaserFrames = mResources.GetAnimation("laser").mFrameGraphics;
            this.mReverseBlood = true;
            this.mAttackMovie = new AttackMovie(this.mAttackLength);
            this.mAttackMovie.Update(0);
            this.mLastPosition = mPosition;
            this.mLastLastPosition = mPosition;
            // Index 0 is the start and index 1 lies straight below it at y 270; the rest are
            // random, with X from 300 to 1399 and Y from 50 to 269.
            this.mPositionList = new List<Vector2>(this.mPosCount);
            this.mPositionList.Add(mPosition);
            this.mPositionList.Add(new Vector2(mPosition.X, 270f));
            for (int i = 0; i < this.mPosCount - 2; i++)
            {
                int mX = this.mRandom.Next(300, 1400);
                int mY = this.mRandom.Next(50, 270);
                this.mPositionList.Add(new Vector2(mX, mY));
            }
            this.mSparkleAnimation = 16;
            this.mHealthBar = true;
            this.Health = 25;
            this.MaxHealth = 25;
            this.AsWeaponSize = 140f;
            this.mFighterLayer = 30;
            this.HoldOffset = new Vector2(0f, -123f);
            this.mPlatformCollision = false;
            this.mPawnCollisionDetection = false;
            this.mCollisionResponse = false;
            this.mGeometryCollisionDetection = false;
            this.AddAnimation("bush_2_fly", mResources);
            this.AddAnimation("bush_2_attack", mResources);
            this.AddAnimation("bush_2_hit", mResources);
            this.mFixed = false;
            this.mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, new Vector2(74f, 168f), 1.75f);
            this.mBodyGeometry.PerspectiveScale = 1.082f;
            this.mRnd = new Random(574684);
            // Gives a value from 110 to 119.
            this.mAttackDistance = 110 + this.mRandom.Next(0, 10);
            this.State = "attack";
            this.mHealthBarAdjust = new Vector2(0f, -70f);
            this.mStartPosition = mPosition;
            this.mGrabable = false;
            this.mGetHitTestLayer = true;
            this.mGetHitWhileNotOnFloor = true;
            this.mMovementOrdering = false;
            // Laser damage trigger; UpdateLogic reaches it as mTriggers[0], enabling it and moving
            // it along the beam while Shooting is true.
            TelneRia.Engine.LevelGeometry.Trigger trigger = new TelneRia.Engine.LevelGeometry.BoxTrigger(mPosition + new Vector2(100f, 0f), new Vector2(60f), "mace");
            trigger.SubPosition = new Vector2(0f, 0f);
            trigger.Power = 6f;
            this.mTriggers.Add(trigger);
            this.mGravityEnabled = false;
            this.SetFade(1f);
            this.mBloodType = 1;
            AudioManager.AddEffectRegistration("electric", new BushLaserSoundLogic(this));
        }

        public float AttackDistance
        {
            get
            {
                return this.mAttackDistance;
            }
            set
            {
                // Adds a random 0 to 9 on every set, so the value read back can differ from the
                // value assigned.
                this.mAttackDistance = value + this.mRandom.Next(0, 10);
            }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        public bool Shooting
        {
            get
            {
                // With mAttackLength 350, the movie scalar is 1 only from frame 75 to 300, so the
                // beam is live for that flat stretch of the attack.
                return this.mShoot && this.mAttackMovie.GetScalar(0) > 0.999f;
            }
        }

        public override void Leave()
        {
            // mLeaving stops UpdateLogic from switching the "escape" state back to "attack".
            this.State = "escape";
            this.mLeaving = true;
            base.Leave();
        }

        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            if (this.State == "dead")
            {
                // Removal waits for the fade to finish and for more than 400 updates after death,
                // then the level gets "bush_2_dead".
                if (this.mAlpha < 0.001f && this.mDeathTimer > 400)
                {
                    ((AngryBarryLevel)mLevel).Trigger("bush_2_dead", mSettings, mCamera, mResources);
                    this.DeleteMe = true;
                }
                this.mDeathTimer++;
            }
            this.mLevelLayer = 1;
            // With MaxHealth 25, the 80% threshold is crossed at 19 health and the 20% threshold
            // at 4.
            float mHealthRatio = (float)this.Health / this.MaxHealth;
            if (mHealthRatio < 0.8f && !this.mShoe)
            {
                AudioManager.PlaySound("magic", 1f, 0f);
                this.mShoe = true;
                GameLogic.Flash();
            }
            // Below 20% health song 10 is forced while alive. Once dead, the song is set to -1
            // instead.
            if (mHealthRatio < 0.2f && AudioManager.CurrentSong != 10 && this.State != "dead")
            {
                AudioManager.SetSong(10);
            }
            else
            {
                if (this.State == "dead")
                {
                    AudioManager.SetSong(-1);
                }
            }
            if (this.mShoe && !this.mShoe2)
            {
                // The shoe drops 181 updates after the 80% flash, above the target's current X at
                // y -200; without a target it keeps waiting.
                if (this.mShoeTimer > 180 && this.TargetPawn != null)
                {
                    mLocalPawns.Add(new ShoePawn(new Vector2(this.TargetPawn.mBodyGeometry.Position.X, -200f), mResources));
                    this.mShoe2 = true;
                }
                this.mShoeTimer++;
            }
            this.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);
            if (this.mShieldTimer > 0 && this.mAlpha > 0.01f)
            {
                base.Shield(120f, this.mSparkleAnimation, mParticleManager);
            }
            // Any "escape" or "struck" state that did not come from Leave reverts to "attack".
            if (this.State == "escape" || this.State == "struck")
            {
                if (!this.mLeaving)
                {
                    this.State = "attack";
                }
            }
            // Index of the segment being flown: from waypoint mFrom to mTo, both wrapped into
            // 0..mPosCount-1.
            int mFrom = this.mPositionIndex % this.mPosCount;
            int mTo = (this.mPositionIndex + 1) % this.mPosCount;
            Vector2 mSegment = this.mPositionList[mTo] - this.mPositionList[mFrom];
            float amount = 0f;
            if (this.State == "attack" || this.State == "escape")
            {
                if (this.Health >= 0)
                {
                    // Fraction of the segment covered. For example, a 300-unit segment takes 100
                    // updates.
                    amount = this.mPositionLerpCounter * 3f / mSegment.Length();
                    if (amount >= 1f)
                    {
                        // At a segment's end, when not shooting, there is a 1-in-5 chance of
                        // swapping to the other depth.
                        if (!this.mShoot && this.mRandom.Next(0, 5) == 0)
                        {
                            if (this.mBodyGeometry.PerspectiveScale > 1.06f)
                            {
                                this.mTargetPerspective = 1.042f;
                            }
                            else
                            {
                                this.mTargetPerspective = 1.082f;
                            }
                        }
                        amount = 1f;
                        this.mPositionIndex++;
                        this.mPositionLerpCounter = 0f;
                        // After the sixth segment, waypoint 0 becomes a copy of waypoint 1, so
                        // later loops no longer return to the spawn point.
                        if (this.mPositionIndex > 5)
                        {
                            this.mPositionList[0] = this.mPositionList[1];
                        }
                    }
                    float x = MathHelper.Lerp(this.mPositionList[mFrom].X, this.mPositionList[mTo].X, amount);
                    float y = MathHelper.Lerp(this.mPositionList[mFrom].Y, this.mPositionList[mTo].Y, amount);
                    // Keeps the previous two positions before the new lerped position is written.
                    this.mLastLastPosition = this.mLastPosition;
                    this.mLastPosition = this.mBodyGeometry.Position;
                    this.mBodyGeometry.Position = new Vector2(x, y);
                }
            }
            // Facing is frozen while shooting, so the beam stays on one side for the whole attack.
            if (!this.mShoot)
            {
                // FaceRight is true when the segment heads toward smaller X.
                if (mSegment.X < 0f)
                {
                    this.FaceRight = true;
                }
                else
                {
                    this.FaceRight = false;
                }
            }
            // Closes 3.5% of the gap each update. Going from 1.082 toward 1.042, the scale crosses
            // 1.06 after about 23 updates.
            this.mBodyGeometry.PerspectiveScale += (this.mTargetPerspective - this.mBodyGeometry.PerspectiveScale) * 0.035f;
            if (this.mBodyGeometry.PerspectiveScale < 1.06f)
            {
                this.mLevelLayer = 0;
            }
            else
            {
                this.mLevelLayer = 1;
            }
            // A shot needs more than 150 updates since the last one, non-negative health and more
            // than two segments flown, then a 1-in-200 chance per update.
            if (!this.mShoot && this.mShootTimer > 150 && this.Health >= 0 && this.mPositionIndex > 2 && this.mRandom.Next(0, 200) == 0)
            {
                this.mAttackMovie.Play(0);
                this.mShootTimer = 0;
                this.mShoot = true;
                // 375 covers the whole 350-update attack plus 25 updates after it.
                this.mShieldTimer = 375;
            }
            Vector2 mBeamDirection = default(Vector2);

            if (this.mShoot)
            {
                if (this.Shooting)
                {
                    float mFloor = 0f;
                    float mSparkOffset = 0f;
                    float mUpperLevelPosition = ((AngryBarryLevel)mLevel).mUpperLevelPosition;
                    float mLowerLevelPosition = ((AngryBarryLevel)mLevel).mLowerLevelPosition;
                    // Depth picks the floor the beam strikes, using the same 1.06 split that
                    // chooses the layer.
                    if (this.mBodyGeometry.PerspectiveScale < 1.06f)
                    {
                        mFloor = mLowerLevelPosition;
                    }
                    else
                    {
                        mFloor = mUpperLevelPosition;
                    }
                    if (!this.FaceRight)
                    {
                        // Sparks land 220 units ahead on the facing side, 35 units below the floor
                        // line.
                        mSparkOffset = 220f;
                    }
                    else
                    {
                        mSparkOffset = -220f;
                    }
                    Vector2 position = new Vector2(this.mBodyGeometry.Position.X + mSparkOffset, mFloor + 35f);
                    // Only the direction of this vector is used below. It is set on every frame
                    // the beam is fully on, whether or not a spark spawns.
                    mBeamDirection = new Vector2(mSparkOffset, mFloor + 35f);
                    // A spark appears on about one update in eight.
                    if (this.mRandom.Next(0, 8) == 0)
                    {
                        mParticleManager.AddParticle(position, 2f, 100f, default(Vector2), default(Vector2), true, this.mExplosionBlueAnim, true, SpriteEffects.None, 0f, this.mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                    }
                }
                // The shot ends once the timer exceeds mAttackLength, after which the 150-update
                // cooldown in the start test applies.
                if (this.mShootTimer > this.mAttackLength)
                {
                    this.mShootTimer = 0;
                    this.mShoot = false;
                }
            }
            if (this.Shooting)
            {
                this.mTriggers[0].Enabled = true;
                mBeamDirection.Normalize();
                // mBeamStep cycles through 0, 180, 360 and 540, so the trigger hops down the beam
                // each update. For example, a beam vector of (220, 435) normalises to about (0.45,
                // 0.89).
                float mBeamStep = this.mLaserAnimCounter % 4 * 180;
                this.mTriggers[0].Position = this.mBodyGeometry.Position + mBeamDirection * mBeamStep;
            }
            this.mShootTimer++;
            // Hit animation 2 is left alone until 60 updates after GetHit reset
            // mMainAnimationCounter; otherwise the attack or fly animation follows mShoot.
            if (this.mCurrentAnimationID != 2)
            {
                if (this.mShoot)
                {
                    this.SetAnimation(1);
                }
                else
                {
                    this.SetAnimation(0);
                }
            }
            else
            {
                if (this.mMainAnimationCounter > 60f)
                {
                    this.SetAnimation(0);
                }
            }
            if (this.Health < 0 && this.mAlpha > 0.01f)
            {
                this.mBodyGeometry.KillVelocityX();
                this.mBodyGeometry.KillVelocityY();
                int mExplosionInterval = 8;
                if (this.Health < 0)
                {
                    mExplosionInterval = 2;
                }
                if (this.Health < 0)
                {
                    base.ExplosionSounds(this.mMainAnimationCounter);
                }
                // With mExplosionInterval at 2, an explosion spawns every other frame. Offsets are random
                // directions up to 140 units, raised by 40.
                if (this.mMainAnimationCounter % mExplosionInterval == 0f)
                {
                    int id = this.mExplosionBlueAnim;
                    float mExplosionScale = 1f;
                    // Once health is below zero, the regular explosion animation replaces the blue
                    // one and is drawn 2.2 times larger.
                    if (this.Health < 0)
                    {
                        id = this.mExplosionAnim;
                        mExplosionScale = 2.2f;
                    }
                    float x2 = this.mRandom.Next(0, 200) - 100;
                    float y2 = this.mRandom.Next(0, 200) - 100;
                    Vector2 mSpot = new Vector2(x2, y2);
                    mSpot.Normalize();
                    mSpot *= this.mRandom.Next(0, 140);
                    mSpot -= new Vector2(0f, 40f);
                    mParticleManager.AddParticle(this.mBodyGeometry.Position + mSpot, mExplosionScale, 100f, default(Vector2), default(Vector2), true, id, true, SpriteEffects.None, 0f, this.mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
                }
            }
            if (this.Health < 0)
            {
                if (this.State != "struck")
                {
                    // Runs once on death: 120 updates of shield, the level's "boss_dead" trigger,
                    // motion stopped, no further strikes, and a fade from 1 to 0 in steps of
                    // 1/120.
                    if (this.State != "dead")
                    {
                        this.mShieldTimer = 120;
                        ((AngryBarryLevel)mLevel).Trigger("boss_dead", mSettings, mCamera, mResources);
                        this.mBodyGeometry.KillVelocityX();
                        this.mBodyGeometry.KillVelocityY();
                        this.mStrikeable = false;
                        if (this.State != "dead")
                        {
                            this.SetFade(1f, 0f, 0.008333334f);
                        }
                        this.State = "dead";
                    }
                }
            }
            this.mLaserAnimCounter++;
            this.mShieldTimer--;
            this.mMainAnimationCounter++;
            this.mHit = -1;
            // The path counter is frozen during the hit animation, so the pawn pauses in place
            // when struck.
            if (this.mCurrentAnimationID != 2)
            {
                this.mPositionLerpCounter++;
            }
            // Advances the movie one frame per update, so frame numbers in AttackMovie count
            // updates.
            this.mAttackMovie.Update(1);
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // No hit type gets through while the shield timer is positive.
            if (this.mShieldTimer > 0)
            {
                return false;
            }
            // Remaps "sweep" to "combo2" and "nuke" to "punch", then ignores "fireball" entirely.
            if (mColliderType == "sweep")
            {
                mColliderType = "combo2";
            }
            if (mColliderType == "nuke")
            {
                mColliderType = "punch";
            }
            if (mColliderType == "fireball")
            {
                return false;
            }
            bool result = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            // A hit rejected by the base class still returns true, without any damage.
            if (!result)
            {
                return true;
            }
            // Heavy hits reset the hit-animation clock and grant 120 updates of shield for 2
            // damage; from 25 health, 13 heavy hits bring health to -1.
            if (mColliderType == "combo1" || mColliderType == "combo2" || mColliderType == "powerpunch" || mColliderType == "sweep" || mColliderType == "item")
            {
                this.mMainAnimationCounter = 0f;
                this.SetAnimation(2);
                AudioManager.PlaySound("doing", 1f, 0f);
                this.mShieldTimer = 120;
                this.Health -= 2;
                this.mHit = 2;
            }
            else
            {
                // A punch removes 1 health and sets mShakeTime to -1, with no shield afterwards.
                if (mColliderType == "punch")
                {
                    this.mShakeTime = -1;
                    this.Health -= 1;
                    this.mHit = 1;
                }
            }
            return true;
        }

        public override bool GetDeadTest()
        {
            // Death is decided in UpdateLogic by Health dropping below 0, not by this test.
            return false;
        }

        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // The tilt is 28 degrees, mirrored by facing and scaled by the movie scalar, so it
            // ramps in over frames 25 to 75.
            float mTilt = -MathHelper.ToRadians(28f);
            if (!this.mFaceRight)
            {
                mTilt *= -1f;
            }
            mAngleModify += this.mAttackMovie.GetScalar(0) * mTilt;
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
            if (this.Shooting)
            {
                SpriteEffects effects = SpriteEffects.FlipHorizontally;
                if (this.FaceRight)
                {
                    effects = SpriteEffects.None;
                }
                // The laser frame alternates every update between the first two frame graphics.
                Texture2D texture = mResources.GetTexture(this.mLaserFrames[this.mLaserAnimCounter % 2]);
                Vector2 mLaserSize = new Vector2(texture.Width, texture.Height);
                // The pivot sits at 94% across and 4% down the texture, mirrored horizontally when
                // facing left, so the beam is anchored at the body.
                Vector2 mLaserOrigin = new Vector2(0.94f, 0.04f);
                if (!this.FaceRight)
                {
                    mLaserOrigin.X = 1f - mLaserOrigin.X;
                }
                // The laser fades together with the pawn.
                Color color = new Color(255, 255, 255, (byte)(this.mAlpha * 255f));
                mCamera.DrawSprite(mSpriteBatch, texture, this.mBodyGeometry.Position, color, 0f, mLaserOrigin * mLaserSize, new Vector2(1.2f), effects, this.mBodyGeometry.PerspectiveScale * mZoomModify);
            }
        }

        public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            // Only the health bar is drawn in the UI pass.
            base.DrawHealth(mSpriteBatch, mCamera, mResources);
        }

        /// <summary>
        /// Scalar 0 is 0 for frames 0 to 25, rises to 1 by frame 75, holds until mAttackLength - 50
        /// and falls back to 0 at mAttackLength.
        /// </summary>
        private class AttackMovie : Movie
        {
            public AttackMovie(int mAttackLength) : base(mAttackLength)
            {
                base.AddScalar(0f, 0f, 0, 25, -2f, 0);
                base.AddScalar(0f, 1f, 25, 75, -2f, 0);
                base.AddScalar(1f, 1f, 75, mAttackLength - 50, 1f, 0);
                base.AddScalar(1f, 0f, mAttackLength - 50, mAttackLength, -2f, 0);
            }
        }
    }
}
