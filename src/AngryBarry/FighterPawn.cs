/*
 * A shared base for brawler fighters that layers combat, targeting, holding and a two-level floor
 * on top of the engine's Pawn. Each UpdateLogic freezes pawns far from the camera, tracks floor
 * contact, eases perspective scale during a layer change, runs the hitch and shake timers, picks
 * the nearest target and moves between the "struck", "fall" and "walk" states before calling the
 * base update. Hits travel through GetHit as string types: a struck victim answers its attacker
 * with "connected", and the attacker sends "blood" back so the victim's Bleed can draw the effect.
 * SetHeld records the holder's index in mTargets, and Draw uses that index to read the holder's
 * HoldAngle. ConnectedCount and KilledCount are zeroed at the end of every UpdateLogic, so they
 * only hold what GetHit counted since the previous update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;

namespace AngryBarry
{
    abstract class FighterPawn : Pawn
    {
        /// <summary>
        /// GetHit ignores a hit from a pawn on a different LevelLayer only when both this pawn and
        /// the collider have this flag set.
        /// </summary>
        public bool mGetHitTestLayer = true;

        /// <summary>
        /// Sound ids are assigned in the constructor and passed straight to AudioManager.PlaySound.
        /// Subclasses can overwrite them because they are protected.
        /// </summary>
        protected int mSoundIDEnemyHit;
        protected int mSoundIDEnemyHitHard;
        protected int mSoundIDLightPunch;
        protected int mSoundIDHardKick;
        protected int mSoundIDItemHit;
        protected int mSoundIDWoosh1;
        protected int mSoundIDWoosh2;
        protected int mSoundIDClang1;
        protected int mSoundIDClang2;

        /// <summary>
        /// Animation ids used for particles. Bleed switches to mExplosionBlueAnim for blood type 3.
        /// </summary>
        protected int mExplosionAnim;
        protected int mExplosionBlueAnim;
        protected int mExplosionHumanAnim;

        /// <summary>
        /// The particle animation that SpawnAcorns gives every acorn.
        /// </summary>
        protected int mAcornAnimation;

        /// <summary>
        /// The victim's GetHit writes this on the attacker, except for the "connected" and
        /// "deflected" types. Bleed reads it on the attacker to choose the item-style blood.
        /// </summary>
        string mLastHitType = "";

        bool mHitSoundsEnabled = true; // this is set to false once a punch has played its hit sound. This way for multiple targets we don't get multple sounds
        /// <summary>
        /// When false, strike reactions in GetHit only happen while mOnFloor is true, so hits that
        /// land in the air are skipped.
        /// </summary>
        protected bool mGetHitWhileNotOnFloor;

        /// <summary>
        /// Draw skips a pawn with this flag cleared only once mAlpha is below 0.0001. While the
        /// flag is set, the pawn is always drawn.
        /// </summary>
        public bool mDraw = true;
        protected bool mHasSounds = true;
        /// <summary>
        /// Counts updates since the last "punch" hit. SpawnAcorns gives 30 acorns for a combo that
        /// arrives within 30 updates of a punch.
        /// </summary>
        public int mLastHitTimer;
        /// <summary>
        /// Counts updates since ChangeLayerUp or ChangeLayerDown. UpdateLogic divides it by the
        /// level's change time to ease the perspective scale.
        /// </summary>
        public float mChangeLayerCounter;
        /// <summary>
        /// Records which direction the current layer change is going. It selects the time used and
        /// whether the eased scale is inverted.
        /// </summary>
        bool mChangingLayerUp;

        protected bool mIsPlayer;
        public bool mIsWeapon;

        /// <summary>
        /// Forces the shake branch of UpdateLogic to run even when the state is not "struck".
        /// </summary>
        protected bool mForceShake;

        public bool mHolding;

        /// <summary>
        /// Turns off nearest-target selection only. mTargets is still pruned of dead pawns.
        /// </summary>
        public bool mDisableTargetSelection;

        protected bool mHasSpeech;
        protected bool mTwoPlayers;

        /// <summary>
        /// Swaps which side of the hit point Bleed offsets the blood toward.
        /// </summary>
        protected bool mReverseBlood;

        /// <summary>
        /// The base draw order. UpdateLayer subtracts 100000 for each level of mLevelDrawLayer.
        /// </summary>
        public int mFighterLayer;
        /// <summary>
        /// The level used for drawing. It can lag behind mLevelLayer during a layer change.
        /// </summary>
        int mLevelDrawLayer;
        /// <summary>
        /// The logical level. UpdateLogic maps 0 to the level's lower scale and 1 to its upper
        /// scale, and any other value to a scale of 1.
        /// </summary>
        protected int mLevelLayer;

        /// <summary>
        /// Added to the rotation Draw uses.
        /// </summary>
        protected float mLocalAngle;

        /// <summary>
        /// Bounds that IsTimeToAttackAgain applies to the number of updates spent in "escape".
        /// </summary>
        public int mMaxEscapeTimer = 80;
        public int mMinEscapeTimer = 25;

        protected SpriteEffects mDrawEffects;

        /// <summary>
        /// The texture loaded by the constructor and stretched into every part of the health bar.
        /// </summary>
        Texture2D mBlock;

        /// <summary>
        /// Draw reads this through HoldAngle on the holder to rotate the pawn it holds.
        /// </summary>
        protected float mHoldAngle;

        protected int mConnectLimiter = -1;
        /// <summary>
        /// When UpdateAnimation reports an attack, a true value adds one bash, and the flag is then
        /// cleared.
        /// </summary>
        protected bool mStrikeConnected;

        /// <summary>
        /// Once this exceeds mMaxBashes (the fourth bash with the default of 3), the next GetHit
        /// makes the pawn ungrabbable.
        /// </summary>
        protected int mBashes;

        /// <summary>
        /// When held, Draw adds a quarter turn and flips the sprite vertically instead of
        /// horizontally when it faces left.
        /// </summary>
        protected bool mRotateHeld;
        protected bool mHeld;

        Vector2 mHoldOffset;

        protected Color mSpeechColor = new Color((byte)255, (byte)255, (byte)255, (byte)180);

        /// <summary>
        /// The current target, always taken from mTargets by AddTarget or by the nearest-target
        /// search.
        /// </summary>
        FighterPawn mTarget;

        /// <summary>
        /// Holds the pawns this fighter targets, plus any holder appended by SetHeld. It starts
        /// with capacity 3 and grows as needed. Entries with negative health are removed during
        /// updates.
        /// </summary>
        public List<FighterPawn> mTargets;

        protected int mSpeechBubblesStartID;

        protected bool mSpeech;

        /// <summary>
        /// The number of updates a hit freezes the animation. GetHit copies it into mHitchTimer.
        /// </summary>
        protected int mHitchLength = 8;
        /// <summary>
        /// An offset used only when drawing, set to ±4 on X while the pawn shakes.
        /// </summary>
        protected Vector2 mPositionAdjust = new Vector2();
        /// <summary>
        /// Counts down once per update. It starts at -1, so a new pawn is neither in a hitch nor
        /// shaking.
        /// </summary>
        protected float mHitchTimer = -1;
        /// <summary>
        /// When false, GetHit skips every strike reaction but still handles "connected", "blood"
        /// and the base call.
        /// </summary>
        protected bool mStrikeable = true;
        public bool mGrabable = true;

        protected bool mFaceRight = true;

        /// <summary>
        /// The state entered when the shake ends. A value of "fall" also triggers Fall in
        /// UpdateLogic.
        /// </summary>
        protected string mStateAfterStruck = "escape";

        /// <summary>
        /// Set each update when the dot product of the average collision normal with the gravity
        /// direction is above 0.49, which means the normal is within roughly 60 degrees of gravity.
        /// </summary>
        protected bool mOnFloor;
        protected Vector2 mGroundDirection;
        protected float mGroundAngle;

        protected Color mColor = Color.White;
        protected int mFlashTimer = -1; // hit flash

        protected bool mWasOnFloor;
        protected bool mLastLastOnFloor;

        /// <summary>
        /// Draws the bar in DrawHealth. A pawn that is not a weapon and not a player and has no bar
        /// ignores every GetHit type except "nuke".
        /// </summary>
        protected bool mHealthBar;

        /// <summary>
        /// A negative value means dead. GetHit then returns false, the pawn is pruned from other
        /// fighters' target lists and its shake shortens. Zero still counts as alive.
        /// </summary>
        protected int mMaxHealth = 10;
        int mHealth = 10;

        protected int mMaxBashes = 3;

        /// <summary>
        /// Set by ChangeLayerUp or ChangeLayerDown and cleared on the first update that finds the
        /// pawn on the floor.
        /// </summary>
        bool mChangeLevelLayer;

        protected float mAsWeaponSize = 140;

        /// <summary>
        /// Bleed draws blood for types 0 and 1, and turns type 3 into a larger blue burst. Any
        /// other value draws nothing and returns false.
        /// </summary>
        protected int mBloodType = 0;

        /// <summary>
        /// Zeroed every update and passed to the animation as the draw origin.
        /// </summary>
        protected Vector2 mHoldOrigin = new Vector2();

        protected bool mMovementOrdering = true; // we want this false for guys who are thrown in the air. Otherelse a they will do a weird lowering

        /// <summary>
        /// Incremented by GetHit and zeroed at the end of each UpdateLogic.
        /// </summary>
        int mConnectedCount;
        int mKilledCount;

        /// <summary>
        /// Lets UpdateLogic stop early when the pawn is more than 2080 units from the camera.
        /// </summary>
        protected bool mFreezable = true;

        /// <summary>
        /// Counts consecutive updates in the "escape" state and resets in any other state.
        /// </summary>
        int mEscapeTimer;

        /// <summary>
        /// The force Fall applies. It replaces the current Force rather than adding to it.
        /// </summary>
        protected Vector2 mFallDirection;

        protected Vector2 mHealthBarAdjust = new Vector2(); // this is here for anyone up at the top of the screen as their health bar will disapear otherwise

        /// <summary>
        /// Set to 60 by Fall and decremented only on updates where the pawn is on the floor. When
        /// it goes below zero, the "fall" state ends.
        /// </summary>
        protected int mFallTimer = -1;

        /// <summary>
        /// When set, UpdateLogic flags the pawn for deletion based on its horizontal distance from
        /// the camera.
        /// </summary>
        protected bool mRemoveOffScreen;

        /// <summary>
        /// The horizontal camera distance beyond which a removable pawn is deleted at once.
        /// </summary>
        public float mDeleteDistance = 900;

        /// <summary>
        /// Counts updates spent more than 700 units horizontally from the camera. It is reset when
        /// the pawn comes closer.
        /// </summary>
        int mNotVisibleTimer;

        /// <summary>
        /// The number of shake updates after a hitch. Most hit types set it to 50, and a dead pawn
        /// uses 10 instead.
        /// </summary>
        public int mShakeTime = 50;

        /// <summary>
        /// The index of the holder in mTargets, or -1 if the pawn was never held.
        /// </summary>
        protected int mHeldID = -1;

        /// <summary>
        /// Sets the default sound and animation ids and loads the "block" texture from the
        /// resources. The resources must contain that texture.
        /// </summary>
        public FighterPawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition)
        {
            mSpeechBubblesStartID = 91;

            mSoundIDEnemyHit = 4;
            mSoundIDEnemyHitHard = 5;
            mSoundIDLightPunch = 9;
            mSoundIDHardKick = 6;
            mSoundIDItemHit = 8;
            mSoundIDWoosh1 = 14;
            mSoundIDWoosh2 = 15;
            mSoundIDClang1 = 18;
            mSoundIDClang2 = 19;

            mExplosionAnim = 19;
            mExplosionBlueAnim = 20;
            mExplosionHumanAnim = 21;

            mAcornAnimation = 22;

            mBlock = mResources.GetTexture("block");

            mTargets = new List<FighterPawn>(3);
        }

        /// <summary>
        /// An empty virtual hook for subclasses.
        /// </summary>
        public virtual void Leave()
        {
        }

        /// <summary>
        /// Plays the sound only on the update where the animation first reaches mFrame, because
        /// that frame has to differ from LastFrame. Unlike the other overloads, it does not check
        /// the camera distance.
        /// </summary>
        protected void PlaySound(int mFrame, int mSoundID, ResourceLibrary mResources)
        {
            if (CurrentFrame == mFrame && LastFrame != CurrentFrame)
            {
                AudioManager.PlaySound(mSoundID, 1, 0);
            }
        }

        /// <summary>
        /// The offset from this pawn to the camera, refreshed at the start of every UpdateLogic,
        /// even when the pawn then freezes. The sound overloads below stay silent once its X is 800
        /// or more.
        /// </summary>
        Vector2 vm = new Vector2();
        protected void PlaySound(int mSoundID, float mVolume, ResourceLibrary mResources)
        {
            if (Math.Abs(vm.X) < 800)
            {
                AudioManager.PlaySound(mSoundID, mVolume, 0);
            }
        }

        protected void PlaySound(int mFrame, int mSoundID, float mVolume, ResourceLibrary mResources)
        {
            if (Math.Abs(vm.X) < 800)
            {
                if (CurrentFrame == mFrame && LastFrame != CurrentFrame)
                {
                    AudioManager.PlaySound(mSoundID, mVolume, 0);
                }
            }
        }

        protected void PlaySound(int mSoundID, ResourceLibrary mResources)
        {
            if (Math.Abs(vm.X) < 800)
            {
                AudioManager.PlaySound(mSoundID, 1, 0);
            }
        }

        /// <summary>
        /// Meant to be called repeatedly. Each call has a 1 in 4 chance of sound 32 and a 1 in 7
        /// chance of a quiet hard kick. It plays the hard hit when the truncated counter is a
        /// multiple of 12, for example 24.9 truncates to 24.
        /// </summary>
        protected void ExplosionSounds(float mCounter)
        {
            if (mRandom.Next(0, 4) == 0)
            {
                AudioManager.PlaySound(32, 1, 0);
            }

            if (mRandom.Next(0, 7) == 0)
            {
                AudioManager.PlaySound(mSoundIDHardKick, 0.4f, 0);
            }

            if ((int)mCounter % 12 == 0)
            {
                AudioManager.PlaySound(mSoundIDEnemyHitHard, 1, 0);
            }
        }

        /// <summary>
        /// Set to 83 when a power punch lands and decremented every update. GetHit ignores further
        /// power punches while it is positive, which lasts about 83 updates.
        /// </summary>
        float mNoPowerPunchTimer = -10;

        protected FighterPawn TargetPawn
        {
            get
            {
                return mTarget;
            }
        }

        public bool ChangeLevelLayer
        {
            get { return mChangeLevelLayer; }
        }

        /// <summary>
        /// Null or deleted pawns are ignored. Duplicates are not checked, and the new pawn becomes
        /// the current target straight away.
        /// </summary>
        public void AddTarget(FighterPawn mNewTarget)
        {
            if (mNewTarget == null)
            {
                return;
            }

            if (mNewTarget.Deleted)
            {
                return;
            }

            mTargets.Add(mNewTarget);

            mTarget = mNewTarget;
        }

        /// <summary>
        /// Looks for the holder with Equals and records its index. If the holder is not found, it
        /// is appended, and its index is the old count.
        /// </summary>
        public virtual void SetHeld(FighterPawn mHolder)
        {
            Held = true;

            bool mFound = false;
            for (int h = 0; h < mTargets.Count; h++)
            {
                if (mTargets[h].Equals(mHolder))
                {
                    mHeldID = h;
                    mFound = true;
                    break;
                }
            }

            if (!mFound)
            {
                mHeldID = mTargets.Count;
                mTargets.Add(mHolder);
            }
        }

        public int ConnectedCount
        {
            get { return mConnectedCount; }
        }

        public int KilledCount
        {
            get { return mKilledCount; }
        }

        public string LastHitType
        {
            get { return mLastHitType; }
            set { mLastHitType = value; }
        }

        /// <summary>
        /// Always false while the pawn is held, whatever mGrabable holds.
        /// </summary>
        public virtual bool Grabable
        {
            get
            {
                if (Held)
                {
                    return false;
                }

                return mGrabable;
            }
        }

        public int LevelDrawLayer
        {
            get { return mLevelDrawLayer; }
        }

        public int MaxHealth
        {
            get { return mMaxHealth; }
            set { mMaxHealth = value; }
        }

        public virtual int Health
        {
            get { return mHealth; }
            set { mHealth = value; }
        }

        public int LevelLayer
        {
            get { return mLevelLayer; }
            set { mLevelLayer = value; }
        }

        public int Bashes
        {
            get { return mBashes; }
            set { mBashes = value; }
        }

        public int MaxBashes
        {
            get { return mMaxBashes; }
            set { mMaxBashes = value; }
        }

        public bool OnFloor
        {
            get { return mOnFloor; }
        }

        /// <summary>
        /// Does nothing while held. Otherwise it leaves the floor, cancels vertical velocity,
        /// switches the logical layer to 1 at once and pushes against gravity with the level's up
        /// power times 1.22. UpdateLogic turns platform collision back on once the pawn starts
        /// coming down.
        /// </summary>
        public void ChangeLayerUp(Vector2 mGroundDirection, AngryBarryLevel mLevel)
        {
            if (!mHeld)
            {
                mChangingLayerUp = true;
                mChangeLayerCounter = 0;

                mOnFloor = false;
                mChangeLevelLayer = true;

                mBodyGeometry.KillVelocityY();

                mLevelLayer = 1;
                Force = -mGroundDirection * mLevel.mLayerChangeUpPower * 1.22f;
            }
        }

        /// <summary>
        /// The downward counterpart of ChangeLayerUp. It also turns platform collision off, and
        /// nothing in this class turns it back on for a downward change.
        /// </summary>
        public void ChangeLayerDown(Vector2 mGroundDirection, AngryBarryLevel mLevel)
        {
            if (!mHeld)
            {
                mChangingLayerUp = false;
                mChangeLayerCounter = 0;

                mOnFloor = false;
                mChangeLevelLayer = true;

                mBodyGeometry.KillVelocityY();
                mPlatformCollision = false;

                mLevelLayer = 0;
                Force = -mGroundDirection * mLevel.mLayerChangeDownPower * 1.22f;
            }
        }

        /// <summary>
        /// A false result from QueryAreaMap over the body's X position and width counts as clear.
        /// The returned true only reflects that query, because ChangeLayerUp still does nothing for
        /// a held pawn.
        /// </summary>
        public bool ChangeLayerUpIfClear(Vector2 mGroundDirection, AngryBarryLevel mLevel)
        {
            bool r = mLevel.QueryAreaMap(mLevelLayer, mBodyGeometry.Position.X, mBodyGeometry.Size.X);

            if (!r)
            {
                ChangeLayerUp(mGroundDirection, mLevel);
                return true;
            }

            return false;
        }

        public bool ChangeLayerDownIfClear(Vector2 mGroundDirection, AngryBarryLevel mLevel)
        {
            bool r = mLevel.QueryAreaMap(mLevelLayer, mBodyGeometry.Position.X, mBodyGeometry.Size.X);

            if (!r)
            {
                ChangeLayerDown(mGroundDirection, mLevel);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the overload above, but the checked width is scaled. For example, a multiplier of 2
        /// on a 40-unit body checks a span of 80.
        /// </summary>
        public bool ChangeLayerUpIfClear(Vector2 mGroundDirection, float mSizeMultiplier, AngryBarryLevel mLevel)
        {
            bool r = mLevel.QueryAreaMap(mLevelLayer, mBodyGeometry.Position.X, mBodyGeometry.Size.X * mSizeMultiplier);

            if (!r)
            {
                ChangeLayerUp(mGroundDirection, mLevel);
                return true;
            }

            return false;
        }

        public bool ChangeLayerDownIfClear(Vector2 mGroundDirection, float mSizeMultiplier, AngryBarryLevel mLevel)
        {
            bool r = mLevel.QueryAreaMap(mLevelLayer, mBodyGeometry.Position.X, mBodyGeometry.Size.X * mSizeMultiplier);

            if (!r)
            {
                ChangeLayerDown(mGroundDirection, mLevel);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts a displacement-like vector into force by multiplying it by 0.06/dt². At 60
        /// updates per second the factor is 0.06×3600 = 216, so (1,0) adds (216,0). A zero elapsed
        /// time makes the division blow up.
        /// </summary>
        public void AddForce(Vector2 f, GameTime mGameTime)
        {
            float deltaTime = (float)mGameTime.ElapsedGameTime.TotalSeconds;
            float moveTime = 0.06f;
            float dt = deltaTime * deltaTime;

            Vector2 force = f * moveTime / dt;
            Force += force;
        }

        /// <summary>
        /// Example at 60 updates per second: a target of 300 with a velocity X of 100 gives a
        /// difference of -200, which adds a force of -43200. At a velocity of 300 or more, no force
        /// is added.
        /// </summary>
        public void MoveLeft(float mTargetVelocity, GameTime mGameTime)
        {
            float deltaTime = (float)mGameTime.ElapsedGameTime.TotalSeconds;
            float moveTime = 0.06f; // The time to reach maximum speed in seconds.
            float dt = deltaTime * deltaTime;

            // Force is only applied while the pawn moves left slower than the target speed, and it
            // pushes toward it. Velocity points backwards, so positive velocity is leftward here.
            float velocityDifference = mBodyGeometry.Velocity.X - mTargetVelocity;
            if (velocityDifference <= 0)
            {
                Vector2 force = new Vector2(velocityDifference * moveTime / dt, 0);
                Force += force;
            }
        }

        /// <summary>
        /// Mirrors MoveLeft against -target. For example, a target of 300 with a velocity X of 0
        /// gives a difference of 300, which adds a force of +64800 at 60 updates per second. Once
        /// the velocity reaches -300 the force is zero, and below that no force is added.
        /// </summary>
        public void MoveRight(float mTargetVelocity, GameTime mGameTime)
        {
            float deltaTime = (float)mGameTime.ElapsedGameTime.TotalSeconds;
            float moveTime = 0.06f; // The time to reach maximum speed in seconds.
            float dt = deltaTime * deltaTime;

            float velocityDifference = mBodyGeometry.Velocity.X - -mTargetVelocity;
            if (velocityDifference >= 0)
            {
                Vector2 force = new Vector2(velocityDifference * moveTime / dt, 0);
                Force += force;
            }
        }

        public float AsWeaponSize
        {
            get { return mAsWeaponSize; }
            set { mAsWeaponSize = value; }
        }

        public bool Held
        {
            get { return mHeld; }
            set { mHeld = value; }
        }

        public bool FaceRight
        {
            get { return mFaceRight; }
            set { mFaceRight = value; }
        }

        public Vector2 HoldOffset
        {
            get { return mHoldOffset; }
            set { mHoldOffset = value; }
        }

        public float HoldAngle
        {
            get
            {
                return mHoldAngle;
            }
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        /// <summary>
        /// Each read draws a new random number, which gives a 1 in 120 chance. The result is forced
        /// to true after more than 80 updates in "escape" and to false before 25, using the
        /// defaults. For example, 30 updates uses the random chance and 81 always returns true.
        /// </summary>
        protected bool IsTimeToAttackAgain
        {
            get
            {
                bool mTime = (mRandom.Next(0, 120) < 1);

                if (mEscapeTimer > mMaxEscapeTimer)
                {
                    mTime = true;
                }
                else if (mEscapeTimer < mMinEscapeTimer)
                {
                    mTime = false;
                }

                return mTime;
            }
        }

        /// <summary>
        /// The order matters: the freeze check can return before anything else runs, including the
        /// base update. The floor history and layer easing are updated before the timers, target
        /// selection and state changes. The base update runs before the final force, timer and
        /// counter resets.
        /// </summary>
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The dictionary indexer throws if the "two_player" key is missing from the settings.
            mTwoPlayers = (mSettings["two_player"] == 1);

            mHitSoundsEnabled = true;

            vm = mCamera.Position - mBodyGeometry.Position;

            float lvm = vm.Length();

            // The freeze uses the full distance, not just X. A frozen pawn skips the base update,
            // so it neither moves nor advances any timer.
            mFrozen = false;
            if (lvm > 2080 && mFreezable)
            {
                mFrozen = true;
                return;
            }

            // A held pawn's velocity is cancelled every update so that it follows its holder
            // rather than the physics.
            if (mHeld)
            {
                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();
            }

            if (State == "escape")
            {
                mEscapeTimer += 1;
            }
            else
            {
                mEscapeTimer = 0;
            }

            // The distance check comes before the counter increment. A pawn beyond mDeleteDistance
            // (900 by default) is flagged at once, while one between 700 and 900 is flagged once
            // the counter has passed 120.
            if (mRemoveOffScreen)
            {
                if (Math.Abs(vm.X) > mDeleteDistance || mNotVisibleTimer > 120)
                {
                    DeleteMe = true;
                }

                if (Math.Abs(vm.X) > 700)
                {
                    mNotVisibleTimer += 1;
                }
                else
                {
                    mNotVisibleTimer = 0;
                }
            }

            mGroundDirection = mGravity;
            mGroundDirection.Normalize();

            mGroundAngle = Vector2.Dot(mAverageCollisionNormal, mGroundDirection);

            // This keeps two frames of floor history. mWasOnFloor holds the previous frame's value
            // and mLastLastOnFloor the one before it.
            mLastLastOnFloor = mWasOnFloor;
            mWasOnFloor = mOnFloor;
            mOnFloor = (mGroundAngle > 0.49f);

            // Touching the floor ends both holding and any layer change, which stops the scale
            // easing below.
            if (mOnFloor)
            {
                Held = false;
                mChangeLevelLayer = false;
            }

            mHoldOrigin = new Vector2(0, 0);
            AngryBarryLevel l = (AngryBarryLevel)mLevel;

            // Once dead, the pawn stays ungrabbable because nothing in this class sets mGrabable
            // back to true.
            if (State == "dead")
            {
                mGrabable = false;
            }

            // During an upward change, platform collision is re-enabled only once vertical
            // velocity reaches zero or becomes positive, so the pawn can rise past the upper
            // platform first.
            if (mChangingLayerUp)
            {
                if (mBodyGeometry.Velocity.Y >= 0)
                {
                    mPlatformCollision = true;
                }
            }

            // Counter divided by time gives the progress, which is inverted when moving down.
            // Below 0.5 the scale stays at the lower level, above 0.8 it is at the upper level,
            // and between those it is linear. For example, an up change with time 20 at counter 13
            // gives 0.65, then 0.15×3.3333 = 0.5, so the scale is halfway between the two levels.
            if (mMovementOrdering)
            {
                if (mChangeLevelLayer)
                {
                    float mTime = l.mChangeLayerDownTime;
                    if (mChangingLayerUp)
                    {
                        mTime = l.mChangeLayerUpTime;
                    }

                    float mLevelChangeScale = mChangeLayerCounter / mTime;

                    if (!mChangingLayerUp)
                    {
                        mLevelChangeScale = 1 - mLevelChangeScale;
                    }

                    // Because the downward progress is already inverted, both branches below can
                    // use the same lower-to-upper lerp. A down change at counter 7 of 20 also ends
                    // up at 0.5. Once the counter passes the time, the value clamps at the end
                    // level.
                    float mHightMod = mLevelChangeScale;
                    if (mLevelChangeScale < 0.5f)
                    {
                        mHightMod = 0;
                    }
                    else if (mLevelChangeScale > 0.8f)
                    {
                        mHightMod = 1;
                    }
                    else
                    {
                        mHightMod = MathHelper.Lerp(0, 1, (mLevelChangeScale - 0.5f) * 3.3333f);
                    }

                    if (mChangingLayerUp)
                    {
                        mBodyGeometry.PerspectiveScale = MathHelper.Lerp(l.mLowerLevelScale, l.mUpperLevelScale, mHightMod);
                    }
                    else
                    {
                        mBodyGeometry.PerspectiveScale = MathHelper.Lerp(l.mLowerLevelScale, l.mUpperLevelScale, mHightMod);
                    }

                    mChangeLayerCounter++;
                }
                else if (mLevelLayer == 0)
                {
                    // Once the change ends, the scale snaps to the fixed value for the layer.
                    mBodyGeometry.PerspectiveScale = l.mLowerLevelScale;
                }
                else if (mLevelLayer == 1)
                {
                    mBodyGeometry.PerspectiveScale = l.mUpperLevelScale;
                }
                else
                {
                    mBodyGeometry.PerspectiveScale = 1;
                }

                // The draw layer only follows the logical layer while the pawn falls (velocity points
                // backwards). It goes in front of or behind the other layer at the top of the jump,
                // not at take-off.
                if (!mHeld)
                {
                    if (mLevelDrawLayer != mLevelLayer)
                    {
                        if (Velocity.Y < 0)
                        {
                            mLevelDrawLayer = mLevelLayer;
                        }
                    }
                }
            }
            else
            {
                // Without movement ordering, the draw layer follows the logical layer immediately.
                mLevelDrawLayer = mLevelLayer;
            }


            // Stepping MainAnimationCounter back holds the animation during a hitch. A hitch of 8
            // decrements to 7 on the next update and holds through -1, which is nine updates.
            mHitchTimer--;
            if (mHitchTimer >= -1)
            {
                MainAnimationCounter -= 1;
            }

            mFlashTimer--;

            mPositionAdjust = new Vector2(0, 0);
            // The shake starts after the hitch. mShakeC counts down from range - 2, for example 48
            // with a range of 50. It alternates +4 and -4 in blocks of four updates (48 gives +4,
            // 45 gives -4). When it goes negative, the state becomes mStateAfterStruck.
            if ((State == "struck" && mHitchTimer < 0) || mForceShake)
            {
                MainAnimationCounter -= 1;

                float mRange = mShakeTime;
                if (mHealth < 0)
                {
                    mRange = 10;
                }

                float mShakeC = mHitchTimer + mRange;
                if (mShakeC >= 0)
                {
                    if (mShakeC % 8 < 4)
                    {
                        mPositionAdjust = new Vector2(4, 0);
                    }
                    else
                    {
                        mPositionAdjust = new Vector2(-4, 0);
                    }
                }
                else
                {
                    State = mStateAfterStruck;
                }
            }

            // Without a current target, the nearest one is taken. With a target, there is an 8%
            // chance each update to switch to the nearest one, but never during "escape", "attack"
            // or "struck".
            if (!mDisableTargetSelection)
            {
                if (mTargets.Count > 0)
                {
                    if (mTarget == null)
                    {
                        float mMinDist = float.MaxValue;
                        int cID = -1;
                        for (int h = 0; h < mTargets.Count; h++)
                        {
                            Vector2 cv = mBodyGeometry.Position - mTargets[h].mBodyGeometry.Position;
                            float cl = cv.Length();
                            if (cl < mMinDist)
                            {
                                cID = h;
                                mMinDist = cl;
                            }
                        }
                        mTarget = mTargets[cID];
                    }
                    else
                    {
                        if (mRandom.Next(0, 100) < 8)
                        {
                            if (State != "escape" && State != "attack" && State != "struck")
                            {
                                float mMinDist = float.MaxValue;
                                int cID = -1;
                                for (int h = 0; h < mTargets.Count; h++)
                                {
                                    Vector2 cv = mBodyGeometry.Position - mTargets[h].mBodyGeometry.Position;
                                    float cl = cv.Length();
                                    if (cl < mMinDist)
                                    {
                                        cID = h;
                                        mMinDist = cl;
                                    }
                                }
                                mTarget = mTargets[cID];
                            }
                        }
                    }
                }
            }

            // After a RemoveAt the loop still advances h, so the entry that slides into slot h is
            // only checked on the next update. mHeldID is shifted down whenever an earlier entry
            // is removed.
            for (int h = 0; h < mTargets.Count; h++)
            {
                if (mTargets[h].Health < 0)
                {
                    mTargets.RemoveAt(h);
                    if (h < mHeldID)
                    {
                        mHeldID--;
                    }
                }
            }

            // The struck-to-fall transition only happens after the hitch has expired, and it reads
            // the position of the current target.
            if (State == "struck" && mStateAfterStruck == "fall" && mHitchTimer < 0)
            {
                Vector2 mNormalisedDist = TargetPawn.Position - mBodyGeometry.Position;

                Fall();

                State = "fall";
            }

            // The fall timer only runs on the floor, so 60 floor updates are needed. After that
            // the pawn walks, and with a 75% chance it tries to move to the other layer if that
            // area is clear.
            if (State == "fall")
            {
                if (mOnFloor)
                {
                    mFallTimer--;
                }

                if (mFallTimer < 0)
                {
                    State = "walk";

                    if (mRandom.Next(0, 100) < 75)
                    {
                        if (mLevelLayer == 1)
                        {
                            ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel);
                        }
                        else if (mLevelLayer == 0)
                        {
                            ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel);
                        }
                    }
                }
            }

            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

            // Held pawns finish every update with zero force, after the base update has run.
            if (Held)
            {
                Force = new Vector2();
            }

            // These run only on updates that were not frozen.
            mLastHitTimer += 1;
            mNoPowerPunchTimer -= 1;

            // Cleared last so that GetHit calls made before the next update can be counted afresh.
            mConnectedCount = 0;
            mKilledCount = 0;
        }

        public override void UpdateLayer()
        {
            int mGeoLayer = mFighterLayer;

            // For example, a fighter layer of 500 gives 500 on level 0 and -99500 on level 1. This
            // keeps the two levels apart as long as fighter layers stay within 100000.
            Layer = mGeoLayer - (mLevelDrawLayer * 100000);

            base.UpdateLayer();
        }

        /// <summary>
        /// A non-weapon collider must be a PlayerPawn for the cast. For a weapon, only "powerpunch"
        /// spawns acorns, and it uses the weapon's first entry in mTargets, so that list must not
        /// be empty.
        /// </summary>
        protected void Acorns(Pawn mColliderPawn, string mColliderType, ParticleManager mParticleManager, ResourceLibrary mResources)
        {
            if (!((FighterPawn)mColliderPawn).mIsWeapon)
            {
                if (mColliderType != "sign")
                {
                    SpawnAcorns((PlayerPawn)mColliderPawn, mColliderType, mParticleManager, mResources);
                }
            }
            else
            {
                if (mColliderType == "powerpunch")
                {
                    FighterPawn fp = ((FighterPawn)mColliderPawn).mTargets[0];

                    if (fp != null)
                    {
                        SpawnAcorns((PlayerPawn)fp, mColliderType, mParticleManager, mResources);
                    }
                }
            }
        }

        /// <summary>
        /// This pawn's own mLastHitTimer decides the combo bonus. Items and nukes give 12 acorns, a
        /// combo within 30 updates of a punch gives 30, any other combo1 gives 24, and everything
        /// else gives 6. "sweep" gives none.
        /// </summary>
        void SpawnAcorns(PlayerPawn mTg, string mColliderType, ParticleManager mParticleManager, ResourceLibrary mResources)
        {
            if (mColliderType == "sweep")
            {
                return;
            }

            int mAcornCount = 6;

            if (mColliderType == "item" || mColliderType == "nuke")
            {
                mAcornCount = 12;
            }
            else
            {
                if (mLastHitTimer < 30 && (mColliderType == "combo1" || mColliderType == "combo2"))
                {
                    mAcornCount = 30;
                }
                else
                {
                    if (mColliderType == "combo1")
                    {
                        mAcornCount = 24;
                    }
                }
            }

            // Integer halving, so 6 becomes 3 and 30 becomes 15.
            if (mTwoPlayers)
            {
                mAcornCount /= 2;
            }

            // A PlayerID of -1 is mapped to player 0 for the particle.
            int mPID = mTg.PlayerID;

            if (mPID == -1)
            {
                mPID = 0;
            }

            for (int h = 0; h < mAcornCount; h++)
            {
                // X falls in -500..499 and Y in -1500..-501, so after normalising, each acorn
                // heads up and to the side within about 45 degrees of straight up.
                float mAcornX = mRandom.Next(0, 1000) - 500;
                float mAcornY = mRandom.Next(0, 1000) - 1500;
                Vector2 mAcornDirection = new Vector2(mAcornX, mAcornY) / 1000;
                mAcornDirection.Normalize();

                // The power is between 7/30 and 27/30, so the speed is 60000×power/3600, roughly
                // 3.9 to 15.
                float mPower = (mRandom.Next(7, 28) / 30f);
                Vector2 mVelocity = mAcornDirection * (2000 * 30) * mPower / 3600;

                mParticleManager.AddParticleWithLogic(mBodyGeometry.Position + mAcornDirection * 30, 0.5625f, 1000, mVelocity, new Vector2(), false, mAcornAnimation, false, 0, 0, mBodyGeometry.PerspectiveScale, Color.White, mLevelLayer + 10, mPID);
            }
        }

        /// <summary>
        /// Spawns one sparkle per call at a random direction on a circle of radius mSize, moving
        /// outward at 2000. Repeated calls build up the shield effect.
        /// </summary>
        protected void Shield(float mSize, int mSparkleAnimation, ParticleManager mParticleManager)
        {
            float mSparkleX = mRandom.Next(0, 1000) - 500;
            float mSparkleY = mRandom.Next(0, 1000) - 500;
            Vector2 mSparkleDirection = new Vector2(mSparkleX, mSparkleY) / 1000;
            mSparkleDirection.Normalize();

            Vector2 mPos = mBodyGeometry.Position + (mSparkleDirection * mSize);

            Vector2 mVelocity = mSparkleDirection * (2000 * 1);

            if (Health < 0)
            {
                mSparkleDirection *= 0.5f;
            }
            mParticleManager.AddParticleNoExplosionHits(mPos, 0.2f, 55, mGravity * 0.001f, mVelocity, false, mSparkleAnimation, false, 0, 0, mBodyGeometry.PerspectiveScale, Color.White, mLevelLayer);
        }

        /// <summary>
        /// Same as the overload above, but with a caller-chosen particle size.
        /// </summary>
        protected void Shield(float mSize, float mParticleSize, int mSparkleAnimation, ParticleManager mParticleManager)
        {
            float mSparkleX = mRandom.Next(0, 1000) - 500;
            float mSparkleY = mRandom.Next(0, 1000) - 500;
            Vector2 mSparkleDirection = new Vector2(mSparkleX, mSparkleY) / 1000;
            mSparkleDirection.Normalize();

            Vector2 mPos = mBodyGeometry.Position + (mSparkleDirection * mSize);

            Vector2 mVelocity = mSparkleDirection * (2000 * 1);

            mParticleManager.AddParticleNoExplosionHits(mPos, mParticleSize, 55, mGravity * 0.001f, mVelocity, false, mSparkleAnimation, false, 0, 0, mBodyGeometry.PerspectiveScale, Color.White, mLevelLayer);
        }

        /// <summary>
        /// Each attack the base reports adds at most one bash, because mStrikeConnected is cleared
        /// on the same update.
        /// </summary>
        protected override bool UpdateAnimation(GameTime mGameTime, Level mLevel, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            bool mAttacking = base.UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

            if (mAttacking)
            {
                if (mStrikeConnected)
                {
                    mBashes++;
                }
            }

            if (mAttacking)
            {
                mStrikeConnected = false;
            }

            return mAttacking;
        }

        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // Pawns that are not weapons or players and have no health bar react only to "nuke".
            // Every other type returns false before any grab handling.
            if (!mIsWeapon)
            {
                if (!mHealthBar)
                {
                    if (mColliderType != "nuke" && !mIsPlayer)
                    {
                        return false;
                    }
                }
            }

            // A grab is answered with "grab" sent back to the grabber, but only when both pawns
            // are on the same LevelLayer. The collider must be a FighterPawn for this cast.
            if (mGrabable)
            {
                if (mColliderType == "grab")
                {
                    if (((FighterPawn)mColliderPawn).LevelLayer == LevelLayer)
                    {
                        mColliderPawn.GetHit(this, "grab", 0, new Vector2(), 0, mResources, mParticleManager);
                    }
                }

                if (mColliderType == "dropped" || mColliderType == "thrown")
                {
                    if (mColliderType == "thrown")
                    {
                        Force += mHitNormal;
                    }
                }

                // This runs on any GetHit while the pawn is grabbable, so the bash limit takes
                // effect on the next hit of any type.
                if (mBashes > mMaxBashes)
                {
                    mGrabable = false;
                }
            }

            // Dead pawns reject every type that has not already been handled, including
            // "death_count".
            if (Health < 0)
            {
                return false;
            }

            if (mColliderType == "powerpunch")
            {
                if (mNoPowerPunchTimer > 0)
                {
                    return false;
                }
            }

            // "death_count" is only a tally and never reaches the strike code.
            if (mColliderType == "death_count")
            {
                mKilledCount++;
                return false;
            }

            if (mGetHitTestLayer)
            {
                if (((FighterPawn)mColliderPawn).mGetHitTestLayer)
                {
                    if (((FighterPawn)mColliderPawn).LevelLayer != LevelLayer)
                    {
                        return false;
                    }
                }
            }

            // Here this pawn is the victim being asked to draw blood. The result tells the
            // attacker whether to show HitBanner.
            if (mColliderType == "blood")
            {
                if (Bleed(mHitNormal, mHitDepth, mColliderPawn, mResources, mParticleManager, mColliderType))
                {
                    return true;
                }
                return false;
            }

            // Each strike type below calls "connected" on the attacker before setting its own
            // hitch. That call can come back here as "blood" and run Bleed while this pawn is
            // still mid-reaction.
            if (mStrikeable)
            {
                if (mOnFloor || mGetHitWhileNotOnFloor)
                {

                    if (mColliderType != "connected" && mColliderType != "deflected")
                    {
                        ((FighterPawn)mColliderPawn).LastHitType = mColliderType;
                    }

                    // Combos also trigger a shockwave, a camera shake and an explosion 60 units
                    // above the first trigger, but only when the pawn has at least one trigger.
                    if (mColliderType == "combo1" || mColliderType == "combo2")
                    {
                        mShakeTime = 50;

                        mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 2, mResources, mParticleManager);
                        mHitchTimer = mHitchLength;

                        State = "struck";

                        AudioManager.PlaySound(mSoundIDEnemyHitHard, 1, 0);

                        if (mTriggers.Count > 0)
                        {
                            GameLogic.SetShockwave(mTriggers[0].Position - new Vector2(0, 60));
                            GameLogic.Shake(20, 0.97f);

                            mParticleManager.Explode(mTriggers[0].Position - new Vector2(0, 60), 30);
                        }
                    }
                    else
                    {
                        if (mColliderType == "sign")
                        {
                            mShakeTime = 50;

                            mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 2, mResources, mParticleManager);
                            mHitchTimer = mHitchLength;

                            State = "struck";

                            AudioManager.PlaySound(mSoundIDEnemyHitHard, 1, 0);
                        }
                        else
                        {
                            if (mColliderType == "powerpunch")
                            {
                                mShakeTime = 50;

                                // This starts the power-punch immunity checked at the top of
                                // GetHit.
                                mNoPowerPunchTimer = 83;

                                mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 2, mResources, mParticleManager);
                                mHitchTimer = mHitchLength;

                                State = "struck";

                                AudioManager.PlaySound(mSoundIDEnemyHitHard, 1, 0);
                            }
                            else
                            {
                                // A sweep only sets the shake time. It does not change state or
                                // notify the attacker.
                                if (mColliderType == "sweep")
                                {
                                    mShakeTime = 50;
                                }
                                else
                                {
                                    if (mColliderType == "punch")
                                    {
                                        // The reset here is what lets a follow-up combo within 30
                                        // updates spawn the larger acorn burst.
                                        mLastHitTimer = 0;

                                        PlayHitSound(mResources);

                                        mShakeTime = 50;

                                        State = "struck";

                                        mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 1, mResources, mParticleManager);
                                        mHitchTimer = mHitchLength;
                                    }
                                    else
                                    {
                                        // "item" and "nuke" send a depth of 1 and shake the
                                        // camera. "item" also plays a hit sound. Unknown types
                                        // fall through with no reaction.
                                        if (mColliderType == "item")
                                        {
                                            mShakeTime = 50;

                                            PlayHitSound(mResources);

                                            State = "struck";

                                            mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 1, mResources, mParticleManager);
                                            mHitchTimer = mHitchLength;

                                            GameLogic.Shake(20, 0.97f);
                                        }
                                        else
                                        {
                                            if (mColliderType == "nuke")
                                            {
                                                mShakeTime = 50;
                                                State = "struck";

                                                mColliderPawn.GetHit(this, "connected", 0, new Vector2(), 1, mResources, mParticleManager);
                                                mHitchTimer = mHitchLength;

                                                GameLogic.Shake(20, 0.97f);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }



                }
            }

            // The attacker handles its confirmation here. It pauses for its own hitch and asks the
            // victim to bleed toward the side away from this pawn. mDepthSign flips the depth sign,
            // which Bleed uses to mirror the sprite. The flash timer gates this against repeats.
            if (mColliderType == "connected")
            {
                if (mFlashTimer < 0)
                {
                    mHitchTimer = mHitchLength;

                    mConnectedCount++;

                    // At least one trigger is needed here. The first trigger's position is also
                    // passed to Bleed in the hit-normal slot.
                    Vector2 dir = mTriggers[0].Position - mBodyGeometry.Position;
                    bool mTriggerToRight = (dir.X > 0);

                    // Example: a trigger to the right with a depth of 2 sends -2, which Bleed
                    // draws unflipped. A trigger to the left sends +2, which Bleed flips
                    // horizontally.
                    float mDepthSign = -1;
                    if (!mTriggerToRight)
                    {
                        mDepthSign = 1;
                    }

                    bool mBled = mColliderPawn.GetHit(this, "blood", 0, mTriggers[0].Position, mHitDepth * mDepthSign, mResources, mParticleManager);

                    if (mBled)
                    {
                        HitBanner(mHitNormal, mHitDepth, mColliderPawn, mResources, mParticleManager, mColliderType);
                    }
                }
            }

            // Every path that reaches this point runs the base handler and reports true, including
            // types that had no reaction here.
            base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
            return true;
        }

        /// <summary>
        /// Places one particle using a random animation id from 1 to 4, jittered by ±12 around the
        /// first trigger and raised 40 units, on this pawn's LevelLayer.
        /// </summary>
        protected virtual void HitBanner(Vector2 mHitNormal, float mHitDepth, Pawn mColliderPawn, ResourceLibrary mResources, ParticleManager mParticleManager, string mColliderType)
        {

            int mHitAnim = mRandom.Next(1, 5);
            int mHitBack = mHitAnim;
            Vector2 mLocation1 = new Vector2(mRandom.Next(0, 25) - 12, mRandom.Next(0, 25) - 12);
            mLocation1 += mTriggers[0].Position;

            mParticleManager.AddParticleNoExplosionHits(mLocation1 - new Vector2(0, 40), 0.5f, 60, new Vector2(), -mGravity * 1.00001f, false, mHitBack, false, 0, 0, 1, Color.White, LevelLayer);
        }

        /// <summary>
        /// Gated by the flash timer. Here mHitNormal is a position, the attacker's trigger point,
        /// and the blood is placed relative to it. Returns true only when a particle was drawn.
        /// </summary>
        protected virtual bool Bleed(Vector2 mHitNormal, float mHitDepth, Pawn mColliderPawn, ResourceLibrary mResources, ParticleManager mParticleManager, string mColliderType)
        {
            if (mFlashTimer < 0)
            {
                Vector2 dir = mHitNormal;
                int mHitAnim;
                int mBlood = mBloodType;

                // An item hit forces blood type 1 whatever mBloodType holds.
                if (((FighterPawn)mColliderPawn).LastHitType == "item")
                {
                    mBlood = 1;
                }

                mHitAnim = 18;
                // Type 3 triples the depth, so a depth of 2 draws a 3.0-sized burst instead of
                // 1.0, and uses the blue explosion.
                if (mBlood == 3)
                {
                    mHitDepth *= 3;
                    mBlood = 1;
                    mHitAnim = mExplosionBlueAnim;
                }

                bool mFaceRightHold = ((FighterPawn)mColliderPawn).FaceRight;

                // The offset goes 40 units toward the attacker's facing side and 15 units up, and
                // mReverseBlood mirrors it.
                if (!mReverseBlood)
                {
                    if (mFaceRightHold)
                    {
                        dir += new Vector2(40, -15);
                    }
                    else
                    {
                        dir += new Vector2(-40, -15);
                    }
                }
                else
                {
                    if (mFaceRightHold)
                    {
                        dir += new Vector2(-40, -15);
                    }
                    else
                    {
                        dir += new Vector2(40, -15);
                    }
                }

                // Halfway to this pawn. For example, a hit point of (100,200) with the attacker
                // facing right gives (140,185), and with the body at (140,260) the result is
                // (140,222.5).
                dir.X = MathHelper.Lerp(dir.X, mBodyGeometry.Position.X, 0.5f);
                dir.Y = MathHelper.Lerp(dir.Y, mBodyGeometry.Position.Y, 0.5f);

                // Item blood draws two mirrored copies. Other blood flips by the sign of the
                // depth, and its size is half the absolute depth.
                if (mBlood < 2 && mBlood >= 0)
                {
                    if (((FighterPawn)mColliderPawn).LastHitType == "item")
                    {
                        mParticleManager.AddParticle(dir, 0.5f * Math.Abs(mHitDepth), 60, new Vector2(), -mGravity * 0.5f, true, mHitAnim, true, SpriteEffects.FlipHorizontally, 0, 1, Color.White, LevelLayer);
                        mParticleManager.AddParticle(dir, 0.5f * Math.Abs(mHitDepth), 60, new Vector2(), -mGravity * 0.5f, true, mHitAnim, true, 0, 0, 1, Color.White, LevelLayer);
                    }
                    else
                    {
                        SpriteEffects mSpriteEffect = 0;
                        if (mHitDepth > 0)
                        {
                            mSpriteEffect = SpriteEffects.FlipHorizontally;
                        }

                        mParticleManager.AddParticle(dir, 0.5f * Math.Abs(mHitDepth), 60, new Vector2(), -mGravity * 0.5f, true, mHitAnim, true, mSpriteEffect, 0, 1, Color.White, LevelLayer);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces any accumulated force. The 60-update timer only counts down while the pawn is
        /// on the floor.
        /// </summary>
        protected void Fall()
        {
            Force = mFallDirection;
            mFallTimer = 60;
        }

        /// <summary>
        /// Only the first call in an update makes sound. UpdateLogic re-arms it.
        /// </summary>
        protected void PlayHitSound(ResourceLibrary mResources)
        {
            if (mHitSoundsEnabled)
            {
                HitSounds(mResources);
            }

            mHitSoundsEnabled = false;
        }

        /// <summary>
        /// Both sounds play at full volume with no camera-distance check.
        /// </summary>
        protected virtual void HitSounds(ResourceLibrary mResources)
        {
            AudioManager.PlaySound(mSoundIDEnemyHit, 1, 0);
            AudioManager.PlaySound(mSoundIDLightPunch, 1, 0);
        }

        /// <summary>
        /// Draws nothing and returns false while falling, held, without a bar, or when health is
        /// negative. Returns true after drawing.
        /// </summary>
        protected bool DrawHealth(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources)
        {
            if (State != "fall")
            {
                if (!mHeld)
                {
                    if (mHealthBar)
                    {
                        if (mHealth >= 0)
                        {
                            // The bar sits half the body height above the body's position, plus
                            // mHealthBarAdjust.
                            Vector2 mBarPosition = mBodyGeometry.Size / 2;
                            mBarPosition.X = 0;
                            mBarPosition = mBodyGeometry.Position - mBarPosition + mHealthBarAdjust;

                            float mPosY = 6;
                            // The fill width is 6×(health+1)/(max+1), which matches the full width
                            // of 6 held in mPosY. With 4 of 10 health it is 6×5/11, about 2.73,
                            // and at 0 health a sliver of about 0.55 still shows.
                            float mAmount = (float)(Health + 1) / (float)(MaxHealth + 1);

                            mAmount /= 10;
                            mAmount *= 60;

                            float mModify = mBodyGeometry.PerspectiveScale;

                            // A slightly larger dark block is drawn first as a border, then the
                            // red background, then the white fill on top.
                            mCamera.DrawSpriteCenter(mSpriteBatch, mBlock, mBarPosition, new Color(85, 85, 85, 250), 0, new Vector2(mPosY, 0.5f) * new Vector2(1.0655f, 1.12f) * mModify, SpriteEffects.None, mBodyGeometry.PerspectiveScale);

                            mCamera.DrawSpriteCenter(mSpriteBatch, mBlock, mBarPosition, new Color(180, 100, 100, 255), 0, new Vector2(mPosY, 0.5f) * mModify, SpriteEffects.None, mBodyGeometry.PerspectiveScale);

                            if (mAmount > 0)
                            {
                                mCamera.DrawSpriteCenter(mSpriteBatch, mBlock, mBarPosition, Color.White, 0, new Vector2(mAmount, 0.5f) * mModify, SpriteEffects.None, mBodyGeometry.PerspectiveScale);
                            }

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The rotation combines the holder's angle, an optional quarter turn, mLocalAngle and the
        /// caller's modifier. The position includes the shake offset, and the scale is a fixed
        /// 0.375 of the body scale.
        /// </summary>
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            if (mDraw == false)
            {
                if (mAlpha < 0.0001f)
                {
                    return;
                }
            }

            float r = 0;

            // While held, the rotation starts from the holder's HoldAngle, so mHeldID must point
            // inside mTargets.
            if (mHeld)
            {
                // mHeldID indexes mTargets, and the removal loop in UpdateLogic shifts it down
                // whenever an earlier target is removed, so it keeps pointing at the holder.
                r = mTargets[mHeldID].HoldAngle;
            }

            Animation a;
            a = mResources.GetAnimation(mAnimationIDs[mCurrentAnimationID]);

            mDrawEffects = 0;
            if (!mFaceRight)
            {
                mDrawEffects = SpriteEffects.FlipHorizontally;
            }

            // Assumes mAlpha lies between 0 and 1, so the byte alpha spans 0 to 255.
            byte mColourAlpha = (byte)(255 * mAlpha);

            // For a rotated held pawn, a vertical flip replaces the horizontal one, because after
            // the quarter turn that axis mirrors the facing.
            if (mHeld)
            {
                if (mRotateHeld)
                {
                    r += 1.5707964f;

                    if (!mFaceRight)
                    {
                        mDrawEffects = SpriteEffects.FlipVertically;
                    }
                }
            }

            Color c = new Color(mColor.R, mColor.G, mColor.B, mColourAlpha);
            a.Draw(mSpriteBatch, mBodyGeometry.Position + mPositionAdjust, mHoldOrigin, mDrawEffects, MainAnimationCounter, mBodyGeometry.Scale * 0.375f, r + mLocalAngle + mAngleModify, c, mZoomModify * mBodyGeometry.PerspectiveScale, mCamera, mResources);
        }
    }
}
