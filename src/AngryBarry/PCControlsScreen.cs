/*
 * Shows a static PC controls image and returns to the start screen when the main controller
 * presses B or X. Update reports the next screen through its out parameter, where an empty string
 * means stay on this screen. Draw clears the screen to white and draws the image centred.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TelneRia.Engine;

namespace AngryBarry
{
     /// <summary>
     /// This menu screen controls any processing and displaying logic of the PC controll screen.
     /// </summary>
     class PCControlsScreen : BarryMenuScreen
     {
          Texture2D mScreen;

          float mLifeTimer = 0;

          int mCounter;

          public PCControlsScreen()
          {

          }

          public override void GetResources(ResourceLibrary mResources)
          {
               // Loads the controls image before the base class loads its own resources.
               mScreen = mResources.GetTexture("menu_pc_controls");

               base.GetResources(mResources);
          }

          public override void Initalize(Dictionary<string, int> mSettings)
          {
               mCounter = 0;
               mLifeTimer = 0;
               base.Initalize(mSettings);
          }

          bool[] mButtons;
          bool[] mLastButtons;


          /// <summary>
          /// Updates selection, and presses.
          /// </summary>
          public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
          {
               mNewScreen = "";

               int mController;

               // If the setting is missing, TryGetValue leaves the value at 0, so controller 0 is
               // read.
               mSettings.TryGetValue("main_controller", out mController);

               bool[] state = mControllers[mController].GetState();

               // Tests the current state only, so a held button requests the switch on every
               // update.
               if (state[(int)ControlManager.Buttons.B] || state[(int)ControlManager.Buttons.X])
               {
                    mNewScreen = "start_screen";
               }

               mLifeTimer++;

          }

          /// <summary>
          /// Draw screens.
          /// </summary>
          public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
          {
               mSpriteBatch.GraphicsDevice.Clear(Color.White);

               // Begins an XNA 3-style batch with alpha blending, deferred sorting and no state
               // saving.
               mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);


               // Draws the image centred at half of the UI area, scaled by 1.6.
               mCamera.DrawUICenter(mSpriteBatch, mScreen, new Vector2(0.5f), Color.White, 0, new Vector2(1.6f), SpriteEffects.None);

               mSpriteBatch.End();
          }

     }
}
