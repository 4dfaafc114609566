/*
 * Checks that the picker control, built with its owning form and added to that form's controls,
 * leaves the form's text as set, returns each DateTime it is given, and keeps its size when only
 * its location is moved.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace PrimeLog.Tests
{
    public class DateTimeControlTests
    {
        [Fact]
        public void PickerKeepsItsDateTimeSizeAndLocation()
        {
            using (Form form = new Form { Text = "Readings" })
            {
                DalleRex.DateTimeControl.DateTimeControl picker = new DalleRex.DateTimeControl.DateTimeControl(form);
                form.Controls.Add(picker);
                Assert.Equal("Readings", form.Text);

                picker.DateTime = new DateTime(2026, 3, 14, 9, 26, 53);
                Assert.Equal(new DateTime(2026, 3, 14, 9, 26, 53), picker.DateTime);
                // This second value carries 250 milliseconds, so the round trip must keep
                // sub-second parts as well as whole seconds.
                picker.DateTime = new DateTime(2027, 12, 31, 23, 59, 58, 250);
                Assert.Equal(new DateTime(2027, 12, 31, 23, 59, 58, 250), picker.DateTime);

                picker.Location = new Point(40, 25);
                picker.Size = new Size(160, 24);
                Assert.Equal(new Size(160, 24), picker.Size);
                Assert.Equal(new Point(40, 25), picker.Location);
                picker.Location = new Point(10, 70);
                Assert.Equal(new Size(160, 24), picker.Size);
                Assert.Equal(new Point(10, 70), picker.Location);
            }
        }
    }
}
