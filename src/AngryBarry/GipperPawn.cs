/*
 * A boss whose string State drives a per-update state machine: walk or charge, attack, idle, jump,
 * escape, struck and dead. It patrols within 350 units of the camera, turning and idling at the
 * edges. Between turns it punches whenever its counter passes 80. After 100 idle updates it jumps
 * to the other level layer, and on landing it charges 40% of the time. GetHit filters incoming
 * hits and takes health by hit type, locking out further hits for 100 updates. Once Health drops
 * below zero it fades, fires the "gipper_dead" level trigger, and GetDeadTest waits for the fade.
 */
namespace AngryBarry
{
	using System;
	using System.Collections.Generic;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;

	using TelneRia.Engine.LevelGeometry;
	using TelneRia.Engine;

	/// <summary>
	/// A robot boss that patrols, punches, charges and jumps between layers.
	/// </summary>
	class GipperPawn : FighterPawn
	{
		int mSparkleAnimation;
		float mMainAnimationCounter;
		float mAttackDistance;

		public float mSpeed = 160;

		string mHitType = "";

		Random mRnd;

		bool mEntered;

		bool mCharge;

		BoxTrigger mAttackTrigger;

		public GipperPawn(Vector2 mPosition, ResourceLibrary mResources)
			: base(mPosition, mResources)
		{
			mSparkleAnimation = 16;
			mHealthBar = true;
			Health = 16;
			MaxHealth = 16;
			AsWeaponSize = 140;

			mFighterLayer = 30;

			HoldOffset = new Vector2(0, -123);
			
			mPlatformCollision = false;

			//Never Stick to myself
			mPawnCollisionDetection = false;
			mCollisionResponse = false;

			AddAnimation("gipper_walk", mResources);
			AddAnimation("gipper_attack", mResources);
			AddAnimation("gipper_idle", mResources);
			AddAnimation("gipper_jump", mResources);
			AddAnimation("gipper_attack_2", mResources);

			mBodyGeometry = new Box(mPosition, new Vector2(168, 168), 1.75f);
			mRnd = new Random(574684);

			mAttackDistance = 320;
			State = "walk";

			mHealthBarAdjust = new Vector2(0, -85);

			mGrabable = false;

			mAttackTrigger = new BoxTrigger(mPosition, new Vector2(170), "electric");
			mAttackTrigger.SubPosition = new Vector2(0, 0);

			mTriggers.Add(mAttackTrigger);
			mAttackTrigger.Power = 3f;


			SetAnimation(2);

			State = "walk";

			mBloodType = 3;

			AudioManager.AddEffectRegistration("robot_walk", new RobotWalkSoundLogic(this));
			AudioManager.AddEffectRegistration("electric", new RobotBuzzSoundLogic(this));
		}

		/// <summary>
		/// The setter adds a random 0 to 9 to the value it is given, so setting 320 stores 320 to
		/// 329.
		/// </summary>
		public float AttackDistance
		{
			get
			{
				return mAttackDistance;
			}
			set
			{
				mAttackDistance = value + mRandom.Next(0, 10);
			}
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			base.GetResources(mResources);
		}
		bool mLastOnFloor;


		/// <summary>
		/// The AI logic update thread.  Controls the actual AI functionality
		/// </summary>
		public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
		{
			mCounter ++;
			// Saved before this update's logic runs, so the landing check at the end can compare
			// it with the new mOnFloor.
			mLastOnFloor = mOnFloor;
			UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);

			base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);

			//Add forces and movement
			Vector2 diff = TargetPawn.Position - mBodyGeometry.Position;
			// Horizontal offset from the camera, which bounds the patrol to 350 units on either
			// side of the camera position.
			Vector2 cdiff = mBodyGeometry.Position - mCamera.Position;

			// mHitTimer is 100 after a damaging hit and drops by one per update, so the shield
			// shows for about 100 updates.
			if (mHitTimer > 0)
			{
				Shield(150, 0.4f, mSparkleAnimation, mParticleManager);
			}

			// While charging, the whole body becomes the attack trigger: it is centred, 168 square
			// and enabled on every update.
			if (mCharge)
			{
				State = "charge";
				mTriggers[0].SubPosition = new Vector2(0, 0);
				mTriggers[0].Enabled = true;
				mAttackTrigger.Size = new Vector2(168);
			}

