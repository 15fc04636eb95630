/*
 * Runs the screen at the end of the first act. Each Update reads the main controller and, when the
 * second-controller setting is 0–3, that controller too, and reports "act_end" through the out
 * parameter while A is held on either one. Draw clears to white, draws the background centred,
 * then draws four vertically flipped copies along the top and bottom edges that scroll in opposite
 * directions, driven by a counter that only Draw advances. DrawSecondary pulses the press-A prompt
 * from the timer that Update advances, so the pulse follows updates while the scroll follows
 * draws.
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
    /// Screen shown at the end of the first act; either the main or the second controller pressing
    /// A moves on to "act_end".
    /// </summary>
    internal class ActEnd1Screen : BarryMenuScreen
    {
        private Texture2D mBackground;
        private Effect mColorEffect;
        private Int32 mLifeTimer;
        private Boolean[] mButtons;
        private Boolean[] mLastButtons;
        private float mTimer;
        private float mOptionScale = 1f;
        private float mTextScale0 = 0.7f;
        private float mTextScale1 = 0.7f;
        private float mTextScale2 = 0.7f;
        private float mTextScale3 = 0.7f;
        private int mCurrentOption;
        private Color mTextColor0 = Color.Gray;
        private Color mTextColor1 = Color.Gray;
        private Color mTextColor2 = Color.Gray;
        private Color mTextColor3 = Color.Gray;
        private int mDrawTimer = 0;

        public ActEnd1Screen()
        {
        }

        /// <summary>
        /// Runs each time the screen is entered: resets the text scales, colours and option index,
        /// then switches the music to track 12.
        /// </summary>
        public override void Initalize(Dictionary<String, int> mSettings)
        {
            this.mTextScale0 = mTextScale1 = mTextScale2 = mTextScale3 = 0.7f;
            this.mTextColor0 = this.mTextColor1 = this.mTextColor2 = this.mTextColor3 = Color.Gray;
            this.mOptionScale = 0.7f;
            this.mCurrentOption = 0;
            AudioManager.SetSong(12);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            this.mBackground = mResources.GetTexture("menu_act_end_1");
            this.mColorEffect = mResources.GetEffect("ColorEffect");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<String, Int32> mSettings, ResourceLibrary mResources, out String mNewScreen)
        {
            // mNewScreen starts empty every update, so a change is asked for only on frames where
            // A is down. A is read from the current state, so holding it keeps asking for the
            // change.
            int mControllerID = 0;
            mNewScreen = "";
            // Main Controller - Player
            mSettings.TryGetValue("main_controller", out mControllerID);

            mLastButtons = mControllers[mControllerID].GetLastState();
            mButtons = mControllers[mControllerID].GetState();
            if (mButtons[(int)Buttons.A])
            {
                mNewScreen = "act_end";
            }

            int mSecondControllerID = 0;
            // If the key is absent, TryGetValue leaves the id at 0 and controller 0 is checked
            // again. A value outside 0–3 skips the second controller entirely.
            mSettings.TryGetValue("second_controller", out mSecondControllerID);
            if (mSecondControllerID >= 0
                && mSecondControllerID <= 3)
            {
                mLastButtons = mControllers[mSecondControllerID].GetLastState();
                mButtons = mControllers[mSecondControllerID].GetState();
                if (mButtons[(int)Buttons.A])
                {
                    mNewScreen = "act_end";
                }
            }


            // The scale swings between 0.65 and 0.75 around 0.7. At mTimer 0 it is 0.75, and one
            // full cycle takes about 2π/0.07 ≈ 90 updates.
            mTextScale0 = (float)(Math.Cos((double)(mTimer * 0.07f)) / 20f) + 0.7f;
            this.mTimer += 1f;

            this.mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Using half the texture size as origin makes every DrawUI position below refer to the
            // texture's centre.
            Vector2 mOrigin = (new Vector2((float)this.mBackground.Width, (float)this.mBackground.Height)) / 2f;
            
            mCamera.DrawUI(mSpriteBatch, this.mBackground, new Vector2(0.5f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.None);
            for (int i = 0; i < 4; i++)
            {
                // Each copy moves one unit per 120 draws, and the modulo wraps offsets into −1..2,
                // so the pattern repeats every 360 draws. Example: mDrawTimer 60 and i = 1 give
                // 1.5 % 3 − 1 = 0.5.
                float mOffset = (float)i + (float)mDrawTimer / 120f;
                mOffset = (float)(mOffset % 3.0F) - 1f;
                // The bottom strip at y 1.335 moves right by the same amount that the top strip at
                // −0.335 moves left.
                mCamera.DrawUI(mSpriteBatch, this.mBackground, new Vector2(0.5f + mOffset, 1.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, this.mBackground, new Vector2(0.5f - mOffset, -0.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
            }
            // The base drawing runs inside this Begin/End pair, so it is batched with the
            // background.
            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();

            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Dividing by 0.7 turns the 0.65–0.75 range into a factor of about 0.93–1.07 on
            // mButtonScale.
            mCamera.DrawUICenter(mSpriteBatch, this.mTextPressA, this.mButtonPosition, Color.White, 0f, new Vector2(mTextScale0 / 0.7f) * this.mButtonScale, SpriteEffects.None);

            mSpriteBatch.End();
            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
