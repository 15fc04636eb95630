/*
 * Drives the looping sound attached to a missile. The audio system reads Volume and Pitch from
 * this object and drops it once DeleteMe becomes true. While the missile exists, the volume
 * follows the missile's alpha. After the missile is deleted, Update fades the volume step by step
 * and then sets the delete flag.
 */
using Microsoft.Xna.Framework;
using TelneRia.Engine;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;

namespace AngryBarry
{
    class MissileSoundLogic : SoundLogicUnit
    {
        private bool mDelete;
        private bool mPaused;
        private float mPitch;
        private bool mPlay;
        private bool mStop;
        private float mVolume = 1f;

        MissilePawn mPawn;

        /// <summary>
        /// Starts at 15 × 9 = 135 and drops by one on each Update.
        /// </summary>
        float mTimer = 15.0f * 9;

        Camera mCamera;

        #region Properties

        public bool Play
        {
            get
            {
                return mPlay;
            }
            set
            {
                mPlay = value;
            }
        }

        public bool Stop
        {
            get
            {
                return mStop;
            }
            set
            {
                mStop = value;
            }
        }

        public bool DeleteMe
        {
            get
            {
                return mDelete;
            }
        }

        public bool Paused
        {
            get
            {
                return mPaused;
            }
        }

        public float Volume
        {
            get
            {
                // Reports half of the stored volume.
                return mVolume * 0.5f;
            }
        }

        public float Pitch
        {
            get
            {
                return mPitch;
            }
        }

        #endregion Properties

        public MissileSoundLogic(MissilePawn mBus, Camera mCamera)
        {
            this.mPawn = mBus;
            this.mCamera = mCamera;
        }

        bool mFadeOut;

        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            // Starts the sound looping at full volume, zero pitch and centred pan.
            return mSound.Play(1f, 0f, 0f, true);
        }


        float mVol = 1.0f;


        public void Update()
        {

            // This check runs before the fade step, so the flag is set one update after mVol drops
            // below zero. Starting from 1.0 and falling 0.05 per update, mVol goes negative after
            // roughly 21 fading updates.
            if (mVol < 0)
            {
                this.mDelete = true;
            }



            this.mPitch = 3f;


            if (mFadeOut == false)
            {
                if (mPawn.Deleted)
                {
                    mFadeOut = true;
                }
                else
                {

                    this.mVolume = 1;
                    this.mVolume *= mPawn.Alpha;
                }
            }
            else
            {
                // During the fade, the remaining level is multiplied by the pawn's alpha before
                // the level is lowered.
                this.mVolume = mVol * mPawn.Alpha;
                mVol -= 0.05f;
            }


            this.mTimer -= 1;

        }

    }
}
