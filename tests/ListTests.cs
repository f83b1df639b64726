using System;
using Xunit;
using ZENLEREX.Client.Cwzz;

namespace ZENLEREX.Client.Tests
{
	public class ListTests : IDisposable
	{
		public void Dispose()
		{
			Ui.Close();
		}

		[Fact]
		public void QueryFillsAccountsTitleAndBalances()
		{
			Ui.Query();
			Cwzz_CusAssBalanceList list = Ui.Open();
			Assert.Equal(new[] { "C001", "C002", "C003", "C004", "" }, Ui.Column(list, "CusCode"));
			Assert.Equal(new[] { "华东商贸", "南方电子", "北方机械", "西部物流", "合计" }, Ui.Column(list, "CusName"));
		}
	}
}
