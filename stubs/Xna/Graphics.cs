// Stand-in for the XNA Framework 3.1, not the library: a device without pixels that keeps its
// viewport, render target and clear colour, and records the sprite draws of each frame.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color
    }

    public class GraphicsDevice
    {
        int mBackBufferWidth;
        int mBackBufferHeight;
        RenderTarget2D mRenderTarget;
        Color mClearColor;
        int mTargetCount;
        TextureCollection mTextures = new TextureCollection();

        // Two threads draw (the engine's redraw thread while content loads), so each builds its own
        // frame; Present publishes the calling thread's frame as the last frame drawn.
        ThreadLocal<List<string>> mFrame = new ThreadLocal<List<string>>(() => new List<string>());
        object mLastFrameLock = new object();
        List<string> mLastFrame = new List<string>();

        internal GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            SetBackBufferSize(backBufferWidth, backBufferHeight);
        }

        /// <summary>
        /// The back buffer's size with no render target set, the target's size with one.
        /// </summary>
        public Viewport Viewport
        {
            get
            {
                RenderTarget2D mTarget = mRenderTarget;
                if (mTarget == null)
                {
                    return new Viewport(mBackBufferWidth, mBackBufferHeight);
                }
                return new Viewport(mTarget.Width, mTarget.Height);
            }
        }

        public TextureCollection Textures
        {
            get { return mTextures; }
        }

        /// <summary>
        /// Null sets the back buffer back. The game only uses index 0.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            mRenderTarget = renderTarget;
        }

        public void Clear(Color color)
        {
            mClearColor = color;
        }

        /// <summary>
        /// Ends the calling thread's frame: it becomes the last frame drawn and a new one starts.
        /// </summary>
        public void Present()
        {
            List<string> mDone = mFrame.Value;
            mFrame.Value = new List<string>();
            lock (mLastFrameLock)
            {
                mLastFrame = mDone;
            }
        }

        internal void SetBackBufferSize(int width, int height)
        {
            mBackBufferWidth = width;
            mBackBufferHeight = height;
        }

        internal string NextTargetName(int width, int height)
        {
            int mNumber = Interlocked.Increment(ref mTargetCount) - 1;
            return "target" + mNumber + "(" + width + "x" + height + ")";
        }

        internal string CurrentTargetName
        {
            get
            {
                RenderTarget2D mTarget = mRenderTarget;
                return mTarget == null ? "backbuffer" : mTarget.Name;
            }
        }

        internal void Record(string line)
        {
            mFrame.Value.Add(line);
        }

        internal void PrintLastFrame(TextWriter writer)
        {
            lock (mLastFrameLock)
            {
                writer.WriteLine("screen: " + mLastFrame.Count + " draws");
                for (int i = 0; i < mLastFrame.Count; i++)
                {
                    writer.WriteLine(mLastFrame[i]);
                }
            }
        }
    }

    public struct Viewport
    {
        int mWidth;
        int mHeight;

        internal Viewport(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }

        public int Width
        {
            get { return mWidth; }
        }

        public int Height
        {
            get { return mHeight; }
        }
    }

    /// <summary>
    /// The sampler textures an effect reads; the game sets them and nothing draws with them.
    /// </summary>
    public class TextureCollection
    {
        Texture2D[] mTextures = new Texture2D[16];

        internal TextureCollection()
        {
        }

        public Texture2D this[int index]
        {
            get { return mTextures[index]; }
            set { mTextures[index] = value; }
        }
    }

    /// <summary>
    /// One adapter driving a 720p television: a single 1280x720 display mode.
    /// </summary>
    public class GraphicsAdapter
    {
        static GraphicsAdapter mDefaultAdapter = new GraphicsAdapter();

        DisplayMode mCurrentDisplayMode = new DisplayMode(1280, 720);

        GraphicsAdapter()
        {
        }

        public static GraphicsAdapter DefaultAdapter
        {
            get { return mDefaultAdapter; }
        }

        public DisplayMode CurrentDisplayMode
        {
            get { return mCurrentDisplayMode; }
        }

        public DisplayModeCollection SupportedDisplayModes
        {
            get { return new DisplayModeCollection(mCurrentDisplayMode); }
        }
    }

    public struct DisplayMode
    {
        int mWidth;
        int mHeight;

        internal DisplayMode(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }

        public int Width
        {
            get { return mWidth; }
        }

        public int Height
        {
            get { return mHeight; }
        }
    }

    public class DisplayModeCollection : IEnumerable<DisplayMode>
    {
        List<DisplayMode> mModes = new List<DisplayMode>();

        internal DisplayModeCollection(DisplayMode mode)
        {
            mModes.Add(mode);
        }

        public IEnumerator<DisplayMode> GetEnumerator()
        {
            return mModes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A blank texture: only its size and the name it stands for (an asset name, or a render
    /// target's name).
    /// </summary>
    public class Texture2D
    {
        string mName;
        int mWidth;
        int mHeight;

        internal Texture2D(string name, int width, int height)
        {
            mName = name;
            mWidth = width;
            mHeight = height;
        }

        public string Name
        {
            get { return mName; }
        }

        public int Width
        {
            get { return mWidth; }
        }

        public int Height
        {
            get { return mHeight; }
        }
    }

    /// <summary>
    /// Named target&lt;N&gt;(&lt;w&gt;x&lt;h&gt;), numbered per device in creation order from 0;
    /// GetTexture hands back one texture of the same name standing for the target's content.
    /// </summary>
    public class RenderTarget2D
    {
        string mName;
        int mWidth;
        int mHeight;
        Texture2D mTexture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            mWidth = width;
            mHeight = height;
            mName = graphicsDevice.NextTargetName(width, height);
            mTexture = new Texture2D(mName, width, height);
        }

        internal string Name
        {
            get { return mName; }
        }

        public int Width
        {
            get { return mWidth; }
        }

        public int Height
        {
            get { return mHeight; }
        }

        public Texture2D GetTexture()
        {
            return mTexture;
        }
    }

    /// <summary>
    /// A placeholder font; the game only hands it to SpriteBatch.DrawString.
    /// </summary>
    public class SpriteFont
    {
        internal SpriteFont()
        {
        }
    }
}
