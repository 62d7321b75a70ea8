/*
 * Imports rows from an .xls or .xlsx worksheet into an Access database as products or customers.
 * The worksheet is read through Excel automation into the DataTable dt and shown in
 * Listview_excel, and the user maps sheet column letters to database fields in Listview_office. At
 * startup, xml_setting reads probe.xml to find the database path and Dbconn opens that database
 * with a password that zion_runner derives from a stored string. Loading a file goes from
 * Btn_excel_Click to fill_listview; choosing another sheet in Com reloads it on the worker thread
 * th, which hands the work back to the UI thread. Inserting goes from Btn_o_convert_Click to
 * throw_db, which turns the mapping into column indexes, and then to run_query, which runs one
 * parameterized INSERT per row. The shared flag run carries each step's success to the next, and
 * any step can clear it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
using System.Text;

namespace insert_excel
{
	/// <summary>
	/// Holds all state for one import: the loaded sheet in dt, the field mapping in
	/// Listview_office, and the database connection opened at startup and reused for every insert.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Database file path, taken from probe.xml by xml_setting; Dbconn reads it, so xml_setting
		/// must run first.
		/// </summary>
		string mdbpoint; 
		/// <summary>
		/// Database column names for the current mode, index-aligned with office_list and
		/// length_list; rebuilt on every convert.
		/// </summary>
		string[] db_list ;
		/// <summary>
		/// For each field index, the zero-based dt column as a string, or "" when the field is
		/// unmapped; filled by throw_db and read by run_query.
		/// </summary>
		string[] data;
		/// <summary>
		/// Field display names for the current mode; their order must match db_list, and index 0 is
		/// always the code field.
		/// </summary>
		string[] office_list;
		/// <summary>
		/// Null means load the first sheet and refill Com; otherwise it names the sheet
		/// fill_listview should load.
		/// </summary>
		string strSelectSheet ;

		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Button Btn_excel;
		private System.Windows.Forms.Button Btn_o_del;
		private System.Windows.Forms.Button Btn_o_add;
		private System.Windows.Forms.ComboBox Combo_o_cell;
		private System.Windows.Forms.ComboBox Combo_o_item;
		private System.Windows.Forms.ListView Listview_office;
		private System.Windows.Forms.TextBox Tb_excel;
		private System.Windows.Forms.TextBox Tb_max;
		private System.Windows.Forms.TextBox Tb_min;
		private System.Windows.Forms.Button Btn_o_convert;

		/// <summary>
		/// Maximum text length per field position; longer cell values are cut to this length before
		/// insert.
		/// </summary>
		int[] length_list ;

		private OleDbConnection ExcelConn = null;
		private OleDbCommand ExcelCmd = null;
		private OleDbDataAdapter ExcelAdapter = null;
		/// <summary>
		/// One-based row range taken from Tb_min and Tb_max, matching the num column of
		/// Listview_excel.
		/// </summary>
		int min, max;
		private OleDbConnection Oledbconn;
		private OleDbCommand Oledbcomm;
		private System.Windows.Forms.Label label12;
		/// <summary>
		/// Go/no-go flag shared by the loading and insert steps; each step sets it, and the callers
		/// check it before going on.
		/// </summary>
		bool run;
		private System.Windows.Forms.ComboBox Combo_point;
		private System.Windows.Forms.ListView Listview_excel;
		private System.Windows.Forms.ComboBox Com;
        /// <summary>
        /// True when no cell is mapped to the code field, so run_query generates codes from the
        /// start number.
        /// </summary>
        bool auto_code = true;
        /// <summary>
        /// True when the customer-type field is mapped from the sheet; otherwise run_query inserts
        /// the default type 2.
        /// </summary>
        bool auto_otype = false;

		bool running;

		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox Textbox_startcode;

		private System.Windows.Forms.Panel Panel_wait;
		/// <summary>
		/// Created here so the IsAlive checks in Com_SelectedIndexChanged and Form1_Closing always
		/// have a thread object to test.
		/// </summary>
		Thread th;
		// The EXCEL processes that ran before the last load began; they are never ended.
		System.Diagnostics.Process[] process_before = System.Diagnostics.Process.GetProcessesByName("EXCEL");
		private System.Windows.Forms.Button Button_all_add;
		/// <summary>
		/// Set from the file signature in Btn_excel_Click; Excel_connection uses it to choose the
		/// provider.
		/// </summary>
		bool isXlsx;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Sheet contents: dt column i matches header letter 'A'+i, and dt row i matches row number
		/// i+1 in the num column.
		/// </summary>
		DataTable dt;
		private System.Windows.Forms.Label label11;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;


		public Form1()
		{
			// The order below matters: the mode combo is filled and its handler is run by hand
			// before the handler is subscribed, and the settings file is read before the database
			// is opened.
			InitializeComponent();
			run =  false;
			running = false;
			style(this);

			th = new Thread(new ThreadStart(fill_listview));

			// Adds the letters A through Z (codes 65 to 90), so at most 26 sheet columns can be
			// mapped.
			for(int a = 65 ; a<91 ; a++)
			{
				Combo_o_cell.Items.Add(Convert.ToChar(a).ToString());
			}

			this.Combo_point.SelectedIndex = 0;
			// The handler is not attached yet, so it is called directly to fill Combo_o_item for
			// the product mode; the next line needs those items to exist.
			Combo_point_SelectedIndexChanged("",new EventArgs());
			this.Combo_o_item.SelectedIndex = 0;
			this.Combo_o_cell.SelectedIndex = 0;
			// Subscribed only after setup, so the direct call above does not run twice.
			Combo_point.SelectedIndexChanged +=new EventHandler(Combo_point_SelectedIndexChanged);
			// Must come before Dbconn, because it sets mdbpoint, which the connection string uses.
			xml_setting();
			Dbconn();


		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
			 	if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.Btn_o_convert = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label11 = new System.Windows.Forms.Label();
			this.Tb_excel = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.Combo_point = new System.Windows.Forms.ComboBox();
			this.label12 = new System.Windows.Forms.Label();
			this.Btn_excel = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.Tb_max = new System.Windows.Forms.TextBox();
			this.Tb_min = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.Listview_office = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.Btn_o_del = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.Combo_o_cell = new System.Windows.Forms.ComboBox();
			this.Combo_o_item = new System.Windows.Forms.ComboBox();
			this.Btn_o_add = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.Listview_excel = new System.Windows.Forms.ListView();
			this.Com = new System.Windows.Forms.ComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.Panel_wait = new System.Windows.Forms.Panel();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.Textbox_startcode = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.Button_all_add = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.SuspendLayout();
			// 
			// Btn_o_convert
			// 
			this.Btn_o_convert.Location = new System.Drawing.Point(608, 504);
			this.Btn_o_convert.Name = "Btn_o_convert";
			this.Btn_o_convert.Size = new System.Drawing.Size(136, 23);
			this.Btn_o_convert.TabIndex = 1;
			this.Btn_o_convert.Text = "DB에 입력";
			this.Btn_o_convert.Click += new System.EventHandler(this.Btn_o_convert_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.Tb_excel);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.Combo_point);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(209)));
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(740, 84);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "엑셀 파일 설정";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(322, 49);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(406, 16);
			this.label11.TabIndex = 15;
			this.label11.Text = "* 이제 xls, xlsx 파일 모두 가져오실 수 있습니다.";
			// 
			// Tb_excel
			// 
			this.Tb_excel.BackColor = System.Drawing.Color.White;
			this.Tb_excel.Location = new System.Drawing.Point(324, 24);
			this.Tb_excel.Name = "Tb_excel";
			this.Tb_excel.ReadOnly = true;
			this.Tb_excel.Size = new System.Drawing.Size(324, 21);
			this.Tb_excel.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(232, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "엑셀파일 위치:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Combo_point
			// 
			this.Combo_point.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Combo_point.Items.AddRange(new object[] {
															 "상품",
															 "거래처"});
			this.Combo_point.Location = new System.Drawing.Point(84, 24);
			this.Combo_point.Name = "Combo_point";
			this.Combo_point.Size = new System.Drawing.Size(128, 20);
			this.Combo_point.TabIndex = 13;
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(16, 28);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(64, 16);
			this.label12.TabIndex = 12;
			this.label12.Text = "자료 위치:";
			this.label12.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Btn_excel
			// 
			this.Btn_excel.Location = new System.Drawing.Point(668, 31);
			this.Btn_excel.Name = "Btn_excel";
			this.Btn_excel.Size = new System.Drawing.Size(68, 23);
			this.Btn_excel.TabIndex = 7;
			this.Btn_excel.Text = "검색";
			this.Btn_excel.Click += new System.EventHandler(this.Btn_excel_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(312, 32);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "줄까지";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(144, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 16);
			this.label4.TabIndex = 8;
			this.label4.Text = "번째줄에서";
			// 
			// Tb_max
			// 
			this.Tb_max.Location = new System.Drawing.Point(236, 24);
			this.Tb_max.Name = "Tb_max";
			this.Tb_max.Size = new System.Drawing.Size(72, 21);
			this.Tb_max.TabIndex = 6;
			this.Tb_max.Text = "10000";
			this.Tb_max.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// Tb_min
			// 
			this.Tb_min.Location = new System.Drawing.Point(64, 24);
			this.Tb_min.Name = "Tb_min";
			this.Tb_min.Size = new System.Drawing.Size(76, 21);
			this.Tb_min.TabIndex = 5;
			this.Tb_min.Text = "2";
			this.Tb_min.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(436, 105);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "시트명:";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.Listview_office);
			this.groupBox2.Location = new System.Drawing.Point(400, 272);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(348, 228);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			// 
			// Listview_office
			// 
			this.Listview_office.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.columnHeader1,
																							  this.columnHeader2});
			this.Listview_office.FullRowSelect = true;
			this.Listview_office.GridLines = true;
			this.Listview_office.HideSelection = false;
			this.Listview_office.Location = new System.Drawing.Point(8, 20);
			this.Listview_office.Name = "Listview_office";
			this.Listview_office.Size = new System.Drawing.Size(328, 204);
			this.Listview_office.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.Listview_office.TabIndex = 12;
			this.Listview_office.UseCompatibleStateImageBehavior = false;
			this.Listview_office.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "셀위치";
			this.columnHeader1.Width = 100;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "항목";
			this.columnHeader2.Width = 219;
			// 
			// Btn_o_del
			// 
			this.Btn_o_del.Location = new System.Drawing.Point(336, 268);
			this.Btn_o_del.Name = "Btn_o_del";
			this.Btn_o_del.Size = new System.Drawing.Size(48, 23);
			this.Btn_o_del.TabIndex = 11;
			this.Btn_o_del.Text = "삭제";
			this.Btn_o_del.Click += new System.EventHandler(this.Btn_o_del_Click);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 28);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 16);
			this.label7.TabIndex = 10;
			this.label7.Text = "셀위치:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(188, 28);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(40, 16);
			this.label6.TabIndex = 9;
			this.label6.Text = "항목:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Combo_o_cell
			// 
			this.Combo_o_cell.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Combo_o_cell.Location = new System.Drawing.Point(60, 24);
			this.Combo_o_cell.Name = "Combo_o_cell";
			this.Combo_o_cell.Size = new System.Drawing.Size(104, 20);
			this.Combo_o_cell.TabIndex = 3;
			// 
			// Combo_o_item
			// 
			this.Combo_o_item.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Combo_o_item.Location = new System.Drawing.Point(232, 24);
			this.Combo_o_item.Name = "Combo_o_item";
			this.Combo_o_item.Size = new System.Drawing.Size(128, 20);
			this.Combo_o_item.TabIndex = 2;
			this.Combo_o_item.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Combo_o_item_KeyPress);
			// 
			// Btn_o_add
			// 
			this.Btn_o_add.Location = new System.Drawing.Point(288, 268);
			this.Btn_o_add.Name = "Btn_o_add";
			this.Btn_o_add.Size = new System.Drawing.Size(48, 23);
			this.Btn_o_add.TabIndex = 1;
			this.Btn_o_add.Text = "추가";
			this.Btn_o_add.Click += new System.EventHandler(this.Btn_o_add_Click);
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(68, 72);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(308, 16);
			this.label10.TabIndex = 7;
			this.label10.Text = "예) (거래처)O0001, O0002...   (상품)P0001, P0002...";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(56, 52);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(320, 16);
			this.label9.TabIndex = 6;
			this.label9.Text = "* 코드를 선택하지 않을경우 자동으로 코드가 입력됩니다.";
			// 
			// Listview_excel
			// 
			this.Listview_excel.FullRowSelect = true;
			this.Listview_excel.GridLines = true;
			this.Listview_excel.Location = new System.Drawing.Point(8, 24);
			this.Listview_excel.Name = "Listview_excel";
			this.Listview_excel.Size = new System.Drawing.Size(724, 124);
			this.Listview_excel.TabIndex = 6;
			this.Listview_excel.UseCompatibleStateImageBehavior = false;
			this.Listview_excel.View = System.Windows.Forms.View.Details;
			this.Listview_excel.ColumnClick += new ColumnClickEventHandler(Listview_excel_ColumnClick);
			// 
			// Com
			// 
			this.Com.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.Com.Location = new System.Drawing.Point(490, 100);
			this.Com.Name = "Com";
			this.Com.Size = new System.Drawing.Size(246, 20);
			this.Com.TabIndex = 8;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.Panel_wait);
			this.groupBox3.Controls.Add(this.Listview_excel);
			this.groupBox3.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(209)));
			this.groupBox3.Location = new System.Drawing.Point(8, 104);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(740, 156);
			this.groupBox3.TabIndex = 9;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "엑셀 데이터 보여주기";
			// 
			// Panel_wait
			// 
			this.Panel_wait.BackColor = System.Drawing.Color.White;
			this.Panel_wait.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Panel_wait.Location = new System.Drawing.Point(248, 48);
			this.Panel_wait.Name = "Panel_wait";
			this.Panel_wait.Size = new System.Drawing.Size(256, 52);
			this.Panel_wait.TabIndex = 138;
			this.Panel_wait.Visible = false;
			this.Panel_wait.Paint += new System.Windows.Forms.PaintEventHandler(this.Panel_wait_Paint);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label7);
			this.groupBox4.Controls.Add(this.label6);
			this.groupBox4.Controls.Add(this.Combo_o_cell);
			this.groupBox4.Controls.Add(this.Combo_o_item);
			this.groupBox4.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(209)));
			this.groupBox4.Location = new System.Drawing.Point(8, 272);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(384, 56);
			this.groupBox4.TabIndex = 10;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "셀 위치 설정";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label5);
			this.groupBox5.Controls.Add(this.label4);
			this.groupBox5.Controls.Add(this.Tb_max);
			this.groupBox5.Controls.Add(this.Tb_min);
			this.groupBox5.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(209)));
			this.groupBox5.Location = new System.Drawing.Point(8, 440);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(384, 60);
			this.groupBox5.TabIndex = 11;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "가져올 자료의 범위 설정";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.Textbox_startcode);
			this.groupBox6.Controls.Add(this.label3);
			this.groupBox6.Controls.Add(this.label9);
			this.groupBox6.Controls.Add(this.label10);
			this.groupBox6.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(209)));
			this.groupBox6.Location = new System.Drawing.Point(8, 340);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(384, 92);
			this.groupBox6.TabIndex = 12;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "자동 코드입력 설정";
			// 
			// Textbox_startcode
			// 
			this.Textbox_startcode.Location = new System.Drawing.Point(120, 24);
			this.Textbox_startcode.MaxLength = 8;
			this.Textbox_startcode.Name = "Textbox_startcode";
			this.Textbox_startcode.Size = new System.Drawing.Size(48, 21);
			this.Textbox_startcode.TabIndex = 9;
			this.Textbox_startcode.Text = "1";
			this.Textbox_startcode.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 28);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 8;
			this.label3.Text = "코드의 시작번호:";
			// 
			// Button_all_add
			// 
			this.Button_all_add.Location = new System.Drawing.Point(90, 268);
			this.Button_all_add.Name = "Button_all_add";
			this.Button_all_add.Size = new System.Drawing.Size(88, 23);
			this.Button_all_add.TabIndex = 13;
			this.Button_all_add.Text = "일괄추가";
			this.Button_all_add.Click += new System.EventHandler(this.Button_all_add_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(178, 268);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 23);
			this.button1.TabIndex = 14;
			this.button1.Text = "일괄삭제";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(754, 541);
			this.Controls.Add(this.Button_all_add);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.Btn_excel);
			this.Controls.Add(this.groupBox6);
			this.Controls.Add(this.Btn_o_del);
			this.Controls.Add(this.Btn_o_add);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.Com);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.Btn_o_convert);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "엑셀 데이터(상품/거래처) 가져오기  V2.1.0";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.EnableVisualStyles();
			Application.DoEvents();
			Application.Run(new Form1());
		}

		/// <summary>
		/// Walks the control tree recursively: buttons and labels get system flat style, and every
		/// control except group boxes gets black text, so group box captions keep their designer
		/// colour.
		/// </summary>
		private void style(Control parent)
		{			
			try
			{
				foreach(Control a in parent.Controls)
				{
					Button BT = a as Button;
					GroupBox GB = a as GroupBox;
					Label l = a as Label;
					if(BT != null)
						BT.FlatStyle = FlatStyle.System; /////////////// FLAT STYLE ........
					else if(l!= null)
						l.FlatStyle = FlatStyle.System; /////////////// FLAT STYLE ........
					if(GB == null)
						a.ForeColor = Color.Black;
					style(a);
				}
			}
			catch(Exception eee)
			{
				exception(eee.ToString());
			}
		}

		




		/// <summary>
		/// Adds a cell-to-field pair when both combos have a selection; a field can be mapped only
		/// once, but the same cell letter may be added for several fields.
		/// </summary>
		private void Btn_o_add_Click(object sender, System.EventArgs e)
		{
			
			try
			{
				if(Combo_o_item.SelectedItem != null && Combo_o_cell.SelectedItem != null 
					&& Combo_o_item.SelectedItem.ToString() != "" && Combo_o_cell.SelectedItem.ToString() != "")
				{
					if(item_check())
					{
						ListViewItem LI = new ListViewItem(Combo_o_cell.SelectedItem.ToString());
						LI.SubItems.Add(Combo_o_item.SelectedItem.ToString());
						Listview_office.Items.Add(LI);
					}
					else
					{
						MessageBox.Show("이미 선택된  항목입니다.");
					}

				}
			}
			catch(Exception a)
			{
				exception(a.ToString());
			}

				
		}

		/// <summary>
		/// Auto-mapping: scans Listview_excel rows from the top and maps each cell whose text
		/// exactly equals a field name to that column's header letter. It stops after the first row
		/// that produces any mapping, or after seven rows. For example, a header row at the top
		/// with a field name under column B adds B and that field, and the scan ends after that
		/// row.
		/// </summary>
		private void Button_all_add_Click(object sender, System.EventArgs e)
		{
			Listview_office.Items.Clear();
			for(int a = 0 ; a < Listview_excel.Items.Count ; a++)
			{
				for(int b = 0 ; b < Listview_excel.Columns.Count ; b++)
				{
					try
					{
						for(int c = 0 ; c <Combo_o_item.Items.Count ; c++)
						{
							// Subitem 0 is the num column, so only the sheet cells from index 1 on
							// can normally match a field name.
							if(Listview_excel.Items[a].SubItems[b].Text == Combo_o_item.Items[c].ToString())
							{
								ListViewItem LI = new ListViewItem(Listview_excel.Columns[b].Text);
								LI.SubItems.Add(Combo_o_item.Items[c].ToString());
								Listview_office.Items.Add(LI);
								// Each cell maps to at most one field, the first matching item in
								// Combo_o_item.
								break;
							}
						}
					}
					catch(Exception eee)
					{
						exception(eee.ToString());
					}
				}
				if(Listview_office.Items.Count > 0 || a > 5)
				{
					return;
				} 
			}

		}

		/// <summary>
		/// Returns true when the selected field is not yet in column 1 of Listview_office; it needs
		/// a non-null Combo_o_item.SelectedItem.
		/// </summary>
		private bool item_check()
		{
			for(int a =0 ; a < Listview_office.Items.Count ; a++ )
			{
				if(Listview_office.Items[a].SubItems[1].Text == Combo_o_item.SelectedItem.ToString())
				{
					return false;
				}
			}
			return true; 
		}
		/// <summary>
		/// Same test as item_check, done against the cell letters in column 0.
		/// </summary>
		private bool cell_check()
		{
			for(int a =0 ; a < Listview_office.Items.Count ; a++ )
			{
				if(Listview_office.Items[a].SubItems[0].Text == Combo_o_cell.SelectedItem.ToString())
				{
					return false;
				}
			}
			return true; 
		}

		private void Btn_o_del_Click(object sender, System.EventArgs e)
		{
			if(Listview_office.SelectedItems.Count != 0)
			{
				// Removes only the first selected mapping row.
				Listview_office.Items[Listview_office.SelectedItems[0].Index].Remove();
			}
			
		}
	
		private void Btn_excel_Click(object sender, System.EventArgs e)
		{
			OleDbEnumerator enumerator = new OleDbEnumerator();
			enumerator.GetElements();
			try
			{
				OpenFileDialog OFD = new OpenFileDialog();
				OFD.Filter = "Excel Files(.xls,.xlsx)|*.xls;*.xlsx";
				OFD.InitialDirectory = Application.StartupPath;
				// Null makes fill_listview load the first sheet and rebuild the sheet list in Com.
				strSelectSheet = null;
				if(OFD.ShowDialog() == DialogResult.OK)
				{
					// The value is 0 or 1 for the two recognised signatures, -1 for any other file
					// and -2 when the file cannot be opened.
					int iFileType= ExcelFileType(OFD.FileName);
					switch(iFileType)
					{
						case -2:
							MessageBox.Show("파일을 가져오지 못했습니다. 현재 읽기전용으로 사용중이거나 권한이 없을 수 있습니다. \n\n다시한번 확인 바랍니다.", "정보", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        case -1:
	                        MessageBox.Show("선택된 파일이 엑셀파일이 아닙니다. \n\n다시한번 확인 바랍니다.", "정보", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return;
                        case 0:
                            isXlsx = false;
                            break;
						case 1:
                            isXlsx = true;
                            break;
					}

					Btn_excel.Enabled = false;
					Btn_o_convert.Enabled = false;
					Com.Items.Clear();
					// Lets the disabled buttons repaint before the blocking load starts.
					Application.DoEvents();
					
					Listview_excel.Items.Clear();
					Listview_excel.Columns.Clear();
					//////////////실제 엑셀 파일을 읽습니다.
					Tb_excel.Text = OFD.FileName;


					// Called on the UI thread, so the Invoke inside runs the load synchronously
					// here before the Excel cleanup below.
					fill_listview();
					try
					{
						// This ends the processes named EXCEL that started while the file was
						// read, and leaves those that ran before it.
						System.Diagnostics.Process[] process_excel = System.Diagnostics.Process.GetProcessesByName("EXCEL");
						foreach(System.Diagnostics.Process pr in process_excel)
							if(!Array.Exists(process_before, b => b.Id == pr.Id))
								pr.Kill();

					}
					catch(Exception eae)
					{
						exception(eae.ToString());
					}

					Btn_excel.Enabled = true;
					if(MessageBox.Show("자동으로 셀위치를 설정하시겠습니까?\r\n\r\n" +
						" * 입력하고자 하시는 엑셀자료가 이지판매재고관리에서 \r\n" +
						"   생성된 데이터이신 경우 '예'를 선택하시면 셀위치가 \r\n" +
						"   자동으로 설정됩니다.", "정보", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						// Runs the same header matching as the bulk-add button, replacing any
						// existing mapping.
						Button_all_add_Click(sender, e);
					}
                    
				}
			}
			catch(Exception eea)
			{
				exception(eea.ToString());

			}
			
			
		}
		private void fill_listview()
		{
			// The whole body runs on the UI thread; when th calls this method, the worker only
			// waits for the delegate to finish.
			this.Invoke((MethodInvoker)delegate()
						   {
								Panel_wait.Visible = true;
				Btn_excel.Enabled = false;
					Btn_o_convert.Enabled = false;
								Application.DoEvents();
								// run is set only when a file path is present; with an empty path
								// it keeps its earlier value.
								if(Tb_excel.Text.Trim() != "")
									run = true;
								if(run)
								{
									Listview_excel.Items.Clear();
									Listview_excel.Columns.Clear();

									// The snapshot is taken just before this load starts Excel, so
									// the cleanup code kills only Excel processes started
									// afterwards.
									process_before = System.Diagnostics.Process.GetProcessesByName("EXCEL");
									Microsoft.Office.Interop.Excel.Application excelApp = null;
									try
									{
										excelApp = new Microsoft.Office.Interop.Excel.Application();

										excelApp.UserControl = true;
										Microsoft.Office.Interop.Excel.Workbook workbook = excelApp.Workbooks.Open(Tb_excel.Text,
											Type.Missing, Type.Missing, Type.Missing,
											Type.Missing, Type.Missing, Type.Missing,
											Type.Missing, Type.Missing, Type.Missing,
											Type.Missing, Type.Missing, Type.Missing,
											Type.Missing, Type.Missing);
										System.Windows.Forms.Application.DoEvents();
										// Current_sheet starts as the active sheet and is replaced
										// in the loop by the first sheet or by the sheet named in
										// strSelectSheet.
										Microsoft.Office.Interop.Excel.Worksheet sheet, Current_sheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.ActiveSheet;

										try
										{
											// Worksheet indexes are one-based, so the loop runs
											// from 1 through the sheet count.
											for (int i = 1; i <workbook.Sheets.Count+1; i++)
											{ 
												sheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets[i]; 
												if(strSelectSheet == null)
												{
													Com.Items.Add(sheet.Name);
						                        
													if(i == 1) 
														Current_sheet =  sheet;
												}
												else // 선택된 sheet의 값일 경우
												{
													if(strSelectSheet == sheet.Name)
														Current_sheet = sheet;
												}
											}
											if(strSelectSheet == null && Com.Items.Count != 0)
											{
												// The handler is detached while the index is set, so
												// the selection does not start another reload
												// through Com_SelectedIndexChanged.
												Com.SelectedIndexChanged -= new EventHandler(Com_SelectedIndexChanged);
												Com.SelectedIndex = 0;
												Com.SelectedIndexChanged +=  new EventHandler(Com_SelectedIndexChanged);
											}
											Microsoft.Office.Interop.Excel.Range usedRange = Current_sheet.UsedRange;
						                    dt = new DataTable();
											// A multi-cell range returns a one-based object[,],
											// while a single cell returns a scalar; then the cast
											// gives null and dt stays empty.
											object[,] values = usedRange.Value as object[,];
											if(values != null)
											{
												// Fills column by column: the rows are created
												// during the first column's pass, and empty cells
												// stay DBNull, which later shows as "". For example,
												// a used range of 3 rows by 2 columns gives columns
												// F1 and F2 with 3 rows.
												for (int j = 1; j <= values.GetLength(1); j++)
												{
													dt.Columns.Add("F" + j);
													for (int i = 1; i <= values.GetLength(0); i++)
													{
														if (j == 1) 
														{ 
															dt.Rows.Add(dt.NewRow()); 
														} 
														if (values[i, j] != null)
														{
															dt.Rows[i - 1]["F" + j] = values[i, j]; 
														} 
													} 
												}
											}
										}
										catch(Exception eee)
										{
											exception(eee.ToString());
											excelApp.Quit();
										}
										
										excelApp.Quit();
									}
									catch(Exception eee)
									{
										exception(eee.ToString());
										// A workbook that fails to open leaves Excel running.
										if(excelApp != null)
											excelApp.Quit();
									}
									try
									{
										Listview_excel.Items.Clear();
										// The first column holds the one-based row counter, so
										// list view column b shows dt column b-1.
										Listview_excel.Columns.Add("num",50,HorizontalAlignment.Center);
										for(int i = 65 ; i <65 + dt.Columns.Count ; i++)
										{
											Listview_excel.Columns.Add(Convert.ToChar(i).ToString(),70,HorizontalAlignment.Center);
										}
										int count = 1;
										ListViewItem LI;
										for(int aa = 0 ; aa < dt.Rows.Count; aa++)
										{
											try
											{

												LI = new ListViewItem(count.ToString());
												for(int a1 = 0 ; a1 < dt.Columns.Count ; a1++)
												{
													LI.SubItems.Add(dt.Rows[aa][a1].ToString());
								                                
												}

												Listview_excel.Items.Add(LI);
												count++;
											}
											catch(Exception eeee)
											{
												exception(eeee.ToString());
											}
										}
									} 
									catch(Exception eee)
									{
										exception(eee.ToString());
									}



								}
								Btn_excel.Enabled = true;
					Btn_o_convert.Enabled = true;
								Panel_wait.Visible = false;
						   
						   });
		}
		/// <summary>
		/// Identifies the file by its first five bytes: it returns 0 when they match the xls row, 1
		/// when they match the xlsx row, -1 otherwise, and -2 when the file cannot be opened or
		/// read.
		/// </summary>
		public int ExcelFileType(string XlsFile)
		{
			//D0-CF-11-E0-A1-B1-1A-E1

			byte[,] FileType ={
								 {0xD0, 0xCF, 0x11, 0xE0, 0xA1}, //xls
								 {0x50, 0x4B, 0x03, 0x04, 0x14} //xlsx
							 };

			int iReturnIndex=-1;
			System.IO.FileInfo fi = new System.IO.FileInfo(XlsFile);
			System.IO.FileStream xlsFile = null;
			try
			{
				// FileInfo.Open with only a mode asks for read-write access and no sharing, so a
				// read-only file or one in use elsewhere throws and gives -2.
				xlsFile = fi.Open(System.IO.FileMode.Open);
				byte[] ByteArrayBuff = new byte[5];
				xlsFile.Read(ByteArrayBuff, 0, 5);
				for (int i = 0; i < 2; i++)
				{
					// Breaks at the first byte that differs; iReturnIndex is set only when all
					// five bytes match.
					for (int cnt2 = 0; cnt2 < 5; cnt2++)
					{
						if (ByteArrayBuff[cnt2] != FileType[i, cnt2])
						{
							break;
						}

						if (cnt2 == 4)
						{
							iReturnIndex=i;
						}
					}

					if (iReturnIndex>= 0)
					{
						break;
					}
				}
			}
			catch(Exception)
			{
				iReturnIndex = -2;
			}
			finally
			{
				if(xlsFile!=null)
					xlsFile.Close();
			}
			return iReturnIndex;
		}



		// db 입력
		private void Btn_o_convert_Click(object sender, System.EventArgs e)
		{
			// Disabled for the whole run and re-enabled on every exit path below.
			Btn_o_convert.Enabled = false;
			try
			{
				try
				{
					// A start number below 1 returns silently; text that is not a number throws
					// from ConvertInt64 and shows the message instead.
					if(ConvertInt64(Textbox_startcode.Text) < 1)
					{
						Btn_o_convert.Enabled = true;
						return;
					}
				}
				catch
				{
					MessageBox.Show("자동코드의 시작번호를 숫자로 입력하셔야 합니다.");
					Btn_o_convert.Enabled = true;
					return;
				}
				run = false;
				// Text that is not a number throws here and reaches the outer catch, which reports
				// a wrong range.
				min = Convert.ToInt32(Tb_min.Text);
				max = Convert.ToInt32(Tb_max.Text);
				// Inserting needs a loaded file and at least one mapping.
				if(Tb_excel.Text.Trim() != "" && Listview_office.Items.Count != 0)
				{
					run = true;
				}
				// Mode 1 is customers and mode 0 is products. Positions in db_list match
				// office_list, and length_list gives each position's maximum length, so zipcode at
				// index 8 is cut to 8 characters.
				if(Combo_point.SelectedIndex == 1)
				{
					db_list = new string[18];// to Database(몇개의 항목에서 추출하여 입력할지)
					db_list[0] = "ocode"; // 거래처 코드
					db_list[1] = "onames"; // 상호(곧 상호임)
					db_list[2] = "otype"; // 거래처 (매출,매입)
					db_list[3] = "ophone"; // 전화번호
					db_list[4] = "ocellphone"; // 핸드폰번호
					db_list[5] = "ofax"; // 팩스번호
					db_list[6] = "oemail"; // E메일주소
					db_list[7] = "ohomepage"; // 홈페이지
					db_list[8] = "zipcode"; // 우편번호
					db_list[9] = "oaddress1"; // 주소1
					db_list[10] = "oaddress2"; // 주소2
					db_list[11] = "onamed"; // 대표자
					db_list[12] = "oname"; // 성명
					db_list[13] = "oserial"; // 사업자등록번호
					db_list[14] = "ooption1"; // 업태
					db_list[15] = "ooption2"; // 종목
					db_list[16] = "obacode"; // 바코드
					db_list[17] = "memos"; // 메모

					length_list = new int[] { 15 , 50 , 10 , 20 ,20 ,20 ,30 , 30 , 8 , 70 , 50 , 50, 20 ,15 ,30 , 40, 30 ,100};
				}
				else if(Combo_point.SelectedIndex == 0)
				{
					db_list = new string[11];// to Database(몇개의 항목에서 추출하여 입력할지)
					db_list[0] = "pcode";
					db_list[1] = "pname";
					db_list[2] = "pstandard";
					db_list[3] = "pdstandard";
					db_list[4] = "punit";
					db_list[5] = "pright_unit";
					db_list[6] = "pstock_price";
					db_list[7] = "psale_price";
					db_list[8] = "pretail_price";
					db_list[9] = "pbacode";
					db_list[10] = "pinfo";

					length_list = new int[] {20,50,60,60,10,10,10,10,10,30,100};
				}


				// 쿼리
				if(run)
				{
					// throw_db can clear run when a mapped cell is out of range, hence the second
					// check.
					throw_db();
				}
					
				if(run)
				{
					// Any exception inside run_query is logged there, so it does not reach the
					// catch below.
					run_query();
				}


			}
			catch
			{
				MessageBox.Show("범위가 설정이 잘못되었습니다");
			}
			
			Btn_o_convert.Enabled = true;
		}
		private void run_query()
		{
			string command_text = ""; 
			string command_text_input = "";
			// These flags record which optional columns are mapped, so that defaults are added
			// only for unmapped ones.
			bool anames = false;
			bool apstandard = false;
			bool apdstandard = false;
			bool aonamed = false;
			bool apright_unit = false;
			bool apstock_price  = false;
			bool apsale_price = false;
			bool apretail_price = false;
			// A field like auto_code, so it is set again for each run.
			auto_otype = false;




			try
			{

				// 신규거래처 입력
				if(Combo_point.SelectedIndex == 1)
				{
					// Customer rows always begin with these two columns, matched by '0',0 right
					// after "values(".
					command_text = "insert into Office(use_type,commision,";
				}
				// 신규 상품 입력
				else
				{
					command_text = "insert into Products(";
				}

				// Mapped columns follow the db_list order, not the order of the mapping rows,
				// because data is indexed by field position.
				for(int a = 0 ; a < data.Length ; a ++)
				{
					if(data[a] != "")
					{
						if(db_list[a] == "pname" || db_list[a] == "onames" )
						{
							anames = true;
						}
						else if(db_list[a] == "pstandard")
						{
							apstandard = true;
						}
						else if(db_list[a] == "pdstandard")
						{
							apdstandard = true;
						}
						else if(db_list[a] == "onamed")
						{
							aonamed = true;
						}
						else if(db_list[a] == "otype")
						{
							auto_otype = true;
						}
						else if(db_list[a] == "pright_unit")
						{
							apright_unit = true;
						}
						else if(db_list[a] == "pstock_price")
						{
							apstock_price = true;
						}
						else if(db_list[a] == "psale_price")
						{
							apsale_price = true;
						}
						else if(db_list[a] == "pretail_price")
						{
							apretail_price = true;
						}
						command_text = command_text + db_list[a] +",";
					}
				}
				// The generated-code column comes after the mapped columns, matching the parameter
				// added after the per-field parameters.
				if(auto_code == true)
				{
					if(Combo_point.SelectedIndex == 1)
					{
						command_text += "ocode,";
					}
					else
					{
						command_text += "pcode,";
					}
				}
				// Fixed columns and then the defaults for unmapped fields; their values are
				// appended later in the same order.
				if(this.Combo_point.SelectedIndex == 1)
				{
					command_text += "olimit_price,u_num,tcate_use,";
					if(auto_otype == false)
					{
						command_text += "otype,";
					}
					if(anames == false)
					{
						command_text = command_text + "onames,";
					}
					if(aonamed == false)
					{
						command_text = command_text + "onamed,";
					}
				}
				else
				{
					command_text += "c_num,t_num,prate_option, prate,";

					// 자동 일괄 집어넣기
					if(anames == false)
					{
						command_text = command_text + "pname,";
					}
					if(apstandard == false)
					{
						command_text = command_text + "pstandard,";
					}
					if(apdstandard == false)
					{
						command_text = command_text + "pdstandard,";
					}
					if(apright_unit == false)
					{
						command_text = command_text + "pright_unit,";
					}
					if(apstock_price == false)
					{
						command_text = command_text + "pstock_price,";
					}
					if(apsale_price == false)
					{
						command_text = command_text + "psale_price,";
					}
					if(apretail_price == false)
					{
						command_text = command_text + "pretail_price,";
					}
				}

				// Drops the trailing comma.
				command_text = command_text.Substring(0,command_text.Length-1);
				if(Combo_point.SelectedIndex == 1)
				{
					command_text += ") values('0',0,";
				}
				else
				{
					command_text += ") values(";
				}

				string value = "";
				// One more than the number of inserts so far; it supplies the generated code
				// number and the stop test.
				long max_count = 1;
				string values = "";
				long dbstock_price = 0;
				string temp ="";
				for(int aa = 0 ; aa < dt.Rows.Count ; aa++)
				{
					// aa is zero-based while min and max are one-based; with the defaults 2 and
					// 10000, rows 1 through 9999 are inserted and row 0 is skipped.
					if(aa >= min-1 && aa <= max-1)
					{
						try
						{
							dbstock_price = 0;
                            // The same command object is reused, so each row starts with no
                            // parameters.
                            Oledbcomm.Parameters.Clear();
							command_text_input =  "";
							temp = "";

							for(int aa1 = 0  ; aa1 < data.Length ; aa1++)
							{
								if(data[aa1] != "")
								{
									if(db_list[aa1] == "pright_unit" || db_list[aa1] == "pstock_price" || db_list[aa1] == "psale_price" || db_list[aa1] == "pretail_price")
									{
										// Thousands separators are removed from the numeric
										// fields, so "1,200" becomes "1200".
										temp = dt.Rows[aa][Convert.ToInt32(data[aa1])].ToString().Replace(",","") ;                   
									}
									else
									{
										temp = dt.Rows[aa][Convert.ToInt32(data[aa1])].ToString();                   
									}
				                        
									if(temp.Length > length_list[aa1])
									{
										temp = temp.Substring(0,length_list[aa1]);
									}
									if(db_list[aa1] == "otype")
									{
										// Turns the customer-type text into its numeric code.
										temp = convert_otype(temp);
									}
				        
									// 매출 매입 물건 가격을 가지고 올때 숫자가 아닌 경우 가끔 있는 걸 방지
									else if(db_list[aa1] == "onames")
									{
										// Keeps the name so it can fill onamed when that field is
										// unmapped.
										value = temp;
									}

									else if(db_list[aa1] == "pright_unit" || db_list[aa1] == "pstock_price" || db_list[aa1] == "psale_price" || db_list[aa1] == "pretail_price")
									{
										try
										{
											// A numeric field that does not parse as a number is
											// stored as "0".
											Convert.ToDouble(temp);
										}
										catch
										{
											temp = "0";
										}
										if(db_list[aa1] == "pstock_price")
											try
										{
											// The stock price is rounded to a whole number for the
											// stock row: "12.5" fails Int64 parsing, goes through
											// double, and rounds to 12.
											dbstock_price = ConvertInt64(temp) ;
										}
										catch(Exception eee)
										{
											exception(eee.ToString());
										}
									}
									// OLE DB binds parameters by position, so they must be added
									// in the same order as the columns listed above.
									Oledbcomm.Parameters.Add("@p" + aa1.ToString().PadLeft(3,'0') ,temp);
									values = values + "," + temp;
								}


							}
			                
							if(auto_code == true)
							{
								
								if(Combo_point.SelectedIndex == 1)
								{
									// The first generated code is the start number, because
									// max_count starts at 1. A start of 1 gives O0001, O0002 and
									// so on. Padding only widens short numbers, so 10000 stays
									// five digits.
									Oledbcomm.Parameters.Add("@p" + Listview_office.Items.Count ,"O" +  (ConvertInt64(Textbox_startcode.Text) + max_count - 1).ToString().PadLeft(4,'0'));
				                    
								}
								else
								{
									// Same numbering as the customer code, with a P prefix.
									Oledbcomm.Parameters.Add("@p" + Listview_office.Items.Count,"P" +  (ConvertInt64(Textbox_startcode.Text) + max_count - 1).ToString().PadLeft(4,'0'));

									
								}
							}
							command_text_input = command_text;


			                // @p01, @p02.. 만들기
							for(int aa1 =0 ; aa1 < Oledbcomm.Parameters.Count ; aa1++)
							{
								command_text_input = command_text_input + Oledbcomm.Parameters[aa1].ParameterName + ",";
							} 
							command_text_input = command_text_input.Substring(0,command_text_input.Length-1); // 콤마 지우고, 가져온 문자열 값을 집어넣기
							if(Combo_point.SelectedIndex == 1)
							{
								// Three zeros for olimit_price, u_num and tcate_use, then the
								// defaults for unmapped type, name and onamed, in the column
								// order.
								command_text_input += ",0,0,0";
								if(auto_otype == false)
								{
									command_text_input  += ",2";
								}
								if(anames == false)
								{
									command_text_input += ",''";
								}
								if(aonamed == false)
								{
									command_text_input = command_text_input + ",@onamed";
									Oledbcomm.Parameters.Add("@onamed",value);
								}
							}
							else
							{
								// Four zeros for c_num, t_num, prate_option and prate, then a
								// default for each unmapped product column, in the column order.
								command_text_input += ",0,0,0,0"; 
								if(anames == false)
								{
									command_text_input += ",''";
								}
								if(apstandard == false)
								{
									command_text_input += ",''";
								}
								if(apdstandard == false)
								{
									command_text_input += ",''";
								}
								if(apright_unit == false)
								{
									command_text_input += ",0";
								}
								if(apstock_price == false)
								{
									command_text_input += ",0";
								}
								if(apsale_price == false)
								{
									command_text_input += ",0";
								}
								if(apretail_price == false)
								{
									command_text_input += ",0";
								}
							}
							
							command_text_input += ")";
                            Oledbcomm.CommandText = command_text_input;

							Oledbcomm.ExecuteNonQuery();
							// 상품 입력시  긺 입꺵재고를 만들어 주어야 한다.

							long product_count;
							if(Combo_point.SelectedIndex != 1)
							{
								// On the same connection this returns the autonumber of the
								// product just inserted, which becomes p_num of its stock row.
								Oledbcomm.CommandText = "select @@IDENTITY"; 
								product_count = ConvertInt64(Oledbcomm.ExecuteScalar());
								// The "u" format begins with yyyy-MM-dd, so its first 10
								// characters are the date.
								Oledbcomm.CommandText = "insert into BuySell_products(p_num,atype,bsdate,stock_price,remain_unit,unit,unit_price) values(" 
									+ product_count + ",99,'" + DateTime.Now.ToString("u").Substring(0,10) + "'," 
									+ dbstock_price + ",0,0," + dbstock_price + ")";
				                
								Oledbcomm.ExecuteNonQuery();
							}
							// Reached only when both inserts succeed; a failing row is logged and
							// uses no code number.
							max_count++;
							values = "";
						}
						catch(Exception ere)
						{
							exception(ere.ToString());
						}
					}
					// Stops the scan once the insert counter passes max.
					if(max_count > max)
					{
						break;
					}


				}
				// max_count starts at 1, so this is the number of rows inserted.
				MessageBox.Show((max_count-1) + "개의 자료가 입력되었습니다.");
			}
			catch(Exception eee)
			{
				exception(eee.ToString());
			}
		}
		private string convert_otype(string type)
		{
			// Four known type names map to 1 through 4; anything else, including an empty cell,
			// gets 3.
			if(type == "매입처")
			{
				return "1";
			}
			else if(type == "매출처")
			{
				return "2";
			}
			else if(type == "매입매출처")
			{
				return "3";
			}
			else if(type == "고객")
			{
				return "4";
			}
			else
			{
				return "3";
			}
		}

		private void throw_db()
		{
			try
			{
				// 자동으로 코드를 입력하는 경우 O^1, O^2, O^3 ... 형식으로 O뒤에따라오는 숫자를 1씩 증가시켜 입력하게 됩니다. 
				// 이 부분에서 0이 없을 경우 자동코드를 설정합니다.
				// 그후로는 계속 자동코드를 유지하게 됩니다.
				auto_code = true;
				// auto_code is reset to true above and cleared only when field index 0 (the code)
				// is mapped. data gets one slot per field, and each mapping row's field name is
				// looked up in Combo_o_item to find its index.
				data = new string[office_list.Length];

				// 쿼리문 데이타 리스트! 바로 전 데이타가 들어오는 부분입니다.
				// 그부분이 db_list 입니다.
				for(int a = 0 ; a < data.Length ; a++)
				{
					data[a] = "";
				}
				for(int a = 0 ;a< Listview_office.Items.Count ; a++ )
				{
					for(int b = 0 ; b < Combo_o_item.Items.Count ; b++)
					{
						if(Combo_o_item.Items[b].ToString() == Listview_office.Items[a].SubItems[1].Text)
						{
							if(b == 0)
								auto_code = false;
							
							// 여기서 con_index로 동일( Listview_office.Items[a].SubItems[0].Text == Combo_o_cell.names[c] )
							// 하는 컬럼의 위치(엑셀두줄이므로 숫자로나와야함)를 가져옵니다.
							data[b] = Con_index(Listview_office.Items[a].SubItems[0].Text);

						}
					}
					// Con_index clears run for a column outside dt, which ends the scan.
					if(run == false)
					{
						break;
					}
				}
			}
			catch(Exception ee)
			{
				MessageBox.Show(ee.ToString());
				MessageBox.Show("위치나 항목이 잘못 설정되었습니다.");
				run = false;
			}
		}
		// 엑셀의 인덱스를 추출합니다.
		// 수정하면서... 느꼈지만 이부분에 넣기보단 집어넣었던 곳에서 바로 컬럼 위치를 추가해주는게 오류를 막을 수 있을 것 같습니다.
		private string Con_index(string str)
		{
			// 호수를 숫자로 가져옵니다.	
			if(Convert.ToInt32(Convert.ToChar(str))-65 >= dt.Columns.Count)
			{
				MessageBox.Show(str + "셀이 존재하지 않습니다");
				run = false;
			}
			// Turns a letter into a zero-based dt column: 'C' (67) minus 65 gives 2. The index is
			// returned even when it is out of range, but run is already false then.
			return (Convert.ToInt32(Convert.ToChar(str))-65).ToString();
		}
		//데이타 반에 아이템을 채웁니다.
		private void fill_ds_office()
		{
			// Reads the whole sheet named in Com through ExcelConn into a new dt and sets run;
			// Excel_connection must have opened ExcelConn first.
			try
			{
				//excel 에서 읽어오는 명령문
				string sqlcmd = "SELECT * FROM [" + Com.SelectedItem.ToString() +"]";
				ExcelCmd = new OleDbCommand();
				ExcelCmd.Connection = ExcelConn;
				ExcelCmd.CommandText = sqlcmd;
				//데이타 반 설정
				ExcelAdapter = new OleDbDataAdapter();
				ExcelAdapter.SelectCommand = ExcelCmd;

				dt = new DataTable("Excel");
				try
				{
					ExcelAdapter.Fill(dt);
					run = true;
				}
				catch(Exception eee)
				{
					MessageBox.Show(eee.ToString());
					MessageBox.Show(Com.SelectedText + "시트를 가져오지 못했습니다");
					run = false;
				}
			}
			catch(Exception eee)
			{
				exception(eee.ToString());
			}
		}
		private void Excel_connection()
		{
			string strCn = "";
			// ACE 12.0 serves .xlsx and Jet 4.0 serves .xls; HDR=NO keeps the first row as data,
			// and IMEX=1 reads mixed columns as text.
			if(isXlsx)
			{
				 strCn = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + Tb_excel.Text 
					+ ";Mode=ReadWrite|Share Deny None;Extended Properties=\"Excel 12.0; Imex=1;HDR=NO;Persist Security Info=False\"";
			}
			else
			{
				 strCn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Tb_excel.Text 
					+ ";Extended Properties=\"Excel 8.0;Imex=1;HDR=NO;\"";
			}
            try
			{
				ExcelConn = new OleDbConnection(strCn);
				ExcelConn.Open();
				run = true;
			}
			catch(Exception ea)
			{
				MessageBox.Show(ea.ToString());
				MessageBox.Show("Excel파일에 연결하지 못하였습니다.");
				run = false;
			}
		}

		//offices형식 맞추기
		private int add_check(int a)
		{
			// Returns 1 for any input.
			return 1;
		}

		private void Dbconn()
		{
				
			// *상수 연결문자열
			string old_mdb = "<encoded-db-password>";
		
			
			try
			{
				// The password comes from zion_runner and the file path from mdbpoint; the
				// connection stays open, and Oledbcomm is reused by run_query.
				string Conn_string = "Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database Password="
					+ zion_runner(old_mdb) + ";Data Source=" + mdbpoint;
				Oledbconn = new OleDbConnection(Conn_string);		
				Oledbcomm = new OleDbCommand();
				Oledbcomm.Connection = Oledbconn;
				
				Oledbconn.Open();
				// A probe query against the Admin table; any failure shows the message, and run
				// keeps its earlier value.
				Oledbcomm.CommandText = "select login from Admin";
				Oledbcomm.ExecuteScalar();
				run = true;
			}
			catch 
			{
				MessageBox.Show("올바른 자료 파일이 아닙니다.");
			}
		}
		// zion code and zionrunner
		public string zion_runner(string str)
		{
			// Parses space-separated decimal byte values, decodes them as UTF-8 characters and
			// passes them through zion; a value outside 0 to 255 or any other error is logged and
			// gives "".
			try
			{
				string a = str;
				string[] aa = a.Split(' ');
				byte[] convert_byte = new byte[aa.LongLength] ;

				for(long i = 0 ; i < aa.LongLength ; i++)
				{
					convert_byte[i] = Convert.ToByte(aa[i].Trim());
				}
				char[] a3 = zion(Encoding.UTF8.GetChars(convert_byte));
				string a4 = new string(a3);
			
				return a4;
			}
			catch(Exception e)
			{
				exception(e.ToString());
			}
			return "";
		}

		public  char[] zion(char[] inp)
		{

			// A keyed stream cipher that XORs each input character with a keystream value;
			// applying it twice with the same key gives back the input.
			long iLen = inp.LongLength;
			int[] sbox = new int[257];
			char[] key = new char[257];
			char temp;
			long a;
			long i;
			long j;
			long k;
			long tt;
			char[] key_s = "<rc4-key>".ToCharArray();
			long key_s_count = key_s.Length;

			i = 0;
			// Starts the permutation as the identity, 0 through 255.
			for(; i<256; i++)
			{
				sbox[i] = (char)i;
			}
			j = 0;
			i = 0;
			// Repeats the key to fill 256 positions; a three-character key fills them as k0 k1 k2
			// k0 k1 k2 and so on.
			for(; i< 256; i++)
			{
				if(j == key_s_count)
				{
					j = 0;
				}
				key[i] = key_s[j++];
			}
			j = 0;
			i = 0;
			// Mixes the permutation with the key; taking j modulo 256 keeps every swap index in
			// range.
			for(; i<256; i++)
			{
				j = (j + sbox[i] + key[i]) % 256;
				temp = (char)sbox[i];
				sbox[i] = (char)sbox[j];
				sbox[j] = temp;
			}
			i = 0;
			j = 0;
			char[] result = new char[inp.Length];
			a = 0;
			// Advances i and j, swaps, and XORs the input with the entry at (sbox[i]+sbox[j]) mod
			// 256.
			for(; a < iLen ; a++)
			{
				i = (i+1)%256;
				j = (j+sbox[i])%256;
				temp = (char)sbox[i];
				sbox[i] = sbox[j];
				sbox[j] = temp;
				k = (sbox[i] + (sbox[j]))%256;
				tt = sbox[k];
				result[a] = (char)(inp[a] ^ tt);

			}

			return result;

		}


	
		private void xml_setting()
		{		
			FileInfo FI;
			string name, select;
			name = select = "";
			ArrayList name_alist = new ArrayList() ;
			ArrayList office_num = new ArrayList();
			ArrayList tb_alist = new ArrayList();
			// Expects a select element before the office elements: each office whose num equals
			// the select value sets mdbpoint from its text. A missing probe.xml ends the program.
			try
			{	
				//환경파일이 있는지 체크한다. probe.xml 파일.
				FI = new FileInfo(Application.StartupPath+"\\probe.xml");
	
				if(FI.Exists == true)
				{
					XmlTextReader reader = new XmlTextReader (Application.StartupPath+"\\probe.xml");
					// External references in the file are not resolved.
					reader.XmlResolver = null;
					while (reader.Read())
					{
						if( reader.NodeType == XmlNodeType.Element)
						{
							if(reader.Name == "select")
							{
								reader.Read();
								if(reader.Value.Trim() != "")
									select = reader.Value;

							}
							else if ( reader.Name == "office")
							{
								if(reader.GetAttribute("num") == select)
								{
									name = reader.GetAttribute("name");
									name_alist.Add(name);
									office_num.Add(select);
									reader.Read();
									if(reader.Value.Trim() != "")
									{
										mdbpoint = reader.Value;
									}					
									tb_alist.Add(reader.Value);
								}
								else
								{
									name_alist.Add(reader.GetAttribute("name"));
									office_num.Add(reader.GetAttribute("num"));
									reader.Read();
									tb_alist.Add(reader.Value);
								}
							}
						}
					}
					reader.Close();
				}
				else
				{//없으면..
					
					MessageBox.Show("환경설정 파일을 읽어올수 없습니다.");
					Environment.Exit(0);
				}
			}
			catch(Exception eee)
			{
				exception(eee.ToString());
			}
		}
		private void Combo_point_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rebuilds the field list and clears every mapping, because field positions differ
			// between the two modes; both lists must keep the same order as db_list in
			// Btn_o_convert_Click.
			Combo_o_item.Items.Clear();
			if(Combo_point.SelectedIndex == 1)
			{
				office_list = new string[18];

				office_list[0] = "코드";
				office_list[1] = "거래처명";
				office_list[2] = "거래처구분";
				office_list[3] = "전화번호";
				office_list[4] = "핸드폰번호";
				office_list[5] = "팩스번호";
				office_list[6] = "E메일주소";
				office_list[7] = "홈페이지주소";
				office_list[8] = "우편번호";
				office_list[9] = "주소1";
				office_list[10] = "주소2";
				office_list[11] = "상호(사업장명)";
				office_list[12] = "성명(대표자)";
				office_list[13] = "사업자등록번호";
				office_list[14] = "업태";
				office_list[15] = "종목";
				office_list[16] = "바코드";			
				office_list[17] = "메모";
				for(int a = 0 ; a < office_list.Length; a++)
				{
					Combo_o_item.Items.Add(office_list[a]);
				}
				Combo_o_item.SelectedIndex = 0;
				Combo_o_cell.SelectedIndex = 0;
				Listview_office.Items.Clear();
			}
			else
			{
				office_list = new string[11];

				office_list[0] = "코드";
				office_list[1] = "품목명";
				office_list[2] = "규격";
				office_list[3] = "상세규격";
				office_list[4] = "재고단위";
				office_list[5] = "적정재고";
				office_list[6] = "입고가";
				office_list[7] = "도매가";
				office_list[8] = "소매가";
				office_list[9] = "바코드";
				office_list[10] = "메모";

				for(int a = 0 ; a < office_list.Length; a++)
				{
					Combo_o_item.Items.Add(office_list[a]);
				}
				
				Combo_o_item.SelectedIndex = 0;
				Combo_o_cell.SelectedIndex = 0;
				Listview_office.Items.Clear();

			}
		}

		private void Com_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// 이부분이 실질적인 데이터 채우기
			try
			{
				// A non-null name makes fill_listview load that sheet and leave Com's item list as
				// it is.
				strSelectSheet = Com.Text;

				// Stops any load still waiting, then starts a new worker, which hands the load to
				// the UI thread through Invoke.
				if(th.IsAlive)
					th.Abort();
				th = new Thread(new ThreadStart(fill_listview));
				th.Start();
			}
			catch(Exception a)
			{
				exception(a.ToString());
			}
		}



		//엑셀이 돌아가는 동안 버튼을 비활성시킴
		private void running_check()
		{
			// Toggles running and sets the form's direct child buttons to the new value; buttons
			// inside group boxes are not touched.
			running = !running ;
			try
			{
				foreach(Control ca in this.Controls)
				{
					Button BT = ca as Button;
					if(BT != null)
						BT.Enabled = running;



				}
			}
			catch(Exception eeee)
			{
				exception(eeee.ToString());
			}
		}

		private void Listview_excel_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking a header selects the matching letter in Combo_o_cell; the num column
			// matches nothing.
			for(int a = 0 ; a < Combo_o_cell.Items.Count ; a++)
			{
				if(Listview_excel.Columns[e.Column].Text == Combo_o_cell.Items[a].ToString())
				{
					Combo_o_cell.SelectedIndex = a;
				}
			}
			// With focus here, Enter adds the pair through Combo_o_item_KeyPress.
			Combo_o_item.Focus();
		}

		private void Panel_wait_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Brush drawBucket = new SolidBrush(Color.Black);
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			e.Graphics.DrawString("자료를 불러오는 중입니다.",this.Font,drawBucket,50,10);
			e.Graphics.DrawString("잠시만 기다려 주십시요...",this.Font,drawBucket,50,28);
			drawBucket.Dispose();

		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// Stops a pending reload, then kills Excel processes that were not in the last
				// snapshot.
				if(th.IsAlive)
					th.Abort();
			}
			catch(Exception eee)
			{
				exception(eee.ToString());
			}
						try
			{
				System.Diagnostics.Process[] process_excel = System.Diagnostics.Process.GetProcessesByName("EXCEL");
				foreach(System.Diagnostics.Process pr in process_excel)
					if(!Array.Exists(process_before, b => b.Id == pr.Id))
						pr.Kill();

			}
			catch(Exception eae)
			{
				exception(eae.ToString());
			}
		}

		private void Combo_o_item_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 13 is Enter.
			if(e.KeyChar == 13)
			{
				Btn_o_add_Click(sender,e);
			}
		}

		private void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.ControlKey:
					break;
			}
		}
		public   long ConvertInt64(string value)
		{
			try
			{
				// "0.0000" gives 0 directly, and whole-number text parses as Int64. Other text
				// goes through double with rounding, so "3.7" gives 4, and text that is not a
				// number throws to the caller.
				if(value == "0.0000")
				{
					return 0;
				}
				else
				{
					return  Convert.ToInt64(value);
				}
			}
			catch
			{
				return  Convert.ToInt64(Convert.ToDouble(value));
			}
		}
		public  long ConvertInt64(double value)
		{
			try
			{
				// A value outside the Int64 range, or NaN, returns 0.
				return Convert.ToInt64(value);
			}
			catch
			{
			}
			return  0;
		}
		public  long ConvertInt64(object value)
		{
			try
			{
				// Parses the value's text as Int64 with no double fallback, so "12.5" and null
				// both return 0.
				return Convert.ToInt64(value.ToString());
			}
			catch
			{
			}
			return  0;
		}

		// 오류가 발생했을 때 오류 내용을 로그 파일에 기록합니다.
		private  void exception(string message)
		{
			// Rereads the whole log as a DataSet, adds one timestamped row and writes the file
			// back; every error is swallowed, so logging never throws.
			try
			{	
			
				DataSet err_log = new DataSet();
				FileInfo FI;
				FI = new FileInfo(Application.StartupPath + "\\err_excel.log");
				if(FI.Exists == true)
				{
					err_log.ReadXml(Application.StartupPath + "\\err_excel.log");
				}
				if(!err_log.Tables.Contains("log"))
				{
					err_log.Tables.Add("log");
				}
				if(!err_log.Tables["log"].Columns.Contains("list"))
				{
					err_log.Tables["log"].Columns.Add("list");
				}
				
				
				DataRow dr = err_log.Tables["log"].NewRow();
				
				dr["list"]	        = DateTime.Now.ToString() + "\n" +  message;
	
				err_log.Tables["log"].Rows.Add(dr);
				
				err_log.WriteXml(Application.StartupPath + "\\err_excel.log");
			}
			catch
			{
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Removes every mapping row.
			Listview_office.Items.Clear();
		}
	}
}
