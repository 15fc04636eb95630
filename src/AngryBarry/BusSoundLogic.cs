/*
 * Computes the looping engine sound level of a bus pawn. Each Update fades the volume with the
 * camera's distance from the bus, raises it while the bus is held and scales it by the pawn's
 * alpha. Once the pawn freezes or fades out, it flags itself for deletion and marks the engine
 * stopped.
 */
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class BusSoundLogic : SoundLogicUnit
    {
        float mVolume = 1.0f;
        bool mDelete;
        bool mPaused;
        bool mPlay = false;
        bool mStop = false;

        BusPawn mPawn;
        Camera mCamera;
        float mPitch;
        public BusSoundLogic(BusPawn mBus, Camera mCamera)
        {
            mPawn = mBus;
            this.mCamera = mCamera;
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
        public bool DeleteMe { get { return mDelete; } }
        public bool Paused { get { return mPaused; } }
        public float Volume { get { return mVolume; } }
        public float Pitch { get { return mPitch; } }
        public SoundEffectInstance Initalize(SoundEffect mSound)
        {
            // Starts playback at full volume, zero pitch and centered pan with looping on, and
            // returns the playing instance.
            return mSound.Play(1, 0, 0, true);
        }
        public void Update()
        {
            if (mPawn.Frozen)
            {
                mDelete = true;
                mPawn.mEngineStopped = true;
                return;
            }

            if (mPawn.Alpha < 0.01f)
            {
                mDelete = true;
                mPawn.mEngineStopped = true;
                return;
            }

            if (!mPawn.Held)
            {
                Vector2 mCameraPath = mCamera.Position - mPawn.mBodyGeometry.Position;

                // Volume falls linearly to zero over 2000 units: at 500 units the delta is 0.25
                // and the volume 0.75; at 2000 or more it is 0.
                float mVolumeDelta = mCameraPath.Length() / 2000f;

                mVolumeDelta = MathHelper.Clamp(mVolumeDelta, 0f, 1.0f);

                mVolume = 1.0f - mVolumeDelta;
            }
            else
            {
                mVolume = 2f;
            }

            // Applied in both branches, so a held bus at alpha 0.5 ends at 1.0, and a free bus 500
            // units away at alpha 0.5 ends at 0.375.
            mVolume *= mPawn.Alpha;
        }
    }
}
