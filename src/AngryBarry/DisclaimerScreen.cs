/*
 * Shows a disclaimer image and waits for Start, A or X on any controller, then requests
 * intro_screen. GetResources loads the image that Draw uses, and Initalize resets the counters.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using TelneRia;
using TelneRia.Engine;

namespace AngryBarry
{
    class DisclaimerScreen : BarryMenuScreen
    {

        float mLifeTimer = 0.0f;

        bool[] mButtons;
        bool[] mLastButtons;

        Texture2D mScreen;

        public DisclaimerScreen() : base()
        {


        }

        public override void GetResources(ResourceLibrary mResources)
        {

            mScreen = mResources.GetTexture("menu_disclaimer");

            base.GetResources(mResources);
        }

        int mCounter;

        public override void Initalize(Dictionary<string, int> mSettings)
        {

            mCounter = 0;

            mLifeTimer = 0.0f;

            base.Initalize(mSettings);

        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {

            mNewScreen = "";

            // Each controller in the list is checked, and any one pressing Start, A or X switches
            // screens.
            for (int i = 0; i < mControllers.Count; i++)
            {

                bool[] mButtons = mControllers[i].GetState();

                if (mButtons[(int)Buttons.Start] || mButtons[(int)Buttons.A] || mButtons[(int)Buttons.X])
                    mNewScreen = "intro_screen";

            }

            mLifeTimer++;

        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {

            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // The image is centred at scale 0.8 over the white clear.
            mCamera.DrawUICenter(mSpriteBatch, mScreen, new Vector2(0.5f), Color.White, 0.0f, new Vector2(0.8f), SpriteEffects.None);


            mSpriteBatch.End();

        }

    }
}
