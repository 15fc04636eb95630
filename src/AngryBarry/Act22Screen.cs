/*
 * Runs a menu-style interstitial screen. Update reads the main controller, and a second controller
 * when its index is 0 to 3, sets the "pause" setting while A is held and keeps "sub_level" at 1.
 * Draw paints a centered background plus vertically flipped copies that scroll along the top and
 * bottom edges, and DrawSecondary draws the inherited press-A prompt with a pulsing scale.
 * Initalize resets the scale state, and GetResources must run before Draw because the background
 * texture is only loaded there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
namespace AngryBarry
{
    class Act22Screen : BarryMenuScreen
    {
        Texture2D mBackground;
        Effect mColorEffect;
        int mLifeTimer;

        bool[] mButtons;
        bool[] mLastButtons;

        /// <summary>
        /// Counts Update calls and drives the prompt pulse.
        /// </summary>
        float mTimer;
        float mOptionScale = 1.0f;
        float mTextScale0 = 0.7f;
        float mTextScale1 = 0.7f;
        float mTextScale2 = 0.7f;
        float mTextScale3 = 0.7f;

        Color mTextColor0 = Color.Gray;
        Color mTextColor1 = Color.Gray;
        Color mTextColor2 = Color.Gray;
        Color mTextColor3 = Color.Gray;

        int mCurrentOption = 0;
        /// <summary>
        /// Counts Draw calls separately from mTimer, so the scrolling speed follows the draw rate,
        /// not the update rate.
        /// </summary>
        int mDrawTimer;

        public Act22Screen()
        {
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            // Indexing the dictionary means a "hard" key must exist; any value other than 0 leaves
            // the player's health as it is.
            if (mSettings["hard"] == 0)
            {
                GameLogic.RefillHealth();
            }

            mTextScale0 = 0.7f;
            mTextScale1 = 0.7f;
            mTextScale2 = 0.7f;
            mTextScale3 = 0.7f;

            mTextColor0 = Color.Gray;
            mTextColor1 = Color.Gray;
            mTextColor2 = Color.Gray;
            mTextColor3 = Color.Gray;

            mOptionScale = 0.7f;
            mCurrentOption = 0;
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            mBackground = mResources.GetTexture("menu_act_2-2");
            mColorEffect = mResources.GetEffect("ColorEffect");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {

            mSettings["sub_level"] = 1;

            int mControllerIndex = 0;
            mNewScreen = "";

            // TryGetValue writes 0 when the key is absent, so a missing "main_controller" falls
            // back to controller 0.
            mSettings.TryGetValue("main_controller", out mControllerIndex);

            mLastButtons = mControllers[mControllerIndex].GetLastState();
            mButtons = mControllers[mControllerIndex].GetState();

            if (mButtons[(int)ControlManager.Buttons.A])
            {
                mSettings["pause"] = 1;
            }

            mControllerIndex = 0;
            // If "second_controller" is absent this also yields 0, which passes the range check
            // and reads controller 0 a second time; values outside 0 to 3 skip the second pad.
            mSettings.TryGetValue("second_controller", out mControllerIndex);

            if (mControllerIndex >= 0 && mControllerIndex <= 3)
            {
                mLastButtons = mControllers[mControllerIndex].GetLastState();
                mButtons = mControllers[mControllerIndex].GetState();

                if (mButtons[(int)ControlManager.Buttons.A])
                {
                    mSettings["pause"] = 1;
                }
            }

            // Cosine divided by 20 keeps the scale between 0.65 and 0.75; with a step of 0.07 per
            // update one full pulse takes about 90 updates (2π / 0.07 ≈ 89.8). mTimer rises after
            // the value is used.
            mTextScale0 = 0.7f + (float)(Math.Cos(mTimer * 0.07f) / 20);

            mTimer ++;
            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            Vector2 mOffset = new Vector2(mBackground.Width, mBackground.Height) / 2;

            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f), Color.White, 0,
                mOffset, new Vector2(1), SpriteEffects.None);

            for (int i = 0; i < 4; i++)
            {
                // Each copy's offset climbs by 1/120 per draw and wraps within [-1, 2). At
                // mDrawTimer 0 the four copies sit at -1, 0, 1 and -1, so neighboring tiles are
                // one unit apart and the pattern repeats every 360 draws.
                float mMod = (i + (float)mDrawTimer / 120f) % 3 - 1;

                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mMod, 1.345f - 0.01f), Color.White, 0,
                mOffset, new Vector2(1), SpriteEffects.FlipVertically);

                // The bottom strip subtracts the same offset, so it scrolls opposite to the top
                // strip.
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mMod, -0.345f + 0.01f), Color.White, 0,
                mOffset, new Vector2(1), SpriteEffects.FlipVertically);
            }

            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);
            mSpriteBatch.End();

            mDrawTimer++;
        }
        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0,
                new Vector2((float)mTextScale0 / (0.7f)) * mButtonScale, SpriteEffects.None);
            mSpriteBatch.End();

            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
