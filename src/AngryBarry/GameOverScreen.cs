/*
 * Runs the end-of-game screen. Initalize reads two settings flags and, when exactly one player
 * exists, scales that player's total score and adds it to the first scoreboard. The entry goes
 * under the signed-in gamer's tag or a fixed name, and the screen records whether the board
 * accepted it. Update saves the scoreboards once after an accepted score, then sends A or Back
 * from the main or second controller to the high-score screen or the main menu. Draw needs the
 * textures fetched in GetResources; it paints a background, scrolling flipped border strips, and
 * text and score chosen by the flags.
 */
using System.Collections.Generic;
using TelneRia.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AngryBarry
{
    class GameOverScreen : BarryMenuScreen
    {
        float mLifeTimer = 0;

        bool[] mButtons;
        bool[] mLastButtons;

        List<PlayerPawn> mPlayers;
        Texture2D mBackground;

        Texture2D mTimeText;
        Texture2D mTextFail;
        Texture2D mGameOver;

        /// <summary>
        /// Set when the "enough_votes_scored" setting is -1; it selects the layout in Draw that
        /// adds the failure text below a raised title.
        /// </summary>
        bool mNotEnoughVotes;
        /// <summary>
        /// Set when "two_player" is 1; in that case Draw shows no score in either layout.
        /// </summary>
        bool mTwoPlayer;

        /// <summary>
        /// Only assigned when exactly one player exists, so for any other count it keeps whatever
        /// value it last had.
        /// </summary>
        int mScore;
        /// <summary>
        /// True when AddScore reported the score as entered on the board; it both triggers the save
        /// in Update and picks the high-score screen as the exit.
        /// </summary>
        bool mNewHighScore;
        bool mSaved = false;

        /// <summary>
        /// Counts Draw calls since Initalize and drives the scroll position of the border strips.
        /// </summary>
        int mDrawTimer;

        public override void GetResources(ResourceLibrary mResources)
        {
            mBackground = mResources.GetTexture("menu_empty");
            mTextFail = mResources.GetTexture("text_fail");
            mGameOver = mResources.GetTexture("text_game_over");

            base.GetResources(mResources);
        }

        public override void Initalize(Dictionary<string, int> mSettings)
        {
            mDrawTimer = 0;

            mLifeTimer = 0;
            AudioManager.SetSong(0);

            mPlayers = GameLogic.Players;

            mSaved = false;
            mNewHighScore = false;
            // The dictionary indexer throws if a key is absent, so these keys must already be in
            // the settings before this screen initialises.
            mNotEnoughVotes = mSettings["enough_votes_scored"] == -1;
            mTwoPlayer = mSettings["two_player"] == 1;

            if (mPlayers.Count == 1)
            {
                // Example: a total score of 12 with "vote_scale" 10 stores 120.
                mScore = mPlayers[0].TotalScore * mSettings["vote_scale"];
                int score = mPlayers[0].TotalScore * mSettings["vote_scale"];
                ScoreBoard board = ScoreBoardManager.mScoreBoards[0];
                if(MenuScreen.gamer !=null)
                    mNewHighScore = board.AddScore(MenuScreen.gamer.Gamertag, score);
                else
                    mNewHighScore = board.AddScore("ANGRY BARRY", score);
            }

            base.Initalize(mSettings);
        }

        public override void Update(List<ControlManager> mControllers, Dictionary<string, int> mSettings, ResourceLibrary mResources, out string mNewScreen)
        {
            mNewScreen = "";

            int controller;
            // If the key is missing, TryGetValue writes 0, so controller 0 is used.
            mSettings.TryGetValue("main_controller", out controller);
            bool[] buttons = mControllers[controller].GetState();

            // The mSaved guard limits the save to the first Update after an accepted score,
            // instead of every frame.
            if(mNewHighScore && !mSaved)
            {
                ScoreBoardManager.FileIO("save", mSettings);
                mSaved = true;
            }

            if (buttons[(int)Buttons.A] || buttons[(int)Buttons.Back])
            {
                if(!mNewHighScore)
                    mNewScreen = "main_menu_screen";
                else
                    mNewScreen = "high_scores_screen";
            }

            // TryGetValue overwrites the initialiser and yields 0 when the key is absent; a value
            // outside 0..3, such as -1, skips the second controller entirely.
            int controller2 = 0;
            mSettings.TryGetValue("second_controller", out controller2);

            if (controller2 >= 0 && controller2 <= 3)
            {
                mLastButtons = mControllers[controller2].GetLastState();
                mButtons = mControllers[controller2].GetState();
                // Both controllers assign the same destination, so it makes no difference which
                // one pressed first.
                if (mButtons[(int)Buttons.A] || mButtons[(int)Buttons.Back])
                {
                    if(!mNewHighScore)
                        mNewScreen = "main_menu_screen";
                    else
                        mNewScreen = "high_scores_screen";
                }
            }

            mLifeTimer++;
        }

        public override void Draw(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mResources, bool mLoading)
        {
            mSpriteBatch.GraphicsDevice.Clear(Color.White);
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            // The texture midpoint is used as the draw origin, so each position names where the
            // image's centre goes.
            Vector2 center = new Vector2(mBackground.Width, mBackground.Height) / 2;
            mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(.5f), Color.White, 0, center, new Vector2(1), SpriteEffects.None);

            for (int i = 0; i < 4; i++)
            {
                // The offset cycles through -1 up to 2 over 360 Draw calls, then wraps. Example:
                // mDrawTimer 60 and i = 1 give (1.5 % 3) - 1 = 0.5.
                float offset = (i + (float)mDrawTimer / 120.0f) % 3.0f - 1.0f;
                // The two rows sit just past the bottom and top of the screen, and the bottom row
                // uses the negated offset, so the rows move in opposite directions.
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(.5f + offset, 1.335f), Color.White, 0, center, new Vector2(1), SpriteEffects.FlipVertically);
                mCamera.DrawUI(mSpriteBatch, mBackground, new Vector2(.5f - offset, -0.335f), Color.White, 0, center, new Vector2(1), SpriteEffects.FlipVertically);
            }

            if (mNotEnoughVotes)
            {
                mCamera.DrawUICenter(mSpriteBatch, mGameOver, new Vector2(.5f, .28f), Color.White, 0, new Vector2(1), SpriteEffects.None);
                mCamera.DrawUICenter(mSpriteBatch, mTextFail, new Vector2(.5f, .5f), Color.White, 0, new Vector2(1), SpriteEffects.None);

                if (!mTwoPlayer)
                    mCamera.DrawDigitsCenter(mSpriteBatch, mScore, GameLogic.mDigitSet, new Vector2(.5f, .7f), 0.058f, .6f, Color.White);
            }
            else
            {
                mCamera.DrawUICenter(mSpriteBatch, mGameOver, new Vector2(.5f, .45f), Color.White, 0, new Vector2(1), SpriteEffects.None);
                if (!mTwoPlayer)
                    mCamera.DrawDigitsCenter(mSpriteBatch, mScore, GameLogic.mDigitSet, new Vector2(.5f, .6f), 0.058f, .6f, Color.White);
            }

            // Called before End, so anything the base draws with this batch joins the same batch.
            base.Draw(mSpriteBatch, mCamera, mResources, mLoading);
            mSpriteBatch.End();

            mDrawTimer++;
        }
    }
}
