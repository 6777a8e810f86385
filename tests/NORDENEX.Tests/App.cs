using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NORDENEX.Tests
{
	/// <summary>
	/// Runs a scenario (a lambda or method taking an App) against the real MainForm in a child
	/// process. LoadPlugins scans the folder of the started exe, so the child is this test exe
	/// started from a temporary folder holding copies of the program's files from bin/. Its own
	/// dependencies come from MONO_PATH, so LoadPlugins sees only the program's DLLs.
	/// </summary>
	class App
	{
		const string ScenarioVar = "NORDENEX_TEST_SCENARIO";
		static readonly BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public readonly MainForm Form;

		App(MainForm form)
		{
			Form = form;
		}

		/// <summary>
		/// Saves the images as 0.png, 1.png... in the app folder and starts the program with them
		/// as arguments. The scenario runs once the form is shown and the files are loaded; it
		/// gets a new instance of its class, so locals it captures are not passed.
		/// </summary>
		public static void Run(Action<App> scenario, params Bitmap[] images)
		{
			string self = new Uri(typeof(App).Assembly.CodeBase).LocalPath; // not the shadow copy
			string outDir = Path.GetDirectoryName(self);
			string dir = Path.Combine(Path.GetTempPath(), "nordenex-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try {
				foreach (string f in Directory.GetFiles(Path.Combine(outDir, "../../../../bin")))
					File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
				string exe = Path.Combine(dir, Path.GetFileName(self));
				File.Copy(self, exe);
				string args = "\"" + exe + "\"";
				for (int i = 0; i < images.Length; i++) {
					images[i].Save(Path.Combine(dir, i + ".png"), ImageFormat.Png);
					args += " \"" + Path.Combine(dir, i + ".png") + "\"";
				}

				ProcessStartInfo psi = new ProcessStartInfo("mono", args);
				psi.UseShellExecute = false;
				psi.WorkingDirectory = dir;
				psi.RedirectStandardOutput = true;
				psi.EnvironmentVariables["MONO_PATH"] = outDir;
				psi.EnvironmentVariables["XDG_DATA_HOME"] = dir; // where the preferences file goes
				psi.EnvironmentVariables["HOME"] = dir; // Mono keeps the file dialogs' last folder and names in ~/.mono
				psi.EnvironmentVariables[ScenarioVar] = scenario.Method.DeclaringType.FullName + ":" + scenario.Method.Name;
				using (Process p = Process.Start(psi)) {
					var output = p.StandardOutput.ReadToEndAsync();
					if (!p.WaitForExit(60000)) {
						p.Kill();
						Assert.Fail("timed out\n" + output.Result);
					}
					Assert.True(p.ExitCode == 0, output.Result);
				}
			} finally {
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// The child process: runs the scenario on the UI thread once MainForm is shown, prints
		/// any failure and exits 1, else 0.
		/// </summary>
		static void Main()
		{
			string[] s = Environment.GetEnvironmentVariable(ScenarioVar).Split(':');
			MethodInfo scenario = Type.GetType(s[0]).GetMethod(s[1], Any);
			Thread t = new Thread(() => {
				Application.ThreadException += (o, e) => Exit(e.Exception);
				MainForm form = new MainForm();
				form.Shown += delegate {
					try {
						App app = new App(form);
						app.Wait();
						scenario.Invoke(scenario.IsStatic ? null : Activator.CreateInstance(scenario.DeclaringType, true), new object[] { app });
						// Controls left undisposed are finalized at exit, where Mono's combo boxes can crash.
						form.Dispose();
						Exit(null);
					} catch (TargetInvocationException e) {
						Exit(e.InnerException);
					}
				};
				Application.Run(form);
			});
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();
		}

		static void Exit(Exception e)
		{
			if (e != null)
				Console.WriteLine(e);
			Environment.Exit(e == null ? 0 : 1);
		}

		/// <summary>
		/// A private field of MainForm: a control, "docs", "Locked"...
		/// </summary>
		public T Get<T>(string field)
		{
			return (T)typeof(MainForm).GetField(field, Any).GetValue(Form);
		}

		public Document Doc
		{
			get { return Get<List<Document>>("docs")[0]; }
		}

		/// <summary>
		/// Calls a method of any access, e.g. a control's protected OnMouseDown.
		/// </summary>
		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, Any).Invoke(target, args);
		}

		/// <summary>
		/// Pumps messages until the worker thread that locked the form has unlocked it.
		/// </summary>
		public void Wait()
		{
			while (Get<bool>("Locked")) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Opens the drop-downs of the named menu items in turn, clicks the last one and waits.
		/// </summary>
		public void Click(params string[] menuPath)
		{
			for (int i = 0; i < menuPath.Length - 1; i++)
				Get<ToolStripMenuItem>(menuPath[i]).ShowDropDown();
			Get<ToolStripMenuItem>(menuPath[menuPath.Length - 1]).PerformClick();
			Wait();
		}

		/// <summary>
		/// Gives the next modal form that opens to answer.
		/// </summary>
		public static void Answer(Action<Form> answer)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate {
				foreach (Form f in Application.OpenForms) {
					if (f.Modal) {
						timer.Dispose();
						answer(f);
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>
		/// The first control of type T under root that matches.
		/// </summary>
		public static T Find<T>(Control root, Func<T, bool> match) where T : Control
		{
			foreach (Control c in root.Controls) {
				T found = c is T && match((T)c) ? (T)c : Find(c, match);
				if (found != null)
					return found;
			}
			return null;
		}

		public static unsafe uint[] Pixels(ImageList images, int index)
		{
			int w, h;
			uint* p = images.GetDataPointer(index, out w, out h);
			uint[] a = new uint[w * h];
			for (int i = 0; i < a.Length; i++)
				a[i] = p[i];
			return a;
		}
	}
}
