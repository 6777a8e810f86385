using System;
using System.Windows.Forms;

namespace NORDENEX.Base
{
    /// <summary>
    /// Defines the base class for either loading/saving a file type
    /// </summary>
    public abstract class FileType
    {
        /// <summary>
        /// Bit flags meant to be combined with OR; None is the empty set, so test a flag with a
        /// mask rather than with equality.
        /// </summary>
        [Flags()]
        public enum LoadSaveFlags {
            None = 0,
            NoPrompt = 0x01
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileType() {

        }


        /// <summary>
        /// Loads an image from the specified file.
        /// </summary>
        /// <param name="fileName">The path and file name of the image to load.</param>
        /// <param name="document">The document to which to load the image.</param>
        /// <param name="appForm">The main application form.</param>
        /// <returns>A value indicating the status of the operation.</returns>
        public virtual NORDENEXReturnCode LoadFromFile(string fileName, Document document, Form appForm, LoadSaveFlags flags) {

            // Subclasses that only save need not override this; callers must check for
            // NotImplemented rather than assume Success.
            return NORDENEXReturnCode.NotImplemented;
        }

        /// <summary>
        /// Determines if this file type supports loading a given extension
        /// </summary>
        /// <param name="ext">The extension in question</param>
        /// <returns>True if supported, false if not</returns>
        public virtual bool SupportsExtensionOpen(string ext) {
            // A subclass that does not override this is never offered for any extension when
            // opening.
            return false;
        }


        /// <summary>
        /// Gets a string to pass to the open dialog to display all the filters supported
        /// </summary>
        public virtual string OpenFilter {
            // Null means this type adds no entry to the open dialog filter.
            get { return null; }
        }


        /// <summary>
        /// Saves the specified document to the specified file.
        /// </summary>
        /// <param name="FileName">The path and filename of the file to save to.</param>
        /// <param name="Document">The document to save.</param>
        /// <param name="AppForm">The active(and owning) form.</param>
        /// <returns>An error code if the operation fails, otherwise success.</returns>
        public virtual NORDENEXReturnCode SaveToFile(string FileName, Document Document, Form AppForm, LoadSaveFlags flags, int imageIndex) {

            // Loaders that cannot save inherit this NotImplemented result.
            return NORDENEXReturnCode.NotImplemented;
        }

        /// <summary>
        /// Determines if this file type supports saving to a given extension
        /// </summary>
        /// <param name="ext">The extension in question</param>
        /// <returns>True if supported, false if not</returns>
        public virtual bool SupportsExtensionSave(string ext) {
            return false;
        }


        /// <summary>
        /// Gets a string to pass to the save dialog to display all the filters supported
        /// </summary>
        public virtual string SaveFilter {
            // Null means this type adds no entry to the save dialog filter.
            get { return null; }
        }
    }
}
