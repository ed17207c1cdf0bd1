/*
 * Drives the running site over HTTP through Browser and checks pages against the database, which
 * tests fill directly through BLL classes before making requests. SiteFixture starts the site once
 * for the class, and HostFixture receives the notices the site sends, which one test waits for.
 * Most tests sign in, load a page, post the returned HTML back with filled fields and a target
 * control, then assert on the response text and on the rows left behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;
using ZenvaNix.Common.DEncrypt;
using ZenvaNix.Model;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// W1-W11: 经 HTTP 使用由启动命令运行的站点，数据由测试经 BLL 写入同一数据库
    /// </summary>
    public class SiteTests : IClassFixture<SiteFixture>, IClassFixture<HostFixture>
    {
        private readonly HostFixture host;

        /// <summary>
        /// The site parameter is taken only so that xUnit starts the site before any test runs;
        /// only host is kept.
        /// </summary>
        public SiteTests(SiteFixture site, HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// These are name prefixes of controls nested in the master pages' content placeholders.
        /// Soft serves the software, department and category pages; Driver serves the driver page.
        /// </summary>
        private const string Soft = "ctl00$ctl00$cphMain$snmcData$";
        private const string Driver = "ctl00$ctl00$cphMain$dnmcData$";

        /// <summary>
        /// Arguments alternate key then value, so an odd count fails on the last key.
        /// </summary>
        private static Dictionary<string, string> Fields(params string[] pairs)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                fields[pairs[i]] = pairs[i + 1];
            }
            return fields;
        }

        [Fact]
        public void SignInShowsTheNickNameAndSignOutEndsTheSession()
        {
            Browser browser = new Browser();
            // A wrong password and an empty password produce different messages.
            Assert.Contains("帐号或密码错误！", browser.SignIn("admin", "wrong"));
            Assert.Contains("请输入帐号和密码！", browser.SignIn("admin", ""));
            string home = browser.SignIn("admin", "admin");
            Assert.Equal("/Home.aspx", browser.Url);
            Assert.Contains(">管理员</span>", home);
            Assert.Contains("href=\"DriverManage.aspx\"", home);
            // LastLoginTime is compared only by its day, against the local clock.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), new BLL.Authorize().GetModelList("LoginAccount='admin'")[0].LastLoginTime.Value.ToString("yyyyMMdd"));

            // Exit is posted as a named button field. A protected page afterwards redirects to
            // login, which shows the session has ended.
            browser.Post("Home.aspx", home, Fields("ctl00$btnExit", "退出"));
            Assert.Equal("/Login.aspx", browser.Url);
            browser.Get("SoftwareManage.aspx");
            Assert.Equal("/Login.aspx", browser.Url);
        }

        [Fact]
        public void ChangePasswordChecksItsFieldsAndTheCurrentPassword()
        {
            new BLL.Authorize().Add(new Authorize { LoginAccount = "web-pwd", LoginPwd = Md5Encrypt.Encrypt("old"), NickName = "pwd" });
            Browser browser = new Browser();
            browser.SignIn("web-pwd", "old");
            // Each submit loads a fresh AdminPwd page, so every postback carries current hidden
            // fields.
            Func<string, string, string, string> submit = (current, fresh, repeat) =>
                browser.Post("AdminPwd.aspx", browser.Get("AdminPwd.aspx"), Fields("txtOldPwd", current, "txtNewPwd", fresh, "txtRepeat", repeat), "btnSubmit");

            // Each case breaks one check in turn: an empty current password, an empty new one, a
            // space in the new password, a mismatch, and finally a wrong current password.
            Assert.Contains("请输入当前密码！", submit("", "new1", "new1"));
            Assert.Contains("请输入新密码！", submit("old", "", ""));
            Assert.Contains("密码必须由字母、数字、@ 与 . 等符号组成！", submit("old", "new 1", "new 1"));
            Assert.Contains("两次输入的新密码不一致！", submit("old", "new1", "new2"));
            Assert.Contains("当前密码错误！", submit("bad", "new1", "new1"));
            // On success, the script sends the top window back to the login page.
            string done = submit("old", "new.1@x", "new.1@x");
            Assert.Contains("密码修改成功,请点击确定重新登录！", done);
            Assert.Contains("window.top.location.href='login.aspx'", done);
            // A browser without a session gets the sign-in message on postback too.
            Assert.Contains("请先登录！", new Browser().Post("AdminPwd.aspx", new Browser().Get("AdminPwd.aspx"),
                Fields("txtOldPwd", "a", "txtNewPwd", "b", "txtRepeat", "b"), "btnSubmit"));

            Browser again = new Browser();
            again.SignIn("web-pwd", "new.1@x");
            Assert.Equal("/Home.aspx", again.Url);
        }

        [Fact]
        public void DeletingCheckedDepartmentsMovesTheirTerminalsToDepartmentZero()
        {
            BLL.Department department = new BLL.Department();
            // 至少两页，且 a、b 在同一页
            while (department.GetRecordCount("") < 10 || department.GetRecordCount("") % 10 == 9)
            {
                department.Add(new Department { DptName = "web-dpt-fill" });
            }
            int a = department.Add(new Department { DptName = "web-dpt-a" });
            int b = department.Add(new Department { DptName = "web-dpt-b" });
            int c = department.Add(new Department { DptName = "web-dpt-c" });
            int terminal = TestEnv.Terminal("web-dpt-pc", "10.3.0.1", b, 1);

            Browser browser = Browser.SignedIn();
            string page = browser.Get("DepartmentManage.aspx");
            // The total is read from the pager text.
            int count = int.Parse(Regex.Match(page, "共 (\\d+) 条").Groups[1].Value);
            Assert.Equal(department.GetRecordCount(""), count);
            // This is the number of IDs up to a, divided by 10 and rounded up, on the assumption
            // that the list is sorted by DptID. For 21 rows, (21+9)/10 = 3.
            string pageOfA = ((department.GetRecordCount("DptID<=" + a) + 9) / 10).ToString();
            // A pager postback targets AspNetPager1 and sends the page number as the event
            // argument.
            page = browser.Post("DepartmentManage.aspx", page, Fields("__EVENTARGUMENT", pageOfA), Soft + "AspNetPager1");
            Assert.Contains("<span class=\"current\">" + pageOfA + "</span>", page);

            // The checkboxes are named from the hidden DptID fields of the rows on this page.
            page = browser.Post("DepartmentManage.aspx", page, Fields(Browser.CheckBoxFor(page, "htxtDptID", a), "on",
                Browser.CheckBoxFor(page, "htxtDptID", b), "on"), Soft + "lbtnDelCheckedTop");
            Assert.Contains("部门删除成功！", page);
            Assert.False(department.Exists(a));
            Assert.False(department.Exists(b));
            Assert.True(department.Exists(c));
            Assert.Equal(0, new BLL.SystemSoftInfo().GetModel(terminal).DptID);
        }

        [Fact]
        public void AssetRecordIsSavedAndReadBack()
        {
            int dptId = new BLL.Department().Add(new Department { DptName = "web-asset-dpt" });
            // The terminal starts in department 0, so the new department must appear as a plain,
            // unselected option.
            int terminal = TestEnv.Terminal("web-asset-pc", "10.4.0.1", 0, 1, TestEnv.Device(TestEnv.Cpu, "cpu", 0, 1));
            Browser browser = Browser.SignedIn();
            string path = "Assets.aspx?cid=" + terminal;
            string page = browser.Get(path);
            Assert.Contains("<option value=\"" + dptId + "\">web-asset-dpt</option>", page);

            // The response script reloads the top window after saving.
            page = browser.Post(path, page, Fields("txtAssetNO", "AS-9", "ddlDepartment", dptId.ToString(), "txtEmployeeName", "李四", "txtDescriptions", "三楼"), "btnSubmit");
            Assert.Contains("window.top.location.href=window.top.location.href;", page);
            page = browser.Get(path);
            Assert.Contains("value=\"AS-9\"", page);
            Assert.Contains("<option selected=\"selected\" value=\"" + dptId + "\">", page);
            Assert.Contains("value=\"李四\"", page);
            Assert.Contains("三楼</textarea>", page);
            // Without a session, both GET and POST get the sign-in message, and the POST with AS-0
            // must leave the stored asset number unchanged.
            Assert.Contains("请先登录！", new Browser().Get(path));
            Assert.Contains("请先登录！", new Browser().Post(path, page, Fields("txtAssetNO", "AS-0"), "btnSubmit"));
            Assert.Contains("value=\"AS-9\"", browser.Get(path));
        }

        [Fact]
        public void AssetDetailsShowTheSummaryDevicesAndTemperatures()
        {
            int dptId = new BLL.Department().Add(new Department { DptName = "web-detail-dpt" });
            // The terminal is at version 7. The display is at version 6 and must not appear on the
            // page.
            int terminal = TestEnv.Terminal("web-detail-pc", "10.5.0.1", dptId, 7, TestEnv.Device(TestEnv.Disk, "web disk", 0, 7),
                TestEnv.Device(TestEnv.Cpu, "web cpu", 0, 7), TestEnv.Device(TestEnv.Display, "old display", 0, 6));
            new BLL.SystemAssets().Update(terminal, "DT-1", dptId, "赵六", "note");

            // No sign-in is needed for this page. uv passes the version, and tmp passes four
            // pipe-separated temperatures, shown with one decimal: 75 highlighted, 30 plain.
            string page = new Browser().Get("AssetsDetails.aspx?cid=" + terminal + "&uv=7&tmp=75|50|30|90");
            Assert.Contains("DT-1", page);
            Assert.Contains("web-detail-dpt", page);
            Assert.Contains("web-detail-pc-user(10.5.0.1)", page);
            // The CPU is listed before the disk.
            Assert.True(page.IndexOf("web cpu") < page.IndexOf("web disk"));
            Assert.DoesNotContain("old display", page);
            Assert.Contains("<span class=\"bkf4\">75.0℃</span>", page);
            Assert.Contains("<td>30.0℃</td>", page);
        }

        [Fact]
        public void DriverOverviewSummarisesAndSearchesTerminals()
        {
            TestEnv.Terminal("web-drv-pc", "10.66.0.1", 0, 3, TestEnv.Device(TestEnv.Disk, "d", 10, 3), TestEnv.Device(TestEnv.Cpu, "web drv cpu", 0, 3));
            int total, abnormal;
            // The expected figures come from the BLL after this terminal is added, and the page
            // must show the same ones.
            new BLL.SystemDevice().GetSummaryDesc(out total, out abnormal);

            Browser browser = Browser.SignedIn();
            string page = browser.Get("DriverManage.aspx");
            Assert.Contains(string.Format("共 <b>{0}</b> 台终端计算机，其中 <b>{1}</b> 台计算机驱动有异常。", total, abnormal), page);
            // The IP prefix 10.66. finds only this terminal, and its state-10 disk shows as one
            // faulty device.
            page = browser.Post("DriverManage.aspx", page, Fields(Driver + "txtQuery", "10.66.", Driver + "btnQuery", "查询"));
            Assert.Contains("共 1 条", page);
            Assert.Contains("web drv cpu", page);
            Assert.Contains("<span class=\"bkf4\">1个设备异常</span>", page);
            // The same query box also matches the PC name.
            page = browser.Post("DriverManage.aspx", page, Fields(Driver + "txtQuery", "web-drv-pc", Driver + "btnQuery", "查询"));
            Assert.Contains("共 1 条", page);
        }

        [Fact]
        public void DeletingCheckedCategoriesRemovesTheirLinks()
        {
            BLL.SoftCategory categories = new BLL.SoftCategory();
            BLL.SoftRelCategory links = new BLL.SoftRelCategory();
            int x = categories.Add(new SoftCategory { CatName = "web-cat-x", CatSortNO = -300 });
            int y = categories.Add(new SoftCategory { CatName = "web-cat-y", CatSortNO = -299 });
            int softId = new BLL.Software().Add(new Software { Title = "web-cat-soft" });
            links.Add(new SoftRelCategory { CatID = x, SoftID = softId });
            // Both categories link to one software item, and deleting them must remove both links.
            links.Add(new SoftRelCategory { CatID = y, SoftID = softId });

            Browser browser = Browser.SignedIn();
            string page = browser.Get("SoftCategoryManage.aspx");
            Assert.Contains("<a href=\"SoftwareManage.aspx?catid=" + x + "\">web-cat-x</a>", page);
            page = browser.Post("SoftCategoryManage.aspx", page, Fields(Browser.CheckBoxFor(page, "htxtCatID", x), "on",
                Browser.CheckBoxFor(page, "htxtCatID", y), "on"), Soft + "lbtnDelCheckedTop");
            Assert.Contains("分类删除成功！", page);
            Assert.False(categories.Exists(x));
            Assert.False(categories.Exists(y));
            Assert.Empty(links.GetModelList("SoftID=" + softId));

            // 目录重新发布，主机收到的通知带同一版本号
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(TestEnv.SiteRoot, "xml", "softdata.xml"));
            Assert.Null(xml.SelectSingleNode("//SoftCategoryItem[@catid='" + x + "']"));
            host.WaitFor("notice server=1 version=" + xml.DocumentElement.GetAttribute("nLastUpdate")
                + " url=http://127.0.0.1:" + TestEnv.SitePort + "/xml/softdata.xml");
        }

        [Fact]
        public void SoftwareListFiltersSearchesAndDeletesWithFiles()
        {
            int catId = new BLL.SoftCategory().Add(new SoftCategory { CatName = "web-soft-cat", CatSortNO = -200 });
            BLL.Software software = new BLL.Software();
            int inCat = software.Add(new Software { Title = "web-soft-a", Img = "images/soft/web-a.png", Url = "soft/web-a.exe" });
            // Only inCat gets a real image and package on disk. other's image does not exist, and
            // the list is expected to show images/default.png for it.
            int other = software.Add(new Software { Title = "web-soft-b", Desc = "web-soft", Img = "images/soft/missing.png" });
            new BLL.SoftRelCategory().Add(new SoftRelCategory { CatID = catId, SoftID = inCat });
            string image = Path.Combine(TestEnv.SiteRoot, "images", "soft", "web-a.png");
            string package = Path.Combine(TestEnv.SiteRoot, "soft", "web-a.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(image));
            Directory.CreateDirectory(Path.GetDirectoryName(package));
            File.WriteAllText(image, "png");
            File.WriteAllText(package, "exe");

            Browser browser = Browser.SignedIn();
            string path = "SoftwareManage.aspx?catid=" + catId;
            string page = browser.Get(path);
            // With catid set, the category link is marked current and only software linked to it
            // is listed.
            Assert.Contains("<a href=\"SoftwareManage.aspx?catid=" + catId + "\" class=\"current\">web-soft-cat</a>", page);
            Assert.Contains("web-soft-a", page);
            Assert.DoesNotContain("web-soft-b", page);
            Assert.Contains("src=\"images/soft/web-a.png\"", page);

            page = browser.Get("SoftwareManage.aspx");
            // The search without a category matches both items.
            page = browser.Post("SoftwareManage.aspx", page, Fields(Soft + "txtQuery", "web-soft", Soft + "btnQuery", "查询"));
            Assert.Contains("共 2 条", page);
            Assert.Contains("src=\"images/default.png\"", page);

            // Deleting the checked item removes its row, its category link, and its image and
            // package files, while the other item stays.
            page = browser.Post("SoftwareManage.aspx", page, Fields(Browser.CheckBoxFor(page, "htxtSoftID", inCat), "on"), Soft + "lbtnDelCheckedBottom");
            Assert.Contains("软件删除成功！", page);
            Assert.False(software.Exists(inCat));
            Assert.True(software.Exists(other));
            Assert.False(new BLL.SoftRelCategory().Exists(catId, inCat));
            Assert.False(File.Exists(image));
            Assert.False(File.Exists(package));
        }

        [Fact]
        public void ClientAndGatewayPagesLinkTheirSettings()
        {
            Browser browser = new Browser();
            // Both the client download link and the gateway address use the site's own host and
            // port.
            Assert.Contains("href=\"http://127.0.0.1:" + TestEnv.SitePort + "/soft/client.exe\"", browser.Get("Index.aspx"));
            Assert.Contains(">http://127.0.0.1:" + TestEnv.SitePort + "/</a>", browser.Get("Wanch.aspx"));
        }
    }
}
