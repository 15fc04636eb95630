/*
 * Serializable value holding an array of AngryBarry score boards, so the whole set can be written
 * out or read back as one unit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

using TelneRia.Engine.LevelGeometry;
using TelneRia.Engine;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;


namespace TelneRia.Engine
{
    [Serializable()]
    public struct ScoreBoardSave
    {
        public AngryBarry.ScoreBoard[] mScoreBoards;
    }

}
