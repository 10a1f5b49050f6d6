/*
 * Appends timestamped lines to a log file, keeping a line only when its level is at most LogLevel,
 * so LogLevel 1 passes levels 0 and 1.
 */
using Microsoft.VisualBasic;
using System.IO;

namespace com.renreto.thermfw.dotnet.crr.logger {
    public class Logger {
        public string LogPath { get; set; }
        public int LogLevel { get; set; }

        // A line of level <= LogLevel is appended to the log
        public void Log(int level, string msg) {
            if (level <= LogLevel) {
                WriteOut("[" + DateAndTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + msg + "\r\n");
            }
        }

        public void WriteOut(string text) {
            // The lock on this instance stops concurrent WriteOut calls on the same logger from
            // appending at once.
            lock (this) {
                File.AppendAllText(LogPath, text);
            }
        }
    }
}
