/*
 * Collects name/value pairs describing the machine and, when withServer is set, the server's port,
 * log settings and configuration path, then formats them as text. The pairs keep their insertion
 * order unless ToText is asked to sort them.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;

namespace com.renreto.thermfw.batch.Print.app {
    // Name/value pairs of the machine and, when asked, of the server
    public class PrintServerSystemInfos {
        private List<string[]> infos = new List<string[]>();

        /// <summary>
        /// server is read only when withServer is true, so it may be null otherwise; with
        /// withServer set, its ServerConfigurationManager must also be set.
        /// </summary>
        public PrintServerSystemInfos(PrintServer server, bool withServer) {
            Add("MachineName", Environment.MachineName);
            Add("OSVersion", Environment.OSVersion.ToString());
            Add("CLRVersion", Environment.Version.ToString());
            Add("ProcessorCount", Conversions.ToString(Environment.ProcessorCount));
            Add("UserName", Environment.UserName);
            Add("CurrentDirectory", Environment.CurrentDirectory);
            if (withServer) {
                Add("Server.Port", Conversions.ToString(server.Port));
                Add("Server.LogLevel", Conversions.ToString(server.LogLevel));
                Add("Server.LogPath", server.LogPath);
                Add("Server.XMLPath", server.ServerConfigurationManager.Path);
            }
        }

        private void Add(string name, string value) {
            infos.Add(new string[] { name, value });
        }

        // One name<separator>value a line
        public string ToText(string separator, string newLine, bool sorted) {
            List<string> lines = new List<string>();
            foreach (string[] info in infos) {
                lines.Add(info[0] + separator + info[1]);
            }
            if (sorted) {
                // The ordinal sort compares whole lines by character code, so the Server.* lines
                // land between ProcessorCount and UserName.
                lines.Sort(StringComparer.Ordinal);
            }
            // The joined text ends without a trailing newLine.
            return string.Join(newLine, lines);
        }
    }
}
