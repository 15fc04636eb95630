// Stand-in for the XNA Framework 3.1, not the library: the art is missing, so each load gives a
// blank placeholder named after its asset.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Loads are cached by asset name until Unload: a 64x64 Texture2D, a silent SoundEffect, an
    /// Effect that keeps its parameter values, or a SpriteFont. Any other type throws.
    /// </summary>
    public class ContentManager
    {
        string mRootDirectory = "";
        Dictionary<string, object> mLoaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider)
        {
        }

        public string RootDirectory
        {
            get { return mRootDirectory; }
            set { mRootDirectory = value; }
        }

        public T Load<T>(string assetName)
        {
            lock (mLoaded)
            {
                object mAsset;
                if (!mLoaded.TryGetValue(assetName, out mAsset))
                {
                    mAsset = CreatePlaceholder(typeof(T), assetName);
                    mLoaded.Add(assetName, mAsset);
                }
                return (T)mAsset;
            }
        }

        public void Unload()
        {
            lock (mLoaded)
            {
                mLoaded.Clear();
            }
        }

        static object CreatePlaceholder(Type type, string assetName)
        {
            if (type == typeof(Texture2D))
            {
                return new Texture2D(assetName, 64, 64);
            }
            if (type == typeof(SoundEffect))
            {
                return new SoundEffect();
            }
            if (type == typeof(Effect))
            {
                return new Effect();
            }
            if (type == typeof(SpriteFont))
            {
                return new SpriteFont();
            }
            throw new NotSupportedException("The stand-in cannot load " + type.Name + " asset '" + assetName + "'.");
        }
    }
}
