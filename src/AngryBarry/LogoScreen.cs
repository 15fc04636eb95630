/*
 * Shows a splash screen on a white background: a logo fades in and grows while a sound plays, and
 * after about 300 updates the screen asks to move on to "loading_screen". LogoMovie holds the
 * keyframes, with channel 0 driving the logo's alpha and channel 1 its scale, which Draw reads
 * each frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;

namespace AngryBarry
{
    class LogoScreen : BarryMenuScreen
    {
        
        Texture2D mTitle;
        Effect mColorEffect;
        int mLifeTimer = 0;
        Movie mLogoAnimator;
        float mTimer;
        int mCurrentOption;

        public LogoScreen()
        {

        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            // Each Initalize builds a fresh movie from frame 0, so the animation restarts whenever
            // the screen is entered.
            mLogoAnimator = new LogoMovie();
            mLogoAnimator.Play(0);
            base.Initalize(mSettings);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources); ;
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mNewScreen = "";
            // Checked before incrementing, so the request first appears on the 302nd update and
            // repeats every update until the manager switches; MenuManager stops calling Update
            // while its fade plays.
            if (mTimer > 300)
            {
                mNewScreen = "loading_screen";
            }

            mLogoAnimator.Update(1);

            mTimer++;
            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {

            // The logo texture is read from GameLogic on every draw.
            mTitle = GameLogic.mLogoGraphic;
            mSpriteBatch.GraphicsDevice.Clear(Color.White);

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            // Channel 0 runs from 0 to 1, mapped here to alpha 0 to 255.
            byte mAlpha = (byte)(mLogoAnimator.GetScalar(0) * 255);
            float mScale = mLogoAnimator.GetScalar(1);

            // Using half the texture size as origin centres the logo on the position passed to
            // DrawUI.
            Vector2 mOffset = new Vector2(mTitle.Width, mTitle.Height) / 2;

            mCamera.DrawUI(mSpriteBatch, mTitle, new Vector2(0.5f, 0.43f), new Color(255, 255, 255, mAlpha), 0, mOffset, new Vector2(mScale), SpriteEffects.None);
            mSpriteBatch.End();


        }

        private class LogoMovie : Movie
        {
            public LogoMovie()
                : base(180)
            {
                // Alpha stays 0 for frames 0 to 20, rises to 1 by frame 120, then holds until the
                // end at 180.
                AddScalar(0, 0, 0, 20, 1, 0);
                AddScalar(0, 1, 20, 25 + 95, 2, 0);
                
                AddScalar(1, 1, 25 + 95, 180, 1, 0);


                // Scale stays 0.7 until frame 20, grows to 1.1 by frame 120, settles to 1.0 by
                // frame 160 and holds after that.
                AddScalar(0.7f, 0.7f, 0, 20, 1, 1);
                AddScalar(0.7f, 1.1f, 20, 25 + 95, -4, 1);
                AddScalar(1.1f, 1.0f, 25 + 95, 25 + 135, 2, 1);
                AddScalar(1, 1, 25 + 135, 180, 1, 1);

                // The start sound plays at frame 100, while the alpha is still rising.
                AddFunction("sound", 100+0, 0);
                AddFunction("", 100+1, 0);
            }

            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "sound")
                {
                    GameLogic.mStartSound.Play();
                }
                base.Functions(mFunctionName);
            }
        }
    }
}
