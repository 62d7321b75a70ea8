/*
 * Shared helpers for the UI tests and their database. Ui.Answer handles modal dialogs by polling
 * the open forms from a WinForms timer, whose ticks are still delivered while a dialog's own
 * message loop runs. It finds the message box's text and buttons through private fields, which
 * Field reads by reflection. Inventory writes a fresh SQLite file and rewrites probe.xml beside
 * the program to point at it. Test parallelization is turned off for the whole assembly, because
 * tests share that one probe.xml and the one FTP server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Ui
{
	public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

	// Runs act while a timer answers the program's modal dialogs: a file dialog gets file, a
	// message box the answer (or its only button). Returns the texts of the message boxes.
	public static List<string> Answer(Action act, string file = null, DialogResult answer = DialogResult.No)
	{
		List<string> shown = new List<string>();
		// Remembers the box already answered, so it is neither clicked nor recorded again while it
		// is still closing.
		Form last = null;
		System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach(Form f in Application.OpenForms)
			{
				if(f.GetType().Name == "MessageBoxForm")
				{
					if(f == last)
						return;
					last = f;
					shown.Add((string)Field(f, "msgbox_text"));
					Button[] buttons = (Button[])Field(f, "buttons");
					// If no button matches, the first one is clicked, for example the lone OK of
					// an information box. The ampersand is stripped because a mnemonic turns "Yes"
					// into "&Yes".
					Button pick = buttons[0];
					foreach(Button b in buttons)
						if(b != null && b.Text.Replace("&", "") == answer.ToString())
							pick = b;
					pick.PerformClick();
					return;
				}
				if(f.GetType().Name == "DialogForm")
				{
					// The editable drop-down is the file dialog's file name box.
					foreach(Control c in f.Controls)
						if(c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
							c.Text = file;
					foreach(Control c in f.Controls)
						if(c is Button && c.Text == "Open")
							((Button)c).PerformClick();
					return;
				}
			}
		};
		timer.Start();
		// Modal dialogs opened by act keep pumping messages, so the timer fires during them;
		// finally stops the timer even if act throws.
		try { act(); }
		finally { timer.Stop(); timer.Dispose(); }
		return shown;
	}

	public static T Find<T>(Control form, string name) where T : Control
	{
		// Searches all nested child controls and takes the first match; no match throws on the
		// empty array.
		return (T)form.Controls.Find(name, true)[0];
	}

	public static object Field(object obj, string name)
	{
		// Reads only non-public instance fields. An unknown name makes GetField return null, so
		// GetValue then throws.
		return obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
	}

	// Pumps the UI thread until cond holds, for work handed back from another thread.
	public static void WaitFor(Func<bool> cond)
	{
		// Gives up after ten seconds, and the final assertion then fails if cond still does not
		// hold.
		DateTime end = DateTime.Now.AddSeconds(10);
		while(!cond() && DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(20);
		}
		Assert.True(cond());
	}

	public static string Data(string name)
	{
		return Path.Combine(Dir, "data", name);
	}
}

// A database made from the program's schema.sql, named by probe.xml beside the program.
class Inventory
{
	public readonly string Path;

	public Inventory(bool withSchema = true)
	{
		Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db");
		using(SqliteConnection conn = new SqliteConnection("Data Source=" + Path))
		{
			conn.Open();
			// Without the schema the file holds only a table named Other, a database the program
			// must reject.
			new SqliteCommand(withSchema ? File.ReadAllText(System.IO.Path.Combine(Ui.Dir, "schema.sql")) : "create table Other(x)", conn).ExecuteNonQuery();
		}
		// select picks office 2, which names this database; office 1 names a file that does not
		// exist.
		File.WriteAllText(System.IO.Path.Combine(Ui.Dir, "probe.xml"),
			"<probe><select>2</select><office num=\"1\" name=\"a\">nowhere.db</office><office num=\"2\" name=\"b\">" + Path + "</office></probe>");
	}

	/// <summary>
	/// Opens its own connection on each call, so it reads what the program committed; SQLite
	/// integers come back as Int64, hence the long values in the tests.
	/// </summary>
	public List<object[]> Rows(string sql)
	{
		List<object[]> rows = new List<object[]>();
		using(SqliteConnection conn = new SqliteConnection("Data Source=" + Path))
		{
			conn.Open();
			using(SqliteDataReader r = new SqliteCommand(sql, conn).ExecuteReader())
				while(r.Read())
				{
					object[] row = new object[r.FieldCount];
					r.GetValues(row);
					rows.Add(row);
				}
		}
		return rows;
	}
}
