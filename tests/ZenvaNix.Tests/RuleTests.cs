/*
 * Checks the rules several pages rely on: login and password-change result codes, paging totals,
 * comma-list deletes, sort-number swaps, counts of terminals with faulty drivers, and detaching
 * terminals from deleted departments. Each test writes through the BLL classes into the shared
 * SQLite database. One test also opens a direct SQLiteConnection to the same file to install a
 * trigger. Because other tests share the database, counts are taken as before-and-after
 * differences or limited by name prefixes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Xunit;
using ZenvaNix.Common.DEncrypt;
using ZenvaNix.Model;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// 各作业依赖的规则：登陆与改密、分页、批量删除、排序移动、驱动异常统计、删除部门
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void LoginAndChangePasswordResults()
        {
            BLL.Authorize auth = new BLL.Authorize();
            Authorize model;
            // Login takes the MD5 string from Md5Encrypt, not the plain password, and fills the
            // out model on success.
            Assert.True(auth.Login("admin", Md5Encrypt.Encrypt("admin"), out model));
            Assert.Equal("管理员", model.NickName);
            Assert.False(auth.Login("admin", Md5Encrypt.Encrypt("wrong"), out model));
            // A failed login also resets the out model to null.
            Assert.Null(model);

            auth.Add(new Authorize { LoginAccount = "rule-user", LoginPwd = Md5Encrypt.Encrypt("old") });
            // The asserted ChangePassword codes are 0 for an unknown account, -1 for a wrong
            // current password, 1 on success, and -2 when the database applies no update.
            Assert.Equal(0, auth.ChangePassword("rule-nobody", Md5Encrypt.Encrypt("old"), Md5Encrypt.Encrypt("new")));
            Assert.Equal(-1, auth.ChangePassword("rule-user", Md5Encrypt.Encrypt("bad"), Md5Encrypt.Encrypt("new")));
            Assert.Equal(1, auth.ChangePassword("rule-user", Md5Encrypt.Encrypt("old"), Md5Encrypt.Encrypt("new")));
            Assert.True(auth.Login("rule-user", Md5Encrypt.Encrypt("new"), out model));

            // 数据库拒绝更新时为 -2
            auth.Add(new Authorize { LoginAccount = "rule-locked", LoginPwd = Md5Encrypt.Encrypt("old") });
            // The trigger is added on a separate connection to the same file, so it affects the
            // BLL's later UPDATE. RAISE(IGNORE) skips the update for this one account only, and
            // ChangePassword then reports -2.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + TestEnv.DbPath))
            {
                connection.Open();
                new SQLiteCommand("CREATE TRIGGER rule_locked BEFORE UPDATE ON Authorize WHEN OLD.LoginAccount='rule-locked' BEGIN SELECT RAISE(IGNORE); END",
                    connection).ExecuteNonQuery();
            }
            Assert.Equal(-2, auth.ChangePassword("rule-locked", Md5Encrypt.Encrypt("old"), Md5Encrypt.Encrypt("new")));
        }

        [Fact]
        public void PagingCountsEveryMatchAndFiltersTheAlias()
        {
            BLL.Department department = new BLL.Department();
            for (int i = 1; i <= 3; i++)
            {
                department.Add(new Department { DptName = "page-dpt-" + i });
            }
            int total;
            // With page size 2 and page index 0, the first two matching names come back, while
            // total is 3: every match, not just the page.
            Assert.Equal(new[] { "page-dpt-1", "page-dpt-2" }, department.GetListPager(2, 0, "T.DptName like 'page-dpt-%'", out total).ConvertAll(d => d.DptName).ToArray());
            Assert.Equal(3, total);
            // Page index 1 holds the third match, so indexes are zero-based.
            Assert.Equal("page-dpt-3", department.GetListPager(2, 1, "T.DptName like 'page-dpt-%'", out total)[0].DptName);

            // 分类内分页：or 条件不越出该分类
            BLL.Software software = new BLL.Software();
            BLL.SoftRelCategory links = new BLL.SoftRelCategory();
            // Both software rows match the search text, but only inCat is linked to the category.
            int catId = new BLL.SoftCategory().Add(new SoftCategory { CatName = "page-cat" });
            int inCat = software.Add(new Software { Title = "page-soft", Desc = "x" });
            software.Add(new Software { Title = "page-soft", Desc = "page-soft" });
            links.Add(new SoftRelCategory { CatID = catId, SoftID = inCat });
            // The or condition must stay grouped inside the category restriction, giving a total
            // of 1. The same condition without a category matches 2.
            List<Software> found = software.GetListPagerByCatID(10, 0, catId, "T.Title like '%page-soft%' or T.Desc like '%page-soft%'", out total);
            Assert.Equal(1, total);
            Assert.Equal(inCat, found[0].ID);
            software.GetListPager(10, 0, "T.Title like '%page-soft%' or T.Desc like '%page-soft%'", out total);
            Assert.Equal(2, total);
        }

        [Fact]
        public void DeleteListTakesTheCommaList()
        {
            BLL.Department department = new BLL.Department();
            int a = department.Add(new Department { DptName = "del-a" });
            int b = department.Add(new Department { DptName = "del-b" });
            int c = department.Add(new Department { DptName = "del-c" });
            // An empty list returns false and deletes nothing.
            Assert.False(department.DeleteList(""));
            // The IDs are joined with commas, and b, which is not in the list, must survive.
            Assert.True(department.DeleteList(a + "," + c));
            Assert.False(department.Exists(a));
            Assert.True(department.Exists(b));
            Assert.False(department.Exists(c));
        }

        [Fact]
        public void SortMovesSwapWithTheNeighbour()
        {
            BLL.SoftRelCategory links = new BLL.SoftRelCategory();
            int catId = new BLL.SoftCategory().Add(new SoftCategory { CatName = "sort-cat" });
            for (int softId = 1; softId <= 3; softId++)
            {
                // Software 1, 2 and 3 get SortNO 10, 20 and 30. Only link rows are written, so
                // these software IDs need not exist.
                links.Add(new SoftRelCategory { CatID = catId, SoftID = softId, SortNO = softId * 10 });
            }
            // The assertions read GetModelList's order as the sort order.
            Func<int[]> order = () => links.GetModelList("CatID=" + catId).ConvertAll(l => l.SoftID).ToArray();

            // Moving 2 up swaps its sort number with its upper neighbour 1: 2 gets 10 and 1 gets
            // 20, giving the order 2, 1, 3.
            Assert.True(links.UpdateSortNo(catId, 2, true));
            Assert.Equal(new[] { 2, 1, 3 }, order());
            Assert.Equal(10, links.GetModel(catId, 2).SortNO);
            // Moving 1 down swaps it with 3, giving 2, 3, 1. A second move down fails because 1 is
            // already last.
            Assert.True(links.UpdateSortNo(catId, 1, false));
            Assert.Equal(new[] { 2, 3, 1 }, order());
            Assert.False(links.UpdateSortNo(catId, 1, false));

            // 排序号相同时也能移动
            for (int softId = 1; softId <= 3; softId++)
            {
                // Every SortNO is now 0, yet moving 2 up must still place it before 1.
                links.Update(catId, softId, 0);
            }
            Assert.True(links.UpdateSortNo(catId, 2, true));
            Assert.Equal(new[] { 2, 1, 3 }, order());
        }

        [Fact]
        public void DriverSummaryCountsFaultyDevicesOfTheCurrentVersion()
        {
            BLL.SystemDevice systemDevice = new BLL.SystemDevice();
            int totalBefore, abnormalBefore, total, abnormal;
            // Baseline counts are needed because terminals from other tests are in the same
            // database.
            systemDevice.GetSummaryDesc(out totalBefore, out abnormalBefore);

            // sum-bad has two current-version devices in state 10. sum-good's state-10 CPU is at
            // version 299, older than the terminal's 300, so only its state-22 disk counts and the
            // terminal stays normal. Total rises by 2 and abnormal by 1.
            TestEnv.Terminal("sum-bad", "10.7.0.1", 0, 300, TestEnv.Device(TestEnv.Disk, "d", 10, 300), TestEnv.Device(TestEnv.Cpu, "c", 10, 300));
            TestEnv.Terminal("sum-good", "10.7.0.2", 0, 300, TestEnv.Device(TestEnv.Disk, "d", 22, 300), TestEnv.Device(TestEnv.Cpu, "c", 10, 299));

            systemDevice.GetSummaryDesc(out total, out abnormal);
            Assert.Equal(totalBefore + 2, total);
            Assert.Equal(abnormalBefore + 1, abnormal);
            List<SystemDevice> list = systemDevice.GetListPager(10, 0, "T.Username like 'sum-%'", out total);
            // sum-bad is listed first with DSCount 2, and sum-good second with 0.
            Assert.Equal(new[] { 2, 0 }, list.ConvertAll(d => d.DSCount).ToArray());
            Assert.Equal("正常", list[1].DriverStates);
        }

        [Fact]
        public void DeletedDepartmentsLeaveTheirTerminalsInDepartmentZero()
        {
            BLL.SystemAssets assets = new BLL.SystemAssets();
            int x = new BLL.Department().Add(new Department { DptName = "dd-x" });
            int y = new BLL.Department().Add(new Department { DptName = "dd-y" });
            int kept = new BLL.Department().Add(new Department { DptName = "dd-kept" });
            int t1 = TestEnv.Terminal("dd-1", "10.6.0.1", x, 1);
            int t2 = TestEnv.Terminal("dd-2", "10.6.0.2", y, 1);
            int t3 = TestEnv.Terminal("dd-3", "10.6.0.3", kept, 1);

            // Both IDs in the comma list move their terminals to department 0, and the terminal in
            // the kept department stays put. An empty list returns false.
            Assert.True(assets.UpdateWhenDelDpt(x + "," + y));
            Assert.False(assets.UpdateWhenDelDpt(""));
            BLL.SystemSoftInfo ssi = new BLL.SystemSoftInfo();
            Assert.Equal(0, ssi.GetModel(t1).DptID);
            Assert.Equal(0, ssi.GetModel(t2).DptID);
            Assert.Equal(kept, ssi.GetModel(t3).DptID);
        }
    }
}
