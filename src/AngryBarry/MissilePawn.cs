/*
 * A missile projectile that starts fixed in place with gravity off and a "fireball" trigger of
 * power 8, until SetGo releases it in a chosen direction. Each tick it deletes itself beyond 1700
 * units from the camera or when frozen. Before that, at 1600 units, an unhit missile marked mSpawn
 * replaces itself with a fresh missile just off screen. GetHit turns a normal hit into a fade, a
 * local explosion and a "nuke"-tagged trigger. A power punch also starts a full explosion that
 * grows the trigger to 3000 and scatters particles across the view for 55 ticks. Any missile
 * struck by that "nuke" trigger blows up and fades.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using TelneRia.Engine.LevelGeometry;
using TelneRia.Engine;

namespace AngryBarry
{
    class MissilePawn : FighterPawn
    {
        private int[] mChargeAnimation;
        private float mMainAnimationCounter = 0;
        private ParticleManager mParticleManager;
        private Vector2 mAddForce;
        private Random mRnd;
        public float mSpeed = 160f;
        public bool mSpawn = false;
        private int mSuperPunchSoundID;
        public int mDelay = -1;
        public bool mRandomLayer = false;
        private bool mSound = false;
        private bool mExplodeDone = false;

        private bool mGo = false;
        private bool mExplode = false;
        private bool mHit = false;
        private bool mDirection = true;

        public MissilePawn(Vector2 mPosition, ResourceLibrary mResources)
            : base(mPosition,mResources)
        {
            mIsWeapon = true;
            MaxBashes = 6;
            AsWeaponSize = 140;
            HoldOffset = new Vector2(0, -92);
            mDamp = 1;
            mStrikeable =false;
            mPlatformCollision = false;
            mPawnCollisionDetection = false;
            mCollisionResponse = false;
            mFixed = true;
            AddAnimation("missile", mResources);
           
            mBodyGeometry = new Box(mPosition, new Vector2(150,30), 1f);
            mRnd = new Random(574684);
            mMovementOrdering = false; ;

            Trigger t = new BoxTrigger(mPosition, new Vector2(125, 60), "fireball");
            mTriggers.Add(t);
            t.Power = 8f;
            t.Enabled = true;
            mGetHitTestLayer = true;
            mSuperPunchSoundID = mResources.GetSoundEffectID("super_punch");
            mGravityEnabled = false;
        }
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera,
            ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            // The burn sound logic is registered on the first update rather than in the
            // constructor, because it needs the camera that only UpdateLogic receives.
            if (!mSound)
            {
                mSound = true;
                AudioManager.AddEffectRegistration("burn", new MissileSoundLogic(this, mCamera));
            }

            
            Force = Vector2.Zero;
            this.mParticleManager = mParticleManager;
            mMainAnimationCounter += 1f;
             
            UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager,
               mResources, mLocalPawns);

            Vector2 diff = mCamera.Position - mBodyGeometry.Position;

            float dist = diff.Length();
            // Between 1600 and 1700 units, an unhit spawning missile deletes itself and queues a
            // replacement 850 units beside the camera and 115 below its centre. The replacement
            // uses the positive X offset unless this missile faces right. It is flagged
            // non-spawning, so a replacement does not chain further.
            if (dist > 1600f || mFrozen)
            {
                if (!DeleteMe)
                {
                    if (mSpawn && !mHit)
                    {
                        DeleteMe = true;
                        Vector2 sp = new Vector2(850, 115);
                        if (mFaceRight)
                        {
                            sp = new Vector2(-850, 115);
                        }
                        MissilePawn m = new MissilePawn(mCamera.Position + sp, mResources);
                        m.mSpawn = false;
                        // Both branches put the replacement on layer 0 at perspective scale 1. It
                        // is then released via SetGo with the inverse of this missile's FaceRight,
                        // and given a large fighter layer value.
                        if (mRandomLayer)
                        {
                            m.mBodyGeometry.PerspectiveScale = 1;
                            m.LevelLayer = 0;
                        }
                        else
                        {
                            m.mBodyGeometry.PerspectiveScale = 1;
                            m.LevelLayer = 0;
                        }
                        m.SetGo(FaceRight);
                        m.mFighterLayer = 9166502;
                        mLocalPawns.Add(m);
                    }
                }
            }
                if (dist > 1700f || mFrozen)
            {
                
                DeleteMe = true;
            }
            // While on layer 0, the trigger is re-enabled each tick until a "connected" hit or the
            // explosion finishes.
            if (mLevelLayer == 0)
            {
                if (!mExplodeDone)
                {
                    mTriggers[0].Enabled = true;
                }
            }
            if (mBodyGeometry.Position.Y > 1000)
            {
                DeleteMe = true;
            }

            mDampMultiplier = new Vector2(1, 1);
            mDamp = 1;

            // mDelay starts at -1, so by default the trigger is live from the first tick. A
            // positive mDelay holds this enable back until it counts below zero, and being hit
            // stops it.
            if (!mHit && mDelay < 0)
            {
                mTriggers[0].Enabled = true;
            }
            // During the full explosion, the trigger is retagged "nuke" and grown to 3000 square
            // so it reaches other missiles. For 55 ticks after the counter reset in GetHit, a
            // particle spawns at a random spot 640 either side of the camera X and 0 to 719 down,
            // with size 1.00 to 1.69.
            if (mExplode)
            {
                if (!mExplodeDone)
                {
                    mTriggers[0].Enabled = true;
                    mTriggers[0].Tag = "nuke";
                    ((BoxTrigger)mTriggers[0]).Size = new Vector2(3000);
                }

                if (mMainAnimationCounter < 55f)
                {
                    ExplosionSounds(mMainAnimationCounter);
                    float jx = mRandom.Next(0, 1280) - 640;
                    float jy = mRandom.Next(0, 720);
                    Vector2 bla2 = new Vector2(jx + mCamera.Position.X, jy);
                    float size = mRandom.Next(100, 170) / 100f;
                    mParticleManager.AddParticle(bla2, size, 1000f, Vector2.Zero, Vector2.Zero, true,
                        mExplosionAnim, true, SpriteEffects.None, 0, 1, Color.White, 0);
                } else
                {
                    mExplodeDone = true;
                }
            }
             
            mDelay -= 1;
        }
        /// <summary>
        /// Only the first call takes effect. It releases the fixed missile, zeroes its velocity,
        /// damping and force, faces it opposite to mFace and shifts it 18 units: +18 in X when the
        /// missile does not face right, -18 when it does.
        /// </summary>
        public void SetGo(bool mFace)
        {
            if (!mGo)
            {
                mGo = true;
                FaceRight = !mFace;
                mFixed = false;
                mBodyGeometry.KillVelocityX();
                mBodyGeometry.KillVelocityY();
                mBodyGeometry.SetPosition(mBodyGeometry.Position);
                if (!FaceRight)
                {
                    mBodyGeometry.Position +=  new Vector2(18, 0);
                }
                else
                {
                    mBodyGeometry.Position += new Vector2(-18, 0);
                }
                mDamp = 0f;
                Force = Vector2.Zero;
            }
        }
        public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal,
            float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
        {
            // A "connected" contact marks the explosion done, which stops the trigger being
            // re-enabled on layer 0. Processing then continues to the base hit.
            if (mColliderType.Equals("connected"))
            {
                mExplodeDone = true;
            }
            // Being caught by another missile's "nuke" trigger shows a large explosion, hides the
            // missile and marks it hit. That blocks the off-screen respawn, and the hit itself
            // reports rejection.
            if (mColliderType.Equals("nuke"))
            {
                Vector2 causeOffset = new Vector2(0f, -75f);
                mParticleManager.AddParticle(mBodyGeometry.Position + causeOffset, 6, 1000, Vector2.Zero,
                    Vector2.Zero, true, mExplosionAnim, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                SetFade(0.0f);
                mHit = true;
                return false;
            }
            // Hits tagged "mace" are rejected without any effect.
            if (mColliderType.Equals("mace"))
            {

                return false;
            }
            bool res;
           
            res = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth,
               mResources, mParticleManager);
            if (!res)
            {
                return false;
            }

            // The first accepted hit disables further layer hit tests, hides the missile and turns
            // its trigger into a "nuke". Only a power punch also starts the screen-wide explosion,
            // shockwave and shake, resetting the counter that times the 55-tick particle burst.
            if (mExplode == false && !mHit)
            {
                mDelay = -1;
                mGetHitTestLayer = false;
                mHit = true;
                AudioManager.PlaySound(mSuperPunchSoundID, 1f, 0f);
                SetFade(0f);
                Vector2 causeOffset = new Vector2(0f, -35f);
                mParticleManager.AddParticle(mBodyGeometry.Position + causeOffset, 6, 1000, Vector2.Zero,
                    Vector2.Zero, true, mExplosionAnim, true, SpriteEffects.None, 0, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
                mStrikeable = false;
                mTriggers[0].Tag = "nuke";
                if (mColliderType.Equals("powerpunch"))
                {
                    mExplode = true;
                    GameLogic.SetShockwave(mTriggers[0].Position);
                    GameLogic.Shake(30f, 0.98f);
                    mTriggers[0].Tag = "nuke";
                    mMainAnimationCounter = 0f;

                }
            }

        // Once the base accepts a hit, true is returned even if the missile had already been hit
        // or exploded.
        return true;

    }
    /// <summary>
    /// Death is never reported here. Removal happens through DeleteMe in UpdateLogic.
    /// </summary>
    public override bool GetDeadTest()
    {
        return false;
    }
}
}
