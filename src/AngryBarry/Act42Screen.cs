/*
 * A menu screen for act 4-2 that refills health on entry unless the "hard" setting is non-zero.
 * Each update sets "sub_level" to 1 and sets "pause" to 1 while A is held on the main controller
 * or on a second controller numbered 0 to 3. Draw clears to white, centres the background, then
 * scrolls flipped copies of it sideways beyond both vertical edges. DrawSecondary then draws the
 * "press A" prompt pulsing with mTextScale0. GetResources must run before Draw, because
 * mBackground is loaded there.
 */
namespace AngryBarry
{
    using TelneRia.Engine;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    internal class Act42Screen : BarryMenuScreen
    {
        private Texture2D mBackground;

        private Effect mColorEffect;

        private int mLifeTimer;

        private bool[] mButtons;

        private bool[] mLastButtons;

        private float mTimer;

        private float mOptionScale = 1f;

        private int mCurrentOption;

        /// <summary>
        /// Counts Draw calls, not updates; it drives the sideways scroll of the background copies.
        /// </summary>
        private int mDrawTimer;

        private float mTextScale0 = 0.7f;

        private float mTextScale1 = 0.7f;

        private float mTextScale2 = 0.7f;

        private float mTextScale3 = 0.7f;

        private Color mTextColor0 = Color.Gray;

        private Color mTextColor1 = Color.Gray;

        private Color mTextColor2 = Color.Gray;

        private Color mTextColor3 = Color.Gray;

        public Act42Screen()
        {
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            this.mBackground = mResources.GetTexture("menu_act_4-2");
            this.mColorEffect = mResources.GetEffect("ColorEffect");
            base.GetResources(mResources);
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            // The "hard" key is read with the indexer, so the dictionary must already contain it.
            if (mSettings["hard"] == 0)
            {
                GameLogic.RefillHealth();
            }
            // Resets the prompt animation state so the screen starts the same way on every entry.
            this.mTextScale0 = 0.7f;
            this.mTextScale1 = 0.7f;
            this.mTextScale2 = 0.7f;
            this.mTextScale3 = 0.7f;
            this.mTextColor0 = Color.Gray;
            this.mTextColor1 = Color.Gray;
            this.mTextColor2 = Color.Gray;
            this.mTextColor3 = Color.Gray;
            this.mOptionScale = 0.7f;
            this.mCurrentOption = 0;
            base.Initalize(mSettings);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mSettings["sub_level"] = 1;
            int cControllerID = 0;
            mNewScreen = "";
            // TryGetValue writes 0 when the key is missing, so controller 0 is used by default.
            mSettings.TryGetValue("main_controller", out cControllerID);
            this.mLastButtons = mControllers[cControllerID].GetLastState();
            this.mButtons = mControllers[cControllerID].GetState();
            // Tests the held state rather than a new press, so "pause" is set again on every
            // update while A is down.
            if (this.mButtons[(int)Buttons.A])
            {
                mSettings["pause"] = 1;
            }
            int cSecondControllerID = 0;
            // A missing key also yields 0, so the first controller is read twice; a negative ID
            // such as -1 skips the second check.
            mSettings.TryGetValue("second_controller", out cSecondControllerID);
            if (cSecondControllerID >= 0 && cSecondControllerID <= 3)
            {
                this.mLastButtons = mControllers[cSecondControllerID].GetLastState();
                this.mButtons = mControllers[cSecondControllerID].GetState();
                if (this.mButtons[(int)Buttons.A])
                {
                    mSettings["pause"] = 1;
                }
            }
            // The cosine term ranges over ±0.05, so the scale swings between 0.65 and 0.75, with a
            // period of 2π/0.07 ≈ 90 updates.
            this.mTextScale0 = (float)(Math.Cos((double)(this.mTimer * 0.07f)) / 20.0) + 0.7f;
            this.mTimer += 1f;
            this.mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Half the texture size, so the sprite is drawn around its centre.
            Vector2 originInCenter = new Vector2((float)this.mBackground.Width, (float)this.mBackground.Height) / 2f;
            mCamera.DrawUI(mSpriteBatch, this.mBackground, new Vector2(0.5f), Color.White, 0f, originInCenter, new Vector2(1f), SpriteEffects.None);
            for (int i = 0; i < 4; i++)
            {
                // Scroll offset: at mDrawTimer 0, copies 0, 1 and 2 sit at -1, 0 and 1. Each copy
                // moves one screen width per 120 draws, and % 3 sends it from 2 back to -1.
                float cOffset = ((float)i + (float)this.mDrawTimer / 120f) % 3f - 1f;
                // The two rows sit at y 1.335 and -0.335 and move in opposite directions, because
                // one adds the offset and the other subtracts it.
                mCamera.DrawUI(mSpriteBatch, this.mBackground, new Vector2(0.5f + cOffset, 1.335f), Color.White, 0f, originInCenter, new Vector2(1f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, this.mBackground, new Vector2(0.5f - cOffset, -0.335f), Color.White, 0f, originInCenter, new Vector2(1f), SpriteEffects.FlipVertically);
            }
            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);
            mSpriteBatch.End();
            this.mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Dividing by the 0.7 base turns the pulse into a factor of about 0.93 to 1.07 on
            // mButtonScale.
            mCamera.DrawUICenter(mSpriteBatch, this.mTextPressA, this.mButtonPosition, Color.White, 0f, new Vector2(this.mTextScale0 / 0.7f) * this.mButtonScale, SpriteEffects.None);
            mSpriteBatch.End();
            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
