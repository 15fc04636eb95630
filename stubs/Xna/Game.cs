// Stand-in for the XNA Framework 3.1, not the library: the game loop, stepped by script lines read
// from standard input instead of by a clock and a window.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public class GameTime
    {
        TimeSpan mElapsedGameTime;

        public GameTime()
        {
        }

        internal GameTime(TimeSpan elapsedGameTime)
        {
            mElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime
        {
            get { return mElapsedGameTime; }
        }
    }

    /// <summary>
    /// Holds no services: nothing registers any.
    /// </summary>
    public class GameServiceContainer : IServiceProvider
    {
        internal GameServiceContainer()
        {
        }

        public object GetService(Type serviceType)
        {
            return null;
        }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class GameComponentCollection
    {
        List<GameComponent> mComponents = new List<GameComponent>();

        internal GameComponentCollection()
        {
        }

        public void Add(GameComponent item)
        {
            mComponents.Add(item);
        }

        internal int Count
        {
            get { return mComponents.Count; }
        }

        internal GameComponent this[int index]
        {
            get { return mComponents[index]; }
        }
    }

    /// <summary>
    /// Registers itself with the game in its constructor; Game.Run creates the device through it.
    /// </summary>
    public class GraphicsDeviceManager
    {
        int mPreferredBackBufferWidth = 800;
        int mPreferredBackBufferHeight = 600;
        GraphicsDevice mGraphicsDevice;

        public GraphicsDeviceManager(Game game)
        {
            game.mGraphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth
        {
            get { return mPreferredBackBufferWidth; }
            set { mPreferredBackBufferWidth = value; }
        }

        public int PreferredBackBufferHeight
        {
            get { return mPreferredBackBufferHeight; }
            set { mPreferredBackBufferHeight = value; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return mGraphicsDevice; }
        }

        /// <summary>
        /// Resizes the back buffer to the preferred size.
        /// </summary>
        public void ApplyChanges()
        {
            if (mGraphicsDevice != null)
            {
                mGraphicsDevice.SetBackBufferSize(mPreferredBackBufferWidth, mPreferredBackBufferHeight);
            }
        }

        /// <summary>
        /// There is no window, so there is nothing to switch.
        /// </summary>
        public void ToggleFullScreen()
        {
        }

        internal void CreateDevice()
        {
            mGraphicsDevice = new GraphicsDevice(mPreferredBackBufferWidth, mPreferredBackBufferHeight);
        }
    }

    /// <summary>
    /// Run reads standard input a line at a time: "N KEY KEY ..." runs N frames with those keys
    /// held, "N" runs N frames with no key held, "screen" prints the draws of the last frame drawn,
    /// "#" starts a comment. The end of the input ends the run, as closing the window would.
    /// </summary>
    public class Game : IDisposable
    {
        // 1/60 s to the nearest tick.
        static readonly TimeSpan mFrameTime = TimeSpan.FromTicks((long)Math.Round(TimeSpan.TicksPerSecond / 60.0));

        internal GraphicsDeviceManager mGraphicsDeviceManager;
        GameComponentCollection mComponents = new GameComponentCollection();
        GameServiceContainer mServices = new GameServiceContainer();
        ContentManager mContent;
        volatile bool mExiting;

        public Game()
        {
            mContent = new ContentManager(mServices);
        }

        public GameComponentCollection Components
        {
            get { return mComponents; }
        }

        public GameServiceContainer Services
        {
            get { return mServices; }
        }

        public ContentManager Content
        {
            get { return mContent; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return mGraphicsDeviceManager == null ? null : mGraphicsDeviceManager.GraphicsDevice; }
        }

        public void Run()
        {
            if (mGraphicsDeviceManager == null)
            {
                throw new InvalidOperationException("No GraphicsDeviceManager was created for this game.");
            }
            mGraphicsDeviceManager.CreateDevice();
            Initialize();

            string mLine;
            while (!mExiting && (mLine = Console.In.ReadLine()) != null)
            {
                RunLine(mLine.Trim());
            }
            Keyboard.SetHeldKeys(new List<Keys>());
            UnloadContent();
        }

        void RunLine(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return;
            }
            if (line == "screen")
            {
                GraphicsDevice.PrintLastFrame(Console.Out);
                return;
            }

            string[] mWords = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int mFrames;
            if (!int.TryParse(mWords[0], out mFrames))
            {
                Console.WriteLine("warning: unknown script line ignored: " + line);
                return;
            }

            List<Keys> mHeld = new List<Keys>();
            for (int i = 1; i < mWords.Length; i++)
            {
                if (Enum.IsDefined(typeof(Keys), mWords[i]))
                {
                    mHeld.Add((Keys)Enum.Parse(typeof(Keys), mWords[i]));
                }
                else
                {
                    Console.WriteLine("warning: unknown key ignored: " + mWords[i]);
                }
            }
            Keyboard.SetHeldKeys(mHeld);

            for (int i = 0; i < mFrames && !mExiting; i++)
            {
                GameTime mGameTime = new GameTime(mFrameTime);
                Update(mGameTime);
                Draw(mGameTime);
                GraphicsDevice.Present();
            }
        }

        /// <summary>
        /// The loop stops after the current frame.
        /// </summary>
        public void Exit()
        {
            mExiting = true;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Loads content.
        /// </summary>
        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Updates the components.
        /// </summary>
        protected virtual void Update(GameTime gameTime)
        {
            for (int i = 0; i < mComponents.Count; i++)
            {
                mComponents[i].Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }
    }
}
