/*
 * Runs the game's flow between levels, menus and effects, with all state in static fields.
 * Initalize registers levels, particle logic, settings keys and menu screens. InitalResources and
 * GetResources load assets and build the overlay movies, and then Update and Draw run once per
 * frame. The player list (filled by AddPlayer, emptied by Reset), the shared integer settings
 * dictionary, the shake and shockwave timers and a frame counter are read by several methods.
 * Gameplay code triggers effects through Shake, SetShockwave and the movie starters; Update
 * advances them one frame per call and Draw renders them. Initalize allocates the arrays that
 * GetResources fills, and GetResources creates the movies and render targets that Update and Draw
 * use, so that call order is required.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using TelneRia.Engine;

namespace AngryBarry
{

    /// <summary>
    /// Every member is static, so there is one shared game state and the abstract class is never
    /// instantiated.
    /// </summary>
    abstract class GameLogic
    {
        #region Test

        /// <summary>
        /// When true, Draw also calls World.TestDraw after the normal world pass; the non-Xbox
        /// branch of Initalize sets it back to false.
        /// </summary>
        static bool mTestDraw = false;

        #endregion
        #region Variables

        /// <summary>
        /// Kept from Initalize; the other methods take the settings dictionary as a parameter
        /// instead of reading this field.
        /// </summary>
        private static Dictionary<string,int> mGameSettings = null;

        /// <summary>
        /// Kept from Initalize; Update reads controllers from its own parameter instead.
        /// </summary>
        private static ControlManager[] mControlers = null;

        /// <summary>
        /// Index 0 is the first pawn added through AddPlayer and index 1 the second; the HUD, the
        /// score copy and the camera switch look only at these two slots.
        /// </summary>
        public static List<PlayerPawn> mPlayers = null;

        /// <summary>
        /// Ten digit textures where the index equals the digit, loaded in GetResources and handed
        /// to the Camera digit-drawing calls.
        /// </summary>
        public static Texture2D[] mDigitSet;

        /// <summary>
        /// Each value is an index into the bool arrays returned by ControlManager.GetState and
        /// GetLastState.
        /// </summary>
        private enum Buttons
        {
            Up = 0,
            Down = 1,
            Left = 2,
            Right = 3,
            A = 4,
            B = 5,
            Start = 6,
            Back = 7,
            X = 8,
            RightTrigger = 9,
            Y = 10,
        }

        /// <summary>
        /// Ten slots allocated in Initalize; GetResources loads slots 0 to 3, and DrawStats reads
        /// the slot matching the player index, which is 0 or 1.
        /// </summary>
        private static Texture2D[] mProfiles;

        #endregion
        #region Graphics

        /// <summary>
        /// Sized to the screen in GetResources: mGameDisplay receives the world image and mUITarget
        /// the HUD from DrawUI, and Draw composites both into the final target.
        /// </summary>
        private static RenderTarget2D mUITarget;
        private static RenderTarget2D mGameDisplay;

        /// <summary>
        /// mShockwave distorts the world image around a point; mColorEffect wraps the HUD pass.
        /// </summary>
        private static Effect mShockwave;
        private static Effect mColorEffect;

        /// <summary>
        /// Set when player one drops below zero health in a two-player game, and cleared once the
        /// camera has been moved to player two.
        /// </summary>
        private static bool mPlayer2Camera = false;

        public static List<PlayerPawn> Players
        {
            get { return mPlayers; }
        }
        #endregion
        #region Utility

        /// <summary>
        /// Used only for the random shake offsets in Draw.
        /// </summary>
        private static Random mRandom;

        /// <summary>
        /// Incremented once per Update; drives the blinking tests (modulo 10 and 16) and the
        /// instructions pause timeout, and is held at 0 while the instructions movie plays
        /// unpaused.
        /// </summary>
        private static int mCounter;

        /// <summary>
        /// Base vote quota for each of the four levels; NewGame turns them into running totals
        /// stored as level_votes_1 to level_votes_4.
        /// </summary>
        private static int mVotes0 = 4000;
        private static int mVotes1 = 4000;
        private static int mVotes2 = 4000;
        private static int mVotes3 = 4000;


        #endregion
        #region Shake

        /// <summary>
        /// Shake sets the timer to 1, and every Update multiplies it by mShakeDecay; Draw shows the
        /// shake only while the timer is above 0.005. Example: with decay 0.9 the shake is visible
        /// for 50 updates, since 0.9^50 is about 0.0052 and 0.9^51 about 0.0046.
        /// </summary>
        private static float mShakeTimer = 0.0f;
        private static float mShakeMagnitude = 0.0f;
        private static float mShakeDecay = 0.0f;

        #endregion
        #region Shockwave

        /// <summary>
        /// While the flag is set, Update grows mShockwaveValue from 0.08 by 0.015 per call, and
        /// Draw renders the distortion centred on mShockwavePosition, which is in world
        /// coordinates.
        /// </summary>
        private static bool mShockWaveFlag = false;
        private static Vector2 mShockwavePosition;
        private static float mShockwaveValue = 0.5f;

        #endregion
        #region UI Textures

        private static Texture2D mBlock;
        private static Texture2D mInstructions;
        private static Texture2D mInstructions2;
        private static Texture2D mComboText;
        private static Texture2D mCrowd;
        private static Texture2D mMultiKill;
        private static Texture2D mCombo;
        private static Texture2D mHowardDean;

        #endregion
        #region Movies

        /// <summary>
        /// Created in GetResources; each movie is stepped one frame per Update and drawn by Draw
        /// while IsPlaying.
        /// </summary>
        private static FlashMovie mFlashMovie;
        private static InstructionsMovie mInstructionsMovie;
        private static CrowdMovie mCrowdMovie;
        private static HowardDeanMovie mHowardDeanMovie;
        private static ComboMovie mComboMovie;
        private static ComboTextMovie mComboTextMovie;
        private static Player2Movie mPlayer2Movie;

        #endregion
        #region Sounds

        /// <summary>
        /// Passed to CrowdMovie and HowardDeanMovie so their frame events can play them.
        /// </summary>
        private static SoundEffect mCheer;
        private static SoundEffect mScream;

        /// <summary>
        /// Loaded early by InitalResources, before the rest of the assets.
        /// </summary>
        public static Texture2D mLogoGraphic;
        public static Texture2D mLoadingGraphic;

        /// <summary>
        /// Also passed to CrowdMovie and ComboMovie, so InitalResources must run before
        /// GetResources or those movies receive null.
        /// </summary>
        public static SoundEffect mStartSound;

        #endregion
        #region Particle Logic

        /// <summary>
        /// One particle logic per player slot; AddPlayer aims the first at the pawn added with ID 0
        /// and the second at a pawn added with any other ID.
        /// </summary>
        private static AcornParticleLogic mAcornParticleLogic0;
        private static AcornParticleLogic mAcornParticleLogic1;

        /// <summary>
        /// Counts Update calls while a valid second-controller index is set, starting from 0 in
        /// NewGame; input from that controller is ignored until the count exceeds 60.
        /// </summary>
        private static int mController2Age = 0;

        #endregion

        /// <summary>
        /// Must run once per settings dictionary, because Dictionary.Add throws ArgumentException
        /// when a key already exists. mControlManagers needs at least four entries, since indices 0
        /// to 3 are registered with the menus.
        /// </summary>
        public static void Initalize(World mWorld, Dictionary<string, int> mSettings, MenuManager mMenus, ControlManager[] mControlManagers, ParticleManager mParticleManager, ResourceLibrary mResources)
        {
            ScoreBoardManager.Initalize();

            mGameSettings = mSettings;
            mControlers = mControlManagers;
            mPlayers = new List<PlayerPawn>(10);
            mDigitSet = new Texture2D[10];
            mRandom = new Random();

            mProfiles = new Texture2D[10];

            Level mLevel0 = new ParkLevel();
            Level mLevel1 = new TrainLevel();
            Level mLevel2 = new UtahLevel();
            Level mLevel3 = new AlaskaLevel();
            Level mLevel4 = new WashingtonLevel();

            mWorld.AddLevel(mLevel0);
            mWorld.AddLevel(mLevel1);
            mWorld.AddLevel(mLevel2);
            mWorld.AddLevel(mLevel3);
            mWorld.AddLevel(mLevel4);

            // Both acorn particle logics are registered before any player exists; AddPlayer later
            // gives each its target pawn and level.
            mAcornParticleLogic0 = new AcornParticleLogic();
            mAcornParticleLogic1 = new AcornParticleLogic();
            mParticleManager.AddParticleLogic(mAcornParticleLogic0);
            mParticleManager.AddParticleLogic(mAcornParticleLogic1);

            // Add creates the keys; NewGame, called just below, overwrites most of them with
            // starting values.
            mSettings.Add("player_1", 0);
            mSettings.Add("player_2", 0);
            mSettings.Add("player_score_1", 0);
            mSettings.Add("player_score_2", 0);
            mSettings.Add("sub_level", 0);
            mSettings.Add("two_player",0);
            mSettings.Add("second_controller", 0);
            mSettings.Add("required_votes", 0);
            mSettings.Add("test_mode", 0);
            mSettings.Add("vote_scale", 0);
            mSettings.Add("level_votes_1",0);
            mSettings.Add("level_votes_2", 0);
            mSettings.Add("level_votes_3", 0);
            mSettings.Add("level_votes_4", 0);
            mSettings.Add("enough_votes_scored", 0);
            mSettings.Add("hard", 0);

            // Called with false so a normal-difficulty quota is in place before any menu runs.
            NewGame(mSettings, false);

            mMenus.AddMenuScreen(new LogoScreen(), "logo_screen");
            mMenus.AddMenuScreen(new LoadingScreen(), "loading_screen");
            mMenus.AddMenuScreen(new StartMenuScreen(), "start_screen");
            mMenus.AddMenuScreen(new MainMenuScreen(), "main_menu_screen");
            mMenus.AddMenuScreen(new GameOverScreen(), "game_over_screen");
            mMenus.AddMenuScreen(new HighScoresScreen(),"high_scores_screen");
            mMenus.AddMenuScreen(new IntroScreen(), "intro_screen");
            mMenus.AddMenuScreen(new PauseScreen(), "pause_screen");
            mMenus.AddMenuScreen(new Act11Screen(), "act_1-1");
            mMenus.AddMenuScreen(new Act12Screen(), "act_1-2");
            mMenus.AddMenuScreen(new Act21Screen(), "act_2-1");
            mMenus.AddMenuScreen(new Act22Screen(), "act_2-2");
            mMenus.AddMenuScreen(new Act31Screen(), "act_3-1");
            mMenus.AddMenuScreen(new Act32Screen(), "act_3-2");
            mMenus.AddMenuScreen(new Act41Screen(), "act_4-1");
            mMenus.AddMenuScreen(new Act42Screen(), "act_4-2");
            mMenus.AddMenuScreen(new Act5Screen(), "act_5");
            mMenus.AddMenuScreen(new ActEndScreen(), "act_end");
            mMenus.AddMenuScreen(new ActEnd1Screen(), "act_end_1");
            mMenus.AddMenuScreen(new Story0Screen(), "story_0");
            mMenus.AddMenuScreen(new Story1Screen(), "story_1");
            mMenus.AddMenuScreen(new PCControlsScreen(), "pc_controls");

            mMenus.AddMenuScreen(new DisclaimerScreen(), "disclaimer");

            // All four controllers feed the menus, so any pad can navigate them.
            mMenus.AddController(mControlManagers[0]);
            mMenus.AddController(mControlManagers[1]);
            mMenus.AddController(mControlManagers[2]);
            mMenus.AddController(mControlManagers[3]);

            // Menus start visible on the logo screen; while Show is true, Update skips its in-game
            // controller handling.
            mMenus.SetScreen("logo_screen", mResources);
            mMenus.Show = true;

            // Non-Xbox builds reset the test draw flag, player_2 and preload_content here.
            if (!TelneRia.Engine.Engine.mXBox)
            {
                mTestDraw = false;
                mSettings["player_2"] = 0;
                mMenus.Show = true;

                mSettings["preload_content"] = 0;

                if (!mMenus.Show)
                {
                    mSettings["change_level"] = 0;

                    mSettings["load_content"] = mSettings["change_level"] + 1;

                    mSettings["test_mode"] = 1;
                }

                if (mSettings["player_2"] == 1)
                {
                    mSettings["two_player"] = 1;
                    mSettings["second_controller"] = 0;
                }
            }
        }
        /// <summary>
        /// Resets per-run settings and recomputes the cumulative vote thresholds. Example: with
        /// each base quota at 4000, normal mode gives level_votes_1 to 4 of 4000, 8000, 12000 and
        /// 16000. Hard mode scales each quota to 6000 first, giving 6000, 12000, 18000 and 24000,
        /// and sets hard to 1.
        /// </summary>
        public static void NewGame(Dictionary<string, int> mSettings, bool mHard)
        {

            // Restarting the count means a newly assigned second controller again waits more than
            // 60 updates before its input is read.
            mController2Age = 0;
            mSettings["player_1"] = 1;
            mSettings["player_2"] = 0;
            mSettings["sub_level"] = 0;
            // Minus one marks these flags as off; Update tests second_controller against the range
            // 0 to 3 and test_mode against 1.
            mSettings["two_player"] = -1;
            mSettings["player_score_1"] = 0;
            mSettings["player_score_2"] = 0;
            mSettings["second_controller"] = -1;
            mSettings["test_mode"] = -1;
            mSettings["required_votes"] = 0;
            // Multiplier applied only when vote numbers are drawn; stored scores and quotas stay
            // unscaled.
            mSettings["vote_scale"] = 10;
            mSettings["enough_votes_scored"] = 1;
            mSettings["hard"] = 0;

            // Working copies, so the hard multiplier never compounds into the base fields across
            // repeated NewGame calls.
            int mNew0 = mVotes0;
            int mNew1 = mVotes1;
            int mNew2 = mVotes2;
            int mNew3 = mVotes3;

            if (mHard)
            {
                // The cast truncates toward zero; 1.5 × 4000 gives exactly 6000.
                mNew0 = (int)(1.5f * (float)mNew0);
                mNew1 = (int)(1.5f * (float)mNew1);
                mNew2 = (int)(1.5f * (float)mNew2);
                mNew3 = (int)(1.5f * (float)mNew3);

                mSettings["hard"] = 1;
            }

            // Each threshold is the sum of the quotas up to and including that level.
            mSettings["level_votes_1"] = mNew0;

            mSettings["level_votes_2"] = mNew0 + mNew1;

            mSettings["level_votes_3"] = mNew0 + mNew1 + mNew2;

            mSettings["level_votes_4"] = mNew0 + mNew1 + mNew2 + mNew3;
        }
        /// <summary>
        /// Clears per-level effects and the player list. A timer of -1 stays at or below zero after
        /// multiplying by any non-negative decay, so no shake is drawn until Shake is called again.
        /// </summary>
        public static void Reset()
        {
            mShockWaveFlag = false;
            mShakeTimer = -1.0f;
            mPlayers.Clear();
        }
        /// <summary>
        /// Pawns are appended in call order, so their list position follows the order of calls, not
        /// mID; mID only selects the particle logic (0 for the first, any other value for the
        /// second).
        /// </summary>
        public static void AddPlayer(PlayerPawn mPawn,Level mLevel, int mID)
        {
            if (mID == 0)
            {
                mAcornParticleLogic0.SetTarget(mPawn, mLevel);
            }
            else
            {
                mAcornParticleLogic1.SetTarget(mPawn, mLevel);
            }
            mPlayers.Add(mPawn);
        }
        public static void InitalResources(ContentManager mResources, GraphicsDevice mGraphics)
        {
            mStartSound = mResources.Load<SoundEffect>("Menus/get_coin");
            mLogoGraphic = mResources.Load<Texture2D>("Menus/logo");
            mLoadingGraphic = mResources.Load<Texture2D>("Menus/loading");
        }
        /// <summary>
        /// Needs Initalize first, because it fills mProfiles and mDigitSet, which are allocated
        /// there. It also needs InitalResources first for mStartSound. Each call builds new render
        /// targets and movies.
        /// </summary>
        public static void GetResources(ContentManager mResources, GraphicsDevice mGraphics, int mScreenWidth, int mScreenHeight)
        {

            mBlock = mResources.Load<Texture2D>("UI/blank");
            // One mip level, colour format, at screen size, so Draw can copy the targets to the
            // final target at the origin without scaling.
            mGameDisplay = new RenderTarget2D(mGraphics, mScreenWidth, mScreenHeight, 1, SurfaceFormat.Color);
            mUITarget = new RenderTarget2D(mGraphics, mScreenWidth, mScreenHeight, 1, SurfaceFormat.Color);

            mShockwave = mResources.Load<Effect>("Effects/Shockwave");

            mColorEffect = mResources.Load<Effect>("Effects/ColorMultiply");

            mProfiles[0] = mResources.Load<Texture2D>("UI/profile_player_0");
            mProfiles[1] = mResources.Load<Texture2D>("UI/profile_player_1");
            mProfiles[2] = mResources.Load<Texture2D>("UI/profile_catlady");
            mProfiles[3] = mResources.Load<Texture2D>("UI/profile_agent");

            mCrowd = mResources.Load<Texture2D>("UI/crowd");
            mMultiKill = mResources.Load<Texture2D>("UI/multikill_text");
            mCombo = mResources.Load<Texture2D>("UI/combo_text");
            mHowardDean = mResources.Load<Texture2D>("UI/howard_dean");

            mCheer = mResources.Load<SoundEffect>("Sounds/Effects/cheer");
            mScream = mResources.Load<SoundEffect>("Sounds/Effects/scream");

            mInstructions = mResources.Load<Texture2D>("Menus/text_level_start");
            mInstructions2 = mResources.Load<Texture2D>("Menus/text_vote");


            // The movies exist only from here on, so Update and Draw must not run before this
            // method.
            mInstructionsMovie = new InstructionsMovie();
            mCrowdMovie = new CrowdMovie(mCheer, mStartSound);
            mHowardDeanMovie = new HowardDeanMovie(mScream);
            mFlashMovie = new FlashMovie();
            mComboMovie = new ComboMovie(mStartSound);
            mComboTextMovie = new ComboTextMovie();
            mPlayer2Movie = new Player2Movie();

            mDigitSet[0] = mResources.Load<Texture2D>("UI/Digits/0");
            mDigitSet[1] = mResources.Load<Texture2D>("UI/Digits/1");
            mDigitSet[2] = mResources.Load<Texture2D>("UI/Digits/2");
            mDigitSet[3] = mResources.Load<Texture2D>("UI/Digits/3");
            mDigitSet[4] = mResources.Load<Texture2D>("UI/Digits/4");
            mDigitSet[5] = mResources.Load<Texture2D>("UI/Digits/5");
            mDigitSet[6] = mResources.Load<Texture2D>("UI/Digits/6");
            mDigitSet[7] = mResources.Load<Texture2D>("UI/Digits/7");
            mDigitSet[8] = mResources.Load<Texture2D>("UI/Digits/8");
            mDigitSet[9] = mResources.Load<Texture2D>("UI/Digits/9");
        }
        /// <summary>
        /// Returns to the start screen and makes the menus visible, which also stops in-game input
        /// handling in Update.
        /// </summary>
        public static void SignOut(MenuManager mMenus, ResourceLibrary mResources)
        {
            mMenus.Show = true;
            mMenus.SetScreen("start_screen", mResources);
        }
        /// <summary>
        /// Per-frame game flow: reads pause and instruction input from the main and second
        /// controllers, copies scores into settings, moves the camera to player two after player
        /// one dies, and turns the show_menus setting into a menu screen. It then advances every
        /// movie and the shockwave by one frame. mSettings must already contain main_controller and
        /// show_menus, since the indexer throws KeyNotFoundException otherwise, and mPlayers needs
        /// at least one entry because mPlayers[0] is read.
        /// </summary>
        public static void Update(Dictionary<string, int> mSettings,World mWorld, MenuManager mMenus, ControlManager[] mControlManagers, Camera mCamera, ResourceLibrary mResources)
        {
            // Geometric decay of the shake; after Reset the timer is -1 and stays non-positive.
            mShakeTimer *= mShakeDecay;

            int mA = mSettings["main_controller"];
            
            // In-game input is read only while no menu is shown, so menu screens have the pads to
            // themselves.
            if (!mMenus.Show)
            {
                bool[] mControllerState = mControlManagers[mA].GetState();
                bool[] mControllerLast = mControlManagers[mA].GetLastState();
                // Any of A, B, X or Y resumes the instructions movie when it is held at one of its
                // pause points.
                bool mPlayingFlag = (mControllerState[(int)Buttons.A] || mControllerState[(int)Buttons.B]) || (mControllerState[(int)Buttons.X] || mControllerState[(int)Buttons.Y]);

                if (mPlayingFlag)
                {
                    if (mInstructionsMovie.IsPlaying)
                    {
                        mInstructionsMovie.UnPause();
                    }
                }

                // The press is compared with the previous state, so holding Start pauses once
                // rather than on every frame.
                if (mControllerState[(int)Buttons.Start] && !mControllerLast[(int)Buttons.Start])
                {
                    AudioManager.RegistryPause();
                    mMenus.SetScreen("pause_screen", mResources);
                    mMenus.Show = true;
                }
            }

            mA = mSettings["second_controller"];


            // Only indices 0 to 3 are real controllers; the -1 from NewGame skips this whole
            // block, including the age counter.
            if (mA >= 0 && mA < 4)
            {
                // Age 0 through 60 is ignored, so this pad's input is first read on the 62nd
                // update after it became active.
                if (!mMenus.Show && mController2Age > 60)
                {

                    bool[] mControllerState = mControlManagers[mA].GetState();
                    bool[] mControllerLast = mControlManagers[mA].GetLastState();
                    bool mPlayingFlag = (mControllerState[(int)Buttons.A] || mControllerState[(int)Buttons.B]) || (mControllerState[(int)Buttons.X] || mControllerState[(int)Buttons.Y]);

                    if (mPlayingFlag)
                    {
                        if (mInstructionsMovie.IsPlaying)
                        {
                            mInstructionsMovie.UnPause();
                        }
                    }

                    if (mControllerState[(int)Buttons.Start] && !mControllerLast[(int)Buttons.Start])
                    {
                        AudioManager.RegistryPause();
                        mMenus.SetScreen("pause_screen", mResources);
                        mMenus.Show = true;
                    }
                }

                mController2Age++;
            }

            // If every pawn has been deleted, show_menus becomes 0, which later in this same call
            // opens the game over screen.
            if (mPlayers.Count > 0)
            {
                bool mFlag = false;

                for (int i = 0; i < mPlayers.Count; i++)
                {
                    if (!mPlayers[i].Deleted)
                    {
                        mFlag = true;
                    }
                }

                if (!mFlag)
                {
                    mSettings["show_menus"] = 0;
                }
            }

            // Running totals are mirrored into settings so menus and later levels can read them.
            if (mPlayers[0] != null)
            {
                mSettings["player_score_1"] = mPlayers[0].TotalScore;
            }
            if (mPlayers.Count > 1 && mPlayers[1] != null)
            {
                mSettings["player_score_2"] = mPlayers[1].TotalScore;
            }

            // Player one below zero health in a two-player game clears player_1 and requests a
            // camera switch.
            if (mPlayers.Count > 1 && mPlayers[0] != null && mPlayers[0].Health < 0)
            {
                mSettings["player_1"] = 0;
                mPlayer2Camera = true;
            }
            // The switch waits until the camera has a target. The flag clears only after NewTarget
            // runs, so while the camera has no target the request carries over to later updates.
            if (mPlayer2Camera)
            {
                if(mCamera.Target != null && mPlayers.Count > 1)
                {
                    if (mCamera.Target != mPlayers[1])
                    {
                        mCamera.NewTarget(mPlayers[1]);
                        mPlayer2Camera = false;
                    }
                }
            }

            // mDeadFlag marks a pawn still present but below zero health. mDoneFlag stays true
            // only when every tracked pawn (one or two) is deleted. Even show_menus values advance
            // to the next act only when neither flag holds.
            bool mDeadFlag = false;
            bool mDoneFlag = true;

            if (mPlayers[0] != null)
            {
                if (!mPlayers[0].Deleted && mPlayers[0].Health < 0)
                {
                    mDeadFlag = true;
                }

                if (mPlayers.Count > 1 && !mPlayers[1].Deleted && mPlayers[1].Health < 0)
                {
                    mDeadFlag = true;
                }

                if ((mPlayers.Count == 1) && !mPlayers[0].Deleted)
                {
                    mDoneFlag = false;
                }
                if (mPlayers.Count > 1)
                {
                    if (!mPlayers[0].Deleted)
                    {
                        mDoneFlag = false;
                    }
                    if (!mPlayers[1].Deleted)
                    {
                        mDoneFlag = false;
                    }
                }
            }

            // Even values 2, 4, 6 and 8 are checked against the vote quota first. Example:
            // required_votes 8000 with totals 5000 and 2000 leaves 1000. Outside test mode, that
            // sets enough_votes_scored to -1 and show_menus to 0, which leads to the game over
            // screen. Combined totals of 8000 or more let the act screen open.
            if (mSettings["show_menus"] > 0)
            {
                int mShowMenus = mSettings["show_menus"];

                if (mShowMenus == 2 || mShowMenus == 4 || mShowMenus == 6 || mShowMenus == 8)
                {
                    int mTempScore = mSettings["required_votes"];

                    if (mPlayers.Count > 0)
                    {
                        if (mPlayers[0] != null)
                        {
                            mTempScore -= mPlayers[0].TotalScore;
                        }
                        if (mPlayers.Count > 1 && mPlayers[1] != null)   
                        {
                            mTempScore -= mPlayers[1].TotalScore;
                        }

                        if (mSettings["test_mode"] != 1)
                        {
                            if (mTempScore > 0)
                            {
                                mSettings["enough_votes_scored"] = -1;
                                mSettings["show_menus"] = 0;
                            }
                        }
                    }
                }
            }
            // Zero means game over. Odd values 1, 3, 5 and 7 call World.Settle with 60 and open
            // the second part of acts 1 to 4. Nine opens the final act screen without settling.
            if (mSettings["show_menus"] == 0)
            {
                mMenus.Show = true;
                mMenus.SetScreen("game_over_screen", mResources);
            }
            if (mSettings["show_menus"] == 1)
            {
                mWorld.Settle(60,false,new GameTime(), mResources, mSettings);
                mMenus.Show = true;
                mMenus.SetScreen("act_1-2", mResources);
            }
            else if (mSettings["show_menus"] == 3)
            {
                mWorld.Settle(60, false, new GameTime(), mResources, mSettings);
                mMenus.Show = true;
                mMenus.SetScreen("act_2-2", mResources);
            }
            else if (mSettings["show_menus"] == 5)
            {
                mWorld.Settle(60, false, new GameTime(), mResources, mSettings);
                mMenus.Show = true;
                mMenus.SetScreen("act_3-2", mResources); 
            }
            else if (mSettings["show_menus"] == 7)
            {
                mWorld.Settle(60, false, new GameTime(), mResources, mSettings);
                mMenus.Show = true;
                mMenus.SetScreen("act_4-2", mResources);
            }
            else if (mSettings["show_menus"] == 9)
            {
                mMenus.Show = true;
                mMenus.SetScreen("act_end_1", mResources);
            }

            // Even values open the first part of the next act (2 gives act_2-1 and 8 gives act_5),
            // but only when no pawn is dying and at least one remains. While show_menus keeps its
            // value, the test repeats on later updates.
            if (!mDeadFlag && !mDoneFlag)
            {
                if (mSettings["show_menus"] == 2)
                {
                    mMenus.Show = true;
                    mMenus.SetScreen("act_2-1", mResources);
                }
                else if (mSettings["show_menus"] == 4)
                {
                    mMenus.Show = true;
                    mMenus.SetScreen("act_3-1", mResources);
                }
                else if (mSettings["show_menus"] == 6)
                {
                    mMenus.Show = true;
                    mMenus.SetScreen("act_4-1", mResources);
                }
                else if (mSettings["show_menus"] == 8)
                {
                    mMenus.Show = true;
                    mMenus.SetScreen("act_5", mResources);
                }
            }

            // The camera moves at a tenth of its speed while instructions are on screen.
            if (mInstructionsMovie.IsPlaying)
            {
                mCamera.SpeedMultiplier = 0.1f;
            }
            else
            {
                mCamera.SpeedMultiplier = 1.0f;
            }

            // mCounter stays 0 while the instructions play unpaused, so once the movie pauses it
            // counts paused updates. After 451 of them, the movie resumes by itself without any
            // button.
            if (mInstructionsMovie.IsPlaying && !mInstructionsMovie.IsPaused)
            {
                mCounter = 0;
            }
            if (mInstructionsMovie.IsPlaying && mCounter > 450)
            {
                mInstructionsMovie.UnPause();
            }

            // Each movie advances one frame per Update, so all movie frame numbers count updates.
            if (mFlashMovie != null)
            {
                mFlashMovie.Update(1);
            }
            if (mComboMovie != null)
            {
                mComboMovie.Update(1);
            }
            if (mCrowdMovie != null)
            {
                mCrowdMovie.Update(1);
            }
            if (mHowardDeanMovie != null)
            {
                mHowardDeanMovie.Update(1);
            }
            if (mInstructionsMovie != null)
            {
                mInstructionsMovie.Update(1);
            }
            if (mComboTextMovie != null)
            {
                mComboTextMovie.Update(1);
            }
            if (mPlayer2Movie != null)
            {
                mPlayer2Movie.Update(1);
            }
            // From 0.08 set in SetShockwave, 68 additions bring the value to about 1.1. The flag
            // clears on the first value above 1.1, around 68 or 69 updates later depending on
            // float rounding.
            if (mShockWaveFlag)
            {
                mShockwaveValue += (0.015f);
                if (mShockwaveValue > 1.1f)
                {
                    mShockWaveFlag = false;
                }
            }
            // Incremented last, after the reset to 0 above, so the counter reads 1 on the first
            // paused update.
            mCounter++;
        }
        /// <summary>
        /// Composites the frame. The world goes into mGameDisplay and the HUD into mUITarget. Then
        /// the final target receives the tinted world, optional shake ghosts, an optional shockwave
        /// pass, the movie overlays and, last, the HUD at partial opacity. The current level must
        /// be an AngryBarryLevel, or the cast used for LevelColor throws InvalidCastException.
        /// </summary>
        public static void Draw(SpriteBatch mSpriteBatch, World mWorld, Camera mCamera, ResourceLibrary mResources, ParticleManager mParticleManager, Dictionary<string, int> mSettings, RenderTarget2D mFinalTarget)
        {
            {
                mWorld.DrawPreProcess(mSpriteBatch, mResources, mParticleManager);
            }

            {
                mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mGameDisplay);
                mSpriteBatch.GraphicsDevice.Clear(Color.Black);
                bool mDrawUI = mWorld.Draw(mSpriteBatch, mResources);

                if (mTestDraw)
                {
                    mWorld.TestDraw(mSpriteBatch, mResources);
                }

                // When World.Draw returns false, the frame ends with a black final target and no
                // HUD or overlays.
                if (!mDrawUI)
                {
                    mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mFinalTarget);
                    mSpriteBatch.GraphicsDevice.Clear(Color.Black);
                    return;
                }
            }

            {
                mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mUITarget);
                // Cleared to transparent so areas DrawUI leaves empty do not cover the world when
                // this target is drawn at the end.
                mSpriteBatch.GraphicsDevice.Clear(Color.TransparentWhite);

                // BlendMode None writes HUD pixels, alpha included, straight into the target;
                // blending happens only when the target is drawn later.
                mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

                mColorEffect.Begin();
                mColorEffect.CurrentTechnique.Passes[0].Begin();
                DrawUI(mSpriteBatch, mCamera, mSettings);
                mColorEffect.CurrentTechnique.Passes[0].End();
                mColorEffect.End();

                mSpriteBatch.End();
            }

            // The level tint multiplies the world image in the base copy and again in the shake
            // and shockwave passes.
            Color mLevelColor = ((AngryBarryLevel)mWorld.GetLevel()).LevelColor;

            {
                mSpriteBatch.GraphicsDevice.SetRenderTarget(0, mFinalTarget);
                mSpriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

                // No blending, so this copy replaces whatever the final target held.
                mSpriteBatch.Draw(mGameDisplay.GetTexture(), new Vector2(), mLevelColor);

                mSpriteBatch.End();
            }

            // Two extra copies are drawn at alpha 128 over the base. Each uses a random direction
            // built from integers -50 to 49 per axis and normalised, and is offset by magnitude ×
            // timer and half of that. Example: magnitude 20 and timer 0.5 give offsets of 10 and 5
            // pixels.
            if (mShakeTimer > 0.005f)
            {
                Vector2 mOffsetA = new Vector2(mRandom.Next(0, 100), mRandom.Next(0, 100)) - new Vector2(50f, 50f);
                Vector2 mOffsetB = new Vector2(mRandom.Next(0, 100), mRandom.Next(0, 100)) - new Vector2(50f, 50f);

                mOffsetA.Normalize();
                mOffsetB.Normalize();

                float mValueA = mShakeMagnitude * mShakeTimer;
                float mValueB = (mShakeMagnitude / 2.0f) * mShakeTimer;

                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

                Color mColorA = new Color(mLevelColor.R, mLevelColor.G, mLevelColor.B, (byte)(128));

                mSpriteBatch.Draw(mGameDisplay.GetTexture(), mOffsetA * mValueA, mColorA);
                mSpriteBatch.Draw(mGameDisplay.GetTexture(), mOffsetB * mValueB, mColorA);
                
                mSpriteBatch.End();
            }

            if (mShockWaveFlag)
            {
                // mSpace turns the world point into a fraction of the view by subtracting the
                // camera's top-left corner and dividing by the virtual screen size. Example: a
                // camera at (500, 300) with virtual size (1000, 600) has its corner at (0, 0), so
                // a shockwave at (250, 300) maps to (0.25, 0.5).
                Viewport mViewport = mSpriteBatch.GraphicsDevice.Viewport;
                Vector2 mView = new Vector2(mViewport.Width, mSpriteBatch.GraphicsDevice.Viewport.Height);
                Vector2 mFrameCoord = mCamera.Position - (mCamera.VirtualScreenSize / 2.0f);
                Vector2 mSpace = (mShockwavePosition - mFrameCoord) / mCamera.VirtualScreenSize;

                mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

                // The 1.25 power makes the ring's growth speed up over time. mag falls from about
                // 1.91 at 0.08 to about -0.25 as the value passes 1.1 (1.1^1.25 is about 1.13),
                // and the width also scales with camera zoom.
                float mValue = (float)Math.Pow(mShockwaveValue, 1.25f);
                
                mShockwave.Parameters["xcenter"].SetValue(mSpace.X);
                mShockwave.Parameters["ycenter"].SetValue(mSpace.Y);
                mShockwave.Parameters["width"].SetValue(mValue * 1.0f * mCamera.Zoom);
                mShockwave.Parameters["mag"].SetValue(2f - (mValue * 2f));
                mShockwave.Begin();
                {
                    mShockwave.CurrentTechnique.Passes[0].Begin();

                        mSpriteBatch.Draw(mGameDisplay.GetTexture(), new Vector2(), mLevelColor);
                        
                    mShockwave.CurrentTechnique.Passes[0].End();
                }
                mShockwave.End();

                mSpriteBatch.End();
            }

            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            {
                // Alpha 95 of 255, shared by the combo and multi-kill text.
                Color mScalarColor = new Color((byte)(255),(byte)(255),(byte)(255),(byte)(95));



                // The combo text turns and scales about its centre: channel 2 gives the rotation
                // and channel 1 the scale, times 1.5.
                if (mComboMovie.IsPlaying)
                {
                    Vector2 mOrigin = new Vector2(mCombo.Width, mCombo.Height) / 2.0f;
                    mCamera.DrawUI(mSpriteBatch, mCombo, new Vector2(0.5f, 0.4f), mScalarColor, mComboMovie.GetScalar(2), mOrigin, new Vector2(mComboMovie.GetScalar(1)) * 1.5f, SpriteEffects.None);
                }

                // Channel 0 runs from -1 to 0 and later to -1.2, so the crowd's y position (0.6
                // minus 0.4 × channel) moves from 1.0 up to 0.6 and then down to 1.08.
                if (mCrowdMovie.IsPlaying)
                {
                    float mRock = mCrowdMovie.GetScalar(0) * 0.4f;
                    mCamera.DrawUI(mSpriteBatch, mCrowd, new Vector2(0.0f, 0.6f - mRock), new Color((byte)(255), (byte)(255), (byte)(255), (byte)(75)), 0.0f, new Vector2(), new Vector2(3.4f), SpriteEffects.None);

                    Vector2 mOrigin = new Vector2(mMultiKill.Width, mMultiKill.Height) / 2.0f;

                    mCamera.DrawUI(mSpriteBatch, mMultiKill, new Vector2(0.5f, 0.4f), mScalarColor, mCrowdMovie.GetScalar(2), mOrigin, new Vector2(mCrowdMovie.GetScalar(1)) * 1.5f, SpriteEffects.None);
                }

                // Channel 0 is the horizontal position in view fractions, scripted to slide from
                // -1.5 to 0.5, hold, then leave to 1.5.
                if (mHowardDeanMovie.IsPlaying)
                {
                    float mOffset = mHowardDeanMovie.GetScalar(0);

                    mCamera.DrawUI(mSpriteBatch, mHowardDean, new Vector2(mOffset, 0.33f), Color.White, 0.0f, new Vector2(0.5f, 0.5f), new Vector2(1.0f), SpriteEffects.None);
                }

                // White block whose alpha follows the flash movie's channel 0; the 200 by 100
                // scale stretches the blank texture.
                if (mFlashMovie.IsPlaying)
                {
                    float mAlpha = mFlashMovie.GetScalar(0);

                    Color mColor = new Color(1.0f, 1.0f, 1.0f, mAlpha);


                    mCamera.DrawUI(mSpriteBatch, mBlock, new Vector2(), mColor, 0, new Vector2(), new Vector2(200.0f, 100.0f), SpriteEffects.None);

                }

                // Both instruction texts share one position. Channel 0 fades the first in and out
                // over frames 0 to 90, and channel 1 the second over frames 90 to 180, so they
                // appear one after the other.
                if (mInstructionsMovie.IsPlaying)
                {
                    float mAlpha = mInstructionsMovie.GetScalar(0);

                    Color mColor = new Color(1.0f, 1.0f, 1.0f, mAlpha);

                    mCamera.DrawUICenter(mSpriteBatch, mInstructions, new Vector2(0.5f, 0.38f), mColor, 0.0f, new Vector2(1.0f, 1.0f), SpriteEffects.None);

                    mAlpha = mInstructionsMovie.GetScalar(1);

                    mColor = new Color(1.0f, 1.0f, 1.0f, mAlpha);

                    mCamera.DrawUICenter(mSpriteBatch, mInstructions2, new Vector2(0.5f, 0.38f), mColor, 0.0f, new Vector2(1.0f, 1.0f), SpriteEffects.None);
                }

                // Type 1 sits slightly lower than type 0; every other value uses the type 0
                // position with the third texture.
                if (mComboTextMovie.IsPlaying)
                {
                    Vector2 mPosition;
                    Texture2D mTexture;

                    if (mComboTextMovie.mType == 0)
                    {
                        mPosition = new Vector2(0.53f, 0.28f);
                        mTexture = mResources.GetTexture("text_combo");
                    }
                    else if (mComboTextMovie.mType == 1)
                    {
                        mPosition = new Vector2(0.53f, 0.31f);
                        mTexture = mResources.GetTexture("text_flip");
                    }
                    else
                    {
                        mPosition = new Vector2(0.53f, 0.28f);
                        mTexture = mResources.GetTexture("text_hope");
                    }

                    float mAlpha = mComboTextMovie.GetScalar(0);

                    Color mColor = new Color(1.0f, 1.0f, 1.0f, mAlpha);

                    mCamera.DrawUICenter(mSpriteBatch, mTexture, mPosition, mColor, 0.0f, new Vector2(1.0f, 1.0f), SpriteEffects.None);
                }

                // The join prompt shows only while fewer than two players exist. Before frame 47
                // it blinks, hidden on the 5 of every 10 updates where mCounter % 10 is below 5.
                // From frame 47 it stays on, switched to the second texture with a red tint.
                if (mPlayer2Movie.IsPlaying && mPlayers.Count < 2)
                {
                    Texture2D mTexture = mResources.GetTexture("text_player_2_a");

                    float mAlpha = mPlayer2Movie.GetScalar(0);

                    Color mColor = new Color(1.0f,1.0f,1.0f,mAlpha * 0.7f);

                    bool mFlag = false;
                    if (mCounter % 10 < 5 && mPlayer2Movie.CurrentFrame < 47)
                    {
                        mFlag = true;
                    }
                    
                    if (mPlayer2Movie.CurrentFrame >= 47)
                    {
                        mTexture = mResources.GetTexture("text_player_2_b");
                        mColor = new Color(1.0f, 0.5f, 0.5f, mAlpha * 0.7f);
                    }

                    if (!mFlag)
                    {
                        mCamera.DrawUICenter(mSpriteBatch, mTexture, new Vector2(0.7f, 0.12f), mColor, 0.0f, new Vector2(1.0f, 1.0f), SpriteEffects.None);
                    }
                }

                // The HUD layer is drawn last at alpha 160, in the same batch as the overlays, so
                // it lies on top of them.
                mSpriteBatch.Draw(mUITarget.GetTexture(), new Vector2(), new Color((byte)(255),(byte)(255),(byte)(255),(byte)(160)));
            }
            mSpriteBatch.End();
        }

        /// <summary>
        /// Draws health bars and scores for players at zero or more health, plus the shared count
        /// of votes still needed. Example: required_votes 4000 with totals 1500 and 1000 leaves
        /// 1500, drawn as 15000 with vote_scale 10. A negative remainder is shown as 0 when players
        /// exist.
        /// </summary>
        private static void DrawUI(SpriteBatch mSpriteBatch, Camera mCamera, Dictionary<string, int> mSettings)
        {

            if (mPlayers.Count > 0)
            {
                if (mPlayers[0].Health >= 0)
                {
                    DrawStats(0, false,mSettings["vote_scale"], new Vector2(0.12f, 0.1f), mSpriteBatch, mCamera);
                }
                if (mPlayers.Count > 1 && mPlayers[1].Health >= 0)
                {
                    DrawStats(1, true,mSettings["vote_scale"],new Vector2(0.88f, 0.1f), mSpriteBatch, mCamera);
                }
            }
            int mVotes = mSettings["required_votes"];

            if (mPlayers.Count > 0)
            {
                if (mPlayers[0] != null)
                {
                    mVotes -= mPlayers[0].TotalScore;
                }
                if (mPlayers.Count > 1 && mPlayers[1] != null)
                {
                    mVotes -= mPlayers[1].TotalScore;
                }
                if (mVotes < 0)
                {
                    mVotes = 0;
                }
            }

            Vector2 mVotInstruct = new Vector2();
            Color mVotColor = new Color((byte)(255), (byte)(255), (byte)(255), (byte)(220));
            float mBumpScale = 1f;

            // While the instructions play, channel 2 moves the counter by up to (0.115, -0.47) and
            // enlarges it up to 1.5 times. Once fully moved, it flashes red on 7 of every 16
            // updates (remainders 9 to 15).
            if (mInstructionsMovie.IsPlaying)
            {
                float mOffset = mInstructionsMovie.GetScalar(2);

                if (mCounter % 16 > 8 && mOffset >= 0.9999f)
                {
                    mVotColor = new Color((byte)(255), (byte)(120), (byte)(120), (byte)(255));
                }

                mBumpScale = mOffset * 0.5f + 1.0f;

                mVotInstruct += new Vector2(0.115f, -0.47f) * mOffset;
            }

            mCamera.DrawDigitsCenter(mSpriteBatch, mVotes*mSettings["vote_scale"], mDigitSet, new Vector2(0.5f, 0.87f) + mVotInstruct, 0.058f, 0.4f* mBumpScale, mVotColor);
        }
        /// <summary>
        /// Draws one player's health bar, portrait and score. Bar length is health/maxHealth
        /// divided by 10 and times 380, which equals the ratio × 38, matching the 38-wide backing
        /// bar, so full health fills it exactly. Example: 30 of 100 health gives 0.3 × 38 = 11.4.
        /// mFlip rotates the bars by pi about their left-edge origin, so the second player's bar
        /// extends to the left of its anchor.
        /// </summary>
        private static void DrawStats(int mPlayerID, bool mFlip,int vote_scale, Vector2 mAdjust, SpriteBatch mSpriteBatch, Camera mCamera)
        {
            float mHealth = (float)mPlayers[mPlayerID].Health / (float)mPlayers[mPlayerID].MaxHealth;


            float mScalar = mHealth;
            mScalar /= 10f;
            mScalar *= 380f;

            float mScalarMax = 38f;

            float mHorBlacker = 0f;

            if (mFlip)
            {
                mHorBlacker = (float)Math.PI;
            }

            Color mProfileColor = new Color((byte)(255), (byte)(255), (byte)(255), (byte)(180));
            Color mHealthColor = new Color((byte)(255), (byte)(100), (byte)(100), (byte)(200));

            // Under 20% health, the bar turns bright red and the portrait black on 7 of every 16
            // updates.
            if (mHealth < 0.2f)
            {
                if (mCounter % 16 > 8)
                {
                    mHealthColor = new Color((byte)(255), (byte)(50), (byte)(50), (byte)(255));
                    mProfileColor = Color.Black;
                }
            }

            // Origin at the texture's left edge and vertical centre, so bars start at mAdjust and
            // rotate about that point.
            Vector2 mOrigin = new Vector2(0.0f, (float)(mBlock.Height / 2));

            // A grey shadow bar nudged right and down, then the coloured full-length backing, then
            // the white current-health bar on top.
            mCamera.DrawUI(mSpriteBatch, mBlock, mAdjust + new Vector2(0.003f, 0.005f), new Color((byte)(100), (byte)(100), (byte)(100), (byte)(255)), mHorBlacker, mOrigin, new Vector2(mScalarMax, 0.5f), SpriteEffects.None);

            mCamera.DrawUI(mSpriteBatch, mBlock, mAdjust, mHealthColor, mHorBlacker, mOrigin, new Vector2(mScalarMax, 0.5f), SpriteEffects.None);
            // A ratio of zero or less draws no white bar.
            if (mScalar > 0)
            {
                mCamera.DrawUI(mSpriteBatch, mBlock, mAdjust, new Color((byte)(255), (byte)(255), (byte)(255), (byte)(255)),
                            mHorBlacker, mOrigin, new Vector2(mScalar, 0.5f), SpriteEffects.None);
            }

            Vector2 mPortraitOffset = new Vector2(0f,0.1f);
            mCamera.DrawUICenter(mSpriteBatch, mProfiles[mPlayerID], mPortraitOffset + mAdjust, mProfileColor, 0f, new Vector2(0.75f), SpriteEffects.None);

            Vector2 mVoteOffset = new Vector2(0.05f, 0.06f);

            // The flipped player mirrors the score offset and shows TotalScore through
            // DrawDigitsReverse; the other shows Score. A positive SubScore appears 0.07 lower in
            // pink, scaled by vote_scale like the main number.
            if (mFlip)
            {
                mVoteOffset.X = -mVoteOffset.X;
                mCamera.DrawDigitsReverse(mSpriteBatch, mPlayers[mPlayerID].TotalScore*vote_scale, mDigitSet, mAdjust + mVoteOffset, 0.058f, 0.4f, new Color((byte)(255), (byte)(255), (byte)(255), (byte)(220)));

                if (mPlayers[mPlayerID].SubScore > 0)
                {
                    mCamera.DrawDigits(mSpriteBatch, mPlayers[mPlayerID].SubScore*vote_scale, mDigitSet, mAdjust + mVoteOffset + new Vector2(0f, 0.07f), 0.057f, 0.35f, Color.LightPink);
                }

            }
            else
            {
                mCamera.DrawDigits(mSpriteBatch, mPlayers[mPlayerID].Score*vote_scale, mDigitSet, mAdjust + mVoteOffset, 0.058f, 0.4f, new Color((byte)(255), (byte)(255), (byte)(255), (byte)(220)));

                if (mPlayers[mPlayerID].SubScore > 0)
                {
                    mCamera.DrawDigits(mSpriteBatch, mPlayers[mPlayerID].SubScore*vote_scale, mDigitSet, mAdjust + mVoteOffset + new Vector2(0f, 0.07f), 0.057f, 0.35f, Color.LightPink);
                }
            }
        }

        /// <summary>
        /// Refills only players at zero or more health, so a pawn already below zero stays there.
        /// </summary>
        public static void RefillHealth()
        {


            if (mPlayers.Count > 0 && mPlayers[0] != null)
            {
                if (mPlayers[0].Health >= 0)
                {
                    mPlayers[0].RefillHealth();
                }
            }
            if (mPlayers.Count > 1 && mPlayers[1] != null)
            {
                if (mPlayers[1].Health >= 0)
                {
                    mPlayers[1].RefillHealth();
                }
            }
        }
        /// <summary>
        /// Restarts the effect from 0.08 even if one is running; the location is converted to view
        /// fractions in every Draw.
        /// </summary>
        public static void SetShockwave(Vector2 mLocation)
        {
            mShockWaveFlag = true;
            mShockwaveValue = 0.08f;

            mShockwavePosition = mLocation;
        }
        /// <summary>
        /// A new shake replaces any running one at full strength. It also rumbles the pad of each
        /// present player whose Alpha is above 0.01.
        /// </summary>
        public static void Shake(float mMagnitude, float mDecay)
        {
            mShakeTimer = 1.0f;
            mShakeDecay = mDecay;
            mShakeMagnitude = mMagnitude;

            if (mPlayers.Count > 0 && !mPlayers[0].Deleted)
            {
                if (mPlayers[0].Alpha > 0.01f)
                {
                    mPlayers[0].Controller.ShakePad(1f, 1f, 1f);
                }
            }

            if (mPlayers.Count > 1 && !mPlayers[1].Deleted)
            {
                if (mPlayers[1].Alpha > 0.01f)
                {
                    mPlayers[1].Controller.ShakePad(1f, 1f, 1f);
                }
            }
        }
        /// <summary>
        /// Starts only when not already playing, so repeated triggers during the animation do not
        /// restart it; Cheer, Instructions, HowardDean and Flash follow the same rule.
        /// </summary>
        public static void Combo()
        {
            if (!mComboMovie.IsPlaying)
            {
                mComboMovie.Play(0);
            }
        }
        public static void Cheer()
        {
            if (!mCrowdMovie.IsPlaying)
            {
                mCrowdMovie.Play(0);
            }
        }
        public static void Instructions()
        {
            if (!mInstructionsMovie.IsPlaying)
            {
                mInstructionsMovie.Play(0);
            }
        }
        /// <summary>
        /// True starts the join prompt from frame 0 unless it is already playing; false releases it
        /// from the pause scripted at frame 45.
        /// </summary>
        public static void Player2Start(bool mStatus)
        {
            if (mStatus)
            {
                if (!mPlayer2Movie.IsPlaying)
                {
                    mPlayer2Movie.Play(0);
                }
            }
            else
            {
                mPlayer2Movie.UnPause();
            }
        }
        /// <summary>
        /// mType is set even while the movie plays, so the texture Draw shows can change
        /// mid-animation.
        /// </summary>
        public static void ComboInstructions(int i)
        {
            mComboTextMovie.mType = i;

            if (!mComboTextMovie.IsPlaying)
            {
                mComboTextMovie.Play(0);
            }
        }
        /// <summary>
        /// Resumes and jumps to frame 47, past the pause event at 45, so the text goes straight to
        /// the end of its hold and its fade.
        /// </summary>
        public static void ComboInstructionsEnd()
        {
            mComboTextMovie.UnPause();
            mComboTextMovie.Play(47);
        }
        public static void HowardDean()
        {
            if (!mHowardDeanMovie.IsPlaying)
            {
                mHowardDeanMovie.Play(0);
            }
        }
        public static void Flash()
        {
            if (!mFlashMovie.IsPlaying)
            {
                mFlashMovie.Play(0);
            }
        }
        /// <summary>
        /// True while the instructions movie plays; false before GetResources has created it.
        /// </summary>
        public static bool SuspendControls
        {
            get
            {
                if (mInstructionsMovie != null)
                {
                    if (mInstructionsMovie.IsPlaying)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// A 150-frame script with three channels, numbered by the last AddScalar argument and read
        /// with GetScalar in Draw. Channel 0 moves the crowd; channel 1 scales the multi-kill text
        /// with an overshoot to 1.2; channel 2 turns it from 3 to 0. At frame 27 the combo event
        /// plays the start sound at volume 6, and at frame 45 the cheer plays.
        /// </summary>
        private class CrowdMovie : Movie
        {
            private SoundEffect mCheer;
            private SoundEffect mCombo;

            public CrowdMovie(SoundEffect mCheer, SoundEffect mCombo) : base(150)
            {
                this.mCheer = mCheer;
                this.mCombo = mCombo;

                AddScalar(-1.0f, 00f, 0, 50, 2f, 0);
                AddScalar(0.00f, 0f, 50, 100, 1f, 0);
                AddFunction("noise", 45, 0);
                AddFunction("combo", 27, 0);
                AddScalar(0.00f, -1.2f, 100, 150, 1.5f, 0);


                AddScalar(0f, 0f, 00, 35, 1f, 1);
                AddScalar(0f, 1f, 35, 50, 2f, 1);
                AddScalar(1f, 1f, 50, 60, 1f, 1);
                AddScalar(1f, 1.2f, 60, 70, 2f, 1);
                AddScalar(1.2f, 1f, 70, 80, -2f, 1);
                AddScalar(1f, 1f, 80, 100,1f,1);
                AddScalar(1f, 0f, 100, 150, 2f, 1);

                AddScalar(3f, 0f, 0, 50, 2f, 2);
                AddScalar(0f, 0f, 50, 150, 1f, 2);

            }
            /// <summary>
            /// Handles this movie's named events, then passes the name on to the base Movie.
            /// </summary>
            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "noise")
                {
                    mCheer.Play();
                }
                if (mFunctionName == "combo")
                {
                    SoundEffectInstance mInstance = mCombo.Play();
                    mInstance.Volume = 6.0f;
                }

                base.Functions(mFunctionName);
            }
        }
        /// <summary>
        /// A 150-frame script like the crowd's without the crowd: channel 1 scales the combo text
        /// with an overshoot to 1.2. Channel 2 turns it from 6 to 0, holds, then turns to -6. At
        /// frame 27 the given sound plays at volume 6.
        /// </summary>
        private class ComboMovie : Movie
        {
            private SoundEffect mCheer;

            public ComboMovie(SoundEffect mCheer) : base(150)
            {
                this.mCheer = mCheer;

                AddFunction("noise", 27, 0);



                AddScalar(0f, 1f, 0, 50, 2f, 1);
                AddScalar(1f, 1f, 50, 60, 1f, 1);
                AddScalar(1f, 1.2f, 60, 70, 2f, 1);
                AddScalar(1.2f, 1f, 70, 80, -2f, 1);
                AddScalar(1f, 1f, 80, 100, 1f, 1);
                AddScalar(1f, 0f, 100, 150, 2f, 1);

                AddScalar(6f, 0f, 0, 50, 2f, 2);
                AddScalar(0f, 0f, 50, 100, 1f, 2);
                AddScalar(0f, -6f, 100, 150, 1f, 2);
            }
            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "noise")
                {
                    SoundEffectInstance mInstance = mCheer.Play();
                    mInstance.Volume = 6.0f;
                }

                base.Functions(mFunctionName);
            }
        }
        /// <summary>
        /// 300 frames: channel 0 stays 0 until frame 40, rises to 0.8 by 200 and falls back to 0 at
        /// 300; Draw uses it as the white block's alpha.
        /// </summary>
        private class FlashMovie : Movie
        {
            public FlashMovie() : base(300)
            {
                AddScalar(0f, 0.0f, 0, 40, 1f, 0);
                AddScalar(0f, 0.8f, 40, 200, 1f, 0);
                AddScalar(0.8f, 0f, 200, 300, 1f, 0);
            }
        }
        /// <summary>
        /// 180 frames. Channel 0 fades the first text in, holds it and fades it out over frames 0
        /// to 90, with a pause event at 45. Channel 1 does the same for the second text over 90 to
        /// 180, pausing at 135. Channel 2 follows channel 1's frames and drives the vote counter's
        /// shift and growth in DrawUI.
        /// </summary>
        private class InstructionsMovie : Movie
        {
            public InstructionsMovie() : base(180)
            {
                AddScalar(0f, 1f, 0, 40, 1f, 0);
                AddScalar(1f, 1f, 40, 50, 1f, 0);
                AddScalar(1f, 0f, 50, 90, 1f, 0);
                AddFunction("pause", 45, 0);

                AddScalar(0f, 0.0f, 0, 90, 1f, 1);
                AddScalar(0f, 1f, 90, 130, 1f, 1);
                AddScalar(1f, 1f, 130, 140, 1f, 1);
                AddScalar(1f, 0f, 140, 180, 1f, 1);
                AddFunction("pause",135, 1);

                AddScalar(0f, 0.0f, 0, 90, 1f, 2);
                AddScalar(0f, 1f, 90, 130, -2f, 2);
                AddScalar(1f, 1f, 130, 140, 1f, 2);
                AddScalar(1f, 0f, 140, 180, 2f, 2);
            }
        }
        /// <summary>
        /// 90 frames with a fade in, hold and fade out on channel 0, pausing at frame 45 until
        /// ComboInstructionsEnd jumps it to 47.
        /// </summary>
        private class ComboTextMovie : Movie
        {
            /// <summary>
            /// Chooses the texture in Draw: 0 selects the combo text, 1 the flip text, and any
            /// other value the third.
            /// </summary>
            public int mType;

            public ComboTextMovie() : base(90)
            {
                AddScalar(0f, 1f, 0, 40, 1f, 0);
                AddScalar(1f, 1f, 40, 50, 1f, 0);
                AddScalar(1f, 0f, 50, 90, 1f, 0);
                AddFunction("pause", 45, 0);
            }
        }
        /// <summary>
        /// 540 frames: fades in by frame 40, pauses at 45, holds until 300 and fades out by 540;
        /// Draw changes the prompt's texture and tint from frame 47.
        /// </summary>
        private class Player2Movie : Movie
        {
            public Player2Movie() : base(540)
            {
                AddScalar(0f, 1f, 0, 40, 1f, 0);
                AddScalar(1f, 1f, 40, 50, 1f, 0);
                AddFunction("pause", 45, 0);
                AddScalar(1f, 1f, 50, 300, 1f, 0);
                AddScalar(1f, 0f, 300, 540, 1f, 0);
            }
        }
        /// <summary>
        /// 150 frames: channel 0 moves the image from x -1.5 to 0.5 by frame 50, holds until 100,
        /// then moves to 1.5 by 150. The event at frame 45 plays the sound passed in as mCheer,
        /// which GetResources supplies as the scream.
        /// </summary>
        private class HowardDeanMovie : Movie
        {
            private SoundEffect mCheer;

            public HowardDeanMovie(SoundEffect mCheer) : base(150)
            {
                this.mCheer = mCheer;

                AddScalar(-1.5f, 0.5f, 0, 50, 2f, 0);
                AddScalar(0.5f, 0.5f, 50, 100, 1f, 0);
                AddFunction("noise", 45, 0);

                AddScalar(0.5f, 1.5f, 100, 150, 1.5f, 0);
            }
            public override void Functions(string mFunctionName)
            {
                if (mFunctionName == "noise")
                {
                    mCheer.Play();
                }

                base.Functions(mFunctionName);
            }
        }

    }
}
