/*
 * Runs the act 4-1 title screen. Initalize turns the configured vote total into a clamped count
 * and resets the screen state. On its first call, Update only asks for content to be loaded
 * through the settings dictionary. After that it watches the main controller and an optional
 * second controller for A, which starts level 3. Draw renders a scrolling background and the vote
 * count. DrawSecondary shows a pulsing press-A prompt, but only after Update has set mReady and
 * while nothing is loading.
 */
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
	internal class Act41Screen : BarryMenuScreen
	{
		private float mOptionScale = 1f;

		private float mTextScale0 = 0.7f;

		private float mTextScale1 = 0.7f;

		private float mTextScale2 = 0.7f;

		private float mTextScale3 = 0.7f;

		private Color mTextColor0 = Color.Gray;

		private Color mTextColor1 = Color.Gray;

		private Color mTextColor2 = Color.Gray;

		private Color mTextColor3 = Color.Gray;

		private int mVotes;

		private Texture2D mBackground;

		private Effect mColorEffect;

		private int mLifeTimer;

		private bool[] mButtons;

		private bool[] mLastButtons;

		private float mTimer;

		private int mCurrentOption;

		private bool mLoadData;

		private bool mReady;

		private int mDrawTimer;

		public Act41Screen()
		{
		}

		public override void Initalize(Dictionary<string, int> mSettings)
		{
			AudioManager.ClearRegistry();
			// Example: level_votes_4 = 500, player scores 120 and 80, and vote_scale 2 give (500 -
			// 200) * 2 = 600. The clamp below turns any negative result into 0.
			mVotes = mSettings["level_votes_4"];
			List<PlayerPawn> players = GameLogic.Players;
			// Only the first two entries of the player list are subtracted, and null entries are
			// skipped.
			if (players.Count > 0)
			{
				if (players[0] != null)
				{
					mVotes -= players[0].TotalScore;
				}
				if (players.Count > 1 && players[1] != null)
				{
					mVotes -= players[1].TotalScore;
				}
			}
			mVotes *= mSettings["vote_scale"];
			if (mVotes < 0)
			{
				mVotes = 0;
			}
			mTextScale0 = 0.7f;
			mTextScale1 = 0.7f;
			mTextScale2 = 0.7f;
			mTextScale3 = 0.7f;
			mTextColor0 = Color.Gray;
			mTextColor1 = Color.Gray;
			mTextColor2 = Color.Gray;
			mTextColor3 = Color.Gray;
			// Clearing mLoadData and mReady means that re-entering the screen repeats the load
			// request and hides the prompt until input is read again.
			mReady = false;
			mLoadData = false;
			mOptionScale = 0.7f;
			mCurrentOption = 0;
			base.Initalize(mSettings);
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			mBackground = mResources.GetTexture("menu_act_4-1");
			mColorEffect = mResources.GetEffect("ColorEffect");
			base.GetResources(mResources);
		}

		public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
		{
			// The first Update after Initalize only sets load_content to 4 and returns with no
			// screen change. Input is read from the second call on.
			if (!mLoadData)
			{
				mLoadData = true;
				mSettings["load_content"] = 4;
				mNewScreen = "";
				return;
			}
			mReady = true;
			int mainController = 0;
			mNewScreen = "";
			// When the key is absent, TryGetValue writes 0, so controller 0 is used.
			mSettings.TryGetValue("main_controller", out mainController);
			mLastButtons = mControllers[mainController].GetLastState();
			mButtons = mControllers[mainController].GetState();
			// A starts the game at level 3. The press is checked on the current state
			// only, not as a fresh edge.
			if (mButtons[(int)Buttons.A])
			{
				mNewScreen = "start_game";
				mSettings["new_level"] = 3;
			}
			int secondController = 0;
			mSettings.TryGetValue("second_controller", out secondController);
			// The second controller is read only for indices 0 to 3, so a value such as -1 turns
			// it off. Either controller pressing A gives the same result.
			if (secondController >= 0 && secondController <= 3)
			{
				mLastButtons = mControllers[secondController].GetLastState();
				mButtons = mControllers[secondController].GetState();
				if (mButtons[(int)Buttons.A])
				{
					mNewScreen = "start_game";
					mSettings["new_level"] = 3;
				}
			}
			// The prompt scale swings between 0.65 and 0.75 around 0.7. At 0.07 radians per
			// update, one full swing takes about 90 updates.
			mTextScale0 = (float)(Math.Cos(mTimer * 0.07f) / 20.0) + 0.7f;
			mTimer += 1f;
			mLifeTimer++;
		}

		public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
		{
			mSpriteBatch.GraphicsDevice.Clear(Color.White);
			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
			// The origin is the texture centre, so every copy is positioned by its middle.
			Vector2 origin = new Vector2(mBackground.Width, mBackground.Height) / 2f;
			mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f), Color.White, 0f, origin, new Vector2(1f), SpriteEffects.None);
			for (int i = 0; i < 4; i++)
			{
				// Each copy moves one width every 120 draws and wraps within the range -1 to 2.
				// For example, with mDrawTimer = 60, i = 1 gives 0.5 and i = 2 gives 1.5. The row
				// at 1.335 moves opposite to the row at -0.335 because the offset is added for one
				// and subtracted for the other.
				float offset = (i + mDrawTimer / 120f) % 3f - 1f;
				mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + offset, 1.335f), Color.White, 0f, origin, new Vector2(1f), SpriteEffects.FlipVertically);
				mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - offset, -0.335f), Color.White, 0f, origin, new Vector2(1f), SpriteEffects.FlipVertically);
			}
			DrawVotes(mVotes, mSpriteBatch, mCamera);
			base.Draw(mSpriteBatch, mCamera, mResources, mLoading);
			mSpriteBatch.End();
			// mDrawTimer counts Draw calls rather than updates, so the scroll speed follows the
			// draw rate.
			mDrawTimer++;
		}

		public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
		{
			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
			if (mReady && !mLoading)
			{
				// Dividing by 0.7 makes the prompt's resting size equal to mButtonScale, with a
				// pulse of about ±7%.
				mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0f, new Vector2(mTextScale0 / 0.7f) * mButtonScale, SpriteEffects.None);
			}
			mSpriteBatch.End();
			base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
		}
	}
}
