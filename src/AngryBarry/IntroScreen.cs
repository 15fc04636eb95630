/*
 * Plays a fixed 1080-frame intro and then hands over to the start screen. In it, a walking
 * animation fades in, switches to a still end pose at frame 526, and then slides downward. The
 * nested movie drives both timing and look. Update advances it one frame per call and switches
 * screens when it stops playing or a player presses Start, A or Back. Draw reads the movie's two
 * scalar channels and its buttdone flag.
 */
using TelneRia.Engine;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace AngryBarry
{
    class IntroScreen : BarryMenuScreen
    {
        private class IntroMovie : Movie
        {
            private bool mButtDone = false;

            public bool ButtDone
            {
                get { return mButtDone; }
            }

            public IntroMovie()
                : base(1080)
            {
                // Channel 0, read by Draw as the walk's alpha, rises from 0 to 1 over frames 0–120
                // and holds at 1 to frame 1080.
                AddScalar(0, 1f, 0, 120, 1f, 0);
                AddScalar(1f, 1f, 120, 120 + 250 + 156, 1f, 0);
                // Fires buttdone at frame 526 (120 + 250 + 156), which ends the walk animation in
                // Draw.
                AddFunction("buttdone", 120 + 250 + 156, 0);
                AddScalar(1f, 1f, 120 + 250 + 156, 120 + 470, 1f, 0);
                AddScalar(1f, 1f, 120 + 470, 120 + 660, 1f, 0);
                AddScalar(1f, 1f, 120 + 660, 120 + 660 + 300, 1f, 0);
                // Channel 1, which scales Draw's downward offset, stays 0 until frame 590, rises
                // to 1 by frame 780 and holds to frame 1080.
                AddScalar(0, 0, 0, 590, 1f, 1);
                AddScalar(0, 1f, 590, 780, 1f, 1);
                AddScalar(1f, 1f, 780, 1080, 1f, 1);
            }

            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "buttdone")
                {
                    mButtDone = true;
                }
                base.Functions(mFunctionName);
            }
        }

        private float mLifeTimer;

        bool[] mButtons;
        bool[] mLastButtons;
        Animation mWalk;
        Texture2D mWalkEnd;

        /// <summary>
        /// Frame index of the walk animation, advanced by Draw only until buttdone fires.
        /// </summary>
        int mCounter = 0;

        private IntroMovie mMovie;
        
        #region Methods

        public IntroScreen()
        {
            mMovie = new IntroMovie();
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            mWalkEnd = mResources.GetTexture("butt_walk_end");
            mWalk = mResources.GetAnimation("butt_walk");
            base.GetResources(mResources);
        }
        public override void Initalize(Dictionary<string, int> mSettings)
        {
            // Creates a fresh movie on each call to Initalize, so the sequence restarts from frame
            // 0.
            mMovie = new IntroMovie();
            mMovie.Play(0);
            mCounter = 0;
            mLifeTimer = 0;
            AudioManager.SetSong(0);
            base.Initalize(mSettings);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mNewScreen = "";

            for (int i = 0; i < mControllers.Count; i++)
            {
                bool[] tButtons = mControllers[i].GetState();
                if (tButtons[(int)ControlManager.Buttons.Start] || tButtons[(int)ControlManager.Buttons.A] || tButtons[(int)ControlManager.Buttons.Back])
                {
                    // A skip press goes to the start screen on Xbox and to the PC controls screen
                    // otherwise.
                    if (Engine.mXBox == true)
                    {
                        mNewScreen = "start_screen";
                    }
                    else
                    {
                        mNewScreen = "pc_controls";
                    }
                }
            }
            if (mMovie != null)
            {
                mMovie.Update(1);
            }
            // This check runs after the skip check, so a finished movie sends the player to the
            // start screen even on an update with a skip press.
            if (!mMovie.IsPlaying)
            {
                mNewScreen = "start_screen";
            }
            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            
            Color tColor = Color.White;
            
            Vector2 tPosition;
            
            tPosition = new Vector2(0.5f);
            // Starts at the screen centre and is pushed down by up to 735 units as channel 1 goes
            // from 0 to 1.
            tPosition = tPosition + new Vector2(0, 735) * mMovie.GetScalar(1);

            
            tColor = new Color(1, 1, 1, mMovie.GetScalar(0));

            if (mMovie.ButtDone == false)
            {
                mWalk.Draw(mSpriteBatch, tPosition, SpriteEffects.None, mCounter, 1.51f, 0, tColor, 1, mCamera, mResources);
            }
            else
            {
                // The end pose ignores channel 0, so it is drawn fully opaque, 370 units above the
                // walk position.
                Color tColorMod = Color.White;
                mCamera.DrawSpriteCenter(mSpriteBatch, mWalkEnd, tPosition + new Vector2(0, -370f), tColorMod, 0, new Vector2(1.5f), SpriteEffects.None, 1);
            }

            if (mMovie.ButtDone == false)
            {
                mCounter++;
           
            }

            mSpriteBatch.End();
        }

        #endregion

    }
}
