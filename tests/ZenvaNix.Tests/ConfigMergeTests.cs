/*
 * Checks how ConfigurationManager.Instance.MergeWebConfig folds config/webconfig_update.xml into
 * config/webconfig.xml by running it in a fresh AppDomain whose base is a temporary directory.
 * MergeIn builds that directory and calls Merger across the domain boundary. It then reads back
 * the rewritten webconfig.xml, and it unloads the domain and deletes the directory even when the
 * merge throws. The two facts compare an update with a newer timestamp against one whose timestamp
 * equals the current file's.
 */
using System;
using System.IO;
using Xunit;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// W12: Global.asax 启动时合并 config/webconfig_update.xml。ConfigurationManager 从程序根目录读取配置，
    /// 所以在以临时目录为根的应用程序域中运行。
    /// </summary>
    public class ConfigMergeTests
    {
        /// <summary>
        /// Deriving from MarshalByRefObject makes CreateInstanceAndUnwrap hand back a proxy, so
        /// Merge runs inside the temporary domain and uses that domain's own static
        /// ConfigurationManager instance.
        /// </summary>
        public class Merger : MarshalByRefObject
        {
            public string[] Merge(string[] keys)
            {
                ZenvaNix.Config.ConfigurationManager.Instance.MergeWebConfig();
                return Array.ConvertAll(keys, k => ZenvaNix.Config.ConfigurationManager.Instance.GetConfigString(k));
            }
        }

        private static string[] MergeIn(string config, string update, out string written, params string[] keys)
        {
            // A fresh GUID per call keeps runs apart, and the trailing separator lets later paths
            // be built by plain concatenation such as root + "config".
            string root = Path.Combine(Path.GetTempPath(), "zvn-merge-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(root + "config");
            Directory.CreateDirectory(root + "bin");
            // The new domain loads assemblies from bin under its base, so every DLL beside the
            // test assembly is copied there, which must include Merger's own assembly for the
            // unwrap below.
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(dll, Path.Combine(root + "bin", Path.GetFileName(dll)));
            }
            File.WriteAllText(root + "config/webconfig.xml", config);
            File.WriteAllText(root + "config/webconfig_update.xml", update);
            AppDomain domain = AppDomain.CreateDomain("merge", null, new AppDomainSetup { ApplicationBase = root, PrivateBinPath = "bin" });
            try
            {
                Merger merger = (Merger)domain.CreateInstanceAndUnwrap(typeof(Merger).Assembly.FullName, typeof(Merger).FullName);
                string[] values = merger.Merge(keys);
                // Read before the finally block deletes the directory.
                written = File.ReadAllText(root + "config/webconfig.xml");
                return values;
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(root, true);
            }
        }

        private const string Config = "<appSettings timestamp=\"201401010000\"><config key=\"Keep\" value=\"1\" /><config key=\"Change\" value=\"old\" />"
            + "<config key=\"Drop\" value=\"x\" /></appSettings>";

        [Fact]
        public void LaterUpdateAddsReplacesRemovesAndIsWrittenBack()
        {
            // The lowercase "change" is expected to replace Change, and the removed Drop is
            // expected to read back as an empty string.
            string update = "<appSettings timestamp=\"201402010930\"><add key=\"change\" value=\"new\" /><add key=\"Added\" value=\"2\" />"
                + "<remove key=\"Drop\" /></appSettings>";
            string written;
            string[] values = MergeIn(Config, update, out written, "Keep", "Change", "Added", "Drop");

            Assert.Equal(new[] { "1", "new", "2", "" }, values);
            Assert.Contains("timestamp=\"201402010930\"", written);
            Assert.Contains("key=\"Added\" value=\"2\"", written);
            Assert.DoesNotContain("Drop", written);
        }

        [Fact]
        public void EqualTimestampChangesNothing()
        {
            // Same timestamp as Config, so the file must come back byte for byte unchanged.
            string update = "<appSettings timestamp=\"201401010000\"><add key=\"Change\" value=\"new\" /><remove key=\"Drop\" /></appSettings>";
            string written;
            string[] values = MergeIn(Config, update, out written, "Change", "Drop");

            Assert.Equal(new[] { "old", "x" }, values);
            Assert.Equal(Config, written);
        }
    }
}
