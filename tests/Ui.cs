using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Tests
{
	/// <summary>
	/// Drives the forms as a user would: answers the modal dialog and message boxes from a timer.
	/// </summary>
	static class Ui
	{
		static Ui()
		{
			// A failed assertion inside a timer reaches the test instead of an exception dialog.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
		}

		/// <summary>A failure inside a dialog's callback; the test's Dispose reports it.</summary>
		static Exception failure;
		static readonly List<Timer> timers = new List<Timer>();

		/// <summary>Runs act once on the last open form that matches; after ten seconds without one, closes every form and fails.</summary>
		public static void When(Func<Form, bool> match, Action<Form> act)
		{
			Timer timer = new Timer { Interval = 50 };
			timers.Add(timer);
			DateTime deadline = DateTime.Now.AddSeconds(10);
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && match(f));
				if (form == null && DateTime.Now < deadline)
					return;
				timer.Dispose();
				try
				{
					if (form == null)
						throw new TimeoutException("the awaited window did not open");
					act(form);
				}
				catch (Exception ex)
				{
					failure = ex;
					foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray())
						f.Close();
				}
			};
			timer.Start();
		}

		public static void Dialog(Action<Cwzz_CusAssBalanceQc> act)
		{
			// Waits until the window manager has activated the dialog (its Activated handler attaches the range rules).
			PropertyInfo active = typeof(Form).GetProperty("IsActive", BindingFlags.NonPublic | BindingFlags.Instance);
			When(f => f is Cwzz_CusAssBalanceQc && (bool)active.GetValue(f), f => act((Cwzz_CusAssBalanceQc)f));
		}

		/// <summary>Fills the dialog with name/value pairs and presses OK.</summary>
		public static void Query(params string[] values)
		{
			Dialog(q =>
			{
				for (int i = 0; i < values.Length; i += 2)
					Set(q, values[i], values[i + 1]);
				((Button)q.Controls["OkButton"]).PerformClick();
			});
		}

		public static Control Find(Control parent, string name)
		{
			return parent.Controls.Find(name, true)[0];
		}

		/// <summary>Types into a text box and leaves it, as a user does.</summary>
		public static void Type(Form form, string name, string text)
		{
			Control c = Find(form, name);
			c.Focus();
			c.Text = text;
			form.SelectNextControl(c, true, true, true, true);
		}

		public static void Set(Form form, string name, string value)
		{
			Control c = Find(form, name);
			if (c is CheckBox)
				((CheckBox)c).Checked = value == "1";
			else if (c is ComboBox)
				((ComboBox)c).SelectedValue = value;
			else if (c is NumericUpDown)
				((NumericUpDown)c).Value = decimal.Parse(value);
			else
				c.Text = value;
		}

		/// <summary>Answers the next message box with OK; its text goes to the callback.</summary>
		public static void Message(Action<string> seen)
		{
			When(f => f.GetType().Name == "MessageBoxForm", f =>
			{
				seen((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
				f.Close();
			});
		}

		/// <summary>Opens the list in an MDI window as the program does; the dialog is answered by Query/Dialog first.</summary>
		public static Cwzz_CusAssBalanceList Open(Action<Cwzz_CusAssBalanceList> preset = null)
		{
			Form main = new Form { IsMdiContainer = true };
			Cwzz_CusAssBalanceList list = new Cwzz_CusAssBalanceList { MdiParent = main };
			if (preset != null)
				preset(list);
			main.Show();
			list.Show();
			return list;
		}

		public static Cwzz_CusAssBalanceList List(params string[] values)
		{
			Query(values);
			return Open();
		}

		public static void Click(FrmList list, string tag)
		{
			ToolBar bar = list.Controls.OfType<ToolBar>().First();
			ToolBarButton button = bar.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == tag);
			if (button.Style == ToolBarButtonStyle.ToggleButton)
				button.Pushed = !button.Pushed;
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { new ToolBarButtonClickEventArgs(button) });
		}

		public static DataGridView Grid(Form form)
		{
			return (DataGridView)Find(form, "gridQuery1");
		}

		/// <summary>Column of the grid as text, one cell per row.</summary>
		public static string[] Column(Form form, string name)
		{
			return Grid(form).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[name].Value)).ToArray();
		}

		/// <summary>The texts of the named controls, space-separated.</summary>
		public static string Texts(Form form, params string[] names)
		{
			return string.Join(" ", names.Select(n => Find(form, n).Text));
		}

		public static string[] Visible(Form form)
		{
			return Grid(form).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).ToArray();
		}

		public static void Close()
		{
			foreach (Timer t in timers)
				t.Dispose();
			timers.Clear();
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Dispose();
			Exception ex = failure;
			failure = null;
			if (ex != null)
				ExceptionDispatchInfo.Capture(ex).Throw();
		}
	}
}
