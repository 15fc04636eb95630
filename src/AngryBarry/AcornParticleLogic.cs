/*
 * Drives acorn particles that home in on one player pawn, get collected when they come close
 * enough, and then fade out. Every method takes one particle, and all of them read the target and
 * level values stored by SetTarget, so SetTarget must run before they are used. mState moves from
 * 0 (homing) to 1 (collected) or to 3 (expired), and each switch resets mLifeTime so the fade in
 * GetAlpha starts from zero. Update also keeps the particle's depth, draw layer and a floor line
 * in step with the target's perspective scale.
 */
using System;
using Microsoft.Xna.Framework;

namespace AngryBarry
{
    class AcornParticleLogic : TelneRia.Engine.ParticleLogicUnit
    {

        PlayerPawn mTarget;

        /// <summary>
        /// Sound played on collection, passed to AudioManager.PlaySound at volume 0.27.
        /// </summary>
        int mSoundID = 21;

        /// <summary>
        /// Average of the two stored level scales, set in SetTarget; Update uses it as the depth
        /// threshold between layers 10 and 11.
        /// </summary>
        float avgp;

        float mUpperLevelScale;

        float mLowerLevelScale;

        float mUpperLevelPosition;

        float mLowerLevelPosition;

        Random mRandom;
        

        public AcornParticleLogic()
        {

            mRandom = new System.Random();

        }

        public void SetTarget(PlayerPawn mTarget, TelneRia.Engine.Level mLevel)
        {

            this.mTarget = mTarget;
            this.mUpperLevelScale = ((AngryBarryLevel)mLevel).mLowerLevelScale;
            this.mLowerLevelScale = ((AngryBarryLevel)mLevel).mUpperLevelScale;
            this.mUpperLevelPosition = ((AngryBarryLevel)mLevel).mUpperLevelPosition;
            this.mLowerLevelPosition = ((AngryBarryLevel)mLevel).mLowerLevelPosition;

            avgp = (mLowerLevelScale + mUpperLevelScale) / 2;
        }

        public bool GetAlive(TelneRia.Engine.ParticleManager.Particle mParticle)
        {

            
            // A particle stays alive while its alpha is positive, so the fade in GetAlpha is what
            // ends it.
            if (mParticle.mAlpha <= 0)
                return false;

            return true;

        }

        public float GetAlpha(TelneRia.Engine.ParticleManager.Particle mParticle)
        {

            // Any state other than 0 fades linearly over 18 units of lifetime: lifetime 9 gives
            // alpha 0.5, and 18 gives 0, which GetAlive then treats as dead.
            if (mParticle.mState != 0)
                return MathHelper.Clamp(1.0f - mParticle.mLifeTime / 18.0f, 0.0f, 1.0f);

            return 1.0f;

        }

        public float GetDrag(TelneRia.Engine.ParticleManager.Particle mParticle)
        {

            float mDrag = 0.993f;

            // This compares against squared distance, so the radius is 100 units.
            float mGravityScale = 10000.0f;

            Vector2 mDir = mTarget.mBodyGeometry.Position - mParticle.mPosition;

            float m2 = mDir.LengthSquared();

            if (m2 < mGravityScale)
            {

                // Inside the radius, drag goes from 0.993 at the target to 0.840 at the edge;
                // distance 50 gives m2 2500, t 0.25 and drag about 0.955. Outside the radius it
                // stays 0.993.
                mDrag = MathHelper.Lerp(0.993f, .840f, m2 / mGravityScale);

            }

            return mDrag;

        }

        public int GetFrame(TelneRia.Engine.ParticleManager.Particle mParticle)
        {

            if (mParticle.mState == 1 || mParticle.mState == 2)
                return 1;

            return 0;
        }

