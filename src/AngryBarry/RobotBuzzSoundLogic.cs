/*
 * Turns a FighterPawn's state into play and stop requests for a looping sound. The caller reads
 * Play, Stop and DeleteMe after Update. Volume and Pitch have no setters and stay at 1.0 and 0.0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class RobotBuzzSoundLogic : SoundLogicUnit
    {
        FighterPawn mPawn;
        bool mDelete;

        bool mPaused;

        bool mPlay;
        bool mStop;

        float mVolume = 1.0f;
        float mPitch = 0.0f;

        public RobotBuzzSoundLogic(FighterPawn mRobot)
        {
            mPawn = mRobot;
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
        /// Starts the sound as a looping instance at full volume, then stops it at once, so it
        /// returns a ready instance that is silent.
        /// </summary>
        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            SoundEffectInstance mInstance = mSound.Play(1.0f, 0.0f, 0.0f, true);
            mInstance.Stop();
            return mInstance;
        }

        public void Update()
        {
            // Once the pawn is deleted, only DeleteMe is raised and the play and stop flags are
            // left alone.
            if (mPawn.Deleted)
            {
                mDelete = true;
                return;
            }

            // Sets Play while the pawn is in "charge" and Stop otherwise. Neither flag is cleared
            // here, so both can end up true.
            if (mPawn.State == "charge")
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
