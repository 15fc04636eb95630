/*
 * Manages pooled particles that move by damped Verlet integration. Callers first register
 * animations or single textures. Each becomes an array of texture ids addressed by its insertion
 * index. Particles are then spawned into a fixed pool of 8192 preallocated objects, handed out in
 * ring order. Each Update first lets registered logic units steer the particles tagged to them,
 * then integrates every active particle, resets its force and drops dead ones from the active
 * list. Explode pushes particles that accept explosion hits away from a point, and Draw renders
 * the active particles of one layer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelneRia.Engine
{
    class ParticleManager
    {
        /// <summary>
        /// Each entry holds one texture id per frame; the Add methods pick an entry by its position
        /// in this list.
        /// </summary>
        List<int[]> mAnimations;
        /// <summary>
        /// Maps a registered name to its position in mAnimations. Dictionary.Add throws if the same
        /// name is registered twice.
        /// </summary>
        Dictionary<string, int> mAnimationLookUp;
        /// <summary>
        /// The next pool slot to hand out. It wraps to 0 after 8191, and that slot is reused
        /// whether or not its particle is still alive.
        /// </summary>
        int mNextPoolIndex;

        /// <summary> Adds a new logic object to the particle system.
        /// </summary>
        public void AddParticleLogic(ParticleLogicUnit mNewLogic)
        {
            // A logic unit is referred to by its position in this list, which is the mLogicID
            // given to AddParticleWithLogic.
            this.mParticleLogic.Add(mNewLogic);
        }

        /// <summary>
        /// Memory pool of particles.
        /// </summary>
        Particle[] mParticlePool = new Particle[8192];
        /// <summary> A list of active particles which must be updated.
        /// 
        /// </summary>
        List<int> mActiveParticles = new List<int>(8192);

        /// <summary>
        /// A list of all particles that are tagged with a logic object.
        /// </summary>
        List<ParticleLogicResgistration> mParticleLogicRegistry = new List<ParticleLogicResgistration>(8192);

        /// <summary> A list of the logic objects which are to operate on special particles.
        /// These have to be registered.
        /// </summary>
        List<ParticleLogicUnit> mParticleLogic = new List<ParticleLogicUnit>(30);

        /// <summary>
        /// All 8192 particles are created up front, so spawning never allocates a Particle.
        /// </summary>
        public ParticleManager()
        {
            this.mAnimations = new List<int[]>(100);
            this.mAnimationLookUp = new Dictionary<string, int>(100);
            for (int i = 0; i < this.mParticlePool.Length; i++)
            {
                this.mParticlePool[i] = new Particle();
            }
        }

        /// <summary>
        /// Empties the active list and logic registry and rewinds the pool index; pooled objects,
        /// animations and logic units are kept.
        /// </summary>
        public void Clear()
        {
            this.mParticleLogicRegistry.Clear();
            this.mActiveParticles.Clear();
            this.mNextPoolIndex = 0;
        }

        public void AddAnimation(string mName, ResourceLibrary mResources)
        {
            this.mAnimationLookUp.Add(mName, this.mAnimations.Count);
            this.mAnimations.Add(mResources.GetAnimation(mName).mFrameGraphics);
        }

        /// <summary>
        /// Wraps one texture id as a one-frame animation, so particles treat it like any other
        /// animation.
        /// </summary>
        public void AddTexture(string mName, ResourceLibrary mResources)
        {
            this.mAnimationLookUp.Add(mName, this.mAnimations.Count);
            int[] mFrame = new int[1];
            mFrame[0] = mResources.GetTextureID(mName);
            this.mAnimations.Add(mFrame);
        }


        /// <summary>
        /// A plain particle. Set leaves explosion hits on and lifetime fade off, so its alpha comes
        /// from mAlpha.
        /// </summary>
        public void AddParticle(Vector2 mPosition, float mScale,
            float mLife, Vector2 mImpulse, Vector2 mForce, Boolean mFixed, int mAnimationID,
            Boolean mOnePlay, SpriteEffects mEffects, float mRotationalVelocity, float mDepth, Color mColor,
            int mLayer)
        {
            int[] mAnimation = this.mAnimations[mAnimationID];
            Particle mParticle = this.mParticlePool[this.mNextPoolIndex];
            mParticle.Set(mPosition, mScale, mLife, mImpulse, mAnimation, mFixed, mForce, mOnePlay, mEffects,
                mRotationalVelocity, mDepth, mColor, mLayer);
            this.mActiveParticles.Add(this.mNextPoolIndex);
            // The modulo keeps the index in 0..8191.
            this.mNextPoolIndex = (this.mNextPoolIndex + 1) % this.mParticlePool.Length;
        }

        /// <summary>
        /// Ignores Explode and fades out with age.
        /// </summary>
        public void AddParticleNoExplosionHits(Vector2 mPosition, float mScale,
            float mLife, Vector2 mImpulse, Vector2 mForce, Boolean mFixed, int mAnimationID,
                        Boolean mOnePlay, SpriteEffects mEffects, float mRotationalVelocity, float mDepth,
            Color mColor, int mLayer)
        {
            int[] mAnimation = this.mAnimations[mAnimationID];
            Particle mParticle = this.mParticlePool[this.mNextPoolIndex];
            mParticle.Set(mPosition, mScale, mLife, mImpulse, mAnimation, mFixed, mForce, mOnePlay, mEffects,
                mRotationalVelocity, mDepth, mColor, mLayer);
            mParticle.mExplosionHits = false;
            mParticle.mLifeTimeFade = true;
            this.mActiveParticles.Add(this.mNextPoolIndex);
            this.mNextPoolIndex = (this.mNextPoolIndex + 1) % this.mParticlePool.Length;
        }
        /// <summary>
        /// Ignores Explode and keeps full alpha unless mAlpha is changed.
        /// </summary>
        public void AddParticleNoHitsNoFade(Vector2 mPosition, float mScale,
            float mLife, Vector2 mImpulse, Vector2 mForce, Boolean mFixed, int mAnimationID,
                        Boolean mOnePlay, SpriteEffects mEffects, float mRotationalVelocity, float mDepth,
            Color mColor, int mLayer)
        {
            int[] mAnimation = this.mAnimations[mAnimationID];
            Particle mParticle = this.mParticlePool[this.mNextPoolIndex];
            mParticle.Set(mPosition, mScale, mLife, mImpulse, mAnimation, mFixed, mForce, mOnePlay, mEffects,
                mRotationalVelocity, mDepth, mColor, mLayer);
            mParticle.mExplosionHits = false;
            mParticle.mLifeTimeFade = false;
            this.mActiveParticles.Add(this.mNextPoolIndex);
            this.mNextPoolIndex = (this.mNextPoolIndex + 1) % this.mParticlePool.Length;
        }

        /// <summary>
        /// Registers the slot with logic unit mLogicID so Update steers it every frame. Explosion
        /// hits are off and lifetime fade stays off, so the unit's GetAlpha controls transparency.
        /// </summary>
        public void AddParticleWithLogic(Vector2 mPosition, float mScale,
            float mLife, Vector2 mImpulse, Vector2 mForce, Boolean mFixed, int mAnimationID,
            Boolean mOnePlay, SpriteEffects mEffects, float mRotationalVelocity, float mDepth, Color mColor,
            int mLayer, int mLogicID)
        {
            int[] mAnimation = this.mAnimations[mAnimationID];
            Particle mParticle = this.mParticlePool[this.mNextPoolIndex];
            mParticle.Set(mPosition, mScale, mLife, mImpulse, mAnimation, mFixed, mForce, mOnePlay, mEffects,
                mRotationalVelocity, mDepth, mColor, mLayer);
            mParticle.mExplosionHits = false;
            this.mActiveParticles.Add(this.mNextPoolIndex);
            this.mParticleLogicRegistry.Add(new ParticleLogicResgistration(this.mNextPoolIndex, mLogicID));
            this.mNextPoolIndex = (this.mNextPoolIndex + 1) % this.mParticlePool.Length;
        }

        public void Update(GameTime mGameTime, Vector2 mGravity)
        {
            //Update the logic tagged particles.
            for (int i = 0; i < this.mParticleLogicRegistry.Count; i++)
            {
                int mParticleID = this.mParticleLogicRegistry[i].mParticleID;
                int mLogicID = this.mParticleLogicRegistry[i].mLogicID;
                // The logic unit decides whether the particle lives. A false answer ends the
                // registration here, and the particle's active entry is dropped in the last loop
                // below.
                this.mParticlePool[mParticleID].mAlive =
                    this.mParticleLogic[mLogicID].GetAlive(this.mParticlePool[mParticleID]);

                //Check if still alive.
                if (this.mParticlePool[mParticleID].mAlive)
                {
                    //Update the logic.
                    this.mParticleLogic[mLogicID].Update(this.mParticlePool[mParticleID]);
                    //update the particle.
                    this.mParticlePool[mParticleID].mForce +=
                        this.mParticleLogic[mLogicID].GetForce(this.mParticlePool[mParticleID]);
                    // The drag from the logic unit replaces mDamp outright rather than scaling it.
                    this.mParticlePool[mParticleID].mDamp =
                        this.mParticleLogic[mLogicID].GetDrag(this.mParticlePool[mParticleID]);
                    this.mParticlePool[mParticleID].mFrameCount =
                        this.mParticleLogic[mLogicID].GetFrame(this.mParticlePool[mParticleID]);
                    //Update the alpha.
                    this.mParticlePool[mParticleID].mAlpha =
                        this.mParticleLogic[mLogicID].GetAlpha(this.mParticlePool[mParticleID]);
                }
                else
                {
                    //If not alive, then the logic object can be removed.
                    this.mParticleLogicRegistry.RemoveAt(i);
                    // Stepping back keeps the entry that shifted into slot i from being skipped.
                    i--;
                }
            }

            for (int i = 0; i < this.mActiveParticles.Count; i++)
            {
                int mParticleID = this.mActiveParticles[i];
                // Particle.Update may also mark the particle dead, through age or a finished
                // one-play animation.
                this.mParticlePool[mParticleID].Update(mGameTime, mGravity);
                //Reset the force after updating.
                this.mParticlePool[mParticleID].mForce = this.mParticlePool[mParticleID].mFixedForce;
            }
            //Some particles may have died, delete them from the active list.
            for (int i = 0; i < this.mActiveParticles.Count; i++)
            {
                // Dead particles are removed in a separate pass, so every active particle has been
                // updated first.
                int mParticleID = this.mActiveParticles[i];
                if (!this.mParticlePool[mParticleID].mAlive)
                {
                    this.mActiveParticles.RemoveAt(i);
                    i--;
                }
            }
        }

        public void Explode(Vector2 mOrigin, float mForce)
        {
            for (int i = 0; i < this.mActiveParticles.Count; i++)
            {
                int mID = this.mActiveParticles[i];
                if (this.mParticlePool[mID].mExplosionHits)
                {
                    Vector2 mExplosionNormal = this.mParticlePool[mID].mPosition - mOrigin;
                    float mDistance = mExplosionNormal.Length();
                    // Clamping the distance at 1 caps the push at 300 times mForce.
                    if (mDistance < 1f) mDistance = 1f;
                    float mModifier = 300f / mDistance;
                    mExplosionNormal.Normalize();
                    // Subtracting from mLastPosition adds to the Verlet velocity (position minus
                    // last position), pointing away from the origin. Example: a particle 150 units
                    // away with mForce 2 gains 300/150·2 = 4 units per step. Fixed particles do
                    // not move, because Update skips their integration.
                    this.mParticlePool[mID].mLastPosition -= mExplosionNormal * mModifier * mForce;
                }
            }
        }

        /// <summary>
        /// Only particles on the given layer are drawn, so callers can draw each layer at its own
        /// point among other sprites.
        /// </summary>
        public void Draw(SpriteBatch mSpriteBatch, Camera mCamera, int mLayer, ResourceLibrary mResources)
        {
            for (int i = 0; i < this.mActiveParticles.Count; i++)
            {
                int mID = this.mActiveParticles[i];
                if (this.mParticlePool[mID].mLayer == mLayer)
                {
                    this.mParticlePool[mID].Draw(mSpriteBatch, mCamera, mResources);
                }
            }
        }

        private struct ParticleLogicResgistration
        {
            public int mParticleID;
            public int mLogicID;

            public ParticleLogicResgistration(int mParticleID, int mLogicID)
            {
                this.mParticleID = mParticleID;
                this.mLogicID = mLogicID;
            }
        }

        /// <summary>
        /// Its fields are public so the manager and logic units can read and write them directly
        /// between updates.
        /// </summary>
        public class Particle
        {
            public float mDamp = 0.93f;
            /// <summary>
            /// Compared with mLifeTime, which counts Update calls, so a particle's life is measured
            /// in updates, not seconds.
            /// </summary>
            float mLife;
            public float mLifeTime;
            public Vector2 mPosition = new Vector2();
            public Vector2 mLastPosition = new Vector2();
            public Vector2 mForce = new Vector2();
            public Vector2 mFixedForce = new Vector2();
            public Boolean mAlive;
            public Boolean mFixed;
            public Boolean mExplosionHits = true;
            Boolean mOnePlay;
            SpriteEffects mEffects;
            float mScale = 1f;
            public float mDepth = 1f;
            float mRotation;
            public Boolean mLifeTimeFade;
            public float mRotationalVelocity;
            Color mColor = Color.White;
            public float mAlpha = 1f;
            public int mState;
            public int mLayer;

            public int[] mAnimation;
            public float mFrameCount;

            public Particle()
            {

            }

            public void Set(Vector2 mPosition, float mScale, float mLife,
                Vector2 mImpulse, int[] mAnimation, Boolean mFixed, Vector2 mFixedForce,
                Boolean mOnePlay, SpriteEffects mEffects, float mRotationalVelocity, float mDepth, Color mColor,
                int mLayer)
            {
                this.mRotation = 0f;
                this.mFrameCount = 0f;
                this.mLifeTime = 0f;
                this.mAlive = true;
                this.mLayer = mLayer;
                this.mPosition = mPosition;
                this.mFixed = mFixed;
                this.mAnimation = mAnimation;
                // Placing the last position one impulse behind makes the first step move by the
                // impulse times the damping. Example: impulse (10, 0) with damp 0.93 gives a 9.3
                // step before gravity and force.
                this.mLastPosition = mPosition - mImpulse;
                this.mFixedForce = mFixedForce;
                this.mScale = mScale;
                this.mLife = mLife;
                this.mOnePlay = mOnePlay;
                this.mEffects = mEffects;
                this.mRotationalVelocity = mRotationalVelocity;
                this.mDepth = mDepth;
                this.mColor = mColor;
                // Resetting these defaults means a reused pool slot keeps nothing from its
                // previous particle; the Add methods then override the flags.
                this.mDamp = 0.93f;
                this.mLifeTimeFade = false;
                this.mExplosionHits = true;
                this.mAlpha = 1f;
                this.mState = 0;
            }

            public void Update(GameTime mGameTime, Vector2 mGravity)
            {
                // Fixed particles keep their position and rotation but still age and animate.
                if (!this.mFixed)
                {
                    TimeSpan mElapsedTime = mGameTime.ElapsedGameTime;
                    float mTime = (float)mElapsedTime.TotalSeconds;
                    Vector2 mTemp = this.mPosition;
                    // Damped Verlet: new = pos + damp·(pos − last) + (gravity + force)·t².
                    // Example: pos 100, last 90, damp 0.93 gives 109.3 plus the acceleration term.
                    this.mPosition = this.mPosition +
                        this.mDamp * this.mPosition -
                        this.mDamp * this.mLastPosition +
                        (mGravity + this.mForce) * (mTime * mTime);
                    this.mLastPosition = mTemp;
                    // Rotation advances by a fixed amount per update, not per second.
                    this.mRotation += this.mRotationalVelocity;
                }
                if (mLifeTime > mLife)
                {
                    this.mAlive = false;
                }
                // The frame count advances 0.3 per update, so each animation frame lasts about 3.3
                // updates.
                this.mFrameCount += 0.3f;
                // A one-play particle dies once the count plus 0.99 reaches the frame total. With
                // 4 frames that happens on the 11th update (3.3 + 0.99 ≥ 4). A null animation
                // kills the particle at once, since Draw indexes into it.
                if (this.mAnimation != null)
                {
                    //Allow one play to play off the screen.
                    if (this.mFrameCount + 0.99f >= this.mAnimation.Length &&
                        mOnePlay)
                    {
                        this.mAlive = false;
                    }
                }
                else
                {
                    this.mAlive = false;
                }

                // The age is raised after the life check. With mLife 60 the check first fails when
                // mLifeTime is 61, which is the 62nd update.
                this.mLifeTime++;
            }

            public void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources)
            {
                int mCurrentIndex = (int)this.mFrameCount;
                // The modulo makes looping animations repeat; one-play particles die before they
                // wrap.
                mCurrentIndex = mCurrentIndex % this.mAnimation.Length;
                int mFrameID = this.mAnimation[mCurrentIndex];
                Texture2D mTexture = mResources.GetTexture(mFrameID);
                Vector2 mOrigin = new Vector2(mTexture.Width, mTexture.Height);
                if (this.mLifeTimeFade)
                {
                    // Uses mLifeTime − 1 because Update has already incremented it. Example: mLife
                    // 60 and mLifeTime 31 give (1 − 30/60)·255 = 127.5, stored as 127.
                    byte mAlpha = (byte)MathHelper.Clamp((1f - (this.mLifeTime - 1) / this.mLife) * 255, 0, 255);
                    this.mColor = new Color(this.mColor.R, this.mColor.G, this.mColor.B, mAlpha);
                }
                else
                {
                    // The alpha comes from mAlpha, which logic units set through GetAlpha; the
                    // default of 1 gives 255.
                    byte mAlpha = (byte)(this.mAlpha * 255);
                    this.mColor = new Color(this.mColor.R, this.mColor.G, this.mColor.B, mAlpha);
                }
                // Half the texture size is used as origin, so the sprite is centred on mPosition
                // and rotates about its centre.
                mCamera.DrawSprite(mSpriteBatch, mTexture, this.mPosition, this.mColor, this.mRotation, new Vector2(0.5f) * mOrigin, new Vector2(this.mScale), this.mEffects, this.mDepth);
            }
        }
    }
}
