using IXVEVO.TouchpadGestureCore;
using Newtonsoft.Json;
using System.IO;

namespace IXVEVO.TouchpadGesture.AppData
{
    /// <summary>
    /// Keeps the record as JSON in one file beside the log.
    /// </summary>
    public static class TouchpadGestureStorageDataHelper
    {
        static string FilePath => Path.Combine(LogHelper.Folder, "AppData.json");

        /// <summary>
        /// The defaults when nothing is saved yet.
        /// </summary>
        public static TouchpadGestureAppData GetAppData()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<TouchpadGestureAppData>(File.ReadAllText(FilePath)) : new TouchpadGestureAppData();
        }

        public static void SetAppData(TouchpadGestureAppData data)
        {
            Directory.CreateDirectory(LogHelper.Folder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data));
        }
    }
}
