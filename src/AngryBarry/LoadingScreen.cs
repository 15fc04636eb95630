/*
 * Shows the start-up loading screen. The first Update sets "load_content" to 0, which the engine's
 * next Update sees and answers by loading content. Once mTimer passes 5 the screen moves to the
 * disclaimer, or to the intro screen on Xbox outside trial mode. Draw shows the loading graphic at
 * a gently wobbling scale, moving only after the load request.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class LoadingScreen : BarryMenuScreen
    {
        Texture2D mTitle;
        Effect mColorEffect;

        int mLifeTimer;
        bool mLoading = false;

        /// <summary>
        /// Counts Update calls and is not reset by Initalize. Example: the load request happens on
        /// the first Update, and the switch happens on the seventh, the first whose check sees
        /// mTimer at 6.
        /// </summary>
        float mTimer;
        bool mContentLoaded = false;

        float mAngle = 0;

        public LoadingScreen()
        {
            mShowLoading = false;
        }
        
        public override void Initalize(Dictionary<string, int> mSettings)
        {
            mShowLoading = false;
            mContentLoaded = false;
            mLoading = false;
            mAngle = 0;
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);

        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mNewScreen = "";

            // The mContentLoaded flag makes the load request fire once per Initalize. The timer is
            // only checked on later Updates.
            if (!mContentLoaded)
            {
                mSettings["load_content"] = 0;
                mContentLoaded = true;
            }
            else if (mTimer > 5)
            {
                if (Engine.mXBox)
                {
                    if (Guide.IsTrialMode)
                    {
                        mNewScreen = "disclaimer";
                    }
                    else
                    {
                        mNewScreen = "intro_screen";
                    }
                }
                else
                {
                    mNewScreen = "disclaimer";
                }
            }

            mTimer++;

            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            float f = (float)Math.Sin(mAngle);
            // Two sines at slightly different rates keep the X and Y scales out of step, each
            // within ±0.05 of 0.8; the X scale uses VertOffset and the Y scale uses HorizOffset.
            float HorizOffset = (float)Math.Sin(mAngle * .9f) * .05f;
            float VertOffset = (float)Math.Sin(mAngle * 1.07f) * .05f;
            // The angle advances 5 degrees per Draw only after the load request, so the graphic
            // stays still until then.
            if (mContentLoaded)
                mAngle += MathHelper.ToRadians(5);

            // The graphic is fetched from GameLogic every frame, so the latest one assigned there
            // is always shown.
            mTitle = GameLogic.mLoadingGraphic;

            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            Vector2 center = new Vector2(mTitle.Width, mTitle.Height) / 2;

            mCamera.DrawUI(mSpriteBatch, mTitle, new Vector2(.5f, .5f), new Color(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue), 0, center, new Vector2(0.8f + VertOffset, 0.8f + HorizOffset), SpriteEffects.None);

            mSpriteBatch.End();
        }
    }
}
