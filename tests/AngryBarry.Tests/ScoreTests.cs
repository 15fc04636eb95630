/*
 * Checks the high score board at three levels: a full game played until game over, saving and
 * loading the board file with trial mode on and off, and the insertion rule of a lone ScoreBoard.
 * The first two run the engine through GameRun and then use the static ScoreBoardManager, whose
 * first board is the one the game shows and saves. The last test builds its board directly and
 * needs no engine.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using TelneRia.Engine;
using Xunit;

namespace AngryBarry.Tests
{
    public class ScoreTests : GameTest
    {
        string mScoresFile;

        public ScoreTests()
        {
            // This is the file the game saves to under this test's own storage root; the
            // assertions read it back.
            mScoresFile = Path.Combine(mStorage, "AngryBarryScores4", "barryscores.xml");
        }

        [Fact]
        public void GameOverFilesTheScoreUnderTheGamertagSavesItAndShowsTheBoard()
        {
            Guide.SimulateTrialMode = false;

            // The action runs once the Park is reached and forces game over with a score of 30,
            // which the board later holds as 300. The 600 frames give the game over screen time to
            // appear before Space moves on to the high scores.
            string mPrinted = GameRun.Run(GameRun.ToPark,
                (Action)(() => { GameLogic.Players[0].SetScore(30); GameLogic.Players[0].Health = -1; }),
                "600",
                (Action)(() => Assert.Equal("GameOverScreen", GameRun.Screen)),
                "3 Space\n100", "screen");

            GameScore mBest = ScoreBoardManager.mScoreBoards[0].GetScores()[0];
            Assert.Equal(MenuScreen.gamer.Gamertag, mBest.Name);
            Assert.Equal(300, mBest.Score);
            Assert.Contains("<Name>" + mBest.Name + "</Name>", File.ReadAllText(mScoresFile));
            Assert.Equal("HighScoresScreen", GameRun.Screen);
            // The new entry is highlighted in orange.
            Assert.Contains("\"" + mBest.Name + "\" pos=(192,144) color=(255,165,0,255)", mPrinted);
        }

        [Fact]
        public void TrialModeBlocksTheSaveButTheFullGameSavesAndLoadsBack()
        {
            GameRun.Run(GameRun.ToMainMenu);
            ScoreBoardManager.mScoreBoards[0].AddScore("Saved", 5000);

            // In trial mode the save writes nothing, so the file must not exist yet.
            ScoreBoardManager.FileIO("save", GameRun.Settings);
            Assert.False(File.Exists(mScoresFile));

            Guide.SimulateTrialMode = false;
            ScoreBoardManager.FileIO("save", GameRun.Settings);
            // Initalize resets the boards, so the load below must restore the entry from the file
            // alone.
            ScoreBoardManager.Initalize();
            ScoreBoardManager.FileIO("load", GameRun.Settings);

            Assert.Equal("Saved", ScoreBoardManager.mScoreBoards[0].GetScores()[0].Name);
            Assert.Equal(5000, ScoreBoardManager.mScoreBoards[0].GetScores()[0].Score);
        }

        [Fact]
        public void TheBoardTakesOnlyScoresAboveItsLowestAndKeepsTenBestFirst()
        {
            ScoreBoard mBoard = new ScoreBoard();

            // A new board starts with ten default scores, 100 down to 10 as these asserts imply.
            // An equal score of 10 is rejected. A score of 55 goes in at index 5, after 100 to 60,
            // which pushes 50 to index 6 and 20 to index 9 and drops 10.
            Assert.False(mBoard.AddScore("Tie", 10));
            Assert.True(mBoard.AddScore("New", 55));

            GameScore[] mScores = mBoard.GetScores();
            Assert.Equal(10, mScores.Length);
            Assert.Equal("New", mScores[5].Name);
            Assert.Equal(50, mScores[6].Score);
            Assert.Equal(20, mScores[9].Score);
        }
    }
}
