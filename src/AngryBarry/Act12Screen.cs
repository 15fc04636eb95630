/*
 * Runs the act 1-2 title card: a centred background with two rows of vertically flipped copies
 * scrolling in opposite directions above and below it, and a pulsing press-A prompt drawn in the
 * secondary pass. Initalize refills health outside hard mode and resets the text state. Update
 * polls the main controller and, when set to 0–3, the second one, setting "pause" to 1 while A is
 * down on either, and it writes "sub_level" as 1 on every call.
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
    class Act12Screen : BarryMenuScreen
    {
        Texture2D mBackground;

        Effect mColorEffect;

        int mLifeTimer;

        bool[] mButtons;
        bool[] mLastButtons;
        float mTimer;

        int mCurrentOption = 0;

        int mDrawTimer;

        float mOptionScale = 1.0f;

        float mTextScale0 = 0.7f;
        float mTextScale1 = 0.7f;
        float mTextScale2 = 0.7f;
        float mTextScale3 = 0.7f;

        Color mTextColor0 = Color.Gray;
        Color mTextColor1 = Color.Gray;
        Color mTextColor2 = Color.Gray;

        Color mTextColor3 = Color.Gray;
        public Act12Screen()
        {

        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            // The indexer requires a "hard" key, or a KeyNotFoundException is thrown; health
            // refills only when it is 0.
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
            mBackground = mResources.GetTexture("menu_act_1-2");

            mColorEffect = mResources.GetEffect("ColorEffect");

            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mSettings["sub_level"] = 1;

            int mNumber = 0;
            mNewScreen = "";

            // TryGetValue leaves 0 when the key is missing, so controller 0 is the default.
            mSettings.TryGetValue("main_controller", out mNumber);

            mLastButtons = mControllers[mNumber].GetLastState();
            mButtons = mControllers[mNumber].GetState();

            if (mButtons[(int)ControlManager.Buttons.A])
            {
                mSettings["pause"] = 1;
            }

            int mSecondaryController = 0;

            mSettings.TryGetValue("second_controller", out mSecondaryController);

            // A missing "second_controller" also yields 0, in which case controller 0 is polled
            // twice.
            if (mSecondaryController >= 0 && mSecondaryController <= 3)
            {
                mLastButtons = mControllers[mSecondaryController].GetLastState();
                mButtons = mControllers[mSecondaryController].GetState();


                if (mButtons[(int)ControlManager.Buttons.A])
                {
                    mSettings["pause"] = 1;
                }
            }
            // Cosine over 20 swings ±0.05, so the scale pulses between 0.65 and 0.75.
            mTextScale0 = (float)(Math.Cos(mTimer * 0.07f) / 20) + 0.7f;

            mTimer++;

            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            Vector2 mBack = new Vector2(mBackground.Width, mBackground.Height) / 2;
            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f, 0.5f), Color.White, 0.0f, mBack, new Vector2(1.0f, 1.0f), SpriteEffects.None);





            // Each copy's offset is (i + mDrawTimer/120) mod 3 − 1, in [−1, 2); at mDrawTimer 0, i
            // = 0..3 give −1, 0, 1, −1, and at 60 they give −0.5, 0.5, 1.5, −0.5. The top row adds
            // the offset and the bottom row subtracts it, so the rows move opposite ways 0.835
            // above and below centre.
            for (int i = 0; i < 4; i++)
            {
                float mScroller = ((float)i + ((float)mDrawTimer / 120.0f)) % 3 - 1;
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mScroller, 0.5f + 0.835f), Color.White, 0.0f, mBack, new Vector2(1.0f, 1.0f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mScroller, 0.5f - 0.835f), Color.White, 0.0f, mBack, new Vector2(1.0f, 1.0f), SpriteEffects.FlipVertically);
            }


            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);
            mSpriteBatch.End();

            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
          


            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Dividing by 0.7 turns the pulse into a factor of about 0.93 to 1.07 on mButtonScale.
            mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0.0f, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);
          

            mSpriteBatch.End();
            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
