/*
 * Checks the library's stand-alone helpers: permission parsing, remote path arithmetic,
 * marshalling a call onto a control's thread, and centring a control or window on a parent. The UI
 * cases build real forms and create their window handles first. They pump messages with
 * Application.DoEvents or Ui.WaitFor, so layout and cross-thread calls can complete before
 * anything is measured.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PELRORIO;
using Xunit;

public class LibraryHelperTests
{
	[Fact]
	public void A_permission_gives_its_parts_text_and_octal_number()
	{
		FTPFilePermission permission = new FTPFilePermission("rwxr-x--x");
		Assert.Equal(new[] { "rwx", "r-x", "--x" }, permission.ToStringArray());
		Assert.Equal("rwxr-x--x", permission.ToString());
		// Each triple becomes one octal digit: rwx is 7, r-x is 5 and --x is 1, giving "751".
		Assert.Equal("751", permission.ToNumberString());
	}

	[Fact]
	public void Paths_climb_to_their_parent_and_join_a_name()
	{
		Assert.Equal("/a/b/c/", FTPFileController.MakeFullPath("/a/b/", "c"));
		Assert.Equal("/a/b/", FTPFileController.GetParentPath("/a/b/c/"));
		// A path without a trailing slash still climbs one level, and every result ends in a
		// slash.
		Assert.Equal("/a/", FTPFileController.GetParentPath("/a/b"));
		Assert.Equal("/", FTPFileController.GetParentPath("/a/"));
	}

	[Fact]
	public void Invoke_runs_a_delegate_on_the_thread_of_the_control()
	{
		using(Form form = new Form())
		{
			// Reading Handle creates the window, which Invoke needs in order to reach the UI
			// thread.
			IntPtr handle = form.Handle;
			int uiThread = Thread.CurrentThread.ManagedThreadId, ranOn = 0;
			string got = null;
			Thread worker = new Thread(() =>
			{
				ourThread.Invoke(form, (MethodInvoker)delegate { ranOn = Thread.CurrentThread.ManagedThreadId; });
				ourThread.Invoke(form, (Action<string>)(s => got = s), new object[] { "arg" });
			});
			worker.Start();
			// The UI thread must keep pumping while it waits; a plain Join would block the Invoke
			// calls forever.
			Ui.WaitFor(() => !worker.IsAlive);
			Assert.Equal(uiThread, ranOn);
			Assert.Equal("arg", got);
		}
	}

	[Fact]
	public void A_child_control_and_a_child_window_are_centred_on_the_parent()
	{
		using(Form form = new Form())
		using(Form child = new Form())
		{
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(100, 80);
			form.ClientSize = new Size(500, 400);
			Panel parent = new Panel { Location = new Point(40, 30), Size = new Size(300, 200) };
			Button button = new Button { Width = 50 };
			parent.Controls.Add(button);
			form.Controls.Add(parent);
			form.Show();
			Application.DoEvents();

			ourUIController.getCenterPosition(parent, button);
			// The button is centred in the 300-pixel-wide panel: (300 - 50) / 2 = 125.
			Assert.Equal(125, button.Left);

			child.Size = new Size(100, 60);
			ourUIController.getCenterPositionForWindow(parent, child);
			Rectangle screen = parent.RectangleToScreen(parent.ClientRectangle);
			// The window's centre lands on the centre of the panel's client area on screen: 300 /
			// 2 = 150 across and 200 / 2 = 100 down.
			Assert.Equal(screen.Left + 150, child.Left + child.Width / 2);
			Assert.Equal(screen.Top + 100, child.Top + child.Height / 2);
		}
	}
}
