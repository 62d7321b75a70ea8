// Stand-in for Excel's automation interface (Microsoft.Office.Interop.Excel), which needs Excel itself.
// Only the members that Form1 calls; the workbook is read for real with ExcelDataReader (.xls and .xlsx).
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
	public class Application
	{
		public bool UserControl;
		public Workbooks Workbooks = new Workbooks();
		/// <summary>
		/// Does nothing in this stub, whereas Excel's Quit closes the Excel application.
		/// </summary>
		public void Quit() { }
	}

	public class Workbooks
	{
		/// <summary>
		/// Every argument except Filename is ignored here, while Excel's Open acts on them, for
		/// example ReadOnly or Password.
		/// </summary>
		public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
			object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
			object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
		{
			Workbook workbook = new Workbook();
			using(FileStream stream = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			using(IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
			{
				do
				{
					Worksheet sheet = new Worksheet();
					sheet.Name = reader.Name;
					while(reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						for(int i = 0 ; i < row.Length ; i++)
							row[i] = reader.GetValue(i);
						sheet.rows.Add(row);
					}
					workbook.Worksheets.list.Add(sheet);
				} while(reader.NextResult());
			}
			return workbook;
		}
	}

	public class Workbook
	{
		public Sheets Worksheets = new Sheets();
		public Sheets Sheets { get { return Worksheets; } }
		/// <summary>
		/// This is always the first sheet here; in Excel it is whichever sheet is active in the
		/// workbook.
		/// </summary>
		public object ActiveSheet { get { return Worksheets[1]; } }
	}

	public class Sheets
	{
		internal List<Worksheet> list = new List<Worksheet>();
		public int Count { get { return list.Count; } }
		// Excel counts sheets from 1.
		public object this[object index] { get { return list[(int)index - 1]; } }
	}

	public class Worksheet
	{
		public string Name;
		internal List<object[]> rows = new List<object[]>();

		// The rectangle from the first to the last cell that holds a value.
		public Range UsedRange
		{
			get
			{
				int top = int.MaxValue, left = int.MaxValue, bottom = -1, right = -1;
				for(int r = 0 ; r < rows.Count ; r++)
					for(int c = 0 ; c < rows[r].Length ; c++)
						if(rows[r][c] != null)
						{
							top = System.Math.Min(top, r); bottom = r;
							left = System.Math.Min(left, c); right = System.Math.Max(right, c);
						}
				Range range = new Range();
				if(bottom < 0 || (top == bottom && left == right))
				{
					range.Value = bottom < 0 ? null : rows[top][left];
					return range;
				}
				object[,] values = (object[,])System.Array.CreateInstance(typeof(object), new int[] { bottom - top + 1, right - left + 1 }, new int[] { 1, 1 });
				for(int r = top ; r <= bottom ; r++)
					for(int c = left ; c <= right && c < rows[r].Length ; c++)
						values[r - top + 1, c - left + 1] = rows[r][c];
				range.Value = values;
				return range;
			}
		}
	}

	public class Range
	{
		public object Value;
	}
}
