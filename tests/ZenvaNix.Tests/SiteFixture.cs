/*
 * Runs a copy of the web site for the HTTP tests and drives it like a browser. SiteFixture copies
 * the ZenvaNix.Web tree into TestEnv.SiteRoot, skipping App_Data and config/webconfig.xml, writes
 * the test configuration there, and starts the server with run.sh serve. Dispose runs run.sh stop.
 * Browser keeps cookies across requests so a sign-in carries over. It rebuilds Web Forms postbacks
 * from the hidden fields of the previous page and records the final path after redirects, so tests
 * can tell where a request ended up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// 用 README 的启动命令（run.sh serve）在 127.0.0.1 上运行站点：站点根目录是 TestEnv.SiteRoot 中的副本，
    /// 与 BLL 测试共用同一数据库；测试结束时 run.sh stop。
    /// </summary>
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Five levels up from the test binaries is the repository root, which holds ZenvaNix.Web
        /// and run.sh.
        /// </summary>
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private readonly string runDir = Path.Combine(TestEnv.Root, "run");

        public SiteFixture()
        {
            TestEnv.Init();
            string source = Path.Combine(Repo, "ZenvaNix.Web");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // The path relative to the web project, used both to pick files to skip and to
                // place each copy at the same relative location.
                string relative = file.Substring(source.Length + 1);
                if (relative.StartsWith("App_Data") || relative == Path.Combine("config", "webconfig.xml"))
                {
                    continue;
                }
                string target = Path.Combine(TestEnv.SiteRoot, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            // The config is written only after the copy, so it is not overwritten by anything in
            // the source tree.
            TestEnv.WriteConfig(TestEnv.SiteRoot);
            // A nonzero exit throws here, and the fixture then fails to construct.
            Run("serve");
        }

        public void Dispose()
        {
            Run("stop");
        }

        private void Run(string command)
        {
            // UseShellExecute must be false for EnvironmentVariables to take effect. The script
            // receives the site root, the run directory and the port through them.
            ProcessStartInfo info = new ProcessStartInfo("bash", Path.Combine(Repo, "run.sh") + " " + command) { UseShellExecute = false };
            info.EnvironmentVariables["WEBROOT"] = TestEnv.SiteRoot;
            info.EnvironmentVariables["RUN_DIR"] = runDir;
            info.EnvironmentVariables["PORT"] = TestEnv.SitePort.ToString();
            using (Process process = Process.Start(info))
            {
                // Blocks until the script returns, then turns a nonzero exit code into an
                // exception.
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception("run.sh " + command + " failed");
                }
            }
        }
    }

    /// <summary>
    /// 带 Cookie 的页面请求与 Web Forms 回发
    /// </summary>
    public class Browser
    {
        private readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Holds the path of the last response's final URI after redirects, such as /Home.aspx.
        /// </summary>
        public string Url;

        public string Get(string path)
        {
            return Send(path, null);
        }

        /// <summary>
        /// 回发 page 的表单：带上页面中的隐藏字段，fields 为要填写的字段，target 为触发回发的控件
        /// </summary>
        public string Post(string path, string page, Dictionary<string, string> fields, string target = "")
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            // Each hidden input, such as view state, is carried into the form with its value
            // HTML-decoded. Only inputs whose markup begins with type="hidden" match.
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\"[^>]*>"))
            {
                form[Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            foreach (KeyValuePair<string, string> field in fields)
            {
                // Supplied fields override hidden values of the same name.
                form[field.Key] = field.Value;
            }
            // An empty target means the postback comes from a button sent by name among the
            // fields. A pager postback passes its page number as __EVENTARGUMENT.
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = fields.ContainsKey("__EVENTARGUMENT") ? fields["__EVENTARGUMENT"] : "";
            StringBuilder body = new StringBuilder();
            foreach (KeyValuePair<string, string> field in form)
            {
                body.Append(Uri.EscapeDataString(field.Key) + "=" + Uri.EscapeDataString(field.Value) + "&");
            }
            return Send(path, body.ToString());
        }

        private string Send(string path, string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + TestEnv.SitePort + "/" + path);
            request.CookieContainer = cookies;
            request.Timeout = 120000;
            // A null body means GET. Any string, even an empty one, means a form POST.
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            // GetResponse throws WebException on an error status, so a failing page fails the
            // calling test.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                Url = response.ResponseUri.AbsolutePath;
                return reader.ReadToEnd();
            }
        }

        public string SignIn(string account, string password)
        {
            string page = Get("Login.aspx");
            // The login page is fetched first so its hidden fields go into the postback. btnLogin
            // is sent as a field, with no event target.
            return Post("Login.aspx", page, new Dictionary<string, string> { { "txtAccount", account }, { "txtPassword", password }, { "btnLogin", "登录" } });
        }

        /// <summary>
        /// 以 README 中的 admin 帐号登录
        /// </summary>
        public static Browser SignedIn()
        {
            Browser browser = new Browser();
            browser.SignIn("admin", "admin");
            return browser;
        }

        /// <summary>
        /// Repeater 中隐藏字段 hiddenId 的值为 id 的那一行的复选框名
        /// </summary>
        public static string CheckBoxFor(string page, string hiddenId, int id)
        {
            // Finds the hidden input named prefix$hiddenId whose value is id, then swaps the last
            // name segment for cbCheckBox to name the same row's checkbox. For example, a match on
            // X$htxtDptID yields X$cbCheckBox. No match throws.
            Match m = Regex.Match(page, "name=\"([^\"]+)\\$" + hiddenId + "\" value=\"" + id + "\"");
            if (!m.Success)
            {
                throw new Exception(hiddenId + " " + id + " is not on the page");
            }
            return m.Groups[1].Value + "$cbCheckBox";
        }
    }
}
