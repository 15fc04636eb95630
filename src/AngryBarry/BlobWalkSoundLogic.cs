/*
 * Drives a looping sound from a fighter pawn's movement: Initalize creates the sound instance
 * looped and paused, and each Update sets Play and clears Paused while the pawn is on the floor in
 * the "walk" or "escape" state, otherwise setting Paused. Once the pawn is deleted, Update raises
 * DeleteMe and returns before touching the other flags.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;


namespace AngryBarry
{
    class BlobWalkSoundLogic : SoundLogicUnit
    {
        private bool mDelete = false;

        private float mVolume = 1f;
        private float mPitch;

        private bool mPlay;
        private bool mPaused;

        private bool mStop;

        private FighterPawn mPawn;

        public BlobWalkSoundLogic(FighterPawn mRobot) 
        {
            this.mPawn = mRobot;
        }

        #region interface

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

        public bool Paused { get { return mPaused; } }

        public float Volume { get { return mVolume; } }

        public float Pitch { get { return mPitch; } }

        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            // Starts at full volume with zero pitch and pan and looping on, then pauses at once so
            // the instance exists but stays silent until Update clears Paused.
            SoundEffectInstance s = mSound.Play(1, 0, 0, true);
            s.Pause();
            return s;
        }

        public void Update()
        {
            if (mPawn.Deleted) { this.mDelete = true; return; }

            if ((mPawn.State == "walk" || mPawn.State == "escape") && mPawn.OnFloor)
            {
                mPlay = true;
                mPaused = false;
            }
            else
            {
                // Play is left as it was, so after the first step only Paused switches back and
                // forth.
                mPaused = true;
                }

        }

        #endregion
    }
}
