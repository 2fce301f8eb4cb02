using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.DB2;
using Ide;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;
using Xunit.Sdk;

namespace Tests
{
	[CollectionDefinition("Package")]
	[CloseLeftovers]
	public class PackageCollection : ICollectionFixture<PackageFixture>
	{
	}

	/// <summary>After each test of the collection, what the test left open is closed, so that a failure stays in its test, and an exception
	/// that reached the UI thread during it fails it.</summary>
	public sealed class CloseLeftoversAttribute : BeforeAfterTestAttribute
	{
		public override void Before(MethodInfo methodUnderTest)
		{
			if (PackageFixture.Current != null)
				PackageFixture.Current.TakeErrors();
		}

		// An exception that reached the UI thread during the test fails it.
		public override void After(MethodInfo methodUnderTest)
		{
			if (PackageFixture.Current == null)
				return;
			PackageFixture.Current.CloseLeftovers();
			Exception[] errors = PackageFixture.Current.TakeErrors();
			if (errors.Length > 0)
				throw new AggregateException("On the UI thread: " + errors[0].Message, errors);
		}
	}

	/// <summary>
	/// The IDE stand-in started once, as the start does (Ide.Program.Start: package sited, solution
	/// open), on its own STA thread running its message loop. Tests reach the UI only through
	/// Ui/Post.
	/// </summary>
	public sealed class PackageFixture : IDisposable
	{
		private readonly Thread thread;
		private readonly List<Exception> errors = new List<Exception>();

		public PackageFixture()
		{
			Current = this;
			SolutionFolder = Path.Combine(Path.GetTempPath(), "ide-tests-" + Process.GetCurrentProcess().Id);
			if (Directory.Exists(SolutionFolder))
				Directory.Delete(SolutionFolder, true);
			// The IDE's install folder (xsd, XML schema cache) is the run's own too.
			Environment.SetEnvironmentVariable("ProgramFiles(x86)", SolutionFolder + "-ide");
			Environment.SetEnvironmentVariable("ProgramFiles", SolutionFolder + "-ide");
			// Mono's file dialogs open in their last folder, or else the desktop folder, and stop at an error box while that is missing.
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			Exception startError = null;
			ManualResetEventSlim ready = new ManualResetEventSlim();
			thread = new Thread(() =>
			{
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
				Application.ThreadException += (s, e) => { lock (errors) errors.Add(e.Exception); };
				try
				{
					Ide = Program.Start(SolutionFolder);
					Package = MireRio.Instance;
					Ide.Shown += delegate { ready.Set(); };
				}
				catch (Exception e)
				{
					startError = e;
					ready.Set();
					return;
				}
				Application.Run(Ide);
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			if (!ready.Wait(60000))
				throw new TimeoutException("The IDE stand-in did not start.");
			if (startError != null)
				throw startError;
		}

		internal static PackageFixture Current { get; private set; }

		/// <summary>The IDE window and its services: Solution, CommandBars, Frames, Dte, Connections, ...</summary>
		public IdeWindow Ide { get; private set; }

		public MireRio Package { get; private set; }

		/// <summary>Folder of the solution the IDE opened (Solution1.sln, Project1/Project1.csproj).</summary>
		public string SolutionFolder { get; private set; }

		/// <summary>Exceptions that reached the UI thread's message loop or came from posted actions, taken out.</summary>
		public Exception[] TakeErrors()
		{
			lock (errors)
			{
				Exception[] taken = errors.ToArray();
				errors.Clear();
				return taken;
			}
		}

		/// <summary>Runs the action on the UI thread and waits; its exception is rethrown here.</summary>
		public void Ui(Action action)
		{
			Ui<object>(() => { action(); return null; });
		}

		public T Ui<T>(Func<T> func)
		{
			T result = default(T);
			Exception error = null;
			IAsyncResult call = Ide.BeginInvoke((Action)(() =>
			{
				try { result = func(); }
				catch (Exception e) { error = e; }
			}));
			// A dialog the action opened would block it; the open forms tell which.
			if (!call.AsyncWaitHandle.WaitOne(UiTimeoutMs))
				throw new TimeoutException("The UI action did not end within " + UiTimeoutMs + " ms; open forms: "
					+ (TryUi(() => string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " \"" + f.Text + "\""))) ?? "(the UI thread does not answer)"));
			if (error != null)
				throw new InvalidOperationException("On the UI thread: " + error.Message, error);
			return result;
		}

		/// <summary>Runs the SQL on the server stand-in's database, with the value as @p0; its first value back.</summary>
		public static object OnServer(string sql, object value = null)
		{
			using (DbConnection conn = new DB2Connection("Database=" + DB2Connection.DefaultDatabase))
			{
				conn.Open();
				DbCommand cmd = conn.CreateCommand();
				cmd.CommandText = sql;
				if (value != null)
				{
					DbParameter parameter = cmd.CreateParameter();
					parameter.ParameterName = "p0";
					parameter.Value = value;
					cmd.Parameters.Add(parameter);
				}
				return cmd.ExecuteScalar();
			}
		}

