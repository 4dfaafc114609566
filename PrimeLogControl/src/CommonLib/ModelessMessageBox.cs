/*
 * Builds a small fixed-size dialog form at run time: a label for the text, then one button per
 * result that the chosen button set allows, and returns whatever ShowDialog reports. The shorter
 * overloads pass no owner, so the form is centred on the screen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DalleRex.CommonLib
{
	/// <summary>
	/// A message box the calling code waits on: it shows the message with the buttons asked for and returns
	/// the button the user pressed. It is an ordinary form, so it is found in Application.OpenForms.
	/// </summary>
	public static class ModelessMessageBox
	{
		public static DialogResult Show(string a_strText)
		{
			return Show(null, a_strText, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult Show(string a_strText, string a_strCaption, MessageBoxButtons a_enButtons, MessageBoxIcon a_enIcon, MessageBoxDefaultButton a_enDefaultButton)
		{
			return Show(null, a_strText, a_strCaption, a_enButtons, a_enIcon, a_enDefaultButton);
		}

		public static DialogResult Show(IWin32Window a_objOwner, string a_strText, string a_strCaption, MessageBoxButtons a_enButtons, MessageBoxIcon a_enIcon, MessageBoxDefaultButton a_enDefaultButton)
		{
			using (Form objForm = new Form())
			{
				objForm.Text = a_strCaption;
				objForm.FormBorderStyle = FormBorderStyle.FixedDialog;
				objForm.StartPosition = FormStartPosition.CenterScreen;
				objForm.ClientSize = new Size(360, 120);
				objForm.MinimizeBox = objForm.MaximizeBox = false;
				Label objLabel = new Label();
				objLabel.Text = a_strText;
				objLabel.Location = new Point(12, 12);
				objLabel.Size = new Size(336, 60);
				objForm.Controls.Add(objLabel);

				DialogResult[] enResults = Results(a_enButtons);
				for (int i = 0; i < enResults.Length; i++)
				{
					Button objButton = new Button();
					// The caption is the enum name, so a YesNo box shows the buttons "Yes" and
					// "No".
					objButton.Text = enResults[i].ToString();
					objButton.DialogResult = enResults[i];
					objButton.Size = new Size(80, 26);
					// The buttons are right-aligned in 90-pixel slots. With three buttons in the
					// 360-pixel width, they start at 90, 180 and 270, and the last one ends at
					// 350.
					objButton.Location = new Point(objForm.ClientSize.Width - (enResults.Length - i) * 90, 84);
					objForm.Controls.Add(objButton);
					// Button1, Button2 and Button3 are 0, 0x100 and 0x200, so this gives index 0,
					// 1 or 2. If the index is past the last button, no accept button is set.
					if (i == (int)a_enDefaultButton / 0x100)
					{
						objForm.AcceptButton = objButton;
					}
				}
				// Returns the pressed button's DialogResult. Closing the form without pressing a
				// button yields Cancel.
				return objForm.ShowDialog(a_objOwner);
			}
		}

		private static DialogResult[] Results(MessageBoxButtons a_enButtons)
		{
			switch (a_enButtons)
			{
				case MessageBoxButtons.OKCancel:
					return new[] { DialogResult.OK, DialogResult.Cancel };
				case MessageBoxButtons.AbortRetryIgnore:
					return new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
				case MessageBoxButtons.YesNoCancel:
					return new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
				case MessageBoxButtons.YesNo:
					return new[] { DialogResult.Yes, DialogResult.No };
				case MessageBoxButtons.RetryCancel:
					return new[] { DialogResult.Retry, DialogResult.Cancel };
				// Covers MessageBoxButtons.OK and any value not listed above.
				default:
					return new[] { DialogResult.OK };
			}
		}
	}
}
