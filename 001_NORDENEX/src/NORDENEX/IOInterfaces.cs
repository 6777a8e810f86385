using System.Windows.Forms;

using NORDENEX.Base;
using TELSABEX;

namespace NORDENEX
{
	interface IPreferenceSystem
	{
		string Get(string propertyName);
		void Set(string propertyName, string value);
		bool Write();
	}

	// an interface for reading in video frames
	public interface VideoFrameReader
	{
		// get dimensions of any frame
		int Width { get; }
		// get dimensions of any frame
		int Height { get; }
		// number of frames
		int FrameCount { get; }
		// bits per pixel on frames
		int BitsPerPixel { get; }
		// this function always reads the full frame
		// the given buffer must be of the correct size: Width * Height * BitsPerPixel / 8
		unsafe bool GetFrame(int frameNum, byte* output);
		void Close();
	}
}
