/*
 * Drives a looping laser sound from a Bush2Pawn. Initalize creates a looped instance at full
 * volume and stops it at once, so it starts silent. Each Update sets Play while the pawn is
 * shooting and Stop otherwise, or sets DeleteMe once the pawn is deleted.
 */
using TelneRia.Engine;
using Microsoft.Xna.Framework.Audio;

namespace AngryBarry
{
    internal class BushLaserSoundLogic : SoundLogicUnit
    {
        bool mDelete = false;
        bool mPaused = false;
        float mVolume = 1f;
        float mPitch = 0f;

        bool mPlay;
        bool mStop;

        Bush2Pawn mPawn;

        public bool Play { get { return mPlay; } set { mPlay = value; } }
        public bool Stop { get { return mStop; } set { mStop = value; } }
        public bool DeleteMe { get { return mDelete; } }
        public bool Paused { get { return mPaused; } }
        public float Volume { get { return mVolume; } }
        public float Pitch { get { return mPitch; } }


        public BushLaserSoundLogic(Bush2Pawn mBush)
        {
            mPawn = mBush;
        }

        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            SoundEffectInstance mInstance;

            mInstance = mSound.Play(1f, 0f, 0f, true);
            mInstance.Stop();

            return mInstance;
        }

        /// <summary>
        /// Neither flag is cleared here, so once set, Play and Stop stay true until a reader resets
        /// them through their setters.
        /// </summary>
        public void Update()
        {
            if (mPawn.Deleted == true)
            {
                mDelete = true;
            }
            else
            {
                if (mPawn.Shooting == true)
                {
                    mPlay = true;
                }
                else
                {
                    mStop = true;
                }
            }
        }

    }
}
