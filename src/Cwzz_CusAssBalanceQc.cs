/*
 * Collects the conditions for a report query in a dialog whose input controls are found by name
 * through FindControl. 确定 builds the condition string and closes only when that succeeds, and the
 * default button restores the default inputs. On the first activation the form hooks handlers that
 * keep two ranges in order: a year-and-period range and a closing-balance range. Editing one side
 * of a range drags the other side along when the two would cross. A check box also makes the
 * BalanceEndOrder box editable, or clears it and locks it again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;
using ZENLEREX.Win.Frm;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Client.Cwzz
{
    public class Cwzz_CusAssBalanceQc : ZENLEREX.Win.Frm.FrmQueryConditionInput
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set on the first activation and never reset, so the ten event subscriptions are made
        /// once for the life of the form.
        /// </summary>
        private bool handlersAttached = false;

        public Cwzz_CusAssBalanceQc()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region 代码
        private void InitializeComponent()
        {
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// DefaultButton
			// 
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
            // Cwzz_CusAssBalanceQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Cwzz_CusAssBalanceQc";
            this.Name = "Cwzz_CusAssBalanceQc";
            this.StateExplain = false;
            this.Text = "客户科目余额表查询条件";
            this.InputCheckBoxCheckedChanged += new System.EventHandler(this.Cwzz_CusAssBalanceQc_InputCheckBoxCheckedChanged);
            this.Activated += new System.EventHandler(this.Cwzz_CusAssBalanceQc_Activated);
        }
        #endregion

		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			InputControlResume();			//恢复查询条件默认值
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// When the condition string cannot be built the dialog stays open, so the user can
			// correct the input.
			if(CreateQueryConditionString())
				Close();
        }

		private void Cwzz_CusAssBalanceQc_InputCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			InputCheckBox checkBox=(InputCheckBox)sender;

			// Only this check box has a dependent control; other check boxes change nothing here.
			if(checkBox.Name=="OrderByBalanceEnd")
			{
				if(checkBox.Checked)
					((MyInputText)FindControl("BalanceEndOrder")).ReadOnly=false;
				else
				{
					((MyInputText)FindControl("BalanceEndOrder")).ReadOnly=true;
					// Clearing the box on uncheck means no value stays in a box the user can no
					// longer edit.
					FindControl("BalanceEndOrder").Text="";
				}
			}
		}

		/// <summary>
		/// Handlers are attached on the first activation only; later activations (after a message
		/// box, say) add no second copy.
		/// </summary>
		private void Cwzz_CusAssBalanceQc_Activated(object sender, System.EventArgs e)
		{
			if(handlersAttached)
				return;
			handlersAttached=true;
			//会计期间开始监听
			HNumericUpDown KjYearBegin=((HNumericUpDown)FindControl("KjYearBegin"));
			HNumericUpDown KjYearEnd=((HNumericUpDown)FindControl("KjYearEnd"));
			HNumericUpDown PeriodBegin=((HNumericUpDown)FindControl("PeriodBegin"));
			HNumericUpDown PeriodEnd=((HNumericUpDown)FindControl("PeriodEnd"));

			KjYearBegin.ValueChanged+=new System.EventHandler(this._HNumericUpDown_ValueChanged);
			KjYearBegin.LostFocus+=new System.EventHandler(this._HNumericUpDown_ValueChanged);

			KjYearEnd.ValueChanged+=new System.EventHandler(this._HNumericUpDown_ValueChanged);
			KjYearEnd.LostFocus+=new System.EventHandler(this._HNumericUpDown_ValueChanged);

			PeriodBegin.ValueChanged+=new System.EventHandler(this._HNumericUpDown_ValueChanged);
			PeriodBegin.LostFocus+=new System.EventHandler(this._HNumericUpDown_ValueChanged);

			PeriodEnd.ValueChanged+=new System.EventHandler(this._HNumericUpDown_ValueChanged);
			PeriodEnd.LostFocus+=new System.EventHandler(this._HNumericUpDown_ValueChanged);

			//余额监听
			MyInputText MoneyEndBegin=((MyInputText)FindControl("MoneyEndBegin"));
			MyInputText MoneyEndEnd=((MyInputText)FindControl("MoneyEndEnd"));

			MoneyEndBegin.TextChangedLeave+=new EventHandler(Money_TextChangedLeave);
			MoneyEndEnd.TextChangedLeave+=new EventHandler(Money_TextChangedLeave);
		}

		private void _HNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			HNumericUpDown edited=(HNumericUpDown)sender;
			//会计期间开始监听
			HNumericUpDown KjYearBegin=((HNumericUpDown)FindControl("KjYearBegin"));
			HNumericUpDown KjYearEnd=((HNumericUpDown)FindControl("KjYearEnd"));
			HNumericUpDown PeriodBegin=((HNumericUpDown)FindControl("PeriodBegin"));
			HNumericUpDown PeriodEnd=((HNumericUpDown)FindControl("PeriodEnd"));

			// Packing year*100+period lets one comparison order the year first and then the
			// period: year 3 period 12 gives 312, which ranks above year 3 period 9 at 309. This
			// holds only while periods stay below 100.
			decimal begin=KjYearBegin.Value*100+PeriodBegin.Value;
			decimal end=KjYearEnd.Value*100+PeriodEnd.Value;

			// An edit on the begin side pulls the end up to match the begin, and an edit on the
			// end side pulls the begin down to match the end. When begin is not after end, nothing
			// changes.
			if(edited.Name=="KjYearBegin" && begin>end)
			{
				KjYearEnd.Value=KjYearBegin.Value;
				PeriodEnd.Value=PeriodBegin.Value;
			}
			else if(edited.Name=="KjYearEnd" && begin>end)
			{
				KjYearBegin.Value=KjYearEnd.Value;
				PeriodBegin.Value=PeriodEnd.Value;
			}
			else if(edited.Name=="PeriodBegin" && begin>end)
			{
				KjYearEnd.Value=KjYearBegin.Value;
				PeriodEnd.Value=PeriodBegin.Value;
			}
			else if(edited.Name=="PeriodEnd" && begin>end)
			{
				KjYearBegin.Value=KjYearEnd.Value;
				PeriodBegin.Value=PeriodEnd.Value;
			}
		}

		private void Money_TextChangedLeave(object sender, EventArgs e)
		{
			MyInputText edited=(MyInputText)sender;

			MyInputText MoneyEndBegin=((MyInputText)FindControl("MoneyEndBegin"));
			string sBegin=MoneyEndBegin.TextBoxText.Trim();

			MyInputText MoneyEndEnd=((MyInputText)FindControl("MoneyEndEnd"));
			string sEnd=MoneyEndEnd.TextBoxText.Trim();

			// Text that is not a number (an emptied box, say) leaves both boxes as they are; 确定
			// still refuses an empty one.
			decimal dBegin, dEnd;
			if(!decimal.TryParse(sBegin, out dBegin) || !decimal.TryParse(sEnd, out dEnd))
				return;

			// An end balance of zero is treated as no upper bound, so the begin value is left as
			// it is.
			if(edited.Name=="MoneyEndBegin" && dEnd!=0)
			{
				// For example, with begin 500 and end 200, editing the begin box sets the end to
				// 500. The text is copied as typed, not reformatted.
				if(dBegin>dEnd)
					MoneyEndEnd.Text=MoneyEndBegin.Text;
			}

			// This mirrors the begin case: editing the end box to 200 while the begin holds 500
			// sets the begin box to 200.
			if(edited.Name=="MoneyEndEnd" && dEnd!=0)
			{
				if(dBegin>dEnd)
					MoneyEndBegin.Text=MoneyEndEnd.Text;
			}
		}
	}
}
