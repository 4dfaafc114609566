/*
 * Declares the native calls and interop structs used for window work: creating, finding,
 * positioning and destroying windows and sending them messages. The calls go straight through
 * P/Invoke to the Windows CE libraries Coredll and Commctrl, so every handle and buffer passed
 * must follow the native API's rules. SystemTime carries dates across that boundary and converts
 * to and from DateTime.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;


#pragma warning disable 1591

namespace DalleRex.DateTimeControl
{
    internal class Win32
    {
        #region Structs

        /// <summary>
        /// Mirrors the native SYSTEMTIME layout: eight 16-bit fields in this exact order.
        /// Reordering or retyping them breaks the marshalled struct.
        /// </summary>
        public struct SystemTime
        {
            private ushort _year;
            private ushort _month;
            private ushort _dayOfWeek;
            private ushort _day;
            private ushort _hour;
            private ushort _minute;
            private ushort _second;
            private ushort _milliseconds;

            /// <summary>
            /// This conversion is implicit but can still throw: DateTime rejects a zero year, month
            /// or day, which is what a default SystemTime holds. _dayOfWeek is ignored here.
            /// </summary>
            public static implicit operator DateTime(SystemTime systemTime)
            {
                return new DateTime(systemTime._year, systemTime._month, systemTime._day, systemTime._hour,
                    systemTime._minute, systemTime._second, systemTime._milliseconds);
            }

            /// <summary>
            /// DayOfWeek counts from Sunday as 0, the same scheme SYSTEMTIME uses, so the cast
            /// keeps the weekday. Ticks below one millisecond are dropped.
            /// </summary>
            public static explicit operator SystemTime(DateTime dateTime)
            {
                return new SystemTime
                {
                   _year        = (ushort) dateTime.Year,
                   _month       = (ushort) dateTime.Month,
                   _dayOfWeek   = (ushort) dateTime.DayOfWeek,
                   _day         = (ushort) dateTime.Day,
                   _hour        = (ushort) dateTime.Hour,
                   _minute      = (ushort) dateTime.Minute,
                   _second      = (ushort) dateTime.Second,
                    _milliseconds = (ushort) dateTime.Millisecond
                };
            }
        }
        
        /// <summary>
        /// Before InitCommonControlsEx is called, dwSize must hold this struct's size in bytes (8),
        /// and dwICC the flags of the control classes to register.
        /// </summary>
        public struct InitCommonControlsExType
        {
            public int dwSize;
            public int dwICC;
        }
        #endregion

        #region Method Calls
        [DllImport("Coredll")]
        public static extern int DestroyWindow(IntPtr hWnd);

        /// <summary>
        /// cch counts UTF-16 characters, so lpString needs at least twice cch bytes.
        /// </summary>
        [DllImport("Coredll", EntryPoint = "GetWindowTextW")]
        public static extern int GetWindowText(IntPtr hWnd, byte[] lpString, int cch);

        [DllImport("Coredll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, int wCmd);
        
        [DllImport("Coredll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("Coredll")]
        public static extern IntPtr FindWindow(String className, String windowName);

        [DllImport("Coredll")]
        public static extern bool SetWindowPos(
            IntPtr hWnd,                    // window handle
            IntPtr hWndInsertAfter,         // placement-order handle
            int x,                          // horizontal position
            int y,                          // vertical position
            int cx,                         // width
            int cy,                         // height
            uint uFlags);   // window-positioning options

        /// <summary>
        /// The ref passes a pointer to the struct, so messages that fill in a SYSTEMTIME write
        /// their result back into lParam.
        /// </summary>
        [DllImport("Coredll", EntryPoint = "SendMessageW")]
        public static extern int SendMessageSystemTime(
            IntPtr hWnd,
            uint Msg,
            int wParam,
            ref SystemTime lParam);

        [DllImport("CoreDll")]
        public static extern IntPtr CreateWindowEx(
            int        dwExStyle,
            string     lpClassName,         // pointer to registered class name
            string     lpWindowName,        // pointer to window name            
            uint       dwStyle,             // window style
            int        x,                   // horizontal position of window
            int        y,                   // vertical position of window
            int        nWidth,              // window width
            int        nHeight,             // window height
            IntPtr     hWndParent,          // handle to parent or owner window
            int        hMenu,               // menu handle or child-window identifier
            int        hInstance,           // handle to application instance
            Byte[]     lpParam              // pointer to window-creation data
            );

#pragma warning restore 1591

        /// <summary>
        /// The four ints arrive in RECT order. X and Y hold left and top, while Width and Height
        /// hold the right and bottom edges, not a size.
        /// </summary>
        [DllImport("Coredll")]
        public static extern bool GetWindowRect(
            IntPtr hWnd,
            out Rectangle rect);

        /// <summary>
        /// init.dwSize must be set first. Returns false when the requested classes could not be
        /// registered.
        /// </summary>
        [DllImport("Commctrl")]
        public static extern bool InitCommonControlsEx(ref InitCommonControlsExType init);
        
        #endregion
    }
}