			if (State == "struck")
			{
				mStaticFriction = 1.0f; mKeneticFriction = 1.0f;
			}

			if (State == "escape")
			{

				// After a combo hit the idle counter starts at 200, past the jump threshold of
				// 100. The boss therefore jumps away on its next idle update on the floor; any
				// other hit type resumes walking.
				if(mHitType == "combo1"||mHitType == "combo2")
				{
					mIdleCounter = 200;
					State = "idle";
				}else
				{
					State = "walk";
				}
			}

			if (State == "walk" || State == "charge")
			{
				
				if (mOnFloor)
				{
					// Walking moves at 5.5 with gipper_walk; charging moves at 12 with
					// gipper_attack_2. Friction is zeroed below so the movement is not braked.
					float mMoveSpeed = 5.5f;
					if(mCharge)
					{
						mMoveSpeed = 12.0f;
						SetAnimation(4);
					} else
					{
						SetAnimation(0);
					}

					mStaticFriction = 0.0f; mKeneticFriction = 0.0f;
					if (FaceRight)
					{
						if (cdiff.X < 350)
						{
							MoveRight(mMoveSpeed, mGameTime);
						}
						else
						{
							// At a patrol edge the boss turns round, restarts the idle count and
							// ends any charge, which leads to the idle-then-jump sequence.
							State = "idle";
							FaceRight = !FaceRight;
							mIdleCounter = 0;
							mCharge = false;
						}
					}
					else
					{
						if (cdiff.X > -350)
						{
							MoveLeft(mMoveSpeed, mGameTime);
						}
						else
						{
							State = "idle";
							FaceRight = !FaceRight;
							mIdleCounter = 0;
							mCharge = false;
						}
					}
				}

				// mCounter rises by one each update and is reset by attacks and jumps. A grounded,
				// non-charging boss therefore punches when it reaches 81.
				if((mOnFloor && !mCharge && mCounter > 80))
				{
					AudioManager.PlaySound("robot_punch", 1, 0);
					mCounter = 0;
					State = "attack";
					SetAnimation(1, 0, 1.0f, "walk");
					mStaticFriction = 1.0f; mKeneticFriction = 1.0f;
				}

			}

			if (State == "attack")
			{
				mCounter = 0;
				// Damage starts only after the third frame of the punch animation. The 250-wide
				// box is shifted 83 units toward the facing side.
				if (CurrentFrame > 2)
				{
					mTriggers[0].Enabled = true;
				}
				SetAnimation(1, 0, 1.0f, "walk");

				mAttackTrigger.Size = new Vector2(250, 168);

				if (mFaceRight)
				{
					mTriggers[0].SubPosition = new Vector2(83, 0);
				}else
				{
					mTriggers[0].SubPosition = new Vector2(-83, 0);
				}
			}

			if (State == "idle")
			{
				mStaticFriction = 1.0f; mKeneticFriction = 1.0f;
				if (mOnFloor)
				{
					SetAnimation(2);
					//IdleTest
					if (mIdleCounter > 100 && Health >= 0)
					{
						AudioManager.PlaySound("robot_jump", 1, 0);
						State = "jump";
						mOnFloor = false;
						if (mLevelLayer == 0)
						{
							ChangeLayerUp(mGroundDirection, (AngryBarryLevel)mLevel);
						}
						else
						{
							ChangeLayerDown(mGroundDirection, (AngryBarryLevel)mLevel);
						}
					}
				}
				else
				{
					SetAnimation(3);
				}

				mIdleCounter ++;
			}

			if (State == "jump")
			{
				mCounter = 0;
				SetAnimation(3);
				if (mOnFloor)
				{
					// Next(0, 100) yields 0 to 99, so values 0 to 39 give a 40% chance of charging
					// after each landing.
					mCharge = mRandom.Next(0, 100) < 40;

					State = "walk";
				}
			}

			if (State == "dead")
			{
				SetAnimation(2);
			}

			// True only on the first update back on the floor, so each landing shakes the screen
			// and plays the sound once.
			if (mOnFloor && !mLastOnFloor)
			{
				GameLogic.Shake(20f, 0.97f);
				PlaySound(mSoundIDEnemyHitHard, mResources);
			}

