/*
 * Contract for per-particle behaviour: an implementation updates a ParticleManager particle and
 * reports whether it is still alive, along with its frame, alpha, drag and force.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TelneRia.Engine
{
    interface ParticleLogicUnit
    {
        void Update(ParticleManager.Particle mParticle);

        bool GetAlive(ParticleManager.Particle mParticle);

        int GetFrame(ParticleManager.Particle mParticle);

        float GetAlpha(ParticleManager.Particle mParticle);

        float GetDrag(ParticleManager.Particle mParticle);

        Vector2 GetForce(ParticleManager.Particle mParticle);
    }
}
