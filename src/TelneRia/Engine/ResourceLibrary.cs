/*
 * Keeps named registries of textures, effects, sound effects, fonts, animations and render
 * targets. Each registry is a name-to-index dictionary over parallel lists of locations, data-set
 * IDs and loaded data. Entries are registered first, FinalizeContentLists then fills the texture,
 * effect, sound and font lists with null slots, and loading later fills those slots by index. Set
 * 0 is static content loaded through three static content managers, while sets 1 and up are
 * dynamic and only one is resident at a time. Every load splits the entries across three threads
 * by index modulo 3 and blocks until all three finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using System.Threading;

namespace TelneRia.Engine
{
    class ResourceLibrary
    {
        //Texture2D Library
        private Dictionary<string, int> mTextureIndex;
        /// <summary>
        /// Indexed like mTextureLocations. Slots stay null until their set is loaded and are nulled
        /// again when a different dynamic set takes over.
        /// </summary>
        private List<Texture2D> mTextureData;
        private List<string> mTextureLocations;
        /// <summary>
        /// Data set per texture: 0 for static content, 1 or more for one dynamic set.
        /// </summary>
        private List<int> mTextureSetIDs;
        //Effect Library
        private Dictionary<string, int> mEffectIndex;
        private List<Effect> mEffectData;
        private List<string> mEffectLocations;
        //RenderTarget Library
        private Dictionary<string, int> mRenderTargetIndex;
        private List<RenderTarget2D> mRenderTargetData;
        /// <summary>
        /// True means the matching render target is created at half the screen size.
        /// </summary>
        private List<bool> mRenderTargetSizes;
        /// <summary>
        /// Count of registered render targets. mRenderTargetData stays empty until
        /// LoadRenderTargets runs.
        /// </summary>
        private int mRenderTargetCount;
        //Animation Library
        private Dictionary<string, int> mAnimationIndex;
        /// <summary>
        /// Animations are stored directly when added, so they need no finalize step.
        /// </summary>
        private List<Animation> mAnimationData;
        //Fonts
        private List<string> mFontLocations;
        /// <summary>
        /// Fonts have no names and are read by their position in AddFont order.
        /// </summary>
        private List<SpriteFont> mFonts;
        //SoundEffect Library
        private Dictionary<string, int> mSoundEffectIndex;
        private List<SoundEffect> mSoundEffectData;
        private List<string> mSoundEffectLocations;
        /// <summary>
        /// Data set per sound effect, with the same meaning as mTextureSetIDs.
        /// </summary>
        private List<int> mSoundEffectSetIDs;
        //Content managers
        //Static
        private ContentManager mStaticContent0;
        /// <summary>
        /// The static managers hold set 0 and are never unloaded here.
        /// </summary>
        private ContentManager mStaticContent1;
        private ContentManager mStaticContent2;
        //Dynamic
        private ContentManager mDynamicContent0;
        /// <summary>
        /// The dynamic managers are unloaded whenever the dynamic set changes.
        /// </summary>
        private ContentManager mDynamicContent1;
        private ContentManager mDynamicContent2;
        //Other holdables
        private GraphicsDevice mGraphics;
        private int mScreenWidth;
        private int mScreenHeight;
        /// <summary>
        /// -1 means no dynamic set chosen yet, so the parameterless LoadDynamicResources does
        /// nothing.
        /// </summary>
        private int mCurrentDataSet = -1;
        private bool mEnabled;
        public bool GameStarted
        {
            set { mEnabled = value; }
        }
        /// <summary>
        /// The sizes are only initial capacities, and the lists grow past them.
        /// </summary>
        public ResourceLibrary()
        {
            mTextureIndex = new Dictionary<string, int>(1000);
            mTextureData = new List<Texture2D>(1000);
            mTextureLocations = new List<string>(1000);
            mTextureSetIDs = new List<int>(1000);
            mEffectIndex = new Dictionary<string, int>(100);
            mEffectData = new List<Effect>(100);
            mEffectLocations = new List<string>(100);
            mRenderTargetIndex = new Dictionary<string, int>(100);
            mRenderTargetData = new List<RenderTarget2D>(100);
            mRenderTargetSizes = new List<bool>(100);
            mAnimationIndex = new Dictionary<string, int>(1024);
            mAnimationData = new List<Animation>(1024);
            mFontLocations = new List<string>(10);
            mFonts = new List<SpriteFont>(10);
            mSoundEffectIndex = new Dictionary<string, int>(100);
            mSoundEffectData = new List<SoundEffect>(100);
            mSoundEffectLocations = new List<string>(100);
            mSoundEffectSetIDs = new List<int>(100);
        }
        /// <summary>
        /// mContent needs at least six managers: indices 0 to 2 become the static loaders and 3 to
        /// 5 the dynamic ones. Screen size is kept for render-target creation.
        /// </summary>
        public void Set(GraphicsDevice mGraphics, ContentManager[] mContent, int mWidth, int mHeight)
        {
            this.mScreenWidth = mWidth;
            this.mScreenHeight = mHeight;
            this.mGraphics = mGraphics;
            
            this.mStaticContent0 = mContent[0];
            this.mStaticContent1 = mContent[1];
            this.mStaticContent2 = mContent[2];
            
            this.mDynamicContent0 = mContent[3];
            this.mDynamicContent1 = mContent[4];
            this.mDynamicContent2 = mContent[5];
        }
        /// <summary>
        /// The sound's index is the current location count, so it matches the slot its data gets.
        /// Dictionary.Add throws on a duplicate name.
        /// </summary>
        public void AddSoundEffect(string mLocation, string mName, int mDataSet = 0)
        {
            mSoundEffectIndex.Add(mName, mSoundEffectLocations.Count);
            mSoundEffectLocations.Add(mLocation);
            mSoundEffectSetIDs.Add(mDataSet);
        }
        /// <summary>
        /// Same pattern as AddSoundEffect. Call it before FinalizeContentLists, or the texture will
        /// have no data slot.
        /// </summary>
        public void AddTexture(string mLocation, string mName, int mDataSet = 0)
        {
            mTextureIndex.Add(mName, mTextureLocations.Count);
            mTextureLocations.Add(mLocation);
            mTextureSetIDs.Add(mDataSet);
        }
        public void AddEffect(string mLocation, string mName)
        {
            mEffectIndex.Add(mName, mEffectLocations.Count);
            mEffectLocations.Add(mLocation);
        }
        /// <summary>
        /// Only records the name and size flag. The target itself is built by LoadRenderTargets.
        /// </summary>
        public void AddRenderTarget(string mName, bool mHalf)
        {
            mRenderTargetIndex.Add(mName, mRenderTargetCount);
            mRenderTargetSizes.Add(mHalf);
            mRenderTargetCount++;
        }
        public void AddAnimation(string mName, Animation mAnimation)
        {
            mAnimationIndex.Add(mName, mAnimationData.Count);
            mAnimationData.Add(mAnimation);
        }
        public void AddFont(string mLocation)
        {
            mFontLocations.Add(mLocation);
        }
        /// <summary>
        /// Takes a position in AddFont order, and the slot is null until static loading has run.
        /// </summary>
        public SpriteFont GetFont(int id)
        {
            return(mFonts[id]);
        }
        /// <summary>
        /// Returns null both for an unknown name and for a registered texture whose set is not
        /// currently loaded.
        /// </summary>
        public Texture2D GetTexture(string mName)
        {
            int id = -1;
            if (mTextureIndex.TryGetValue(mName, out id))
            {
                return this.mTextureData[id];
            }
            else
            {
                return null;
            }
        }
        public Texture2D GetTexture(int mID)
        {
            return this.mTextureData[mID];
        }
        /// <summary>
        /// Returns -1 for an unknown name. A valid ID can be passed to GetTexture(int).
        /// </summary>
        public int GetTextureID(string mName)
        {
            int id = -1;
            if (mTextureIndex.TryGetValue(mName, out id))
            {
                return id;
            }
            else
            {
                return -1;
            }
        }
        public Effect GetEffect(string mName)
        {
            int id = -1;
            if (mEffectIndex.TryGetValue(mName, out id))
            {
                return this.mEffectData[id];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Null for an unknown name or for a sound whose set is not resident.
        /// </summary>
        public SoundEffect GetSound(string mName)
        {
            int id = -1;
            if (mSoundEffectIndex.TryGetValue(mName, out id))
            {
                return this.mSoundEffectData[id];
            }
            else
            {
                return null;
            }
        }
        public SoundEffect GetSound(int mID)
        {
            return this.mSoundEffectData[mID];
        }
        /// <summary>
        /// -1 if the name is unknown.
        /// </summary>
        public int GetSoundEffectID(string mName)
        {
            int id = -1;
            if (mSoundEffectIndex.TryGetValue(mName, out id))
            {
                return id;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Only valid after LoadRenderTargets, since the data list is empty until then.
        /// </summary>
        public RenderTarget2D GetRenderTarget(string mName)
        {
            int id = -1;
            if (mRenderTargetIndex.TryGetValue(mName, out id))
            {
                return this.mRenderTargetData[id];
            }
            else
            {
                return null;
            }
        }

        public Animation GetAnimation(string mName)
        {
            int mID = -1;
            if (mAnimationIndex.TryGetValue(mName, out mID))
            {
                return mAnimationData[mID];
            }
            else
            {
                return null;
            }
        }
        public Animation GetAnimation(int mID)
        {
            return mAnimationData[mID];
        }
        /// <summary>
        /// -1 if the name is unknown.
        /// </summary>
        public int GetAnimationID(string mName)
        {
            int id = -1;
            if (mAnimationIndex.TryGetValue(mName, out id))
            {
                return id;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Passes this library to each animation in the order added, so they can look up their
        /// resources here.
        /// </summary>
        public void AssignResources()
        {
            for (int i = 0; i < mAnimationData.Count; i++)
            {
                mAnimationData[i].GetResources(this);
            }
        }
        /// <summary>
        /// Rebuilds every target from scratch at the current screen size. Half-size targets use
        /// integer division, so a width of 1281 gives 640.
        /// </summary>
        public void LoadRenderTargets()
        {
            this.mRenderTargetData.Clear();
            for (int i = 0; i < mRenderTargetCount; i++)
            {
                RenderTarget2D mTarget;
                if (mRenderTargetSizes[i] == false)
                {
                    mTarget = new RenderTarget2D(mGraphics, mScreenWidth, mScreenHeight, 1, SurfaceFormat.Color);
                }
                else
                {
                    mTarget = new RenderTarget2D(mGraphics, (int)(mScreenWidth / 2), (int)(mScreenHeight / 2), 1, SurfaceFormat.Color);
                }
                mRenderTargetData.Add(mTarget);
            }
        }
        /// <summary>
        /// Loads set 0 through the static managers: set-0 textures and sounds, plus all effects and
        /// fonts. The audio instance library is then built only after the blocking load returns.
        /// </summary>
        public void LoadStaticResources()
        {
            BeginThreadedLoading(mStaticContent0, mStaticContent1, mStaticContent2, 0);
            AudioManager.BuildInstanceLibrary();
        }
        /// <summary>
        /// Reloads the current dynamic set without unloading first.
        /// </summary>
        public void LoadDynamicResources()
        {
            if (mCurrentDataSet >= 1)
            {
                BeginThreadedLoading(mDynamicContent0, mDynamicContent1, mDynamicContent2, mCurrentDataSet);
            }
        }
        /// <summary>
        /// Switching to a new set of 1 or more nulls the slots of every other dynamic set while
        /// keeping set 0. It then unloads the dynamic managers and loads the new set. Passing the
        /// current set or anything below 1 does nothing.
        /// </summary>
        public void LoadDynamicResources(int mDataSet)
        {
            if (mDataSet >= 1)
            {
                if (mDataSet != mCurrentDataSet)
                {
                    this.mCurrentDataSet = mDataSet;
                    //Clear out all texture refrences to stuff not in this set
                    for (int i = 0; i < mTextureLocations.Count; i++)
                    {
                        if (mTextureSetIDs[i] != 0 && mTextureSetIDs[i] != mCurrentDataSet)
                        {
                            mTextureData[i] = null;
                        }
                    }
                    //Same for sound effects
                    for (int i = 0; i < mSoundEffectLocations.Count; i++)
                    {
                        if (mSoundEffectSetIDs[i] != 0 && mSoundEffectSetIDs[i] != mCurrentDataSet)
                        {
                            mSoundEffectData[i] = null;
                        }
                    }
                    //Unlock the memory
                    mDynamicContent0.Unload();
                    mDynamicContent1.Unload();
                    mDynamicContent2.Unload();
                    //And now restart threaded loading for the current dataset
                    BeginThreadedLoading(mDynamicContent0, mDynamicContent1, mDynamicContent2, mDataSet);
                }
            }
        }
        /// <summary>
        /// Adds one null slot per registered texture, effect, sound and font. Loaders write by
        /// index, so they need these slots, and registering more entries after this leaves the new
        /// ones without slots.
        /// </summary>
        public void FinalizeContentLists()
        {
            for (int i = 0; i < mTextureLocations.Count; i++)
            {
                string mCurrentLocation = mTextureLocations[i];
                mTextureData.Add(null);
            }
            for (int i = 0; i < mEffectLocations.Count; i++)
            {
                string mCurrentLocation = mEffectLocations[i];
                mEffectData.Add(null);
            }
            for (int i = 0; i < mSoundEffectLocations.Count; i++)
            {
                string mCurrentLocation = mSoundEffectLocations[i];
                mSoundEffectData.Add(null);
            }
            for (int i = 0; i < mFontLocations.Count; i++)
            {
                mFonts.Add(null);
            }
        }
        /// <summary>
        /// Each loader gets the same shared lists but handles only indices where i % 3 equals its
        /// ID, with 0, 1 and 2 on hardware threads 3, 4 and 5. Loaders write to disjoint slots and
        /// never add or remove entries. The joins make this call block until all three are done.
        /// </summary>
        private void BeginThreadedLoading(ContentManager mContent0, ContentManager mContent1,
            ContentManager mContent2, int mDataSet)
        {
            ResourceLoader mLoader0 = new ResourceLoader(mContent0, mDataSet, 3, 0, 3);
            ResourceLoader mLoader1 = new ResourceLoader(mContent1, mDataSet, 3, 1, 4);
            ResourceLoader mLoader2 = new ResourceLoader(mContent2, mDataSet, 3, 2, 5);
            mLoader0.SetTextureData(this.mTextureData, this.mTextureLocations, this.mTextureSetIDs);
            mLoader0.SetEffectData(this.mEffectData, this.mEffectLocations, this.mFontLocations);
            mLoader0.SetSoundData(this.mSoundEffectData, this.mSoundEffectLocations, this.mSoundEffectSetIDs);
            mLoader0.SetFontData(this.mFontLocations, this.mFonts);
            mLoader1.SetTextureData(this.mTextureData, this.mTextureLocations, this.mTextureSetIDs);
            mLoader1.SetEffectData(this.mEffectData, this.mEffectLocations, this.mFontLocations);
            mLoader1.SetSoundData(this.mSoundEffectData, this.mSoundEffectLocations, this.mSoundEffectSetIDs);
            mLoader1.SetFontData(this.mFontLocations, this.mFonts);
            mLoader2.SetTextureData(this.mTextureData, this.mTextureLocations, this.mTextureSetIDs);
            mLoader2.SetEffectData(this.mEffectData, this.mEffectLocations, this.mFontLocations);
            mLoader2.SetSoundData(this.mSoundEffectData, this.mSoundEffectLocations, this.mSoundEffectSetIDs);
            mLoader2.SetFontData(this.mFontLocations, this.mFonts);
            ThreadStart mThreadStart0 = new ThreadStart(mLoader0.Load);
            ThreadStart mThreadStart1 = new ThreadStart(mLoader1.Load);
            ThreadStart mThreadStart2 = new ThreadStart(mLoader2.Load);
            Thread ResourceLoadThread0 = new Thread(mThreadStart0);
            Thread ResourceLoadThread1 = new Thread(mThreadStart1);
            Thread ResourceLoadThread2 = new Thread(mThreadStart2);
            ResourceLoadThread0.Start();
            ResourceLoadThread1.Start();
            ResourceLoadThread2.Start();
            ResourceLoadThread0.Join();
            ResourceLoadThread1.Join();
            ResourceLoadThread2.Join();
        }
        /// <summary>
        /// Loads one third of the registered content into the shared data lists for a single data
        /// set.
        /// </summary>
        class ResourceLoader
        {
            ContentManager mContent;
            int mDataSet;
            int mLoaderThreadCount;
            int mLoaderThreadID;
            int mAffinity;

            public ResourceLoader(ContentManager mContent, int mDataSet, int mLoaderThreadCount, int mLoaderThreadID, int mAffinity)
            {
                this.mContent = mContent;
                this.mDataSet = mDataSet;
                this.mLoaderThreadCount = mLoaderThreadCount;
                this.mLoaderThreadID = mLoaderThreadID;
                this.mAffinity = mAffinity;
            }
            List<Texture2D> mTextureData;
            List<string> mTextureLocations;
            List<int> mTextureSetIDs;
            List<Effect> mEffectData;
            List<string> mEffectLocations;
            List<string> mFontLocations;
            List<SpriteFont> mFonts;
            List<SoundEffect> mSoundEffectData;
            List<string> mSoundEffectLocations;
            List<int> mSoundEffectSetIDs;
            public void SetTextureData(List<Texture2D> mTextureData, List<string> mTextureLocations, List<int> mTextureSetIDs)
            {
                this.mTextureData = mTextureData;
                this.mTextureLocations = mTextureLocations;
                this.mTextureSetIDs = mTextureSetIDs;
            }
            public void SetEffectData(List<Effect> mEffectData, List<string> mEffectLocations, List<string> mFontLocations)
            {
                this.mEffectData = mEffectData;
                this.mEffectLocations = mEffectLocations;
            }
            public void SetSoundData(List<SoundEffect> mSoundEffectData, List<string> mSoundEffectLocations, List<int> mSoundEffectSetIDs)
            {
                this.mSoundEffectData = mSoundEffectData;
                this.mSoundEffectLocations = mSoundEffectLocations;
                this.mSoundEffectSetIDs = mSoundEffectSetIDs;
            }
            public void SetFontData(List<string> mFontLocations, List<SpriteFont> mFonts)
            {
                this.mFontLocations = mFontLocations;
                this.mFonts = mFonts;
            }
            /// <summary>
            /// Pauses 16 ms after each loaded item.
            /// </summary>
            void Sleep()
            {
                Thread.Sleep(16);
            }
            /// <summary>
            /// Pins the thread with SetProcessorAffinity, an XNA Xbox 360 call. For example, with
            /// three loaders, loader 1 takes indices 1, 4, 7 and so on, and within those it loads
            /// textures and sounds only if their set matches. Effects and fonts carry no set and
            /// load only during a set-0 pass.
            /// </summary>
            public void Load()
            {
                Thread mThread = Thread.CurrentThread;
                mThread.SetProcessorAffinity(new int[] {mAffinity});
                //Load textures
                for (int i = 0; i < mTextureLocations.Count; i++)
                {
                    if (i % mLoaderThreadCount == mLoaderThreadID)
                    {
                        if (mTextureSetIDs[i] == mDataSet)
                        {
                            string mCurrentLocation = mTextureLocations[i];
                            mTextureData[i] = mContent.Load<Texture2D>(mCurrentLocation);
                            Sleep();
                        }
                    }
                }
                for (int i = 0; i < mSoundEffectLocations.Count; i++)
                {
                    if (i % mLoaderThreadCount == mLoaderThreadID)
                    {
                        if (mSoundEffectSetIDs[i] == mDataSet)
                        {
                            string mCurrentLocation = mSoundEffectLocations[i];
                            mSoundEffectData[i] = mContent.Load<SoundEffect>(mCurrentLocation);
                            Sleep();
                        }
                    }
                }
                for (int i = 0; i < mEffectLocations.Count; i++)
                {
                    if (i % mLoaderThreadCount == mLoaderThreadID)
                    {
                        if (mDataSet == 0)
                        {
                            string mCurrentLocation = mEffectLocations[i];
                            mEffectData[i] = mContent.Load<Effect>(mCurrentLocation);
                            Sleep();
                        }
                    }
                }
                for (int i = 0; i < mFontLocations.Count; i++)
                {
                    if (i % mLoaderThreadCount == mLoaderThreadID)
                    {
                        if (mDataSet == 0)
                        {
                            mFonts[i] = mContent.Load<SpriteFont>(mFontLocations[i]);
                            Sleep();
                        }
                    }
                }
            }
        }
    }
}
