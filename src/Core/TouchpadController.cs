using Microsoft.Win32.SafeHandles;
using System;
using System.IO;

namespace IXVEVO.TouchpadGestureCore
{
    /// <summary>
    /// Reaches the touchpad through the device path that TOUCHPAD_DEVICE names. Its report is its
    /// first 3 bytes: the scroll gesture (0 off, 1 on), the most contacts it tracks, its pad type.
    /// </summary>
    public static class TouchpadController
    {
        /// <summary>
        /// Null when TOUCHPAD_DEVICE is unset or names no such path.
        /// </summary>
        public static SafeFileHandle GetSupportTouchpadHandle()
        {
            string path = Environment.GetEnvironmentVariable("TOUCHPAD_DEVICE");
            return File.Exists(path) ? File.OpenHandle(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite) : null;
        }

        /// <summary>
        /// False when the touchpad gives no report, a null handle included.
        /// </summary>
        public static bool GetStatus(SafeFileHandle handle, out bool isOn)
        {
            byte[] report = ReadReport(handle);
            isOn = report != null && report[0] != 0;
            return report != null;
        }

        /// <summary>
        /// Writes the state only to a touchpad that gives its report.
        /// </summary>
        public static bool SetStatus(SafeFileHandle handle, bool enable)
        {
            if (ReadReport(handle) == null)
            {
                return false;
            }
            RandomAccess.Write(handle, new byte[] { (byte)(enable ? 1 : 0) }, 0);
            return true;
        }

        /// <summary>
        /// The 3-byte report, or null when there is no handle or fewer bytes.
        /// </summary>
        internal static byte[] ReadReport(SafeFileHandle handle)
        {
            if (handle == null)
            {
                return null;
            }
            byte[] report = new byte[3];
            return RandomAccess.Read(handle, report, 0) == report.Length ? report : null;
        }
    }
}
