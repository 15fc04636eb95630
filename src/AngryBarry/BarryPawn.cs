/*
 * Drives the player fighter's per-update animation choice, attack hit boxes, combo detection and
 * carrying of a grabbed pawn. The constructor picks health from the "hard" setting and registers
 * the animations. AnimationUpdate then branches on mMovementMode (stand, charging, holding, en
 * route to attack), reading button press edges to start attacks and queueing presses with a tick
 * stamp. While charging, TestCombo1 and TestCombo2 read that queue to arm chained follow-up
 * animations, clearing it on success. Afterwards a grabbed pawn is pinned to the fighter, and,
 * unless a strike has already connected, trigger 0 is reshaped, tagged and enabled on set
 * animation frames before the base update runs.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using System.Collections.Generic;

namespace AngryBarry
{
	/// <summary>
	/// Player pawn whose attacks are numbered animations sharing one hit trigger, mTriggers[0],
	/// which is resized and re-tagged per attack.
	/// </summary>
	class BarryPawn : PlayerPawn
	{
		/// <summary>
		/// Despite its name, a FIFO queue of presses (move code plus the mComboTimer tick it was
		/// queued on); the oldest is at Peek and the newest is last in ToArray. Move 0 is an X
		/// press and 1 a Y press while standing or during animations 2 and 13; 2 and 3 are X and Y
		/// during animation 15.
		/// </summary>
		private Queue<MoveRecord> mComboStack = new Queue<MoveRecord>(50);
		private int mComboInterval = 40;
		/// <summary>
		/// Scratch snapshot of mComboStack, rebuilt by ToArray in each combo test or trace; it
		/// carries nothing between calls.
		/// </summary>
		private MoveRecord[] mComboStackArray;
		/// <summary>
		/// Tick counter advanced once per AnimationUpdate; presses are stamped with it and the
		/// combo windows are measured against it.
		/// </summary>
		private int mComboTimer;

		private bool mComboRoundHouse;
		private bool mComboHeadButt;
		/// <summary>
		/// Set when B starts animation 11 as a grab attempt; cleared when that attempt arms the
		/// "grab" trigger on frame 4, after which animation 11 is handled as swinging the held
		/// pawn.
		/// </summary>
		private bool mGrabbing;
		/// <summary>
		/// Armed by TestCombo1; while set, a jab (animation 2) past frame 2 becomes animation 15.
		/// It stays set after the queue is cleared because the tests only rerun while the queue has
		/// entries.
		/// </summary>
		private bool mCombo1Ready;
		/// <summary>
		/// Armed by TestCombo2; while set and combo 1 is not, animation 15 past frame 5 becomes
		/// animation 4.
		/// </summary>
		private bool mCombo2Ready;

		/// <summary>
		/// One queued press: Move is the code and Time the mComboTimer value when it was queued.
		/// </summary>
		private struct MoveRecord
		{
			public int Move;
			public int Time;

			public MoveRecord(int mMove, int mTime)
			{
				Move = mMove;
				Time = mTime;
			}
		}
		

		/// <summary>
		/// mSettings must contain "hard", or the lookup throws KeyNotFoundException; 0 gives 45
		/// health, any other value gives 38.
		/// </summary>
		public BarryPawn(Vector2 mPosition, ResourceLibrary mResources, Dictionary<string, int> mSettings)
			: base(mPosition, mResources)
		{
			if (mSettings["hard"] == 0)
			{
				MaxHealth = 45;
				Health = 45;
			}
			else
			{
				MaxHealth = 38;
				Health = 38;
			}
			mFighterLayer = 100;

			// Add the collidable body of the pawn, from which
			// instance of TelneRia.Engine.LevelGeometry.Object or any of class sub-members.
			// If the collidable body is a rectangle, TelneRia.Engine.LevelGeometry.Box can be 
			// used, if it's a circle TelneRia.Engine.LevelGeometry.Ball can be used.
			// mBodyGeometry needs to be postioned relative to mPosition, which is the position 
			// of the entire pawn in the world.
			mBodyGeometry = new TelneRia.Engine.LevelGeometry.Box(mPosition, mBodySize, mBodyScale);

			// AnimationUpdate picks animations by number rather than by these names, so inserting
			// or reordering calls here may change what each number selects.
			AddAnimation("barry_run", mResources);
			AddAnimation("barry_idle", mResources);
			AddAnimation("barry_jab", mResources);
			AddAnimation("barry_uppercut", mResources);
			AddAnimation("barry_headbutt", mResources);
			AddAnimation("barry_walk", mResources);
			AddAnimation("barry_walkhold", mResources);
			AddAnimation("barry_walkhold_idle", mResources);
			AddAnimation("barry_jumpup", mResources);
			AddAnimation("barry_duck", mResources);
			AddAnimation("barry_sweep", mResources);
			AddAnimation("barry_bash", mResources);
			AddAnimation("barry_hit", mResources);
			AddAnimation("barry_kick1", mResources);
			AddAnimation("barry_kick2", mResources);
			AddAnimation("barry_kick3", mResources);
			AddAnimation("barry_jumpdown", mResources);
			AddAnimation("barry_charge", mResources);
			AddAnimation("barry_flipkick", mResources);
			AddAnimation("barry_megapunch", mResources);
			AddAnimation("barry_flyingkick", mResources);
			AddAnimation("barry_pose", mResources);			
		}
		
		// This function is used to alter the animation used by
		// the pawn depending on circumstances, mMovementMode and
		// mButtonsState are useful flags to consider.
		// mMovementMode specifies the state of movement of the Pawn,
		// each subclass of Pawn decides what defines movement from one 
		// mode to the next.
		protected override void AnimationUpdate(ResourceLibrary mResources, List<Pawn> mLocalPawns, ParticleManager mParticleManager, Level mLevel)
		{
			// When the queue holds 50 or more presses and its oldest is over 80 ticks old, the
			// whole queue is dropped. With fewer entries nothing expires here; presses otherwise
			// leave only through a successful combo test.
			mComboTimer++;
			if (mComboStack.Count > 49)
			{
				if (mComboTimer - mComboStack.Peek().Time > 80)
				{
					mComboStack.Clear();
				}
			}

			if (mMovementMode == 0)				// stand
			{
				// Resetting mStrikeConnected lets the next attack's trigger be armed by the
				// trigger block further down.
				mStrikeConnected = false;
				// Ground attacks are still allowed on the first frame after leaving the floor.
				if ((mOnFloor) || (mWasOnFloor))
				{
					// Base pose for this update; a button press further down overrides it within
					// the same call.
					if (!mDucking)
					{
						if ((mButtonsState[(int)ControlManager.Buttons.Left]) ||
							(mButtonsState[(int)ControlManager.Buttons.Right]))
						{
							SetAnimation(5);
						}
						else
						{
							SetAnimation(1);
						}
					}
					else
					{
						SetAnimation(9);	// ducking animation
					}
					// Each button acts only on its press edge (down now, up last update), so
					// holding it doesn't repeat the attack. Standing X starts the jab and queues
					// move 0; ducking X starts the back flip only once mBackFlipTimer exceeds 3,
					// then resets that timer.
					if ((mButtonsState[(int)ControlManager.Buttons.X] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.X] == false))
					{
						mTriggers[0].Tag = "punch";
						if (!mDucking)
						{
							mComboStack.Enqueue(new MoveRecord(0, mComboTimer));
							State = "attack";
							SetAnimation(2, 0, 1f, "walk");
						}
						else
						{
							if (mBackFlipTimer > 3)
							{
								SetAnimation(18, 0, 0.98f, "walk");
								mBackFlipTimer = 0;
								State = "attack";
							}
						}
					}
					if ((mButtonsState[(int)ControlManager.Buttons.Y] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.Y] == false))
					{
						if (!mDucking)
						{
							// Only the standing Y is queued; the ducking sweep is never recorded,
							// so it cannot take part in a combo.
							mComboStack.Enqueue(new MoveRecord(1, mComboTimer));
							SetAnimation(13, 0, 1f, "walk");
						}
						else
						{
							SetAnimation(10, 0, 1f, "walk");
						}
						State = "attack";
					}
					if ((mButtonsState[(int)ControlManager.Buttons.B] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.B] == false))
					{
						// mGrabbing routes this animation's frame-4 trigger to the "grab" branch
						// of the trigger block.
						mGrabbing = true;
						SetAnimation(11, 0, 0.96f, "walk");
						State = "attack";
					}
				}
				else if (State == "walk")		// falling
				{
					// Airborne in the walk state, the sign of vertical velocity picks between
					// animations 16 and 8.
					if (mBodyGeometry.Velocity.Y < 0)
					{
						SetAnimation(16);
					}
					else
					{
						SetAnimation(8);
					}
				}
			}

			else if (mMovementMode == 1)					// charging
			{
				// The charge sound plays on every update while mPunchHoldTimer is below 22.
				// Counting from 0, timer values 0 to 45 keep animation 17, and the update that
				// sees 46 plays movie 0 and starts animation 19. mLevel must be an
				// AngryBarryLevel, or the cast throws InvalidCastException.
				if (State == "charging")
				{
					if (mPunchHoldTimer < 22)
					{
						AudioManager.PlaySound("energy_power", 1f, 0f);
					}
					if (mPunchHoldTimer > 45)
					{
						((AngryBarryLevel)mLevel).PlayMovie(0);
						SetAnimation(19, 0, 0.95f, "walk");
						State = "attack";
						mPunchHoldTimer = 0;
					}
					else 
					{
						SetAnimation(17);
					}
					mPunchHoldTimer++;
				}
				
				// Presses during the jab, or during animation 13 while no combo is armed, are
				// queued so TestCombo1 can see an X followed by a Y.
				if ((mCurrentAnimationID == 2) ||
					((mCurrentAnimationID == 13) && (!mCombo1Ready) && (!mCombo2Ready))) // uppercut
				{
					if ((mButtonsState[(int)ControlManager.Buttons.X] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.X] == false))
					{
						mComboStack.Enqueue(new MoveRecord(0, mComboTimer));
					}
					if ((mButtonsState[(int)ControlManager.Buttons.Y] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.Y] == false))
					{
						mComboStack.Enqueue(new MoveRecord(1, mComboTimer));
					}
					
				}
				else if (mCurrentAnimationID == 15)		// normal kick
				{
					// During animation 15, X queues move 2, which TestCombo2 accepts, and Y queues
					// move 3, which neither test accepts.
					if ((mButtonsState[(int)ControlManager.Buttons.X] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.X] == false))
					{
						mComboStack.Enqueue(new MoveRecord(2, mComboTimer));
					}
					if ((mButtonsState[(int)ControlManager.Buttons.Y] == true) &&
						(mLastButtonsState[(int)ControlManager.Buttons.Y] == false))
					{
						mComboStack.Enqueue(new MoveRecord(3, mComboTimer));
					}
				}

				// combo testing
				if (mComboStack.Count > 0)
				{
					// Tests run only while the queue has entries and nothing is held. On success
					// the queue is cleared, so TestCombo2 then sees it empty and reports false.
					// From the next update this block is skipped, leaving the flags as set until a
					// new press is queued and they are recomputed.
					if (mGrabbedPawn == null)
					{
						if (TestCombo1()) mCombo1Ready = true;
						else mCombo1Ready = false;
						if (TestCombo2()) mCombo2Ready = true;
						else mCombo2Ready = false;
					}
				}

				if (mCombo1Ready)
				{
					// The early return skips the trigger block and the base AnimationUpdate for
					// this update.
					if ((mCurrentAnimationID == 2) && (CurrentFrame > 2))
					{
						AudioManager.PlaySound(mSoundIDWoosh2, 1f, 0f);
						mCombo1Ready = false;
						mStrikeConnected = false;
						SetAnimation(15, 0, 1f, "walk");
						return;
					}
				}
				else if (mCombo2Ready)
				{
					// Chains animation 15 into animation 4, with the same early return.
					if ((mCurrentAnimationID == 15) && (CurrentFrame > 5))
					{
						mCombo2Ready = false;
						mStrikeConnected = false;
						SetAnimation(4, 0, 1f, "walk");
						return;
					}
				}
			}
			
			else if (mMovementMode == 2)				// holding target
			{
				// Walking pose 6 or idle pose 7. Swinging starts animation 11 with the held pawn's
				// collision detection turned off first.
				if ((mButtonsState[(int)ControlManager.Buttons.Left]) ||
					(mButtonsState[(int)ControlManager.Buttons.Right]))
				{
					SetAnimation(6);
				}
				else
				{
					SetAnimation(7);
				}
				// X counts only on its press edge, while a held Y triggers every frame.
				if (((mButtonsState[(int)ControlManager.Buttons.X] == true) &&
					(mLastButtonsState[(int)ControlManager.Buttons.X] == false)) ||
					(mButtonsState[(int)ControlManager.Buttons.Y] == true))
				{
					if(mGrabbedPawn != null)
					{
						mGrabbedPawn.mCollisionDetection = false; 
					}
					SetAnimation(11, 0, 0.97f, "holding");
					State = "attack";
				}
			}

			else if (mMovementMode == 3)				// en route to attack
			{
				// Set on every update in this mode; the trigger block arms this animation's hit
				// box from frame 1 on.
				SetAnimation(20, 0, 0.999f, "walk");
			}
						
			// Pins the grabbed pawn on every update: it takes this pawn's layer and facing, loses
			// its velocity, and is placed 83 units along -Y from the body before the pose offset
			// is added.
			if (mGrabbedPawn != null)
			{
				mGrabbedPawn.LevelLayer = mLevelLayer;
				mGrabbedPawn.mBodyGeometry.KillVelocityX();
				mGrabbedPawn.mBodyGeometry.KillVelocityY();
				mHoldAngle = 0f;
				Vector2 holdposition = new Vector2(0f, -83f);
				mGrabbedPawn.mBodyGeometry.Position = mBodyGeometry.Position + holdposition;
				mGrabbedPawn.FaceRight = this.FaceRight;
				mGrabbedPawn.Held = true;
				Vector2 mySubPosition = new Vector2(0, 0);
				float Angle = 0;
				// Swings the held pawn through per-frame angles of -20, -5, 25 and 45 degrees,
				// then 90 degrees from frame 4 on, each with its own offset; facing left negates
				// both the angle and the X offset.
				if (mCurrentAnimationID == 11)				// holding gun
				{
					if (CurrentFrame == 0)
					{
						Angle = MathHelper.ToRadians(-20f);
						mySubPosition = new Vector2(-46, -10);
					}
					if (CurrentFrame == 1)
					{
						Angle = MathHelper.ToRadians(-5f);
						mySubPosition = new Vector2(-35, -10);
					}
					if (CurrentFrame == 2)
					{
						Angle = MathHelper.ToRadians(25f);
						mySubPosition = new Vector2(-15, -8);
					}
					if (CurrentFrame == 3)
					{
						Angle = MathHelper.ToRadians(45f);
						mySubPosition = new Vector2(42, 25);
					}
					if (CurrentFrame >= 4)
					{
						Angle = MathHelper.ToRadians(90f);
						mySubPosition = new Vector2(58, 65);
					}
					if (!FaceRight)
					{
						Angle = -Angle;
						mySubPosition.X = -mySubPosition.X;
					}
				}
				if (mCurrentAnimationID == 6)				// walk holding gun
				{
					// While walking, the held pawn lags 2 units per animation frame against the
					// facing direction; for example frame 3 facing right gives an X offset of -6.
					float mWaveSpeed = 2;
					if (FaceRight)
					{
						mySubPosition = mySubPosition + new Vector2(-CurrentFrame * mWaveSpeed, 0);
					}
					else
					{
						mySubPosition = mySubPosition + new Vector2(CurrentFrame * mWaveSpeed, 0);
					}
				}
				// HoldOffset.Y is applied along the rotated axis (sin(-a), cos(-a)). At 0 degrees
				// that is (0, 1), along +Y. At 90 degrees facing right it is (-1, 0), so a
				// HoldOffset.Y of -92 moves the pawn 92 units along +X before the (58, 65) offset
				// and mPositionAdjust are added.
				Vector2 ProjectionVector = new Vector2((float)Math.Sin(-Angle), (float)Math.Cos(-Angle));
				ProjectionVector.Normalize();
				mGrabbedPawn.mBodyGeometry.Position += ProjectionVector * mGrabbedPawn.HoldOffset.Y + mySubPosition + mPositionAdjust;
				mGrabbedPawn.mBodyGeometry.KillVelocityX();
				mGrabbedPawn.mBodyGeometry.KillVelocityY();
				mHoldAngle = Angle;
			}

			// The back flip hits twice, on frames 2 and 5; clearing mStrikeConnected at frame 3
			// lets the second hit be armed even if the first connected.
			if (mCurrentAnimationID == 18)
			{
				if (CurrentFrame == 3)
				{
					mStrikeConnected = false;
				}
			}

			// mStrikeConnected stops trigger from being re-enabled if a strike is connecting...
			if (mStrikeConnected == false)
			{
				// Trigger 0 must be a BoxTrigger, or the cast throws. Its size falls back to 20 by
				// 20 on each update before an attack below reshapes it.
				BoxTrigger mTrigger = (BoxTrigger)mTriggers[0];
				mTrigger.Size = new Vector2(20f, 20f);

				if (mCurrentAnimationID == 11)			// grabbing
				{
					if (mGrabbing == false)
					{
						PlaySound(0, mSoundIDWoosh2, mResources);
						// Swinging a held pawn: on frame 4 the box is as long as the held pawn's
						// AsWeaponSize and 100 tall, tagged "item". There is no LastFrame check
						// here, so this repeats on every update spent on frame 4.
						if ((CurrentFrame == 4) && (mGrabbedPawn != null))
						{
							float gunLength = mGrabbedPawn.AsWeaponSize;
							mTrigger.Size = new Vector2(gunLength, 100f);
							if (FaceRight)
							{
								mTrigger.Position = mTrigger.Position + new Vector2(mTrigger.Size.X / 2, 0);
							}
							else
							{
								mTrigger.Position = mTrigger.Position + new Vector2(-mTrigger.Size.X / 2, 0);
							}
							mTrigger.SubPosition = new Vector2(0, 0);
							mTrigger.Tag = "item";
							mTrigger.Enabled = true;
						}
					}
					else
					{
						PlaySound(0, mSoundIDWoosh2, mResources);
						// Grab attempt: on entering frame 4, a 90 by 30 "grab" box is armed and
						// mGrabbing is cleared.
						if ((CurrentFrame == 4) && (LastFrame != 4))
						{
							mTrigger.Size = new Vector2(90f, 30f);
							mTrigger.SubPosition = new Vector2(0f, 0f);
							mTriggers[0].Enabled = true;
							mTrigger.Tag = "grab";
							mGrabbing = false;
							if (mFaceRight)
							{
								mTriggers[0].Position = mTriggers[0].Position + new Vector2(mTrigger.Size.X / 2, -45);
							}
							else
							{
								mTriggers[0].Position = mTriggers[0].Position + new Vector2(-mTrigger.Size.X / 2, -45);
							}
						}
					}
				}
				if (mCurrentAnimationID == 2)			// uppercut
				{
					PlaySound(0, mSoundIDWoosh2, mResources);
					// Arms only on the update that enters frame 2, not on later updates that stay
					// on it. Shifting by half the width makes the 90-wide box start at the trigger
					// position and reach 90 ahead, 45 along -Y.
					if ((CurrentFrame == 2) && (LastFrame != 2))
					{
						mTrigger.Size = new Vector2(90f, 30f);
						mTrigger.SubPosition = new Vector2(0f, 0f);
						mTriggers[0].Enabled = true;
						mTrigger.Tag = "punch";
						if (mFaceRight)
						{
							mTriggers[0].Position = mTriggers[0].Position + new Vector2(mTrigger.Size.X / 2, -45);
						}
						else
						{
							mTriggers[0].Position = mTriggers[0].Position + new Vector2(-mTrigger.Size.X / 2, -45);
						}
					}
				}
				else if (mCurrentAnimationID == 3)		// head butt
				{
					if ((CurrentFrame == 3) && (LastFrame != 3))
					{
						if (mFaceRight)
						{
							mTriggers[0].SubPosition = new Vector2(55f, -32f);
						}
						else
						{
							mTriggers[0].SubPosition = new Vector2(-55, -32f);
						}
						mTrigger.Enabled = true;
						mTrigger.Tag = "punch";
						mTrigger.Size = new Vector2(40f, 30f);
					}
				}
				else if (mCurrentAnimationID == 4)		// flying kick
				{
					// Flying kick: a 60 by 60 box tagged "combo1", armed only on entering frame
					// 11.
					if ((CurrentFrame == 11) && (LastFrame != 11))
					{
						if (mFaceRight)
						{
							mTriggers[0].SubPosition = new Vector2(45f, -32f);
						}
						else
						{
							mTriggers[0].SubPosition = new Vector2(-45, -32f);
						}
						mTrigger.Size = new Vector2(60f, 60f);
						mTriggers[0].Enabled = true;
						mTrigger.Tag = "combo1";
					}
				}
				else if (mCurrentAnimationID == 10)		// sweep
				{
					PlaySound(0, mSoundIDWoosh1, mResources);
					// The 350-wide box is centred 195 units ahead (half the width plus 20), so it
					// spans from 20 to 370 units in front, 18 along +Y.
					if ((CurrentFrame == 3) && (LastFrame != 3))
					{
						float mWidth = 350;
						mTrigger.Size = new Vector2(mWidth, 30f);
						Vector2 mRelativePosition;
						mRelativePosition = new Vector2(0, 0);
						if (FaceRight)
						{
							mRelativePosition = mRelativePosition + 
								new Vector2(mWidth / 2 + 20, 18);
						}
						else
						{
							mRelativePosition = mRelativePosition + 
								new Vector2(-(mWidth / 2) - 20, 18);
						}

						mTriggers[0].Enabled = true;
						mTrigger.Tag = "sweep";
						mTrigger.SubPosition = new Vector2(0f, 0f);
						mTrigger.Position = mTrigger.Position + mRelativePosition;
					}
				}
				else if (mCurrentAnimationID == 13)		// normal punch
				{
					PlaySound(0, mSoundIDWoosh2, mResources);
					if ((CurrentFrame == 3) && (LastFrame != 3))
					{
						mTrigger.Size = new Vector2(80f, 30f);
						mTrigger.SubPosition = new Vector2(0f, 0f);
						mTriggers[0].Enabled = true;
						mTrigger.Tag = "punch";
						if (mFaceRight)
						{
							mTriggers[0].Position = mTriggers[0].Position + new Vector2(mTrigger.Size.X / 2, 20);
						}
						else
						{
							mTriggers[0].Position = mTriggers[0].Position + new Vector2(-mTrigger.Size.X / 2, 20);
						}
					}
				}
				else if (mCurrentAnimationID == 14)		// head butt 2
				{
				}
				else if (mCurrentAnimationID == 15)		// normal kick
				{
					PlaySound(0, mSoundIDWoosh1, mResources);
					// A 130 by 95 box tagged "combo2", placed through SubPosition 40 ahead rather
					// than by moving Position.
					if ((CurrentFrame == 3) && (LastFrame != 3))
					{
						if (mFaceRight)
						{
							mTriggers[0].SubPosition = new Vector2(40f, -32f);
						}
						else
						{
							mTriggers[0].SubPosition = new Vector2(-40, -32f);
						}
						mTrigger.Size = new Vector2(130f, 95f);
						mTrigger.Tag = "combo2";
						mTriggers[0].Enabled = true;
					}
				}
				else if (mCurrentAnimationID == 18)		// back flip
				{
					PlaySound(0, mSoundIDWoosh2, mResources);
					PlaySound(4, mSoundIDWoosh2, mResources);
					// The first hit is in front; the second, on frame 5, is behind because the
					// SubPosition X sign is flipped. Both are tagged "sweep".
					if ((CurrentFrame == 2) && (LastFrame != 2))
					{
						if (mFaceRight)
						{
							mTriggers[0].SubPosition = new Vector2(45f, 0);
						}
						else
						{
							mTriggers[0].SubPosition = new Vector2(-45, 0);
						}
						mTrigger.Size = new Vector2(80f, 60f);
						mTrigger.Tag = "sweep";
						mTriggers[0].Enabled = true;
					}
					else if ((CurrentFrame == 5) && (LastFrame != 5))
					{
						if (mFaceRight)
						{
							mTriggers[0].SubPosition = new Vector2(-45f, 0);
						}
						else
						{
							mTriggers[0].SubPosition = new Vector2(45, 0);
						}
						mTrigger.Size = new Vector2(80f, 60f);
						mTrigger.Tag = "sweep";
						mTriggers[0].Enabled = true;
					}
				}
				else if (mCurrentAnimationID == 19)		// mega punch attack
				{
					// Fires only when arriving from frame 2. Effects centre 60 units along -Y from
					// the trigger. The PowerPunchPawn ends up 30 units ahead of the body and 25
					// along -Y (20 before construction plus 10 after), with its target list
					// reduced to just this pawn.
					if ((CurrentFrame == 3) && (LastFrame == 2))
					{
						if (mFaceRight)
						{
							mTriggers[0].SubPosition = new Vector2(65f, -32f);
						}
						else
						{
							mTriggers[0].SubPosition = new Vector2(-65, -32f);
						}
						mTrigger.Size = new Vector2(60f, 60f);

						GameLogic.SetShockwave(mTriggers[0].Position - new Vector2(0, 60));
						GameLogic.Shake(30f, 0.97f);
						mParticleManager.Explode(mTriggers[0].Position - new Vector2(0, 60), 20);
						AudioManager.PlaySound(mSoundIDSuperPunch, 1f, 0f);

						Vector2 mNewPosition = mBodyGeometry.Position;
						if (FaceRight)
						{
							mNewPosition = mNewPosition + new Vector2(20, -25f);
						}
						else
						{
							mNewPosition = mNewPosition + new Vector2(-20, -25f);
						}
						PowerPunchPawn mFireBurst1 = new PowerPunchPawn(mNewPosition, mResources);
						mFireBurst1.mTargets.Clear();
						mFireBurst1.mTargets.Add((FighterPawn)this);
						mFireBurst1.LevelLayer = mLevelLayer;
						mLocalPawns.Add((Pawn)mFireBurst1);
						mFireBurst1.FaceRight = FaceRight;
						if (FaceRight)
						{
							mFireBurst1.mBodyGeometry.Position = 
								mFireBurst1.mBodyGeometry.Position + new Vector2(10, 0f);
						}
						else
						{
							mFireBurst1.mBodyGeometry.Position = 
								mFireBurst1.mBodyGeometry.Position + new Vector2(-10, 0f);
						}
					}
				}
				else if (mCurrentAnimationID == 17)			// shaking up
				{
					// Shakes the camera on every update spent in the charge animation.
					GameLogic.Shake(5f, 0.97f);
				}
				else if (mCurrentAnimationID == 20)			// fly attack
				{
					PlaySound(0, mSoundIDWoosh1, mResources);
					// From frame 1 on, the 180 by 100 box is re-placed at the body plus (±40, 20)
					// on every update, so it stays armed along the path until a strike connects.
					if (mStrikeConnected == false)
					{
						if (CurrentFrame > 0)
						{
							mTriggers[0].SubPosition = new Vector2(0f, 0f);
							mTriggers[0].Position = mBodyGeometry.Position;
							if (mFaceRight)
							{
								mTriggers[0].Position = mTriggers[0].Position +
									new Vector2(40, 20);
							}
							else
							{
								mTriggers[0].Position = mTriggers[0].Position +
									new Vector2(-40, 20);
							}
							mTrigger.Size = new Vector2(180f, 100f);
							mTrigger.Tag = "sweep";
							mTriggers[0].Enabled = true;
						}
					}
				}
			}

			base.AnimationUpdate(mResources, mLocalPawns,mParticleManager, mLevel);			// must always be last instruction of this function
		}

		
		/// <summary>
		/// Console dump of every queued press (move and tick), then of the newest two moves; it
		/// prints "big kick" when the newest is 0 and the one before it is 1.
		/// </summary>
		private void TraceComboList()
		{
			mComboStackArray = mComboStack.ToArray();
			int stackSize = mComboStackArray.Length;
			if (stackSize > 0)
			{
				System.Console.WriteLine(".......");
				for (int x = 0; x < mComboStackArray.Length; x++)
				{
					System.Console.WriteLine(mComboStackArray[x].Move + " " + mComboStackArray[x].Time);
				}
				if (stackSize > 1)
				{
					int index1 = mComboStackArray.Length - 1;
					int index2 = mComboStackArray.Length - 2;
					System.Console.WriteLine("* " + mComboStackArray[index1].Move + " " + mComboStackArray[index2].Move);
					if ((mComboStackArray[index1].Move == 0) && (mComboStackArray[index2].Move == 1))
					{
						System.Console.WriteLine("big kick");
					}
				}
			}
		}

		/// <summary>
		/// Needs at least two presses: the second-newest an X (move 0) queued under 30 ticks ago,
		/// and the newest a Y (move 1). The window runs from the X to now, not to the Y. For
		/// example X at tick 100 and Y at 110 succeeds when tested at 112 (12 &lt; 30), but fails
		/// at 130. Success empties the queue.
		/// </summary>
		private bool TestCombo1()
		{
			if (mComboStack.Count > 1)
			{
				int sze = mComboStack.Count;
				mComboStackArray = mComboStack.ToArray();
				MoveRecord mCombo1 = mComboStackArray[sze - 2];
				MoveRecord mCombo2 = mComboStackArray[sze - 1];
				if ((mCombo1.Move == 0) && ((mComboTimer - mCombo1.Time) < 30))
				{
					if ((mCombo2.Move == 1))
					{
						mComboStack.Clear();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Succeeds as soon as the newest press is move 2 (X during animation 15), whatever came
		/// before, and clears the queue.
		/// </summary>
		private bool TestCombo2()
		{
			if (mComboStack.Count > 0)
			{
				int sze = mComboStack.Count;
				mComboStackArray = mComboStack.ToArray();
				MoveRecord mCombo1 = mComboStackArray[sze - 1];
				if (mCombo1.Move == 2)
				{
					mComboStack.Clear();
					return true;
				}
			}
			return false;
		}

	}
}
