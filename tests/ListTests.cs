/*
 * Tests the screens through the program's own forms. They cover startup, the balance query, the
 * condition dialog's rules, switching account and format, the cumulative toggle, refresh and
 * re-query, the detail ledger, help, exit, cascade opening and error messages. xUnit creates a new
 * instance for each test and calls Dispose after it, so every test starts from fresh windows.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cwzz;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Tests
{
	/// <summary>
	/// One test a job of the screen, through the program's own forms under Xvfb.
	/// </summary>
	public partial class ListTests : IDisposable
	{
		public void Dispose()
		{
			Ui.Close();
		}

		[Fact]
		public void StartOpensMaximizedListWithFormat01ColumnsAndTheDialog()
		{
			Cwzz_CusAssBalanceList list = null;
			string[] visible = null;
			Ui.Dialog(q =>
			{
				list = Application.OpenForms.OfType<Cwzz_CusAssBalanceList>().Single();
				visible = Ui.Visible(list);
				q.Close();
				Ui.When(f => f.IsMdiContainer, f => f.Close());
			});
			// Main blocks in Application.Run until the MDI container closes. The callback above
			// closes it after reading the list's state.
			Program.Main();
			Assert.Equal(FormWindowState.Maximized, list.WindowState);
			Assert.Equal(new[] { "CusCode", "CusName", "MoneyStartDR", "MoneyStartCR", "OnlyMoneyDR", "OnlyMoneyCR", "MoneyEndDR", "MoneyEndCR" }, visible);
		}

		[Fact]
		public void QueryFillsAccountsTitleBalancesAndTheAccountsFormat()
		{
			Cwzz_CusAssBalanceList list = Ui.List("AccCode", "1123");
			ComboBox accounts = (ComboBox)Ui.Find(list, "AccCode");
			Assert.Equal(new[] { "1122", "1123", "1221", "2203" }, ((DataView)accounts.DataSource).Cast<DataRowView>().Select(r => r["AccCode"]));
			Assert.Equal("1123", accounts.SelectedValue);
			// The balance list's condition grid names its columns by caption, such as 开始年度,
			// whereas the detail list in a later test uses field names such as CusCodeEnd.
			Assert.Equal("2026", ((DataGridView)Ui.Find(list, "BrowseRowQueryCondition")).Rows[0].Cells["开始年度"].Value);
			Assert.Equal(new[] { "C002", "C003", "" }, Ui.Column(list, "CusCode"));
			// The last row is the totals row, with an empty CusCode: 500 + 200 = 700.
			Assert.Equal(new[] { "500", "200", "700" }, Ui.Column(list, "FMoneyEnd"));
			Assert.Equal("往来两栏式 美元", Ui.Texts(list, "AccFormat", "lblForeignCurrCode"));
		}

		[Fact]
		public void DialogRulesKeepRangesInOrderAndRefuseAnEmptyRequiredInput()
		{
			string message = null;
			Ui.Dialog(q =>
			{
				Ui.Set(q, "KjYearBegin", "2027");
				// Raising the start year past the end pulls the end up to that year and period 1.
				// Lowering the end below the start pulls the start down the same way.
				Assert.Equal("2027 1", Ui.Texts(q, "KjYearEnd", "PeriodEnd"));
				Ui.Set(q, "KjYearEnd", "2025");
				Assert.Equal("2025 1", Ui.Texts(q, "KjYearBegin", "PeriodBegin"));
				Ui.Type(q, "MoneyEndEnd", "100");
				Ui.Type(q, "MoneyEndBegin", "500");
				// Typing a lower bound above the upper one lifts the upper bound, and an upper
				// bound below the lower one lowers the lower bound. A 0 or a non-number as the
				// upper bound leaves the lower bound alone.
				Assert.Equal("500 500", Ui.Texts(q, "MoneyEndBegin", "MoneyEndEnd"));
				Ui.Type(q, "MoneyEndEnd", "200");
				Assert.Equal("200 200", Ui.Texts(q, "MoneyEndBegin", "MoneyEndEnd"));
				Ui.Type(q, "MoneyEndEnd", "0");
				Ui.Type(q, "MoneyEndBegin", "900");
				Assert.Equal("900 0", Ui.Texts(q, "MoneyEndBegin", "MoneyEndEnd"));
				Ui.Type(q, "MoneyEndEnd", "x");
				Assert.Equal("900 x", Ui.Texts(q, "MoneyEndBegin", "MoneyEndEnd"));

				TextBox top = (TextBox)Ui.Find(q, "BalanceEndOrder");
				Ui.Set(q, "OrderByBalanceEnd", "1");
				Assert.False(top.ReadOnly);
				top.Text = "3";
				Ui.Set(q, "OrderByBalanceEnd", "0");
				Assert.True(top.ReadOnly && top.Text == "");

				((Button)q.Controls["DefaultButton"]).PerformClick();
				// The default button is expected to put back every style DefaultValue, as Resume
				// does.
				Assert.Equal("2026 1 2026 12 0 0", Ui.Texts(q, "KjYearBegin", "PeriodBegin", "KjYearEnd", "PeriodEnd", "MoneyEndBegin", "MoneyEndEnd"));

				Ui.Set(q, "MoneyEndBegin", "");
				Ui.Message(m => message = m);
				((Button)q.Controls["OkButton"]).PerformClick();
				// The check failed before any condition was built, so the dialog stays open and
				// has never produced a QueryCondition.
				Assert.True(q.Visible && q.QueryCondition == null);
				q.Close();
			});
			Ui.Open();
			// The expected text is the input's caption followed by 不能为空！, the format
			// CreateQueryConditionString uses for an empty required input.
			Assert.Equal("期末余额从不能为空！", message);
		}

		[Fact]
		public void AnotherAccountRequeriesWithItsFormatAndCurrency()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			Ui.Set(list, "AccCode", "1221");
			Assert.Equal(new[] { "C003", "" }, Ui.Column(list, "CusCode"));
			// Only one customer remains, so the totals row repeats that customer's price. Price is
			// money divided by quantity, rounded to 2 places.
			Assert.Equal(new[] { "225", "225" }, Ui.Column(list, "PriceEnd"));
			Assert.Equal("外币往来数量金额式 港币", Ui.Texts(list, "AccFormat", "lblForeignCurrCode"));
			Assert.Contains("FPriceEnd", Ui.Visible(list));
		}

		[Fact]
		public void AnotherFormatShowsItsColumns()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			Ui.Set(list, "AccFormat", "03");
			Assert.Equal(new[] { "CusCode", "CusName", "StartBalanceOri", "QuanStart", "PriceStart", "MoneyStart", "QuanDR", "MoneyDR", "QuanCR", "MoneyCR", "EndBalanceOri", "QuanEnd", "PriceEnd", "MoneyEnd" }, Ui.Visible(list));
		}

		[Fact]
		public void CumulativeToggleShowsAndHidesTheSumColumnsAcrossFormats()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			Ui.Click(list, "AccSumButton");
			Assert.Equal(new[] { "OnlyMoneySumDR", "OnlyMoneySumCR" }, Ui.Visible(list).Where(c => c.Contains("Sum")));
			Ui.Set(list, "AccFormat", "02");
			Assert.Equal(new[] { "FMoneySumDR", "MoneySumDR", "FMoneySumCR", "MoneySumCR" }, Ui.Visible(list).Where(c => c.Contains("Sum")));
			Ui.Click(list, "AccSumButton");
			Assert.DoesNotContain(Ui.Visible(list), c => c.Contains("Sum"));
		}

		[Fact]
		public void RefreshRequeriesAndQueryAsksAgainUnlessTheDialogIsClosed()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			Ui.Grid(list).RowCount = 0;
			Ui.Click(list, "RefreshButton");
			// Expects four customer rows plus the totals row.
			Assert.Equal(5, Ui.Column(list, "CusCode").Length);
			Ui.Query("CusCodeEnd", "C002");
			Ui.Click(list, "QueryButton");
			Assert.Equal(new[] { "C001", "C002", "" }, Ui.Column(list, "CusCode"));
			Ui.Dialog(q => q.Close());
			Ui.Click(list, "QueryButton");
			// Closing the dialog without OK leaves the previous conditions and rows in place.
			Assert.Equal(new[] { "C001", "C002", "" }, Ui.Column(list, "CusCode"));
		}

		[Fact]
		public void DetailOpensTheCurrentCustomersLedgerInTheSameWindowButNotForTheTotal()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			DataGridView grid = Ui.Grid(list);
			grid.CurrentCell = grid.Rows[0].Cells["CusCode"];
			Ui.Click(list, "DetailQueryButton");
			Cwzz_CusAccDetailList detail = list.MdiParent.MdiChildren.OfType<Cwzz_CusAccDetailList>().Single();
			Assert.Equal(new[] { "期初余额", "销售货物", "收回货款", "销售货物" }, Ui.Column(detail, "Summary"));
			// The first row is the opening balance, and each later row is the running balance
			// after that entry, shown as an absolute value.
			Assert.Equal(new[] { "3000", "11000", "5000", "5600" }, Ui.Column(detail, "MoneyBalance"));
			// The detail form shows the passed QueryCondition with field names as its columns, and
			// CusCodeEnd holds the chosen customer.
			Assert.Equal("C001", ((DataGridView)Ui.Find(detail, "BrowseRowQueryCondition")).Rows[0].Cells["CusCodeEnd"].Value);

			grid.CurrentCell = grid.Rows[4].Cells["CusCode"];
			Ui.Click(list, "DetailQueryButton");
			// Row 4 is the totals row, so no second detail window may open.
			Assert.Single(list.MdiParent.MdiChildren.OfType<Cwzz_CusAccDetailList>());
		}

		[Fact]
		public void HelpListsTheToolbarButtons()
		{
			// Inside the program's own message loop, which hands keys (the F1 that 帮助 sends) to the form.
			string help = null;
			Ui.Dialog(q =>
			{
				((Button)q.Controls["OkButton"]).PerformClick();
				Ui.When(f => f is Cwzz_CusAssBalanceList, f =>
				{
					Ui.Message(m =>
					{
						help = m;
						Ui.When(main => main.IsMdiContainer, main => main.Close());
					});
					Ui.Click((Cwzz_CusAssBalanceList)f, "SysHelpButton");
				});
			});
			Program.Main();
			// Matches the line format ProcessCmdKey builds: button Text, a tab, then the
			// ToolTipText.
			Assert.Contains("帮助\t系统帮助信息(F1)", help);
			Assert.Contains("退出", help);
		}

		[Fact]
		public void ExitClosesTheList()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			Ui.Click(list, "ExitButton");
			Assert.True(list.IsDisposed);
		}

		[Fact]
		public void CascadeCallShowsThePresetAccountConditionsAndCompany()
		{
			DataSet condition = new DataSet();
			condition.Tables.Add(new CreatorQueryConditionTable().Creator());
			// Builds the same Name/Value table shape that CreateQueryConditionString produces.
			foreach (string[] pair in new[] { new[] { "KjYearBegin", "2026" }, new[] { "PeriodBegin", "1" }, new[] { "KjYearEnd", "2026" }, new[] { "PeriodEnd", "12" }, new[] { "CompanyID", "01" } })
				condition.Tables[0].Rows.Add(pair);
			Cwzz_CusAssBalanceList list = Ui.Open(l =>
			{
				l.AssQueryFlag = true;
				l.QueryCondition = condition;
				l.AccCode = "2203";
				l.CompanyID = "01";
			});
			Assert.Equal("2203", ((ComboBox)Ui.Find(list, "AccCode")).SelectedValue);
			// The cascade path writes field names such as KjYearEnd as column names, not captions.
			Assert.Equal("2026", ((DataGridView)Ui.Find(list, "BrowseRowQueryCondition")).Rows[0].Cells["KjYearEnd"].Value);
			Assert.Equal(new[] { "C001", "" }, Ui.Column(list, "CusCode"));
			Assert.Equal(new[] { "1000", "1000" }, Ui.Column(list, "MoneyEnd"));
			Assert.Equal("01", Ui.Find(list, "CompanyID").Text);
		}

		[Fact]
		public void ErrorsShowTheServersMessageOrTheEmptyRange()
		{
			string message = null;
			Cwzz_CusAssBalanceList list = Ui.List();
			Ui.Query("CompanyID", "09");
			Ui.Message(m => message = m);
			Ui.Click(list, "QueryButton");
			Assert.Equal("查询会计科目范围为空！", message);
			Assert.Empty(Ui.Column(list, "CusCode"));

			string ledger = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ledger.xml");
			// Moving the ledger away makes ReadXml throw inside Execute. The exception's message,
			// which names the missing file, comes back in the Exception table.
			System.IO.File.Move(ledger, ledger + ".away");
			try
			{
				Ui.Query();
				Ui.Message(m => message = m);
				Ui.Click(list, "QueryButton");
			}
			finally
			{
				// Restored in finally so that later tests still find the file.
				System.IO.File.Move(ledger + ".away", ledger);
			}
			Assert.Contains("Ledger.xml", message);
		}
	}
}
