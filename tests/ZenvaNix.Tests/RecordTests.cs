/*
 * Exercises each BLL class end to end against the shared test database: a test inserts rows
 * through Add, reads them back through GetModel, GetModelList and GetModelByCache, updates them
 * and checks the stored values. Four of the five tests then delete what they created. The
 * constructor calls TestEnv.Init for every test, because xUnit builds a new instance of the class
 * per test. Tests spanning several tables create parent rows first and delete children before
 * parents. Names carry a rec- prefix, which keeps their filters clear of rows written by other
 * test classes.
 */
using System;
using System.Collections.Generic;
using Xunit;
using ZenvaNix.Model;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// L1: 每张表经 BLL（由 DataAccess 按 DAL 设置加载的 SQLite 数据层）写入并读回
    /// </summary>
    public class RecordTests
    {
        public RecordTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void AuthorizeRecords()
        {
            BLL.Authorize bll = new BLL.Authorize();
            // Add returns the new row's ID, and every later call in this test is keyed on it.
            // Level 2 is read back after both updates to show that neither one touches it.
            int id = bll.Add(new Authorize { LoginAccount = "rec-user", LoginPwd = "p", NickName = "n", Level = 2 });
            Assert.True(bll.Exists(id));
            Authorize model = bll.GetModel(id);
            model.NickName = "nick";
            Assert.True(bll.Update(model));
            // LastLoginTime has its own update call rather than going through Update. The full
            // date and time, down to the second, is compared later, so the stored value must
            // round-trip exactly.
            Assert.True(bll.UpdateLastLoginTime(id, new DateTime(2014, 3, 5, 14, 30, 0)));
            // The filter is a raw where fragment built by concatenation, and [0] needs at least
            // one match.
            Authorize read = bll.GetModelList("ID=" + id)[0];
            Assert.Equal("nick", read.NickName);
            Assert.Equal(new DateTime(2014, 3, 5, 14, 30, 0), read.LastLoginTime);
            Assert.Equal(2, read.Level);
            // The cached read happens only after the update, so even its first result must already
            // carry the new nickname.
            Assert.Equal("nick", bll.GetModelByCache(id).NickName);
            Assert.True(bll.Delete(id));
            // After Delete, GetModel is expected to return null rather than throw.
            Assert.Null(bll.GetModel(id));
        }

        [Fact]
        public void DepartmentRecords()
        {
            BLL.Department bll = new BLL.Department();
            int id = bll.Add(new Department { DptName = "rec-dpt" });
            // Department's Update takes the ID and the new name, not a model.
            Assert.True(bll.Update(id, "rec-dpt2"));
            Assert.Equal("rec-dpt2", bll.GetModel(id).DptName);
            Assert.Equal("rec-dpt2", bll.GetModelByCache(id).DptName);
            // The count is exactly 1 only while no other row in the shared database carries this
            // name.
            Assert.Equal(1, bll.GetRecordCount("DptName='rec-dpt2'"));
            // GetListByPage returns a DataSet, and the first row of its first table must hold the
            // renamed department.
            Assert.Equal("rec-dpt2", bll.GetListByPage("DptName like 'rec-dpt%'", "DptID", 1, 1).Tables[0].Rows[0]["DptName"]);
            // The check needs GetMaxId to exceed the ID just added, not merely equal it.
            Assert.True(bll.GetMaxId() > id);
            Assert.True(bll.Delete(id));
            Assert.False(bll.Exists(id));
        }

        [Fact]
        public void TerminalAndDeviceRecords()
        {
            BLL.SystemSoftInfo ssi = new BLL.SystemSoftInfo();
            BLL.Devices devices = new BLL.Devices();
            BLL.DeviceHwIDs hwids = new BLL.DeviceHwIDs();
            BLL.ClientDevices clientDevices = new BLL.ClientDevices();

            // UpdateVer 20141101120000 is larger than int.MaxValue (2147483647), so the assertion
            // on the next read checks that a long survives the round trip. The client and device
            // IDs returned here are the foreign keys for the rows below.
            int clientId = ssi.Add(new SystemSoftInfo { PCID = "rec-pc", Computer = "REC", IP = "10.0.0.9", UpdateVer = 20141101120000, iMemsize = 2048, CPU_TEMPERATURE = 40 });
            int deviceId = devices.Add(new Devices { HwIDhash = "h", DeviceClass = "{50127DC3-0F36-415E-A6CC-4CB3BE910B65}", DeviceDesc = "CPU X", PRIVETIXDriverState = 1 });
            int hwId = hwids.Add(new DeviceHwIDs { DeviceID = deviceId, HwID = "ACPI\\X" });
            // DriverState starts at 28 and is later set to 0 to check that Update writes it.
            int cdId = clientDevices.Add(new ClientDevices { ClientID = clientId, DeviceID = deviceId, DriverState = 28, UpdateTime = 100 });

            SystemSoftInfo info = ssi.GetModel(clientId);
            Assert.Equal(20141101120000, info.UpdateVer);
            info.AssetNo = "A-1";
            Assert.True(ssi.Update(info));
            Assert.Equal("A-1", ssi.GetModelList("ClientID=" + clientId)[0].AssetNo);
            Assert.Equal(40, ssi.GetModelByCache(clientId).CPU_TEMPERATURE);
            Assert.Equal("CPU X", devices.GetModelList("DeviceID=" + deviceId)[0].DeviceDesc);
            Assert.Equal("ACPI\\X", hwids.GetModel(hwId).HwID);
            ClientDevices cd = clientDevices.GetModelList("ClientDeviceID=" + cdId)[0];
            Assert.Equal(28, cd.DriverState);
            cd.DriverState = 0;
            Assert.True(clientDevices.Update(cd));
            Assert.Equal(0, clientDevices.GetModel(cdId).DriverState);

            // Rows are deleted in reverse order of creation: the link, the hardware ID, the
            // device, then the client, so children go before their parents.
            Assert.True(clientDevices.Delete(cdId));
            Assert.True(hwids.Delete(hwId));
            Assert.True(devices.Delete(deviceId));
            Assert.True(ssi.Delete(clientId));
            Assert.Null(ssi.GetModel(clientId));
        }

        [Fact]
        public void CatalogueRecords()
        {
            BLL.SoftCategory categories = new BLL.SoftCategory();
            BLL.Software software = new BLL.Software();
            BLL.SoftRelCategory links = new BLL.SoftRelCategory();

            int catId = categories.Add(new SoftCategory { CatName = "rec-cat", CatSortNO = 5 });
            int softId = software.Add(new Software { Title = "rec-soft", Desc = "d", Version = "1.0", RDate = 20140101, Url = "soft/rec.exe" });
            // Unlike the other Add calls, this one returns a bool: a link row is addressed by its
            // category and software pair, as the GetModel, Update and Delete calls below show.
            Assert.True(links.Add(new SoftRelCategory { CatID = catId, SoftID = softId, SortNO = 3 }));

            Assert.True(categories.Update(catId, "rec-cat2"));
            Assert.Equal("rec-cat2", categories.GetModel(catId).CatName);
            Software soft = software.GetModel(softId);
            soft.Title = "rec-soft2";
            Assert.True(software.Update(soft));
            Assert.Equal(20140101, software.GetModelList("ID=" + softId)[0].RDate);
            Assert.Equal("rec-soft2", software.GetModelByCache(softId).Title);
            // This Update takes the pair and a new SortNO, changing it here from 3 to 4.
            Assert.True(links.Update(catId, softId, 4));
            Assert.Equal(4, links.GetModel(catId, softId).SortNO);

            // The link is removed before the software and the category it joins.
            Assert.True(links.Delete(catId, softId));
            Assert.False(links.Exists(catId, softId));
            Assert.True(software.Delete(softId));
            Assert.True(categories.Delete(catId));
        }

        [Fact]
        public void MainVersionRecord()
        {
            BLL.MainVersion bll = new BLL.MainVersion();
            // MainVersion has no key: Update takes the new value as a string and GetModel takes no
            // argument. Nothing is deleted, so the value stays set for later tests.
            Assert.True(bll.Update("20140102030405"));
            Assert.Equal("20140102030405", bll.GetModel().UpdateTime);
        }
    }
}
