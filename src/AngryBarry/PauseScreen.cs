/*
 * Runs a two-option pause menu drawn over a scrolling, tiled background. Update navigates with the
 * controller named by "main_controller", and accepts confirm and back from both that controller
 * and the one named by "second_controller". Option 0 and Back write 2 to the "pause" setting,
 * while option 1 returns "main_menu_screen". Update also sets the colour and pulsing scale fields
 * that Draw uses, so each frame shows the selection from the last Update.
 */
using TelneRia.Engine;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
    class PauseScreen : BarryMenuScreen
    {
        Texture2D mText0, mText1, mText2, mBackground;
        int mLifeTimer;

        bool[] mButtons;
        bool[] mLastButtons;

        int mCurrentOption = 0;


        /// <summary>
        /// Counts updates since the selection last moved; it drives the pulse of the highlighted
        /// option.
        /// </summary>
        float mTimer;

        float mOptionScale = 1f;
        float mTextScale0 = 0.7f, mTextScale1 = 0.7f, mTextScale2 = 0.7f, mTextScale3 = 0.7f;
        Color mTextColor0 = Color.Gray, mTextColor1 = Color.Gray, mTextColor2 = Color.Gray, mTextColor3 = Color.Gray;
        /// <summary>
        /// Counts Draw calls since Initalize; it scrolls the background strips.
        /// </summary>
        int mDrawTimer = 0;

        #region Methods

        public PauseScreen()
        { 
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            GC.Collect();
            mTextScale0 = 0.7f; mTextScale1 = 0.7f; mTextScale2 = 0.7f; mTextScale3 = 0.7f;
            mTextColor0 = Color.Gray; mTextColor1 = Color.Gray; mTextColor2 = Color.Gray; mTextColor3 = Color.Gray;
            mOptionScale = 0.7f;
            this.mCurrentOption = 0;
            AudioManager.SetSong(0);
            mDrawTimer = 0;
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            mText1 = mResources.GetTexture("paused_return_text");
            mText0 = mResources.GetTexture("paused_title_text");
            mText2 = mResources.GetTexture("paused_text");
            mBackground = mResources.GetTexture("menu_empty");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            int tControllerIndex = 0;
            mNewScreen = "";
            // A missing "main_controller" key leaves the index at 0.
            mSettings.TryGetValue("main_controller", out tControllerIndex);

            mLastButtons = mControllers[tControllerIndex].GetLastState();
            mButtons = mControllers[tControllerIndex].GetState();



            // Up and Down act only on the press edge, so holding a direction moves the selection
            // once. Each move restarts the pulse from its peak.
            if (mButtons[(int)ControlManager.Buttons.Up] && !mLastButtons[(int)ControlManager.Buttons.Up])
            {
                mTimer = 0;
                mCurrentOption--;
                AudioManager.PlaySound(mSoundClick, 1.0f, 0.0f);
            }

            else if (mButtons[(int)ControlManager.Buttons.Down] && !mLastButtons[(int)ControlManager.Buttons.Down])
            {
                mTimer = 0;
                mCurrentOption++;
                AudioManager.PlaySound(mSoundClick, 1.0f, 0.0f);
            }


            // The selection wraps between the two options: Up from 0 gives 1, and Down from 1
            // gives 0.
            if (mCurrentOption < 0) mCurrentOption = 1;
            if (mCurrentOption > 1) mCurrentOption = 0;



            mTextScale0 = 0.7f; mTextScale1 = 0.7f; mTextScale2 = 0.7f; mTextScale3 = 0.7f;
            mTextColor0 = Color.Gray; mTextColor1 = Color.Gray; mTextColor2 = Color.Gray; mTextColor3 = Color.Gray;
            // The selected option pulses between scale 0.65 and 0.75 with a period of about 90
            // updates (2π/0.07), starting at 0.75 when mTimer is 0. Unselected options stay grey
            // at 0.7.
            mOptionScale = (float)(Math.Cos(mTimer * 0.07f) / 20) + 0.7f;
            if (mCurrentOption == 0) { mTextColor0 = Color.White; mTextScale0 = mOptionScale; }
            else if (mCurrentOption == 1) { mTextColor1 = Color.White; mTextScale1 = mOptionScale; }
            else if (mCurrentOption == 2) { mTextColor2 = Color.White; mTextScale2 = mOptionScale; }


            // Unlike Back, A is read from its held state rather than its press edge. After acting,
            // the selection returns to option 0.
            if (mButtons[(int)ControlManager.Buttons.A])
            {
                if (mCurrentOption == 0)
                {
                    AudioManager.PlaySound(mSoundBack, 1.0f, 0.0f);
                    mSettings["pause"] = 2;
                }
                else if (mCurrentOption == 1)
                {
                    AudioManager.PlaySound(mSoundBack, 1.0f, 0.0f);
                    mNewScreen = "main_menu_screen";
                }
                mCurrentOption = 0;

            }

            if (mButtons[(int)ControlManager.Buttons.Back] && !mLastButtons[(int)ControlManager.Buttons.Back])
            {
                AudioManager.PlaySound(mSoundBack, 1.0f, 0.0f);
                mSettings["pause"] = 2;
            }

            int tControllerIndex2 = 0;
            mSettings.TryGetValue("second_controller", out tControllerIndex2);

            // A second controller with an index from PlayerIndex.One to Four (0 to 3) can confirm
            // or back out but cannot move the selection. Its state overwrites mButtons and
            // mLastButtons.
            if (tControllerIndex2 >= (int)PlayerIndex.One && tControllerIndex2 <= (int)PlayerIndex.Four)
            {
                mLastButtons = mControllers[tControllerIndex2].GetLastState();
                mButtons = mControllers[tControllerIndex2].GetState();


                if (mButtons[(int)ControlManager.Buttons.A])
                {
                    if (mCurrentOption == 0)
                    {
                        AudioManager.PlaySound(mSoundBack, 1.0f, 0.0f);
                        mSettings["pause"] = 2;
                    }
                    else if (mCurrentOption == 1)
                    {
                        AudioManager.PlaySound(mSoundBack, 1.0f, 0.0f);
                        mNewScreen = "main_menu_screen";
                    }
                    mCurrentOption = 0;
                }

                if (mButtons[(int)ControlManager.Buttons.Back] && !mLastButtons[(int)ControlManager.Buttons.Back])
                {
                    AudioManager.PlaySound(mSoundBack, 1.0f, 0.0f);
                    mSettings["pause"] = 2;
                }
            }
            mTimer++;
            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            Vector2 tOrigin = new Vector2(mBackground.Width, mBackground.Height) / 2.0f;
            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f), Color.White, 0, tOrigin, new Vector2(1), SpriteEffects.None);
            // Four flipped copies scroll along a bottom strip (y 1.335) and a top strip (y -0.335)
            // in opposite directions. tMod runs from -1 toward 2 and each copy wraps every 360
            // draws, with copies spaced one unit apart. For example, at i = 0 and mDrawTimer 60,
            // tMod is -0.5, so the bottom copy sits at x 0.0 and the top one at x 1.0.
            for (int i = 0; i < 4; i++)
            {
                float tMod = ((i + mDrawTimer / 120.0f) % 3.0f) - 1.0f;
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2((0.5f + tMod), 1.335f), Color.White, 0, tOrigin, new Vector2(1), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2((0.5f - tMod), -0.335f), Color.White, 0, tOrigin, new Vector2(1), SpriteEffects.FlipVertically);
            }


            Vector2 tOrigin0 = new Vector2(mText0.Width, mText0.Height) / 2.0f;
            Vector2 tOrigin1 = new Vector2(mText1.Width, mText1.Height) / 2.0f;
            Vector2 tOrigin2 = new Vector2(mText2.Width, mText2.Height) / 2.0f;

            mCamera.DrawUI(mSpriteBatch, mText2, new Vector2(0.53f, 0.36f), Color.White, 0, tOrigin2, new Vector2(1), SpriteEffects.None);

            // base.Draw shares the first batch. Ending it and starting a second batch draws the
            // option labels after everything in that batch.
            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            Vector2 tSpacing0 = new Vector2(0f, 0f);

            // Option 0 uses the return texture and option 1 the title texture, each at 1.5 times
            // its option scale, so an unselected label is drawn at 1.05.
            mCamera.DrawUI(mSpriteBatch, mText1, new Vector2(0.5f, 0.65f) + tSpacing0, mTextColor0, 0, tOrigin1, new Vector2(mTextScale0 * 1.5f), SpriteEffects.None);
            mCamera.DrawUI(mSpriteBatch, mText0, new Vector2(0.5f, 0.73f), mTextColor1, 0, tOrigin0, new Vector2(mTextScale1 * 1.5f), SpriteEffects.None);

            mSpriteBatch.End();

            mDrawTimer++;
        }

        #endregion
    }
}
