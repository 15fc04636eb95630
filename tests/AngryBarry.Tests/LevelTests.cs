/*
 * Drives the real engine through scripted input to check how the levels play: each test passes
 * GameRun.Run a script that first reaches the Park, then mixes input lines with Actions that read
 * or change the game mid-run, and asserts on the printed output or on state read afterward. Barry,
 * Teleport and Controller read the live game through the static player list and GameRun's
 * reflection helpers, so they only mean something during or after a run. Checks that must catch a
 * short-lived state are polled with Repeat and collected into flags that are asserted once the run
 * ends.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using TelneRia.Engine;
using Xunit;

namespace AngryBarry.Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Read again at each access, so inside an Action it gives the first player as of that
        /// frame; the first test shows it is Barry on controller one.
        /// </summary>
        static PlayerPawn Barry
        {
            get { return GameLogic.Players[0]; }
        }

        static void Teleport(float mX)
        {
            // Only X changes; Barry keeps his current height.
            Vector2 mPosition = new Vector2(mX, Barry.mBodyGeometry.Position.Y);
            Barry.mBodyGeometry.Position = mPosition;
            // LastPosition gets the same point as Position, so the body's recorded previous
            // position is not left at the old spot.
            Barry.mBodyGeometry.LastPosition = mPosition;
            // The camera follows at once, or it would hold Barry within its view.
            GameRun.Camera.Update(new GameTime(), GameRun.Level.mBoundary);
            GameRun.Camera.Snap();
        }

        static ControlManager Controller(int mIndex)
        {
            // Read by reflection from the engine's private array; index 0 is controller one and 1
            // is controller two, as the tests compare them with each player's Controller.
            return ((ControlManager[])GameRun.Field(GameRun.Game, "mControlManagers"))[mIndex];
        }

        [Fact]
        public void NewGameGoesThroughTheStoryIntoTheParkWithBarryOnControllerOne()
        {
            // The trailing "screen" line makes the run print a frame's textures, which the
            // Contains checks below search.
            string mPrinted = GameRun.Run(GameRun.ToPark, "screen");

            Assert.Equal("level", GameRun.Screen);
            // The HUD: Barry's portrait and the votes still needed.
            Assert.Contains("texture=UI/profile_player_0", mPrinted);
            Assert.Contains("texture=UI/Digits/0", mPrinted);
            Assert.IsType<ParkLevel>(GameRun.Level);
            Assert.Single(GameLogic.Players);
            Assert.IsType<BarryPawn>(Barry);
            Assert.Same(Controller(0), Barry.Controller);
            Assert.Equal(45, Barry.Health);
            Assert.Equal(4000, GameRun.Settings["required_votes"]);
        }

        [Fact]
        public void HardModeRaisesTheQuotasAndLowersHealth()
        {
            // "3 Down" moves the menu selection down once before MenuToPark's first Space confirms
            // it, which picks the hard game.
            GameRun.Run(GameRun.ToMainMenu, "3 Down\n5", GameRun.MenuToPark);

            Assert.Equal(1, GameRun.Settings["hard"]);
            Assert.Equal(6000, GameRun.Settings["required_votes"]);
            Assert.Equal(24000, GameRun.Settings["level_votes_4"]);
            Assert.Equal(38, Barry.Health);
        }

        [Fact]
        public void BarryWalksJumpsDucksPunchesAndKicks()
        {
            // Captured by the first Action after reaching the Park, so the walk is measured from
            // wherever Barry stood then.
            float mStartX = 0;
            // Sixty frames of Right must carry him more than 200 units, and ten frames of Space
            // leave him airborne; 80 idle frames let him land before the duck and attack checks.
            GameRun.Run(GameRun.ToPark,
                (Action)(() => mStartX = Barry.mBodyGeometry.Position.X),
                "60 Right",
                (Action)(() => Assert.True(Barry.mBodyGeometry.Position.X > mStartX + 200)),
                "10 Space",
                (Action)(() => Assert.False(Barry.OnFloor)),
                "80\n10 Down",
                (Action)(() => Assert.Equal(9, Barry.CurrentAnimationID)),
                "3 Down A",
                (Action)(() => Assert.Equal(18, Barry.CurrentAnimationID)),
                "60\n2 A",
                (Action)(() => { Assert.Equal("attack", Barry.State); Assert.Equal(2, Barry.CurrentAnimationID); }),
                "60\n2 D",
                (Action)(() => { Assert.Equal("attack", Barry.State); Assert.Equal(13, Barry.CurrentAnimationID); }));
        }

        [Fact]
        public void HeldKickChargesTheMegaPunchAndPunchInTheAirDropKicks()
        {
            bool mCharged = false;
            bool mMegaPunch = false;
            // D is held one frame at a time for 120 frames with a check after each, since the
            // charging state and animation 19 may last only a few frames. After 60 idle frames he
            // jumps, waits 3 frames and presses A in the air.
            GameRun.Run(GameRun.ToPark,
                GameRun.Repeat(120, "1 D", () =>
                {
                    mCharged |= Barry.State == "charging";
                    mMegaPunch |= Barry.CurrentAnimationID == 19;
                }),
                "60", "10 Space\n3\n2 A",
                (Action)(() => { Assert.Equal("dropkick", Barry.State); Assert.Equal(20, Barry.CurrentAnimationID); }));

            Assert.True(mCharged);
            Assert.True(mMegaPunch);
        }

        [Fact]
        public void PunchThenKickIsACombo()
        {
            bool mCombo = false;
            // A, three idle frames, then D; the next 30 frames are each polled for animation 15.
            GameRun.Run(GameRun.ToPark, "2 A\n3\n2 D", GameRun.Repeat(30, "1", () => mCombo |= Barry.CurrentAnimationID == 15));

            Assert.True(mCombo);
        }

        [Fact]
        public void EnemiesSpawnFightAndDieForVotes()
        {
            // Sixty rounds of A, 3 idle, D and 25 idle frames: 60 × 32 = 1920 frames of fighting.
            object[] mFight = new object[240];
            for (int i = 0; i < mFight.Length; i += 4)
            {
                mFight[i] = "2 A";
                mFight[i + 1] = "3";
                mFight[i + 2] = "2 D";
                mFight[i + 3] = "25";
            }
            int mCatLadies = 0;
            // The Action raises dummy_dead and moves Barry to x 6800, then 300 frames pass before
            // the cat ladies are counted.
            GameRun.Run(GameRun.ToPark,
                // Past the tutorial, into the first cat lady zone.
                (Action)(() => { GameRun.Trigger("dummy_dead"); Teleport(6800); }),
                "300",
                (Action)(() => mCatLadies = GameRun.Level.CountPawnsOfType("CatLadyPawn")),
                mFight);

            Assert.True(mCatLadies > 0);
            // Lost health shows the enemies hit back; a score above zero shows kills earned votes.
            Assert.True(Barry.Health < 45);
            Assert.True(Barry.TotalScore > 0);
        }

        [Fact]
        public void BGrabsACatLadyAndThrowsHer()
        {
            bool mHeld = false;
            bool mThrown = false;
            GameRun.Run(GameRun.ToPark, (Action)(() =>
            {
                // Placed at (900, 400) and aimed at Barry, so she comes to him within grabbing
                // range.
                CatLadyPawn mCatLady = new CatLadyPawn(new Vector2(900, 400), GameRun.Resources);
                mCatLady.AddTarget(Barry);
                GameRun.Level.AddPawn(mCatLady);
            }), "20", GameRun.Repeat(20, "2 S\n40", () =>
            {
                // The throw flag is worked out before the hold flag is updated, so the round in
                // which holding first appears cannot also count as a throw; a throw needs a later
                // round where Barry is no longer holding.
                mThrown |= mHeld && Barry.State != "holding";
                mHeld |= Barry.State == "holding";
            }));

            Assert.True(mHeld);
            Assert.True(mThrown);
        }

        [Fact]
        public void ABystanderStaysInBarrysHandsWhenAnEarlierHolderOfItsDies()
        {
            Npc0Pawn mBystander = null;
            BarryPawn mEarlierHolder = null;
            GameRun.Run(GameRun.ToPark, (Action)(() =>
            {
                // The bystander starts 60 units to Barry's right; the earlier holder sits at x
                // -5000 and is never added to the level here.
                mBystander = new Npc0Pawn(Barry.mBodyGeometry.Position + new Vector2(60, 0), GameRun.Resources, 0, GameRun.Level);
                mEarlierHolder = new BarryPawn(new Vector2(-5000, 450), GameRun.Resources, GameRun.Settings);
                // The player who held it before stays first in its list.
                mBystander.AddTarget(mEarlierHolder);
                GameRun.Level.AddPawn(mBystander);
            }), "20\n2 S\n40", (Action)(() =>
            {
                Assert.True(mBystander.Held);
                // Health -1 kills the earlier holder; after 20 more frames the bystander must
                // still be held by Barry.
                mEarlierHolder.Health = -1;
            }), "20");

            Assert.True(mBystander.Held);
        }

        [Fact]
        public void AnUncollectedChickenPieceShowsItsPieceArt()
        {
            // The piece starts 300 units right of Barry, and the frame printed after 5 frames must
            // show its uncollected art.
            string mPrinted = GameRun.Run(GameRun.ToPark, (Action)(() =>
                GameRun.Level.AddPawn(new ChickenPiecePawn(Barry.mBodyGeometry.Position + new Vector2(300, 0), GameRun.Resources))),
                "5\nscreen");

            Assert.Contains("texture=Animation/Particles/Chicken_Piece/Normal/1", mPrinted);
            Assert.DoesNotContain("Chicken_Piece/Collected", mPrinted);
        }

        [Fact]
        public void StartPausesAndTheMenuResumesOrQuits()
        {
            // F1 pauses, Space resumes; the second pause moves down one entry and confirms, which
            // must leave for the main menu.
            GameRun.Run(GameRun.ToPark, "3 F1\n80",
                (Action)(() => Assert.Equal("PauseScreen", GameRun.Screen)),
                "3 Space\n80",
                (Action)(() => Assert.Equal("level", GameRun.Screen)),
                "3 F1\n80\n3 Down\n5\n3 Space\n100");

            Assert.Equal("MainMenuScreen", GameRun.Screen);
        }

        /// <summary>
        /// Checks the level and its quota, meets the quota and raises the level's boss trigger,
        /// then presses A on the act screen that follows.
        /// </summary>
        static object[] BeatTheBoss(Type mLevel, int mVotes, string mBoss, string mActScreen)
        {
            // The nested array is flattened by the script reader. The score is set to exactly the
            // quota, the boundary that TooFewVotesAtTheBossIsGameOver checks from one vote below.
            return new object[]
            {
                (Action)(() =>
                {
                    Assert.Equal("level", GameRun.Screen);
                    Assert.IsType(mLevel, GameRun.Level);
                    Assert.Equal(mVotes, GameRun.Settings["required_votes"]);
                    Barry.SetScore(mVotes);
                    GameRun.Trigger(mBoss);
                }),
                "100",
                (Action)(() => Assert.Equal(mActScreen, GameRun.Screen)),
                "3 Space\n300"
            };
        }

        [Fact]
        public void EachBossWithItsQuotaMetLeadsToTheNextLevelAndTheLastToTheEnding()
        {
            // act_1-2 leaves the game in the Park, so two calls expect ParkLevel; the last level
            // is expected to have a quota of 0.
            GameRun.Run(GameRun.ToPark,
                BeatTheBoss(typeof(ParkLevel), 4000, "act_1-2", "Act12Screen"),
                BeatTheBoss(typeof(ParkLevel), 4000, "hillary_dead", "Act21Screen"),
                BeatTheBoss(typeof(TrainLevel), 8000, "roboron_dead", "Act31Screen"),
                BeatTheBoss(typeof(UtahLevel), 12000, "romney_dead", "Act41Screen"),
                BeatTheBoss(typeof(AlaskaLevel), 16000, "mccain_dead", "Act5Screen"),
                BeatTheBoss(typeof(WashingtonLevel), 0, "bush_2_dead", "ActEnd1Screen"));

            // Pressing A on ActEnd1Screen must lead on to ActEndScreen.
            Assert.Equal("ActEndScreen", GameRun.Screen);
        }

        [Fact]
        public void HillarysDeathStopsTheMusicAndTheTrainLevelStartsItsOwn()
        {
            // Starts true and is ANDed on each of the 60 polled frames, so a single frame with a
            // song playing makes it false.
            bool mStopped = true;
            // Meeting the 4000 quota first lets the hillary trigger bring her in; 120 frames pass
            // before she is looked up.
            GameRun.Run(GameRun.ToPark, (Action)(() => { Barry.SetScore(4000); GameRun.Trigger("hillary"); }), "120",
                (Action)(() =>
                {
                    // Found by reflection in the level's private pawn list and killed by setting
                    // health to -1.
                    FighterPawn mHillary = (FighterPawn)((List<Pawn>)GameRun.Field(GameRun.Level, "mLocalPawns")).Find(mPawn => mPawn is HillaryPawn);
                    mHillary.Health = -1;
                }), "2", GameRun.Repeat(60, "1", () => mStopped &= AudioManager.CurrentSong == -1),
                "600", (Action)(() => Assert.Equal("Act21Screen", GameRun.Screen)), "3 Space\n300");

            Assert.True(mStopped);
            Assert.IsType<TrainLevel>(GameRun.Level);
            Assert.Equal(3, AudioManager.CurrentSong);
        }

        [Fact]
        public void TooFewVotesAtTheBossIsGameOver()
        {
            // 3999 is one vote below the Park's quota of 4000.
            GameRun.Run(GameRun.ToPark, (Action)(() => { Barry.SetScore(3999); GameRun.Trigger("hillary_dead"); }), "100");

            Assert.Equal("GameOverScreen", GameRun.Screen);
            Assert.Equal(-1, GameRun.Settings["enough_votes_scored"]);
        }

        [Fact]
        public void StartOnControllerTwoAddsTheSecondPlayer()
        {
            // F5 is Start on controller two; after 60 frames F is held for 10 frames.
            GameRun.Run(GameRun.ToPark, "3 F5\n60\n10 F");

            Assert.Equal(2, GameLogic.Players.Count);
            Assert.IsType<BarryPawn>(GameLogic.Players[1]);
            Assert.Same(Controller(1), GameLogic.Players[1].Controller);
            Assert.Equal(1, GameRun.Settings["two_player"]);
            Assert.Equal(1, GameRun.Settings["second_controller"]);
            // F is A on the second keyboard layout: only the second player jumps.
            Assert.False(GameLogic.Players[1].OnFloor);
            Assert.True(Barry.OnFloor);
        }

        [Fact]
        public void TheGraffitiToolMovesTheNearestPieceAndPrintsTheLayout()
        {
            // R and three frames open the tool, ten frames of NumPad6 move the nearest piece, and
            // Enter prints the layout. Piece 2's line is matched in full to show that other pieces
            // stay in place.
            string mPrinted = GameRun.Run(GameRun.ToPark, "3 R\n3\n10 NumPad6\n3 Enter\n3");

            // The piece at 1220.203 moved 0.6 a frame for ten frames.
            Assert.Contains("AddGraffiti(0, new Vector2(1226.2", mPrinted);
            Assert.Contains("AddGraffiti(2, new Vector2(2474.793f, 462.601f), -0.02181662f, 0.6999999f, 1.05f);", mPrinted);
        }
    }
}
