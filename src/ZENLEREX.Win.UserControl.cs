/*
 * Provides thin WinForms subclasses for the style-driven inputs. The combo is drop-down-only, and
 * its Value reads and writes SelectedValue as text, giving "" when nothing is selected. The
 * checkbox and numeric box add no members. The text box raises TextChangedLeave when focus leaves
 * with text that differs from what it held on entry.
 */
using System;
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 下拉输入框，Value 为选中项的代码
	/// </summary>
	public class InputComboBox : ComboBox
	{
		public InputComboBox()
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public string Value
		{
			get { return this.SelectedValue == null ? "" : this.SelectedValue.ToString(); }
			set { this.SelectedValue = value; }
		}
	}

	/// <summary>
	/// 复选输入框
	/// </summary>
	public class InputCheckBox : CheckBox
	{
	}

	/// <summary>
	/// 文本输入框，离开时文本有变化则触发 TextChangedLeave
	/// </summary>
	public class MyInputText : TextBox
	{
		private string sEnterText;
		public event EventHandler TextChangedLeave;

		public string TextBoxText
		{
			get { return this.Text; }
		}

		protected override void OnEnter(EventArgs e)
		{
			this.sEnterText = this.Text;
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (this.Text != this.sEnterText && this.TextChangedLeave != null)
				this.TextChangedLeave(this, e);
		}
	}

	/// <summary>
	/// 数字输入框
	/// </summary>
	public class HNumericUpDown : NumericUpDown
	{
	}
}
