/*
 * Tests for the print server. The console tests launch the built executable under mono in a fresh
 * temp folder with a free port, read its standard output, and check the printed settings, the log
 * file and accepted connections. The rule tests check properties parsing, client map lookup and
 * log-level filtering directly. Each console test writes its own XML configuration, and Dispose
 * kills any process that is still running.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.renreto.thermfw.batch.Print.app;
using com.renreto.thermfw.dotnet.crr.logger;
using com.renreto.thermfw.dotnet.crr.util;
using Xunit;

// Each job runs the built CRR2008Server.exe with mono, as a user runs it
public class PrintServerConsoleTests : IDisposable {
    private static readonly string exeDir = AppDomain.CurrentDomain.BaseDirectory;
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    private readonly int port = FreePort();
    private Process process;

    private static int FreePort() {
        // Port 0 lets the OS pick a free port, which is released at once so the server can take
        // it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    private string Config(string rptPath) {
        string xml = Path.Combine(dir, "conf.xml");
        // RptPath points at the test folder, and LogLevel 1 with server.log in that same folder is
        // what the later asserts read.
        File.WriteAllText(xml, "<PrintServerConfiguration><Server Port=\"" + port + "\" LogLevel=\"1\" LogPath=\"" + Path.Combine(dir, "server.log") +
            "\" /><CSMap ClientIp=\"127.0.0.1\" ClientDBAlias=\"SHOP\" RptPath=\"" + rptPath + "\" /></PrintServerConfiguration>");
        return xml;
    }

    private string Run(params string[] args) {
        // Each argument is wrapped in quotes so paths containing spaces stay a single argument.
        ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(exeDir, "CRR2008Server.exe") + "\" \"" + string.Join("\" \"", args) + "\"");
        psi.WorkingDirectory = dir;
        psi.UseShellExecute = false;
        psi.RedirectStandardOutput = true;
        // MONO_IOMAP=all makes mono tolerate Windows-style path separators and letter case.
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        process = Process.Start(psi);
        string output = "", line;
        // Reading stops at the "-=0=-" line or at the end of output, so Run returns while the
        // server keeps running; without that line it would block until the process exits.
        while ((line = process.StandardOutput.ReadLine()) != null && line != "-=0=-") {
            output += line + "\n";
        }
        return output;
    }

    public void Dispose() {
        if (process != null && !process.HasExited) {
            process.Kill();
        }
        // The args file beside the exe is removed so one test that writes it cannot affect the
        // next.
        File.Delete(Path.Combine(exeDir, "CRR2008Server.args"));
    }

    [Fact]
    public void StartPrintsSettingsAndServesConnections() {
        string xml = Config(dir);
        string output = Run("-pathconfig:" + xml);
        Assert.Contains("=== CRR2008Server ===", output);
        Assert.Contains(" Port      [" + port + "]\n Log Level [1]\n XML       [" + xml + "]", output);
        // The test folder holds no base/articolo/ClasseA.rpt here, unlike in the preload test, so
        // a warning is expected.
        Assert.Contains("WARNING: ", output);
        new TcpClient("127.0.0.1", port).Close();
        // Polls up to 50 times at 200 ms, about 10 s in all, because the server logs the
        // connection on its own thread.
        for (int i = 0; i < 50 && !File.ReadAllText(Path.Combine(dir, "server.log")).Contains("Connection from 127.0.0.1"); i++) {
            Thread.Sleep(200);
        }
        Assert.Contains("Connection from 127.0.0.1", File.ReadAllText(Path.Combine(dir, "server.log")));
        // The server must still be running after it has served a connection.
        Assert.False(process.HasExited);
    }

    [Fact]
    public void CommandLineOverridesXmlAndListsDebugFlags() {
        int otherPort = FreePort();
        // -port is expected to override the XML, while -loglevel:high leaves the printed level at
        // 1 from the XML.
        string output = Run("-pathconfig:" + Config(dir), "-port:" + otherPort, "-loglevel:high", "-absomething:FLAG");
        Assert.Contains(" Port      [" + otherPort + "]\n Log Level [1]", output);
        Assert.Contains("DEBUG FLAG(S):\n     FLAG\n", output);
    }

    [Fact]
    public void ArgsFileBesideTheExeAddsArguments() {
        // The file mixes a comment, a blank line, a plain key and a %-prefixed key; both keys are
        // expected to override the XML values, giving port+1 and level 2.
        File.WriteAllText(Path.Combine(exeDir, "CRR2008Server.args"), "# extra\nport=" + (port + 1) + "\n\n%server.loglevel=2\n");
        string output = Run("-pathconfig:" + Config(dir));
        Assert.Contains(" Port      [" + (port + 1) + "]\n Log Level [2]", output);
    }

    [Fact]
    public void PreloadLoadsTheReportUnderRptPath() {
        Directory.CreateDirectory(Path.Combine(dir, "base", "articolo"));
        File.WriteAllText(Path.Combine(dir, "base", "articolo", "ClasseA.rpt"), "");
        string output = Run("-pathconfig:" + Config(dir));
        Assert.Contains("OK!", output);
        Assert.DoesNotContain("WARNING", output);
    }

    [Fact]
    public void LogHoldsSystemInformationAndItsPathIsKept() {
        Run("-pathconfig:" + Config(dir));
        string log = Path.Combine(dir, "server.log");
        // LastLogPath.log beside the exe is expected to hold exactly the log file's path.
        Assert.Equal(log, File.ReadAllText(Path.Combine(exeDir, "LastLogPath.log")));
        // The system information lines use '=' as the separator and CRLF line ends.
        Assert.Contains("::: System information :::\r\nCLRVersion=", File.ReadAllText(log));
        Assert.Contains("\r\nServer.Port=" + port + "\r\n", File.ReadAllText(log));
    }
}

public class RulesTests {
    [Fact]
    public void LoadPropertiesSkipsCommentsAndFailsAsAsked() {
        string path = Path.GetTempFileName();
        // The lines are a comment, a blank line, a key with spaces around both sides, and one line
        // with no '='; only port=9200 should remain.
        File.WriteAllText(path, "# port=1\n\n port = 9200 \nnoequals\n");
        Hashtable props = null;
        Hashtable ht = MCRRUtil.LoadProperties(path, ref props, 28591, false);
        // props was null, so LoadProperties creates the table, assigns it through ref and returns
        // that same object.
        Assert.Same(props, ht);
        Assert.Single(ht);
        Assert.Equal("9200", ht["port"]);
        // A missing file gives null when throwErrors is false, and rethrows FileNotFoundException
        // when it is true.
        Assert.Null(MCRRUtil.LoadProperties(path + ".none", ref props, 28591, false));
        Assert.Throws<FileNotFoundException>(() => MCRRUtil.LoadProperties(path + ".none", ref props, 28591, true));
    }

    [Fact]
    public void ReportPathsComeFromTheClientsOwnMap() {
        PrintServerConfigManager manager = new PrintServerConfigManager();
        manager.Path = Path.GetTempFileName();
        // The two maps share an IP, so the lookup must pick the map whose alias matches, B, rather
        // than the first one.
        File.WriteAllText(manager.Path, "<PrintServerConfiguration><Server Port=\"1\" /><CSMap ClientIp=\"127.0.0.1\" ClientDBAlias=\"A\" RptPath=\"a\" />" +
            "<CSMap ClientIp=\"127.0.0.1\" ClientDBAlias=\"B\" ServerDBAlias=\"SB\" RptCustomPath=\"c\" RptPath=\"b\" ImagesBaseKey=\"i\" /></PrintServerConfiguration>");
        manager.LoadPrintServerConfiguration();
        Assert.Equal(new string[] { "SB", "c", "b", "i" }, manager.GetServerDBAliasRptPathsAndImagesBaseKey("127.0.0.1", "B"));
        // The same alias from another IP finds no map.
        Assert.Null(manager.GetServerDBAliasRptPathsAndImagesBaseKey("127.0.0.2", "B"));
    }

    [Fact]
    public void LoggerWritesOnlyLinesUpToItsLevel() {
        Logger logger = new Logger();
        logger.LogPath = Path.GetTempFileName();
        logger.LogLevel = 1;
        logger.Log(1, "shown");
        // Level 2 exceeds LogLevel 1, so nothing is appended.
        logger.Log(2, "hidden");
        string log = File.ReadAllText(logger.LogPath);
        Assert.Contains("shown", log);
        Assert.DoesNotContain("hidden", log);
    }
}
