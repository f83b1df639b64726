// 替身（stand-in）：应用服务器不属于本项目，这里在进程内代替它。每次调用读取 Ledger.xml（账套、科目、
// 客户、凭证分录），按数据集名（操作代码）和 QueryCondition 表现算结果；未知操作或计算出错时返回 false，
// 并在 Exception 表（列 Message，一行）中给出原因。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace ZENLEREX.Win.Common
{
	public class ZENLEREXWebService
	{
		// 每种量按 期初、本期借、本期贷、累计借、累计贷 存放，依次为金额、外币、数量
		private static readonly string[] Kinds = { "Money", "FMoney", "Quan" };
		private static readonly string[] Parts = { "Start", "DR", "CR", "SumDR", "SumCR" };

		public bool Execute(DataSet inDataSet, out DataSet outDataSet)
		{
			outDataSet = new DataSet();
			try
			{
				DataSet ledger = new DataSet();
				ledger.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ledger.xml"));
				DataTable cond = inDataSet.Tables["QueryCondition"];
				switch (inDataSet.DataSetName)
				{
					case "Cwzz_CusAssBalance_QuerySome":
						outDataSet.Tables.Add(QuerySome(ledger, cond));
						break;
					case "Cwzz_AccCode_QueryOne":
						DataTable account = ledger.Tables["Account"].Clone();
						account.TableName = "BaseSetDataTable";
						foreach (DataRow dr in ledger.Tables["Account"].Select())
							if (dr["AccCode"].ToString() == Value(cond, "AccCode"))
								account.ImportRow(dr);
						outDataSet.Tables.Add(account);
						break;
					case "Cwzz_CusAssBalanceList_Query":
						outDataSet.Tables.Add(BalanceList(ledger, cond));
						break;
					case "Cwzz_CusAccDetailList_Query":
						outDataSet.Tables.Add(DetailList(ledger, cond));
						break;
					default:
						throw new NotSupportedException("未知的服务器操作：" + inDataSet.DataSetName);
				}
				return true;
			}
			catch (Exception ex)
			{
				outDataSet = new DataSet();
				outDataSet.Tables.Add("Exception").Columns.Add("Message");
				outDataSet.Tables["Exception"].Rows.Add(ex.Message);
				return false;
			}
		}

		private static string Value(DataTable cond, string sName)
		{
			return GetQueryConditionValue.GetValue(cond, sName).Trim();
		}

		private static decimal Number(object value)
		{
			decimal d;
			decimal.TryParse(value.ToString(), out d);
			return d;
		}

		private static int YearPeriod(DataRow line)
		{
			return int.Parse(line["KjYear"].ToString()) * 100 + int.Parse(line["Period"].ToString());
		}

		private static string Ori(decimal balance)
		{
			return balance > 0 ? "借" : balance < 0 ? "贷" : "平";
		}

		/// <summary>
		/// 账套内（为空时全部账套）有分录的客户往来科目
		/// </summary>
		private static DataTable QuerySome(DataSet ledger, DataTable cond)
		{
			string sCompanyID = Value(cond, "CompanyID");
			DataTable table = new DataTable("ReturnTable");
			table.Columns.Add("AccCode");
			table.Columns.Add("AccName");
			foreach (DataRow acc in ledger.Tables["Account"].Select("", "AccCode"))
				if (acc["IsCusAss"].ToString() == "1" && ledger.Tables["Line"].Select().Any(l => l["AccCode"].Equals(acc["AccCode"])
					&& (sCompanyID == "" || l["CompanyID"].ToString() == sCompanyID)))
					table.Rows.Add(acc["AccCode"], acc["AccName"]);
			return table;
		}

		/// <summary>
		/// 条件内不晚于结束期间的分录：科目、客户范围（结束为空不限）、账套（为空全部）、只含已记账（IsIncludeNotBook 为 1 时全部），按期间、凭证号排序
		/// </summary>
		private static List<DataRow> Lines(DataSet ledger, DataTable cond, out int begin, out int end)
		{
			begin = int.Parse(Value(cond, "KjYearBegin")) * 100 + int.Parse(Value(cond, "PeriodBegin"));
			int last = end = int.Parse(Value(cond, "KjYearEnd")) * 100 + int.Parse(Value(cond, "PeriodEnd"));
			string sAccCode = Value(cond, "AccCode"), sCusBegin = Value(cond, "CusCodeBegin"), sCusEnd = Value(cond, "CusCodeEnd"), sCompanyID = Value(cond, "CompanyID");
			bool bNotBook = Value(cond, "IsIncludeNotBook") == "1";
			return ledger.Tables["Line"].Select().Where(l => l["AccCode"].ToString() == sAccCode
				&& string.CompareOrdinal(l["CusCode"].ToString(), sCusBegin) >= 0
				&& (sCusEnd == "" || string.CompareOrdinal(l["CusCode"].ToString(), sCusEnd) <= 0)
				&& (sCompanyID == "" || l["CompanyID"].ToString() == sCompanyID)
				&& (bNotBook || l["IsBook"].ToString() != "0")
				&& YearPeriod(l) <= last).OrderBy(YearPeriod).ThenBy(l => l["VoucherNo"].ToString(), StringComparer.Ordinal).ToList();
		}

		/// <summary>
		/// 客户余额：按客户（ShowMode 为 0 时按账套和客户）汇总，过滤、排序后加合计行
		/// </summary>
		private static DataTable BalanceList(DataSet ledger, DataTable cond)
		{
			int begin, end;
			List<DataRow> lines = Lines(ledger, cond, out begin, out end);
			bool bByCompany = Value(cond, "ShowMode") == "0";
			SortedDictionary<string, decimal[]> groups = new SortedDictionary<string, decimal[]>(StringComparer.Ordinal);
			foreach (DataRow line in lines)
			{
				string sKey = line["CusCode"] + "\t" + (bByCompany ? line["CompanyID"] : "");
				if (!groups.ContainsKey(sKey))
					groups[sKey] = new decimal[15];
				decimal[] v = groups[sKey];
				int p = YearPeriod(line);
				for (int k = 0; k < Kinds.Length; k++)
				{
					decimal dr = Number(line[Kinds[k] + "DR"]), cr = Number(line[Kinds[k] + "CR"]);
					if (p < begin)
						v[k * 5] += dr - cr;
					else
					{
						v[k * 5 + 1] += dr;
						v[k * 5 + 2] += cr;
					}
					if (p > end / 100 * 100)
					{
						v[k * 5 + 3] += dr;
						v[k * 5 + 4] += cr;
					}
				}
			}

			decimal low = Number(Value(cond, "MoneyEndBegin")), high = Number(Value(cond, "MoneyEndEnd"));
			IEnumerable<KeyValuePair<string, decimal[]>> rows = groups.Where(g =>
				!(Value(cond, "IsIncludeActMoneyZero") == "0" && g.Value[1] == 0 && g.Value[2] == 0)
				&& !(Value(cond, "IsIncludeEndBalanceZero") == "0" && End(g.Value, 0) == 0)
				&& !(Value(cond, "IsIncludeSumMoneyZero") == "0" && g.Value[3] == 0 && g.Value[4] == 0)
				&& !(Value(cond, "IsPreBalanceZeroNotShow") == "1" && g.Value[0] == 0)
				&& Math.Abs(End(g.Value, 0)) >= low && (high == 0 || Math.Abs(End(g.Value, 0)) <= high)
				&& (Value(cond, "BalanceOri") == "" || Ori(End(g.Value, 0)) == Value(cond, "BalanceOri"))).ToList();
			if (Value(cond, "OrderByBalanceEnd") == "1")
				rows = rows.OrderBy(g => End(g.Value, 0)).ToList();
			if (Value(cond, "BalanceOrder") == "1")
				rows = rows.Reverse();
			int top = (int)Number(Value(cond, "BalanceEndOrder"));
			if (top > 0)
				rows = rows.Take(top);

			DataTable table = new DataTable("ReturnTable");
			foreach (string sName in new string[] { "CompanyName", "CusCode", "CusName", "StartBalanceOri", "EndBalanceOri", "MoneyStartDR", "MoneyStartCR",
				"MoneyEndDR", "MoneyEndCR", "OnlyMoneyDR", "OnlyMoneyCR", "OnlyMoneySumDR", "OnlyMoneySumCR", "PriceStart", "PriceEnd", "FPriceStart", "FPriceEnd" })
				table.Columns.Add(sName);
			foreach (string sKind in Kinds)
			{
				foreach (string sPart in Parts)
					table.Columns.Add(sKind + sPart);
				table.Columns.Add(sKind + "End");
			}
			decimal[] total = new decimal[15];
			foreach (KeyValuePair<string, decimal[]> g in rows)
			{
				string[] key = g.Key.Split('\t');
				DataRow dr = table.NewRow();
				dr["CusCode"] = key[0];
				foreach (DataRow cus in ledger.Tables["Customer"].Select())
					if (cus["CusCode"].ToString() == key[0])
						dr["CusName"] = cus["CusName"];
				foreach (DataRow company in ledger.Tables["Company"].Select())
					if (company["CompanyID"].ToString() == key[1])
						dr["CompanyName"] = company["CompanyName"];
				Fill(dr, g.Value);
				table.Rows.Add(dr);
				for (int i = 0; i < total.Length; i++)
					total[i] += g.Value[i];
			}
			DataRow sum = table.NewRow();
			sum["CusCode"] = "";
			sum["CusName"] = "合计";
			Fill(sum, total);
			table.Rows.Add(sum);
			return table;
		}

		/// <summary>
		/// 第 k 种量的期末：期初 + 本期借 - 本期贷
		/// </summary>
		private static decimal End(decimal[] v, int k)
		{
			return v[k * 5] + v[k * 5 + 1] - v[k * 5 + 2];
		}

		private static decimal Price(decimal money, decimal quan)
		{
			return quan == 0 ? 0 : Math.Round(Math.Abs(money / quan), 2);
		}

		private static void Fill(DataRow dr, decimal[] v)
		{
			for (int k = 0; k < Kinds.Length; k++)
			{
				for (int j = 0; j < Parts.Length; j++)
					dr[Kinds[k] + Parts[j]] = j == 0 ? Math.Abs(v[k * 5]) : v[k * 5 + j];
				dr[Kinds[k] + "End"] = Math.Abs(End(v, k));
			}
			dr["StartBalanceOri"] = Ori(v[0]);
			dr["EndBalanceOri"] = Ori(End(v, 0));
			dr["MoneyStartDR"] = Math.Max(v[0], 0);
			dr["MoneyStartCR"] = Math.Max(-v[0], 0);
			dr["MoneyEndDR"] = Math.Max(End(v, 0), 0);
			dr["MoneyEndCR"] = Math.Max(-End(v, 0), 0);
			dr["OnlyMoneyDR"] = v[1];
			dr["OnlyMoneyCR"] = v[2];
			dr["OnlyMoneySumDR"] = v[3];
			dr["OnlyMoneySumCR"] = v[4];
			dr["PriceStart"] = Price(v[0], v[10]);
			dr["PriceEnd"] = Price(End(v, 0), End(v, 2));
			dr["FPriceStart"] = Price(v[5], v[10]);
			dr["FPriceEnd"] = Price(End(v, 1), End(v, 2));
		}

		/// <summary>
		/// 明细账：期初余额行，其后为期间内各分录及其后的余额
		/// </summary>
		private static DataTable DetailList(DataSet ledger, DataTable cond)
		{
			int begin, end;
			List<DataRow> lines = Lines(ledger, cond, out begin, out end);
			DataTable table = new DataTable("ReturnTable");
			foreach (string sName in new string[] { "KjYear", "Period", "VoucherNo", "Summary", "MoneyDR", "MoneyCR", "BalanceOri", "MoneyBalance" })
				table.Columns.Add(sName);
			decimal balance = 0;
			foreach (DataRow line in lines)
				if (YearPeriod(line) < begin)
					balance += Number(line["MoneyDR"]) - Number(line["MoneyCR"]);
			table.Rows.Add(begin / 100, begin % 100, "", "期初余额", null, null, Ori(balance), Math.Abs(balance));
			foreach (DataRow line in lines)
				if (YearPeriod(line) >= begin)
				{
					balance += Number(line["MoneyDR"]) - Number(line["MoneyCR"]);
					table.Rows.Add(line["KjYear"], line["Period"], line["VoucherNo"], line["Summary"], Number(line["MoneyDR"]), Number(line["MoneyCR"]), Ori(balance), Math.Abs(balance));
				}
			return table;
		}
	}
}
