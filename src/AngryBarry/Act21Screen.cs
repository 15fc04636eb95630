/*
 * Shows how many votes are still needed for act 2-1 and lets either assigned controller start the
 * game. Initalize works out the vote count once, from the settings and the players' scores. Update
 * spends its first call asking for content to load, and only after that reads the controllers, so
 * input and the "Press A" prompt are live from the second call on. Update and Draw each advance
 * their own frame counter: one drives the prompt's pulsing scale, the other scrolls the mirrored
 * background strips. Results go back to the caller through the settings dictionary and the out
 * screen name.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    /// <summary>
    /// Act 2-1 screen: shows the votes still needed and waits for A on either controller.
    /// </summary>
    class Act21Screen : BarryMenuScreen
    {
        int mVotes;
        Texture2D mBackground;
        Effect mColorEffect;
        int mLifeTimer;
        bool[] mButtons;
        bool[] mLastButtons;

        float mTimer, mTextScale0 = 0.7f, mTextScale1 = 0.7f, mTextScale2 = 0.7f, mTextScale3 = 0.7f, mOptionScale = 1f;

        Color mTextColor0 = Color.Gray, mTextColor1 = Color.Gray, mTextColor2 = Color.Gray, mTextColor3 = Color.Gray;
        int mCurrentOption = 0;

        bool mLoadData;
        bool mReady;
        int mDrawTimer;

        public Act21Screen()
            : base()
        {

        }



        /// <summary>
        /// Votes needed = (level_votes_2 minus the total scores of up to the first two players)
        /// times vote_scale, floored at zero. Example: 50 votes, scores 20 and 10, and scale 3 give
        /// (50 - 20 - 10) * 3 = 60. Scores of 40 and 30 give -60, which is clamped to 0.
        /// </summary>
        public override void Initalize(Dictionary<string, int> mSettings)
        {
            AudioManager.ClearRegistry();
            mVotes = mSettings["level_votes_2"];
            List<PlayerPawn> mPlayers = GameLogic.Players;
            // Each player slot is checked for null, and the second slot is read only when the list
            // holds more than one player.
            if (mPlayers.Count > 0)
            {
                if (mPlayers[0] != null)
                {
                    mVotes -= mPlayers[0].TotalScore;
                }
                if (mPlayers.Count > 1 && mPlayers[1] != null)
                {
                    mVotes -= mPlayers[1].TotalScore;
                }
            }
            mVotes *= mSettings["vote_scale"];

            // The clamp runs after scaling, so the screen never shows a negative count.
            if (mVotes < 0)
            {
                mVotes = 0;
            }
            mTextScale0 = 0.7f;
            mTextScale1 = 0.7f;
            mTextScale2 = 0.7f;
            mTextScale3 = 0.7f;
            mTextColor0 = Color.Gray;
            mTextColor1 = Color.Gray;
            mTextColor2 = Color.Gray;
            mTextColor3 = Color.Gray;
            mReady = false;
            mLoadData = false;
            mOptionScale = 0.7f;
            mCurrentOption = 0;
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            mBackground = mResources.GetTexture("menu_act_2-1");
            mColorEffect = mResources.GetEffect("ColorEffect");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {

            // The first Update only sets load_content to 2 and returns with no screen change.
            // Input is ignored for that frame and mReady stays false, which keeps the prompt
            // hidden in DrawSecondary.
            if (!mLoadData)
            {
                mLoadData = true;
                mSettings["load_content"] = 2;
                mNewScreen = "";
                return;
            }

            mReady = true;


            int mMainControl = 0;
            mNewScreen = "";
            // If main_controller is absent, TryGetValue leaves the index at 0.
            mSettings.TryGetValue("main_controller", out mMainControl);
            this.mLastButtons = mControllers[mMainControl].GetLastState();
            this.mButtons = mControllers[mMainControl].GetState();

            // The current state is tested, not a press edge, so an A button already held when the
            // screen becomes ready starts the game at once.
            if (this.mButtons[(int)Buttons.A])
            {
                mNewScreen = "start_game";
                mSettings["new_level"] = 1;

            }

            // A missing second_controller also yields 0, so controller 0 is checked a second time.
            // Values outside 0–3 skip the second check.
            int mSecondControl = 0;
            mSettings.TryGetValue("second_controller", out mSecondControl);
            if (mSecondControl >= 0 && mSecondControl <= 3)
            {
                this.mLastButtons = mControllers[mSecondControl].GetLastState();
                this.mButtons = mControllers[mSecondControl].GetState();

                if (this.mButtons[(int)Buttons.A])
                {
                    mNewScreen = "start_game";
                    mSettings["new_level"] = 1;
                }
            }

            
            // Pulses between 0.65 and 0.75, with a period of about 90 frames (2π / 0.07).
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
                // The offset stays in [-1, 2) and repeats every 360 frames. For example, with
                // mDrawTimer at 60 and i at 0 it is 0.5 - 1 = -0.5. The top strip moves with the
                // offset and the bottom strip against it, and both are flipped vertically.
                float mOffset = ((i + (float)mDrawTimer / ((float)120)) % 3) - 1;
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mOffset, 1.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mOffset, -0.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
            }

            this.DrawVotes(mVotes, mSpriteBatch, mCamera);

            // base.Draw runs inside this batch, before End.
            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

                


            mSpriteBatch.End();

            mDrawTimer++;
        }



        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // The prompt stays hidden until Update has passed its loading frame, and again
            // whenever loading is in progress.
            if (mReady && !mLoading)
            {
                // Dividing by 0.7 turns the pulse into a factor of about 0.93 to 1.07, applied to
                // the inherited button scale.
                mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0f, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);
            }
            mSpriteBatch.End();
            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
