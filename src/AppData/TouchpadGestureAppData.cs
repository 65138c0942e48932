namespace IXVEVO.TouchpadGesture.AppData
{
    public class TouchpadGestureAppData
    {
        /// <summary>
        /// The scroll gesture is on until the user turns it off.
        /// </summary>
        public bool isTouchpadGestureOn { get; set; } = true;
    }
}
