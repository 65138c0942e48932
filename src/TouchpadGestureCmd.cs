/*
 * Holds the subCommand names the app-service handler switches on. Each is the namespace prefix
 * plus the command name, so both ends of the connection must use identical strings.
 */
namespace IXVEVO.TouchpadGesture
{
    public class TouchpadGestureCmd
    {
        //Store Command Name
        private const string _prefix = "IXVEVO.TouchpadGesture.";
        public const string _GetTouchpadParams = _prefix + "_GetTouchpadParams";
        public const string _CheckIsSupport = _prefix + "_CheckIsSupport";

        // Scroll Gesture 
        public const string _GetScrollGestureStatus = _prefix + "_GetScrollGestureStatus";
        public const string _SetScrollGestureStatus = _prefix + "_SetScrollGestureStatus";
    }
}
