using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace gma.System.Windows
{
    /// <summary>
    /// A global low-level mouse hook: from construction until Stop, every mouse move and button
    /// press anywhere on the desktop raises OnMouseActivity with the screen position. Moves carry
    /// no button.
    /// </summary>
    public class UserActivityHook
    {
        private const int WH_MOUSE_LL = 14;
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_MBUTTONDOWN = 0x207;

        private delegate global::System.IntPtr HookProc(int nCode, global::System.IntPtr wParam, global::System.IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct MouseLowLevelHook
        {
            public int X;
            public int Y;
            public int MouseData;
            public int Flags;
            public int Time;
            public global::System.IntPtr ExtraInfo;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern global::System.IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, global::System.IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(global::System.IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern global::System.IntPtr CallNextHookEx(global::System.IntPtr hhk, int nCode, global::System.IntPtr wParam, global::System.IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern global::System.IntPtr GetModuleHandle(string lpModuleName);

        // Kept in a field so that the collector does not free the callback while it is hooked.
        private readonly HookProc hookProc;
        private global::System.IntPtr hook;

        public event MouseEventHandler OnMouseActivity;

        public UserActivityHook()
        {
            hookProc = MouseHookProc;
            hook = SetWindowsHookEx(WH_MOUSE_LL, hookProc, GetModuleHandle(null), 0);
            if (hook == global::System.IntPtr.Zero)
            {
                throw new global::System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        public void Stop()
        {
            if (hook != global::System.IntPtr.Zero)
            {
                UnhookWindowsHookEx(hook);
                hook = global::System.IntPtr.Zero;
            }
        }

        private global::System.IntPtr MouseHookProc(int nCode, global::System.IntPtr wParam, global::System.IntPtr lParam)
        {
            var handler = OnMouseActivity;
            if (nCode >= 0 && handler != null)
            {
                var data = (MouseLowLevelHook)Marshal.PtrToStructure(lParam, typeof(MouseLowLevelHook));
                MouseButtons? button = null;
                switch (wParam.ToInt32())
                {
                    case WM_MOUSEMOVE:
                        button = MouseButtons.None;
                        break;
                    case WM_LBUTTONDOWN:
                        button = MouseButtons.Left;
                        break;
                    case WM_RBUTTONDOWN:
                        button = MouseButtons.Right;
                        break;
                    case WM_MBUTTONDOWN:
                        button = MouseButtons.Middle;
                        break;
                }

                if (button.HasValue)
                {
                    handler(this, new MouseEventArgs(button.Value, button.Value == MouseButtons.None ? 0 : 1, data.X, data.Y, 0));
                }
            }

            return CallNextHookEx(hook, nCode, wParam, lParam);
        }
    }
}
