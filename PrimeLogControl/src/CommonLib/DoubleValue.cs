/*
 * A fixed-size modal prompt with a label, a text box and OK and Cancel buttons. The caller sets
 * Prompt, shows the form and reads Value, which parses the box's text in the user's current
 * culture.
 */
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
		private readonly Label m_lblPrompt = new Label();
		private readonly TextBox m_txtValue = new TextBox();

		public DoubleValue()
		{
			m_lblPrompt.Location = new Point(12, 12);
			m_lblPrompt.Size = new Size(276, 20);
			m_txtValue.Location = new Point(12, 38);
			m_txtValue.Size = new Size(276, 20);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 100);
			MinimizeBox = MaximizeBox = false;
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(122, 66);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(208, 66);
			Controls.AddRange(new Control[] { m_lblPrompt, m_txtValue, btnOK, btnCancel });
			// Because the buttons have their DialogResult set, Enter and Esc close a dialog shown
			// with ShowDialog as OK or Cancel.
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
				// NumberStyles.Float takes no group separators, so "1,000" in an English culture
				// yields 0.
				return double.TryParse(m_txtValue.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out dblValue) ? dblValue : 0;
			}
		}
	}
}
