using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace UnleashIt.Tests
{
	/// <summary>
	/// Drives the GUI's forms in this process, as a user would: one UI thread (under Xvfb) runs the
	/// message loop for every test; the test thread reads and sets controls through Invoke and
	/// answers the dialogs and message boxes that the program opens.
	/// </summary>
	public static class Gui
	{
		private static Control s_pump;

		static Gui()
		{
			// Mono's X input method support crashes now and then when windows come and go on several threads.
			Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
			// The UI thread must not touch this class's statics while this constructor runs.
			ManualResetEvent ready = new ManualResetEvent(false);
			Control pump = null;
			Thread ui = new Thread(delegate ()
			{
				pump = new Control();
				pump.CreateControl();
				ready.Set();
				Application.Run();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
			ready.WaitOne();
			s_pump = pump;
		}

		/// <summary>Runs code on the UI thread and returns its result.</summary>
		public static T Ui<T>(Func<T> func)
		{
			return (T)s_pump.Invoke(func);
		}

		public static void Ui(Action action)
		{
			s_pump.Invoke(action);
		}

		/// <summary>Starts code on the UI thread without waiting for it (it may open a modal dialog).</summary>
		public static void Post(Action action)
		{
			s_pump.BeginInvoke(action);
		}

		/// <summary>Creates and shows a form on the UI thread.</summary>
		public static T Show<T>(Func<T> create) where T : Form
		{
			return Ui(delegate { T form = create(); form.Show(); return form; });
		}

		/// <summary>A field of the object, declared by its class or a base class.</summary>
		public static object Field(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (field != null)
					return field.GetValue(owner);
			}
			throw new MissingFieldException(owner.GetType().Name, name);
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)Field(owner, name);
		}

		/// <summary>Waits for a condition, checked on the UI thread.</summary>
		public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!Ui(condition))
			{
				Assert.True(DateTime.Now < end, "Timed out waiting for " + what);
				Thread.Sleep(100);
			}
			// lets the handler that was running finish before the test goes on
			Ui(() => true);
		}

		/// <summary>Waits for an open form of type T (a dialog the program opened) and returns it.</summary>
		public static T WaitForForm<T>() where T : Form
		{
			T found = null;
			WaitFor(delegate { found = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible); return found != null; }, typeof(T).Name);
			return found;
		}

		/// <summary>Waits for an open form of the named type, which may come from a plug-in the program loaded.</summary>
		public static Form WaitForForm(string typeName)
		{
			Form found = null;
			WaitFor(delegate { found = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible); return found != null; }, typeName);
			return found;
		}

		/// <summary>Waits for a message box, answers it and returns its text.</summary>
		public static string Answer(DialogResult answer = DialogResult.OK)
		{
			Form box = null;
			WaitFor(delegate { box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible); return box != null; }, "a message box");
			return (string)box.Invoke((Func<string>)delegate
			{
				string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
				box.DialogResult = answer;
				return text;
			});
		}

		/// <summary>Closes the form with a result, from the UI thread.</summary>
		public static void Close(Form form, DialogResult result)
		{
			Ui(delegate { form.DialogResult = result; form.Close(); });
		}

		/// <summary>Closes every form the program left open.</summary>
		public static void CloseAll()
		{
			Ui(delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
					form.Dispose();
				// Mono's drawing library is not safe across threads: the fonts and images the forms
				// leave are freed now, while this thread draws nothing.
				GC.Collect();
				GC.WaitForPendingFinalizers();
			});
		}

		/// <summary>Sets the text of a control of the form, as the user types it.</summary>
		public static void Type(Control owner, string field, string text)
		{
			Ui(() => Field<Control>(owner, field).Text = text);
		}

		/// <summary>Clicks a button on the thread that owns its form: the deploy thread opens some dialogs itself.</summary>
		public static void Click(Control owner, string button)
		{
			owner.BeginInvoke((Action)delegate { Field<Button>(owner, button).PerformClick(); });
		}
	}
}
