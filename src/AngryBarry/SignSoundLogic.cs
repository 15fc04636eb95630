/*
 * Drives the looped sound of a sign pawn. Initalize starts the sound looping. Each Update sets the
 * volume from the pawn's state and EnterTime, and flags this unit for deletion once the pawn is
 * deleted. Play and Stop are plain stored flags.
 */
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace AngryBarry
{
    class SignSoundLogic : SoundLogicUnit
    {
        float mVolume = 1f;
        bool mDelete;
        bool mPaused;
        float mPitch;
        bool mPlay;
        bool mStop;
        SignPawn mPawn;

        public SignSoundLogic(SignPawn mPawn)
        {
            this.mPawn = mPawn;
        }

        public bool Play
        {
            set { this.mPlay = value; }
            get { return this.mPlay; }
        }

        public bool Stop
        {
            set { this.mStop = value; }
            get { return this.mStop; }
        }

        public bool DeleteMe
        {
            get { return this.mDelete; }
        }

        public bool Paused
        {
            get { return this.mPaused; }
        }

        public float Volume
        {
            get { return this.mVolume; }
        }

        public float Pitch
        {
            get { return this.mPitch; }
        }

        public SoundEffectInstance Initalize(SoundEffect mSound)
        {

            // Plays at volume 1, pitch 0 and pan 0, looping.
            SoundEffectInstance sound = mSound.Play(1f, 0f, 0f, true);
            return sound;
        }

        public void Update()
        {

            if (mPawn.Deleted)
            {
                mDelete = true;
            }

            // Pitch reads 0 until the first Update sets it to 1.
            mPitch = 1f;
            if (mPawn.State == "enter")
            {
                // While entering, volume rises with EnterTime; for example, 50 gives 0.5.
                float value = mPawn.EnterTime / 100f;
                mVolume = value;

            }
            else if (mPawn.EnterTime < 80)
            {
                mVolume = 1f;

            }
            else 
            {
                // After entering, volume is full below 80 and falls linearly to 0 at 255. For
                // example, 167.5 gives 1 - 87.5 / 175 = 0.5.
                float value = (mPawn.EnterTime - 80f) / (255f - 80f);
                mVolume = 1 - value;
            }
        }
    }
}
