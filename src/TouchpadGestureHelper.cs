/*
 * Serves touchpad scroll-gesture requests arriving over a Windows app-service connection and keeps
 * the chosen on/off setting in storage. PayloadHelper decodes each request, which is then
 * dispatched on its subCommand and answered through TouchpadController. Each operation opens and
 * disposes its own device handle, and any reply is encoded back into a ValueSet. Initialize
 * reapplies the stored setting to the hardware, and a successful set request writes the new
 * setting to storage, so the two stay in agreement. Errors are logged and turned into false
 * results or an empty reply rather than thrown.
 */
using IXVEVO.TouchpadGesture.AppData;
using IXVEVO.TouchpadGestureCore;
using Newtonsoft.Json;
using System;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace IXVEVO.TouchpadGesture
{
    public class TouchpadGestureHelper
    {
        #region Singleton pattern

        private static readonly Lazy<TouchpadGestureHelper>
            lazy = new Lazy<TouchpadGestureHelper>
            (() => new TouchpadGestureHelper());

        public static TouchpadGestureHelper Instance { get { return lazy.Value; } }

        #endregion // Singleton pattern

        /// <summary>
        /// Replaced by the sender of each incoming request, so it holds the most recently used
        /// connection.
        /// </summary>
        public AppServiceConnection AppServiceConnection;

        class ScrollGestureStatusResult
        {
            public bool Success { get; set; }
            public bool Status { get; set; }
        }

        public void Initialize()
        {
            try
            {
                LogHelper.WriteLog($"IXVEVO.TouchpadGesture Initialize => Recover start...");

                //Recover App data
                TouchpadGestureAppData data = TouchpadGestureStorageDataHelper.GetAppData();
                // Pushes the stored setting to the device; a failure is only logged, and the
                // stored value is left as it was.
                bool success = SetScrollGestureStatus(data.isTouchpadGestureOn);
                LogHelper.WriteLog($"IXVEVO.TouchpadGesture Initialize => Recover to {data.isTouchpadGestureOn}, success = {success}");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}");
            }
        }

        public async void HandleConnectionRequestReceived(AppServiceConnection sender, AppServiceRequestReceivedEventArgs args)
        {
            AppServiceConnection = sender;

            // The whole body sits in the try because an async void method has no task through
            // which a caller could observe an exception.
            try
            {
                ValueSet message = args.Request.Message;

                // Return the data to the caller.
                await args.Request.SendResponseAsync(Instance.AppServiceRequestHandler(message));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.Message, LogType.ERROR);
            }
        }

        ValueSet AppServiceRequestHandler(ValueSet message)
        {
            try
            {
                (string subCommand, string jsonString) = PayloadHelper.PayloadParser(message);

                LogHelper.WriteLog("Recieve: subCommand = " + subCommand + ", value = " + jsonString);
                ValueSet response = new ValueSet();

                // Unknown subCommands fall through with the empty ValueSet. The set command does
                // too, so its reply carries no data and no confirmation of the result.
                switch (subCommand)
                {
                    case TouchpadGestureCmd._GetTouchpadParams:
                        response = PayloadHelper.PayloadCreator(TouchpadGestureCmd._GetTouchpadParams, JsonConvert.SerializeObject(TouchpadCapabilityHelper.GetTouchpadParams()));
                        break;
                    case TouchpadGestureCmd._CheckIsSupport:
                        response = PayloadHelper.PayloadCreator(TouchpadGestureCmd._CheckIsSupport, JsonConvert.SerializeObject(CheckSupport()));
                        break;
                    case TouchpadGestureCmd._GetScrollGestureStatus:
                        response = PayloadHelper.PayloadCreator(TouchpadGestureCmd._GetScrollGestureStatus, JsonConvert.SerializeObject(GetScrollGestureStatus()));
                        break;
                    case TouchpadGestureCmd._SetScrollGestureStatus:
                        // The payload is JSON text such as true or false.
                        bool status = JsonConvert.DeserializeObject<bool>(jsonString);
                        if (SetScrollGestureStatus(status))
                        {
                            LogHelper.WriteLog("SetScrollGestureStatus => " + (status == false ? "Off" : "On") + " Success");

                            // Only a change the device accepted is stored, so a setting the device
                            // rejected does not replace the stored one.
                            UpdateTouchpadGestureOnOffAppData(status);
                        }
                        break;
                    default:
                        break;
                }

                return response;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}", LogType.ERROR);
                return new ValueSet();
            }
        }

        bool CheckSupport()
        {
            bool isTouchpadFound = false;
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = null;
            try
            {
                handle = TouchpadController.GetSupportTouchpadHandle();
                bool isTouchpadReported = TouchpadController.GetStatus(handle, out _);
                // Both a handle and a true report from GetStatus are needed; if either call
                // throws, the result stays false.
                isTouchpadFound = (handle != null) && isTouchpadReported;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}");
            }
            finally
            {
                // Each operation opens its own handle and releases it here, even after an
                // exception, so no handle outlives the call.
                handle?.Dispose();
            }

            return isTouchpadFound;
        }

        ScrollGestureStatusResult GetScrollGestureStatus()
        {
            bool isTouchpadFound = false;
            bool status = false;
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = null;
            try
            {
                handle = TouchpadController.GetSupportTouchpadHandle();
                // Success is GetStatus's return value and Status its out value; if a call throws,
                // both stay false.
                isTouchpadFound = TouchpadController.GetStatus(handle, out status);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}");
            }
            finally
            {
                handle?.Dispose();
            }

            // Json.NET writes this as an object with Success and Status properties.
            return new ScrollGestureStatusResult() { Success = isTouchpadFound, Status = status };
        }

        bool SetScrollGestureStatus(bool enable)
        {
            bool isSuccess = false;
            Microsoft.Win32.SafeHandles.SafeFileHandle handle = null;
            try
            {
                handle = TouchpadController.GetSupportTouchpadHandle();
                isSuccess = TouchpadController.SetStatus(handle, enable);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}");
            }
            finally
            {
                handle?.Dispose();
            }
            return isSuccess;
        }

        void UpdateTouchpadGestureOnOffAppData(bool isOn)
        {
            try
            {
                // Reads the whole stored record and writes it back with only this field changed,
                // so the record's other values are kept.
                TouchpadGestureAppData touchpadGestureAppData = TouchpadGestureStorageDataHelper.GetAppData();
                touchpadGestureAppData.isTouchpadGestureOn = isOn;
                TouchpadGestureStorageDataHelper.SetAppData(touchpadGestureAppData);
                LogHelper.WriteLog($"UpdateTouchpadGestureOnOffAppData => {isOn}");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($@"{ex}");
            }
        }
    }
}