			// Death needs Health strictly below zero. From 16, a powerpunch (10) plus combo1 (6)
			// leaves 0, so one more hit is needed. Setting State to "dead" stops this block from
			// running again.
			if (Health < 0 && State != "struck" && State != "dead")
			{
				mStrikeable = false;
				if(State != "dead")
				SetFade(1, 0, 1f / 120f);
				State = "dead";
				((AngryBarryLevel)mLevel).Trigger("gipper_dead", mSettings, mCamera, mResources);
			}

			// Below 5 health, blue explosions spawn every 8th update. Below zero they spawn every
			// update, at double scale and with explosion sounds. Each offset takes a random
			// direction scaled to 0 to 139 units, shifted 40 upward.
			if (Health < 5)
			{

				int blinks = 8;

				if (Health < 0)
					blinks = 1;

				if (Health < 0)
					ExplosionSounds(mMainAnimationCounter);
				if (mMainAnimationCounter % blinks == 0)
				{
					int emmiter = mExplosionBlueAnim;
					if (Health < 0)
						emmiter = mExplosionAnim;
					float x = mRandom.Next(0, 200) - 100;
					float y = mRandom.Next(0, 200) - 100;

					Vector2 offSet = new Vector2(x, y);
					offSet.Normalize();
					offSet *= mRandom.Next(0, 140);
					offSet -= (new Vector2(0, 40));

					float scale = 1f;
					if (Health < 0)
						scale = 2f;

					mParticleManager.AddParticle(mBodyGeometry.Position + offSet, scale, 1000, new Vector2(), new Vector2(), true, emmiter, true, SpriteEffects.None, 0.0f, mBodyGeometry.PerspectiveScale, Color.White, this.LevelLayer);
				}
			}

			mHitTimer --;
			mMainAnimationCounter ++;
		}

		public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, TelneRia.Engine.ParticleManager mParticleManager)
		{
			// Hits are ignored entirely while charging or during the post-hit timer; a "sweep" is
			// then treated as a "punch".
			if (mColliderType == "electric" || mColliderType == "deflected" || mColliderType == "connected")
				return false;

			if (mCharge)
				return false;

			if (mHitTimer > 0)
				return false;

			if (mColliderType == "sweep")
				mColliderType = "punch";

			bool ret = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);

			if (!ret)
				return true;

			// Damage applies only while strikeable and on the floor. An item takes 4, combo1 6,
			// combo2 4, powerpunch 10 and nuke 100, and each sets the 100-update hit lockout.
			if (mStrikeable && mOnFloor)
			{
				if (mColliderType != "connected" && mColliderType != "deflected")
				{
					mHitType = mColliderType;
				}

				if (mColliderType == "punch")
				{
					mShakeTime = -1;
					Health -= 0;
				}

				if (mColliderType == "item")
				{
					mHitTimer = 100;
					Health -= 4;
				}else if (mColliderType == "combo1")
				{
					AudioManager.PlaySound("doing", 1, 0);
					mHitTimer = 100;
					Health -= 6;
				}else if (mColliderType == "combo2")
				{
					AudioManager.PlaySound("doing", 1, 0);
					mHitTimer = 100;
					Health -= 4;
				}
				else if (mColliderType == "powerpunch")
				{
					AudioManager.PlaySound("doing", 1, 0);
					mHitTimer = 100;
					Health -= 10;
				}
				else if (mColliderType == "nuke")
				{
					AudioManager.PlaySound("doing", 1, 0);
					mHitTimer = 100;
					Health -= 100;
				}
			}
			return true;
		}

		public override bool GetDeadTest()
		{
			// Both conditions are needed, so a fade alone does not remove the boss unless it has
			// died.
			if (mAlpha <= 0 && State == "dead")
			{
				return true;
			} else
				return false;
		}

		public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			// The health bar is raised from -85 to -145 while punching or airborne, since those
			// poses are taller.
			if (State == "attack" || !mOnFloor)
			{
				mHealthBarAdjust = new Vector2(0, -145);
			}
			else
			{
				mHealthBarAdjust = new Vector2(0, -85);
			}

			base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
		}

		public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			DrawHealth(mSpriteBatch, mCamera, mResources);
		}

		int mIdleCounter;
		int mHitTimer;
		int mCounter;
	}
}
