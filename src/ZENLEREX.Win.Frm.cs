/*
 * Builds form bases from the style definitions in InputControlsStyles.xml. InputControlsStyles
 * reads that file once into a static DataSet and returns the Input or Column rows for a style
 * code. Build turns Input rows into caption and control pairs, and Resume writes each DefaultValue
 * back. FrmList lays the inputs out across its TitleBar, names gridQuery1's columns from the
 * Column rows, and QueryOperation fills those columns by name from the server's reply.
 * FrmQueryConditionInput stacks the inputs vertically and turns their values into a QueryCondition
 * table and a display TitleCondition table.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 按样式代码读取 InputControlsStyles.xml，生成输入控件
	/// </summary>
	internal class InputControlsStyles
	{
		/// <summary>
		/// Read on the first Rows call and then kept for the life of the process, so later changes
		/// to the XML file are not seen.
		/// </summary>
		private static DataSet dsStyles;

		/// <summary>
		/// 样式代码下的 Input 或 Column 定义
		/// </summary>
		public static DataRow[] Rows(string sStylesCode, string sTableName)
		{
			if (dsStyles == null)
			{
				dsStyles = new DataSet();
				dsStyles.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
			}
			foreach (DataRow dr in dsStyles.Tables["Styles"].Rows)
				if (dr["Code"].ToString() == sStylesCode)
					return dr.GetChildRows("Styles_" + sTableName);
			return new DataRow[0];
		}

		/// <summary>
		/// 生成“标题 + 控件”，竖排或横排放入 parent，并置默认值
		/// </summary>
		public static DataRow[] Build(Control parent, string sStylesCode, bool bVertical)
		{
			DataRow[] inputs = Rows(sStylesCode, "Input");
			for (int i = 0; i < inputs.Length; i++)
			{
				DataRow dr = inputs[i];
				// Vertical layout puts rows 26 px apart from (8,8), so input 2 sits at y=60.
				// Horizontal layout puts inputs 290 px apart from (4,4), so input 2 sits at x=584.
				// The control itself goes 132 px to the right of its caption.
				Point p = bVertical ? new Point(8, 8 + i * 26) : new Point(4 + i * 290, 4);
				Label caption = new Label();
				caption.Text = dr["Caption"].ToString();
				caption.Location = new Point(p.X, p.Y + 3);
				caption.Size = new Size(130, 20);
				Control ctl;
				switch (dr["ControlType"].ToString())
				{
					case "InputComboBox":
						InputComboBox cbo = new InputComboBox();
						// Gives the combo its own binding context so DataSource binds at once,
						// before the combo has a parent form to supply one.
						cbo.BindingContext = new BindingContext();
						if (dr["Items"].ToString() != "")
						{
							DataTable items = new DataTable();
							items.Columns.Add("Code");
							items.Columns.Add("Name");
							// Items holds code:name pairs separated by ';'. For example,
							// 0:Debit;1:Credit gives two rows, each split filling Code and then
							// Name.
							foreach (string item in dr["Items"].ToString().Split(';'))
								items.Rows.Add(item.Split(':'));
							cbo.DisplayMember = "Name";
							cbo.ValueMember = "Code";
							cbo.DataSource = items;
						}
						ctl = cbo;
						break;
					case "InputCheckBox":
						ctl = new InputCheckBox();
						break;
					case "HNumericUpDown":
						HNumericUpDown num = new HNumericUpDown();
						num.Minimum = decimal.Parse(dr["MinValue"].ToString());
						num.Maximum = decimal.Parse(dr["MaxValue"].ToString());
						ctl = num;
						break;
					case "Label":
						ctl = new Label();
						break;
					default:
						MyInputText txt = new MyInputText();
						txt.ReadOnly = dr["ReadOnly"].ToString() == "1";
						ctl = txt;
						break;
				}
				ctl.Name = dr["Name"].ToString();
				ctl.Location = new Point(p.X + 132, p.Y);
				ctl.Width = 150;
				parent.Controls.Add(caption);
				parent.Controls.Add(ctl);
			}
			// Defaults are applied only after every control has been added, because Resume finds
			// each control by name under parent.
			Resume(parent, inputs);
			return inputs;
		}

		/// <summary>
		/// 各输入控件恢复默认值
		/// </summary>
		public static void Resume(Control parent, DataRow[] inputs)
		{
			foreach (DataRow dr in inputs)
			{
				Control ctl = CommonFunction.FindControl(parent, dr["Name"].ToString());
				string sValue = dr["DefaultValue"].ToString();
				// Each control type takes its default differently. A checkbox is checked for 1. A
				// combo gets the code as SelectedValue, but only if Items gave it a data source. A
				// numeric box parses the default as decimal. Any other control, Label included,
				// gets the text.
				if (ctl is InputCheckBox)
					((InputCheckBox)ctl).Checked = sValue == "1";
				else if (ctl is InputComboBox)
				{
					if (((InputComboBox)ctl).DataSource != null)
						((InputComboBox)ctl).Value = sValue;
				}
				else if (ctl is HNumericUpDown)
					((HNumericUpDown)ctl).Value = decimal.Parse(sValue);
				else
					ctl.Text = sValue;
			}
		}
	}

	/// <summary>
	/// 列表窗体基类：工具栏、条件栏（TitleBar）与查询结果表格
	/// </summary>
	public class FrmList : Form
	{
		protected ToolBar toolBarBase;
		protected ImageList imageListBase;
		protected Panel TitleBar;
		protected C1FlexGrid BrowseRowQueryCondition;
		protected C1FlexGrid gridQuery1;
		private string sInputControlsStylesCode;
		private DataSet dsQueryCondition;
		private string sQueryReturnTableName;
		private string sServerQueryOperationObjectCode;
		private bool bShowFormQuery;

		public event EventHandler InputComboBoxSelectedIndexChanged;

		static FrmList()
		{
			// Mono 的 X11 驱动在 SendKeys 的键表里没有 F1-F12，帮助按钮发送的 {F1} 会变成 P 键；补上这些键
			Type keyboard = typeof(Form).Assembly.GetType("System.Windows.Forms.X11Keyboard");
			if (keyboard == null)
				return;
			int[] keysyms = (int[])keyboard.GetField("nonchar_vkey_key", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			// 0xFFBE is the X11 keysym for F1 and the next eleven values are F2 to F12, stored at
			// the index of each Keys value. On a runtime without the X11Keyboard type, the method
			// returns before this loop.
			for (int i = 0; i < 12; i++)
				keysyms[(int)Keys.F1 + i] = 0xFFBE + i;
		}

		public FrmList()
		{
			this.toolBarBase = new ToolBar();
			this.imageListBase = new ImageList();
			this.TitleBar = new Panel();
			this.BrowseRowQueryCondition = new C1FlexGrid();
			this.gridQuery1 = new C1FlexGrid();
			// 
			// toolBarBase
			// 
			this.toolBarBase.ImageList = this.imageListBase;
			this.toolBarBase.ShowToolTips = true;
			// 
			// TitleBar
			// 
			this.TitleBar.AutoSize = true;
			this.TitleBar.Dock = DockStyle.Top;
			this.TitleBar.Controls.Add(this.BrowseRowQueryCondition);
			// 
			// BrowseRowQueryCondition
			// 
			this.BrowseRowQueryCondition.Location = new Point(0, 30);
			// Named so that FindControl can reach it. It sits at y=30, below the single row of
			// inputs that Build places at y=4.
			this.BrowseRowQueryCondition.Name = "BrowseRowQueryCondition";
			this.BrowseRowQueryCondition.Size = new Size(1000, 64);
			this.BrowseRowQueryCondition.RowHeadersVisible = false;
			// 
			// gridQuery1
			// 
			this.gridQuery1.Dock = DockStyle.Fill;
			// 
			// FrmList
			// 
			this.Controls.Add(this.gridQuery1);
			// WinForms docks the last-added control first. Adding the Fill grid before TitleBar
			// and the toolbar therefore keeps the toolbar on top, TitleBar below it, and the grid
			// in the remaining space.
			this.Controls.Add(this.TitleBar);
			this.Controls.Add(this.toolBarBase);
		}

		/// <summary>
		/// 样式代码：生成条件栏的输入控件和表格的列
		/// </summary>
		public string InputControlsStylesCode
		{
			get { return this.sInputControlsStylesCode; }
			set
			{
				this.sInputControlsStylesCode = value;
				// Each combo's SelectedIndexChanged is forwarded as this form's
				// InputComboBoxSelectedIndexChanged, with the combo as sender.
				foreach (DataRow dr in InputControlsStyles.Build(this.TitleBar, value, false))
				{
					InputComboBox cbo = CommonFunction.FindControl(this.TitleBar, dr["Name"].ToString()) as InputComboBox;
					if (cbo != null)
						cbo.SelectedIndexChanged += new EventHandler(this.InputComboBox_SelectedIndexChanged);
				}
				DataRow[] cols = InputControlsStyles.Rows(value, "Column");
				// Grid columns follow the style's Column rows in order after the fixed column. For
				// example, 8 rows give Cols.Count 9.
				this.gridQuery1.Cols.Count = this.gridQuery1.Cols.Fixed + cols.Length;
				for (int i = 0; i < cols.Length; i++)
				{
					this.gridQuery1.Cols[this.gridQuery1.Cols.Fixed + i].Name = cols[i]["Name"].ToString();
					this.gridQuery1.Cols[this.gridQuery1.Cols.Fixed + i].Caption = cols[i]["Caption"].ToString();
				}
			}
		}

		public string QueryReturnTableName
		{
			get { return this.sQueryReturnTableName; }
			set { this.sQueryReturnTableName = value; }
		}

		public string ServerQueryOperationObjectCode
		{
			get { return this.sServerQueryOperationObjectCode; }
			set { this.sServerQueryOperationObjectCode = value; }
		}

		public DataSet QueryCondition
		{
			get { return this.dsQueryCondition; }
			set { this.dsQueryCondition = value; }
		}

		public bool ShowFormQuery
		{
			get { return this.bShowFormQuery; }
			set { this.bShowFormQuery = value; }
		}

		private void InputComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.InputComboBoxSelectedIndexChanged != null)
				this.InputComboBoxSelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// 将 QueryCondition 发往服务器操作 ServerQueryOperationObjectCode，按列名将返回表填入 gridQuery1
		/// </summary>
		public void QueryOperation()
		{
			DataSet queryDB = new AccessDataSet().CreatInDataSet(this.ServerQueryOperationObjectCode);
			// QueryCondition must be set and must hold a QueryCondition table. The table is copied
			// because a DataTable can belong to only one DataSet.
			queryDB.Tables.Add(this.QueryCondition.Tables["QueryCondition"].Copy());
			DataSet ds;
			// On failure, the first row of the returned Exception table supplies the message, and
			// the grid is left as it was.
			if (!StaticVariable.sZENLEREXWebService.Execute(queryDB, out ds))
			{
				MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			DataTable dtable = ds.Tables[this.QueryReturnTableName];
			// Count is first cut back to the fixed rows so old values are dropped, then grown to
			// one row per returned record.
			this.gridQuery1.Rows.Count = this.gridQuery1.Rows.Fixed;
			this.gridQuery1.Rows.Count = this.gridQuery1.Rows.Fixed + dtable.Rows.Count;
			// Only grid columns that have a same-named column in the returned table are filled.
			// Returned columns without a matching grid column are ignored.
			for (int i = this.gridQuery1.Cols.Fixed; i < this.gridQuery1.Cols.Count; i++)
			{
				string sName = this.gridQuery1.Cols[i].Name;
				if (dtable.Columns.Contains(sName))
					for (int j = 0; j < dtable.Rows.Count; j++)
						this.gridQuery1[this.gridQuery1.Rows.Fixed + j, sName] = dtable.Rows[j][sName];
			}
		}

		/// <summary>
		/// F1（帮助按钮发送的键）：显示工具栏各按钮的说明
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Keys other than F1 get normal handling. F1 is consumed, returning true, after
			// showing one line per button that has text: the Text, a tab, then the ToolTipText.
			if (keyData != Keys.F1)
				return base.ProcessCmdKey(ref msg, keyData);
			string sHelp = "";
			foreach (ToolBarButton button in this.toolBarBase.Buttons)
				if (button.Text != "")
					sHelp += button.Text + "\t" + button.ToolTipText + "\n";
			MessageWindow.Show(sHelp, this.Text + "帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
			return true;
		}
	}

	/// <summary>
	/// 查询条件输入窗体基类
	/// </summary>
	public class FrmQueryConditionInput : Form
	{
		protected Button OkButton;
		protected Button DefaultButton;
		private string sInputControlsStylesCode;
		/// <summary>
		/// Stays empty until InputControlsStylesCode is set. Until then, InputControlsResume does
		/// nothing and CreateQueryConditionString builds empty tables.
		/// </summary>
		private DataRow[] inputs = new DataRow[0];
		private DataSet dsQueryCondition;
		private DataSet dsTitleCondition;
		private bool bStateExplain;

		public event EventHandler InputCheckBoxCheckedChanged;

		public FrmQueryConditionInput()
		{
			this.OkButton = new Button();
			this.DefaultButton = new Button();
			this.OkButton.Text = "确定";
			this.DefaultButton.Text = "默认";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.DefaultButton);
		}

		/// <summary>
		/// 样式代码：按行生成“标题 + 输入控件”
		/// </summary>
		public string InputControlsStylesCode
		{
			get { return this.sInputControlsStylesCode; }
			set
			{
				this.sInputControlsStylesCode = value;
				this.inputs = InputControlsStyles.Build(this, value, true);
				foreach (DataRow dr in this.inputs)
				{
					InputCheckBox chk = FindControl(dr["Name"].ToString()) as InputCheckBox;
					if (chk != null)
						chk.CheckedChanged += new EventHandler(this.InputCheckBox_CheckedChanged);
				}
				// The buttons go one 26 px row below the last input. With 10 inputs, y is 272 and
				// the client area is 300 × 308.
				int y = 12 + this.inputs.Length * 26;
				this.OkButton.Location = new Point(130, y);
				this.DefaultButton.Location = new Point(215, y);
				this.ClientSize = new Size(300, y + 36);
			}
		}

		public bool StateExplain
		{
			get { return this.bStateExplain; }
			set { this.bStateExplain = value; }
		}

		/// <summary>
		/// 确定后的查询条件（表 QueryCondition，列 Name/Value），确定前为 null
		/// </summary>
		public DataSet QueryCondition
		{
			get { return this.dsQueryCondition; }
		}

		/// <summary>
		/// 显示用的条件（Name 为标题，Value 为显示文字）
		/// </summary>
		public DataSet TitleCondition
		{
			get { return this.dsTitleCondition; }
		}

		private void InputCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (this.InputCheckBoxCheckedChanged != null)
				this.InputCheckBoxCheckedChanged(sender, e);
		}

		public Control FindControl(string sName)
		{
			return CommonFunction.FindControl(this, sName);
		}

		public void InputControlResume()
		{
			InputControlsStyles.Resume(this, this.inputs);
		}

		/// <summary>
		/// 生成查询条件；必填项为空时提示并返回 false
		/// </summary>
		public bool CreateQueryConditionString()
		{
			DataTable dtQuery = new CreatorQueryConditionTable().Creator();
			DataTable dtTitle = new CreatorQueryConditionTable().Creator();
			foreach (DataRow dr in this.inputs)
			{
				Control ctl = FindControl(dr["Name"].ToString());
				// Text and numeric boxes give their Text as both value and display. A checkbox
				// stores 1/0 but shows 是/否. A combo stores its code while the display keeps the
				// item text.
				string sValue = ctl.Text;
				string sShow = ctl.Text;
				if (ctl is InputCheckBox)
				{
					sValue = ((InputCheckBox)ctl).Checked ? "1" : "0";
					sShow = ((InputCheckBox)ctl).Checked ? "是" : "否";
				}
				else if (ctl is InputComboBox)
					sValue = ((InputComboBox)ctl).Value;
				// Only inputs with NotNull 1 are checked, against the trimmed value. The first
				// empty one gets focus and nothing is stored, so QueryCondition keeps its previous
				// value, which is null before any success.
				if (sValue.Trim() == "" && dr["NotNull"].ToString() == "1")
				{
					MessageWindow.Show(dr["Caption"].ToString() + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					ctl.Focus();
					return false;
				}
				dtQuery.Rows.Add(dr["Name"], sValue);
				dtTitle.Rows.Add(dr["Caption"], sShow);
			}
			// Both sets are replaced only after every input has passed, so a failed check never
			// leaves half-built conditions.
			this.dsQueryCondition = new DataSet();
			this.dsQueryCondition.Tables.Add(dtQuery);
			this.dsTitleCondition = new DataSet();
			this.dsTitleCondition.Tables.Add(dtTitle);
			return true;
		}
	}
}
