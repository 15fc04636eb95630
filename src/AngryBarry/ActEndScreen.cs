/*
 * Runs an end-of-act screen that waits for A and then asks to switch to "game_over_screen".
 * Initalize resets the prompt's scale and color and switches the song. Update polls the main
 * controller, and the second one only when its ID is 0 to 3, and pulses the prompt scale. Draw
 * clears to white, then draws the background plus two flipped, scrolling rows of copies and the
 * inherited loading and profile overlay in one sprite batch. DrawSecondary then draws the pulsing
 * "press A" prompt in its own batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using TelneRia.Engine;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AngryBarry
{
	class ActEndScreen : BarryMenuScreen
	{
		public ActEndScreen() { }

		/// <summary>
		/// Base Initalize is not called, so song 12 stays current instead of being replaced by song
		/// 0, and the inherited load timer is not reset here.
		/// </summary>
		public override void Initalize(Dictionary<string, int> mSettings)
		{
			mTextScale0 = 0.7f;
			mTextScale1 = 0.7f;
			mTextScale2 = 0.7f;
			mTextScale3 = 0.7f;
			
			mTextColor0 = Color.Gray;
			mTextColor1 = Color.Gray;
			mTextColor2 = Color.Gray;
			mTextColor3 = Color.Gray;

			mOptionScale = 0.7f;
			mCurrentOption = 0;
			AudioManager.SetSong(12);
			
		}

		bool[] mButtons;
		bool[] mLastButtons;
		
		Texture2D mBackground;
		Effect mColorEffect;
		float mTimer = 0;
		int mCurrentOption;
		float mOptionScale = 1;
		int mDrawTimer = 0;

		int mLifeTimer = 0;

		float mTextScale0 = 0.7f;
		float mTextScale1 = 0.7f;
		float mTextScale2 = 0.7f;
		float mTextScale3 = 0.7f;
		Color mTextColor0 = Color.Gray;
		Color mTextColor1 = Color.Gray;
		Color mTextColor2 = Color.Gray;
		Color mTextColor3 = Color.Gray;

		public override void GetResources(ResourceLibrary mResources)
		{
			mBackground = mResources.GetTexture("menu_act_end");
			mColorEffect = mResources.GetEffect("ColorEffect");
			base.GetResources(mResources);
		}

		public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
		{
			int cControllerID = 0;
			mNewScreen = "";
			// If the key is missing, TryGetValue leaves cControllerID at 0, so the first
			// controller is used.
			mSettings.TryGetValue("main_controller", out cControllerID);

			mLastButtons = mControllers[cControllerID].GetLastState();
			mButtons = mControllers[cControllerID].GetState();

						
			// This reacts to a held button, not only to a fresh press.
			if (mButtons[(int)Buttons.A]) // Press a
			{
				mNewScreen = "game_over_screen";
				
			}

			int cSecondControllerID = 0;
			mSettings.TryGetValue("second_controller", out cSecondControllerID);

			// IDs outside 0 to 3, such as -1, skip the second controller entirely; a missing key
			// gives 0, which then polls the first controller again.
			if (cSecondControllerID >= 0 && cSecondControllerID <= 3)
			{
				mLastButtons = mControllers[cSecondControllerID].GetLastState();
				mButtons = mControllers[cSecondControllerID].GetState();


				if (mButtons[(int)Buttons.A]) // Press a
				{
					mNewScreen = "game_over_screen";

				}
			}
			

			// Oscillates between 0.65 and 0.75 with a period of about 90 updates (2π / 0.07); at
			// mTimer 0 the cosine is 1, giving 0.75.
			mTextScale0 = ((float)Math.Cos(mTimer * 0.07f) / 20) + 0.7f;
			

			mTimer++;
			mLifeTimer++;
		}

		public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
		{
			mSpriteBatch.GraphicsDevice.Clear(Color.White);

			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

			Vector2 cOrigin = new Vector2(mBackground.Width, mBackground.Height) / 2;

			mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f), Color.White, 0, cOrigin, new Vector2(1), SpriteEffects.None);
			for(int i =0; i < 4; i++)
			{
				// Offsets lie in [-1, 2) and advance 1/120 per draw, wrapping every 360 draws; at
				// mDrawTimer 60 and i = 1 this gives 1.5 % 3 - 1 = 0.5.
				float cW = ((float)i + ((float)mDrawTimer / 120)) % 3 - 1;

				// The lower row moves by +cW and the upper row by -cW, so the two rows scroll in
				// opposite directions.
				mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f + cW, 1.335f), Color.White, 0, cOrigin, new Vector2(1), SpriteEffects.FlipVertically);
				mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(0.5f - cW, -0.335f), Color.White, 0, cOrigin, new Vector2(1), SpriteEffects.FlipVertically);
			}
			
			

			
			// The base draw adds the loading text and gamer picture into this open batch, so it
			// must come before End.
			base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

			mSpriteBatch.End();
			mDrawTimer++;
		}
		
		public override void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
		{
			mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

			// Dividing by 0.7 turns the 0.65–0.75 pulse into a factor of about 0.93–1.07; at its
			// peak the size is 0.75 / 0.7 × 0.75 ≈ 0.80.
			mCamera.DrawUICenter(mSpriteBatch, mTextPressA, mButtonPosition, Color.White, 0, new Vector2( mTextScale0 / 0.7f) * mButtonScale , SpriteEffects.None);


			mSpriteBatch.End();

			base.DrawSecondary(mSpriteBatch, mCamera, mResources, mLoading);
		}
		
	}
}
