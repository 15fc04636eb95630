/*
 * Runs one story screen. Update checks the main controller and an optional second controller, and
 * asks for "story_1" while A is held on either. It also drives a timer that makes the "press A"
 * prompt pulse. Draw paints one centred background, then two strips of vertically flipped copies
 * above and below it that scroll in opposite directions. DrawSecondary draws the pulsing prompt in
 * a separate sprite batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using TelneRia.Engine;

namespace AngryBarry
{
    /// <summary>
    /// Story screen that scrolls a strip of background copies and moves on to "story_1" when either
    /// player presses A.
    /// </summary>
    class Story0Screen : BarryMenuScreen
    {
        Texture2D mBackground;
        Effect mColorEffect;
        int mLifeTimer;

        bool[] mButtons;
        bool[] mLastButtons;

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

        int mCurrentOption;

        int mDrawTimer;

        public Story0Screen()
        {
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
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
            mBackground = mResources.GetTexture("menu_story_0");

            mColorEffect = mResources.GetEffect("ColorEffect");

            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            int mMainController = 0;

            mNewScreen = "";

            // If "main_controller" is missing, TryGetValue leaves 0, so controller 0 is read.
            mSettings.TryGetValue("main_controller", out mMainController);

            mLastButtons = mControllers[mMainController].GetLastState();
            mButtons = mControllers[mMainController].GetState();

            // This tests the current state, so holding A counts, not just a fresh press.
            if (mButtons[(int)Buttons.A])
            {
                mNewScreen = "story_1";
            }


            int mSecondController;
            // A missing "second_controller" also yields 0, which passes the range check, so
            // controller 0 is then tested a second time. Values outside 0 to 3, such as -1, skip
            // the second player.
            mSettings.TryGetValue("second_controller", out mSecondController);

            if (mSecondController >= 0 && mSecondController <= 3)
            {
                mLastButtons = mControllers[mSecondController].GetLastState();
                mButtons = mControllers[mSecondController].GetState();

                if (mButtons[(int)Buttons.A])
                {
                    mNewScreen = "story_1";
                }
            }


            // Swings between 0.65 and 0.75 around 0.7, with one cycle about every 90 updates (2π /
            // 0.07).
            mTextScale0 = (float)(Math.Cos(mTimer * 0.07f) / 20.0f) + 0.7f;

            mTimer++;

            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            Vector2 mOrigin = new Vector2(mBackground.Width, mBackground.Height) / 2.0f;

            mCamera.DrawUI(mSpriteBatch, mBackground,
                new Vector2(0.5f, 0.5f),
                Color.White, 0.0f, mOrigin, new Vector2(1.0f), SpriteEffects.None);

            // Each copy moves one width unit every 120 draws and wraps through [-1, 2). For
            // example, at mDrawTimer 0 the copies sit at -1, 0, 1 and -1, since i = 3 wraps to 0
            // and matches i = 0.
            for (int i = 0; i < 4; i++)
            {
                float mY = ((float)i + ((float)mDrawTimer / 120.0f)) % 3.0f - 1.0f;

                // The top row uses +mY and the bottom row -mY, so the two strips scroll in
                // opposite directions, 0.835 above and below the centre.
                mCamera.DrawUI(mSpriteBatch, mBackground,
                    new Vector2(0.5f + mY, 0.5f + 0.835f), Color.White, 0.0f, mOrigin, new Vector2(1.0f), SpriteEffects.FlipVertically);

                mCamera.DrawUI(mSpriteBatch, mBackground,
                    new Vector2(0.5f - mY, 0.5f - 0.835f), Color.White, 0.0f, mOrigin, new Vector2(1.0f), SpriteEffects.FlipVertically);
            }

            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();

            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Dividing by 0.7 makes the pulse a factor between about 0.93 and 1.07 on the base
            // button scale.
            mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition,
                Color.White, 0.0f, new Vector2(mTextScale0/0.7f) * mButtonScale, SpriteEffects.None);

            mSpriteBatch.End();

            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
