using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using TelneRia.Engine;

namespace AngryBarry
{
    /// <summary>
    /// Keeps input state and a swappable controller; loading, updating and drawing are passed on
    /// unchanged to FighterPawn.
    /// </summary>
    internal abstract class ControllablePawn : FighterPawn
    {
        #region Variables

        #region Protected


        /// <summary>
        /// Null until SetControlManager is called; the constructor does not assign it.
        /// </summary>
        protected ControlManager mControlManager;

        /// <summary>
        /// Indexed by the integer value of Buttons; arrays must hold at least 11 entries so every
        /// button from Up (0) to Y (10) has a slot.
        /// </summary>
        protected bool[] mButtonsState;
        /// <summary>
        /// Holds the states from the previous update, so comparing with mButtonsState tells a fresh
        /// press from a held button.
        /// </summary>
        protected bool[] mLastButtonsState;

        #endregion Protected

        #region Property


        public ControlManager Controller { get { return mControlManager; } }

        #endregion Property

        #region Control Enum


        /// <summary>
        /// Values double as array indices into the button state arrays, so keep them contiguous
        /// from zero and grow both arrays when adding one.
        /// </summary>
        protected enum Buttons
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
            Y = 10
        }

        #endregion Control Enum

        #endregion Variables

        #region Constructors
        /// <summary>
        /// Class to control a controllable pawn, such as the PlayerPawn
        /// </summary>
        /// <param name="mPosition">Initial Position</param>
        /// <param name="mResources">Resource Library</param>
        public ControllablePawn(Vector2 mPosition, ResourceLibrary mResources) : base(mPosition, mResources)
        { }

        #endregion Constructors

        #region Methods

        #region Public


        /// <summary>
        /// Sets the Pawn's Control Manager, used to tell what buttons the pawn wants to press.
        /// </summary>
        /// <param name="mControls">Pawn Control Manager</param>
        public void SetControlManager(ControlManager mControls)
        {
            // Replaces any earlier controller, so a pawn can be switched between sources of input
            // at runtime.
            mControlManager = mControls;
        }

        /// <summary>
        /// Adds nothing yet; kept as an override point for derived pawns that need extra resources.
        /// </summary>
        public override void GetResources(ResourceLibrary mResources)
        {
            base.GetResources(mResources);
        }

        /// <summary>
        /// Updates the pawn's game logic
        /// </summary>
        /// <param name="mGameTime">XNA GameTime</param>
        /// <param name="mLevel">Current Level</param>
        /// <param name="mSettings">Game Settings</param>
        /// <param name="mCamera">Game Camera</param>
        /// <param name="mParticleManager">Game Particle Manager</param>
        /// <param name="mResources">Resource Library</param>
        /// <param name="mLocalPawns">Local player pawns</param>
        public override void UpdateLogic(GameTime mGameTime, Level mLevel, Dictionary<string, int> mSettings, Camera mCamera, ParticleManager mParticleManager, ResourceLibrary mResources, List<Pawn> mLocalPawns)
        {
            base.UpdateLogic(mGameTime, mLevel, mSettings, mCamera, mParticleManager, mResources, mLocalPawns);
        }
        /// <summary>
        /// Draws the pawn, note that this method is called indirectly by the game, and should not be called directly
        /// </summary>
        /// <param name="mSpriteBatch">SpriteBatch to use</param>
        /// <param name="mToTarget">Whether it is being rendered</param>
        /// <param name="mZoomModify">Pawn Zoom Modify</param>
        /// <param name="mAngleModify">Pawn Angle Modify</param>
        /// <param name="mCamera">Camera used to draw</param>
        /// <param name="mResources">Scene's ResourceLibrary</param>
        public override void Draw(SpriteBatch mSpriteBatch, bool mToTarget, float mZoomModify, float mAngleModify, Camera mCamera, ResourceLibrary mResources)
        {
            base.Draw(mSpriteBatch, mToTarget, mZoomModify, mAngleModify, mCamera, mResources);
        }

        #endregion Public

        #endregion Methods
    }
}
