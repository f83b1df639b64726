/*
 * Starts the program with an empty, maximized MDI container that hosts the customer balance list
 * as its only child. Application.Run blocks until that container closes.
 */
using System;
using System.Windows.Forms;

namespace ZENLEREX.Client.Cwzz
{
	public static class Program
	{
		/// <summary>
		/// 启动：MDI 主窗口，客户科目余额表为其子窗体
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Form main = new Form();
			main.IsMdiContainer = true;
			main.Text = "客户科目余额表";
			main.WindowState = FormWindowState.Maximized;
			Cwzz_CusAssBalanceList list = new Cwzz_CusAssBalanceList();
			list.MdiParent = main;
			list.Show();
			Application.Run(main);
		}
	}
}
