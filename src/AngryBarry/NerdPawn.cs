/*
 * Drives a walking enemy with a string state machine: "walk", "attack", "escape", "struck", "fall"
 * and "dead". UpdateLogic chases TargetPawn and changes layer when the target is on another layer.
 * In range, it swings a mace trigger, or throws instead when it has the cat. Now and then it flees
 * with a speech bubble, and once its health drops below zero it falls, fades and emits particles.
 * GetHit applies damage by collider type and pushes the body away from the hitter on death. Two
 * shared offsets steer facing: tx, set in GetHit, while struck, and death_tx, captured while
 * alive, for the death pose in UpdateLogic and Draw.
 */
using TelneRia.Engine;
using TelneRia.Engine.LevelGeometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace AngryBarry
{
	internal class NerdPawn : FighterPawn
	{
		private int[] mSparkleAnimation;

		private bool mDirection = true;

		private float mWalkSpeed = 7.5f;

		public float mSpeed = 160f;

		private float mMainAnimationCounter;

		private Vector2 mAddForce;

		private bool mHideEnergy = true;

		private float mTargetDistanceAdjustment;

		private float mAttackDistance;

		private Random mRnd;

		private float tx;

		private bool mLeaving;

		private int mSpeechBubblesID;

		private bool mCat;

		private float death_tx;

		public bool HasCat
		{
			get
			{
				return mCat;
			}
			set
			{
				mCat = value;
			}
		}

		public float AttackDistance
		{
			get
			{
				return mAttackDistance;
			}
			set
			{
				// Random.Next excludes its upper bound, so a value of 150 is stored as 150 to 159.
				mAttackDistance = value + mRandom.Next(0, 10);
			}
		}

		public override bool Grabable
		{
			get
			{
				// Grabbing is possible only while health is non-negative and the nerd is either
				// escaping or showing its speech bubble.
				if (Health >= 0)
				{
					if (State == "escape" || mSpeech)
					{
						return true;
					}
					return false;
				}
				return false;
			}
		}

		public NerdPawn(Vector2 mPosition, ResourceLibrary mResources)
			: base(mPosition, mResources)
		{
			mMaxBashes = 5;
			mHealthBar = true;
			Health = 1;
			MaxHealth = 1;
			AsWeaponSize = 185f;
			mFighterLayer = 30;
			HoldOffset = new Vector2(0f, -123f);
			mPawnCollisionDetection = false;
			mCollisionResponse = false;
			// SetAnimation indices follow this order: 0 walk, 1 attack, 2 stand, 3 throw, 4 hit, 5
			// dead, 6 jump up, 7 jump down.
			AddAnimation("nerd_walk", mResources);
			AddAnimation("nerd_attack", mResources);
			AddAnimation("nerd_stand", mResources);
			AddAnimation("catlady_throw", mResources);
			AddAnimation("nerd_hit", mResources);
			AddAnimation("nerd_dead", mResources);
			AddAnimation("nerd_jump_up", mResources);
			AddAnimation("nerd_jump_down", mResources);
			mBodyGeometry = new Box(mPosition, new Vector2(88f, 128f), 1.2f);
			mRnd = new Random(574684);
			mTargetDistanceAdjustment = NewTDA();
			mAttackDistance = 150 + mRandom.Next(0, 10);
			State = "walk";
			mHealthBarAdjust = new Vector2(0f, -89f);
			mRemoveOffScreen = true;
			mGrabable = true;
			// This is trigger 0, which UpdateLogic repositions and enables as the mace hit box.
			Trigger trigger = new BoxTrigger(mPosition + new Vector2(100f, 0f), new Vector2(120f, 20f), "mace");
			trigger.SubPosition = new Vector2(100f, 0f);
			mTriggers.Add(trigger);
			mSpeechBubblesID = 134;
		}

		public override void SetHeld(FighterPawn mHolder)
		{
			mSpeech = false;
			base.SetHeld(mHolder);
		}

		private float NewTDA()
		{
			// Returns a magnitude of 200 to 499 with a random sign, for example 320 or -320.
			float adjustment = mRandom.Next(200, 500);
			if (mRandom.Next(0, 100) < 50)
			{
				adjustment = 0f - adjustment;
			}
			return adjustment;
		}

		public override void GetResources(ResourceLibrary mResources)
		{
			base.GetResources(mResources);
		}

		public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
		{
			// While held, the nerd keeps the hit pose on layer 30 and skips its own AI, the base
			// logic and the counter increment.
			if (mHeld)
			{
				mFighterLayer = 30;
				mSpeech = false;
				SetAnimation(4);
				return;
			}
			UpdateAnimation(mGameTime, mLevel, mParticleManager, mResources, mLocalPawns);
			base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);
			mDampMultiplier = new Vector2(1f, 1f);
			// The vector points from the nerd to the target, so a positive X means the target is
			// to the right.
			Vector2 vector = TargetPawn.Position - mBodyGeometry.Position;
			if (Health >= 0)
			{
				// death_tx keeps the last horizontal offset from while the nerd was alive, so the
				// death pose does not follow the target afterwards.
				death_tx = vector.X;
			}
			else
			{
				mStaticFriction = 1f;
				mKeneticFriction = 1f;
				// On the first update that finds the nerd on the floor, State is not yet "dead",
				// so it still takes this airborne branch. The dead branch starts on the following
				// update.
				if (!mOnFloor || State != "dead")
				{
					mOnFloor = false;
					if (death_tx > 0f)
					{
						FaceRight = true;
					}
					else
					{
						FaceRight = false;
					}
					SetAnimation(4);
				}
				else
				{
					if (!Fading)
					{
						// The fade takes 120 updates, from alpha 1 down to 0. GetDeadTest reports
						// the nerd as removable once it reaches 0.
						SetFade(1f, 0f, 1f / 120f);
					}
					if (death_tx < 0f)
					{
						FaceRight = true;
					}
					else
					{
						FaceRight = false;
					}
					SetAnimation(5);
					// mMainAnimationCounter rises by 1 per full UpdateLogic, so a particle is
					// emitted every eighth call.
					if (mMainAnimationCounter % 8f == 0f)
					{
						// The X offset ranges from -100 to 99 and is then pushed half a body width
						// toward the facing side: 88 * 1.2 / 2 = 52.8 for this box. The Y offset
						// ranges from 27.5 to 51.5.
						float offsetX = mRandom.Next(0, 200) - 100;
						float offsetY = (float)mRandom.Next(0, 25) - 12.5f + 40f;
						float halfWidth = mBodyGeometry.Size.X * mBodyGeometry.Scale / 2f;
						if (FaceRight)
						{
							offsetX += halfWidth;
						}
						else
						{
							offsetX -= halfWidth;
						}
						Vector2 particlePosition = new Vector2(offsetX, offsetY);
						mParticleManager.AddParticle(mBodyGeometry.Position + particlePosition, 1f, 100f, default(Vector2), default(Vector2), true, mExplosionHumanAnim, true, SpriteEffects.None, 0f, mBodyGeometry.PerspectiveScale, Color.White, LevelLayer);
					}
				}
				State = "dead";
			}
			if (State == "fall")
			{
				// The dead pose (5) shows only on the floor before mFallTimer reaches 58.
				// Otherwise the hit pose (4) shows.
				SetAnimation((mFallTimer >= 58) ? 4 : ((!mOnFloor) ? 4 : 5));
			}
			if (State != "dead" && State != "fall" && !mOnFloor)
			{
				// A positive Y velocity selects animation 6, and anything else selects 7.
				// Returning here skips the remaining steps, including the counter increment.
				if (mBodyGeometry.Velocity.Y > 0f)
				{
					SetAnimation(6);
					return;
				}
				SetAnimation(7);
				return;
			}
			if (TargetPawn.LevelLayer == mLevelLayer && mOnFloor)
			{
				mTargetDistanceAdjustment = NewTDA();
			}
			// Facing is set opposite to the sign of tx: a hitter to the right (tx > 0) makes the
			// nerd face left.
			if (State == "struck")
			{
				SetAnimation(4);
				if (tx > 0f)
				{
					mFaceRight = false;
				}
				else
				{
					mFaceRight = true;
				}
			}
			if (State == "escape")
			{
				SetAnimation(0);
				if (vector.X > 0f)
				{
					mFaceRight = false;
				}
				else
				{
					mFaceRight = true;
				}
				// State is set to "walk" just before the test, so the jump is taken only on a coin
				// flip while on the floor. From layer 1 the nerd tries to go down, and from any
				// other layer up. A blocked move picks a new offset.
				if (IsTimeToAttackAgain && !mCat && !mLeaving)
				{
					State = "walk";
					mBodyGeometry.KillVelocityX();
					if ((mRandom.Next(0, 2) == 1 && mOnFloor && State == "walk") || State == "escape")
					{
						mOnFloor = false;
						if (mLevelLayer == 1)
						{
							if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
							{
								mTargetDistanceAdjustment = NewTDA();
							}
						}
						else if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
						{
							mTargetDistanceAdjustment = NewTDA();
						}
					}
				}
				// Friction is zeroed while moving so that MoveLeft and MoveRight are not slowed.
				// The attack and hit code sets it back to 1.
				mStaticFriction = 0f;
				mKeneticFriction = 0f;
				if (vector.X > 0f)
				{
					MoveLeft(mWalkSpeed, mGameTime);
				}
				else
				{
					MoveRight(mWalkSpeed, mGameTime);
				}
			}
			if (State == "walk")
			{
				// On another layer, the nerd heads for a point offset from the target before
				// trying to switch layer. Example: vector.X = 100 and an adjustment of -320 give a
				// distance of -220, which is more than an attack distance of 155, so it keeps
				// walking left.
				float distance = vector.X;
				if (TargetPawn.LevelLayer != mLevelLayer)
				{
					distance += mTargetDistanceAdjustment;
					if (Math.Abs(distance) < mAttackDistance && mOnFloor && (State == "walk" || State == "escape"))
					{
						mBodyGeometry.KillVelocityX();
						mOnFloor = false;
						if (TargetPawn.LevelLayer < mLevelLayer)
						{
							if (!ChangeLayerDownIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
							{
								mTargetDistanceAdjustment = NewTDA() + vector.X;
							}
						}
						else if (!ChangeLayerUpIfClear(mGroundDirection, (AngryBarryLevel)mLevel))
						{
							// After a blocked layer change, the next aim point is measured from
							// the nerd's own position instead of the target's.
							mTargetDistanceAdjustment = NewTDA() + vector.X;
						}
					}
				}
				if (distance < 0f)
				{
					mFaceRight = false;
				}
				else
				{
					mFaceRight = true;
				}
				if (Math.Abs(distance) > mAttackDistance)
				{
					if (mOnFloor)
					{
						SetAnimation(0);
						mStaticFriction = 0f;
						mKeneticFriction = 0f;
						if (distance < 0f)
						{
							MoveLeft(mWalkSpeed, mGameTime);
						}
						else
						{
							MoveRight(mWalkSpeed, mGameTime);
						}
					}
				}
				else if (TargetPawn.LevelLayer == mLevelLayer && mOnFloor)
				{
					// With the cat, the throw animation (3) replaces the mace attack (1).
					if (!mCat)
					{
						State = "attack";
						SetAnimation(1, 0, 1f, "escape");
						mStaticFriction = 1f;
						mKeneticFriction = 1f;
					}
					else
					{
						State = "attack";
						SetAnimation(3, 0, 1f, "throw");
						mStaticFriction = 1f;
						mKeneticFriction = 1f;
					}
				}
			}
			// From frame 4 of the attack animation until a strike connects, the mace trigger sits
			// 66 units in front of the nerd and 20 units down.
			if (!mStrikeConnected && mCurrentAnimationID == 1 && CurrentFrame >= 4)
			{
				if (mFaceRight)
				{
					mTriggers[0].SubPosition = new Vector2(66f, 20f);
				}
				else
				{
					mTriggers[0].SubPosition = new Vector2(-66f, 20f);
				}
				mTriggers[0].Enabled = true;
				mTriggers[0].Tag = "mace";
			}
			if (State == "attack")
			{
				PlaySound(1, mSoundIDWoosh2, mResources);
			}
			// Once health is below mMaxHealth, each walking update has a 1 in 310 chance to start
			// a flight. The flight halves the walk speed, sets health to 0, shows the bubble and
			// marks the nerd as leaving, which stops the escape from switching back to walk.
			if (Health < mMaxHealth && State == "walk" && !mSpeech && mRandom.Next(0, 310) == 0)
			{
				State = "escape";
				mWalkSpeed *= 0.5f;
				Health = 0;
				mLeaving = true;
				mSpeech = true;
			}
			mMainAnimationCounter += 1f;
		}

		public override bool GetHit(Pawn mColliderPawn, string mColliderType, float mHitPower, Vector2 mHitNormal, float mHitDepth, ResourceLibrary mResources, ParticleManager mParticleManager)
		{
			// A bash while held costs 100 before the base hit test runs, so it applies even if the
			// base rejects the hit.
			if (mHeld && mColliderType == "bash")
			{
				PlaySound(mSoundIDEnemyHitHard, mResources);
				Health -= 100;
			}
			bool hitTaken = base.GetHit(mColliderPawn, mColliderType, mHitPower, mHitNormal, mHitDepth, mResources, mParticleManager);
			// Every path returns true. A rejected hit only skips the handling below.
			if (!hitTaken)
			{
				return true;
			}
			mStaticFriction = 1f;
			mKeneticFriction = 1f;
			Vector2 vector = mColliderPawn.Position - mBodyGeometry.Position;
			tx = vector.X;
			if (mStrikeable && mOnFloor)
			{
				// Punches take 1 or 2 health. A sweep knocks the nerd down into "struck" then
				// "fall", tells the hitter "connected" and starts the hitch timer. An item sets
				// health to -1, and the combos, powerpunch and sign each take 100.
				int hitAnimation = 4;
				if (mColliderType == "punch")
				{
					int damage = mRandom.Next(1, 3);
					Health -= damage;
					SetAnimation(hitAnimation);
				}
				else if (mColliderType == "sweep")
				{
					float colliderOffsetX = (mColliderPawn.Position - mBodyGeometry.Position).X;
					float jitter = mRandom.Next(0, 1000);
					if (colliderOffsetX < 0f)
					{
						// A hitter on the left (offset < 0) pushes the nerd right and up, with 0
						// to 999 of jitter added to both axes.
						mFallDirection = new Vector2(40000f + jitter, -20000f + jitter);
						FaceRight = false;
					}
					else
					{
						FaceRight = true;
						mFallDirection = new Vector2(-40000f + jitter, -20000f + jitter);
					}
					PlayHitSound(mResources);
					mStateAfterStruck = "fall";
					State = "struck";
					mColliderPawn.GetHit(this, "connected", 0f, default(Vector2), 1f, mResources, mParticleManager);
					mHitchTimer = mHitchLength;
					Health -= 1;
					SetAnimation(hitAnimation);
				}
				else if (mColliderType == "item")
				{
					Health = -1;
					SetAnimation(hitAnimation);
				}
				else if (mColliderType == "combo1")
				{
					mOnFloor = false;
					Health -= 100;
					SetAnimation(hitAnimation);
				}
				else if (mColliderType == "combo2")
				{
					Health -= 100;
					SetAnimation(hitAnimation);
				}
				else if (mColliderType == "powerpunch")
				{
					Health -= 100;
					SetAnimation(hitAnimation);
				}
				else if (mColliderType == "sign")
				{
					Health -= 100;
					SetAnimation(hitAnimation);
				}
			}
			// Death pushes the body away from the hitter with the same force rule as a sweep, and
			// sends the hitter "death_count".
			if (Health < 0)
			{
				Acorns(mColliderPawn, mColliderType, mParticleManager, mResources);
				tx = vector.X;
				mStrikeable = false;
				mColliderPawn.GetHit(this, "death_count", 0f, default(Vector2), 0f, mResources, mParticleManager);
				mOnFloor = false;
				float jitter = mRandom.Next(0, 1000);
				float colliderOffsetX = (mColliderPawn.Position - mBodyGeometry.Position).X;
				Force = ((colliderOffsetX < 0f) ? new Vector2(40000f + jitter, -20000f + jitter) : new Vector2(-40000f + jitter, -20000f + jitter));
			}
			if (mColliderType == "thrown" || mColliderType == "dropped")
			{
				// A drop stops all motion, while a throw keeps the velocity. Either way the nerd
				// then escapes.
				if (mColliderType == "dropped")
				{
					mBodyGeometry.KillVelocityX();
					mBodyGeometry.KillVelocityY();
				}
				State = "escape";
			}
			return true;
		}

		public override bool GetDeadTest()
		{
			if (mAlpha <= 0f && State == "dead")
			{
				return true;
			}
			return false;
		}

		public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			float angle = 0f;
			// While dead and airborne, the sprite tilts 45 degrees, with the side chosen by
			// death_tx. While held, it is drawn upside down.
			if (Health < 0 && !mOnFloor && !mHeld)
			{
				if (death_tx < 0f)
				{
					angle += MathHelper.ToRadians(45f);
				}
				else
				{
					angle -= MathHelper.ToRadians(45f);
				}
			}
			else if (mHeld)
			{
				angle += MathHelper.ToRadians(180f);
			}
			base.Draw(mSpriteBatch, mToTarget, mZoomModify, angle, mCamera, mResources);
		}

		public override void DrawUI(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			if (!mLeaving && !mHideEnergy)
			{
				DrawHealth(mSpriteBatch, mCamera, mResources);
			}
		}

		public override void DrawUIFront(SpriteBatch mSpriteBatch, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
		{
			// The bubble is drawn up and to the left of the body at half scale, only while the
			// nerd is leaving, speaking, alive and not struck.
			if (mLeaving && mSpeech && Health >= 0 && State != "struck")
			{
				mCamera.DrawSprite(mSpriteBatch, mResources.GetTexture(mSpeechBubblesID), mBodyGeometry.Position + new Vector2(-150f, -260f), mSpeechColor, 0f, default(Vector2), new Vector2(0.5f), SpriteEffects.None, 1f);
			}
		}
	}
}
