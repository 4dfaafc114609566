using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DalleRex.CommonLib
{
	/// <summary>
	/// A small dialog that asks the user for a number.
	/// </summary>
	public class DoubleValue : Form
	{
		private readonly Label m_lblPrompt = new Label { Location = new Point(12, 12), Size = new Size(276, 20) };
		private readonly TextBox m_txtValue = new TextBox { Location = new Point(12, 38), Size = new Size(276, 20) };

		public DoubleValue()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 100);
			MinimizeBox = MaximizeBox = false;
			Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(122, 66) };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(208, 66) };
			Controls.AddRange(new Control[] { m_lblPrompt, m_txtValue, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		public string Prompt
		{
			get { return m_lblPrompt.Text; }
			set { m_lblPrompt.Text = value; }
		}

		/// <summary>
		/// The number entered (0 when the text is not a number).
		/// </summary>
		public double Value
		{
			get
			{
				double dblValue;
				return double.TryParse(m_txtValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dblValue) ? dblValue : 0;
			}
		}
	}
}
