/*
 * Shows the first scoreboard as ten name and score rows. On Initalize the screen copies the
 * entries, takes the board's highlight flag and clears it on the board, and finds the latest entry
 * date. When the flag was set, Draw colours the rows carrying that date orange. Update returns to
 * the main menu on A, Start or Back from the main controller or a valid second controller.
 */
using System;
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AngryBarry
{
    class HighScoresScreen : BarryMenuScreen
    {
        bool[] mButtons;
        bool[] mLastButtons;

        List<PlayerPawn> mPlayers;

        SpriteFont mFont;

        Texture2D mBackground;

        int mLifeTimer;

        bool mHighlight;

        int mSoundGoal;
        int mSoundCoin;
        bool mScoreNoise;

        /// <summary>
        /// Draw reads entries 0 through 9, so the array returned by GetScores needs at least ten
        /// entries.
        /// </summary>
        GameScore[] mScores;

        DateTime mNewestScore;
        int mNewestScorePosition;

        public override void GetResources(ResourceLibrary mResources)
        {
            mFont = mResources.GetFont(0);

            base.GetResources(mResources);
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            mHighlight = false;

            mLifeTimer = 0;
            ScoreBoard board = ScoreBoardManager.mScoreBoards[0];

            mScores = board.GetScores();

            mHighlight = board.mHighlight;
            // Clearing the flag on the board means that reopening this screen shows no highlight
            // until the board sets the flag again.
            board.mHighlight = false;

            // One tick past DateTime's minimum, so any real date beats it. The strict comparison
            // keeps the earliest index when dates tie.
            mNewestScore = new DateTime(1);

            for (int i = 0; i < mScores.Length; i++)
            {
                if (mScores[i].Date > mNewestScore)
                {
                    mNewestScorePosition = i;
                    mNewestScore = mScores[i].Date;
                }
            }

            base.Initalize(mSettings);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mNewScreen = "";

            int controller;
            mSettings.TryGetValue("main_controller", out controller);
            bool[] buttons = mControllers[controller].GetState();

            if (buttons[(int)Buttons.A] || buttons[(int)Buttons.Start] || buttons[(int)Buttons.Back])
            {
                mNewScreen = "main_menu_screen";
            }

            // A missing key yields 0 and an index outside 0..3 skips the second controller.
            int controller2 = 0;
            mSettings.TryGetValue("second_controller", out controller2);

            if (controller2 >= 0 && controller2 <= 3)
            {
                mLastButtons = mControllers[controller2].GetLastState();
                mButtons = mControllers[controller2].GetState();
                if (mButtons[(int)Buttons.A] || mButtons[(int)Buttons.Start] || mButtons[(int)Buttons.Back])
                {
                    mNewScreen = "main_menu_screen";
                }
            }

            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.Black);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            float verticalCenter = 0.06f;


            for (int i = 0; i < 10; i++)
            {
                Color color = Color.White;
                // The match is on date, so every row sharing the newest timestamp turns orange,
                // not only the row at mNewestScorePosition.
                if (mHighlight && mScores[i].Date == mNewestScore)
                {
                    color = Color.Orange;
                }

                // Rows are 0.06 apart and centred on 0.5. Example: row 0 sits at 0.5 - 0.3 = 0.2,
                // row 5 at 0.5, and row 9 at 0.74.
                float offset = (i) * verticalCenter;
                offset -= (5) * verticalCenter;
                offset += 0.5f;

                Vector2 left = new Vector2(0.15f, offset);
                Vector2 right = new Vector2(0.7f, offset);

                mCamera.DrawFont(mSpriteBatch, mScores[i].Name, mFont, left, color);

                String score = "" + mScores[i].Score;

                mCamera.DrawFont(mSpriteBatch, score, mFont, right + new Vector2(0, -0) , color);

            }

            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);
            mSpriteBatch.End();
        }
    }
}
