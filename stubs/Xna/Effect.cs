// Stand-in for the XNA Framework 3.1, not the library: a shader that runs nothing but keeps the
// values set on its parameters; one technique with one pass.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect
    {
        EffectParameterCollection mParameters = new EffectParameterCollection();
        EffectTechniqueCollection mTechniques = new EffectTechniqueCollection();

        internal Effect()
        {
        }

        public EffectParameterCollection Parameters
        {
            get { return mParameters; }
        }

        public EffectTechniqueCollection Techniques
        {
            get { return mTechniques; }
        }

        /// <summary>
        /// This always returns the single technique and cannot be set, whereas XNA lets the game
        /// choose the current technique.
        /// </summary>
        public EffectTechnique CurrentTechnique
        {
            get { return mTechniques[0]; }
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    /// <summary>
    /// The placeholder has no compiled parameter list, so a name gets its parameter on first use
    /// and the same one after that.
    /// </summary>
    public class EffectParameterCollection
    {
        Dictionary<string, EffectParameter> mParameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        /// <summary>
        /// XNA returns null for a name the compiled effect does not declare; here no name ever
        /// misses.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                lock (mParameters)
                {
                    EffectParameter mParameter;
                    if (!mParameters.TryGetValue(name, out mParameter))
                    {
                        mParameter = new EffectParameter();
                        mParameters.Add(name, mParameter);
                    }
                    return mParameter;
                }
            }
        }
    }

    public class EffectParameter
    {
        internal object mValue;

        internal EffectParameter()
        {
        }

        public void SetValue(int value)
        {
            mValue = value;
        }

        public void SetValue(float value)
        {
            mValue = value;
        }

        public void SetValue(Vector2 value)
        {
            mValue = value;
        }

        public void SetValue(Vector4 value)
        {
            mValue = value;
        }
    }

    public class EffectTechniqueCollection
    {
        EffectTechnique[] mTechniques = { new EffectTechnique() };

        internal EffectTechniqueCollection()
        {
        }

        public EffectTechnique this[int index]
        {
            get { return mTechniques[index]; }
        }
    }

    public class EffectTechnique
    {
        EffectPassCollection mPasses = new EffectPassCollection();

        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes
        {
            get { return mPasses; }
        }
    }

    public class EffectPassCollection
    {
        EffectPass[] mPasses = { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public EffectPass this[int index]
        {
            get { return mPasses[index]; }
        }
    }

    public class EffectPass
    {
        internal EffectPass()
        {
        }

        /// <summary>
        /// This does nothing, unlike XNA, where a pass's Begin applies its device state for the
        /// draws that follow.
        /// </summary>
        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
