/*
 * Shows the first story screen and waits for the A button. Initalize resets the text scales and
 * colours. GetResources loads the art and colour effect. Each Update polls the main controller and
 * an optional second controller, returns "act_1-1" through mNewScreen when A is down, and pulses
 * the prompt scale. Draw renders the art with scrolling mirrored strips, and DrawSecondary draws
 * the pulsing "press A" prompt.
 */
#region Using Statements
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
#endregion

namespace AngryBarry
{
    /// <summary>
    /// Story screen that scrolls copies of its art and starts the first act when A is
    /// pressed on either controller.
    /// </summary>
    class Story1Screen :BarryMenuScreen
    {
        Texture2D mBackground;
        Effect mColorEffect;
        bool[] mButtons;
        bool[] mLastButtons;
        float mTimer;
        int mCurrentOption = 0;

        int mDrawTimer;

        public Story1Screen()
        {
        }

        float mOptionScale = 1;

        float mTextScale0 = 0.7f;
        float mTextScale1 = 0.7f;
        float mTextScale2 = 0.7f;
        float mTextScale3 = 0.7f;

        Color mTextColor0 = Color.Gray;
        Color mTextColor1 = Color.Gray;
        Color mTextColor2 = Color.Gray;
        Color mTextColor3 = Color.Gray;

        /// <summary>
        /// The fields are reset here so a reused screen starts again with grey 0.7-scale text and
        /// option 0.
        /// </summary>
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
            mBackground = mResources.GetTexture("menu_story_1");
            mColorEffect = mResources.GetEffect("ColorEffect");

            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            int mMainController = 0;
            mNewScreen = "";
            // TryGetValue leaves 0 when the key is missing, so controller 0 is the fallback.
            mSettings.TryGetValue("main_controller", out mMainController);
            mLastButtons = mControllers[mMainController].GetLastState();
            mButtons = mControllers[mMainController].GetState();

            // Only the current state is tested, so holding A triggers the change on whichever
            // update first sees it.
            if (mButtons[(int)Buttons.A])
            {
                mNewScreen = "act_1-1";
            }

            int mSecondController = 0;
            mSettings.TryGetValue("second_controller", out mSecondController);
            // A second_controller outside 0 to 3, such as -1, skips the second player. A missing
            // key gives 0, so controller 0 is polled twice.
            if (mSecondController >= 0 && mSecondController <= 3)
            {
                mLastButtons = mControllers[mSecondController].GetLastState();
                mButtons = mControllers[mSecondController].GetState();

                if (mButtons[(int)Buttons.A])
                {
                    mNewScreen = "act_1-1";
                }
            }

            // The scale swings between 0.65 and 0.75, with one cycle taking about 90 updates (2π /
            // 0.07).
            mTextScale0 = (float)(Math.Cos(mTimer * 0.07f) / 20) + 0.7f;



            mTimer++;
            mLifeTimer++;
        }

        int mLifeTimer;

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            Vector2 mOrigin = new Vector2(mBackground.Width, mBackground.Height) / 2;

            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f, 0.5f), Color.White, 0, mOrigin, new Vector2(1, 1), SpriteEffects.None);

            for (int iTile = 0; iTile < 4; iTile++)
            {
                // The offset advances one screen width every 120 draws and wraps over -1 to 2. At
                // mDrawTimer 60, the tiles sit at -0.5, 0.5, 1.5 and -0.5.
                float mOffsetX = (iTile + mDrawTimer / 120.0f) % 3 - 1;
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mOffsetX, 0.5f + 0.835f), Color.White, 0, mOrigin, new Vector2(1, 1), SpriteEffects.FlipVertically);
                // The strips sit 0.835 above and below centre and scroll in opposite directions.
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mOffsetX, 0.5f - 0.835f), Color.White, 0, mOrigin, new Vector2(1, 1), SpriteEffects.FlipVertically);
            }

            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();

            // mDrawTimer counts draws, not updates, so the scroll speed follows the frame rate.
            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Dividing by 0.7 turns the pulse into a factor of about 0.93 to 1.07 on mButtonScale.
            mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);

            mSpriteBatch.End();

            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
