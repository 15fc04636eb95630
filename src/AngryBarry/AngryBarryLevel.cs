/*
 * Runs one stage of a brawler in which progress is measured by the camera's X position. Each
 * Update reads the settings and keyboard, then runs a keyboard editor for placing decals
 * (Graffiti) that prints them as AddGraffiti calls. It also lets a second controller join,
 * rebuilds a per-layer map of fighter footprints, tests enemy zones and trigger zones against the
 * camera, runs the base update and re-sorts the pawns. Subclasses register zones with AddEnemyZone
 * and AddTriggerZone and answer them by overriding AddEnemy and Trigger, which are empty here.
 * Drawing helpers filter pawns by draw layer, draw decals near the camera and play a flag
 * animation; GetResources and Initalize must both run before DrawMovies, since it uses the
 * textures and the FlagMovie they create.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using TelneRia.Engine;

namespace AngryBarry
{
    internal class AngryBarryLevel : Level
    {
        Movie mBumpMovie;

        /// <summary>
        /// mMainPlayer must be assigned before a second player joins, because the join path in
        /// Update calls SetPlayer(0) on it.
        /// </summary>
        protected PlayerPawn mMainPlayer;
        protected PlayerPawn mSecondPlayer;

        protected int mGameMode;
        /// <summary>
        /// Joining is possible only while this is above zero, and Update lowers it by one each
        /// frame, so from -100 the join window stays closed until some other code raises it.
        /// </summary>
        protected int mNewPlayerTimer = -100;

        public float mLayerChangeUpPower = 62000.0f;
        public float mLayerChangeDownPower = 28000.0f;

        public float mChangeLayerUpTime = 35.0f;
        public float mChangeLayerDownTime = 35.0f;

        /// <summary>
        /// Vertical floor positions and depth scales of the two layers; a joining second player is
        /// placed at mLowerLevelPosition, and DrawMovies draws at mUpperLevelScale plus 0.2.
        /// </summary>
        public float mUpperLevelPosition = 180.0f + 4.0f;
        public float mLowerLevelPosition = 480.0f + 4.0f;
        public float mUpperLevelScale = 1.05f;
        public float mLowerLevelScale = 1.00f;

        protected Vector2 mGravity = new Vector2(0, 1300.0f);

        /// <summary>
        /// Song indexes chosen by Update from sub_level: 0 selects mFirstSong and 1 selects
        /// mSecondSong.
        /// </summary>
        protected int mFirstSong = 1;
        protected int mSecondSong = 2;

        protected bool mAct2;

        /// <summary>
        /// Shared by every enemy zone and counted in frames: Update lowers it by one per call and
        /// each spawn resets it to the zone's mMinPause. Random spawns need it below zero, and a
        /// spawn is forced once it falls below -mMaxPause. For example, with mMinPause 60 and
        /// mMaxPause 200, random spawns resume 61 frames after a spawn and one is forced after
        /// about 261 frames.
        /// </summary>
        private float mAttackPauseTimer;
        /// <summary>
        /// With a fixed seed, the spawn rolls follow the same sequence on every run, as long as the
        /// calls come in the same order.
        /// </summary>
        System.Random mRandom;

        //--------------------------------------------------------------------------------------------
        // Properties

        public virtual Color LevelColor
        {
            // Default tint for the level; subclasses can override it.
            get { return Color.White; }
        }

        /// <summary>
        /// Orders decals by X, left to right, and returns 0 on equal X. List.Sort is not stable, so
        /// decals with equal X may swap places between sorts.
        /// </summary>
        protected virtual int GraffitiComparison(Graffiti a, Graffiti b)
        {
            if (a.mPosition.X > b.mPosition.X)
                return 1;
            else if (a.mPosition.X < b.mPosition.X)
                return -1;

            return 0;
        }

        /// <summary>
        /// Appends without sorting; the editor keys in Update sort the list when they need X order.
        /// </summary>
        protected void AddGraffiti(int mID, Vector2 mPosition, float mRotation, float mScale, float mDepth)
        {
            Graffiti NewGraphic = new Graffiti(mID, mPosition, mRotation, mScale, mDepth);
            mGraffifi.Add(NewGraphic);
        }

        /// <summary>
        /// The texture ID and colour are appended in parallel, so a Graffiti's mID indexes both
        /// lists and the two lists must keep the same length and order.
        /// </summary>
        protected void AddGraffitiTexture(string mName, Color mColor, ResourceLibrary mResources)
        {
            mGraffifiTextures.Add(mResources.GetTextureID(mName));
            mGraffifiColors.Add(mColor);
        }

        /// <summary>
        /// Index into mGraffifi of the decal being edited, or -1 when none; DrawGraffitti tints
        /// this one red.
        /// </summary>
        private int mSelectedGraffiti = -1;
        /// <summary>
        /// Depth given to decals created with the Insert key.
        /// </summary>
        protected float mGraffitiDepth = 1.0f;
        /// <summary>
        /// Horizontal distance from the camera at which TestNewEnemy places new enemies, to the
        /// left or right.
        /// </summary>
        protected float mEnemySpawnDistance = 800.0f;

        //------------------------------------------------------------------------------------------------------------------

        public AngryBarryLevel()
        {
            // Fixed seed, so the enemy spawn pattern repeats between runs.
            mRandom = new System.Random(6843612);

            // mTriggerFlags is a fixed array of 100 read at the same index as mTriggerZones, so
            // each trigger zone's fired state lives at its insertion index.
            mEnemyZones = new List<EnemyZone>(100);
            mTriggerZones = new List<TriggerZone>(100);
            mTriggerFlags = new bool[100];
            mAreaMap = new List<AreaDiscription>(100);

            mGraffifiTextures = new List<int>(20);
            mGraffifiColors = new List<Color>(20);
            mGraffifi = new List<Graffiti>(200);
        }

        public override void GetResources(ResourceLibrary mResources)
        {
            // These two textures are used only by DrawMovies.
            mBarryPose = mResources.GetTexture("barry_pose");
            mFlag = mResources.GetTexture("flag");

            base.GetResources(mResources);
        }

        public override void Initalize(Dictionary<string, int> mSettings, World mWorld, Camera mCamera, ControlManager[] mControlManagers, ResourceLibrary mResources)
        {
            // Clearing the flags lets every trigger zone fire again after the level is initialised
            // again.
            for (int i = 0; i < mTriggerFlags.Length; ++i)
                mTriggerFlags[i] = false;

            mFlagMovie = new FlagMovie();

            // sub_level is written as 0 and then read back, so mAct2 is false when this method
            // returns; Update recomputes it from the settings each frame.
            mSettings["sub_level"] = 0;
            mAct2 = mSettings["sub_level"] == 1;

            base.Initalize(mSettings, mWorld, mCamera, mControlManagers, mResources);
        }

        /// <summary>
        /// Only IDs 0 and 1 start the flag movie; any other ID does nothing.
        /// </summary>
        public void PlayMovie(int mMovieID)
        {
            if (mMovieID == 0)
                mFlagMovie.Play(0);
            else if (mMovieID == 1)
                mFlagMovie.Play(1);
        }

        /// <summary>
        /// Matches enemies by the exact runtime class name against six names and tells each one to
        /// leave, casting it to FighterPawn. A class derived from one of these under another name
        /// is not matched.
        /// </summary>
        protected void LeaveEnemies()
        {
            for (int i = 0; i < mLocalPawns.Count; ++i)
            {
                string CurrentType = mLocalPawns[i].GetType().Name;

                if (CurrentType == "CatLadyPawn" || CurrentType == "AgentPawn" || CurrentType == "NerdPawn" || CurrentType == "MormonPawn" || CurrentType == "WolfPawn" || CurrentType == "RushPawn")
                    (mLocalPawns[i] as FighterPawn).Leave();
            }
        }

        /// <summary>
        /// Uses the same six-name match, but only flags the pawns with DeleteMe; it does not remove
        /// them from the list itself.
        /// </summary>
        protected void DeleteEnemies()
        {
            for (int i = 0; i < mLocalPawns.Count; ++i)
            {
                string CurrentType = mLocalPawns[i].GetType().Name;

                if (CurrentType == "CatLadyPawn" || CurrentType == "AgentPawn" || CurrentType == "NerdPawn" || CurrentType == "MormonPawn" || CurrentType == "WolfPawn" || CurrentType == "RushPawn")
                    mLocalPawns[i].DeleteMe = true;
            }
        }

        /// <summary>
        /// The previous and current keyboard states; comparing them detects the single frame in
        /// which a key goes down.
        /// </summary>
        private KeyboardState mLastKeyState;
        private KeyboardState mKeyState;

        /// <summary>
        /// Order each frame: editor keys, flag movie tick, music, second-player join, area map
        /// rebuild, enemy zones, triggers, base update, pawn sort, then both timers count down by
        /// one.
        /// </summary>
        public override void Update(GameTime mGameTime, ParticleManager mParticleManager, ResourceLibrary mResources, Dictionary<string, int> mSettings, Camera mCamera, ControlManager[] mControlManagers)
        {
            // Recomputed every frame, so a sub_level change made elsewhere takes effect on the
            // next Update.
            mAct2 = mSettings["sub_level"] == 1;

            // Captured before base.Update, so the enemy and trigger tests use the camera position
            // from the start of the frame.
            Vector2 CameraPosition = mCamera.Position;

            // DEBUG for graffiti placement setup
            // --------------------------------------------------------------------------------------

            mLastKeyState = mKeyState;
            // Each editor key below acts when it is down now but was up last frame, except the
            // move and rotate keys, which repeat while held.
            mKeyState = Keyboard.GetState();

            // W selects the next decal in X order. Sorting can move the selected decal, so it is
            // marked, the list is sorted, its new index is found and the mark is cleared before
            // stepping. For example, if the selection at index 2 sorts to index 4, W selects 5;
            // stepping past the last decal wraps to 0.
            if (mKeyState.IsKeyDown(Keys.W) && !mLastKeyState.IsKeyDown(Keys.W))
            {
                if (mSelectedGraffiti != -1)
                {
                    mGraffifi[mSelectedGraffiti].mSelected = true;
                    mGraffifi.Sort(new Comparison<Graffiti>(GraffitiComparison));

                    for (int i = 0; i < mGraffifi.Count; ++i)
                    {
                        if (mGraffifi[i].mSelected)
                        {
                            mSelectedGraffiti = i;
                            mGraffifi[i].mSelected = false;
                        }
                    }
                }

                mSelectedGraffiti++;

                if (mSelectedGraffiti > mGraffifi.Count - 1)
                    mSelectedGraffiti = 0;
            }

            // Q does the same as W but steps backwards, wrapping from index 0 to the last decal.
            if (mKeyState.IsKeyDown(Keys.Q) && !mLastKeyState.IsKeyDown(Keys.Q))
            {
                if (mSelectedGraffiti != -1)
                {
                    mGraffifi[mSelectedGraffiti].mSelected = true;
                    mGraffifi.Sort(new Comparison<Graffiti>(GraffitiComparison));

                    for (int i = 0; i < mGraffifi.Count; ++i)
                    {
                        if (mGraffifi[i].mSelected)
                        {
                            mSelectedGraffiti = i;
                            mGraffifi[i].mSelected = false;
                        }
                    }
                }

                mSelectedGraffiti--;

                if (mSelectedGraffiti < 0)
                    mSelectedGraffiti = mGraffifi.Count - 1;
            }

            // R selects the decal nearest the camera by squared distance, or -1 if the list is
            // empty.
            if (mKeyState.IsKeyDown(Keys.R) && !mLastKeyState.IsKeyDown(Keys.R))
            {
                int mSelect = -1;
                float mMinimum = float.MaxValue;

                for (int i = 0; i < mGraffifi.Count; ++i)
                {
                    float mDis = (mCamera.Position - mGraffifi[i].mPosition).LengthSquared();

                    if (mDis < mMinimum)
                    {
                        mMinimum = mDis;
                        mSelect = i;
                    }
                }

                mSelectedGraffiti = mSelect;
            }

            // Moves are 0.6 units and rotations 0.25 degrees per frame while the key is held. The
            // integer X and Y that DrawGraffitti uses for culling are set only in the Graffiti
            // constructor, so moving a decal here does not change them.
            if (mSelectedGraffiti >= 0)
            {
                if (mKeyState.IsKeyDown(Keys.NumPad2))
                    mGraffifi[mSelectedGraffiti].mPosition += new Vector2(0, 0.6f);

                if (mKeyState.IsKeyDown(Keys.NumPad8))
                    mGraffifi[mSelectedGraffiti].mPosition += new Vector2(0, -0.6f);

                if (mKeyState.IsKeyDown(Keys.NumPad4))
                    mGraffifi[mSelectedGraffiti].mPosition += new Vector2(-0.6f, 0);

                if (mKeyState.IsKeyDown(Keys.NumPad6))
                    mGraffifi[mSelectedGraffiti].mPosition += new Vector2(0.6f, 0);

                if (mKeyState.IsKeyDown(Keys.NumPad9))
                    mGraffifi[mSelectedGraffiti].mRotation += MathHelper.ToRadians(0.25f);

                if (mKeyState.IsKeyDown(Keys.NumPad7))
                    mGraffifi[mSelectedGraffiti].mRotation -= MathHelper.ToRadians(0.25f);

                // Scale changes by 0.1 on both axes once per press.
                if (mKeyState.IsKeyDown(Keys.NumPad1) && !mLastKeyState.IsKeyDown(Keys.NumPad1))
                    mGraffifi[mSelectedGraffiti].mScale -= Vector2.One * 0.1f;

                if (mKeyState.IsKeyDown(Keys.NumPad3) && !mLastKeyState.IsKeyDown(Keys.NumPad3))
                    mGraffifi[mSelectedGraffiti].mScale += Vector2.One * 0.1f;

                // The texture index is clamped to the last registered texture on the way up and to
                // 0 on the way down.
                if (mKeyState.IsKeyDown(Keys.Add) && !mLastKeyState.IsKeyDown(Keys.Add))
                {
                    mGraffifi[mSelectedGraffiti].mID++;

                    if (mGraffifi[mSelectedGraffiti].mID >= mGraffifiTextures.Count)
                        mGraffifi[mSelectedGraffiti].mID = mGraffifiTextures.Count - 1;
                }

                if (mKeyState.IsKeyDown(Keys.Subtract) && !mLastKeyState.IsKeyDown(Keys.Subtract))
                {
                    mGraffifi[mSelectedGraffiti].mID--;

                    if (mGraffifi[mSelectedGraffiti].mID < 0)
                        mGraffifi[mSelectedGraffiti].mID = 0;
                }
            }

            // Insert creates a decal at the camera with texture 0 and scale 1, then reselects the
            // decal nearest the camera. That is the new decal at distance 0, unless an earlier
            // decal also sits exactly at the camera.
            if (mKeyState.IsKeyDown(Keys.Insert) && !mLastKeyState.IsKeyDown(Keys.Insert))
            {
                Graffiti NewGraphic = new Graffiti(0, mCamera.Position, 0, 1, mGraffitiDepth);
                mGraffifi.Add(NewGraphic);
                mSelectedGraffiti = mGraffifi.Count - 1;

                // FIND CLOSEST TO MID TO SELECT
                int mSelect = -1;
                float mMinimum = float.MaxValue;

                for (int i = 0; i < mGraffifi.Count; ++i)
                {
                    float mDis = (mCamera.Position - mGraffifi[i].mPosition).LengthSquared(); 

                    if (mDis < mMinimum)
                    {
                        mMinimum = mDis;
                        mSelect = i;
                    }
                }

                mSelectedGraffiti = mSelect;
            }

            // Delete removes the selected decal if there is one, re-sorts the list and selects
            // whichever remaining decal is nearest the camera.
            if (mKeyState.IsKeyDown(Keys.Delete) && !mLastKeyState.IsKeyDown(Keys.Delete))
            {
                if (mSelectedGraffiti >= 0)
                    mGraffifi.RemoveAt(mSelectedGraffiti);
                mSelectedGraffiti = -1;

                mGraffifi.Sort(new Comparison<Graffiti>(GraffitiComparison));

                // FIND CLOSEST TO MID TO SELECT
                int mSelect = -1;
                float mMinimum = float.MaxValue;

                for (int i = 0; i < mGraffifi.Count; ++i)
                {
                    float mDis = (mCamera.Position - mGraffifi[i].mPosition).LengthSquared();

                    if (mDis < mMinimum)
                    {
                        mMinimum = mDis;
                        mSelect = i;
                    }
                }

                mSelectedGraffiti = mSelect;
            }

            // Enter sorts the decals by X and prints each as an AddGraffiti call in source form,
            // then clears the selection. Only the X component of the scale is written, matching
            // the single scale parameter of AddGraffiti.
            if (mKeyState.IsKeyDown(Keys.Enter) && !mLastKeyState.IsKeyDown(Keys.Enter))
            {
                mGraffifi.Sort(new Comparison<Graffiti>(GraffitiComparison));

                Console.WriteLine("save");
                Console.WriteLine("");

                for (int i = 0; i < mGraffifi.Count; ++i)
                {
                    Vector2 mPos = mGraffifi[i].mPosition;

                    Console.Write("AddGraffiti(");
                    Console.Write(mGraffifi[i].mID + ", ");
                    Console.Write("new Vector2(" + mPos.X + "f, " + mPos.Y + "f), ");
                    Console.Write(mGraffifi[i].mRotation + "f, ");
                    Console.Write(mGraffifi[i].mScale.X + "f, ");
                    Console.Write(mGraffifi[i].mDepth + "f");
                    Console.Write(");");
                    Console.WriteLine();
                }

                mSelectedGraffiti = -1;
            }

            // --------------------------------------------------------------------------------------
            // DEBUG for graffiti placement

            if (mFlagMovie != null)
                mFlagMovie.Update(1);

            // The song is set only while menus are hidden (show_menus -1) and the current song
            // index is 1 or lower. A sub_level other than 0 or 1 selects no song.
            if ((int)mSettings["show_menus"] == -1 && AudioManager.CurrentSong <= 1)
            {
                if ((int)mSettings["sub_level"] == 0)
                    AudioManager.SetSong(mFirstSong);
                else if ((int)mSettings["sub_level"] == 1)
                    AudioManager.SetSong(mSecondSong);
            }

            // Tells GameLogic whether the join prompt is open: a second player is absent
            // (two_player below zero) and the join timer is positive.
            if ((int)mSettings["two_player"] < 0 && mNewPlayerTimer > 0)
                GameLogic.Player2Start(true);
            else
                GameLogic.Player2Start(false);

            // Scans every controller except the main one; the first that has Start held joins, and
            // the break stops any further join that frame.
            if ((int)mSettings["two_player"] < 0 && mNewPlayerTimer > 0)
            {
                for (int i = 0; i < mControlManagers.Length; ++i)
                {
                    if (i != (int)mSettings["main_controller"])
                    {
                        bool[] CurrentState = mControlManagers[i].GetState();

                        if (CurrentState[(int)Buttons.Start] == true)
                        {
                            // The new player appears at the camera's current X on the lower floor.
                            float X = mCamera.Position.X;

                            Console.WriteLine("Second Player Started");

                            mSettings["second_controller"] = i;
                            mSettings["player_2"] = 1;

                            PlayerPawn SecondPlayer = new BarryPawn(new Vector2(X, mLowerLevelPosition), mResources, mSettings);

                            // Indices are assigned here, 1 for the new pawn and 0 for the main
                            // player, before the pawn is added to the level and to GameLogic.
                            SecondPlayer.SetPlayer(1);
                            mMainPlayer.SetPlayer(0);

                            SecondPlayer.SetControlManager(mControlManagers[i]);

                            mSecondPlayer = SecondPlayer;

                            AddPawn(SecondPlayer);
                            GameLogic.AddPlayer(SecondPlayer, this, 1);

                            // Setting two_player to 1 makes the join condition false from the next
                            // frame on.
                            mSettings["two_player"] = 1;

                            break;
                        }
                    }
                }
            }

            // Rebuilt before the enemy checks so QueryAreaMap reflects this frame's fighters.
            UpdateAreaMap();

            // check for new enemies
            for (int i = 0; i < mEnemyZones.Count; ++i)
            {
                EnemyZone CurrentZone = mEnemyZones[i];

                // Every zone is tested each frame, so several zones can spawn in one frame, but
                // each spawn resets the shared mAttackPauseTimer.
                TestNewEnemy(
                    CameraPosition,
                    CurrentZone.mType,
                    CurrentZone.mSubType,
                    CurrentZone.mMin,
                    CurrentZone.mMax,
                    CurrentZone.mTypeMax,
                    CurrentZone.mChance,
                    CurrentZone.mMinPause,
                    CurrentZone.mMaxPause,
                    CurrentZone.mCrazyFactor,
                    mResources);
            }

            // test triggers
            for (int i = 0; i < mTriggerZones.Count; ++i)
            {
                // Each trigger fires once: it runs on the first frame the camera's X is strictly
                // between mMin and mMax, then its flag stays set until Initalize clears it. For
                // example, a zone from 1000 to 1200 fires when the camera first passes X 1000.
                if (mTriggerFlags[i] == false)
                {
                    TriggerZone CurrentZone = mTriggerZones[i];

                    if (CameraPosition.X > CurrentZone.mMin && CameraPosition.X < CurrentZone.mMax)
                    {
                        Trigger(CurrentZone.mName, mSettings, mCamera, mResources);

                        mTriggerFlags[i] = true;
                    }
                }
            }

            // Sorting after the base update keeps mLocalPawns in PawnComparison order for the draw
            // passes.
            base.Update(mGameTime, mParticleManager, mResources, mSettings, mCamera, mControlManagers);

            SortPawns();

            // Both timers count Update calls, not elapsed time.
            mAttackPauseTimer--;
            mNewPlayerTimer--;
        }

        //------------------------------------------------------------------------
        // Area Map Queries

        struct AreaDiscription
        {
            /// <summary>
            /// One fighter's horizontal footprint on layer 0 or 1; mStart is treated as the centre
            /// when it is queried.
            /// </summary>
            public int mLayer;
            public float mStart;
            public float mWidth;

            public AreaDiscription(int mLayer, float mStart, float mWidth)
            {
                this.mLayer = mLayer;
                this.mStart = mStart;
                this.mWidth = mWidth;
            }
        }

        private List<AreaDiscription> mAreaMap;

        void UpdateAreaMap()
        {
            // Cleared and rebuilt from the current pawns on every Update.
            mAreaMap.Clear();

            for (int j = 0; j < mLocalPawns.Count; j++)
            {
                // Every pawn in mLocalPawns is expected to be a FighterPawn here; any other type
                // would make the cast yield null.
                FighterPawn CurrentFighter = mLocalPawns[j] as FighterPawn;

                int CurrentLayer = CurrentFighter.LevelLayer;

                // Fighters on any layer other than 0 or 1 are left out of the map.
                if (CurrentLayer == 0 || CurrentLayer == 1)
                {
                    float mLocalStart = CurrentFighter.mBodyGeometry.Position.X;
                    float mLocalWidth = CurrentFighter.mBodyGeometry.Size.X;

                    // A fighter in the air is recorded on both layers, so it blocks queries from
                    // either side.
                    if (CurrentFighter.OnFloor)
                        mAreaMap.Add(new AreaDiscription(CurrentLayer, mLocalStart, mLocalWidth));
                    else
                    {
                        mAreaMap.Add(new AreaDiscription(0, mLocalStart, mLocalWidth));
                        mAreaMap.Add(new AreaDiscription(1, mLocalStart, mLocalWidth));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if any footprint on the opposite layer has an edge inside a window four
        /// times mWidth, centred on mHorizontal. For example, mHorizontal 500 and mWidth 20 give
        /// 460 to 540, and a footprint centred at 530 with width 30 has its left edge at 515, which
        /// is inside. A footprint that fully spans the window with both edges outside it does not
        /// count.
        /// </summary>
        public bool QueryAreaMap(int mLayer, float mHorizontal, float mWidth)
        {
            bool mInCollision = false;

            mWidth *= 4.0f;

            float mTotalHorizontal = mHorizontal - mWidth * 0.5f;
            float mMaxHorizontal = mHorizontal + mWidth * 0.5f;

            for (int i = 0; i < mAreaMap.Count; ++i)
            {
                // Only the opposite layer is compared, and a query for any layer other than 0 or 1
                // returns false.
                if ((mLayer == 0 && mAreaMap[i].mLayer == 1) || (mLayer == 1 && mAreaMap[i].mLayer == 0))
                {
                    float mLocalMin = mAreaMap[i].mStart - mAreaMap[i].mWidth * 0.5f;
                    float mLocalMax = mAreaMap[i].mStart + mAreaMap[i].mWidth * 0.5f;

                    if (mLocalMin >= mTotalHorizontal && mLocalMin <= mMaxHorizontal)
                        mInCollision = true;
                    else if (mLocalMax >= mTotalHorizontal && mLocalMax <= mMaxHorizontal)
                        mInCollision = true;
                }
            }

            return mInCollision;
        }

        /// <summary>
        /// Adds nothing to the base foreground drawing.
        /// </summary>
        public override void DrawForeground(SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
        {
            base.DrawForeground(mSpriteBatch, mResources, mCamera);
        }

        //-----------------------------------------------------------------------------
        // Level Zones

        // Enemy Zones

        struct EnemyZone
        {
            /// <summary>
            /// mType is the name counted by CountPawnsOfType to cap this zone, while mSubType is
            /// what gets passed to AddEnemy. mMin and mMax bound the camera X range in which the
            /// zone is active.
            /// </summary>
            public string mType;
            public string mSubType;
            public float mMin;
            public float mMax;
            public int mTypeMax;
            /// <summary>
            /// A spawn roll succeeds when Random.Next(0, mChance) returns 0, which is 1 in mChance
            /// per frame; mChance 1 or 0 always succeeds.
            /// </summary>
            public int mChance;
            /// <summary>
            /// Pauses in frames: mMinPause is written into mAttackPauseTimer after a spawn, and
            /// falling below -mMaxPause forces a spawn.
            /// </summary>
            public int mMinPause;
            public int mMaxPause;

            /// <summary>
            /// When above zero, the zone spawns at once if none of its type are present and may
            /// keep going past mTypeMax up to mTypeMax times this factor.
            /// </summary>
            public int mCrazyFactor;

            public EnemyZone(string mType, string mSubType, float mMin, float mMax, int mTypeMax, int mChance, int mMinPause, int mMaxPause, int mCrazyFactor)
            {
                this.mType = mType;
                this.mSubType = mSubType;
                this.mMin = mMin;
                this.mMax = mMax;
                this.mTypeMax = mTypeMax;
                this.mChance = mChance;
                this.mMinPause = mMinPause;
                this.mMaxPause = mMaxPause;

                this.mCrazyFactor = mCrazyFactor;
            }
        }

        private List<EnemyZone> mEnemyZones;

        /// <summary>
        /// Zones are tested in the order they are added.
        /// </summary>
        protected void AddEnemyZone(string mType, string mSubType, float mMin, float mMax, int mTypeMax, int mChance, int mMinPause, int mMaxPause, int mCrazyFactor)
        {
            EnemyZone mNewZone = new EnemyZone(mType, mSubType, mMin, mMax, mTypeMax, mChance, mMinPause, mMaxPause, mCrazyFactor);
            mEnemyZones.Add(mNewZone);
        }

        /// <summary>
        /// A named horizontal camera range that calls Trigger once when the camera enters it.
        /// </summary>
        struct TriggerZone
        {
            public string mName;
            public float mMin;
            public float mMax;

            public TriggerZone(string mName, float mMin, float mMax)
            {
                this.mName = mName;
                this.mMin = mMin;
                this.mMax = mMax;
            }
        }

        private List<TriggerZone> mTriggerZones;
        private bool[] mTriggerFlags;

        /// <summary>
        /// The insertion index is also the zone's index into mTriggerFlags.
        /// </summary>
        protected void AddTriggerZone(string mName, float mMin, float mMax)
        {
            mTriggerZones.Add(new TriggerZone(mName, mMin, mMax));
        }

        //------------------------------------------------------------------------
        // Enemies

        private void TestNewEnemy(Vector2 mLocation, string mType, string mSubType, float mMin, float mMax, int mTypeMax, int mChance, int mMinPause, int mMaxPause, int mCrazyFactor, ResourceLibrary mResources)
        {
            // The count is taken for mType, which need not be the same class as the mSubType that
            // is spawned.
            int mCount = CountPawnsOfType(mType);

            if (mLocation.X > mMin && mLocation.X < mMax)
            {
                if (mCount < mTypeMax)
                {
                    // A random spawn also requires the shared pause timer to be below zero.
                    bool mGo = (mRandom.Next(0, mChance) < 1) && (mAttackPauseTimer < 0);

                    // A spawn happens on a random hit after the pause, when the zone has a crazy
                    // factor and none of its type exist, or when the pause has overrun mMaxPause.
                    // For example, with mMaxPause 200 a spawn is forced once the timer reaches
                    // -201, whatever the roll.
                    if (mGo || (mCount == 0 && mCrazyFactor > 0) || (mAttackPauseTimer < -mMaxPause))
                    {
                        float mHorizontal = mLocation.X;

                        // Even odds of appearing to the right or to the left of the camera,
                        // mEnemySpawnDistance away.
                        if (mRandom.Next(0, 100) < 50)
                            mHorizontal += mEnemySpawnDistance;
                        else
                            mHorizontal -= mEnemySpawnDistance;

                        AddEnemy(mSubType, mHorizontal, mResources);

                        // Restarts the shared pause, which holds back random spawns in every zone.
                        mAttackPauseTimer = mMinPause;
                    }
                }
                else
                {
                    // At or over the normal cap, a zone with a crazy factor may still spawn on a
                    // random hit, ignoring the pause timer, up to mTypeMax times mCrazyFactor. For
                    // example, a cap of 2 and a factor of 3 allow up to 6.
                    if (mCrazyFactor > 0)
                    {
                        if (mRandom.Next(0, mChance) < 1 && mCount < mTypeMax * mCrazyFactor)
                        {
                            float mHorizontal = mLocation.X;

                            if (mRandom.Next(0, 100) < 50)
                                mHorizontal += mEnemySpawnDistance;
                            else
                                mHorizontal -= mEnemySpawnDistance;

                            AddEnemy(mSubType, mHorizontal, mResources);

                            mAttackPauseTimer = mMinPause;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty here; a subclass maps the type name to an actual pawn and adds it at the given X.
        /// </summary>
        virtual protected void AddEnemy(string mType, float mHorizontal, ResourceLibrary mResources)
        {

        }

        /// <summary>
        /// Empty here; a subclass reacts to trigger zone names.
        /// </summary>
        virtual public void Trigger(string mName, Dictionary<string, int> mSettings, Camera mCamera, ResourceLibrary mResources)
        {

        }

        //--------------------------------------------------------------------
        // Draw Level

        protected void SortPawns()
        {
            // PawnComparison determines the draw order.
            mLocalPawns.Sort(new Comparison<Pawn>(PawnComparison));
        }

        /// <summary>
        /// Returns true while the flag movie plays, so a caller can tell whether the animation was
        /// drawn this frame.
        /// </summary>
        protected bool DrawMovies(SpriteBatch mSpriteBatch, Camera mCamera, ResourceLibrary mGraphicsLibrary)
        {
            bool mMovieIsPlaying = false;

            if (mFlagMovie.IsPlaying)
            {
                // Channel 1 is passed in the argument after the colour, channel 0 multiplies the
                // flag's 3.5 draw size, and channel 2 sets the horizontal screen fraction of the
                // poses.
                float mScale = mFlagMovie.GetScalar(1);
                Vector2 mFlagOrigin = new Vector2(mFlag.Width, mFlag.Height) * 0.5f;
                Vector2 mBarryOrigin = new Vector2(mBarryPose.Width, mBarryPose.Height) * 0.5f;

                mCamera.DrawBasic(mSpriteBatch, mFlag, new Vector2(0.5f, 0.5f), Color.White, mScale, mFlagOrigin, new Vector2(3.5f, 3.5f) * mFlagMovie.GetScalar(0), SpriteEffects.None, mCamera.CurrentOrderDepth, mUpperLevelScale + 0.2f);

                // Two half-transparent poses mirror each other: the second sits at 1 minus the
                // first's position and is flipped, so a channel 2 value of 0.25 places them at
                // 0.25 and 0.75.
                mCamera.DrawBasic(mSpriteBatch, mBarryPose, new Vector2(mFlagMovie.GetScalar(2), 0.5f), new Color(255, 255, 255, 128), 0, mBarryOrigin, new Vector2(0.7f, 0.7f), SpriteEffects.None, mCamera.CurrentOrderDepth, mUpperLevelScale + 0.2f);
                mCamera.DrawBasic(mSpriteBatch, mBarryPose, new Vector2(-mFlagMovie.GetScalar(2) + 1, 0.5f), new Color(255, 255, 255, 128), 0, mBarryOrigin, new Vector2(0.7f, 0.7f), SpriteEffects.FlipHorizontally, mCamera.CurrentOrderDepth, mUpperLevelScale + 0.2f);

                mMovieIsPlaying = true;
            }

            return mMovieIsPlaying;
        }

        protected void DrawGraffitti(Vector2 mOffset, SpriteBatch mSpriteBatch, ResourceLibrary mResources, Camera mCamera)
        {
            // Truncating to ints keeps the distance test in integer maths.
            int mCameraXOffset = (int)mCamera.Position.X;
            int mCameraYOffset = (int)mCamera.Position.Y;

            for (int i = 0; i < mGraffifi.Count; ++i)
            {
                int mRelX = mCameraXOffset - mGraffifi[i].X;
                int mRelY = mCameraYOffset - mGraffifi[i].Y;

                // distance to center of scene

                int mDis = mRelX * mRelX + mRelY * mRelY;

                // 1440000 is 1200 squared, so only decals within 1200 units of the camera are
                // drawn, measured from the integer X and Y set at construction.
                if (mDis < 1440000)
                {
                    Color mAdjust = mGraffifiColors[mGraffifi[i].mID];

                    // Highlights the decal selected in the editor.
                    if (i == mSelectedGraffiti)
                        mAdjust = Color.Red;

                    // mID must be a valid index into both mGraffifiTextures and mGraffifiColors.
                    int mCurrentTextureID = mGraffifiTextures[mGraffifi[i].mID];

                    mCamera.DrawSpriteCenter(
                        mSpriteBatch, 
                        mResources.GetTexture(mCurrentTextureID),
                        mGraffifi[i].mPosition + mOffset,
                        mAdjust, 
                        mGraffifi[i].mRotation,
                        mGraffifi[i].mScale,
                        SpriteEffects.None,
                        mGraffifi[i].mDepth
                        ); 
                }
            }
        }

        /// <summary>
        /// A placed decal; mSelected is set only briefly while Update re-sorts the list, to find
        /// the selection's new index.
        /// </summary>
        protected class Graffiti
        {
            public int mID;
            public Vector2 mPosition;
            public float mRotation;
            public Vector2 mScale;
            public float mDepth;

            public bool mSelected;

            /// <summary>
            /// Integer copies of the position taken at construction and used by DrawGraffitti for
            /// culling.
            /// </summary>
            public int X;
            public int Y;

            public Graffiti(int mID, Vector2 mPosition, float mRotation, float mScale, float mDepth)
            {
                this.mID = mID;
                this.mPosition = mPosition;
                this.mRotation = mRotation;
                // Construction takes one number and applies it to both axes.
                this.mScale = new Vector2(mScale);
                this.mDepth = mDepth;

                X = (int)mPosition.X;
                Y = (int)mPosition.Y;
            }
        }

        /// <summary>
        /// Parallel lists indexed by Graffiti.mID, plus the placed decals themselves.
        /// </summary>
        protected List<int> mGraffifiTextures;
        protected List<Color> mGraffifiColors;
        protected List<Graffiti> mGraffifi;

        /// <summary>
        /// Calls DrawUI only on pawns whose LevelDrawLayer equals mLayer.
        /// </summary>
        protected virtual void DrawPawnsUI(SpriteBatch mSpriteBatch, Vector2 mAdjustPosition, Vector2 mAdjustScale, float mZoomModify, Camera mCamera, ResourceLibrary mGraphicsLibrary, int mLayer)
        {
            for (int i = 0; i < mLocalPawns.Count; ++i)
            {
                int mCurrentLayer = (mLocalPawns[i] as FighterPawn).LevelDrawLayer;

                if (mCurrentLayer == mLayer)
                    mLocalPawns[i].DrawUI(mSpriteBatch, mZoomModify, 0.0f, mCamera, mGraphicsLibrary);
            }
        }

        /// <summary>
        /// The same layer filter as DrawPawnsUI, but for the front UI pass.
        /// </summary>
        protected virtual void DrawPawnsUIFront(SpriteBatch mSpriteBatch, Vector2 mAdjustPosition, Vector2 mAdjustScale, float mZoomModify, Camera mCamera, ResourceLibrary mGraphicsLibrary, int mLayer)
        {
            for (int i = 0; i < mLocalPawns.Count; ++i)
            {
                int mCurrentLayer = (mLocalPawns[i] as FighterPawn).LevelDrawLayer;

                if (mCurrentLayer == mLayer)
                    mLocalPawns[i].DrawUIFront(mSpriteBatch, mZoomModify, 0.0f, mCamera, mGraphicsLibrary);
            }
        }

        /// <summary>
        /// Draws the pawns on mLayer and then also calls base.DrawPawns; DrawPawnsLayerNoShader is
        /// the same loop without that call.
        /// </summary>
        protected virtual void DrawPawnsLayer(SpriteBatch mSpriteBatch, Vector2 mAdjustPosition, Vector2 mAdjustScale, float mZoomModify, Camera mCamera, ResourceLibrary mGraphicsLibrary, int mLayer, bool mToTarget)
        {
            for (int i = 0; i < mLocalPawns.Count; ++i)
            {
                if ((mLocalPawns[i] as FighterPawn).LevelDrawLayer == mLayer)
                    mLocalPawns[i].Draw(mSpriteBatch, mToTarget, mZoomModify, 0.0f, mCamera, mGraphicsLibrary);
            }

            base.DrawPawns(mSpriteBatch, mAdjustPosition, mAdjustScale, mZoomModify, mCamera, mGraphicsLibrary);
        }

        protected void DrawPawnsLayerNoShader(SpriteBatch mSpriteBatch, Vector2 mAdjustPosition, Vector2 mAdjustScale, float mZoomModify, Camera mCamera, ResourceLibrary mGraphicsLibrary, int mLayer, bool mToTarget)
        {
            for (int i = 0; i < mLocalPawns.Count; ++i)
            {
                if ((mLocalPawns[i] as FighterPawn).LevelDrawLayer == mLayer)
                    mLocalPawns[i].Draw(mSpriteBatch, mToTarget, mZoomModify, 0.0f, mCamera, mGraphicsLibrary);
            }
        }

        //--------------------------------------------------------------------
        // Flag Animation set up

        Texture2D mBarryPose;
        /// <summary>
        /// Loaded in GetResources along with mBarryPose.
        /// </summary>
        Texture2D mFlag;

        /// <summary>
        /// Created in Initalize and advanced by one each Update.
        /// </summary>
        private FlagMovie mFlagMovie;

        /// <summary>
        /// A 150-frame animation with three scalar channels, numbered 0, 1 and 2 by the last
        /// argument and read by DrawMovies through GetScalar. Channel 0 has segments over frames 0
        /// to 25, 25 to 100 and 100 to 150, channel 1 covers 0 to 150 in one segment, and channel 2
        /// splits at frame 25.
        /// </summary>
        class FlagMovie : Movie
        {
            public FlagMovie()
                : base(150)
            {
                AddScalar(10.00f, 1.0f, 0, 25, 2.0f, 0);
                AddScalar(1.00f, 1.0f, 25, 100, 1.0f, 0);
                AddScalar(1.00f, 1.0f, 100, 150, 1.5f, 0);

                AddScalar(1.00f, 0.0f, 0, 150, 2.0f, 1);

                AddScalar(-0.33f, 0.25f, 0, 25, 2.0f, 2);
                AddScalar( 0.25f, 0.25f, 25, 150, 1.0f, 2);
            }

            /// <summary>
            /// Adds no function names of its own beyond the base handling.
            /// </summary>
            public override void Functions(string mFunctionName)
            {
                base.Functions(mFunctionName);
            }
        }

        //--------------------------------------------------------------------
        // Control Buttons

        public enum Buttons
        {
            /// <summary>
            /// The declaration order gives the indexes into the array that ControlManager.GetState
            /// returns, so Start is index 6 as read by the join code.
            /// </summary>
            Up,
            Down,
            Left,
            Right,
            A,
            B,
            Start,
            Back,
            X,
            RightTrigger,
            Y
        }

    }
}
