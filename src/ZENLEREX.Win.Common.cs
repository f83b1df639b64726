/*
 * Holds the helpers the forms share: one process-wide web service instance and message title, a
 * recursive search for a control by name, and a writer that shows a Name/Value condition table as
 * a single grid row. It also provides lookup of one value in such a table and factories for the
 * request DataSet (named by operation code) and the empty QueryCondition table.
 * CreatorQueryConditionTable builds the Name/Value table shape that both GetValue and
 * BrowseRowData read.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 全局变量
	/// </summary>
	public class StaticVariable
	{
		public static ZENLEREXWebService sZENLEREXWebService = new ZENLEREXWebService();
		public static string MessageBoxTitle = "系统提示";
	}

	public class CommonFunction
	{
		/// <summary>
		/// 按名称查找控件（含下级控件）
		/// </summary>
		public static Control FindControl(Control parent, string sName)
		{
			// The search is depth-first, so a control's descendants are searched before its next
			// sibling and the first match in that order wins. It returns null when no control has
			// the name.
			foreach (Control ctl in parent.Controls)
			{
				if (ctl.Name == sName)
					return ctl;
				Control child = FindControl(ctl, sName);
				if (child != null)
					return child;
			}
			return null;
		}
	}

	public class CommonProcess
	{
		/// <summary>
		/// 将条件表按列显示在控件内的表格中：一行条件一列，列标题为 Name，值为 Value
		/// </summary>
		public void BrowseRowData(Control parent, string sTableName, DataSet ds)
		{
			foreach (Control ctl in parent.Controls)
			{
				C1FlexGrid grid = ctl as C1FlexGrid;
				if (grid == null)
					continue;
				DataTable dtable = ds.Tables[sTableName];
				// The grid gets one column per condition row after the fixed ones, and exactly one
				// data row. For example, 5 conditions with 1 fixed column give Cols.Count 6. Only
				// the first grid found directly in parent is filled, and then the method returns.
				grid.Cols.Count = grid.Cols.Fixed + dtable.Rows.Count;
				grid.Rows.Count = grid.Rows.Fixed + 1;
				for (int i = 0; i < dtable.Rows.Count; i++)
				{
					string sName = dtable.Rows[i]["Name"].ToString();
					grid.Cols[grid.Cols.Fixed + i].Name = sName;
					grid.Cols[grid.Cols.Fixed + i].Caption = sName;
					grid[grid.Rows.Fixed, sName] = dtable.Rows[i]["Value"];
				}
				return;
			}
		}
	}

	public class GetQueryConditionValue
	{
		/// <summary>
		/// 取条件表中指定名称的值，没有时为空串
		/// </summary>
		public static string GetValue(DataTable dtable, string sName)
		{
			foreach (DataRow dr in dtable.Rows)
				if (dr["Name"].ToString() == sName)
					return dr["Value"].ToString();
			return "";
		}
	}

	public class AccessDataSet
	{
		/// <summary>
		/// 生成发往服务器的数据集，以操作代码命名
		/// </summary>
		public DataSet CreatInDataSet(string sOperationCode)
		{
			return new DataSet(sOperationCode);
		}
	}

	public class CreatorQueryConditionTable
	{
		public DataTable Creator()
		{
			DataTable dtable = new DataTable("QueryCondition");
			dtable.Columns.Add("Name");
			dtable.Columns.Add("Value");
			return dtable;
		}
	}

	public class MessageWindow
	{
		public static DialogResult Show(string sText, string sCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(sText, sCaption, buttons, icon);
		}
	}
}
