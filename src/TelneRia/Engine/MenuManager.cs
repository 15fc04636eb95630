/*
 * Runs the menu system: named screens and controllers are registered up front, one screen is
 * current, and Update and Draw forward to it. Screen changes and leaving the menus go through
 * FadeMenuMovie, a 60-frame fade whose callback at frame 30 does the switch while the picture is
 * black. The shared settings dictionary carries requests, and "pause" values 1 and 2 are handled
 * and reset on each update. SetScreen must have picked a screen, and SetRenderTarget fetched the
 * target, before Update or Draw run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace TelneRia.Engine
{
    class MenuManager
    {
        private Dictionary<string, int> mSettings;
        private Dictionary<string, MenuScreen> mMenuScreens;
        private List<MenuScreen> mScreenList;

        private List<ControlManager> mControlManagers;

        private MenuScreen mCurrentScreen;

        private RenderTarget2D mMenuDisplay;

        private FadeMenuMovie mFadeInOutMovie;

        private World mWorld;

        public Dictionary<string, int> Settings
        {
            get { return mSettings; }
        }

        /// <summary>
        /// Showing the menus pauses the registered audio and hiding them resumes it; the field's
        /// initial true is set without this setter, so nothing is paused at start.
        /// </summary>
        public bool Show
        {
            get
            {
                return mDisplayMenus;
            }
            set
            {
                if (value == true)
                {
                    AudioManager.RegistryPause();
                }
                else
                {
                    AudioManager.RegistryResume();
                }
                mDisplayMenus = value;
            }
        }
        private bool mDisplayMenus = true;

        /// <summary>
        /// Plays the fade from frame 30, the fade-in half, so the first screen comes up from black
        /// with no switch pending.
        /// </summary>
        public MenuManager(World mWorld, Dictionary<string, int> mSettings, ResourceLibrary mResources)
        {
            this.mWorld = mWorld;
            this.mSettings = mSettings;
            mMenuScreens = new Dictionary<string, MenuScreen>(100);
            mControlManagers = new List<ControlManager>(8);
            mScreenList = new List<MenuScreen>(100);

            mFadeInOutMovie = new FadeMenuMovie(this, mResources);
            mFadeInOutMovie.Play(30);
            mFadeInOutMovie.NextScreen = "";
        }

        /// <summary>
        /// "start_game" is not a screen: it resets the game and world, loads the level given by
        /// mSettings["new_level"] and hides the menus through the field, so the audio resume in
        /// Show does not run. Any other name must have been registered, or TryGetValue leaves
        /// mCurrentScreen null and the Initalize call fails.
        /// </summary>
        public void SetScreen(string mScreenName, ResourceLibrary mResources)
        {
            if (mScreenName == "start_game")
            {
                AngryBarry.GameLogic.Reset();
                mWorld.Reset();
                mWorld.SetLevel(mSettings["new_level"], mSettings, mControlManagers.ToArray(), mResources);
                mDisplayMenus = false;
            }
            else
            {
                //screens load other screens
                mMenuScreens.TryGetValue(mScreenName, out mCurrentScreen);
                mCurrentScreen.Initalize(mSettings);
            }
        }

        /// <summary>
        /// Screens go both into a list, for GetResources, and into a name map, for SetScreen;
        /// Dictionary.Add throws on a duplicate name.
        /// </summary>
        public void AddMenuScreen(MenuScreen mMenuScreen, string mScreenName)
        {
            mScreenList.Add(mMenuScreen);
            mMenuScreens.Add(mScreenName, mMenuScreen);
        }

        public void AddController(ControlManager mController)
        {
            mControlManagers.Add(mController);
        }

        /// <summary>
        /// Render Targets are resizeable - call again if window has been resized
        /// </summary>
        /// <param name="mResources"></param>
        public void SetRenderTarget(ResourceLibrary mResources)
        {
            mMenuDisplay = mResources.GetRenderTarget("target_menus");
        }

        public void GetResources(ResourceLibrary mResources)
        {
            for(int i = 0; i < mScreenList.Count; i++)
            {
                mScreenList[i].GetResources(mResources);
            }
        }

        public void Update(GameTime mGameTime, ResourceLibrary mResources)
        {
            string mNewScreen = "";

            // PreUpdate runs every frame but Update runs only when no fade is playing, so a screen
            // cannot request another switch mid-fade.
            mCurrentScreen.PreUpdate(mControlManagers, mSettings, mResources);
            if (!mFadeInOutMovie.IsPlaying)
            {
                // "pause" must already exist in mSettings because the indexer reads it below;
                // "show_menus" is overwritten with -1 on every update a screen gets.
                mSettings["show_menus"] = -1;
                mCurrentScreen.Update(mControlManagers, mSettings, mResources, out mNewScreen);
            }

            // Restarts the fade from frame 0; the switch itself happens when the movie reaches
            // frame 30.
            if (mNewScreen != "")
            {
                AudioManager.RegistryResume();
                mFadeInOutMovie.Play(0);
                mFadeInOutMovie.NextScreen = mNewScreen;
            }

            // Pause value 1 pauses audio and runs the full fade in mode 1, which at frame 30
            // resumes audio and hides the menus instead of switching screens; resetting to 0 means
            // it is handled once.
            if (mSettings["pause"] == 1)
            {
                AudioManager.RegistryPause();
                mFadeInOutMovie.NextScreen = "";
                mFadeInOutMovie.Play(0);
                mSettings["pause"] = 0;
                mFadeInOutMovie.mMode = 1;
            }
            // Pause value 2 hides the menus at once and plays only the fade-in half.
            if (mSettings["pause"] == 2)
            {
                AudioManager.RegistryResume();
                mFadeInOutMovie.NextScreen = "";
                mFadeInOutMovie.Play(30);
                mSettings["pause"] = 0;
                Show = false;
            }

            // Advanced after the requests above, so a fade started on this update already moves
            // one frame.
            mFadeInOutMovie.Update(1);
        }

        public void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, RenderTarget2D mFinalTarget, bool mLoading)
        {
            //Start drawing to the top target
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mMenuDisplay);
            // The screen draws into the menu target, and DrawSecondary is skipped while a fade
            // plays.
            mCurrentScreen.Draw(mSpriteBatch, mCamera, mResources, mLoading);
            if (!mFadeInOutMovie.IsPlaying)
            {
                mCurrentScreen.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
            }

            //Then draw it into the current target - stacking targets!
            mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mFinalTarget);
            // A fade value of 1 draws at full brightness and 0 draws black; blend mode None copies
            // the menu image over the final target.
            byte mColorShift = (byte)(mFadeInOutMovie.GetScalar(0) * 255);
            Color mShader = new Color(mColorShift, mColorShift, mColorShift, 255);
            mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            mSpriteBatch.Draw(mMenuDisplay.GetTexture(), new Vector2(), mShader);
            mSpriteBatch.End();
        }

        private class FadeMenuMovie : Movie
        {
            public int mMode = 0;
            public string NextScreen
            {
                set { mNextScreen = value; }
            }
            private string mNextScreen = "";
            private MenuManager mManager;
            private ResourceLibrary mResources;

            public FadeMenuMovie(MenuManager mManager, ResourceLibrary mResources)
                : base(60)
            {
                this.mResources = mResources;
                this.mManager = mManager;

                // Brightness runs from 1 to 0 over frames 0 to 30, the change_screen callback
                // fires at 30, and brightness returns to 1 by frame 59.
                AddScalar(1, 0, 0, 30, 2, 0);
                AddFunction("change_screen", 30, 0);
                AddScalar(0, 1, 30, 59, -2, 0);
                
            }
            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "change_screen")
                {
                    // Mode 0 switches to mNextScreen and does nothing when it is empty, which lets
                    // the pause paths fade without a switch; mode 1 resumes audio and hides the
                    // menus, then drops back to mode 0.
                    if (mMode == 0)
                    {
                        if (mNextScreen != "")
                        {
                            mManager.SetScreen(mNextScreen, mResources); 
                            Console.WriteLine("Change Menu Screen");
                            mMode = 0;
                        }
                    }
                    else
                    {
                        AudioManager.RegistryResume();
                        mManager.Show = false;
                        mMode = 0;
                    }
                }
            }

        }
    }
}
