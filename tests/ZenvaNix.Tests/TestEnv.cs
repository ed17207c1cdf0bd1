/*
 * Builds a throwaway environment for the test assembly. The static constructor runs schema.sql
 * against a new SQLite file under a unique temp directory, then writes config/webconfig.xml beside
 * the test binaries. That config points at the database, the site root and two loopback ports
 * chosen at load time. Parallel tests are disabled assembly-wide because every test shares this
 * one database and config. Terminal and Device seed a client and its devices through the BLL
 * layer, and the temp tree is deleted on process exit on a best-effort basis.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenvaNix.Tests
{
    /// <summary>
    /// 测试环境：临时目录中的站点根目录（SiteRoot）与由 schema.sql 建立的数据库，以及程序根目录下指向它们的
    /// config/webconfig.xml。ConfigurationManager 与 DataAccess 在首次使用时读取设置，所以测试先调用 Init。
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "zvn-test-" + Guid.NewGuid().ToString("N"));
        public static readonly string SiteRoot = Path.Combine(Root, "site");
        public static readonly string DbPath = Path.Combine(SiteRoot, "App_Data", "clientinfo.db");
        /// <summary>
        /// Field initializers run in textual order before the static constructor body, so these
        /// ports and paths are fixed before the config is written.
        /// </summary>
        public static readonly int HostPort = FreePort(SocketType.Dgram, ProtocolType.Udp);
        public static readonly int SitePort = FreePort(SocketType.Stream, ProtocolType.Tcp);

        static TestEnv()
        {
            // Creating App_Data also creates Root and site, since CreateDirectory builds every
            // missing parent.
            Directory.CreateDirectory(Path.GetDirectoryName(DbPath));
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + DbPath))
            {
                connection.Open();
                // The whole script is sent as one command text, so schema.sql must sit in the test
                // output directory.
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), connection))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            WriteConfig(AppDomain.CurrentDomain.BaseDirectory);
            // Exceptions are swallowed so a locked file cannot fail process shutdown.
            AppDomain.CurrentDomain.ProcessExit += delegate { try { Directory.Delete(Root, true); } catch { } };
        }

        /// <summary>
        /// The body is empty on purpose: the first call to any static member triggers the static
        /// constructor once, which makes the database and config exist before settings are first
        /// read.
        /// </summary>
        public static void Init()
        {
        }

        public const string Cpu = "{50127DC3-0F36-415E-A6CC-4CB3BE910B65}";
        public const string Board = "{4D36E97D-E325-11CE-BFC1-08002BE10318}";
        public const string Disk = "{4D36E967-E325-11CE-BFC1-08002BE10318}";
        public const string Display = "{4D36E968-E325-11CE-BFC1-08002BE10318}";

        /// <summary>
        /// 经 BLL 建一台终端（UpdateVer 为 version）及其设备；devices 为 (设备类GUID, 描述, DriverState, UpdateTime)
        /// </summary>
        public static int Terminal(string pcid, string ip, int dptId, int version, params Tuple<string, string, int, int>[] devices)
        {
            // Other identity fields are derived from pcid, so pcid "A1" gives Computer "A1-PC" and
            // Username "A1-user". The returned id links each device below.
            int clientId = new BLL.SystemSoftInfo().Add(new Model.SystemSoftInfo { PCID = pcid, Computer = pcid + "-PC", IP = ip, Username = pcid + "-user",
                DptID = dptId, UpdateVer = version, iMemsize = 2048, OSVer = "Windows 7" });
            foreach (Tuple<string, string, int, int> device in devices)
            {
                // The id returned for each added device becomes the DeviceID of the ClientDevices
                // link, which carries that tuple's DriverState and UpdateTime.
                int deviceId = new BLL.Devices().Add(new Model.Devices { DeviceClass = device.Item1, DeviceDesc = device.Item2 });
                new BLL.ClientDevices().Add(new Model.ClientDevices { ClientID = clientId, DeviceID = deviceId, DriverState = device.Item3, UpdateTime = device.Item4 });
            }
            return clientId;
        }

        public static Tuple<string, string, int, int> Device(string deviceClass, string desc, int driverState, int updateTime)
        {
            return Tuple.Create(deviceClass, desc, driverState, updateTime);
        }

        /// <summary>
        /// 写入 root/config/webconfig.xml
        /// </summary>
        public static void WriteConfig(string root)
        {
            string[,] settings = {
                { "DAL", "ZenvaNix.SQLiteDAL" }, { "ClientinfoDB", DbPath }, { "ModelCache", "10" }, { "SiteRoot", SiteRoot },
                { "httpUrl", "http://127.0.0.1:" + SitePort + "/" }, { "DefaultImage", "images/default.png" }, { "SoftwareFile", "soft" },
                { "SoftImages", "images/soft" }, { "ClientDownloadUrl", "http://127.0.0.1:" + SitePort + "/soft/client.exe" },
                { "RemoteIP", "127.0.0.1" }, { "RemotePort", HostPort.ToString() }, { "SoftCatListMax", "20" },
                { "TempWarnCpu", "70" }, { "TempWarnMainBoard", "60" }, { "TempWarnHardDisk", "55" }, { "TempWarnGraphCard", "80" } };
            StringBuilder xml = new StringBuilder("<appSettings timestamp=\"201401010000\">");
            for (int i = 0; i < settings.GetLength(0); i++)
            {
                // Values are XML-escaped because paths may hold characters such as "&", while keys
                // are written unescaped.
                xml.AppendFormat("<config key=\"{0}\" value=\"{1}\" />", settings[i, 0], System.Security.SecurityElement.Escape(settings[i, 1]));
            }
            xml.Append("</appSettings>");
            Directory.CreateDirectory(Path.Combine(root, "config"));
            File.WriteAllText(Path.Combine(root, "config", "webconfig.xml"), xml.ToString());
        }

        public static int FreePort(SocketType type, ProtocolType protocol)
        {
            using (Socket s = new Socket(AddressFamily.InterNetwork, type, protocol))
            {
                // Binding to port 0 makes the OS assign a free port. The socket is closed on
                // return, so the port is only known to have been free at that moment.
                s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)s.LocalEndPoint).Port;
            }
        }
    }
}
