/*
 * Calls the helper's request handler directly against a temporary folder for local app data and a
 * 3-byte file as the touchpad device. Each test then checks the JSON reply written to standard
 * output, the device file's bytes and the saved record. Each case covers one subcommand or one
 * parsing edge.
 */
using IXVEVO.TouchpadGesture.AppData;
using Newtonsoft.Json;
using System;
using System.IO;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;
using Xunit;

namespace IXVEVO.TouchpadGesture.Tests
{
    /// <summary>
    /// Each test has its own local application data folder and touchpad file.
    /// </summary>
    public class TouchpadGestureHelperTests
    {
        readonly string touchpad;

        public TouchpadGestureHelperTests()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            touchpad = Path.Combine(folder, "touchpad");
            // On Linux, .NET takes LocalApplicationData from XDG_DATA_HOME, so LogHelper.Folder,
            // the log and AppData.json fall under this test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("TOUCHPAD_DEVICE", touchpad);
            // Report {1,5,2}: gesture on, 5 contacts, pad type 2.
            File.WriteAllBytes(touchpad, new byte[] { 1, 5, 2 });
        }

        static ValueSet Send(ValueSet request)
        {
            StringWriter output = new StringWriter();
            // Replies are written to standard output, so capturing it here yields the reply. The
            // connection passed in is new, and its events are never raised.
            Console.SetOut(output);
            TouchpadGestureHelper.Instance.HandleConnectionRequestReceived(new AppServiceConnection(), new AppServiceRequestReceivedEventArgs(new AppServiceRequest(request)));
            return JsonConvert.DeserializeObject<ValueSet>(output.ToString());
        }

        /// <summary>
        /// Sends the request as the companion app builds it and gives the reply's value.
        /// </summary>
        static string Ask(string subCmd, string value = "")
        {
            return PayloadHelper.PayloadParser(Send(PayloadHelper.PayloadCreator(subCmd, value))).jsonString;
        }

        [Fact]
        public void CheckIsSupport_NeedsATouchpadThatReports()
        {
            Assert.Equal("true", Ask(TouchpadGestureCmd._CheckIsSupport));
            // Two bytes are short of the 3-byte report, so ReadReport gives null and support is
            // false.
            File.WriteAllBytes(touchpad, new byte[] { 1, 5 });
            Assert.Equal("false", Ask(TouchpadGestureCmd._CheckIsSupport));
            // With no file at that path the handle is null, which also reads as unsupported.
            Environment.SetEnvironmentVariable("TOUCHPAD_DEVICE", touchpad + ".missing");
            Assert.Equal("false", Ask(TouchpadGestureCmd._CheckIsSupport));
        }

        [Fact]
        public void GetTouchpadParams_GivesTheReport()
        {
            // The bytes {1,5,2} become 5 and 2, serialized in property order.
            Assert.Equal("{\"Success\":true,\"MaxContactCount\":5,\"PadType\":2}", Ask(TouchpadGestureCmd._GetTouchpadParams));
        }

        [Fact]
        public void GetScrollGestureStatus_GivesTheState()
        {
            File.WriteAllBytes(touchpad, new byte[] { 0, 5, 2 });
            Assert.Equal("{\"Success\":true,\"Status\":false}", Ask(TouchpadGestureCmd._GetScrollGestureStatus));
        }

        [Fact]
        public void SetScrollGestureStatus_ValueInPieces_TurnsOffAndSaves()
        {
            // The reply has no keys, yet the value with its 100 leading spaces still sets byte 0
            // to off and saves off.
            Assert.Empty(Send(PayloadHelper.PayloadCreator(TouchpadGestureCmd._SetScrollGestureStatus, new string(' ', 100) + "false")));
            Assert.Equal(0, File.ReadAllBytes(touchpad)[0]);
            Assert.False(TouchpadGestureStorageDataHelper.GetAppData().isTouchpadGestureOn);
        }

        [Fact]
        public void SetScrollGestureStatus_NotABoolean_ChangesNothing()
        {
            // Saving on first means only a wrongly accepted request could turn either the device
            // or the record off.
            TouchpadGestureStorageDataHelper.SetAppData(new TouchpadGestureAppData());
            Assert.Empty(Send(PayloadHelper.PayloadCreator(TouchpadGestureCmd._SetScrollGestureStatus, "off")));
            Assert.Equal(1, File.ReadAllBytes(touchpad)[0]);
            Assert.True(TouchpadGestureStorageDataHelper.GetAppData().isTouchpadGestureOn);
        }

        [Fact]
        public void Initialize_PutsBackTheSavedChoice()
        {
            // With no saved record, the default on is written over the device's off.
            File.WriteAllBytes(touchpad, new byte[] { 0, 5, 2 });
            TouchpadGestureHelper.Instance.Initialize();
            Assert.Equal(1, File.ReadAllBytes(touchpad)[0]);
            TouchpadGestureStorageDataHelper.SetAppData(new TouchpadGestureAppData() { isTouchpadGestureOn = false });
            TouchpadGestureHelper.Instance.Initialize();
            Assert.Equal(0, File.ReadAllBytes(touchpad)[0]);
        }

        [Fact]
        public void PayloadParser_MissingPiece_GivesEmptyValue()
        {
            ValueSet request = PayloadHelper.PayloadCreator(TouchpadGestureCmd._SetScrollGestureStatus, new string(' ', 130) + "false");
            // Dropping one piece of the split value makes the parser give an empty value, not the
            // part it still has.
            request.Remove("data1");
            Assert.Equal((TouchpadGestureCmd._SetScrollGestureStatus, ""), PayloadHelper.PayloadParser(request));
        }

        [Fact]
        public void UnknownSubCommand_GetsEmptyReply()
        {
            // An unmatched subcommand still gets a reply, as an object with no keys.
            Assert.Empty(Send(PayloadHelper.PayloadCreator("unknown", "")));
        }
    }
}
