/*
 * Reads the touchpad's contact count and pad type from its 3-byte report. It opens the device
 * handle, reads the report, and disposes the handle.
 */
using Microsoft.Win32.SafeHandles;
using System;

namespace IXVEVO.TouchpadGestureCore
{
    public static class TouchpadCapabilityHelper
    {
        /// <summary>
        /// A new instance is Success false with zeros, which is the answer when nothing is read.
        /// </summary>
        public class TouchpadParamsResult
        {
            public bool Success { get; set; }
            public int MaxContactCount { get; set; }
            public int PadType { get; set; }
        }

        /// <summary>
        /// Success is false, with zeros, when no touchpad answers; the handle is disposed on every
        /// path.
        /// </summary>
        public static TouchpadParamsResult GetTouchpadParams()
        {
            TouchpadParamsResult result = new TouchpadParamsResult();
            SafeFileHandle handle = null;
            try
            {
                handle = TouchpadController.GetSupportTouchpadHandle();
                byte[] report = TouchpadController.ReadReport(handle);
                if (report != null)
                {
                    // Byte 0, the gesture state, is left out; a report of {1,5,2} gives
                    // MaxContactCount 5 and PadType 2.
                    result = new TouchpadParamsResult() { Success = true, MaxContactCount = report[1], PadType = report[2] };
                }
            }
            catch (Exception ex)
            {
                // The result stays at its default, so callers see Success false and not the
                // exception.
                LogHelper.WriteLog($@"{ex}");
            }
            finally
            {
                handle?.Dispose();
            }

            return result;
        }
    }
}
