using System;
using System.IO;

namespace IXVEVO.TouchpadGestureCore
{
    public enum LogType
    {
        INFO,
        ERROR
    }

    public static class LogHelper
    {
        /// <summary>
        /// Local application data, IXVEVO/TouchpadGesture/: the log and the saved app data.
        /// </summary>
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IXVEVO", "TouchpadGesture");

        public static void WriteLog(string message)
        {
            WriteLog(message, LogType.INFO);
        }

        /// <summary>
        /// Never writes to standard output, where the replies go; a line that can't be written is
        /// dropped, since this is called from catch blocks.
        /// </summary>
        public static void WriteLog(string message, LogType type)
        {
            try
            {
                Directory.CreateDirectory(Folder);
                File.AppendAllText(Path.Combine(Folder, "TouchpadGesture.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{type}] {message}{Environment.NewLine}");
            }
            catch (Exception)
            {
            }
        }
    }
}