        public Vector2 GetForce(TelneRia.Engine.ParticleManager.Particle mParticle)
        {

            if (mParticle.mState == 0)
            {

                Vector2 mDir = mTarget.mBodyGeometry.Position - mParticle.mPosition;
                float mDis = mDir.LengthSquared();

                Vector2 mForce = mDir;

                // Squared distance is clamped between 50² and 450². Even at the top, 7e-9 × 202500
                // is about 0.0014, so the 0.0016 floor below always applies and the pull toward
                // the target has magnitude 1 / 0.0016 = 625.
                mDis = MathHelper.Clamp(mDis, 2500.0f, 450.0f * 450.0f);

                float mforce = 0.000000007f * mDis;

                if (mforce < 0.0016f)
                    mforce = 0.0016f;

                mForce.Normalize();
                mForce /= mforce;
                // A constant (0, -700) is added here, the same vector the other states return
                // alone.
                mForce -= new Vector2(0.0f, 700f);
                // Side effect: the spin is set from the force length, so calling GetForce also
                // changes the particle's rotation.
                mParticle.mRotationalVelocity = MathHelper.ToRadians(mForce.Length()) * 0.005f;

                return mForce;
            }
            else if (mParticle.mState == 1)
            {

                return new Vector2(0.0f, -700.0f);
            }


            return new Vector2(0, -700.0f);
        }

        public void Update(TelneRia.Engine.ParticleManager.Particle mParticle)
        {

            //check the state we are in and the distance to the target at this time
            if (mParticle.mState == 0)
            {

                // A homing particle that lives past 240 without being collected expires; resetting
                // mLifeTime starts its fade from zero.
                if (mParticle.mLifeTime > 240.0f)
                {

                    mParticle.mState = 3;
                    mParticle.mLifeTime = 0.0f;

                }
                else if (mTarget.Deleted || mTarget.Health < 0)
                {

                    mParticle.mState = 3;
                    mParticle.mLifeTime = 0.0f;

                }
                else
                {

                    float mGravityScale = 10000.0f;

                    Vector2 mDir = mTarget.mBodyGeometry.Position - mParticle.mPosition;

                    float m2 = mDir.LengthSquared();

                    if (m2 < mGravityScale)
                    {

                        // The lifetime check stops a particle that spawns inside the radius from
                        // being collected on its first few updates.
                        if (mParticle.mLifeTime > 5)
                        {

                            mParticle.mState = 1;
                            mParticle.mLifeTime = 0;

                            // Pitch is drawn from 0 to 1.998 in steps of 0.002.
                            float mPitch = (mRandom.Next(0, 1000) / 1000.0f) * 2;

                            mTarget.SubScore += 1;

                            TelneRia.Engine.AudioManager.PlaySound(mSoundID, 0.27f, mPitch);
                        }


                    }


                }

            }

            // Each update, depth closes 3.5% of the remaining gap to the target's perspective
            // scale.
            mParticle.mDepth += (mTarget.mBodyGeometry.PerspectiveScale - mParticle.mDepth) * 0.035f;

            float mDepth = mParticle.mDepth;

            // Layer 11 is used only when the average scale exceeds 1.026 and the particle's depth
            // is at or above it; otherwise the layer is 10.
            if (avgp > 1.026f)
            {

                if (mDepth < avgp)
                {

                    mParticle.mLayer = 10;

                }
                else
                {

                    mParticle.mLayer = 11;

                }

            }
            else
            {

                mParticle.mLayer = 10;

            }


            // r is 0 when depth equals mLowerLevelScale, which gives upperPosition, and 1 at
            // mUpperLevelScale, which gives lowerPosition. Both positions are offset by 75.
            float r = (mDepth - mLowerLevelScale) / (mUpperLevelScale - mLowerLevelScale);

            float upperPosition = mUpperLevelPosition + 75.0f;
            float lowerPosition = mLowerLevelPosition + 75.0f;

            float gyzOffset = MathHelper.Lerp(upperPosition, lowerPosition, r);

            // A particle past the line (greater Y) is placed 3 short of it while its last Y is set
            // 3 beyond it, so the Y difference between the two positions is reversed.
            if (mParticle.mPosition.Y > gyzOffset)
            {

                mParticle.mPosition = new Vector2(mParticle.mPosition.X, gyzOffset - 3.0f);
                mParticle.mLastPosition.Y = gyzOffset + 3.0f;

            }

        }

    }
}
