/*
 * Drives the real engine with scripted key input from boot to the start screen and through the
 * main menu. Each test then checks the outcome in two ways: in the printed draw log, and in the
 * engine's private fields, which it reads by reflection. Each test runs one script through
 * GameRun.Run, which sets GameRun.Game, so every field read must come after the run. A "screen"
 * line in a script prints the current frame's draws after a "screen:" marker, and LastScreen and
 * the Split calls use that marker to cut the log into frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using Xunit;

namespace AngryBarry.Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// The draws printed by the last "screen" line.
        /// </summary>
        static string LastScreen(string mPrinted)
        {
            return mPrinted.Substring(mPrinted.LastIndexOf("screen:"));
        }

        [Fact]
        public void StartUpLoadsTheContentAndReachesTheStartScreen()
        {
            string mPrinted = GameRun.Run(GameRun.ToStartScreen, "screen");

            Assert.Equal("StartMenuScreen", GameRun.Screen);
            Assert.Contains("texture=Menus/press_start_box", LastScreen(mPrinted));
            Assert.Contains("texture=Menus/text_title", LastScreen(mPrinted));
            // Every static texture and the font came in through the loader threads.
            List<Texture2D> mTextures = (List<Texture2D>)GameRun.Field(GameRun.Resources, "mTextureData");
            List<int> mSets = (List<int>)GameRun.Field(GameRun.Resources, "mTextureSetIDs");
            Assert.True(mTextures.Count > 100);
            // An entry whose set ID is 0 must already hold a texture; an entry of any other set
            // may still be null at the start screen.
            for (int i = 0; i < mTextures.Count; i++)
            {
                Assert.True(mSets[i] != 0 || mTextures[i] != null);
            }
            Assert.NotNull(GameRun.Resources.GetFont(0));
            Assert.Equal(-1, GameRun.Settings["load_content"]);
        }

        [Fact]
        public void StartOnAControllerSignsItsPlayerInAndPromptsForStorage()
        {
            // F5 is the second controller's start key here, so the assertions expect
            // main_controller 1 and PlayerIndex.Two, which shows that the setting holds the
            // zero-based controller index.
            string mPrinted = GameRun.Run(GameRun.ToStartScreen, "5 F5\n100", "screen");

            Assert.Equal(1, GameRun.Settings["main_controller"]);
            Assert.Equal(PlayerIndex.Two, MenuScreen.gamer.PlayerIndex);
            Assert.Equal("MainMenuScreen", GameRun.Screen);
            Assert.Equal(PlayerIndex.Two, Engine.mStorageManager.PlayerToPrompt);
            Assert.NotNull(Engine.mStorageManager.Device);
            Assert.Contains("texture=GamerPicture", LastScreen(mPrinted));
        }

        [Fact]
        public void MainMenuLoadsTheStoredScoresAndStepsToHighScores()
        {
            // The file goes where the game reads it: the AngryBarryScores4 container under this
            // test's storage root. It holds an XML-serialized GameScore array of ten entries,
            // scored 1000 down to 991.
            string mFolder = Path.Combine(mStorage, "AngryBarryScores4");
            Directory.CreateDirectory(mFolder);
            GameScore[] mStored = new GameScore[10];
            for (int i = 0; i < 10; i++)
            {
                mStored[i] = new GameScore("Stored " + i, 1000 - i, new DateTime(2020, 1, 1));
            }
            using (FileStream mFile = File.Create(Path.Combine(mFolder, "barryscores.xml")))
            {
                new XmlSerializer(typeof(GameScore[])).Serialize(mFile, mStored);
            }

            // Three frames are printed: the fresh menu, the menu after the moves (Down, Down, Up,
            // Down, a net two steps down), and the high scores screen after Space. The return
            // after F2 prints nothing and is checked through GameRun.Screen.
            string mPrinted = GameRun.Run(GameRun.ToMainMenu, "screen", "3 Down\n5\n3 Down\n5\n3 Up\n5\n3 Down\n5", "screen",
                "3 Space\n100", "screen", "3 F2\n100");

            // Element 0 is the output before the first marker, so mScreens[1] to mScreens[3] are
            // the three printed frames in order.
            string[] mScreens = mPrinted.Split("screen:");
            // While in trial the menu has five entries, Buy among them; two steps down (and one
            // back and forth) select the high scores entry.
            Assert.Contains("texture=Menus/text_buy", mScreens[1]);
            Assert.Contains("texture=Menus/text_options pos=(960,532.8) color=(255,255,255,255)", mScreens[2]);
            Assert.Contains("\"Stored 0\"", mScreens[3]);
            Assert.Contains("\"1000\"", mScreens[3]);
            // Loading keeps the stored order, so the lowest of the ten, 991, stays last at index
            // 9.
            Assert.Equal("Stored 9", ScoreBoardManager.mScoreBoards[0].GetScores()[9].Name);
            // Back on the high scores screen returns to the menu.
            Assert.Equal("MainMenuScreen", GameRun.Screen);
        }

        [Fact]
        public void BuyOpensTheMarketplaceAndTheGameStaysInTrial()
        {
            // Three steps down from the first entry reach Buy in the trial menu. Space then opens
            // the marketplace, which in this run buys nothing.
            string mPrinted = GameRun.Run(GameRun.ToMainMenu, "3 Down\n5\n3 Down\n5\n3 Down\n5\n3 Space\n100", "screen");

            Assert.Contains("marketplace: opened for Player1; nothing bought", mPrinted);
            Assert.True(Guide.IsTrialMode);
            Assert.Equal("MainMenuScreen", GameRun.Screen);
            Assert.Contains("texture=Menus/text_buy", LastScreen(mPrinted));
        }

        [Fact]
        public void TheFullGameHasNoBuyEntry()
        {
            // This is set before the run so the menu is built for the full game; Dispose puts
            // trial mode back afterwards.
            Guide.SimulateTrialMode = false;

            string mPrinted = GameRun.Run(GameRun.ToMainMenu, "screen");

            Assert.DoesNotContain("text_buy", LastScreen(mPrinted));
            Assert.Contains("texture=Menus/text_exit pos=(960,583.2)", LastScreen(mPrinted));
        }

        [Fact]
        public void ExitEndsTheProgram()
        {
            // One step up from the first entry wraps round to Exit, the last entry.
            string mPrinted = GameRun.Run(GameRun.ToMainMenu, "3 Up\n5\n3 Space\n100", "screen");

            Assert.True(Engine.mQuit);
            // The game quits before the trailing "screen" line is read, so no frame is printed.
            Assert.DoesNotContain("screen:", mPrinted);
        }
    }
}
