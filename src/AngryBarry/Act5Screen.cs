/*
 * Shows the act-five menu: a background with mirrored copies scrolling along its top and bottom, a
 * vote count derived from the players' scores, and a pulsing press-A prompt. Initalize computes
 * the votes and resets the screen's state. The first Update only requests content loading through
 * the settings; later Updates read input and mark the screen ready so DrawSecondary shows the
 * prompt. Pressing A on the main or second controller sets new_level to 4 and requests the
 * start_game screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia;
using TelneRia.Engine;

namespace AngryBarry
{
    class Act5Screen : BarryMenuScreen
    {

        /// <summary>
        /// Vote count shown by Draw; never negative after Initalize.
        /// </summary>
        int mVotes;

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

        /// <summary>
        /// False until the first Update has requested loading.
        /// </summary>
        bool mLoadData;

        /// <summary>
        /// Set on every Update after the loading one; gates the prompt in DrawSecondary.
        /// </summary>
        bool mReady;

        /// <summary>
        /// Counts Draw calls, separately from mTimer, which counts Updates; it drives the scrolling
        /// copies.
        /// </summary>
        int mDrawTimer;

        public Act5Screen() : base()
        {

        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {

            AudioManager.ClearRegistry();

            mVotes = 0;

            List<PlayerPawn> mPlayers = GameLogic.Players;

            if (mPlayers.Count > 0)
            {

                // Votes are the negated sum of the first two players' total scores, scaled and
                // floored at 0, so only a negative combined score gives votes. For example, totals
                // 30 and -50 give 20, and a vote_scale of 3 makes that 60.
                if (mPlayers[0] != null)
                    mVotes -= mPlayers[0].TotalScore;

                if (mPlayers.Count > 1 && mPlayers[1] != null)
                    mVotes -= mPlayers[1].TotalScore;

            }

            // The indexer throws if vote_scale is missing from the settings.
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

            mBackground = mResources.GetTexture("menu_act_5");

            mColorEffect = mResources.GetEffect("ColorEffect");

            base.GetResources(mResources);

        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {

            if (!mLoadData)
            {

                mLoadData = true;
                // The first Update only stores 5 under load_content and returns without reading
                // input.
                mSettings["load_content"] = 5;
                mNewScreen = "";
                return;

            }


            mReady = true;

            int mController = 0;

            mNewScreen = "";

            // If main_controller is missing, TryGetValue leaves 0, so controller 0 is read.
            mSettings.TryGetValue("main_controller", out mController);

            mLastButtons = mControllers[mController].GetLastState();
            mButtons = mControllers[mController].GetState();


            if (mButtons[(int)Buttons.A])
            {

                mNewScreen = "start_game";

                mSettings["new_level"] = 4;

            }


            int mSecondController = 0;

            mSettings.TryGetValue("second_controller", out mSecondController);

            // A missing setting yields 0, which checks controller 0 a second time; values outside
            // 0 to 3 skip this check.
            if (mSecondController >= 0 && mSecondController <= 3)
            {

                mLastButtons = mControllers[mSecondController].GetLastState();
                mButtons = mControllers[mSecondController].GetState();

                if (mButtons[(int)Buttons.A])
                {

                    mNewScreen = "start_game";

                    mSettings["new_level"] = 4;

                }

            }

            // The prompt scale swings between 0.65 and 0.75 on a cosine with a period of about 90
            // updates (2π / 0.07).
            mTextScale0 = 0.7f + (float)(Math.Cos((double)(mTimer * 0.07f)) / 20.0);

            mTimer++;
            mLifeTimer++;

        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {

            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            Vector2 mBackCenter = new Vector2((float)mBackground.Width, (float)mBackground.Height) / 2.0f;


            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(.5f), Color.White, 0.0f, mBackCenter, new Vector2(1.0f), SpriteEffects.None);

           for (int i = 0; i < 4; i++)
            {

                // az runs from -1 up to just under 2 and advances by 1 every 120 draws; at draw 0,
                // copies 0 to 3 sit at -1, 0, 1 and -1. Top copies move with az and bottom copies
                // against it, so the two strips scroll in opposite directions.
                float az = ((float)i + (float)mDrawTimer / 120.0f) % 3 - 1;

                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(.5f + az, 1.335f), Color.White, 0.0f, mBackCenter, new Vector2(1.0f), SpriteEffects.FlipVertically);

                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(.5f - az, -0.335f), Color.White, 0.0f, mBackCenter, new Vector2(1.0f), SpriteEffects.FlipVertically);

            }


            // The votes and the base screen are drawn in this same batch, before End.
            DrawVotes(mVotes, mSpriteBatch, mCamera);

            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();

           mDrawTimer++;

        }

        public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // The prompt appears only after loading has been requested and is finished. Dividing
            // by 0.7 turns the pulse into a factor near 1, which scales mButtonScale.
            if (mReady && !mLoading)
                mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0.0f, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);


            mSpriteBatch.End();

            base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);

        }


    }
}
