/*
 * Shows a vote-count screen over a scrolling background and waits for either controller to press A
 * before asking for the "start_game" screen. Initalize computes the vote total from the settings
 * and both players' scores. The first Update only raises "load_content" and returns; later Updates
 * mark the screen ready, read input and pulse the prompt scale. Draw renders the background and
 * the votes, and DrawSecondary adds the pulsing prompt once the screen is ready and not loading.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;

namespace AngryBarry
{
    class Act11Screen : BarryMenuScreen
    {
        /// <summary>
        /// Votes left after the players' scores are subtracted and the result is scaled, never
        /// below zero.
        /// </summary>
        private int mVotes;

        private Texture2D mTitle;
        private Texture2D mBackground;
        private Texture2D mPlayText;
        private Effect mColorEffect;
        private int mLifeTimer;

        private bool[] mButtons;
        private bool[] mLastButtons;

        private float mTimer, mOptionScale = 1f;

        private float mTextScale0 = 0.7f;
        private Color mTextColor0 = Color.White;
        private int mCurrentOption;

        private bool mLoadData, mReady;

        private int mDrawTimer;

        public Act11Screen()
        {
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            AudioManager.ClearRegistry();
            // Indexing the dictionary directly throws KeyNotFoundException if "level_votes_1" or
            // "vote_scale" is absent.
            mVotes = mSettings["level_votes_1"];

            List<PlayerPawn> mPlayers = GameLogic.Players;
            if (mPlayers.Count > 0)
            {
                if (mPlayers[0] != null)
                    mVotes -= mPlayers[0].TotalScore;

                if (mPlayers.Count > 1 && mPlayers[1] != null)
                    mVotes -= mPlayers[1].TotalScore;
            }

            // Example: 50 votes minus scores 10 and 15 leaves 25, and a vote_scale of 2 gives 50;
            // scores above the votes go negative and are clamped to 0 below.
            mVotes *= mSettings["vote_scale"];

            if (mVotes < 0)
                mVotes = 0;

            mTextScale0 = 0.7f;
            mTextColor0 = Color.White;
            mReady = false;
            mLoadData = false;
            mOptionScale = 0.7f;
            mCurrentOption = 0;
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            mBackground = mResources.GetTexture("menu_act_1-1");
            mColorEffect = mResources.GetEffect("ColorEffect");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            // The first Update after Initalize only requests content loading and returns, so input
            // is ignored for that frame and mReady stays false.
            if (!mLoadData)
            {
                mLoadData = true;
                mSettings["load_content"] = 1;
                mNewScreen = "";
                return;
            }

            mReady = true;

            int mMainController = 0;

            // A missing key leaves the out value at 0, so controller 0 is used.
            mSettings.TryGetValue("main_controller", out mMainController);

            mLastButtons = mControllers[mMainController].GetLastState();
            mButtons = mControllers[mMainController].GetState();

            mNewScreen = "";

            if (mButtons[(int)ControlManager.Buttons.A])
            {
                mNewScreen = "start_game";
                mSettings["new_level"] = 0;
            }

            int mSecondController = 0;
            // If "second_controller" is absent this also becomes 0, so controller 0 is checked
            // twice; values outside 0 to 3 skip the second check.
            mSettings.TryGetValue("second_controller", out mSecondController);

            if (mSecondController >= 0 && mSecondController <= 3)
            {
                mLastButtons = mControllers[mSecondController].GetLastState();
                mButtons = mControllers[mSecondController].GetState();

                if (mButtons[(int)ControlManager.Buttons.A])
                {
                    mNewScreen = "start_game";
                    mSettings["new_level"] = 0;
                }
            }

            // Cosine over 20 keeps the scale between 0.65 and 0.75, with one cycle about every 90
            // updates.
            mTextScale0 = (float)(Math.Cos((mTimer * 0.07f)) / 20d) + 0.7f;

            mTimer++;
            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Deferred,
                    SaveStateMode.None);

            // Origin at the texture centre, so each placement position is the texture's centre.
            Vector2 mOrigin = new Vector2(mBackground.Width, mBackground.Height) / 2f;

            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.None);

            for (int i = 0; i < 4; i++)
            {
                // (i + drawTimer/120) % 3 lies in [0, 3), so each copy slides one unit every 120
                // draws and wraps from 2 back to -1; the two flipped rows move in opposite
                // directions.
                float mX = ((float)i + (float)mDrawTimer / 120f) % 3f - 1f;
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mX, 1.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mX, 0f - 0.335f), Color.White, 0f, mOrigin, new Vector2(1f), SpriteEffects.FlipVertically);
            }

            DrawVotes(mVotes, mSpriteBatch, mCamera);

            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();

            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Deferred,
                    SaveStateMode.None);

            if (mReady && !mLoading)
            {
                // Dividing by 0.7 turns the 0.65–0.75 pulse into a factor of about 0.93 to 1.07 on
                // mButtonScale.
                mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0f, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);
            }

            mSpriteBatch.End();

            // The base pass runs after this batch has ended, so it draws on top of the prompt.
            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
