/*
 * Contract for objects that steer a sound effect: Initalize creates the instance, Update refreshes
 * the Play, Stop, Paused, Pitch and Volume values, and DeleteMe signals that the unit can be
 * removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace TelneRia.Engine
{
    interface SoundLogicUnit
    {
        bool Play { get; set; }
        bool Stop { get; set; }
        bool Paused { get; }
        float Pitch { get; }
        float Volume { get; }

        bool DeleteMe { get; }

        SoundEffectInstance Initalize(SoundEffect mSoundEffect);

        void Update();
    }
}
