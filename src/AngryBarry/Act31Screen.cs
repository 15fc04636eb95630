/*
 * Runs the act 3-1 interlude. On setup it derives a vote count from settings and the players'
 * scores. Each frame it checks A on the main and second controllers, and on A it switches to
 * "start_game" with "new_level" set to 2. The first Update after Initalize only writes
 * "load_content" and returns. From the next Update mReady lets DrawSecondary show the press-A
 * prompt while not loading. Draw paints the background, two scrolling mirrored strips of the same
 * texture and the vote count, and Update drives the prompt's pulse through mTextScale0.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    /// <summary>
    /// Act 3-1 interlude. It shows the vote count and waits for A from either player to
    /// start level 2.
    /// </summary>
    class Act31Screen : BarryMenuScreen
    {

        Texture2D mBackground;

        Effect mColorEffect;

        int mLifeTimer = 0;

        float mOptionScale = 1f;

        float mTextScale0 = 0.7f;
        float mTextScale1 = 0.7f;
        float mTextScale2 = 0.7f;
        float mTextScale3 = 0.7f;

        Color mTextColor0 = Color.Gray;
        Color mTextColor1 = Color.Gray;
        Color mTextColor2 = Color.Gray;
        Color mTextColor3 = Color.Gray;

        bool[] mButtons;
        bool[] mLastButtons;

        float mTimer;
        int mCurrentOption = 0;

        bool mLoadData = false;

        /// <summary>
        /// Vote total passed to DrawVotes; set once in Initalize and never negative.
        /// </summary>
        int mVotes = 0;

        /// <summary>
        /// Becomes true from the second Update onward; DrawSecondary hides the press-A prompt until
        /// then.
        /// </summary>
        bool mReady = false;
        /// <summary>
        /// Counts Draw calls rather than Update calls, so the strip scroll follows the draw rate.
        /// </summary>
        int mDrawTimer = 0;

        public Act31Screen()
        {
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            AudioManager.ClearRegistry();

            // The Dictionary indexer throws KeyNotFoundException if "level_votes_3" here or
            // "vote_scale" below is absent.
            mVotes = mSettings["level_votes_3"];
            List<PlayerPawn> mPlayers = GameLogic.Players;
            if (mPlayers.Count > 0)
            {
                if (mPlayers[0] != null)
                {
                    mVotes -= mPlayers[0].TotalScore;
                }
                if (mPlayers.Count > 1)
                {
                    if (mPlayers[1] != null)
                    {
                        mVotes -= mPlayers[1].TotalScore;
                    }
                }
            }
            // Example: 500 votes with scores 120 and 80 at scale 10 gives (500 - 200) * 10 = 3000;
            // scores totalling 600 give -1000, which the clamp below turns into 0.
            mVotes *= mSettings["vote_scale"];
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

            mBackground = mResources.GetTexture("menu_act_3-1");
            mColorEffect = mResources.GetEffect("ColorEffect");
            
            base.GetResources(mResources);
        }


        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {

            // On the first Update after Initalize the screen only sets "load_content" to 3 and
            // returns with no screen change, so input is not read until the next frame.
            if (mLoadData == false)
            {
                mLoadData = true;
                mSettings["load_content"] = 3;
                mNewScreen = "";
                return;
            }
            else
            {
                mReady = true;
            }

            int mControllerID = 0;

            mNewScreen = "";
            // TryGetValue leaves 0 when the key is absent, so controller 0 is the default; the
            // same holds for "second_controller" below.
            mSettings.TryGetValue("main_controller", out mControllerID);

            mLastButtons = mControllers[mControllerID].GetLastState();
            mButtons = mControllers[mControllerID].GetState();


            
            // A is read while held. Either the main or the second controller can start the
            // game.
            if (mButtons[(int)Buttons.A] == true)
            {
                mNewScreen = "start_game";
                mSettings["new_level"] = 2;
            }
            int mSecondController = 0;
            mSettings.TryGetValue("second_controller", out mSecondController);
            // Only indices 0 to 3 are read for the second controller; a negative value skips it.
            if (mSecondController >= 0 && mSecondController <= 3)
            {
                mLastButtons = mControllers[mSecondController].GetLastState();
                mButtons = mControllers[mSecondController].GetState();

                if (mButtons[(int)Buttons.A] == true)
                {
                    mNewScreen = "start_game";
                    mSettings["new_level"] = 2;
                }
            }


            // &&&&&&&&&&&&
            // Select Icons
            // &&&&&&&&&&&&
            float mDrawScale = ((float)(Math.Cos(mTimer * 0.07f)) / 20f) + 0.7f;
            // Cosine pulse between 0.65 and 0.75 with a period of about 90 updates (2π / 0.07),
            // starting at its peak of 0.75 when mTimer is 0.
            mTextScale0 = mDrawScale;


            mTimer++;
            mLifeTimer++;
        }
        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);


            Vector2 mMiddle = new Vector2(mBackground.Width, mBackground.Height) / 2f;
            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f, 0.5f), Color.White, 0.0f, mMiddle, new Vector2(1.0f), SpriteEffects.None);



            // Repeaters.
            for (int i = 0; i < 4; ++i)
            {
                // The offset runs from -1 up to just under 2, advancing one unit every 120 draws
                // and wrapping every 360. Example: mDrawTimer 60 and i 0 give (0.5 % 3) - 1 =
                // -0.5, so the lower strip is at x 0.0 and the upper at x 1.0, and the two rows
                // move in opposite directions.
                float mAmount = ((((float)i + (((float)mDrawTimer) / 120f)) % 3) - 1);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + mAmount, 1.335f), Color.White, 0.0f, mMiddle, new Vector2(1.0f), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - mAmount, -0.335f), Color.White, 0.0f, mMiddle, new Vector2(1.0f), SpriteEffects.FlipVertically);
            }

            DrawVotes(mVotes, mSpriteBatch, mCamera);






            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();
            mDrawTimer++;
        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            if (mReady == true && mLoading == false)
            {
                // Dividing by 0.7 makes the resting scale equal mButtonScale, so the prompt swings
                // between about 0.93 and 1.07 times it.
                mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0.0f, new Vector2(mTextScale0) / 0.7f * mButtonScale, SpriteEffects.None);
            }
            mSpriteBatch.End();

            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
        }
    }
}
