/*
 * Keyframe timeline. A subclass is built with a frame count, registers eased scalar tracks with
 * AddScalar and named cues with AddFunction, each on one of 10 layers, then calls Update once per
 * tick after Play. Update fires the cues for the current frame through the overridable Functions
 * and advances one frame. GetScalar reads a layer's interpolated value at the current frame.
 * "stop" and "pause" cues hold the frame they fire on.
 */
using System;
using Microsoft.Xna.Framework;

namespace TelneRia.Engine
{
	public abstract class Movie
	{
		private int mTotalFrames = 10;

		private float mCurrentFrame;
		private bool mPlaying;
		private bool mPaused;
		private int mLastFrame;
		
		// mScalarStartValues, mScalarEndValues, mScalarEaseValues, mScalarStartFrames
		// and mScalarEndFrames all describe the variables used for interpolation
		private float[,] mScalarStartValues;
		private float[,] mScalarEndValues;
		private float[,] mScalarEaseValues;
		private int[,] mScalarStartFrames;
		private int[,] mScalarEndFrames;
		private int[] mScalars;

		// mFunctionValues are strings naming any functions the Movie may use to
		// supplement the Movies main scalar variables, mFunctionFrames
		// show the exact frames the functions are called 
		private string[,] mFunctionValues;
		private int[,] mFunctionFrames;
		private int[] mFunctions;


		public bool IsPlaying
		{
			get { return mPlaying; }
		}

		public bool IsPaused
		{
			get { return mPaused; }
		}

		public void Stop()
		{
			mPlaying = false;
		}

		public void Pause()
		{
			mPaused = true;
		}

		public int CurrentFrame
		{
			get { return (int)mCurrentFrame; }
		}

		public Movie(int mTotalFrames)
		{
			this.mTotalFrames = mTotalFrames;
			// Each layer has as many slots as the movie has frames, and layers run 0 to 9. Unused
			// slots keep frame 0 and a null name.
			mScalarStartValues = new float[10, mTotalFrames];
			mScalarEndValues = new float[10, mTotalFrames];
			mScalarEaseValues = new float[10, mTotalFrames];
			mScalarStartFrames = new int[10, mTotalFrames];
			mScalarEndFrames = new int[10, mTotalFrames];
			mFunctionValues = new string[10, mTotalFrames];
			mFunctionFrames = new int[10, mTotalFrames];
			mScalars = new int[10];
			mFunctions = new int[10];
		}

		public void AddScalar(float mStartValue, float mEndValue, int mStartFrame, int mEndFrame, float mEase, int mLayer)
		{
			// Appends to the layer's next free slot; once a layer holds mTotalFrames entries,
			// another add throws IndexOutOfRangeException.
			mScalarEaseValues[mLayer, mScalars[mLayer]] = mEase;
			mScalarStartValues[mLayer, mScalars[mLayer]] = mStartValue;
			mScalarEndValues[mLayer, mScalars[mLayer]] = mEndValue;
			mScalarStartFrames[mLayer, mScalars[mLayer]] = mStartFrame;
			mScalarEndFrames[mLayer, mScalars[mLayer]] = mEndFrame;
			mScalars[mLayer]++;
		}

		public void AddFunction(string mFunctionName, int mFrame, int mLayer)
		{
			mFunctionValues[mLayer, mFunctions[mLayer]] = mFunctionName;
			mFunctionFrames[mLayer, mFunctions[mLayer]] = mFrame;
			mFunctions[mLayer]++;
		}

		public void Play(int mStartFrame)
		{
			mLastFrame = 0;
			mCurrentFrame = mStartFrame;
			mPlaying = true;
			mPaused = false;
		}

		public void UnPause()
		{
			if (mPaused == true)
			{
				mLastFrame = (int)mCurrentFrame;
				mCurrentFrame++;
				mPlaying = true;
				mPaused = false;
			}
		}

		public void Update(int mTick)
		{
			if ((mPlaying == true) && (mPaused == false))
			{
				// test for function calls
				for (int functioncount = 0; functioncount < mTotalFrames; functioncount++)
				{
					// Every slot of every layer is scanned, used or not, so on frame 0 empty slots
					// also match and pass null to Functions; overrides must accept null.
					for (int layercount = 0; layercount < 10; layercount++)
					{
						if (mFunctionFrames[layercount, functioncount] == (int)mCurrentFrame)
						{
							Functions(mFunctionValues[layercount, functioncount]);
							// Stepping the frame back makes the increment below leave it on the
							// cue frame; later cues in the scan still fire this tick.
							if (mFunctionValues[layercount, functioncount] == "stop")
							{
								mPlaying = false;
								mCurrentFrame--;
							}
							if (mFunctionValues[layercount, functioncount] == "pause")
							{
								// Offsets the increment below; UnPause moves past this frame.
								mCurrentFrame--;
							}
						}
					}
				}
				mCurrentFrame++;
			}

			// movie has reached its end
			if (mCurrentFrame >= mTotalFrames)
			{
				// This clamp runs even when stopped or paused, so a Play start frame past the end
				// lands, not playing, on the last frame.
				mPlaying = false;
				mCurrentFrame = mTotalFrames - 1; 
			}
		}

		public virtual void Functions(string mFunctionName)
		{
			if (mFunctionName == "stop")
			{
				Stop();
			}
			if (mFunctionName == "pause")
			{
				Pause();
			}
		}

		public float GetScalar(int mLayer)
		{
			for (int scalercounter = 0; scalercounter < mTotalFrames; scalercounter++)
			{
				// The first slot whose range covers the current frame wins, so tracks added
				// earlier take priority where ranges overlap.
				if ((mScalarStartFrames[mLayer, scalercounter] <= mCurrentFrame) &&
					(mScalarEndFrames[mLayer, scalercounter] >= mCurrentFrame))
				{
					float mCurve = mScalarEaseValues[mLayer, scalercounter];
					float mStart = mScalarStartFrames[mLayer, scalercounter];
					float mEnd = mScalarEndFrames[mLayer, scalercounter];
					float mAbsoluteDistance = mEnd - mStart;
					// Progress t runs 0 to 1 over the range; a zero-length range counts as
					// finished. A non-negative ease gives t^ease and a negative one 1-(1-t)^-ease.
					// Over frames 0 to 10 at frame 5, with values 0 to 100, ease 2 gives 25 and
					// ease -2 gives 75.
					float mDecimalTime = mAbsoluteDistance > 0 ? (mCurrentFrame - mStart) / mAbsoluteDistance : 1;
					if (mDecimalTime > 1)
					{
						mDecimalTime = 1;
					}
					if (mCurve >= 0)
					{
						mDecimalTime = (float)Math.Pow(mDecimalTime, mCurve);
					}
					else
					{
						mDecimalTime = (float)Math.Pow(1f - mDecimalTime, -mCurve);
						mDecimalTime = 1f - mDecimalTime;
					}
					return MathHelper.Lerp(mScalarStartValues[mLayer, scalercounter], mScalarEndValues[mLayer, scalercounter], mDecimalTime);
				}
			}
			// -1 means no range covers the frame, which can't be told apart from a track value of
			// -1. At frame 0 an unused slot (0 to 0, values 0) matches first, returning 0 instead.
			return -1;
		}
	}
}
