/*
 * Defines the lifecycle every menu screen overrides: Initalize, GetResources, PreUpdate, Update
 * (which reports a new screen name), Draw and DrawSecondary, each a no-op by default. Static
 * fields hold the signed-in gamer and profile shared by all screens. The derived base class sets
 * song 0 and loads the font, prompt textures and UI sound IDs. Its Draw pulses the loading text
 * while mLoading is set and shows the gamer picture when a gamer is signed in; DrawVotes renders a
 * vote label with a number beside it.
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


namespace TelneRia.Engine
{
	abstract class MenuScreen
	{
		public MenuScreen() { }

		/// <summary>
		/// The values index the controller state arrays, so (int)Buttons.A is 4.
		/// </summary>
		protected enum Buttons
		{
			Up, Down, Left, Right, A, B, Start, Back, X, RightTrigger, Y
		};

		/// <summary>
		/// These are static, so one signed-in gamer and profile is shared by every screen instance.
		/// </summary>
		public static SignedInGamer gamer = null;
		protected static Texture2D mGamerPicture;
		protected static GamerProfile mGamerProfile;
		public static int mGamerID = -1;

		public virtual void Initalize(Dictionary<string, int> mSettings) { }

		public virtual void PreUpdate(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources) { }
		/// <summary>
		/// By default the new screen name is the empty string.
		/// </summary>
		public virtual void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen) { mNewScreen = ""; }

		public virtual void GetResources(ResourceLibrary mResources) { }

		public virtual void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading) { }
		public virtual void DrawSecondary(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading) { }

        
	}

	abstract class BarryMenuScreen : MenuScreen
	{
		private float mLoadTimer;
		public BarryMenuScreen() { }

		public override void Initalize(Dictionary<string, int> mSettings)
		{
			// Screens that override Initalize without calling this keep their own song instead of
			// song 0.
			AudioManager.SetSong(0);
			
			mLoadTimer = 0;
			base.Initalize(mSettings);
		}


		protected SpriteFont g;

		protected int mSoundClick;
		protected int mSoundBack;
		protected int mSoundSelect;
		protected Texture2D mTextLoading;
		protected Texture2D mTextPressA;

		protected bool mShowLoading = true;

		/// <summary>
		/// A shared anchor for the loading text and the "press A" prompt.
		/// </summary>
		protected Vector2 mButtonPosition = new Vector2( 0.5f, 0.918f);
		protected Texture2D mTextVotes;

		
		protected float mButtonScale = 0.75f;

		public override void GetResources(ResourceLibrary mResources)
		{
			g = mResources.GetFont(0);

			mTextLoading = mResources.GetTexture("text_loading");
			mTextPressA = mResources.GetTexture("text_press_a");
			mTextVotes = mResources.GetTexture("text_vote");
			
			mSoundClick = mResources.GetSoundEffectID("ui_click");
			mSoundBack = mResources.GetSoundEffectID("ui_snap");
			mSoundSelect = mResources.GetSoundEffectID("ui_select");
			base.GetResources(mResources);
		}

		public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
		{
			base.Update(mControllers, mSettings, mResources, out mNewScreen);
		}

		float mLoadScale;
		public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
		{
			// The post-increment advances the timer on every draw; the first draw uses 0, giving
			// 0.75, and the value stays within 0.65–0.75.
			mLoadScale = ((float)Math.Cos(mLoadTimer++ * 0.07f) / 20) + 0.7f;


			if (mShowLoading && mLoading)
			{
				Vector2 cNudge = new Vector2(0.005f, 0);

				// At the peak the scale is 0.75 / 0.7 × 0.75 ≈ 0.80, shifted 0.005 right of the
				// button anchor.
				mCamera.DrawUICenter(mSpriteBatch, mTextLoading, mButtonPosition + cNudge, Color.White, 0, new Vector2(mLoadScale / 0.7f) * mButtonScale, SpriteEffects.None);
			}

			// Depends on mGamerProfile being set whenever gamer is non-null, because only gamer is
			// checked before its picture is used.
			if (MenuScreen.gamer != null)
			{
				Vector2 cNudge = new Vector2(0.87f, 0.14f);
				mCamera.DrawUI(mSpriteBatch, mGamerProfile.GamerPicture, cNudge, Color.White, 0, new Vector2(), new Vector2(1), SpriteEffects.None);
			}

			base.Draw(mSpriteBatch, mCamera, mResources, mLoading);

		}

		/// <summary>
		/// The label is centred at 0.625 and the digits start at 0.665 on the same row, using the
		/// shared digit set.
		/// </summary>
		protected virtual void DrawVotes(int mVotes, SpriteBatch mSpriteBatch, Camera mCamera)
		{
			mCamera.DrawUICenter(mSpriteBatch, mTextVotes, new Vector2(0.625f, 0.75f), Color.White, 0, new Vector2(1), SpriteEffects.None);
			mCamera.DrawDigits(mSpriteBatch, mVotes, AngryBarry.GameLogic.mDigitSet, new Vector2(0.665f, 0.75f), 0.058f, 0.6f, Color.White);
		}


		
	}

}
