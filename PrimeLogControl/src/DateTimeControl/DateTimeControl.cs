/*
 * Wraps a native common-controls date/time picker window inside a Windows Forms control. The
 * constructor finds a host window by its title, registers the date control classes and creates the
 * picker as a child of that host. The picker's handle is kept in one field, and every property
 * then works through it. Size and Location are read with GetWindowRect and written with
 * SetWindowPos, and DateTime moves values through a SystemTime struct with picker messages. These
 * properties hide the base ones, so they act on the native picker rather than on this control's
 * own window.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DalleRex.DateTimeControl
{
    public class DateTimeControl : Control
    {
        #region Constants

        /// <summary>
        /// Window class name of the picker; it is only available after InitCommonControlsEx has
        /// been called with ICC_DATE_CLASSES, which the constructor does before CreateWindowEx.
        /// </summary>
        const string DATETIMEPICK_CLASS = "SysDateTimePick32";
        const int ICC_DATE_CLASSES = 0x00000100;

        /// <summary>
        /// Color indexes for the picker's drop-down month calendar, used with DTM_SETMCCOLOR and
        /// DTM_GETMCCOLOR.
        /// </summary>
        const int MCSC_BACKGROUND = 0;   // the background color (between months)
        const int MCSC_TEXT = 1; // the dates
        const int MCSC_TITLEBK = 2;  // background of the title
        const int MCSC_TITLETEXT = 3;
        const int MCSC_MONTHBK = 4;  // background within the month cal
        const int MCSC_TRAILINGTEXT = 5; // the text color of header & trailing days

        const int DTS_SHORTDATEFORMAT = 0x0000;
        const int DTS_UPDOWN = 0x0001;
        const int DTS_SHOWNONE = 0x0002;
        const int DTS_LONGDATEFORMAT = 0x0004;
        const int DTS_TIMEFORMAT = 0x0009;
        const int DTS_APPCANPARSE = 0x0010;
        const int DTS_RIGHTALIGN = 0x0020;

        /// <summary>
        /// Picker messages are offsets from the common base 0x1000, and the calendar messages below
        /// reuse the same offsets, so the number alone does not say which control a message is
        /// meant for.
        /// </summary>
        const int DTM_GETSYSTEMTIME = 0x1000 + 1;
        const int DTM_SETSYSTEMTIME = 0x1000 + 2;
        const int DTM_GETRANGE = 0x1000 + 3;
        const int DTM_SETRANGE = 0x1000 + 4;
        const int DTM_SETFORMATA = 0x1000 + 5;
        const int DTM_SETFORMATW = 0x1000 + 50;
        const int DTM_SETMCCOLOR = 0x1000 + 6;
        const int DTM_GETMCCOLOR = 0x1000 + 7;
        const int DTM_GETMONTHCAL = 0x1000 + 8;
        const int DTM_SETMCFONT = 0x1000 + 9;
        const int DTM_GETMCFONT = 0x1000 + 10;

        const int MCM_GETCURSEL = (0x1000 + 1);
        const int MCM_SETCURSEL = (0x1000 + 2);
        const int MCM_GETMAXSELCOUNT = (0x1000 + 3);
        const int MCM_SETMAXSELCOUNT = (0x1000 + 4);
        const int MCM_GETSELRANGE = (0x1000 + 5);
        const int MCM_SETSELRANGE = (0x1000 + 6);
        const int MCM_GETMONTHRANGE = (0x1000 + 7);
        const int MCM_SETDAYSTATE = (0x1000 + 8);
        const int MCM_GETMINREQRECT = (0x1000 + 9);
        const int MCM_SETCOLOR = (0x1000 + 10);      // CLR -> int
        const int MCM_GETCOLOR = (0x1000 + 11);
        const int MCM_SETTODAY = (0x1000 + 12);
        const int MCM_GETTODAY = (0x1000 + 13);      // LPSYSTEMTIME
        const int MCM_HITTEST = (0x1000 + 14);       // PMCHITTESTINFO

        /// <summary>
        /// Window style bits are written in decimal; WS_CHILD, WS_VISIBLE and WS_BORDER are
        /// combined when the picker is created.
        /// </summary>
        const uint WS_POPUP = 2147483648;
        const uint WS_BORDER = 8388608;
        const uint WS_CHILD = 1073741824;
        const uint WS_VISIBLE = 268435456;

        const int SWP_NOSIZE = 0x0001;
        const int SWP_NOMOVE = 0x0002;
        const int SWP_NOZORDER = 0x0004;
        const int SWP_NOREDRAW = 0x0008;
        const int SWP_NOACTIVATE = 0x0010;
        const int SWP_FRAMECHANGED = 0x0020; /* The frame changed: send WM_NCCALCSIZE */
        const int SWP_SHOWWINDOW = 0x0040;
        const int SWP_HIDEWINDOW = 0x0080;
        const int SWP_NOCOPYBITS = 0x0100;
        const int SWP_NOOWNERZORDER = 0x0200;  /* Don't do owner Z ordering */

        const int GW_HWNDFIRST = 0;
        const int GW_HWNDLAST = 1;
        const int GW_HWNDNEXT = 2;
        const int GW_HWNDPREV = 3;
        const int GW_OWNER = 4;
        const int GW_CHILD = 5;
        #endregion

        #region Members

        /// <summary>
        /// Handle of the native picker window, which every property sends to; it is zero if
        /// CreateWindowEx failed.
        /// </summary>
        private IntPtr _hWnd;

        #endregion

        #region Constructor

        public DateTimeControl(Control control)
        {
            // Give the control a unique title so its window can be found.
            // The handle of that window will be used as 
            // the parent of the date/time picker window.
            string winName = control.Text;
            // FindWindow searches top-level windows by exact title, so the control must be a
            // top-level window and no other window may carry this title at that moment, or that
            // other window becomes the parent.
            control.Text = "DalleRex Date Time Control";
            IntPtr MainHwnd;
            MainHwnd = Win32.FindWindow(null, control.Text);

            // The original title is restored right after the lookup; the handle found stays valid.
            control.Text = winName;

            Win32.InitCommonControlsExType cmnCtrls = new Win32.InitCommonControlsExType();
            cmnCtrls.dwICC = ICC_DATE_CLASSES;
            cmnCtrls.dwSize = Marshal.SizeOf(cmnCtrls);
            // dwSize comes from the marshaled struct size. The picker is then created at this
            // control's Left, Top, Width and Height as they stand during construction, with the
            // found window as parent.
            Win32.InitCommonControlsEx(ref cmnCtrls);

            // Create the date/time picker window with a border.
            _hWnd = Win32.CreateWindowEx(0, DATETIMEPICK_CLASS,
                "", WS_CHILD | WS_VISIBLE | WS_BORDER,
                Left,
                Top,
                Width,
                Height,
                MainHwnd, 0, 0, null);
        }

        #endregion

        #region Public Methods

        public new System.Drawing.Size Size
        {
            get
            {
                System.Drawing.Rectangle rct;
                Win32.GetWindowRect(_hWnd, out rct);
                // Width minus Left and Height minus Top are used, so the filled rectangle's Width
                // and Height fields stand for the right and bottom edges; for example, Left 100
                // and a Width field of 300 yield a width of 200.
                return new System.Drawing.Size(rct.Width - rct.Left, rct.Height - rct.Top);
            }
            set
            {
                // With SWP_NOMOVE, SetWindowPos ignores the zero x and y, so only the size
                // changes.
                Win32.SetWindowPos(_hWnd, IntPtr.Zero, 0, 0,
                    value.Width,
                    value.Height,
                    SWP_NOMOVE);
            }
        }

        public new System.Drawing.Point Location
        {
            get
            {
                System.Drawing.Rectangle rct;
                Win32.GetWindowRect(_hWnd, out rct);
                // GetWindowRect reports screen coordinates, while the setter's SetWindowPos places
                // this child window relative to its parent's client area.
                return new System.Drawing.Point(rct.Left, rct.Top);
            }
            set
            {
                // SWP_NOSIZE keeps the current size, so the zero width and height are ignored.
                Win32.SetWindowPos(_hWnd, IntPtr.Zero, value.X, value.Y, 0, 0, SWP_NOSIZE);
            }
        }

        public System.DateTime DateTime
        {
            get
            {
                Win32.SystemTime st = new Win32.SystemTime();
                // The picker writes its shown date into st. Because DTS_SHOWNONE is not in the
                // creation style, the picker always holds a date.
                Win32.SendMessageSystemTime(_hWnd, DTM_GETSYSTEMTIME, 0, ref st);
                return (System.DateTime)st;
            }

            set
            {
                Win32.SystemTime st = (Win32.SystemTime)value;
                // wParam 0 tells the picker that st holds a valid date to display.
                Win32.SendMessageSystemTime(_hWnd, DTM_SETSYSTEMTIME, 0, ref st);
            }
        }
        #endregion
    }
}
