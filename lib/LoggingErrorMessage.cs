using System;
using System.IO;

namespace LoggingErrorMessage
{
    public class LoggingErrorMessage
    {
        // Appends a dated line to the day's log file in folder
        public static void WriteErrorLog(string folder, string formName, string functionName, string message)
        {
            // Does nothing when the folder exists; it is needed because AppendAllText throws on a
            // missing folder.
            Directory.CreateDirectory(folder);
            File.AppendAllText(Path.Combine(folder, "ErrorLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + formName + " " + functionName + ": " + message + Environment.NewLine);
        }
    }
}
