/*
 * Drives WMVLoader end to end. The constructor renders a short clip with ffmpeg into a fresh temp
 * directory, and each test loads a file into m_doc while Load answers the modal Extract Frames
 * dialog from a timer. The tests check which frames become images, and what happens on a bad file,
 * a reversed range and a cancel. Dispose deletes the directory and everything in it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NORDENEX.Base;
using NORDENEX.Forms;
using WMVLoad;
using Xunit;

namespace NORDENEX.Tests
{
	public class WMVLoadTests : IDisposable
	{
		readonly string m_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		readonly string m_clip;
		readonly Document m_doc = new Document("test", new Size(1024, 1024));

		// A 2 s, 30 fps, 64x48 WMV2 clip: frames 0-19 red, 20-39 green, 40-59 blue.
		public WMVLoadTests()
		{
			Directory.CreateDirectory(m_dir);
			m_clip = Path.Combine(m_dir, "clip.wmv");
			// ffmpeg must be on the path. The geq expression sets each channel to 255 only in its
			// third of the two seconds, and a non-zero exit fails the test before any load.
			Process p = Process.Start(new ProcessStartInfo("ffmpeg", "-v error -f lavfi -i \"color=black:s=64x48:r=30:d=2,format=gbrp," +
				"geq=r='255*lt(T,0.66)':g='255*gte(T,0.66)*lt(T,1.33)':b='255*gte(T,1.33)'\" -c:v wmv2 \"" + m_clip + "\"") { UseShellExecute = false });
			p.WaitForExit();
			Assert.Equal(0, p.ExitCode);
		}

		public void Dispose()
		{
			Directory.Delete(m_dir, true);
		}

		// Opens the file as the program does; once the Extract Frames dialog is up, answer gets it.
		NORDENEXReturnCode Load(string file, Action<ExtractFrames> answer)
		{
			Exception error = null;
			// This is a Windows Forms timer, so its ticks run on the UI thread through the modal
			// dialog's message loop while LoadFromFile is still blocked inside it.
			using (Timer t = new Timer { Interval = 50 })
			{
				t.Tick += (s, e) =>
				{
					ExtractFrames dlg = Application.OpenForms.OfType<ExtractFrames>().FirstOrDefault(f => f.Visible);
					if (dlg == null) return;
					// Stopping first makes answer run only once. If the dialog never shows, the
					// timer just polls until the using block disposes it.
					t.Stop();
					// A failing answer must still close the modal dialog, or the test would hang.
					try { answer(dlg); }
					catch (Exception ex) { error = ex; dlg.Close(); }
				};
				t.Start();
				NORDENEXReturnCode rc = new WMVLoader().LoadFromFile(file, m_doc, null, FileType.LoadSaveFlags.None);
				// An exception in the tick handler is kept in error and turned into an assertion
				// failure here, on the test thread.
				Assert.Null(error);
				return rc;
			}
		}

		static void Click(ExtractFrames dlg, string button)
		{
			((Button)dlg.Controls[button]).PerformClick();
		}

		[Fact]
		public unsafe void ChosenFramesAreAddedWithTheClipsSizeAndColours()
		{
			NORDENEXReturnCode rc = Load(m_clip, dlg =>
			{
				((NumericUpDown)dlg.Controls["nudFrom"]).Value = 10;
				((NumericUpDown)dlg.Controls["nudTo"]).Value = 50;
				((NumericUpDown)dlg.Controls["nudStep"]).Value = 20;
				Click(dlg, "btnOK");
			});

			Assert.Equal(NORDENEXReturnCode.Success, rc);
			Assert.Equal(3, m_doc.Images.Count);
			uint[] colors = { 0xFFFF0000, 0xFF00FF00, 0xFF0000FF };
			for (int i = 0; i < 3; i++)
			{
				int w, h;
				uint* data = m_doc.Images.GetDataPointer(i, out w, out h);
				Assert.Equal(new Size(64, 48), new Size(w, h));
				for (int j = 0; j < w * h; j++)
				{
					// WMV2 is lossy: each channel may be a little off.
					for (int shift = 0; shift < 32; shift += 8)
						Assert.InRange((int)(data[j] >> shift & 0xFF) - (int)(colors[i] >> shift & 0xFF), -8, 8);
				}
			}
		}

		[Fact]
		public void UnreadableFileGivesTheOpenError()
		{
			string bad = Path.Combine(m_dir, "bad.wmv");
			File.WriteAllText(bad, "not a video");

			Assert.Equal(NORDENEXReturnCode.CantOpenFile, Load(bad, dlg => Click(dlg, "btnOK")));
			Assert.Equal(0, m_doc.Images.Count);
		}

		[Fact]
		public void FromAfterToKeepsTheDialogOpenAndAddsNothing()
		{
			bool open = false;
			NORDENEXReturnCode rc = Load(m_clip, dlg =>
			{
				((NumericUpDown)dlg.Controls["nudFrom"]).Value = 50;
				((NumericUpDown)dlg.Controls["nudTo"]).Value = 10;
				Click(dlg, "btnOK");
				// Still up on a later tick of the dialog's loop, so the user can mend the range.
				Timer later = new Timer { Interval = 50 };
				// Disposing inside the tick stops this timer firing again after it cancels.
				later.Tick += (s, e) => { later.Dispose(); open = dlg.Visible; Click(dlg, "btnCancel"); };
				later.Start();
			});
			Assert.True(open);
			Assert.Equal(NORDENEXReturnCode.ActionCanceled, rc);
			Assert.Equal(0, m_doc.Images.Count);
		}

		[Fact]
		public void CancellingAddsNothingAndDisposesTheDialog()
		{
			ExtractFrames shown = null;
			// The dialog is kept so its disposal can be checked after LoadFromFile returns.
			Assert.Equal(NORDENEXReturnCode.ActionCanceled, Load(m_clip, dlg => { shown = dlg; Click(dlg, "btnCancel"); }));
			Assert.Equal(0, m_doc.Images.Count);
			Assert.True(shown.IsDisposed);
		}
	}
}
