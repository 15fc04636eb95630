/*
 * Runs the title menu. PreUpdate decides each frame whether a Buy entry is offered, Update moves a
 * highlight over four or five entries and acts on A, and Draw lays the entries out in a column
 * using the colours and scales Update set. mCanBuy is shared by all three: it changes the wrap
 * range, the meaning of option 3 and which labels are drawn. Initalize starts song 0, resets the
 * game through GameLogic.NewGame and loads the score board the first time it runs on this
 * instance. Choosing an entry either names the next screen in mNewScreen or sets Engine.mQuit.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace AngryBarry
{
    class MainMenuScreen : BarryMenuScreen
    {
        Texture2D mTitle;
        Texture2D mBackground;
        /// <summary>
        /// mText0 to mText4 are the entry labels in menu order; mText3 is drawn only when buying is
        /// allowed.
        /// </summary>
        Texture2D mText0;
        Texture2D mText1;
        Texture2D mText2;
        Texture2D mText3;
        Texture2D mText4;
        Effect mColorEffect;

        int mLifeTimer = 0;

        float mTextScale0 = 0.7f;
        float mTextScale1 = 0.7f;
        float mTextScale2 = 0.7f;
        float mTextScale3 = 0.7f;
        float mTextScale4 = 0.7f;

        /// <summary>
        /// Colours and scales are rebuilt every Update: all grey at 0.7, with only the selected
        /// entry white and pulsing.
        /// </summary>
        Color mTextColor0 = Color.Gray;
        Color mTextColor1 = Color.Gray;
        Color mTextColor2 = Color.Gray;
        Color mTextColor3 = Color.Gray;
        Color mTextColor4 = Color.Gray;

        bool[] mButtons;
        bool[] mLastButtons;

        /// <summary>
        /// Kept across Initalize calls on the same instance, so the score board is loaded once.
        /// </summary>
        bool SaveGameOpen = false;

        /// <summary>
        /// Recomputed every frame in PreUpdate; true only when a gamer object exists, it has the
        /// purchase privilege, and the game is in trial mode.
        /// </summary>
        bool mCanBuy = false;

        SpriteFont mFont;

        float mTimer;
        /// <summary>
        /// Not reset in Initalize, so returning to this screen keeps the last highlighted entry.
        /// </summary>
        int mCurrentOption = 0;

        public MainMenuScreen()
        {

        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {           
            AudioManager.SetSong(0);            
            // NewGame runs here on every menu setup and again when a game entry is launched.
            GameLogic.NewGame(mSettings, false);

            mTextScale0 = 0.7f;
            mTextScale1 = 0.7f;
            mTextScale2 = 0.7f;
            mTextScale3 = 0.7f;
            mTextScale4 = 0.7f;

            mTextColor0 = Color.Gray;
            mTextColor1 = Color.Gray;
            mTextColor2 = Color.Gray;
            mTextColor3 = Color.Gray;
            mTextColor4 = Color.Gray;

            if (SaveGameOpen == false)
            {
                ScoreBoardManager.FileIO("load", mSettings);
                SaveGameOpen = true;
            }
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            mTitle = mResources.GetTexture("menu_box_title");
            mBackground = mResources.GetTexture("barry_title_back");
            mColorEffect = mResources.GetEffect("ColorEffect");
            mText0 = mResources.GetTexture("text_one_game");
            mText1 = mResources.GetTexture("text_hard_mode");
            mText2 = mResources.GetTexture("text_options");
            mText3 = mResources.GetTexture("text_buy");
            mText4 = mResources.GetTexture("text_exit");

            base.GetResources(mResources);
        }

        public override void PreUpdate(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources)
        {
            // Update MarketPlace Status.
            mCanBuy = true;
            // Without a gamer object the Buy entry is hidden; with one, both the purchase
            // privilege and trial mode must hold.
            if (gamer != null)
            {
                GamerPrivileges p = gamer.Privileges;
                if (!p.AllowPurchaseContent)
                {
                    mCanBuy = false;
                }
                if (!Guide.IsTrialMode)
                {
                    mCanBuy = false;
                }
            }
            else
            {
                mCanBuy = false;
            }
        }

        /// <summary>
        /// Down and up move one step per press, detected by comparing this frame with the last. The
        /// choice is launched with A, which is read while held, not on the press edge.
        /// </summary>
        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            int mControllerID = 0;
            mNewScreen = "";
            mSettings.TryGetValue("main_controller", out mControllerID);


            mLastButtons = mControllers[mControllerID].GetLastState();
            mButtons = mControllers[mControllerID].GetState();


            PlayerIndex mGuideIndex = PlayerIndex.One;
            // Controller indices 0, 1 and 2 map to players One to Three; any other index falls to
            // Four.
            if (mControllerID == 0) { mGuideIndex = PlayerIndex.One; }
            else if (mControllerID == 1) { mGuideIndex = PlayerIndex.Two; }
            else if (mControllerID == 2) { mGuideIndex = PlayerIndex.Three; }
            else { mGuideIndex = PlayerIndex.Four; }

            
            // &&&&
            // Menu
            // &&&&
            if (mButtons[(int)Buttons.Down] == true && mLastButtons[(int)Buttons.Down] == false)
            {
                // Resetting mTimer restarts the pulse at its largest scale, 0.75, on each move.
                // Down wins if both directions are newly pressed in the same frame.
                mTimer = 0;
                mCurrentOption += 1;
                AudioManager.PlaySound(mSoundClick, 1.0f, 0);
            }
            else if (mButtons[(int)Buttons.Up] == true && mLastButtons[(int)Buttons.Up] == false)
            {
                mTimer = 0;
                mCurrentOption -= 1;
                AudioManager.PlaySound(mSoundClick, 1.0f, 0);
            }


            // &&&&&&&&&&&&&&&&&
            // Modify selections
            // &&&&&&&&&&&&&&&&&
            if (mCanBuy == false)
            {
                // Without Buy the entries are 0 to 3 and option 3 is Exit; with Buy they are 0 to
                // 4. Stepping past either end wraps, so Up from 0 gives 3 or 4, and an index of 4
                // left over when buying turns off becomes 0.
                if (mCurrentOption < 0)
                {
                    mCurrentOption = 3;
                }
                if (mCurrentOption > 3)
                {
                    mCurrentOption = 0;
                }
            }
            else
            {
                if (mCurrentOption < 0)
                {
                    mCurrentOption = 4;
                }
                if (mCurrentOption > 4)
                {
                    mCurrentOption = 0;
                }
            }

            // Everything is cleared every frame so that only the branch below highlights an entry.
            mTextScale0 = 0.7f;
            mTextScale1 = 0.7f;
            mTextScale2 = 0.7f;
            mTextScale3 = 0.7f;
            mTextScale4 = 0.7f;

            mTextColor0 = Color.Gray;
            mTextColor1 = Color.Gray;
            mTextColor2 = Color.Gray;
            mTextColor3 = Color.Gray;
            mTextColor4 = Color.Gray;


            // &&&&&&&&&&&&
            // Select Icons
            // &&&&&&&&&&&&
            float mDrawScale = ((float)(Math.Cos(mTimer * 0.07f)) / 20f) + 0.7f;

            // The selected entry gets white and the pulsing scale, between 0.65 and 0.75 over
            // about 90 updates.
            if (mCurrentOption == 0)
            {
                mTextColor0 = Color.White;
                mTextScale0 = mDrawScale;
            }
            else if (mCurrentOption == 1)
            {
                mTextColor1 = Color.White;
                mTextScale1 = mDrawScale;
            }
            else if (mCurrentOption == 2)
            {
                mTextColor2 = Color.White;
                mTextScale2 = mDrawScale;
            }
            else if (mCurrentOption == 3)
            {
                mTextColor3 = Color.White;
                mTextScale3 = mDrawScale;
            }
            else if (mCurrentOption == 4)
            {
                mTextColor4 = Color.White;
                mTextScale4 = mDrawScale;
            }

            // &&&&&&&&&&&&&&
            // Launch Options
            // &&&&&&&&&&&&&&
            if (mCanBuy == true)
            {
                if (mButtons[(int)Buttons.A] == true)
                {
                    AudioManager.PlaySound(mSoundSelect, 1.0f, 0);

                    // Option 0 starts a normal new game and option 1 calls NewGame with true; both
                    // go to "story_0".
                    if (mCurrentOption == 0)
                    {
                        GameLogic.NewGame(mSettings, false);
                        mNewScreen = "story_0";
                    }
                    if (mCurrentOption == 1)
                    {
                        GameLogic.NewGame(mSettings, true);
                        mNewScreen = "story_0";
                    }
                    else if (mCurrentOption == 2)
                    {
                        mNewScreen = "high_scores_screen";
                    }
                    else if (mCurrentOption == 3)
                    {
                        // With Buy shown, option 3 reloads this screen and, for a gamer signed in
                        // to Live, opens the Marketplace for the mapped player index.
                        mNewScreen = "main_menu_screen";
                        if (mCanBuy == true && gamer.IsSignedInToLive)
                        {
                            if (gamer != null)
                            {
                                Guide.ShowMarketplace(mGuideIndex);
                            }
                        }
                    }
                    else if (mCurrentOption == 4)
                    {
                        // Exit sets the engine's quit flag and leaves mNewScreen empty.
                        Engine.mQuit = true;
                    }
                }
            }
            else
            {
                if (mButtons[(int)Buttons.A] == true)
                {
                    AudioManager.PlaySound(mSoundSelect, 1.0f, 0);

                    if (mCurrentOption == 0)
                    {
                        GameLogic.NewGame(mSettings, false);
                        mNewScreen = "story_0";
                    }
                    if (mCurrentOption == 1)
                    {
                        GameLogic.NewGame(mSettings, true);
                        mNewScreen = "story_0";
                    }
                    else if (mCurrentOption == 2)
                    {
                        mNewScreen = "high_scores_screen";
                    }
                    else if (mCurrentOption == 3)
                    {
                        // Without Buy, option 3 is Exit.
                        Engine.mQuit = true;
                    }
                }
            }


            // mTimer drives the pulse and is reset on each cursor move.
            mTimer++;
            mLifeTimer++;
        }
        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);


            mCamera.DrawUICenter(mSpriteBatch, mBackground, new Vector2(0.5f, 0.5f), Color.White, 0.0f, new Vector2(1.0f), SpriteEffects.None);
            // The title sits on the left at x 0.25; the entries form a column on the right at x
            // 0.75.
            mCamera.DrawUICenter(mSpriteBatch, mTitle, new Vector2(0.25f, 0.5f), Color.White, 0.0f, new Vector2(0.8f), SpriteEffects.None);


            // With the 1.2 multiplier, unselected labels draw at 0.84 and the selected one pulses
            // between 0.78 and 0.9.
            float mOptionScale = 1.2f;

            if (mCanBuy == true)
            {

                // Rows start at y 0.6 and step down by 0.07, one row per option index.
                mCamera.DrawUICenter(mSpriteBatch, mText0, new Vector2(0.75f, 0.6f), mTextColor0, 0.0f, new Vector2(mTextScale0 * mOptionScale), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mText1, new Vector2(0.75f, 0.67f), mTextColor1, 0.0f, new Vector2(mTextScale1 * mOptionScale), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mText2, new Vector2(0.75f, 0.74f), mTextColor2, 0.0f, new Vector2(mTextScale2 * mOptionScale), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mText3, new Vector2(0.75f, 0.81f), mTextColor3, 0.0f, new Vector2(mTextScale3 * mOptionScale), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mText4, new Vector2(0.75f, 0.88f), mTextColor4, 0.0f, new Vector2(mTextScale4 * mOptionScale), SpriteEffects.None);
            }
            else
            {
                mCamera.DrawUICenter(mSpriteBatch, mText0, new Vector2(0.75f, 0.6f), mTextColor0, 0.0f, new Vector2(mTextScale0 * mOptionScale), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mText1, new Vector2(0.75f, 0.67f), mTextColor1, 0.0f, new Vector2(mTextScale1 * mOptionScale), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mText2, new Vector2(0.75f, 0.74f), mTextColor2, 0.0f, new Vector2(mTextScale2 * mOptionScale), SpriteEffects.None);
                // With Buy hidden, the Exit label moves up to the fourth row and takes option 3's
                // colour and scale, since Exit is option 3 in this mode.
                mCamera.DrawUICenter(mSpriteBatch, mText4, new Vector2(0.75f, 0.81f), mTextColor3, 0.0f, new Vector2(mTextScale3 * mOptionScale), SpriteEffects.None);
            }

            
            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

            mSpriteBatch.End();
            
        }


    }
}
