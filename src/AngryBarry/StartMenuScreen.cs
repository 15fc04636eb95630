/*
 * Runs the title screen, which picks the main controller and links it to a signed-in gamer. Update
 * scans the controllers for Start (or A when not on the Xbox) and records that controller in the
 * settings and as a PlayerIndex. It then looks for a signed-in gamer with the same PlayerIndex,
 * and opens the sign-in guide if none matches. Once a match exists and the guide is closed, it
 * plays the select sound and asks for "main_menu_screen". It also stores the gamer, profile and
 * picture in MenuScreen's static fields and asks the storage manager to prompt that player for a
 * device. Draw shows the title and a pulsing start box.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;

namespace AngryBarry
{
    internal class StartMenuScreen : BarryMenuScreen
    {
        private Texture2D mStartBox;
        private Texture2D mTitle;
        private Texture2D mBackground;
        private Boolean mStarted;
        private Boolean mSignedIn;
        private Boolean mXBox = true;
        private Boolean mShowSignIn;
        private PlayerIndex mStartedIndex;
        private bool mMatched;
        private float mStartScale = 1f;
        private float mLifeTimer;

        public StartMenuScreen()
            : base()
        {
            // The sign-in check in Update uses this instance flag, which is set to true here, not
            // Engine.mXBox.
            this.mXBox = true;
            this.mXBox = true;
        }

        public override void Initalize(Dictionary<String, int> mSettings)
        {
            // Clears the start and match flags, so a player coming back to this screen must press
            // start again.
            this.mMatched = false;
            this.mSignedIn = false;
            this.mStarted = false;
            this.mShowSignIn = false;
            AudioManager.SetSong(0);
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            this.mStartBox = mResources.GetTexture("menu_box_start");
            this.mTitle = mResources.GetTexture("menu_box_title");
            base.GetResources(mResources);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<String, Int32> mSettings, ResourceLibrary mResources, out String mNewScreen)
        {
            mNewScreen = "";
            // Controllers are scanned in list order and the loop stops at the first press, so when
            // several press on the same frame the lowest index wins.
            for (int i = 0; i < mControllers.Count; i++)
            {
                bool mXBOX360Start = false;
                Boolean[] mButtons = mControllers[i].GetState();
                // Off the Xbox, A also counts as start.
                if (!Engine.mXBox)
                {
                    mXBOX360Start = mButtons[(int)Buttons.A];
                }
                if (mButtons[(int)Buttons.Start] || mXBOX360Start)
                {
                    // Stored under "main_controller", the key ActEnd1Screen reads to find the
                    // player's controller.
                    mSettings["main_controller"] = i;
                    // Indexes 0–2 map to PlayerIndex One to Three; any other index falls through
                    // to Four.
                    if (i == 0)
                    {
                        this.mStartedIndex = PlayerIndex.One;
                    }
                    else if (i == 1)
                    {
                        this.mStartedIndex = PlayerIndex.Two;
                    }
                    else if (i == 2)
                    {
                        this.mStartedIndex = PlayerIndex.Three;
                    }
                    else
                    {
                        this.mStartedIndex = PlayerIndex.Four;
                    }
                    Console.WriteLine("Main Controller is " + i +".");
                    // mStarted stays true on later updates until Initalize runs again, so the
                    // gamer matching below repeats every frame once started.
                    this.mStarted = true;
                    break;
                }
            }
            // Recomputed every update, so a gamer who signs in through the guide is found on a
            // later frame.
            this.mMatched = false;
            if (this.mStarted)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    PlayerIndex mIndex = Gamer.SignedInGamers[i].PlayerIndex;
                    if (mIndex == this.mStartedIndex)
                    {
                        this.mMatched = true;
                        // Saves the position within SignedInGamers, not the PlayerIndex; it is
                        // read back below to fetch the gamer.
                        MenuScreen.mGamerID = i;
                        break;
                    }
                }
            }

            if (this.mStarted && this.mXBox)
            {
                if (!this.mMatched)
                {
                    // Checking IsVisible first keeps ShowSignIn (one pane, not online-only) from
                    // being called while the guide is already open.
                    if (Guide.IsVisible != true)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                }
            }

            if (Gamer.SignedInGamers.Count > 0)
            {
                // Waiting for the guide to close keeps the screen change from happening while
                // sign-in is still showing.
                if (!Guide.IsVisible && this.mStarted)
                {
                    if (this.mMatched)
                    {
                        MenuScreen.gamer = Gamer.SignedInGamers[MenuScreen.mGamerID];

                        if (MenuScreen.gamer != null)
                        {
                            AudioManager.PlaySound(this.mSoundSelect, 1f, 0f);
                            mNewScreen = "main_menu_screen";
                            MenuScreen.mGamerProfile = MenuScreen.gamer.GetProfile();
                            MenuScreen.mGamerPicture = MenuScreen.mGamerProfile.GamerPicture;
                            // The storage prompt is skipped when there is no storage manager;
                            // otherwise it targets the controller that pressed start.
                            if (Engine.mStorageManager != null)
                            {
                                Console.WriteLine("Prompt for storage.");
                                Engine.mStorageManager.PlayerToPrompt = this.mStartedIndex;
                                Engine.mStorageManager.PromptForDevice();
                            }
                        }
                    }
                }
            }

            // A pulse between 0.95 and 1.05 that starts at 1 and repeats about every 126 updates
            // (2π/0.05).
            mStartScale = (float)(Math.Sin(mLifeTimer * 0.05f) / 20f);
            mStartScale += 1f;
            this.mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            Vector2 mStartOrigin = (new Vector2((float)this.mStartBox.Width, (float)this.mStartBox.Height)) / 2f;
            Vector2 mTitleOrigin = (new Vector2((float)this.mTitle.Width, (float)this.mTitle.Height)) / 2f;
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            // The title is centred at 40% of the height; the start box sits at 75% and uses the
            // pulse scale from Update.
            mCamera.DrawUI(mSpriteBatch, this.mTitle, new Vector2(0.5f, 0.4f), Color.White, 0f, mTitleOrigin, new Vector2(1f), SpriteEffects.None);

            mCamera.DrawUI(mSpriteBatch, this.mStartBox, new Vector2(0.5f, 0.75f), Color.White, 0f, mStartOrigin, new Vector2(mStartScale), SpriteEffects.None);

            mSpriteBatch.End();
        }
    }
}
