// Stand-in for the XNA Framework 3.1, not the library: silent sounds whose instances keep their
// state, volume and pitch. Nothing ends on its own, looped or not.
namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    public class SoundEffect
    {
        internal SoundEffect()
        {
        }

        public SoundEffectInstance Play()
        {
            return Play(1f, 0f, 0f, false);
        }

        public SoundEffectInstance Play(float volume)
        {
            return Play(volume, 0f, 0f, false);
        }

        public SoundEffectInstance Play(float volume, float pitch, float pan, bool loop)
        {
            return new SoundEffectInstance(volume, pitch);
        }
    }

    public class SoundEffectInstance
    {
        SoundState mState = SoundState.Playing;
        float mVolume;
        float mPitch;

        internal SoundEffectInstance(float volume, float pitch)
        {
            mVolume = volume;
            mPitch = pitch;
        }

        public SoundState State
        {
            get { return mState; }
        }

        public float Volume
        {
            get { return mVolume; }
            set { mVolume = value; }
        }

        public float Pitch
        {
            get { return mPitch; }
            set { mPitch = value; }
        }

        /// <summary>
        /// Only a playing instance pauses.
        /// </summary>
        public void Pause()
        {
            if (mState == SoundState.Playing)
            {
                mState = SoundState.Paused;
            }
        }

        /// <summary>
        /// Plays a paused instance on, and starts a stopped one (the engine relies on that).
        /// </summary>
        public void Resume()
        {
            mState = SoundState.Playing;
        }

        public void Stop()
        {
            mState = SoundState.Stopped;
        }
    }
}
