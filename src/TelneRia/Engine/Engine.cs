/*
 * Hosts the XNA game loop and owns the graphics device, content managers, four controllers,
 * settings dictionary, world, camera and menus. Initialize chooses the render and back-buffer
 * sizes, builds the shared objects and seeds the settings. LoadContent then creates the off-screen
 * target and gives the content managers to the resource library. Each Update first performs any
 * load requested through "load_content", then updates controllers, pauses on the Guide opening,
 * applies level changes, and updates either the world and game logic or the menus. Draw renders
 * into mFinalTarget and copies it to the back buffer. Screens and game logic talk to the engine
 * through settings keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Threading;

namespace TelneRia.Engine
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Engine : Microsoft.Xna.Framework.Game
    {
        //Engine Device
        public static GraphicsDeviceManager mGraphics;
        public static StorageDeviceManager mStorageManager;
        public static Random mRandom = new Random();
        public static GamerServicesComponent mGamerServices;
        /// <summary>
        /// When true, the next Update calls Exit.
        /// </summary>
        public static bool mQuit = false;

        //Engine management Objects
        ContentManager mStaticContent1;
        /// <summary>
        /// All these managers are rooted at "Content"; LoadContent passes them, with the default
        /// Content first, to the resource library.
        /// </summary>
        ContentManager mStaticContent2;
        ContentManager mDynamicContent0;
        ContentManager mDynamicContent1;
        ContentManager mDynamicContent2;

        SpriteBatch mSpriteBatch;
        /// <summary>
        /// Render width of mFinalTarget. The constructor sets 1280 and Initialize may change it on
        /// the non-Xbox path.
        /// </summary>
        int mScreenWidth = 800;
        int mScreenHeight;

        ResourceLibrary mResources;
        MenuManager mMenus;

        Dictionary<String, int> mSettings;

        World mWorld;
        Camera mCamera;
        ParticleManager mParticleManager;

        /// <summary>
        /// Scene and menu drawing goes into this target, and Draw then copies it to the back
        /// buffer.
        /// </summary>
        RenderTarget2D mFinalTarget;

        /// <summary>
        /// Previous and current Guide visibility, compared in Update to catch the frame on which
        /// the Guide opens.
        /// </summary>
        bool mLastGuideVisible;
        bool mGuideVisible;

        ControlManager[] mControlManagers;

        enum Buttons
        {
            Up = 0,
            Down = 1,
            Left = 2,
            Right = 3,
            A = 4,
            B = 5,
            Start = 6,
            Back = 7,
            X = 8,
            RightTrigger = 9,
            Y = 10
        }

        /// <summary>
        /// Static and set true only by RefreshContent, so once static resources are loaded, later
        /// refreshes skip them.
        /// </summary>
        static bool mLoadedBaseResources = false;
        bool mFullScreen;

        /// <summary>
        /// Back-buffer size, which can differ from the render size held in mScreenWidth and
        /// mScreenHeight.
        /// </summary>
        int mDisplayWidth;
        int mDisplayHeight;
        /// <summary>
        /// Shared between the update thread and the redraw thread started by RefreshContent;
        /// clearing it ends the redraw loop.
        /// </summary>
        static bool loading = false;
        public static bool mXBox = false;
        /// <summary>
        /// Draw does nothing until this is true.
        /// </summary>
        bool contentloaded;
        /// <summary>
        /// Height over width, 0.5625 being 9/16, used for the render height off Xbox.
        /// </summary>
        float mOutputAspectRatio;

        public Engine()
        {
            mGraphics = new GraphicsDeviceManager(this);
            mGamerServices = new GamerServicesComponent(this);
            this.Components.Add(mGamerServices);

            mStorageManager = new StorageDeviceManager(this);
            mStorageManager.DeviceSelectorCanceled += new EventHandler<StorageDeviceEventArgs>(DeviceSelectorCanceled);
            mStorageManager.DeviceDisconnected +=new EventHandler<StorageDeviceEventArgs>(DeviceDisconnected);
            this.Components.Add(mStorageManager);

            Content.RootDirectory = "Content";

            mStaticContent1 = new ContentManager(Services);
            mStaticContent1.RootDirectory = "Content";
            mStaticContent2 = new ContentManager(Services);
            mStaticContent2.RootDirectory = "Content";

            mDynamicContent0 = new ContentManager(Services);
            mDynamicContent0.RootDirectory = "Content";
            mDynamicContent1 = new ContentManager(Services);
            mDynamicContent1.RootDirectory = "Content";
            mDynamicContent2 = new ContentManager(Services);
            mDynamicContent2.RootDirectory = "Content";

            // Initialize therefore takes the Xbox branches unless this static is changed before it
            // runs.
            mXBox = true;

            mScreenWidth = 1280;
            mScreenHeight = 960;
        }

        void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }

        void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }

        /// <summary>
        /// Scans supported modes for an exact width and height match.
        /// </summary>
        private bool CheckValidScreenSize(int iWidth, int iHeight)
        {
            foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                if (dm.Width == iWidth && dm.Height == iHeight)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void Initialize()
        {
            DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            int cWidth = mode.Width;
            int cHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            // Height over width of the current mode. Example: 1280x720 gives 0.5625 and 1024x768
            // gives 0.75.
            float aspectRatio = (float)cHeight / (float)cWidth;
            mOutputAspectRatio = 0.5625f;

            //Screen Resolution Stuffs
            if (mXBox)
            {
                mScreenWidth = 1280;
            }
            else
            {
                // Exact float comparisons. A ratio matching none of these cases leaves the
                // constructor's 1280, and a 0.75 ratio changes the width only when full screen.
                if (aspectRatio == .5625f)
                {
                    mScreenWidth = 852;
                }
                if (aspectRatio == .625f)
                {
                    mScreenWidth = 1024;
                }
                else if (aspectRatio == .75f && mFullScreen)
                {
                    mScreenWidth = 1024;
                }
            }

            mDisplayWidth = mScreenWidth;
            // Example: width 1280 on a 0.5625 display gives 720.
            mDisplayHeight = (int)(mScreenWidth * aspectRatio);
            if (!mXBox)
            {
                // Off Xbox the render height is 16:9 of the width. Example: 852 * 0.5625 = 479.25,
                // truncated to 479.
                mScreenHeight = (int)(mScreenWidth * mOutputAspectRatio);
            }
            else
            {
                // On Xbox the render height follows the display ratio. Example: a 0.75 display
                // gives ceil(1280 * 0.75) = 960.
                mScreenHeight = (int)(float)Math.Ceiling(mScreenWidth * aspectRatio);
            }

            // A windowed PC always uses an 800x450 back buffer, whatever the render size.
            if (!mXBox && !mFullScreen)
            {
                mDisplayHeight = 450;
                mDisplayWidth = 800;
            }

            Vector2 mTryVector = new Vector2(mScreenWidth,mScreenHeight);

            mGraphics.PreferredBackBufferWidth = mDisplayWidth;
            mGraphics.PreferredBackBufferHeight = mDisplayHeight;

            // Full screen is toggled only for a supported mode; the preferred size is applied
            // either way.
            if (CheckValidScreenSize(mDisplayWidth, mDisplayHeight))
            {
                if (mFullScreen)
                {
                    mGraphics.ToggleFullScreen();
                }
                Console.WriteLine("Screen size is valid.");
            }
            else
            {
                Console.WriteLine("Screen size is not valid.");
            }

            mGraphics.ApplyChanges();

            mResources = new ResourceLibrary();

            mParticleManager = new ParticleManager();
            mCamera = new Camera(mTryVector, (float)mScreenHeight / (float)mScreenWidth);
            mWorld = new World(mCamera, mParticleManager);

            AudioManager.Set(mResources);
            AudioManager.Initalize();

            // Slot i pairs with PlayerIndex i + 1; screens pick slots through "main_controller"
            // and "second_controller".
            mControlManagers = new ControlManager[4];
            mControlManagers[0] = new ControlManager(0, PlayerIndex.One);
            mControlManagers[1] = new ControlManager(1, PlayerIndex.Two);
            mControlManagers[2] = new ControlManager(2, PlayerIndex.Three);
            mControlManagers[3] = new ControlManager(3, PlayerIndex.Four);

            // -1 marks keys as having no pending request. Game logic and screens change these
            // values and can add keys.
            mSettings = new Dictionary<String, int>(100);
            mSettings.Add("preload_content", -1);
            mSettings.Add("load_content", -1);
            mSettings.Add("loaded_base_resources", -1);
            mSettings.Add("show_menus", -1);
            mSettings.Add("main_controller", 0);
            mSettings.Add("pause", 0);
            mSettings.Add("change_level", -1);
            mSettings.Add("start_game", -1);
            mSettings.Add("level", 0);
            mMenus = new MenuManager(mWorld, mSettings, mResources);

            AngryBarry.GameLogic.Initalize(mWorld, mSettings, mMenus, mControlManagers, mParticleManager, mResources);

            AngryBarry.GameResources.SetResources(mResources, mParticleManager);

            // "preload_content" is seeded as -1, so this startup load request fires only if the
            // calls above raised it.
            if (mSettings["preload_content"] > 0 && mMenus.Show)
            {
                mSettings["load_content"] = 0;
            }


            // Called after game logic and game resources have registered their content.
            mResources.FinalizeContentLists();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            mSpriteBatch = new SpriteBatch(GraphicsDevice);
            // Matches the render size rather than the back buffer, with one mip level and Color
            // format.
            mFinalTarget = new RenderTarget2D(GraphicsDevice, mScreenWidth, mScreenHeight, 1, SurfaceFormat.Color);

            //Mandatory
            AngryBarry.GameLogic.InitalResources(Content, GraphicsDevice);

            ContentManager[] mDynamicContents = {
                                                     Content,
                                                     mStaticContent1,
                                                     mStaticContent2,
                                                     mDynamicContent0,
                                                     mDynamicContent1,
                                                     mDynamicContent2
                                                 };

            mResources.Set(GraphicsDevice, mDynamicContents, mScreenWidth, mScreenHeight);
            mResources.LoadRenderTargets();

            mMenus.SetRenderTarget(mResources);

            // False on the first call, so loading here happens only when LoadContent runs after
            // RefreshContent has already completed once.
            if (mLoadedBaseResources)
            {
                mResources.LoadStaticResources();
                mResources.LoadDynamicResources();
            }

            // Without preloading, Draw is enabled at once; otherwise it waits for RefreshContent
            // to set contentloaded.
            if (mSettings["preload_content"] < 1)
            {
                contentloaded = true;
            }

            GC.Collect();     
        }

        /// <summary>
        /// Performs a requested load on the update thread while a second thread keeps drawing. The
        /// level comes from "load_content". Static resources load only before the first completed
        /// refresh and dynamic resources load for that level. The world, menus and game logic then
        /// collect their resources. The redraw thread is stopped and joined before the request is
        /// cleared.
        /// </summary>
        private void RefreshContent()
        {
            int level = mSettings["load_content"];
            loading = true;
            Thread t = new Thread(RedrawScreen);

            t.Start();

            if(!mLoadedBaseResources)
                mResources.LoadStaticResources();
            if(level > -1)
                mResources.LoadDynamicResources(level);

            mWorld.GetResources(mResources);
            mMenus.GetResources(mResources);

            AngryBarry.GameLogic.GetResources(Content, GraphicsDevice, mScreenWidth, mScreenHeight);

            // contentloaded is set before the redraw thread stops, and Join waits for its last
            // frame before the settings change.
            contentloaded = true;
            loading = false;
            t.Join();
            // Resetting to -1 stops Update from starting the same load again next frame.
            mSettings["load_content"] = -1;
            mSettings["resources_enabled"] = 1;
            mLoadedBaseResources = true;
            GC.Collect();
        }

        /// <summary>
        /// Redraws about every 41 ms by calling Draw and Present directly with a new GameTime,
        /// until loading becomes false.
        /// </summary>
        private void RedrawScreen()
        {
            while (loading)
            {
                this.Draw(new GameTime());
                mGraphics.GraphicsDevice.Present();
                Thread.Sleep(41);
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Any value of 0 or more is treated as a load request for that level; LoadingScreen
            // uses 0.
            if (mSettings["load_content"] > -1)
            {
                RefreshContent();

            }

            if (mQuit)
            {
                this.Exit();
            }

            //Update Controllers
            for (int i = 0; i < mControlManagers.Length; i++)
            {
                mControlManagers[i].Update(gameTime,AngryBarry.GameLogic.SuspendControls);
            }

            if (mGamerServices != null)
            {
                mLastGuideVisible = mGuideVisible;
                mGuideVisible = Guide.IsVisible;

                // Fires only on the frame the Guide opens and only while menus are hidden, setting
                // "pause" to 2.
                if (!mMenus.Show && mGuideVisible && !mLastGuideVisible)
                {
                    mSettings["pause"] = 2;
                }
            }

            //Change Level
            if (mSettings["change_level"] != -1)
            {
                // Audio, game logic and world are reset before the new level loads. One
                // GameLogic.Update runs before the request is cleared, so the change applies once.
                AudioManager.ClearRegistry();
                AngryBarry.GameLogic.Reset();
                mWorld.Reset();
                mWorld.SetLevel(mSettings["change_level"], mSettings, mControlManagers, mResources);
                AngryBarry.GameLogic.Update(mSettings, mWorld, mMenus, mControlManagers, mCamera, mResources);

                mSettings["change_level"] = -1;
            }
            
            // World and menu updates stop while the Guide is visible, but audio updates still run.
            bool canUpdate = true;
            if (mGamerServices != null)
            {
                if (Guide.IsVisible)
                {
                    canUpdate = false;
                }
            }

            AudioManager.PreUpdate(mResources);

            //Update World
            if (canUpdate)
            {
                if (MenuScreen.gamer != null)
                {
                    // The tracked gamer counts as signed out when no entry in SignedInGamers is
                    // the same object.
                    bool signedOut = true;
                    for (int i = 0; i < SignedInGamer.SignedInGamers.Count; i++)
                    {
                        if (MenuScreen.gamer == SignedInGamer.SignedInGamers[i])
                        {
                            signedOut = false;
                        }
                    }
                    if (signedOut)
                    {
                        AngryBarry.GameLogic.SignOut(mMenus,mResources);
                    }
                }

                // Exactly one of the two paths runs each frame, chosen by whether menus are
                // showing.
                if (!mMenus.Show)
                {
                    mWorld.Update(gameTime, mResources, mSettings, mControlManagers);
                    AngryBarry.GameLogic.Update(mSettings, mWorld, mMenus, mControlManagers,mCamera, mResources);
                }
                else
                {
                    mMenus.Update(gameTime,mResources);
                }
            }
            //Audio Update
            AudioManager.Update(mResources);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Until content is loaded nothing is drawn here and only base.Draw runs.
            if (contentloaded)
            {
                //Set Target to Small Display
                if (!mMenus.Show)
                {
                    AngryBarry.GameLogic.Draw(mSpriteBatch,mWorld,mCamera,mResources,mParticleManager,mSettings,mFinalTarget);
                }
                else
                {
                    mMenus.Draw(mSpriteBatch, mCamera, mResources, mFinalTarget, loading);
                }


                //Resize Back to normal
                mSpriteBatch.GraphicsDevice.SetRenderTarget(0, null);
                mGraphics.GraphicsDevice.Clear(Color.Black);
                // Vertical letterbox offset. Example: a 450 back buffer with a 479 target gives
                // (450 - 479) / 2 = -14 after integer division.
                int borderSize = (mSpriteBatch.GraphicsDevice.Viewport.Height - mFinalTarget.Height) / 2;
                // Blend mode None copies the target opaquely over the cleared buffer.
                mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                mSpriteBatch.Draw(mFinalTarget.GetTexture(), new Vector2(0, borderSize), Color.White);
                mSpriteBatch.End();
            }

            base.Draw(gameTime);
        }

    }
}
