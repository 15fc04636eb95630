/*
 * Sets the volume of a looping sound from how far a pawn is from the camera and how visible the
 * pawn is. The volume falls linearly to silence at 2000 units and is multiplied by the pawn's
 * alpha. A pawn that is not drawn mutes the sound, and a deleted pawn flags the unit for removal
 * through DeleteMe.
 */
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
	class BigTankSoundLogic : SoundLogicUnit
	{
		bool mDelete = false;
		bool mPaused = false;
		float mVolume = 1;
		float mPitch = 0;
		bool mPlay = false;
		bool mStop = false;

		RomneyPawn mPawn;
		TelneRia.Engine.Camera mCamera;

		public BigTankSoundLogic(RomneyPawn mBus, TelneRia.Engine.Camera mCamera)
		{
			mPawn = mBus;
			this.mCamera = mCamera;
		}

		public bool Play { get { return mPlay; } set { mPlay = value; } }
		public bool Stop { get { return mStop; } set { mStop = value; } }
		public bool DeleteMe { get { return mDelete; } }
		public bool Paused { get { return mPaused; } }
		public float Volume { get { return mVolume; } }
		public float Pitch { get { return mPitch; } }

		public SoundEffectInstance Initalize(SoundEffect mSound)
		{
			// Starts the sound at full volume, zero pitch and centre pan, looping.
			return mSound.Play(1, 0, 0, true);
		}

		public void Update()
		{
			// This check comes first, so a pawn that is hidden and deleted is only muted, not
			// flagged for deletion.
			if (mPawn.mDraw == false)
			{
				mVolume = 0;
				return;
			}


			if (mPawn.Deleted)
			{
				mDelete = true;
				return;
			}

			Vector2 cD = (mCamera.Position - mPawn.mBodyGeometry.Position);
			// At 1000 units the distance ratio is 0.5, so the volume is 0.5 times the alpha; at
			// 2000 units or more it is 0.
			float cDistance = (cD).Length() / 2000;
            cDistance = MathHelper.Clamp(cDistance, 0, 1);

            mVolume = (1 - cDistance);
			mVolume *= mPawn.Alpha;
		}
	}
}
