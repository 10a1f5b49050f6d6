/*
 * A TCP server that accepts connections on the configured port and logs each client's address
 * before closing the connection. InitFromServerConfigurationManager needs
 * ServerConfigurationManager loaded and PrintServerLogger set first, and copies the log settings
 * into both the server and its logger. Start binds on all interfaces and then runs the accept loop
 * on a separate thread.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.renreto.thermfw.dotnet.crr.logger;
using CrystalDecisions.CrystalReports.Engine;

namespace com.renreto.thermfw.batch.Print.app {
    public class PrintServer {
        private TcpListener listener;

        public int Port { get; set; }
        public int LogLevel { get; set; }
        public string LogPath { get; set; }
        public Logger PrintServerLogger { get; set; }
        public List<string> DEBUG_ABSomething { get; set; }
        public PrintServerConfigManager ServerConfigurationManager { get; set; }
        // Keeps the preloaded report loaded
        public ReportDocument HoockPreloading { get; set; }

        public PrintServer(int port) {
            Port = port;
        }

        // Log level and log file from the configuration, handed on to the logger
        public void InitFromServerConfigurationManager() {
            ServerConfiguration conf = ServerConfigurationManager.GetServerConfiguration();
            LogLevel = Conversions.ToInteger(conf.LogLevel);
            // GetFullPath makes a relative LogPath absolute against the process's current
            // directory at the time of this call.
            LogPath = Path.GetFullPath(conf.LogPath);
            PrintServerLogger.LogLevel = LogLevel;
            PrintServerLogger.LogPath = LogPath;
        }

        public void WriteOut(string text) {
            PrintServerLogger.WriteOut(text);
        }

        // The server thread, a foreground one: it keeps the process running after Main returns
        public void Start() {
            listener = new TcpListener(IPAddress.Any, Port);
            // Listening starts here, before the thread, so a bind failure such as a port already
            // in use throws to the caller of Start.
            listener.Start();
            new Thread(Listen).Start();
        }

        private void Listen() {
            while (true) {
                TcpClient client = listener.AcceptTcpClient();
                // The connection is logged at level 1 and then closed, with nothing read from the
                // client.
                PrintServerLogger.Log(1, "Connection from " + ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString());
                client.Close();
            }
        }
    }
}
