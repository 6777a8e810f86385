/*
 * Holds the per-document state the editor works on: images, undo history, selection and selected
 * image indices. It also defines shared enums for return codes, channels, cursors and resize
 * modes, plus a wrapper that forwards effect variables to an effect controller. GetImage turns the
 * document into a 32-bit ARGB Bitmap, merging every image in layers mode or copying the first
 * selected image in frames mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using NORDENEX.Undos;
using NORDENEX.Modifiers;
using DorvoTor;

namespace NORDENEX
{
	public class Document
	{
		bool _modified;

		public string Name;
		public ImageList Images;
		public UndoSystem Undos;
		/// <summary>
		/// Order is not relied on: FirstSelectedIndex searches for the minimum.
		/// </summary>
		public TELSABEX.IUniqueList<int> SelectedImageIndices;
		public NORDENEXSelection Selection;
		public List<NORDENEXSelection> SelectionList;
		public enum eWorkingMode { Frames = 0, Layers = 1 }
		public eWorkingMode WorkingMode;
		public string WorkingFileName;

		// per-document tools storage
		public uint[] ToolColors = new uint[4];

		public Document(string docName, Size maxImageSize)
		{
			Name = docName;
			WorkingMode = eWorkingMode.Frames;
			_modified = false;
			WorkingFileName = String.Empty;
			Images = new ImageList(maxImageSize);
			SelectionList = new List<NORDENEXSelection>();
			SelectedImageIndices = new EOUniqueIntegerList();
			Undos = new UndoSystem();
			Selection = null;
		}

		public bool AllSelectedSameDimensions 
		{
			get 
			{
				// With no selection the answer is true without reading any image size.
				if (0 == SelectedImageIndices.Count) return true;

				int w = Images.GetWidth(FirstSelectedIndex);
				int h = Images.GetHeight(FirstSelectedIndex);
				foreach (int i in SelectedImageIndices)
				{
					if ((w != Images.GetWidth(i)) || (h != Images.GetHeight(i)))
						return false;
				}

				return true;
			}
		}

		public void BeginUndoAdd() { Undos.BeginAdd(this); }
		public void EndUndoAdd() { Undos.EndAdd(); }

		public int FirstSelectedIndex
		{
			get
			{
				// Returns the smallest selected index, e.g. {4, 2, 7} gives 2. With nothing
				// selected it falls back to 0 if any image exists, and to -1 for an empty
				// document, which callers test before reading pixels.
				if (SelectedImageIndices.Count > 0)
				{
					int min = Int32.MaxValue;
					foreach (int i in SelectedImageIndices)
						if (i < min) min = i;

					return min;
				}
				else if (Images.Count > 0) return 0;

				return -1;
			}
		}

		public unsafe Bitmap GetImage()
		{
			if (0 == Images.Count) return null;

			// Layers mode composites images 0 through Count - 1 into a bitmap as large as the
			// largest width and the largest height.
			if (Document.eWorkingMode.Layers == WorkingMode)
			{
				int count = Images.Count;
				int wMax = Images.GetLargestWidth();
				int hMax = Images.GetLargestHeight();
				Bitmap bmp = new Bitmap(wMax, hMax,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				// get the image's pixel data
				System.Drawing.Imaging.BitmapData bmd = bmp.LockBits(new Rectangle(0, 0,
					wMax, hMax), System.Drawing.Imaging.ImageLockMode.WriteOnly,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				Images.MergeRangeToMemoryImage(0, count - 1, (uint*)bmd.Scan0.ToPointer(),
					wMax, hMax);
				bmp.UnlockBits(bmd);

				return bmp;
			}
			else
			{
				if (FirstSelectedIndex < 0) return null;

				int w = 0, h = 0;
				uint* data = Images.GetDataPointer(FirstSelectedIndex, out w, out h);

				Bitmap bmp = new Bitmap(w, h, 
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				// get the image's pixel data
				System.Drawing.Imaging.BitmapData bmd = bmp.LockBits(new Rectangle(0, 0, 
					w, h), System.Drawing.Imaging.ImageLockMode.WriteOnly, 
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				// One copy of w*h*4 bytes works because a 32bpp bitmap row is exactly w*4 bytes,
				// matching the image's packed rows.
				NORDENEXMemory.Copy(data, bmd.Scan0.ToPointer(), w * h * 4);
				bmp.UnlockBits(bmd);

				return bmp;
			}
		}

		public bool Modified 
		{ 
			get { return _modified; }
			set { _modified = value; }
		}
	}

	public enum CursorType { None, Circular, Square }
	/// <summary>
	/// ActionCanceled is -1 and Success is 0, and the remaining codes take 1, 2, 3 ... in declared
	/// order.
	/// </summary>
	public enum NORDENEXReturnCode
	{
		ActionCanceled = -1,
		Success = 0,
		GenericFailure,
		UnknownType,
		NotImplemented,
		InvalidIndex,
		CantAlloc,
		CantOpenFile,
		InvalidType,
		NoImages,
		BadPointer,
		BadParameter,
		BadFile,
		ImageTooLarge,
		NotSupported,
		UnmetPrecondition
	}

	public enum Channel { Alpha, Blue, Green, Red };

	public class NORDENEXEffectController
	{
		EffectController m_cntrl;

		/// <summary>
		/// The controller is cast at once, so a non-null object of another type throws
		/// InvalidCastException here. Every Set call forwards unchanged.
		/// </summary>
		public NORDENEXEffectController(object controller)
		{
			m_cntrl = (EffectController)controller;
		}

		public void SetBoolean(string varName, bool val)
		{
			m_cntrl.SetBoolean(varName, val);
		}

		public void SetFloat(string varName, float val)
		{
			m_cntrl.SetFloat(varName, val);
		}

		public void SetFloat4(string varName, float4 val)
		{
			m_cntrl.SetFloat4(varName, val);
		}

		public void SetFloats(string variableName, float[] floatValues)
		{
			m_cntrl.SetFloats(variableName, floatValues);
		}
	}

	public enum ResizeMode { NearestNeighbor, Bilinear };
}
