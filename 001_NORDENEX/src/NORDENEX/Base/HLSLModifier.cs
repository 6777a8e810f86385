using System;

namespace NORDENEX.Base
{
    /// <summary>
    /// Base for effects that run as shader code; the main slice and the optional globals are put
    /// together into an effect named HLSLEffectName.
    /// </summary>
    public abstract class HLSLModifier : Modifier
    {
        public string HLSLEffectName;
        public NORDENEXEffectController EffectController;

        /// <summary>
        /// Begins this modifier, all pixels are to be selected.
        /// </summary>
        /// <param name="doc">Document</param>
        /// <param name="imageIndex">Frame number</param>
        /// <param name="flags">Execution flags</param>
        /// <param name="updateFunc">Update Delegate, if one is set, it must be used</param>
        /// <returns>Return code</returns>
        public abstract NORDENEXReturnCode Execute(Document doc, int imageIndex, ExecuteFlags flags, NORDENEX.Delegates.Basic updateFunc);
        public virtual string HLSLGlobalsDeclaration { get { return string.Empty; } }
        public abstract string HLSLMainCodeSlice { get; }
        /// <summary>
        /// Number of times the shader is applied; the default is a single pass.
        /// </summary>
        public virtual int PassCount { get { return 1; } }
    }

    public abstract class HLSLModifier2 : HLSLModifier
    {

    }
}
