/*
 * Turns one gamepad, or a chosen keyboard layout when no pad is connected, into a fixed array of
 * on/off game buttons, and runs a timed rumble on that pad. Update must run once per frame: it
 * first copies the previous frame's buttons aside, then reads fresh input, so GetState and
 * GetLastState together show what changed between two frames. ShakePad only stores a duration and
 * motor strengths, and Update fades the vibration down each frame until the time runs out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace TelneRia.Engine
{
    class ControlManager
    {
        /// <summary>
        /// The enum values are indexes into the button arrays; they use 11 of the 16 slots, and the
        /// rest are never written.
        /// </summary>
        public enum Buttons { Up, Down, Left, Right, A, B, Start, Back, X, RightTrigger, Y };

        /// <summary>
        /// These are the live arrays that GetState and GetLastState hand out, so callers see them
        /// change on the next Update. A button was pressed this frame when GetState()[i] is true
        /// and GetLastState()[i] is false.
        /// </summary>
        bool[] mControlButtons = new bool[16];
        bool[] mLastControlButtons = new bool[16];

        KeyboardState mKeyState;
        GamePadState mPadState;

        KeyboardState mLastKeyState;
        GamePadState mLastPadState;

        /// <summary>
        /// Selects the keyboard layout used while no pad is connected: 0 and 1 are the two
        /// mappings, while -1, 2 and 3 read no keys.
        /// </summary>
        int mKeyboardControl = -1;
        PlayerIndex mPlayerIndex;

        /// <summary>
        /// m_Time is the full rumble length set by ShakePad, and m_CurrTime is the time left, both
        /// in seconds.
        /// </summary>
        float m_Time;
        float m_CurrTime;
        float m_LeftMotor;
        float m_RightMotor;
        float m_Ratio = 1.0f;

        public ControlManager(int mKeyboardControl, PlayerIndex mPlayerIndex)
        {
            this.mPlayerIndex = mPlayerIndex;
            this.mKeyboardControl = mKeyboardControl;
        }

        public void Update(GameTime mTime, bool mSuspend)
        {
            mLastKeyState = mKeyState;
            mLastPadState = mPadState;

            mKeyState = Keyboard.GetState();
            mPadState = GamePad.GetState(mPlayerIndex);

            // Vibration fades linearly with the time left. For example, ShakePad(0.5, 1, 0.6)
            // followed by 0.25 s of updates gives a ratio of 0.5, so the motors run at 0.5 and
            // 0.3. Before any ShakePad call m_Time is 0, so the float division gives an infinite
            // or NaN ratio instead of throwing, and the stop branch below is taken.
            m_CurrTime -= (float)mTime.ElapsedGameTime.TotalSeconds;
            m_Ratio = m_CurrTime / m_Time;

            if (m_CurrTime <= 0.0f)
                GamePad.SetVibration(mPlayerIndex, 0.0f, 0.0f);
            else
                GamePad.SetVibration(mPlayerIndex, m_Ratio * m_LeftMotor, m_Ratio * m_RightMotor);
            
            // The current buttons are saved before they are overwritten, so the last-state array
            // always lags one Update behind.
            for (int i = 0; i < 16; i++)
            {
                mLastControlButtons[i] = mControlButtons[i];
            }
            
            if (mPadState.IsConnected)
            {
                mControlButtons[(int)Buttons.Up] = 
                    mPadState.DPad.Up == ButtonState.Pressed;
                mControlButtons[(int)Buttons.Down] =
                    mPadState.DPad.Down == ButtonState.Pressed;
                mControlButtons[(int)Buttons.Left] =
                    mPadState.DPad.Left == ButtonState.Pressed;
                mControlButtons[(int)Buttons.Right] =
                    mPadState.DPad.Right == ButtonState.Pressed;

                mControlButtons[(int)Buttons.Start] =
                    mPadState.Buttons.Start == ButtonState.Pressed;
                mControlButtons[(int)Buttons.Back] =
                    mPadState.Buttons.Back == ButtonState.Pressed;

                // The analog trigger counts as pressed above 5% travel.
                mControlButtons[(int)Buttons.RightTrigger] =
                    mPadState.Triggers.Right > .05f;

                mControlButtons[(int)Buttons.A] =
                    mPadState.Buttons.A == ButtonState.Pressed;
                mControlButtons[(int)Buttons.Y] =
                    mPadState.Buttons.Y == ButtonState.Pressed;
                mControlButtons[(int)Buttons.X] =
                    mPadState.Buttons.X == ButtonState.Pressed;
                mControlButtons[(int)Buttons.B] =
                    mPadState.Buttons.B == ButtonState.Pressed;

                // The left stick can only set directions to true, on top of the D-pad, with a 0.2
                // dead zone, so either input moves the player.
                if (mPadState.ThumbSticks.Left.X < -.2f)
                    mControlButtons[(int)Buttons.Left] = true;
                if (mPadState.ThumbSticks.Left.X > .2f)
                    mControlButtons[(int)Buttons.Right] = true;
                if (mPadState.ThumbSticks.Left.Y < -.2f)
                    mControlButtons[(int)Buttons.Down] = true;
                if (mPadState.ThumbSticks.Left.Y > .2f)
                    mControlButtons[(int)Buttons.Up] = true;
            }
            else
            {
                // The keyboard layouts never write RightTrigger, and layouts -1, 2 and 3 write
                // nothing at all. Those buttons keep whatever value the pad last gave them before
                // it was disconnected.
                switch (mKeyboardControl)
                {
                    case -1:
                        break;
                    case 0:
                        mControlButtons[(int)Buttons.Back] =
                            mKeyState.IsKeyDown(Keys.F2);

                        mControlButtons[(int)Buttons.Up] =
                            mKeyState.IsKeyDown(Keys.Up);
                        mControlButtons[(int)Buttons.Down] =
                            mKeyState.IsKeyDown(Keys.Down);
                        mControlButtons[(int)Buttons.Left] =
                            mKeyState.IsKeyDown(Keys.Left);
                        mControlButtons[(int)Buttons.Right] =
                            mKeyState.IsKeyDown(Keys.Right);

                        mControlButtons[(int)Buttons.Start] =
                            mKeyState.IsKeyDown(Keys.F1);

                        mControlButtons[(int)Buttons.A] =
                            mKeyState.IsKeyDown(Keys.Space);
                        mControlButtons[(int)Buttons.Y] =
                            mKeyState.IsKeyDown(Keys.D);
                        mControlButtons[(int)Buttons.X] =
                            mKeyState.IsKeyDown(Keys.A);
                        mControlButtons[(int)Buttons.B] =
                            mKeyState.IsKeyDown(Keys.S);
                        break;
                    // Same as layout 0 except that Start is F5 instead of F1 and A is F instead of
                    // Space, so two players can share one keyboard.
                    case 1:
                        mControlButtons[(int)Buttons.Back] =
                            mKeyState.IsKeyDown(Keys.F2);

                        mControlButtons[(int)Buttons.Up] =
                            mKeyState.IsKeyDown(Keys.Up);
                        mControlButtons[(int)Buttons.Down] =
                            mKeyState.IsKeyDown(Keys.Down);
                        mControlButtons[(int)Buttons.Left] =
                            mKeyState.IsKeyDown(Keys.Left);
                        mControlButtons[(int)Buttons.Right] =
                            mKeyState.IsKeyDown(Keys.Right);

                        mControlButtons[(int)Buttons.Start] =
                            mKeyState.IsKeyDown(Keys.F5);

                        mControlButtons[(int)Buttons.A] =
                            mKeyState.IsKeyDown(Keys.F);
                        mControlButtons[(int)Buttons.Y] =
                            mKeyState.IsKeyDown(Keys.D);
                        mControlButtons[(int)Buttons.X] =
                            mKeyState.IsKeyDown(Keys.A);
                        mControlButtons[(int)Buttons.B] =
                            mKeyState.IsKeyDown(Keys.S);
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                }
            }
        }

        public bool[] GetState()
        {
            return mControlButtons;
        }

        public bool[] GetLastState()
        {
            return mLastControlButtons;
        }

        /// <summary>
        /// Calling this again restarts the countdown at full strength and replaces any rumble
        /// already running.
        /// </summary>
        public void ShakePad(float Time, float LeftMotor, float RightMotor)
        {
            m_LeftMotor = LeftMotor;
            m_RightMotor = RightMotor;

            m_CurrTime = m_Time = Time;
        }
    }
}
