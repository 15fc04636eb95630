// Stand-in for the XNA Framework 3.1, not the library: a sprite batch that draws no pixels but
// keeps the Begin/End pairing rules and records each draw on its device's current frame.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }

    public enum SpriteSortMode
    {
        Deferred,
        Texture,
        BackToFront
    }

    public enum SaveStateMode
    {
        None
    }

    [Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2
    }

    /// <summary>
    /// Each draw is recorded as one line, for example
    /// draw target=backbuffer texture=Menus/logo pos=(0,120) color=(255,255,255,255) scale=(1,1)
    /// or text target=target0(1280x720) "Hello" pos=(10,20) color=(0,0,0,255) scale=(1,1).
    /// </summary>
    public class SpriteBatch
    {
        GraphicsDevice mGraphicsDevice;
        bool mBegun;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            mGraphicsDevice = graphicsDevice;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return mGraphicsDevice; }
        }

        /// <summary>
        /// Blend, sort and save-state modes are ignored here, unlike XNA, which applies them to the
        /// device when drawing.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (mBegun)
            {
                throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            }
            mBegun = true;
        }

        public void End()
        {
            if (!mBegun)
            {
                throw new InvalidOperationException("Begin must be called before End.");
            }
            mBegun = false;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            RecordDraw(texture, position, color, Vector2.One);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            // Source rectangle, rotation, origin, effects and layer depth are ignored, unlike XNA,
            // which draws with them; the single scale is recorded as (scale, scale).
            RecordDraw(texture, position, color, new Vector2(scale));
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            RecordDraw(texture, position, color, scale);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            CheckBegun();
            mGraphicsDevice.Record("text target=" + mGraphicsDevice.CurrentTargetName + " \"" + text + "\" pos="
                + Format(position) + " color=" + Format(color) + " scale=" + Format(Vector2.One));
        }

        void RecordDraw(Texture2D texture, Vector2 position, Color color, Vector2 scale)
        {
            CheckBegun();
            mGraphicsDevice.Record("draw target=" + mGraphicsDevice.CurrentTargetName + " texture=" + texture.Name
                + " pos=" + Format(position) + " color=" + Format(color) + " scale=" + Format(scale));
        }

        void CheckBegun()
        {
            if (!mBegun)
            {
                throw new InvalidOperationException("Begin must be called before Draw.");
            }
        }

        static string Format(Vector2 value)
        {
            return "(" + Format(value.X) + "," + Format(value.Y) + ")";
        }

        static string Format(Color value)
        {
            return "(" + value.R + "," + value.G + "," + value.B + "," + value.A + ")";
        }

        static string Format(float value)
        {
            string mText = value.ToString("0.##", CultureInfo.InvariantCulture);
            return mText == "-0" ? "0" : mText;
        }
    }
}
