/*
 * Defines the customer account detail ledger, a FrmList whose setup names its input style, server
 * query operation and return table. Setting InputControlsStylesCode builds the title bar inputs
 * and grid columns. The form only queries on Load when the opener has set AssQueryFlag. In that
 * case QueryCondition and CompanyID must be assigned before the form loads, because Load shows the
 * condition, copies the company into the CompanyID input and then runs QueryOperation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
namespace ZENLEREX.Client.Cwzz
{
		/// <summary>
		/// 客户科目明细账，由客户科目余额表的“明细”按钮级联打开
		/// </summary>
		public class Cwzz_CusAccDetailList : FrmList
		{
            private System.ComponentModel.IContainer components = null;
            private bool _AssQueryFlag;
            private string _sCompanyID = string.Empty;

            public Cwzz_CusAccDetailList()
			{
				InitializeComponent();
			}

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

			#region Windows 窗体设计器生成的代码
			private void InitializeComponent()
			{
                ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
                this.gridQuery1.Name = "gridQuery1";
                // 
                // TitleBar
                // 
                this.TitleBar.Name = "TitleBar";
                // 
                // Cwzz_CusAccDetailList
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
                this.ClientSize = new System.Drawing.Size(592, 323);
                this.InputControlsStylesCode = "Cwzz_CusAccDetailList";
                this.Name = "Cwzz_CusAccDetailList";
                this.QueryReturnTableName = "ReturnTable";
                this.ServerQueryOperationObjectCode = "Cwzz_CusAccDetailList_Query";
                this.Text = "客户科目明细账";
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                this.Load += new System.EventHandler(this.Cwzz_CusAccDetailList_Load);
                ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			}
			#endregion
            [Category("新增"), Description("是否级联查询")]
            public bool AssQueryFlag
            {
                set { _AssQueryFlag = value; }
                get { return _AssQueryFlag; }
            }
            public string CompanyID
            {
                set { this._sCompanyID = value; }
                get { return this._sCompanyID; }
            }

            private void Cwzz_CusAccDetailList_Load(object sender, EventArgs e)
            {
                // 从余额表级联过来：显示条件，设置账套，按传入的条件查询
                if (!AssQueryFlag)
                    return;
                CommonProcess cp = new CommonProcess();
                // QueryCondition must hold a table named QueryCondition. BrowseRowData lays out
                // its Name/Value rows as columns of the first grid placed directly in TitleBar,
                // which is BrowseRowQueryCondition.
                cp.BrowseRowData(this.TitleBar, "QueryCondition", QueryCondition);
                CommonFunction.FindControl(this, "CompanyID").Text = CompanyID;
                this.QueryOperation();
            }
		}
}
