/*
 * Checks the report BLL classes that join terminals, departments and devices. The first test
 * builds one terminal whose devices span several classes, through TestEnv helpers, then reads the
 * asset and driver views back singly, paged and filtered. Those views depend on device rows
 * sharing the terminal's update version: a device on an older version is expected in neither list.
 * The second test covers the listing of devices flagged as lacking a PRIVETIX driver, one row per
 * hardware ID.
 */
using System.Collections.Generic;
using Xunit;
using ZenvaNix.Model;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// L2: 资产与驱动报表
    /// </summary>
    public class ReportTests
    {
        public ReportTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void AssetAndDriverReports()
        {
            int dptId = new BLL.Department().Add(new Department { DptName = "rep-dpt" });
            // The terminal is at version 200. The board at version 100 is stale and shows up
            // nowhere. The {other} device appears in the driver list but not in the asset details.
            int clientId = TestEnv.Terminal("rep-pc", "10.9.0.1", dptId, 200,
                TestEnv.Device(TestEnv.Disk, "rep disk", 28, 200), TestEnv.Device(TestEnv.Cpu, "rep cpu", 0, 200),
                TestEnv.Device(TestEnv.Display, "rep display", 22, 200), TestEnv.Device(TestEnv.Board, "old board", 5, 100),
                TestEnv.Device("{other}", "rep other", -1, 200));
            int total;

            SystemAssets asset = new BLL.SystemAssets().GetModel(clientId);
            Assert.Equal("rep-dpt", asset.DptName);
            Assert.Equal("处理器", asset.ClassCnName);
            List<SystemAssets> assets = new BLL.SystemAssets().GetListPager(10, 0, "T.PCID='rep-pc'", out total);
            Assert.Equal(1, total);
            Assert.Equal(200, assets[0].UpdateVer);

            List<SystemAssetsDetail> details = new BLL.SystemAssetsDetail().GetList(clientId, 200);
            Assert.Equal(new[] { "rep cpu", "rep disk", "rep display" }, details.ConvertAll(d => d.DeviceDesc).ToArray());
            Assert.Equal(TestEnv.Cpu, details[0].ClassGUID);

            SystemDevice device = new BLL.SystemDevice().GetListPager(10, 0, "T.IP like '10.9.%'", out total)[0];
            Assert.Equal(1, total);
            // The expected 2 matches the two devices not described as normal in the driver list
            // below: state 28 and state -1.
            Assert.Equal(2, device.DSCount);
            Assert.Equal("rep cpu", device.CpuDesc);
            Assert.Equal("2.0", device.MemsizeGB);
            Assert.Equal("rep-dpt", device.DptName);

            List<SystemDeviceDetail> drivers = new BLL.SystemDeviceDetail().GetList(clientId, 200);
            // The order is CPU, disk, display, then other. States 0 and 22 read as normal, 28 as a
            // driver fault and -1 as no driver.
            Assert.Equal(new[] { "正常", "<span class=\"bkf4\">驱动异常</span>", "正常", "<span class=\"bkf4\">无驱动</span>" },
                drivers.ConvertAll(d => d.DriverStateDesc).ToArray());
            Assert.Equal("处理器", drivers[0].ClassCnName);
        }

        [Fact]
        public void DevicesWithoutPrivetixDriver()
        {
            // Only the device with PRIVETIXDriverState -1 belongs in this report. The state-1
            // device matches the same description filter but must add no rows.
            int missing = new BLL.Devices().Add(new Devices { DeviceDesc = "rep no driver", PRIVETIXDriverState = -1 });
            new BLL.Devices().Add(new Devices { DeviceDesc = "rep has driver", PRIVETIXDriverState = 1 });
            new BLL.DeviceHwIDs().Add(new DeviceHwIDs { DeviceID = missing, HwID = "PCI\\VEN_B" });
            new BLL.DeviceHwIDs().Add(new DeviceHwIDs { DeviceID = missing, HwID = "PCI\\VEN_A" });
            int total;

            List<SystemDeviceNonPRIVETIX> list = new BLL.SystemDeviceNonPRIVETIX().GetListPager(10, 0, "T.DeviceDesc like 'rep %'", out total);
            // The total is 2 although only one device qualifies, because the report has one row
            // per hardware ID of that device.
            Assert.Equal(2, total);
            // Rows come back sorted by HwID, with VEN_A before VEN_B even though B was inserted
            // first, and SEQNO rises in that order.
            Assert.Equal(new[] { "PCI\\VEN_A", "PCI\\VEN_B" }, list.ConvertAll(d => d.HwID).ToArray());
            Assert.True(list[0].SEQNO < list[1].SEQNO);
            Assert.Contains(new BLL.SystemDeviceNonPRIVETIX().GetList(), d => d.DeviceID == missing);
        }
    }
}
