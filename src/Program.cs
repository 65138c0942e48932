using System.Threading.Tasks;
using Windows.ApplicationModel.AppService;

namespace IXVEVO.TouchpadGesture
{
    class Program
    {
        /// <summary>
        /// Recovers the saved choice, then answers the app's requests until the connection closes.
        /// </summary>
        static async Task Main()
        {
            TouchpadGestureHelper.Instance.Initialize();

            TaskCompletionSource<bool> closed = new TaskCompletionSource<bool>();
            AppServiceConnection connection = new AppServiceConnection();
            connection.RequestReceived += TouchpadGestureHelper.Instance.HandleConnectionRequestReceived;
            connection.ServiceClosed += (sender, args) => closed.TrySetResult(true);
            await connection.OpenAsync();
            await closed.Task;
        }
    }
}
