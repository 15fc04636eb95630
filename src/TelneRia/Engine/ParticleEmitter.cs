/*
 * Contract for particle emitters: one parameterless Update step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelneRia.Engine
{
    interface ParticleEmitter
    {
        void Update();

    }

}
