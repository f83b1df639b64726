// 替身（stand-in）：表格控件 C1FlexGrid 不在任何可用的包源中，这里在 DataGridView 上实现调用到的成员。
// 行、列编号同原控件：第 0 行是固定的标题行，第 0 列是固定的行头列，数据从第 1 行、第 1 列开始。
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public class C1FlexGrid : DataGridView
	{
		private RowCollection rows;
		private ColumnCollection cols;

		public C1FlexGrid()
		{
			this.rows = new RowCollection(this);
			this.cols = new ColumnCollection(this);
			this.AllowUserToAddRows = false;
			this.ReadOnly = true;
		}

		public new RowCollection Rows
		{
			get { return this.rows; }
		}

		public ColumnCollection Cols
		{
			get { return this.cols; }
		}

		/// <summary>
		/// 当前行，没有时为 -1
		/// </summary>
		public int Row
		{
			get { return this.CurrentCell == null ? -1 : this.CurrentCell.RowIndex + this.rows.Fixed; }
		}

		/// <summary>
		/// This property can only be set, and setting it only suspends or resumes layout.
		/// C1FlexGrid's Redraw can also be read.
		/// </summary>
		public bool Redraw
		{
			set
			{
				if (value)
					this.ResumeLayout();
				else
					this.SuspendLayout();
			}
		}

		public object this[int row, string colName]
		{
			get { return base.Rows[row - this.rows.Fixed].Cells[colName].Value; }
			set { base.Rows[row - this.rows.Fixed].Cells[colName].Value = value; }
		}

		public class RowCollection
		{
			private C1FlexGrid grid;

			internal RowCollection(C1FlexGrid grid)
			{
				this.grid = grid;
			}

			public int Fixed
			{
				get { return 1; }
			}

			public int Count
			{
				get { return this.grid.RowCount + this.Fixed; }
				set { this.grid.RowCount = value - this.Fixed; }
			}

			/// <summary>
			/// 行高；不低于本机字体（中文回退字体较高）显示一行所需的高度，否则单元格文字画不出来
			/// </summary>
			public int DefaultSize
			{
				set { this.grid.RowTemplate.Height = System.Math.Max(value, this.grid.Font.Height + 8); }
			}
		}

		public class ColumnCollection
		{
			private C1FlexGrid grid;

			internal ColumnCollection(C1FlexGrid grid)
			{
				this.grid = grid;
			}

			public int Fixed
			{
				get { return 1; }
			}

			public int Count
			{
				get { return this.grid.ColumnCount + this.Fixed; }
				set { this.grid.ColumnCount = value - this.Fixed; }
			}

			public Column this[int index]
			{
				get { return new Column(this.grid.Columns[index - this.Fixed]); }
			}

			public Column this[string name]
			{
				get { return new Column(this.grid.Columns[name]); }
			}
		}

		public class Column
		{
			private DataGridViewColumn column;

			internal Column(DataGridViewColumn column)
			{
				this.column = column;
			}

			public string Name
			{
				get { return this.column.Name; }
				set { this.column.Name = value; }
			}

			/// <summary>
			/// This property can only be set here. C1FlexGrid's Column.Caption can also be read.
			/// </summary>
			public string Caption
			{
				set { this.column.HeaderText = value; }
			}

			public bool Visible
			{
				set { this.column.Visible = value; }
			}
		}
	}
}
