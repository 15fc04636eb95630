using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework.GamerServices;
using TelneRia.Engine;
using Xunit;

// The engine keeps static state, so its runs never overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AngryBarry.Tests
{
    /// <summary>
    /// Each test keeps its scores in a folder of its own and leaves the game in trial mode.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected string mStorage = Path.Combine(Path.GetTempPath(), "angrybarry-" + Guid.NewGuid());

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", mStorage);
            Guide.SimulateTrialMode = true;
        }

        public void Dispose()
        {
            Guide.SimulateTrialMode = true;
            if (Directory.Exists(mStorage))
            {
                Directory.Delete(mStorage, true);
            }
        }
    }

    /// <summary>
    /// Starts the real engine as Program.Main does and feeds it a script through standard input.
    /// A script item is a stand-in input line ("N KEY ...", "N", "screen") or an Action, which runs
    /// between the lines that surround it so a test can look at the game mid-run.
    /// </summary>
    static class GameRun
    {
        // Logo and loading, the disclaimer and the intro (skipped with A) up to the start screen.
        public const string ToStartScreen = "480\n3 Space\n100\n3 Space\n100";
        // Start on controller 1 signs in and opens the main menu.
        public const string ToMainMenu = ToStartScreen + "\n5 F1\n100";
        // The chosen game, both story screens and act 1-1 (which loads the level's content) into
        // the Park.
        public const string MenuToPark = "3 Space\n100\n3 Space\n100\n3 Space\n100\n3 Space\n200";
        public const string ToPark = ToMainMenu + "\n" + MenuToPark;

        public static Engine Game;

        /// <summary>
        /// Runs the script to its end and returns everything the program printed.
        /// </summary>
        public static string Run(params object[] script)
        {
            TextWriter mOut = Console.Out;
            TextReader mIn = Console.In;
            StringWriter mPrinted = new StringWriter();
            Console.SetOut(mPrinted);
            Console.SetIn(new ScriptReader(script));
            try
            {
                Engine.mQuit = false;
                using (Game = new Engine())
                {
                    Game.Run();
                }
            }
            finally
            {
                Console.SetOut(mOut);
                Console.SetIn(mIn);
            }
            return mPrinted.ToString();
        }

        /// <summary>
        /// The line the given number of times, with the check run after each.
        /// </summary>
        public static object[] Repeat(int mTimes, string mLine, Action mCheck)
        {
            object[] mItems = new object[mTimes * 2];
            for (int i = 0; i < mItems.Length; i += 2)
            {
                mItems[i] = mLine;
                mItems[i + 1] = mCheck;
            }
            return mItems;
        }

        public static Dictionary<string, int> Settings
        {
            get { return (Dictionary<string, int>)Field(Game, "mSettings"); }
        }

        public static ResourceLibrary Resources
        {
            get { return (ResourceLibrary)Field(Game, "mResources"); }
        }

        public static string Screen
        {
            get
            {
                MenuManager mMenus = (MenuManager)Field(Game, "mMenus");
                return mMenus.Show ? Field(mMenus, "mCurrentScreen").GetType().Name : "level";
            }
        }

        public static Camera Camera
        {
            get { return (Camera)Field(Game, "mCamera"); }
        }

        public static AngryBarryLevel Level
        {
            get { return (AngryBarryLevel)((World)Field(Game, "mWorld")).GetLevel(); }
        }

        /// <summary>
        /// Raises a level event the way the level's own pawns and zones do.
        /// </summary>
        public static void Trigger(string mName)
        {
            Level.Trigger(mName, Settings, Camera, Resources);
        }

        public static object Field(object mOwner, string mName)
        {
            return mOwner.GetType().GetField(mName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mOwner);
        }

        class ScriptReader : TextReader
        {
            Queue<object> mItems = new Queue<object>();

            public ScriptReader(object[] mScript)
            {
                Add(mScript);
            }

            void Add(object[] mScript)
            {
                foreach (object mItem in mScript)
                {
                    if (mItem is object[])
                    {
                        Add((object[])mItem);
                    }
                    else if (mItem is string)
                    {
                        foreach (string mLine in ((string)mItem).Split('\n'))
                        {
                            mItems.Enqueue(mLine);
                        }
                    }
                    else
                    {
                        mItems.Enqueue(mItem);
                    }
                }
            }

            public override string ReadLine()
            {
                while (mItems.Count > 0)
                {
                    object mItem = mItems.Dequeue();
                    if (mItem is string)
                    {
                        return (string)mItem;
                    }
                    ((Action)mItem)();
                }
                return null;
            }
        }
    }
}
