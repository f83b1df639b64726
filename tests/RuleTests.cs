/*
 * Checks the customer balance list through its UI: each test answers the query dialog with
 * name/value pairs via Ui, opens or queries the list again, then compares grid columns cell by
 * cell. The last grid row is the total, with an empty customer code.
 */
using Xunit;
using ZENLEREX.Client.Cwzz;

namespace ZENLEREX.Client.Tests
{
	/// <summary>
	/// The balance rules and the conditions the list sends, against stubs/Ledger.xml (account 1122).
	/// </summary>
	public partial class ListTests
	{
		[Fact]
		public void BalancesSplitStartPeriodYearToDateAndEndWithDirectionsAndATotal()
		{
			Cwzz_CusAssBalanceList list = Ui.List("PeriodBegin", "2", "PeriodEnd", "6");
			Assert.Equal(new[] { "C001", "C002", "C003", "C004", "" }, Ui.Column(list, "CusCode"));
			Assert.Equal(new[] { "11000", "0", "1200", "0", "12200" }, Ui.Column(list, "MoneyStartDR"));
			Assert.Equal(new[] { "0", "4500", "0", "0", "4500" }, Ui.Column(list, "OnlyMoneyDR"));
			Assert.Equal(new[] { "8000", "4500", "0", "0", "12500" }, Ui.Column(list, "OnlyMoneySumDR"));
			// The total nets debit against credit: 5000 + 1200 - 800 = 5400 debit.
			Assert.Equal(new[] { "5000", "0", "1200", "0", "5400" }, Ui.Column(list, "MoneyEndDR"));
			Assert.Equal(new[] { "0", "0", "0", "800", "0" }, Ui.Column(list, "MoneyEndCR"));
			// 平 marks a customer with neither debit nor credit at the end, as C002.
			Assert.Equal(new[] { "借", "平", "借", "贷", "借" }, Ui.Column(list, "EndBalanceOri"));
			Assert.Equal("合计", Ui.Column(list, "CusName")[4]);
		}

		[Fact]
		public void ConditionsDropAndOrderRows()
		{
			Cwzz_CusAssBalanceList list = Ui.List();
			Assert.Equal("C001,C002,C003,C004,", Codes(list));
			Assert.Equal("C002,C003,", Codes(list, "CusCodeBegin", "C002", "CusCodeEnd", "C003"));
			Assert.Equal("C001,C003,C004,", Codes(list, "CompanyID", "02"));
			Assert.Equal("C001,C002,C004,", Codes(list, "IsIncludeActMoneyZero", "0"));
			Assert.Equal("C001,C003,C004,", Codes(list, "IsIncludeEndBalanceZero", "0"));
			Assert.Equal("C001,C002,C004,", Codes(list, "IsIncludeSumMoneyZero", "0"));
			Assert.Equal("C001,C003,", Codes(list, "IsPreBalanceZeroNotShow", "1"));
			// Only C003's end balance of 1200 falls inside 1000 to 3000.
			Assert.Equal("C003,", Codes(list, "MoneyEndBegin", "1000", "MoneyEndEnd", "3000"));
			Assert.Equal("C004,", Codes(list, "BalanceOri", "贷"));
			// Ordered ascending by signed end balance: C004's credit of 800 counts as -800, then
			// 0, 1200 and 5000.
			Assert.Equal("C004,C002,C003,C001,", Codes(list, "OrderByBalanceEnd", "1"));
			Assert.Equal("C001,C003,", Codes(list, "OrderByBalanceEnd", "1", "BalanceOrder", "1", "BalanceEndOrder", "2"));
			Codes(list, "IsIncludeNotBook", "1");
			// Row 1 is C002, whose debit for the period rises from 4500 once unbooked entries are
			// included.
			Assert.Equal("5500", Ui.Column(list, "OnlyMoneyDR")[1]);
		}

		[Fact]
		public void ShowModeZeroListsEachCompanyApart()
		{
			Cwzz_CusAssBalanceList list = Ui.List("ShowMode", "0");
			// C001 gets one row per company, with end debits of 5000 and 600.
			Assert.Equal(new[] { "C001", "C001", "C002", "C003", "C004", "" }, Ui.Column(list, "CusCode"));
			Assert.Equal(new[] { "总公司", "分公司", "总公司", "分公司", "分公司", "" }, Ui.Column(list, "CompanyName"));
			Assert.Equal(new[] { "5000", "600", "0", "1200", "0", "6000" }, Ui.Column(list, "MoneyEndDR"));
			Assert.Contains("CompanyName", Ui.Visible(list));
		}

		/// <summary>Queries again through 查询 with these conditions; the customer codes shown, comma-separated.</summary>
		static string Codes(Cwzz_CusAssBalanceList list, params string[] values)
		{
			// Query only schedules the dialog's answer on a timer, so it must run before the click
			// that shows the dialog.
			Ui.Query(values);
			Ui.Click(list, "QueryButton");
			return string.Join(",", Ui.Column(list, "CusCode"));
		}
	}
}
