using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using com.renreto.thermfw.dotnet.crr.logger;
using com.renreto.thermfw.dotnet.crr.util;
using CrystalDecisions.CrystalReports.Engine;

namespace My {
    [System.CodeDom.Compiler.GeneratedCode("MyTemplate", "8.0.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyApplication : Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase {
        [System.Diagnostics.DebuggerNonUserCode()]
        public MyApplication() : base() {
        }
    }

    [System.CodeDom.Compiler.GeneratedCode("MyTemplate", "8.0.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyComputer : Microsoft.VisualBasic.Devices.Computer {
        [System.Diagnostics.DebuggerHidden()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public MyComputer() : base() {
        }
    }
}

namespace com.renreto.thermfw.batch.Print.app {
    [Microsoft.VisualBasic.CompilerServices.StandardModule()]
    internal sealed class MPrintServerConsole {
        [MTAThread()]
        public static void Main(string[] args) {
            List<string> debug_abSomething = new List<string>();
            int port = -1;
            int log_level = -1;
            PrintServer printServer;
            PrintServerConfigManager printServerConfigManager;
            PrintServerSystemInfos printServerSystemInfos;
            ReportDocument hoockPreloading = null;
            string path_xml = null;

            string ext_file;

            ext_file = "base\\articolo\\ClasseA.rpt";

            // ### PRELOAD FOR/BY CR!
            hoockPreloading = null;

            try {
                print("", true);
                print("=== " + My.MyProject.Application.Info.AssemblyName + " ===", false);
                print("", false);


                print("> Arguments/Setting...", false);
                string path_args = null;
                try {
                    path_args = MCRRUtil.ExtractPathAndFileName(Application.ExecutablePath)[0] + "\\" + MCRRUtil.ExtractPathAndFileName(Application.ExecutablePath)[1] + ".args";
                    print("... check extra-arguments", false);
                    if ((My.MyProject.Computer.FileSystem.FileExists(path_args))) {
                        print("... try to (add/)load arguments from [" + path_args + "]", false);
                        string[] argsNew = LoadExtraParametersArguments(path_args, args);
                        if ((argsNew is object)) {
                            args = argsNew;
                        }
                    }
                }
                catch (Exception args_x) {
                    print("ERROR/EXCEPTION: " + args_x.Message + "\r\n" + args_x.StackTrace + "\r\n", true);
                    print("Arguments from [" + path_args + "] was ignored!", true);
                }
                print("... done!", false);
                print("", false);

                printServerConfigManager = new PrintServerConfigManager();
                foreach (string arg in args) {
                    if (arg.StartsWith("-absomething:")) {
                        debug_abSomething.Add(arg.Substring(13));
                    }
                    else if (arg.StartsWith("-port:")) {
                        try {
                            port = Conversions.ToInteger(arg.Substring(6));
                        }
                        catch (Exception) {
                            port = -1;
                        }
                    }
                    else if (arg.StartsWith("-loglevel:")) {
                        try {
                            log_level = Conversions.ToInteger(arg.Substring(10));
                        }
                        catch (Exception) {
                            log_level = -1;
                        }
                    }
                    else if (arg.StartsWith("-pathconfig:")) {
                        try {
                            path_xml = arg.Substring(12);
                        }
                        catch (Exception) {
                            path_xml = null;
                        }
                    }
                }

                print("> Load PrintServer Configuration...", false);
                if (path_xml != null) {
                    print(" XML by argument...", false);
                    printServerConfigManager.Path = path_xml;
                }
                printServerConfigManager.LoadPrintServerConfiguration();
                if (port != -1) {
                    print(" Port by argument...", false);
                    printServerConfigManager.GetServerConfiguration().Port = Conversions.ToString(port);
                }
                if (log_level != -1) {
                    print(" Log level by argument...", false);
                    printServerConfigManager.GetServerConfiguration().LogLevel = Conversions.ToString(log_level);
                }

                printServer = new PrintServer(printServerConfigManager.GetPort());
                printServer.PrintServerLogger = CreateLogger();
                printServer.DEBUG_ABSomething = debug_abSomething;
                printServer.ServerConfigurationManager = printServerConfigManager;
                printServer.InitFromServerConfigurationManager();
                print("", false);
                print("> Base server setting: ", false);
                print(" Port      [" + Conversions.ToString(printServer.Port) + "]", false);
                print(" Log Level [" + Conversions.ToString(printServer.LogLevel) + "]", false);
                print(" XML       [" + printServerConfigManager.Path + "]", false);
                print("", false);

                // Warnings [check]...
                if (printServer.DEBUG_ABSomething != null && printServer.DEBUG_ABSomething.Count > 0) {
                    print(" SPECIAL 'ABSOMETHING' DEBUG FLAG(S):", false);
                    foreach (string ds in printServer.DEBUG_ABSomething) {
                        print("     " + ds, false);
                    }
                }
                print("", false);

                // Preload for CR, with aliases
                print("> Try to preloading ...", false);
                print("", true);
                try {
                    foreach (CSMap csm in printServerConfigManager.GetCSMaps()) {
                        var paths = printServerConfigManager.GetServerDBAliasRptPathsAndImagesBaseKey(csm.ClientIp, csm.ClientDBAlias);
                        ext_file = paths[2] + "\\" + ext_file;
                        hoockPreloading = new ReportDocument();
                        hoockPreloading.Load(ext_file);
                        hoockPreloading.Refresh();
                        printServer.HoockPreloading = hoockPreloading;
                        break;
                    }
                    print("", true);
                    print("OK!", false);
                }
                catch (Exception preload_x) {
                    if (hoockPreloading != null) {
                        hoockPreloading.Close();
                    }
                    print("", true);
                    print("WARNING: " + preload_x.Message, true);
                }
                try {
                    My.MyProject.Computer.
            FileSystem.WriteAllText(MCRRUtil.ExtractPathAndFileName(Application.ExecutablePath)[0] + "\\" + "LastLogPath.log", printServer.LogPath, false);
                }
                catch (Exception) {
                }
                print("", false);
                print("> Try to report system infos ...", false);
                print("", false);
                try {
                    printServerSystemInfos = new PrintServerSystemInfos(printServer, true);
                    printServer.WriteOut("\r\n::: System information :::\r\n" + printServerSystemInfos.ToText("=", "\r\n", true) + "\r\n\r\n");
                    print("OK!", false);
                }
                catch (Exception infos_x) {
                    print("WARNING: " + infos_x.Message, false);
                }
                print("", false);
                print("> Start server thread...", false);
                printServer.Start();
            }
            catch (Exception ex) {
                print("ERROR/EXCEPTION: " + ex.Message + "\r\n" + ex.StackTrace + "\r\n", true);
            }
            finally {
                print("Server thread now is started!", false);
                print("", true);
                print("\r\n\r\n", false);
                print("-=0=-", false);
                print("\r\n\r\n", false);
            }
        }

        private static void print(string msg, bool ts) {
            Console.WriteLine((ts ? "[" + DateAndTime.Now.ToLongDateString() + " - " + DateAndTime.Now.ToLongTimeString() + "] " : "") + msg);
        }

        private static Logger CreateLogger() {
            return new Logger();
        }

        private static string[] LoadExtraParametersArguments(string path, string[] args = null) {

            List<string> new_args = new List<string>();
            int pointPos;
            string key;
            Hashtable ht;
            string[] new_aargs;

            if ((args != null) && args.Length > 0) {
                foreach (string arg in args) {
                    new_args.Add(arg);
                }
            }

            // 28591 = ISO-8859-1
            Hashtable props = null;
            ht = MCRRUtil.LoadProperties(path, ref props, 28591, false);
            if ((ht != null) && ht.Count > 0) {
                foreach (DictionaryEntry entry in ht) {
                    key = Conversions.ToString(entry.Key);
                    if (key.StartsWith("%")) {
                        pointPos = key.IndexOf(".");
                        if (pointPos > 0 && key.Length > pointPos + 1) {
                            key = key.Substring(pointPos + 1);
                        }
                        else {
                            continue;
                        }
                    }
                    key = key.StartsWith("-") ? key : "-" + key;
                    key = key.EndsWith(":") ? key : key + ":";
                    string val = Conversions.ToString(entry.Value);
                    val = val == null ? "" : val.Trim();
                    new_args.Add(key + val);
                }
            }
            if (new_args.Count > 0) {
                new_aargs = new_args.ToArray();
            }
            else {
                new_aargs = null;
            }
            return new_aargs;
        }
    }
}

namespace My {
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed class MySettings : System.Configuration.ApplicationSettingsBase {
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));

        [System.Diagnostics.DebuggerNonUserCode()]
        public MySettings() {
        }

        public static MySettings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
