/*
 * Holds all game audio as static state: looping background music chosen through a queued song
 * index, pooled sound effect instances grouped by name, and logic units that steer their own
 * instances. Set and Initalize must run before AddSoundEffect. BuildInstanceLibrary must run
 * before PlaySound, because it creates the pools and the per-group flags that PlaySound checks.
 * Update clears those flags, plays any queued song and drives the registry. PreUpdate restarts
 * sounds that PlaySound stopped because their instance was busy.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using TelneRia.Engine;

namespace TelneRia.Engine
{
    class AudioManager
    {
        public static bool mMute = false;

        static string mCurrentSong;
        static int mCurrentSongID = -1;
        static int mQueuedSong = -1;
        static SoundEffect mCurrentSound;

        static int mUpdateCounter = 0;

        static List<string> mSongList;

        static SoundEffectInstance mInstance;

        static ResourceLibrary mResources;

        static public int CurrentSong{ get{ return mCurrentSongID; } }

        static bool mEnabled = false;
        static bool mPaused = false;
        static public bool GameStarted{set{ mEnabled = value; }}

        /// <summary>
        /// AddSoundEffect, BuildInstanceLibrary and AddEffectRegistration all read this library, so
        /// Set must come before them.
        /// </summary>
        static public void Set(ResourceLibrary mRes)
        {
            mResources = mRes;
        }

        /// <summary>
        /// Every other method that touches these lists needs this to have run first.
        /// </summary>
        static public void Initalize()
        {
            mSongList = new List<string>(40);

            mSoundList = new List<SoundListing>(300);

            mRegistry = new List<SoundEffectRegistration>(256);

            mInstanceCollection = new Dictionary<string, InstanceGroup>(100);
            mInstanceGroupList = new List<InstanceGroup>(100);

            mSoundPlayRecords = new List<SoundPlayRecord>(500);

            // The pools were just emptied, so a second Engine in the process builds them again.
            mInstanceLibraryBuilt = false;
        }

        /// <summary>
        /// Restarts each instance that PlaySound stopped because it was busy, applies the requested
        /// volume and pitch, then empties the list, so a sound requested during a frame starts at
        /// the next PreUpdate.
        /// </summary>
        static public void PreUpdate(ResourceLibrary mResources)
        {
            //Play records
            if (mSoundPlayRecords != null)
            {
                for (int i = 0; i < mSoundPlayRecords.Count; i++)
                {
                    mSoundPlayRecords[i].mSound.Resume();
                    mSoundPlayRecords[i].mSound.Volume = mSoundPlayRecords[i].mVolume;
                    mSoundPlayRecords[i].mSound.Pitch = mSoundPlayRecords[i].mPitch;
                }

                mSoundPlayRecords.Clear();
            }
        }

        static public void Update(ResourceLibrary mResources)
        {
            

            // The queue keeps the song while PlaySong fails, so a song requested while muted, or
            // one whose sound comes back null, is retried on every Update.
            if (mQueuedSong != -1)
            {
                if (PlaySong(mQueuedSong, mResources))
                    mQueuedSong = -1;
            }
                

            //Soundeffect functions
            for (int i = 0; i < mRegistry.Count; i++)
            {
                // Volume and pitch are copied from the logic unit every frame, while Play and Stop
                // are one-shot requests that are cleared as they are carried out.
                if (mRegistry[i].mLogicUnit.DeleteMe == false)
                {
                    mRegistry[i].mLogicUnit.Update();
                    mRegistry[i].mSound.Volume = mRegistry[i].mLogicUnit.Volume;
                    mRegistry[i].mSound.Pitch = mRegistry[i].mLogicUnit.Pitch;

                    if (mRegistry[i].mLogicUnit.Play == true)
                    {
                        mRegistry[i].mLogicUnit.Play = false;
                        mRegistry[i].mSound.Resume();
                    }

                    if (mRegistry[i].mLogicUnit.Stop == true)
                    {
                        mRegistry[i].mLogicUnit.Stop = false;
                        mRegistry[i].mSound.Stop();
                    }

                    // While the registry is paused, every registered sound is held paused;
                    // otherwise each sound follows its unit's Paused flag and resumes only from
                    // the paused state.
                    if (!mPaused)
                    {
                        if (mRegistry[i].mLogicUnit.Paused)
                        {
                            mRegistry[i].mSound.Pause();
                        }
                        else
                        {
                            if (mRegistry[i].mSound.State == SoundState.Paused)
                                mRegistry[i].mSound.Resume();
                        }
                    }
                    else
                    {
                        mRegistry[i].mSound.Pause();
                    }
                }
                else
                {
                    // A unit marked for deletion has its instance stopped and its entry dropped.
                    mRegistry[i].mSound.Stop();
                    mRegistry.RemoveAt(i);
                }
            }

            // Clearing the flags here ends the current frame's limit of one start per group; the
            // array stays null until BuildInstanceLibrary runs.
            if (mGroupPlayedThisFrame != null)
            {
                for (int i = 0; i < mGroupPlayedThisFrame.Length; i++)
                {
                    mGroupPlayedThisFrame[i] = false;
                }
            }

            mUpdateCounter++;
        }

        #region Soundeffect Logic Registry
        struct SoundEffectRegistration
        {
            public SoundEffectInstance mSound;
            public SoundLogicUnit mLogicUnit;
        }

        static List<SoundEffectRegistration> mRegistry;

        /// <summary>
        /// The logic unit creates the instance from the sound and is stored alongside it; the two
        /// overloads differ only in looking the sound up by ID or by name.
        /// </summary>
        static public void AddEffectRegistration(int mSoundID, SoundLogicUnit mLogic)
        {
            SoundEffectRegistration mNew = new SoundEffectRegistration();
            mNew.mSound = mLogic.Initalize(mResources.GetSound(mSoundID));
            mNew.mLogicUnit = mLogic;

            mRegistry.Add(mNew);
        }

        static public void AddEffectRegistration(string mSoundID, SoundLogicUnit mLogic)
        {
            SoundEffectRegistration mNew = new SoundEffectRegistration();
            mNew.mSound = mLogic.Initalize(mResources.GetSound(mSoundID));
            mNew.mLogicUnit = mLogic;

            mRegistry.Add(mNew);
        }

        /// <summary>
        /// Every registered instance is stopped before the list is emptied, so no sound keeps
        /// playing without its logic unit.
        /// </summary>
        static public void ClearRegistry()
        {
            for (int i = 0; i < mRegistry.Count; i++)
            {
                mRegistry[i].mSound.Stop();
            }

            mRegistry.Clear();
        }

        /// <summary>
        /// Pausing also makes Update hold registry sounds paused; pooled copies are paused only if
        /// they were playing, and RegistryResume resumes the ones left paused.
        /// </summary>
        static public void RegistryPause()
        {
            mPaused = true;

            for (int i = 0; i < mInstanceGroupList.Count; i++)
            {
                mInstanceGroupList[i].Pause();
            }
        }

        static public void RegistryResume()
        {
            mPaused = false;

            for (int i = 0; i < mInstanceGroupList.Count; i++)
            {
                mInstanceGroupList[i].Resume();
            }
        }

        #endregion

        #region Background Music

        static public void AddSong(string mName)
        {
            mSongList.Add(mName);
        }

        /// <summary>
        /// The ID is only queued and is played by the next Update; -1 instead stops the current
        /// song at once, and Update ignores a queued -1.
        /// </summary>
        static public void SetSong(int mID)
        {
            mQueuedSong = mID;

            if (mID == -1 && mInstance != null)
            {
                mInstance.Stop();
                mCurrentSongID = -1;
            }

        }

        static bool PlaySong(int mID, ResourceLibrary mResources)
        {
            // A song starts only if it differs from the current one, lies within the song list and
            // audio is not muted; the previous instance is stopped first.
            if (mCurrentSongID != mID && mID < mSongList.Count && !mMute)
            {
                if (mInstance != null)
                    mInstance.Stop();

                SoundEffect mNewSong = mResources.GetSound(mSongList[mID]);


                if (mNewSong != null)
                {
                    mCurrentSongID = mID;
                    mCurrentSong = mSongList[mID];

                    mCurrentSound = mNewSong;

                    mInstance = mCurrentSound.Play(0.33f, 0, 0, true);

                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Sound Effects

        struct SoundPlayRecord
        {
            public SoundEffectInstance mSound;
            public float mVolume;
            public float mPitch;
        }

        static List<SoundPlayRecord> mSoundPlayRecords;

        /// <summary>
        /// InstanceGroup is a struct, but the copies in mInstanceCollection and mInstanceGroupList
        /// share one instance list, so either copy reaches the same sounds.
        /// </summary>
        struct InstanceGroup
        {
            public List<SoundEffectInstance> mInstances;

            public string mName;

            public int mCopies;

            public int mID;

            public InstanceGroup(string mName, SoundEffect mSound, int mCopies, int mID)
            {

                this.mID = mID;
                this.mCopies = mCopies;
                this.mName = mName;
                

                mInstances = new List<SoundEffectInstance>(12);

                for (int i = 0; i < mCopies; i++)
                {
                    // Each copy is created through Play and stopped at once, so the pool starts
                    // with stopped instances ready for reuse.
                    SoundEffectInstance mNewInstance = mSound.Play(0.0f);
                    mNewInstance.Stop();
                    mInstances.Add(mNewInstance);
                }
            }

            /// <summary>
            /// Returns the first stopped copy: with three copies where the first two are playing,
            /// the third is returned. When none is stopped, copy 0 is returned, so a group needs at
            /// least one copy.
            /// </summary>
            public SoundEffectInstance GetInstance()
            {
                for (int i = 0; i < mCopies; i++)
                {
                    if (mInstances[i].State == SoundState.Stopped)
                    {
                        return mInstances[i];
                    }
                }

                return mInstances[0];
            }

            public void Pause()
            {
                for (int i = 0; i < mCopies; i++)
                {
                    if (mInstances[i].State == SoundState.Playing)
                    {
                        mInstances[i].Pause();
                    }
                }
            }

            public void Resume()
            {
                for (int i = 0; i < mCopies; i++)
                {
                    if (mInstances[i].State == SoundState.Paused)
                    {
                        mInstances[i].Resume();
                    }
                }
            }
        }

        static Dictionary<string, InstanceGroup> mInstanceCollection;

        static List<InstanceGroup> mInstanceGroupList;

        struct SoundListing
        {
            public string mName;
            public int mCopies;
        }

        static List<SoundListing> mSoundList;

        /// <summary>
        /// id is the group's index, in the order AddSoundEffect listed it. A free instance starts
        /// at once; a busy one is stopped and queued for PreUpdate. Any further request for the
        /// group before Update is ignored, so two calls in one frame play once.
        /// </summary>
        static public void PlaySound(int id, float mVolume, float mPitch)
        {
            SoundEffectInstance mInstance = mInstanceGroupList[id].GetInstance();

            if (mInstance != null && !mGroupPlayedThisFrame[id])
            {
                mGroupPlayedThisFrame[id] = true;
                
                if (mInstance.State != SoundState.Playing)
                {
                    mInstance.Resume();
                    mInstance.Volume = mVolume;
                    mInstance.Pitch = mPitch;
                }
                else
                {
                    SoundPlayRecord NewPlayRecord = new SoundPlayRecord();
                    mInstance.Stop();
                    NewPlayRecord.mSound = mInstance;
                    NewPlayRecord.mVolume = mVolume;
                    NewPlayRecord.mPitch = mPitch;
                    mSoundPlayRecords.Add(NewPlayRecord);
                }
            }
        }

        static bool[] mGroupPlayedThisFrame;

        /// <summary>
        /// Resolves the group by name; an unknown name gives a null instance and -1, so nothing
        /// plays.
        /// </summary>
        static public void PlaySound(string id, float mVolume, float mPitch)
        {
            int mInstanceID;
            SoundEffectInstance mInstance = LookUpInstance(id, out mInstanceID);

            if (mInstance != null && mInstanceID != -1 && !mGroupPlayedThisFrame[mInstanceID])
            {
                mGroupPlayedThisFrame[mInstanceID] = true;

                if (mInstance.State != SoundState.Playing)
                {

                    mInstance.Resume();
                    mInstance.Volume = mVolume;
                    mInstance.Pitch = mPitch;
                }
                else
                {

                    SoundPlayRecord NewPlayRecord = new SoundPlayRecord();
                    mInstance.Stop();

                    NewPlayRecord.mSound = mInstance;
                    NewPlayRecord.mVolume = mVolume;
                    NewPlayRecord.mPitch = mPitch;

                    mSoundPlayRecords.Add(NewPlayRecord);
                }
            }
        }
        
        static SoundEffectInstance LookUpInstance(string mName, out int mID)
        {
            mID = -1;

            InstanceGroup mGroup;
            if (mInstanceCollection.TryGetValue(mName, out mGroup))
            {
                mID = mGroup.mID; 
                return mGroup.GetInstance();
            }

            return null;
        }


        static bool mInstanceLibraryBuilt = false;

        /// <summary>
        /// Only the first build after Initalize creates groups, each with its listing index as its
        /// ID so that the ID matches its position in mInstanceGroupList; a repeated name makes
        /// Dictionary.Add throw. The flags are reallocated, and so cleared, on every call.
        /// </summary>
        static public void BuildInstanceLibrary()
        {
            if (!mInstanceLibraryBuilt)
            {
                for (int i = 0; i < mSoundList.Count; i++)
                {
                    int mCopies = mSoundList[i].mCopies;

                    string mName = mSoundList[i].mName;

                    SoundEffect mSound = mResources.GetSound(mName);

                    InstanceGroup mNewInstance = new InstanceGroup(mName, mSound, mCopies, i);

                    mInstanceCollection.Add(mName, mNewInstance);
                    mInstanceGroupList.Add(mNewInstance);
                }

                mInstanceLibraryBuilt = true;
            }

            mGroupPlayedThisFrame = new bool[mSoundList.Count];
        }

        /// <summary>
        /// The sound enters the library at once, but its pool is created only by a later
        /// BuildInstanceLibrary, and only if the build has not already run.
        /// </summary>
        static public void AddSoundEffect(string mLocation, string mName, int mNumCopies)
        {
            mResources.AddSoundEffect(mLocation, mName, 0);

            SoundListing mData;
            mData.mName = mName;
            mData.mCopies = mNumCopies;
            mSoundList.Add(mData);
        }

        #endregion
    }
}
