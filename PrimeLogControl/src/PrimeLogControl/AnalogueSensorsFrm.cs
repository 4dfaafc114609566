using System.Drawing;
using System.Windows.Forms;
using DalleRex.PrimeLogControl.Sensors;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// The dialog in which the user picks the sensor fitted to an analogue channel.
	/// </summary>
	public class AnalogueSensorsFrm : Form
	{
		private readonly ListBox m_lstSensors = new ListBox();

		public AnalogueSensorsFrm(int a_intChannel)
		{
			m_lstSensors.Location = new Point(12, 12);
			m_lstSensors.Size = new Size(336, 200);
			Text = "Analogue " + a_intChannel + " sensor";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 260);
			MinimizeBox = MaximizeBox = false;
			// The list shows every entry of PLUtility.Instance.AnalogueSensor, in the order given
			// there.
			m_lstSensors.Items.AddRange(PLUtility.Instance.AnalogueSensor);
			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(182, 224);
			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(268, 224);
			Controls.AddRange(new Control[] { m_lstSensors, btnOK, btnCancel });
			// Enter and Esc close the dialog with OK or Cancel through these buttons' DialogResult
			// values.
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// The sensor picked, or null when the dialog was cancelled or nothing was picked.
		/// </summary>
		public sAnalogueSensor Sensor
		{
			// Only a dialog closed with OK returns a sensor. The as cast gives null when nothing
			// is selected or the selected item is not an sAnalogueSensor.
			get { return DialogResult == DialogResult.OK ? m_lstSensors.SelectedItem as sAnalogueSensor : null; }
		}
	}
}
