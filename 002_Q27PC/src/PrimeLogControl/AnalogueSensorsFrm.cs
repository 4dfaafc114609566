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
		private readonly ListBox m_lstSensors = new ListBox { Location = new Point(12, 12), Size = new Size(336, 200) };

		public AnalogueSensorsFrm(int a_intChannel)
		{
			Text = "Analogue " + a_intChannel + " sensor";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 260);
			MinimizeBox = MaximizeBox = false;
			m_lstSensors.Items.AddRange(PLUtility.Instance.AnalogueSensor);
			Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(182, 224) };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(268, 224) };
			Controls.AddRange(new Control[] { m_lstSensors, btnOK, btnCancel });
			AcceptButton = btnOK;
			CancelButton = btnCancel;
		}

		/// <summary>
		/// The sensor picked, or null when the dialog was cancelled or nothing was picked.
		/// </summary>
		public sAnalogueSensor Sensor
		{
			get { return DialogResult == DialogResult.OK ? m_lstSensors.SelectedItem as sAnalogueSensor : null; }
		}
	}
}
