// Stand-in for the Windows app service channel and for the companion app on its far side, both of
// which exist only on Windows. Each line of standard input is one request from the app, a JSON
// object of the ValueSet's keys and string values; each reply goes to standard output as one JSON line.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Foundation.Collections
{
    public class ValueSet : Dictionary<string, object> { }
}

namespace Windows.ApplicationModel.AppService
{
    public class AppServiceConnection
    {
        public event TypedEventHandler<AppServiceConnection, AppServiceRequestReceivedEventArgs> RequestReceived;
        public event TypedEventHandler<AppServiceConnection, AppServiceClosedEventArgs> ServiceClosed;

        /// <summary>
        /// Reads the requests in the background; the end of the input closes the service.
        /// </summary>
        public Task OpenAsync()
        {
            Task.Run(() =>
            {
                try
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                    {
                        var request = new AppServiceRequest(JsonConvert.DeserializeObject<ValueSet>(line));
                        RequestReceived?.Invoke(this, new AppServiceRequestReceivedEventArgs(request));
                    }
                }
                finally
                {
                    ServiceClosed?.Invoke(this, new AppServiceClosedEventArgs());
                }
            });
            return Task.CompletedTask;
        }
    }

    public class AppServiceRequest
    {
        public AppServiceRequest(ValueSet message) { Message = message; }

        public ValueSet Message { get; }

        public Task SendResponseAsync(ValueSet message)
        {
            Console.Out.WriteLine(JsonConvert.SerializeObject(message));
            return Task.CompletedTask;
        }
    }

    public class AppServiceRequestReceivedEventArgs
    {
        public AppServiceRequestReceivedEventArgs(AppServiceRequest request) { Request = request; }

        public AppServiceRequest Request { get; }
    }

    public class AppServiceClosedEventArgs { }
}