		/// <summary>How long Ui waits for its action.</summary>
		public int UiTimeoutMs { get; set; } = 30000;

		// The function's value from the UI thread, or default when the thread does not answer within a few seconds.
		private T TryUi<T>(Func<T> func) where T : class
		{
			T result = null;
			IAsyncResult call = Ide.BeginInvoke((Action)(() => { try { result = func(); } catch (Exception) { } }));
			return call.AsyncWaitHandle.WaitOne(5000) ? result : null;
		}

		// Closes the dialogs left open (the innermost first), then the documents without saving, and opens the solution
		// again if it was left closed. A dialog that closing a document raises is closed in the next round.
		internal void CloseLeftovers()
		{
			for (int round = 0; round < 10; round++)
			{
				string left = TryUi(() =>
				{
					Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
					if (dialog != null)
					{
						dialog.DialogResult = DialogResult.Cancel;
						return dialog.GetType().Name;
					}
					foreach (IdeWindowFrame frame in Ide.Frames.Where(f => f.IsDocument).ToList())
						frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
					if (!Ide.Solution.IsOpen)
						Ide.Solution.Open();
					return "";
				});
				if (left == "")
					return;
			}
		}

		/// <summary>Starts the action on the UI thread without waiting (for what opens a modal dialog); its exception is kept as
		/// one that reached the UI thread (Mono's BeginInvoke drops it).</summary>
		public void Post(Action action)
		{
			Ide.BeginInvoke((Action)(() =>
			{
				try { action(); }
				catch (Exception e) { lock (errors) errors.Add(e); }
			}));
		}

		/// <summary>Runs a command the package registered as a click on its menu item does (only if the IDE finds it enabled), without waiting.</summary>
		public void Invoke(Guid commandGuid, int id)
		{
			Post(() => Ide.ExecCommand(commandGuid, (uint)id));
		}

		/// <summary>An open, visible form of type T (matching the predicate if given), waiting up to timeoutMs.</summary>
		public T WaitForForm<T>(int timeoutMs = 20000, Func<T, bool> match = null) where T : Form
		{
			T form = null;
			WaitUntil(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)))) != null, timeoutMs,
				"No open form of type " + typeof(T).Name);
			return form;
		}

		public T WaitForForm<T>(TimeSpan timeout, Func<T, bool> match = null) where T : Form
		{
			return WaitForForm<T>((int)timeout.TotalMilliseconds, match);
		}

		/// <summary>Waits for a message box (MessageBox.Show), returns its text and closes it with the result.</summary>
		public string CloseMessageBox(DialogResult result = DialogResult.OK, int timeoutMs = 20000)
		{
			Form box = WaitForForm<Form>(timeoutMs, f => f.GetType().Name == "MessageBoxForm");
			return Ui(() =>
			{
				string text = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
				box.DialogResult = result;
				return text;
			});
		}

		/// <summary>The control's descendants, depth first.</summary>
		public static IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
				foreach (Control control in new[] { child }.Concat(All(child)))
					yield return control;
		}

		/// <summary>A window message, as the control receives it from the system (on the UI thread).</summary>
		public static void Send(Control target, int message, IntPtr wParam, IntPtr lParam)
		{
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { Message.Create(target.Handle, message, wParam, lParam) });
		}

		/// <summary>Characters typed on the keyboard, as the window receives them (on the UI thread).</summary>
		public static void Type(Control target, string text)
		{
			foreach (char c in text)
				Send(target, 0x102, (IntPtr)c, IntPtr.Zero);
		}

		/// <summary>Waits until the condition, evaluated on the UI thread, holds.</summary>
		public void WaitUntil(Func<bool> condition, int timeoutMs = 20000, string what = "The condition")
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!Ui(condition))
			{
				if (watch.ElapsedMilliseconds > timeoutMs)
					throw new TimeoutException(what + " did not come within " + timeoutMs + " ms.");
				Thread.Sleep(50);
			}
		}

		// Closes the documents without saving, then the IDE (solution, packages); does not wait on a dialog left open.
		public void Dispose()
		{
			Post(() =>
			{
				foreach (IdeWindowFrame frame in Ide.Frames.Where(f => f.IsDocument).ToList())
					frame.CloseFrame(0);
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f != Ide).ToList())
					form.Dispose();
				Ide.Close();
			});
			thread.Join(15000);
			foreach (string folder in new[] { SolutionFolder, SolutionFolder + "-ide" })
				try { Directory.Delete(folder, true); } catch (IOException) { }
		}
	}
}
