/*
 * Controls the volume of one helicopter pawn's looping sound. Initalize starts the sound looped at
 * full volume and returns the instance. Update is then called repeatedly to read the pawn's state
 * and set the volume. Play and Stop are flags other code can set; DeleteMe, Paused, Volume and
 * Pitch are only read from outside.
 */
#region Using Statements
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
#endregion
namespace AngryBarry
{
    class HelicopterSoundLogic : SoundLogicUnit
    {
        bool mPlay;
        bool mStop;

        bool mDelete;
        bool mPaused;

        float mVolume = 1.0f;
        float mPitch;

        private HelicopterPawn mPawn;

        public HelicopterSoundLogic(HelicopterPawn mBus)
        {
            mPawn = mBus;
        }

        public bool Play
        {
            get { return mPlay; }
            set { mPlay = value; }
        }

        public bool Stop
        {
            get { return mStop; }
            set { mStop = value; }
        }

        public bool DeleteMe
        {
            get { return mDelete; }
        }


        public bool Paused
        {
            get { return mPaused; }
        }

        public float Volume
        {
            get { return mVolume; }
        }

        public float Pitch
        {
            get { return mPitch; }
        }


        /// <summary>
        /// Arguments are volume 1.0, pitch 0, pan 0 and loop true, so the sound repeats until
        /// something stops it.
        /// </summary>
        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            return mSound.Play(1.0f, 0, 0, true);
        }

        public void Update()
        {
            // A pawn faded to near zero alpha flags the sound for deletion and leaves the volume
            // unchanged.
            if (mPawn.Alpha <= 0.001f)
            {
                mDelete = true;
                return;
            }
            if (mPawn.Health < 0)
            {
                // With health below zero, the volume follows alpha, so the sound fades together
                // with the dying pawn.
                mVolume = mPawn.Alpha;
                return;
            }
            float mDistance = mPawn.mBodyGeometry.PerspectiveScale;

            if (mDistance > 3)
            {
                // MathHelper.Lerp is not clamped, so the volume keeps falling past 0.18 beyond a
                // scale of 4: 3.5 gives 0.255, and 5 gives 0.03.
                mVolume = MathHelper.Lerp(0.33f, 0.18f, mDistance - 3);
            }
            else
            if (mDistance > 2 && mDistance <= 3)
            {
                mVolume = MathHelper.Lerp(0.5f, 0.33f, mDistance - 2);
            }
            else
            if (mDistance > 1 && mDistance <= 2)
            {
                // The bands join without gaps. For example, a scale of 1.5 gives 0.75, and any
                // scale of 1 or less takes the else branch at full volume.
                mVolume = MathHelper.Lerp(1.0f, 0.5f, mDistance - 1);
            }
            else
            {
                mVolume = 1.0f;
            }
        }
    }
}
