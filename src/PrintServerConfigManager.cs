/*
 * Reads the server's XML configuration: the port and log settings from the Server element, and
 * every CSMap element, each mapping a client IP and database alias to a server alias, report
 * folders and an images key. By default the file sits beside the executable, with the same base
 * name and an .xml extension; Path may be reassigned before LoadPrintServerConfiguration is
 * called. The getters return what the last load stored, so before any load they return null and
 * GetPort throws.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using com.renreto.thermfw.dotnet.crr.util;

namespace com.renreto.thermfw.batch.Print.app {
    public class PrintServerConfigManager {
        private ServerConfiguration serverConfiguration;
        private List<CSMap> csMaps;

        public string Path { get; set; }

        public PrintServerConfigManager() {
            string[] exe = MCRRUtil.ExtractPathAndFileName(Application.ExecutablePath);
            // For example, D:\srv\Print.exe gives D:\srv\Print.xml.
            Path = exe[0] + "\\" + exe[1] + ".xml";
        }

        public void LoadPrintServerConfiguration() {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(File.ReadAllText(Path));
            // Only the root's first Server child is read; a missing Server element leaves server
            // null, and the next attribute read then throws.
            XmlElement server = (XmlElement)doc.DocumentElement.SelectSingleNode("Server");
            serverConfiguration = new ServerConfiguration();
            // GetAttribute returns "" for an absent attribute, so missing settings are stored as
            // empty strings, not null.
            serverConfiguration.Port = server.GetAttribute("Port");
            serverConfiguration.LogLevel = server.GetAttribute("LogLevel");
            serverConfiguration.LogPath = server.GetAttribute("LogPath");
            csMaps = new List<CSMap>();
            // Only direct CSMap children of the root are taken, in document order.
            foreach (XmlElement map in doc.DocumentElement.SelectNodes("CSMap")) {
                CSMap csm = new CSMap();
                csm.ClientIp = map.GetAttribute("ClientIp");
                csm.ClientDBAlias = map.GetAttribute("ClientDBAlias");
                csm.ServerDBAlias = map.GetAttribute("ServerDBAlias");
                csm.RptCustomPath = map.GetAttribute("RptCustomPath");
                csm.RptPath = map.GetAttribute("RptPath");
                csm.ImagesBaseKey = map.GetAttribute("ImagesBaseKey");
                csMaps.Add(csm);
            }
        }

        public ServerConfiguration GetServerConfiguration() {
            return serverConfiguration;
        }

        public int GetPort() {
            return Conversions.ToInteger(serverConfiguration.Port);
        }

        public List<CSMap> GetCSMaps() {
            return csMaps;
        }

        // {ServerDBAlias, RptCustomPath, RptPath, ImagesBaseKey} of the client's map, or null when it has none
        public string[] GetServerDBAliasRptPathsAndImagesBaseKey(string clientIp, string clientDBAlias) {
            // The first match wins, so when two maps share an IP and alias the earlier one in the
            // file is used; both comparisons are exact and case-sensitive.
            foreach (CSMap csm in csMaps) {
                if (csm.ClientIp == clientIp && csm.ClientDBAlias == clientDBAlias) {
                    return new string[] { csm.ServerDBAlias, csm.RptCustomPath, csm.RptPath, csm.ImagesBaseKey };
                }
            }
            return null;
        }
    }
}
