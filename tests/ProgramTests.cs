/*
 * Drives the import program's window, Form1, through its controls the way a user would, and checks
 * what lands in the SQLite database of a fresh Inventory. Each test creates its Inventory before
 * opening the form, because Form1's constructor reads probe.xml and checks the database it
 * selects. Ui.Answer fills in the file dialog and answers message boxes, and collects their texts
 * for the assertions. A process named EXCEL, copied from sleep, lets tests check that searching
 * and closing leave an Excel process the program did not start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using insert_excel;
using Xunit;

public class ProgramTests
{
	static Form1 Open(List<string> shown)
	{
		Form1 form = null;
		// The constructor itself can show a message box when it checks the database, so it runs
		// inside Answer; any texts shown are added to the caller's list.
		shown.AddRange(Ui.Answer(() => form = new Form1()));
		form.Show();
		return form;
	}

	static List<string> Search(Form1 form, string file, DialogResult mapByLabels)
	{
		// The search asks one question, answered with mapByLabels. Yes maps the columns to fields
		// by their header labels, as the mapping tests show.
		return Ui.Answer(() => Ui.Find<Button>(form, "Btn_excel").PerformClick(), file, mapByLabels);
	}

	static string[] Row(ListView list, int row)
	{
		// Includes the first subitem, so each row starts with its row number.
		return list.Items[row].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
	}

	// A process named EXCEL, like a spreadsheet the user has open.
	static Process Excel()
	{
		string excel = Path.Combine(Path.GetTempPath(), "EXCEL");
		// The copy is made once and reused by later tests; the process exits by itself after 60
		// seconds.
		if(!File.Exists(excel))
			File.Copy("/bin/sleep", excel);
		return Process.Start(excel, "60");
	}

	static string[] Mappings(Form1 form)
	{
		// Each mapping as "column=field", for example "A=품목명".
		return Ui.Find<ListView>(form, "Listview_office").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text).ToArray();
	}

	[Fact]
	public void StartUp_checks_the_database_that_probe_xml_selects()
	{
		new Inventory();
		List<string> shown = new List<string>();
		using(Form1 form = Open(shown))
			Assert.Equal("엑셀 데이터(상품/거래처) 가져오기  V2.1.0", form.Text);
		// A database with the schema opens without any message. A second Inventory rewrites
		// probe.xml to select a database without the tables, which gives a single error box.
		Assert.Empty(shown);

		new Inventory(withSchema: false);
		using(Open(shown))
			Assert.Equal(new[] { "올바른 자료 파일이 아닙니다." }, shown);
	}

	[Fact]
	public void Choosing_the_kind_of_data_changes_the_fields_and_clears_the_mapping()
	{
		new Inventory();
		using(Form1 form = Open(new List<string>()))
		{
			ComboBox items = Ui.Find<ComboBox>(form, "Combo_o_item");
			// The first kind of data offers 11 fields and index 1 offers 18. The mapping added
			// just before must be gone after the switch.
			Assert.Equal(11, items.Items.Count);
			Ui.Find<Button>(form, "Btn_o_add").PerformClick();
			Ui.Find<ComboBox>(form, "Combo_point").SelectedIndex = 1;
			Assert.Equal(18, items.Items.Count);
			Assert.Equal("거래처명", items.Items[1]);
			Assert.Empty(Mappings(form));
		}
	}

	[Fact]
	public void Search_lists_the_sheets_shows_the_first_and_another_sheet_loads_on_a_worker_thread()
	{
		new Inventory();
		// An Excel that was running before the search is left running.
		using(Process other = Excel())
		using(Form1 form = Open(new List<string>()))
		{
			List<string> shown = Search(form, Ui.Data("book.xls"), DialogResult.No);
			// Only the first four characters of the question are compared.
			Assert.Equal(new[] { "자동으로" }, shown.Select(s => s.Substring(0, 4)));
			Assert.False(other.HasExited);
			other.Kill();
			ComboBox sheets = Ui.Find<ComboBox>(form, "Com");
			Assert.Equal(new[] { "first", "second" }, sheets.Items.Cast<string>());
			ListView grid = Ui.Find<ListView>(form, "Listview_excel");
			Assert.Equal(new[] { "num", "A", "B" }, grid.Columns.Cast<ColumnHeader>().Select(c => c.Text));
			// The first column holds the row number, so row index 1 is the sheet's row 2.
			Assert.Equal(new[] { "2", "a2", "b2" }, Row(grid, 1));

			sheets.SelectedIndex = 1;
			// The second sheet loads on a worker thread, so the UI thread is pumped until its
			// three rows appear; an empty cell shows as "".
			Ui.WaitFor(() => grid.Items.Count == 3);
			Assert.Equal(new[] { "2", "", "y2", "z2" }, Row(grid, 1));
			Assert.Equal(new[] { "3", "x3", "y3", "z3" }, Row(grid, 2));
		}
	}

	[Fact]
	public void Search_refuses_a_file_that_is_not_Excel_and_logs_an_unreadable_workbook()
	{
		new Inventory();
		using(Form1 form = Open(new List<string>()))
		{
			// The codes as asserted: 0 for .xls, 1 for .xlsx and -2 for a missing file. A text
			// file named .xlsx gives -1, so the contents are checked, not only the extension.
			Assert.Equal(0, form.ExcelFileType(Ui.Data("book.xls")));
			Assert.Equal(1, form.ExcelFileType(Ui.Data("products.xlsx")));
			Assert.Equal(-2, form.ExcelFileType(Ui.Data("missing.xls")));

			string text = Path.Combine(Path.GetTempPath(), "plain.xlsx");
			File.WriteAllText(text, "not a workbook");
			Assert.Equal(-1, form.ExcelFileType(text));
			Assert.Equal(new[] { "선택된 파일이 엑셀파일이 아닙니다. \n\n다시한번 확인 바랍니다." }, Search(form, text, DialogResult.No));
			Assert.Equal("", Ui.Find<TextBox>(form, "Tb_excel").Text);

			string log = Path.Combine(Ui.Dir, "err_excel.log");
			File.Delete(log);
			// These bytes pass the type check but cannot be read by ExcelDataReader: the path
			// stays in Tb_excel and the failure is written to err_excel.log.
			File.WriteAllBytes(text, new byte[] { 0x50, 0x4B, 0x03, 0x04, 0x14, 1, 2, 3 });
			Search(form, text, DialogResult.No);
			Assert.Equal(text, Ui.Find<TextBox>(form, "Tb_excel").Text);
			Assert.Contains("ExcelDataReader", File.ReadAllText(log));
		}
	}

	[Fact]
	public void Cells_are_mapped_to_fields_by_hand_and_by_their_labels()
	{
		new Inventory();
		using(Form1 form = Open(new List<string>()))
		{
			Search(form, Ui.Data("products.xlsx"), DialogResult.Yes);
			Assert.Equal(new[] { "A=품목명", "B=규격", "C=입고가", "D=도매가" }, Mappings(form));

			// button1 clears every mapping.
			Ui.Find<Button>(form, "button1").PerformClick();
			Assert.Empty(Mappings(form));

			ListView grid = Ui.Find<ListView>(form, "Listview_excel");
			// OnColumnClick is protected, so it is called by reflection. Column 3 is C, because
			// column 0 is the row number, 1 is A and 2 is B.
			grid.GetType().GetMethod("OnColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(grid, new object[] { new ColumnClickEventArgs(3) });
			Ui.Find<ComboBox>(form, "Combo_o_item").SelectedIndex = 1;
			Ui.Find<Button>(form, "Btn_o_add").PerformClick();
			Assert.Equal(new[] { "C=품목명" }, Mappings(form));

			// Adding the same field again is refused with a message, and the mapping count stays
			// at one.
			List<string> shown = Ui.Answer(() => Ui.Find<Button>(form, "Btn_o_add").PerformClick());
			Assert.Equal(new[] { "이미 선택된  항목입니다." }, shown);
			Assert.Single(Mappings(form));

			ListView mapped = Ui.Find<ListView>(form, "Listview_office");
			mapped.Items[0].Selected = true;
			Ui.Find<Button>(form, "Btn_o_del").PerformClick();
			Assert.Empty(Mappings(form));
		}
	}

	[Fact]
	public void Products_are_imported_with_codes_from_the_start_number_and_an_opening_stock_row()
	{
		Inventory db = new Inventory();
		using(Form1 form = Open(new List<string>()))
		{
			Search(form, Ui.Data("products.xlsx"), DialogResult.Yes);
			List<string> shown = Ui.Answer(() => Ui.Find<Button>(form, "Btn_o_convert").PerformClick());
			Assert.Equal(new[] { "2개의 자료가 입력되었습니다." }, shown);
		}
		List<object[]> products = db.Rows("select p_num, pcode, pname, pstandard, pstock_price, psale_price from Products order by p_num");
		// With the start number left unchanged, codes come out as P plus a four-digit number:
		// P0001, P0002.
		Assert.Equal(new object[] { 1L, "P0001", "볼펜", "0.5mm", 1200L, 1500L }, products[0]);
		Assert.Equal(new object[] { 2L, "P0002", "공책", "A4", 800L, 1000L }, products[1]);
		List<object[]> stock = db.Rows("select p_num, atype, stock_price, unit_price from BuySell_products order by p_num");
		// Each product also gets a row with atype 99 whose stock and unit prices both equal its
		// buying price, for example 1200 and 1200.
		Assert.Equal(new object[] { 1L, 99L, 1200L, 1200L }, stock[0]);
		Assert.Equal(new object[] { 2L, 99L, 800L, 800L }, stock[1]);
	}

	[Fact]
	public void Partners_are_imported_with_their_kind_as_a_number()
	{
		Inventory db = new Inventory();
		using(Form1 form = Open(new List<string>()))
		{
			Ui.Find<ComboBox>(form, "Combo_point").SelectedIndex = 1;
			Search(form, Ui.Data("partners.xlsx"), DialogResult.Yes);
			// A start of 11 gives the codes O0011 and O0012.
			Ui.Find<TextBox>(form, "Textbox_startcode").Text = "11";
			Ui.Answer(() => Ui.Find<Button>(form, "Btn_o_convert").PerformClick());

			// Only the phone number: the name and the kind take their defaults.
			Ui.Find<Button>(form, "button1").PerformClick();
			// Cell index 2 is the column whose values end up in ophone in both imports.
			Ui.Find<ComboBox>(form, "Combo_o_cell").SelectedIndex = 2;
			Ui.Find<ComboBox>(form, "Combo_o_item").SelectedIndex = 3;
			Ui.Find<Button>(form, "Btn_o_add").PerformClick();
			Ui.Find<TextBox>(form, "Textbox_startcode").Text = "1";
			Ui.Answer(() => Ui.Find<Button>(form, "Btn_o_convert").PerformClick());
		}
		List<object[]> rows = db.Rows("select ocode, onames, otype, ophone, onamed from Office");
		Assert.Equal(new object[] { "O0011", "가나상사", 1L, "02-123-4567", "가나상사" }, rows[0]);
		Assert.Equal(new object[] { "O0012", "다라유통", 4L, "031-765-4321", "다라유통" }, rows[1]);
		// With only the phone mapped, the name and onamed are empty and otype is 2, while the
		// first import took otype 1 and 4 from the sheet.
		Assert.Equal(new object[] { "O0001", "", 2L, "02-123-4567", "" }, rows[2]);
		Assert.Equal(new object[] { "O0002", "", 2L, "031-765-4321", "" }, rows[3]);
	}

	[Fact]
	public void A_start_number_that_is_no_number_is_refused()
	{
		Inventory db = new Inventory();
		using(Form1 form = Open(new List<string>()))
		{
			Search(form, Ui.Data("products.xlsx"), DialogResult.Yes);
			Ui.Find<TextBox>(form, "Textbox_startcode").Text = "abc";
			List<string> shown = Ui.Answer(() => Ui.Find<Button>(form, "Btn_o_convert").PerformClick());
			Assert.Equal(new[] { "자동코드의 시작번호를 숫자로 입력하셔야 합니다." }, shown);
		}
		// The refused start number leaves Products empty, so nothing is inserted before the check.
		Assert.Empty(db.Rows("select * from Products"));
	}

	[Fact]
	public void Closing_stops_the_loading_thread_and_leaves_an_Excel_that_ran_before()
	{
		new Inventory();
		using(Process other = Excel())
		{
			Form1 form = Open(new List<string>());
			Search(form, Ui.Data("book.xls"), DialogResult.No);
			Ui.Find<ComboBox>(form, "Com").SelectedIndex = 1;
			// th is the form's loading thread, read by reflection. Closing the form must end it
			// within five seconds.
			Thread loading = (Thread)Ui.Field(form, "th");
			Assert.True(loading.IsAlive);
			form.Close();
			Assert.True(loading.Join(5000));
			// The EXCEL process started before the form must still be running after the form
			// closes.
			Assert.False(other.HasExited);
			other.Kill();
		}
	}
}
