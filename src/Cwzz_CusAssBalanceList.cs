/*
 * Implements a maximized list window for customer-account balances: a query dialog collects the
 * conditions, an account combo picks one account from the range the server returns, and the grid
 * shows that account's rows. Each query starts from the combo. UserQueryCondition merges the
 * selected account with the saved dialog conditions, and Requery passes the result to the base
 * form's QueryOperation. Before building conditions, GetCurrAccCodeDetail loads the account's
 * format. Setting that format can fire the combo handler, which calls ChangeHeader and then
 * DisplayAccSum to choose the visible columns. The detail button opens a detail list for the
 * customer on the current row.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Frm;
using System.Data;
namespace ZENLEREX.Client.Cwzz
{
		/// <summary>
		/// Cwzz_CusAssBalanceList 的摘要说明。
		/// </summary>
		public class Cwzz_CusAssBalanceList : FrmList
		{
            private ToolBarButton ExitButton;
		    private ToolBarButton RefreshButton;
		    private ToolBarButton SysHelpButton;
            private ToolBarButton toolBarButton4;
            private ToolBarButton QueryButton;
            private ToolBarButton toolBarButton1;
            private ToolBarButton AccSumButton;
            private ToolBarButton DetailQueryButton;
            private ToolBarButton toolBarButton3;
            private System.ComponentModel.IContainer components = null;
            /// <summary>
            /// Holds the conditions from the last accepted query dialog, or a copy of the base
            /// QueryCondition in the cascade path. Every condition except account code and name is
            /// read from here. It starts as an empty DataSet, so UserQueryCondition returns nothing
            /// until one of those two paths fills it.
            /// </summary>
            private DataSet dsQueryConditionForm = new DataSet();
            /// <summary>
            /// Account code from the dialog's AccCode condition. FillCboAccCode uses it to
            /// preselect the combo, and it stays empty in the cascade path unless a dialog was
            /// accepted earlier.
            /// </summary>
            private string sAccCode = "";
            private bool blHandleComboChange = true;
            /// <summary>
            /// ShowMode of the last query, set only after QueryOperation runs. It is null before
            /// the first Requery, so ChangeHeader hides CompanyName until a query says "0".
            /// </summary>
            private string sShowMode;

            private DataTable _QueryAccCodeRange = null;
            private string _sCusCode = string.Empty;
            private string _sCompanyID = string.Empty;
            private bool _AssQueryFlag;
            private string _sAccCode;

            public Cwzz_CusAssBalanceList()
			{
				//
				// Windows 窗体设计器支持所必需的
				//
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
			/// <summary>
			/// 设计器支持所需的方法 - 不要使用代码编辑器修改
			/// 此方法的内容。
			/// </summary>
			private void InitializeComponent()
			{
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cwzz_CusAssBalanceList));
                this.RefreshButton = new System.Windows.Forms.ToolBarButton();
                this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
                this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
                this.ExitButton = new System.Windows.Forms.ToolBarButton();
                this.QueryButton = new System.Windows.Forms.ToolBarButton();
                this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
                this.AccSumButton = new System.Windows.Forms.ToolBarButton();
                this.DetailQueryButton = new System.Windows.Forms.ToolBarButton();
                this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
                ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
                ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
                this.gridQuery1.Location = new System.Drawing.Point(0, 90);
                this.gridQuery1.Name = "gridQuery1";
                this.gridQuery1.Rows.Count = 2;
                this.gridQuery1.Rows.DefaultSize = 18;
                this.gridQuery1.Size = new System.Drawing.Size(592, 233);
                // 
                // toolBarBase
                // 
                this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.AccSumButton,
            this.toolBarButton1,
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.DetailQueryButton,
            this.toolBarButton3,
            this.SysHelpButton,
            this.ExitButton});
                this.toolBarBase.Name = "toolBarBase";
                this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
                this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
                // 
                // imageListBase
                // 
                this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
                // 
                // TitleBar
                // 
                this.TitleBar.Name = "TitleBar";
                this.TitleBar.Size = new System.Drawing.Size(592, 48);
                // 
                // RefreshButton
                // 
                this.RefreshButton.ImageIndex = 8;
                this.RefreshButton.Tag = "RefreshButton";
                this.RefreshButton.Text = "刷新";
                // 
                // toolBarButton4
                // 
                this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
                // 
                // SysHelpButton
                // 
                this.SysHelpButton.ImageIndex = 9;
                this.SysHelpButton.Tag = "SysHelpButton";
                this.SysHelpButton.Text = "帮助";
                this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
                // 
                // ExitButton
                // 
                this.ExitButton.ImageIndex = 10;
                this.ExitButton.Tag = "ExitButton";
                this.ExitButton.Text = "退出";
                // 
                // QueryButton
                // 
                this.QueryButton.ImageIndex = 11;
                this.QueryButton.Tag = "QueryButton";
                this.QueryButton.Text = "查询";
                this.QueryButton.ToolTipText = "列表查询条件";
                // 
                // toolBarButton1
                // 
                this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
                // 
                // AccSumButton
                // 
                this.AccSumButton.ImageIndex = 14;
                this.AccSumButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
                this.AccSumButton.Tag = "AccSumButton";
                this.AccSumButton.Text = "累计";
                // 
                // DetailQueryButton
                // 
                this.DetailQueryButton.ImageIndex = 13;
                this.DetailQueryButton.Tag = "DetailQueryButton";
                this.DetailQueryButton.Text = "明细";
                // 
                // toolBarButton3
                // 
                this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
                // 
                // Cwzz_CusAssBalanceList
                // 
                this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
                this.ClientSize = new System.Drawing.Size(592, 323);
                this.InputControlsStylesCode = "Cwzz_CusAssBalanceList";
                this.Name = "Cwzz_CusAssBalanceList";
                this.QueryReturnTableName = "ReturnTable";
                this.ServerQueryOperationObjectCode = "Cwzz_CusAssBalanceList_Query";
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Cwzz_CusAssBalanceList_InputComboBoxSelectedIndexChanged);
                this.Load += new System.EventHandler(this.Cwzz_CusAssBalanceList_Load);
                ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
                ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

			}
			#endregion
            /// <summary>
            /// Server table of accounts (AccCode, AccName) that FillCboAccCode binds to the account
            /// combo. Null means no range has been loaded yet.
            /// </summary>
            [Category("新增"), Description("查询会计科目范围")]
            public DataTable QueryAccCodeRange
            {
                get { return _QueryAccCodeRange; }
                set { _QueryAccCodeRange = value; }
            }
            /// <summary>
            /// When true, Load skips the dialog and queries at once with a QueryCondition supplied
            /// by the caller. DetailQueryButtonOperation uses this mode to open the detail list.
            /// </summary>
            [Category("新增"), Description("是否级联查询")]
            public bool AssQueryFlag
            {
                set { _AssQueryFlag = value; }
                get { return _AssQueryFlag; }
            }
            /// <summary>
            /// Used only in the cascade path of Load, where its trimmed value is selected in the
            /// account combo before the first Requery.
            /// </summary>
            [Category("新增"), Description("传递显示的科目")]
            public string AccCode
            {
                set { _sAccCode = value; }
                get { return _sAccCode; }
            }
            [Category("新增"), Description("传递显示的个人往来")]
            public string CusCode
            {
                set { this._sCusCode = value; }
                get { return this._sCusCode; }
            }
            /// <summary>
            /// Written into the CompanyID control at the end of the cascade path of Load, after the
            /// first Requery.
            /// </summary>
            public string CompanyID
            {
                set { this._sCompanyID = value; }
                get { return this._sCompanyID; }
            }
			/// <summary>
            /// 查询按钮响应代码
			/// </summary>
			private void QueryButtonOperation(bool bShowDialog)
			{
                //如果是第一次调用显示查询窗体
                if (bShowDialog)
                {
                    // The dialog is modal, so QueryCondition is read only after the user closes
                    // it. A null QueryCondition means the dialog was cancelled, and then neither
                    // the conditions nor the grid change.
                    Cwzz_CusAssBalanceQc fCQc = new Cwzz_CusAssBalanceQc();
                    fCQc.ShowDialog(); //以dialog显示查询条件窗体
                    //如果querycondition存在则使用它，否则什么事也不做
                    if (fCQc.QueryCondition != null)
                    {
                        // Replaces the saved conditions completely, so later Refresh, combo
                        // changes and detail drill-downs all use this dialog's values.
                        this.dsQueryConditionForm = fCQc.QueryCondition;

                        // blHandleComboChange is held false while the account combo is rebound.
                        // Rebinding raises SelectedIndexChanged, and the handler ignores it only while
                        // this flag is false. Without it, each rebind would fire a Requery against a
                        // half-filled list.
                        blHandleComboChange = false;
                        CommonProcess cp = new CommonProcess();
                        cp.BrowseRowData(this.TitleBar, "QueryCondition", fCQc.TitleCondition);
                        fCQc.Dispose();
                        // Read before FillAccCodeReal so FillCboAccCode can preselect this account
                        // once the new range is bound.
                        sAccCode = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "AccCode");
                        //重新加载会计科目下拉框
                        this.FillAccCodeReal();
                        // The flag is restored only on the success path. The else branch leaves
                        // blHandleComboChange unchanged, because it was never cleared there.
                        blHandleComboChange = true;
                    }
                    else
                    {
                        fCQc.Dispose();
                        return;
                    }
				}
                // Reached both after an accepted dialog and directly when bShowDialog is false.
                // Refresh therefore re-runs the query with the saved conditions and does not
                // reopen the dialog.
                Requery();
			}

            /// <summary>
            /// 根据查询条件填取会计科目
            /// </summary>
            private bool FillAccCodeReal()
            {
                // Asks the server for the accounts that match the current dialog conditions, and
                // rebinds the combo on success. It returns false after showing the server's error
                // message, and then QueryAccCodeRange keeps its previous table.
                AccessDataSet myAccess = new AccessDataSet();
                // The request set is created under an operation code, and the condition table
                // added below travels with it to the web service.
                DataSet queryDB = myAccess.CreatInDataSet("Cwzz_CusAssBalance_QuerySome");
                
                //可点击会计科目
                // A copy is needed because a DataTable can belong to only one DataSet. Adding the
                // original table to queryDB would throw, since it already belongs to
                // dsQueryConditionForm.
                DataTable dtab = this.dsQueryConditionForm.Tables["QueryCondition"].Copy();
                queryDB.Tables.Add(dtab);

                DataSet ds;
                // Execute reports success through its return value. On failure, the output set
                // carries an "Exception" table whose first row's Message is shown below.
                if (StaticVariable.sZENLEREXWebService.Execute(queryDB, out ds))
                {
                    // Stored through the property, so FillCboAccCode and later calls see the
                    // newest range.
                    this.QueryAccCodeRange = ds.Tables["ReturnTable"];
                    this.FillCboAccCode();
                    return true;
                }
                else
                {
                    MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            /// <summary>
            /// Binds the account combo to QueryAccCodeRange. An empty range also empties the grid
            /// down to its fixed rows, so balances from an earlier account are not left on screen.
            /// </summary>
            public void FillCboAccCode()                      
            {
                InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
                // No range has been loaded yet, so the combo keeps whatever it had.
                if (this.QueryAccCodeRange == null)
                    return;
                if (this.QueryAccCodeRange.Rows.Count == 0)
                {
                    // Cutting the rows to Rows.Fixed keeps only the header rows. Unbinding the
                    // combo means UserQueryCondition sees an empty value and will not query.
                    this.gridQuery1.Rows.Count = this.gridQuery1.Rows.Fixed;
                    cboAccCode.DataSource = null;
                    MessageWindow.Show( "查询会计科目范围为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {

                    cboAccCode.DisplayMember = "AccName";
                    cboAccCode.ValueMember = "AccCode";
                    cboAccCode.DataSource = this.QueryAccCodeRange.DefaultView;
                    // With an empty sAccCode (for example in the cascade path), the combo keeps
                    // the default selection from binding, and Load then sets the value from
                    // AccCode.
                    if (this.sAccCode != "")
                        cboAccCode.SelectedValue = this.sAccCode;
                }
            }

			/// <summary>
			/// ToolBar响应程序
			/// </summary>
			/// <param name="sender">传入sender对象</param>
			/// <param name="e">传入e对象</param>
			private void BaseSettoolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
			{
				// Buttons are matched by their Tag strings set in InitializeComponent. A button
				// without a Tag, such as a separator, does nothing.
				if (e.Button.Tag == null)
					return;
				switch (e.Button.Tag.ToString())
				{ 
					case "AccSumButton":
						DisplayAccSum();
						break;
					case "QueryButton":
						// Opens the condition dialog. If the user cancels, no requery happens.
						QueryButtonOperation(true);
						break;
					case "RefreshButton":
						// Refresh: re-runs the query with the saved conditions and the current
						// combo account, without showing the dialog.
						QueryButtonOperation(false);
						break;
					case "DetailQueryButton":
						DetailQueryButtonOperation();
						break;
					case "SysHelpButton":
						// Help is shown by sending an F1 keystroke, so it relies on whatever F1
						// handling the form provides.
						SendKeys.Send("{F1}");
						break;
					case "ExitButton":
						Close();
						break;
					default:
						return;
				}
			}

            /// <summary>
            /// Lays out the grid columns for the current format before any query. It then either
            /// opens the dialog, queries directly (ShowFormQuery), or runs the cascade path when
            /// AssQueryFlag is set.
            /// </summary>
            private void Cwzz_CusAssBalanceList_Load(object sender, EventArgs e)
            {
                InputComboBox cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
                ChangeHeader(cboAccFormat.Value);

                // Outside cascade mode, ShowFormQuery skips the dialog and queries with the saved
                // conditions. Since dsQueryConditionForm starts empty, that first query returns
                // early unless conditions were supplied some other way.
                if (!AssQueryFlag)//依然用原流程
                {
                    if (this.ShowFormQuery)
                    {
                        this.QueryButtonOperation(false);
                        return;
                    }
                    this.QueryButtonOperation(true);//显示查询对话框
                }
                else//从科目余额表界面级联查询过来的
                {
                    //参数设置
                    dsQueryConditionForm = this.QueryCondition.Copy();
                    // The combo handler is detached while the account list is rebound and the
                    // caller's account is selected. Those steps therefore start no Requery, and
                    // exactly one Requery runs below after the handler is attached again.
                    this.InputComboBoxSelectedIndexChanged -= new System.EventHandler(this.Cwzz_CusAssBalanceList_InputComboBoxSelectedIndexChanged);
                    this.FillAccCodeReal();//加载科目下拉框
                    CommonProcess cp = new CommonProcess();
                    cp.BrowseRowData(this.TitleBar, "QueryCondition", QueryCondition);
                    InputComboBox cboAccCode = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
                    // Trimmed because the caller may pass a padded code. A code missing from the
                    // loaded range leaves the combo without that selection.
                    cboAccCode.SelectedValue = AccCode.Trim();
                    InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Cwzz_CusAssBalanceList_InputComboBoxSelectedIndexChanged);
                    //参数设置完成
                    this.Requery();
                    //设置账套  
                    Control ctlCompanyID = CommonFunction.FindControl(this, "CompanyID");
                    // Set after Requery, so the company shown in this control matches what
                    // DetailQueryButtonOperation later passes on.
                    ctlCompanyID.Text = CompanyID;

                }
            }

            /// <summary>
            /// Returns the CusCode of the grid's current row, or "" when there is no current row or
            /// the cell is null or empty. DetailQueryButtonOperation treats "" as "do nothing".
            /// </summary>
            private string GetCurrentRowCusCode()
            {
                //返回余额表里面的当前行的往来代码
                string cusCode = "";
                // Row is negative when the grid has no current row, for example after an empty
                // result.
                if (gridQuery1.Row < 0) return cusCode;
                else
                {
                    if (gridQuery1[gridQuery1.Row, "CusCode"] != null && gridQuery1[gridQuery1.Row, "CusCode"].ToString() != "")
                    {
                        try
                        {
                            cusCode = gridQuery1[gridQuery1.Row, "CusCode"].ToString();
                        }
                        catch
                        { 
                        }
                    }
                    return cusCode;
                }
            }

            /// <summary>
            /// 组合实际的查询条件
            /// </summary>
            /// <param name="dsQueryCondition">返回实际的查询条件</param>
            private void UserQueryCondition(out DataSet dsQueryCondition)
            {
                // The out set is always a new DataSet. Callers detect "no query" by Tables.Count
                // == 0, never by null.
                dsQueryCondition = new DataSet();
                InputComboBox Ctlcbo = (InputComboBox)CommonFunction.FindControl(this, "AccCode");
                // An empty account value (combo unbound or nothing chosen) yields an empty set, so
                // Requery and the detail button stop here.
                if (Ctlcbo.Value.Trim() == "") //如果科目为空值不查询
                    return;
                // Without accepted dialog conditions there is nothing to combine, so no query is
                // built.
                if (this.dsQueryConditionForm.Tables.Count == 0 || this.dsQueryConditionForm.Tables["QueryCondition"].Rows.Count == 0)
                    return;
                // This runs before any row is built because the server lookup can change the
                // AccFormat combo. That change can relay the grid columns through the handler, so
                // the layout matches the account about to be queried.
                GetCurrAccCodeDetail(Ctlcbo.Value); //设置外币币种

                // Each condition becomes one Name/Value row. AccCode and AccName come from the
                // combo, and every later row copies the value of the same name from the saved
                // dialog conditions.
                DataTable dtableCondition = (new CreatorQueryConditionTable()).Creator();
                DataRow dr = dtableCondition.NewRow();
                dr["Name"] = "AccCode";
                dr["Value"] = Ctlcbo.Value;
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "AccName";
                dr["Value"] = Ctlcbo.Text.Trim();
                dtableCondition.Rows.Add(dr);

                // CusCodeBegin and CusCodeEnd bound the customer range. DetailQueryButtonOperation
                // finds these two rows by Name and overwrites both with one customer.
                dr = dtableCondition.NewRow();
                dr["Name"] = "CusCodeBegin";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "CusCodeBegin");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "CusCodeEnd";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "CusCodeEnd");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "KjYearBegin";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "KjYearBegin");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "PeriodBegin";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "PeriodBegin");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "KjYearEnd";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "KjYearEnd");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "PeriodEnd";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "PeriodEnd");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "MoneyEndBegin";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "MoneyEndBegin");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "MoneyEndEnd";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "MoneyEndEnd");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "BalanceOri";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "BalanceOri");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "IsIncludeNotBook";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeNotBook");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "IsIncludeActMoneyZero";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeActMoneyZero");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "IsIncludeEndBalanceZero";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeEndBalanceZero");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "IsIncludeSumMoneyZero";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "IsIncludeSumMoneyZero");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "BalanceOrder";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "BalanceOrder");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "OrderByBalanceEnd";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "OrderByBalanceEnd");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "BalanceEndOrder";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "BalanceEndOrder");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "IsPreBalanceZeroNotShow";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "IsPreBalanceZeroNotShow");
                dtableCondition.Rows.Add(dr);

                dr = dtableCondition.NewRow();
                dr["Name"] = "CompanyID";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "CompanyID");
                dtableCondition.Rows.Add(dr);

                // ShowMode travels with the query. Requery reads it back to decide whether the
                // CompanyName column is shown.
                dr = dtableCondition.NewRow();
                dr["Name"] = "ShowMode";
                dr["Value"] = GetQueryConditionValue.GetValue(this.dsQueryConditionForm.Tables["QueryCondition"], "ShowMode");
                dtableCondition.Rows.Add(dr);


                // Only one table is added, so callers can read it as Tables[0].
                dsQueryCondition.Tables.Add(dtableCondition);
            }


            /// <summary>
            /// Narrows the current conditions to one customer and opens the detail list for it.
            /// Example: if the current row's CusCode is "C01", both CusCodeBegin and CusCodeEnd
            /// become "C01". Every other condition, including the selected account and periods, is
            /// passed on unchanged.
            /// </summary>
            private void DetailQueryButtonOperation()
            {
                string CusCode;
                DataSet QueryCondition;
                UserQueryCondition(out QueryCondition);
                if (QueryCondition == null || QueryCondition.Tables.Count == 0)
                    return;
                CusCode = GetCurrentRowCusCode();

                // No customer on the current row means no drill-down, and no window opens.
                if (CusCode == "")
                    return;
                // Select always finds one row here, because UserQueryCondition added both range
                // rows before any early return could occur after building started.
                DataRow[] dr = QueryCondition.Tables[0].Select("Name='CusCodeBegin'");
                dr[0]["Value"] = CusCode;
                dr = QueryCondition.Tables[0].Select("Name='CusCodeEnd'");
                dr[0]["Value"] = CusCode;

                // IsOnlyEndFlag is added only for the detail query. It is never part of this
                // form's own balance query.
                DataRow drTemp = QueryCondition.Tables[0].NewRow();
                drTemp["Name"] = "IsOnlyEndFlag";
                drTemp["Value"] = "0";
                QueryCondition.Tables[0].Rows.Add(drTemp);

                // Marks the edited and added rows as unchanged before the set is handed to the
                // other form.
                QueryCondition.AcceptChanges();

                // The detail form is opened in its cascade mode with the prepared conditions, as
                // if AssQueryFlag were used on this form.
                Cwzz_CusAccDetailList fDetailList = new Cwzz_CusAccDetailList();
                fDetailList.AssQueryFlag = true;
                fDetailList.QueryCondition = QueryCondition;
                Control ctlcompanyID = CommonFunction.FindControl(this, "CompanyID");
                fDetailList.CompanyID = ctlcompanyID.Text;
                // Sharing the MDI parent makes the detail list a sibling window, not a child of
                // this form. Show is modeless, so both windows stay usable.
                fDetailList.MdiParent = this.MdiParent;
          
                fDetailList.Show();
            }

            /// <summary>
            /// One handler serves every input combo on the form and dispatches by the control's
            /// Name. Combos other than AccCode and AccFormat are ignored.
            /// </summary>
            private void Cwzz_CusAssBalanceList_InputComboBoxSelectedIndexChanged(object sender, EventArgs e)
            {
                // blHandleComboChange is false while FillAccCodeReal rebinds the combo from the
                // query dialog, so rebind events do not requery.
                if (!this.blHandleComboChange)
                    return;
                InputComboBox cbo = (InputComboBox)sender;

                // Choosing an account re-runs the query. Choosing a format only changes which
                // columns are visible and does not query.
                switch (cbo.Name.Trim())
                {
                    case "AccCode":
                        Requery();
                        break;
                    case "AccFormat":
                        ChangeHeader(cbo.Value);
                        break;
                    default:
                        return;
                }

            }

            /// <summary>
            /// Hides all non-fixed columns, then shows the set that belongs to the format. The four
            /// formats show 8, 12, 14 and 18 columns ("01" through "04"). An unknown format leaves
            /// only CompanyName possibly visible. Example: format "02" with ShowMode "0" and the
            /// accumulate button pushed gives 12 + 1 + 4 = 17 visible data columns after
            /// DisplayAccSum.
            /// </summary>
            private void ChangeHeader(string sAccFormat)
            {
                // Redraw is turned off so the grid repaints once after all visibility changes, not
                // once for each column.
                gridQuery1.Redraw = false;
                // 将输出列全部隐藏
                for (int i = this.gridQuery1.Cols.Fixed; i < this.gridQuery1.Cols.Count; i++)
                    this.gridQuery1.Cols[i].Visible = false;
                // 账套名称的显示
                if (sShowMode == "0")
                    this.gridQuery1.Cols["CompanyName"].Visible = true;
                else
                    this.gridQuery1.Cols["CompanyName"].Visible = false;
                // CompanyName above uses sShowMode from the previous query. Requery corrects it
                // after the new query's ShowMode is known.
                switch (sAccFormat)
	            {
                    //往来金额式
                    case "01":
                        this.gridQuery1.Cols["CusCode"].Visible = true;
                        this.gridQuery1.Cols["CusName"].Visible = true;
                        this.gridQuery1.Cols["MoneyStartDR"].Visible = true;
                        this.gridQuery1.Cols["MoneyStartCR"].Visible = true;
                        this.gridQuery1.Cols["OnlyMoneyDR"].Visible = true;
                        this.gridQuery1.Cols["OnlyMoneyCR"].Visible = true;
                        this.gridQuery1.Cols["MoneyEndDR"].Visible = true;
                        this.gridQuery1.Cols["MoneyEndCR"].Visible = true;
                       break;
                    // 往来两栏式
                    case "02":
                        this.gridQuery1.Cols["CusCode"].Visible = true;
                        this.gridQuery1.Cols["CusName"].Visible = true;
                        this.gridQuery1.Cols["StartBalanceOri"].Visible = true;
                        this.gridQuery1.Cols["FMoneyStart"].Visible = true;
                        this.gridQuery1.Cols["MoneyStart"].Visible = true;
                        this.gridQuery1.Cols["FMoneyDR"].Visible = true;
                        this.gridQuery1.Cols["MoneyDR"].Visible = true;
                        this.gridQuery1.Cols["FMoneyCR"].Visible = true;
                        this.gridQuery1.Cols["MoneyCR"].Visible = true;
                        this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                        this.gridQuery1.Cols["FMoneyEnd"].Visible = true;
                        this.gridQuery1.Cols["MoneyEnd"].Visible = true;

                        break;
                    // 往来数量金额式
                    case "03":
                        this.gridQuery1.Cols["CusCode"].Visible = true;
                        this.gridQuery1.Cols["CusName"].Visible = true;
                        this.gridQuery1.Cols["StartBalanceOri"].Visible = true;
                        this.gridQuery1.Cols["QuanStart"].Visible = true;
                        this.gridQuery1.Cols["MoneyStart"].Visible = true;
                        this.gridQuery1.Cols["QuanDR"].Visible = true;
                        this.gridQuery1.Cols["MoneyDR"].Visible = true;
                        this.gridQuery1.Cols["QuanCR"].Visible = true;
                        this.gridQuery1.Cols["MoneyCR"].Visible = true;
                        this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                        this.gridQuery1.Cols["QuanEnd"].Visible = true;
                        this.gridQuery1.Cols["MoneyEnd"].Visible = true;
                        this.gridQuery1.Cols["PriceStart"].Visible = true;
                        this.gridQuery1.Cols["PriceEnd"].Visible = true;

                        break;
                    // 外币往来数量金额式
                    case "04":
                        this.gridQuery1.Cols["CusCode"].Visible = true;
                        this.gridQuery1.Cols["CusName"].Visible = true;
                        this.gridQuery1.Cols["StartBalanceOri"].Visible = true;
                        this.gridQuery1.Cols["QuanStart"].Visible = true;
                        this.gridQuery1.Cols["FMoneyStart"].Visible = true;
                        this.gridQuery1.Cols["MoneyStart"].Visible = true;
                        this.gridQuery1.Cols["QuanDR"].Visible = true;
                        this.gridQuery1.Cols["FMoneyDR"].Visible = true;
                        this.gridQuery1.Cols["MoneyDR"].Visible = true;
                        this.gridQuery1.Cols["QuanCR"].Visible = true;
                        this.gridQuery1.Cols["FMoneyCR"].Visible = true;
                        this.gridQuery1.Cols["MoneyCR"].Visible = true;
                        this.gridQuery1.Cols["EndBalanceOri"].Visible = true;
                        this.gridQuery1.Cols["QuanEnd"].Visible = true;
                        this.gridQuery1.Cols["FMoneyEnd"].Visible = true;
                        this.gridQuery1.Cols["MoneyEnd"].Visible = true;
                        this.gridQuery1.Cols["FPriceStart"].Visible = true;
                        this.gridQuery1.Cols["FPriceEnd"].Visible = true;
                        break;
                    default:
                        break;
	            }
                // Runs after the base columns are set, because hiding every column above also hid
                // the cumulative columns that the toggle may need to show again.
                this.DisplayAccSum();
                gridQuery1.Redraw = true;
            }

            /// <summary>
            /// Shows or hides the cumulative debit and credit columns of the current format to
            /// match the accumulate toggle. The format is read from the AccFormat combo, not passed
            /// in. An unknown format changes nothing.
            /// </summary>
            private void DisplayAccSum()
            {
	            // Pushed is the state of the toggle-style accumulate button, so one click path
	            // both shows and hides the columns.
	            bool bPushed = this.AccSumButton.Pushed;
                gridQuery1.Redraw = false;
                InputComboBox  cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
                string sAccFormat = cboAccFormat.Value.Trim();
                // Formats "02" to "04" share the MoneySumDR and MoneySumCR columns. "01" uses its
                // own OnlyMoneySum pair.
                switch (sAccFormat)
	            {
                    //往来金额式
                    case "01":
                        this.gridQuery1.Cols["OnlyMoneySumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["OnlyMoneySumCR"].Visible = bPushed;
                        break;
                    // 往来两栏式
                    case "02":
                        this.gridQuery1.Cols["FMoneySumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["MoneySumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["FMoneySumCR"].Visible = bPushed;
                        this.gridQuery1.Cols["MoneySumCR"].Visible = bPushed;
                        break;
                    // 往来数量金额式
                    case "03":
                        this.gridQuery1.Cols["QuanSumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["MoneySumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["QuanSumCR"].Visible = bPushed;
                        this.gridQuery1.Cols["MoneySumCR"].Visible = bPushed;
                        break;
                    // 外币往来数量金额式
                    case "04":
                        this.gridQuery1.Cols["QuanSumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["FMoneySumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["MoneySumDR"].Visible = bPushed;
                        this.gridQuery1.Cols["QuanSumCR"].Visible = bPushed;
                        this.gridQuery1.Cols["FMoneySumCR"].Visible = bPushed;
                        this.gridQuery1.Cols["MoneySumCR"].Visible = bPushed;
                        break;
                    default:
                        break;
	            }
                gridQuery1.Redraw = true;
            }

            /// <summary>
            /// Rebuilds the conditions from the combo and the saved dialog values, and hands them
            /// to the base form's QueryOperation through QueryCondition. It does nothing when
            /// UserQueryCondition returned an empty set.
            /// </summary>
            private void Requery()
            {
                DataSet QueryCondition;
                this.UserQueryCondition(out QueryCondition);
                // The second test looks the table up by the name "QueryCondition", which it must
                // have for this lookup and for the ShowMode read below.
                if (QueryCondition.Tables.Count == 0 || QueryCondition.Tables["QueryCondition"].Rows.Count == 0)
                    return;
                // Stored on the base form before QueryOperation, which runs with this property
                // set.
                this.QueryCondition = QueryCondition;
                this.QueryOperation();
                // ShowMode is read after the query, so CompanyName visibility follows the
                // conditions that produced the rows. Values other than "0" and "1" leave the
                // column as it was.
                sShowMode = GetQueryConditionValue.GetValue(QueryCondition.Tables["QueryCondition"], "ShowMode").Trim();
                if (sShowMode == "0")
                    this.gridQuery1.Cols["CompanyName"].Visible = true;
                else if (sShowMode == "1")
                    this.gridQuery1.Cols["CompanyName"].Visible = false;

            }

            /// <summary>
            /// 根据科目代码获取科目的其他属性
            /// </summary>
            private void GetCurrAccCodeDetail(string sAccCode)
            {
                // Looks up one account on the server and copies its foreign-currency name and
                // format onto the form. An empty result leaves both unchanged, and a failed call
                // shows the server's message.
                AccessDataSet myAccess = new AccessDataSet();
                // The request carries a single condition row, AccCode, in a table named
                // QueryCondition.
                DataSet queryDB = myAccess.CreatInDataSet("Cwzz_AccCode_QueryOne");
                DataTable dtable = new DataTable("QueryCondition");
                dtable.Columns.Add("Name");
                dtable.Columns.Add("Value");
                DataRow dr = dtable.NewRow();
                dr["Name"] = "AccCode";
                dr["Value"] = sAccCode;
                dtable.Rows.Add(dr);
                queryDB.Tables.Add(dtable);
                DataSet ds;
                if (StaticVariable.sZENLEREXWebService.Execute(queryDB, out ds))
                {
                    // The account's attributes come back in the BaseSetDataTable table, and only
                    // its first row is read.
                    DataTable detailtable = ds.Tables["BaseSetDataTable"];
                    // Zero rows means the account was not found, so the label and format keep
                    // their earlier values.
                    if (detailtable.Rows.Count != 0)
                    {
                        Control ctlForeignCurrCode = CommonFunction.FindControl(this, "lblForeignCurrCode");
                        ctlForeignCurrCode.Text = detailtable.Rows[0]["ForeignCurrName"].ToString();
                        InputComboBox cboAccFormat = (InputComboBox)CommonFunction.FindControl(this, "AccFormat");
                        // Assigning the format here can raise SelectedIndexChanged on AccFormat.
                        // When blHandleComboChange is true, that calls ChangeHeader and re-lays the
                        // columns for this account.
                        cboAccFormat.Value = detailtable.Rows[0]["AccFormat"].ToString();
                    }
                }
                else
                    MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}
}
