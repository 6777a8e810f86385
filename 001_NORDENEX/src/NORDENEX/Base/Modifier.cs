using System;
using NORDENEX.Undos;
using System.Drawing;

#pragma warning disable 1591 // warning CS1591: Missing XML comment for publicly visible type or member

namespace NORDENEX.Base
{
    /// <summary>
    /// Base Modifier class. Contains the execute method, which performs
    /// the actual work of the modifier, as well as flags, an OnProgress method,
    /// and a pointer to the main form.
    /// 
    /// The main purpose of this class is to let you modify document contents -
  /// as well as clearly define "where the modification happened" so that undos
    /// can be stored correctly.
    /// </summary>
    public abstract class Modifier
    {
        /// <summary>
        /// Flags for Execute().
        /// </summary>
        [Flags]
        public enum ExecuteFlags
        {
            /// <summary>
            /// No flags
            /// </summary>
            None = 0,

            /// <summary>
            /// Do not prompt the user, ever.
            /// </summary>
            NoPrompt = 1,

            /// <summary>
            /// The modifier is executing as a preview - do not ask for input, do not
            /// Invalidate() any viewports, do not ask the user of any relevant
            /// exceptions. Just preview without invailidating.
            /// </summary>
            IsPreview = 2,
        }
        

        /// <summary>
        /// Constructor. Sets OnProgress and AppForm to null.
        /// </summary>
        public Modifier()
        {
            // Both fields start as null. Code that reads them must check for null, because the
            // host may never set them.
            OnProgress = null;
            // When this is set, the host is expected to cast it to its main form type.
            AppForm = null;
        }


        /// <summary>
        /// The progress update method, as well as the flag that stores whether
        /// to call OnProgress at all (it is nullable)
        /// </summary>
        public NORDENEXProgressUpdate OnProgress;


        /// <summary>
        /// Pointer to the main form. This is not guaranteed to always be set. If
        /// it is set, it can be reliably interpreted as a NORDENEX.MainForm.
        /// </summary>
        public System.Windows.Forms.Form AppForm;


        /// <summary>
        /// Modifier title - this should be short (fit on a 1/2" menu item at least)
        /// without an ellipsis (a trailing ...) - this is added if needed.
        /// </summary>
        public abstract String Title { get; }


        /// <summary>
        /// When a group of modifiers is registered, each one can provide a
        /// GroupTitle value - the registration manager looks at all subsequent
        /// modifier instances and derives the larger tite for each member of that
        /// group. If this returns null, the default group title is used (or otherwise
        /// the main title is used if none is available. Whichever, the modifier is
        /// added to the default group).
        /// </summary>
        public virtual String GroupTitle { get { return null; } }


        /// <summary>
        /// Returns an icon for this modifier, if any is available. Only displayed
        /// in certain conditions - check for menu creation logic for when this
        /// is used, if at all.
        ///
        /// In rare conditions this can also be the same icon
        /// that is used for the toolstrip icon.
        /// </summary>
        public virtual System.Drawing.Bitmap Icon
        {
            // The default is no icon. Menu code has to handle a null result.
            get { return null; }
        }
    }

    /// <summary>
    /// Document modifier - modifies the doc.
    /// </summary>
    public abstract class DocumentModifier : Modifier
    {
        /// <summary>
        /// Constructor. Sets OnProgress to null.
        /// </summary>
        public DocumentModifier() : base()
        {
            // This repeats what the base constructor already sets, so OnProgress is null either
            // way.
            OnProgress = null;
        }
        

        /// <summary>
        /// Executes the requested modification on an uninitialized document.
        /// </summary>
        /// <param name="doc">The document to work on.</param>
        public abstract NORDENEXReturnCode Execute(Document doc, ExecuteFlags Flags);
    }
}
