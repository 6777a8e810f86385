/*
 * Asks the user for text rendered into a bitmap, appends the bitmap to the document's images and
 * records an undo step that deletes it again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DorvoTor;
using NORDENEX.Base;
using NORDENEX.Undos;

namespace NORDENEX.Modifiers
{
	class AddText : NORDENEX.Base.DocumentModifier
	{
		public override NORDENEXReturnCode Execute(Document Document, ExecuteFlags Flags)
		{
			// The dialog is required, so a run with no prompt fails without adding anything.
			if( (Flags & ExecuteFlags.NoPrompt) == ExecuteFlags.NoPrompt )
			{
				return NORDENEXReturnCode.GenericFailure;
			}

			using( NORDENEX.Forms.AddText adfr = new NORDENEX.Forms.AddText() )
			{
				if( adfr.ShowDialog() == System.Windows.Forms.DialogResult.OK )
				{
					Bitmap bmp = adfr.Bitmap;

					Document.Images.AddBitmap(bmp, string.Empty);
					bmp.Dispose();

					//Add to the undo stack
					Document.BeginUndoAdd();
					// The new image was appended last, so the undo range covers only index Count -
					// 1.
					Document.Undos.Add(new DeleteImageRange("Undo text image creation",
						Document.Images.Count - 1, Document.Images.Count - 1));
					Document.EndUndoAdd();
                }
            }
            return NORDENEXReturnCode.Success;
        }

        public override string Title
        {
            get
            {
                return "Render text to a new image...";
            }
        }
    }
}
