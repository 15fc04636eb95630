/*
 * Holds every level and a list of pawns shared across levels, and drives the current level
 * together with one particle manager and one camera. SetLevel must select a valid index before
 * Update, Settle, GetLevel or TestDraw, because those index mLevels directly. Each update advances
 * the level, then the particles, then the camera against the level boundary. mDrawCount makes the
 * first Draw after SetLevel or Settle skip drawing and return false.
 */
using System.Collections.Generic;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace TelneRia.Engine
{
    class World
    {
        private List<Level> mLevels;
        private List<Pawn> mGlobalPawns;
        /// <summary>
        /// -1 means no level is selected; DrawPreProcess, Draw and SetLevel check for it, while
        /// Update, Settle, GetLevel and TestDraw do not.
        /// </summary>
        private int mCurrentLevel = -1;

        private ParticleManager mParticleManager;
        private Camera mCamera;
   
        private float mDrawCount;

        // ---------------------------------------------------------
        public World(Camera mCamera, ParticleManager mParticleManager)
        {
            this.mLevels = new List<Level>(100);
            this.mGlobalPawns = new List<Pawn>(100);
            this.mParticleManager = mParticleManager;
            this.mCamera = mCamera;
        }

        public void Reset()
        {
            // Clears only the shared pawn list and the camera; the added levels and the current
            // index are kept.
            this.mGlobalPawns.Clear();
            this.mCamera.Reset();
        }

        public void GetResources(ResourceLibrary mResources)
        {
            for (int i = 0; i < mLevels.Count; i++)
            {
                mLevels[i].GetResources(mResources);
            }

            for (int i = 0; i < this.mGlobalPawns.Count; i++)
            {
                this.mGlobalPawns[i].GetResources(mResources);
            }
        }
        // ---------------------------------------------------------
        public void AddLevel(Level mNewLevel)
        {
            this.mLevels.Add(mNewLevel);
        }

        // ---------------------------------------------------------

        public void AddPawn(Pawn mNewPawn)
        {
            this.mGlobalPawns.Add(mNewPawn);
        }

        // ---------------------------------------------------------
        public void SetLevel(int mLevelID, Dictionary<string, int> mSettings, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // The index is stored even when it is -1, which leaves no level active and skips the
            // reset below.
            this.mCurrentLevel = mLevelID;

            if (mCurrentLevel != -1)
            {
                // Particles are cleared first so none carry over, and the level is reset with the
                // shared pawn list before Initalize runs.
                this.mParticleManager.Clear();
                this.mLevels[mCurrentLevel].Reset(this.mGlobalPawns);
                this.mLevels[mCurrentLevel].Initalize(mSettings, this, this.mCamera, mControlManagers, mResources);
                mDrawCount = 0;
            }

        }

        // ---------------------------------------------------------
        public Level GetLevel()
        {
            return this.mLevels[this.mCurrentLevel];
        }
        // ---------------------------------------------------------
        public void Update(GameTime mGameTime, ResourceLibrary mResources, 
            Dictionary<string, int> mSettings, ControlManager[] mControlManagers)
        {
            Level l = this.mLevels[this.mCurrentLevel];

            l.Update(mGameTime, this.mParticleManager, mResources, mSettings, this.mCamera, mControlManagers);
            this.mParticleManager.Update(mGameTime, new Vector2(0, 700));
            // The camera is updated after the level and the particles, so it works from this
            // update's positions and the level's mBoundary.
            this.mCamera.Update(mGameTime, l.mBoundary);
        }
        // ---------------------------------------------------------
        public void Settle(int mIterations, bool mDoLogic, GameTime mGameTime, 
            ResourceLibrary mResources, Dictionary<string, int> mSettings)
        {
            // Zeroing mDrawCount makes the next Draw call skip drawing and return false.
            this.mDrawCount = 0;

            Level l = this.mLevels[this.mCurrentLevel];
            l.Settle(120, mDoLogic, mGameTime, mSettings, this.mCamera);

        }

        // ---------------------------------------------------------
        public void DrawPreProcess(SpriteBatch mSpriteBatch, ResourceLibrary mGraphicsLibrary, ParticleManager mParticleManager)
        {
            if (mCurrentLevel != -1)
            {
                Level l = this.mLevels[this.mCurrentLevel];
                l.DrawPreProcess(mSpriteBatch, mGraphicsLibrary, mCamera, mParticleManager);
            }
        }

        // ---------------------------------------------------------
        public bool Draw(SpriteBatch mSpriteBatch, ResourceLibrary mGraphicsLibrary)
        {
            
            // The first call after SetLevel or Settle draws nothing and returns false; from the
            // second call on, the background is drawn and true is returned.
            if (this.mDrawCount > 0)
            {
                if (this.mCurrentLevel != -1)
                {
                    Level l = this.mLevels[this.mCurrentLevel];
                    l.DrawBackground(mSpriteBatch, mGraphicsLibrary, mCamera, this.mParticleManager);

                }
            }
            else
            {
                mDrawCount++;
                return false;
            }
            mDrawCount++;

            return true;
        }

        public void TestDraw(SpriteBatch mSpriteBatch, ResourceLibrary mGraphicsLibrary)
        {
            Level l = this.mLevels[this.mCurrentLevel];

            // Opens and closes its own batch, so it must not be called while mSpriteBatch is
            // already between Begin and End.
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            l.TestDraw(mSpriteBatch, mGraphicsLibrary, mCamera);
            l.TestDrawPawns(mSpriteBatch, mCamera, mGraphicsLibrary);
            mSpriteBatch.End();
        }
    }
}
