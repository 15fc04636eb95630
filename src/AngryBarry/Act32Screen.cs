/*
 * Shows the act 3-2 card and raises the pause flag in the settings while A is held on either
 * assigned controller. Initalize refills the players' health unless the hard setting is nonzero.
 * Update then writes sub_level 1 on every call and never names a new screen, so every outcome goes
 * through the settings dictionary. Update and Draw keep separate frame counters, which drive the
 * pulsing "Press A" prompt and the scrolling mirrored background strips.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AngryBarry
{
    /// <summary>
    /// Act 3-2 screen: refills health unless on hard, and pressing A sets "pause".
    /// </summary>
    class Act32Screen : BarryMenuScreen
    {

        Texture2D mBackground;
        Effect mColorEffect;
        int mLifeTimer;
        bool[] mButtons;
        bool[] mLastButtons;

        float mTimer, mTextScale0 = 0.7f, mTextScale1 = 0.7f, mTextScale2 = 0.7f, mTextScale3 = 0.7f, mOptionScale = 1f;

        Color mTextColor0 = Color.Gray, mTextColor1 = Color.Gray, mTextColor2 = Color.Gray, mTextColor3 = Color.Gray;
        int mCurrentOption = 0;

        int mDrawTimer;

        public Act32Screen()
            : base()
        {

        }


        /// <summary>
        /// The hard key is read with the indexer, so the settings must contain it. A value of 0
        /// means health is refilled.
        /// </summary>
        public override void Initalize(Dictionary<string, int> mSettings)
        {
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
            mBackground = mResources.GetTexture("menu_act_3-2");
            mColorEffect = mResources.GetEffect("ColorEffect");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            // Written on every frame, before input is read and whatever the buttons are doing.
            mSettings["sub_level"] = 1;
            int mMainControl = 0;
            // The screen name stays empty on every path.
            mNewScreen = "";
            mSettings.TryGetValue("main_controller", out mMainControl);
            this.mLastButtons = mControllers[mMainControl].GetLastState();
            this.mButtons = mControllers[mMainControl].GetState();

            // This tests the held state, not a press edge, so pause is set on each frame that A is
            // down and is never cleared here.
            if (this.mButtons[(int)Buttons.A])
            {
                mSettings["pause"] = 1;
            }

            int mSecondControl = 0;
            // A missing key leaves 0, so controller 0 is checked again. Indexes outside 0–3 skip
            // the check.
            mSettings.TryGetValue("second_controller", out mSecondControl);
            if (mSecondControl >= 0 && mSecondControl <= 3)
            {
                this.mLastButtons = mControllers[mSecondControl].GetLastState();
                this.mButtons = mControllers[mSecondControl].GetState();

                if (this.mButtons[(int)Buttons.A])
                {
                    mSettings["pause"] = 1;
                }
            }

            // Same pulse as the act 2-1 screen: 0.65 to 0.75, about 90 frames per cycle.
            mTextScale0 = (float)(Math.Cos(mTimer * 0.07f) / 20) + 0.7f;

            mTimer++;
            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            Vector2 mOrigin = new Vector2((float)mBackground.Width, (float)mBackground.Height) / 2;
            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.None);


            for (int i = 0; i < 4; i++)
            {
                // ((i + mDrawTimer / 120) mod 3) - 1 keeps each copy within [-1, 2). Every 120
                // frames each copy moves one unit along.
                float mOffset = ((i + (float)mDrawTimer / ((float)120)) % 3) - 1;
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mOffset, 1.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mOffset, -0.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
            }


            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);




            mSpriteBatch.End();

            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Unlike act 2-1, the prompt is drawn on every call, even while loading.
            mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0f, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);


            mSpriteBatch.End();
            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
