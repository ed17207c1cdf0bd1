/*
 * Drives BLL code against the TerminalHost process that HostFixture runs once for the whole class,
 * so its printed lines and its temperature file carry over between tests. One test checks that
 * catalogue changes rewrite xml/softdata.xml and send the host a version notice. Two tests cover
 * the temperature query and its reply parser, and one checks computer-name cleaning against
 * ComputerBlackKeys.ini.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using ZenvaNix.MainVersionService;
using ZenvaNix.Model;

namespace ZenvaNix.Tests
{
    /// <summary>
    /// L3 发布软件目录并通知主机，L4 查询温度，L5 计算机型号去除黑名单关键字；主机由替身担任
    /// </summary>
    public class HostTests : IClassFixture<HostFixture>
    {
        private readonly HostFixture host;
        private readonly string httpUrl = "http://127.0.0.1:" + TestEnv.SitePort + "/";

        public HostTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void CatalogueChangesArePublishedAndTheHostIsNotified()
        {
            int catId = new BLL.SoftCategory().Add(new SoftCategory { CatName = "pub-cat" });
            int softId = new BLL.Software().Add(new Software { Title = "pub \"soft\"", Url = "soft/pub.exe", RDate = 20140301 });
            new BLL.SoftRelCategory().Add(new SoftRelCategory { CatID = catId, SoftID = softId });

            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(TestEnv.SiteRoot, "xml", "softdata.xml"));
            // The file's nLastUpdate must equal MainVersion's UpdateTime, and the same value must
            // come back as the version in the host's notice line below.
            string stamp = xml.DocumentElement.GetAttribute("nLastUpdate");
            Assert.Equal(new BLL.MainVersion().GetModel().UpdateTime, stamp);
            XmlNode item = xml.SelectSingleNode("/SoftCategory/SoftCategoryItem[@catid='" + catId + "'][@catname='pub-cat']/SoftItem/item");
            // Double quotes in the title are expected as single quotes in the XML.
            Assert.Equal("pub 'soft'", item["title"].InnerText);
            Assert.Equal("20140301", item["rdate"].InnerText);
            Assert.Equal(httpUrl + "soft/pub.exe", item["url"].InnerText);
            // No image was set, so the default image path is expected.
            Assert.Equal(httpUrl + "images/default.png", item["img"].InnerText);
            host.WaitFor("notice server=1 version=" + stamp + " url=" + httpUrl + "xml/softdata.xml");

            // 排序移动也重新发布：目录中的分类与分类内软件按新顺序排列
            BLL.SoftRelCategory links = new BLL.SoftRelCategory();
            links.Add(new SoftRelCategory { CatID = catId, SoftID = new BLL.Software().Add(new Software { Title = "pub-second" }), SortNO = 1 });
            int nextCat = new BLL.SoftCategory().Add(new SoftCategory { CatName = "pub-next" });
            // Moving the software and the new category must republish the file: the XML order is
            // compared with the order GetModelList returns for the category's links and for all
            // categories.
            Assert.True(links.UpdateSortNo(catId, softId, false));
            Assert.True(new BLL.SoftCategory().UpdateSortNo(nextCat, true));
            xml.Load(Path.Combine(TestEnv.SiteRoot, "xml", "softdata.xml"));
            Func<string, string[]> ids = path => xml.SelectNodes(path).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
            Assert.Equal(links.GetModelList("CatID=" + catId).ConvertAll(l => l.SoftID.ToString()).ToArray(),
                ids("/SoftCategory/SoftCategoryItem[@catid='" + catId + "']/SoftItem/item/id"));
            Assert.Equal(new BLL.SoftCategory().GetModelList("").ConvertAll(c => c.CatID.ToString()).ToArray(), ids("/SoftCategory/SoftCategoryItem/@catid"));

            // Deleting the category must drop its node from the republished file.
            new BLL.SoftCategory().Delete(catId);
            xml.Load(Path.Combine(TestEnv.SiteRoot, "xml", "softdata.xml"));
            Assert.Null(xml.SelectSingleNode("/SoftCategory/SoftCategoryItem[@catid='" + catId + "']"));
        }

        [Fact]
        public void TemperatureQueryReturnsTheHostsValues()
        {
            // pc-2 maps to cpu 72, mainboard 61, harddisk 56, display 81 and fan 2400. pc-9 is not
            // listed, so the host returns zeros for it, and the records keep the request order.
            File.WriteAllText(host.TemperatureFile, "pc-1 45.5 40 35 50 1800\npc-2 72 61 56 81 2400\n");
            QueryTemperature.Temperaturerep rep = BLL.TemperatureHelper.QueryTemperature(new[] { "pc-2", "pc-9" });
            Assert.Equal(0xEC, rep.Header.CCmdId);
            Assert.Equal(2, rep.Pcidcount);
            Assert.Equal(new[] { "pc-2", "pc-9" }, rep.Temparr.ConvertAll(t => t.Pcid.ToString()).ToArray());
            Assert.Equal(new[] { 72f, 61f, 56f, 81f, 2400f },
                new[] { rep.Temparr[0].Cputemp, rep.Temparr[0].MainBoardtemp, rep.Temparr[0].HDDtemp, rep.Temparr[0].Displaytemp, rep.Temparr[0].Cpufan });
            Assert.Equal(0f, rep.Temparr[1].Cputemp);

            // 每次查询用完即关闭套接字
            GC.Collect();
            // Finalizing already-dropped objects first keeps their handles out of the baseline,
            // and three more queries must then leave no extra entries in /proc/self/fd.
            GC.WaitForPendingFinalizers();
            int open = Directory.GetFileSystemEntries("/proc/self/fd").Length;
            for (int i = 0; i < 3; i++)
            {
                BLL.TemperatureHelper.QueryTemperature(new[] { "pc-1" });
            }
            Assert.True(Directory.GetFileSystemEntries("/proc/self/fd").Length <= open);
        }

        [Fact]
        public void ReplyParsingReadsEveryRecordAndToleratesShortReplies()
        {
            // The reply is built by hand: the two header bytes, a count of 2, then for each PCID
            // five floats offset by the PCID's length, followed by the PCID string. So pc-bb gives
            // Cputemp 1.5 + 5 = 6.5, and pc-a gives Cpufan 5 + 4 = 9.
            List<byte> reply = new List<byte> { 0xEC, 0x00 };
            reply.AddRange(BitConverter.GetBytes(2));
            foreach (string pcid in new[] { "pc-a", "pc-bb" })
            {
                foreach (float value in new[] { 1.5f, 2f, 3f, 4f, 5f })
                {
                    reply.AddRange(BitConverter.GetBytes(value + pcid.Length));
                }
                reply.AddRange(new SStr(pcid).ToBytes());
            }
            QueryTemperature.Temperaturerep rep = QueryTemperature.Temperaturerep.Parse(reply.ToArray(), 0);
            Assert.Equal(2, rep.Temparr.Count);
            Assert.Equal("pc-bb", rep.Temparr[1].Pcid.ToString());
            Assert.Equal(6.5f, rep.Temparr[1].Cputemp);
            Assert.Equal(9f, rep.Temparr[0].Cpufan);

            QueryTemperature.Temperaturerep headerOnly = QueryTemperature.Temperaturerep.Parse(new byte[] { 0xEC, 0x00 }, 0);
            Assert.Equal(0, headerOnly.Pcidcount);
            Assert.Empty(headerOnly.Temparr);
            // 6 + 10 keeps the header, the count and only 10 bytes of the first record. Parse
            // still reports a count of 2 but yields one record, and its Cputemp is 0 rather than
            // the 5.5 those bytes hold.
            QueryTemperature.Temperaturerep truncated = QueryTemperature.Temperaturerep.Parse(reply.GetRange(0, 6 + 10).ToArray(), 0);
            Assert.Equal(2, truncated.Pcidcount);
            Assert.Equal(0f, Assert.Single(truncated.Temparr).Cputemp);
        }

        [Fact]
        public void ComputerNamesLoseTheBlackListedKeys()
        {
            string keys = Path.Combine(TestEnv.SiteRoot, "ComputerBlackKeys.ini");
            File.WriteAllText(keys, "[ComputerBlackKeys]\nTo be filled by O.E.M.\n\n-PC\n");
            // Both listed keys are removed from the name and the leftover spaces trimmed.
            Assert.Equal("Lab", BLL.ComputerHelper.PrepareComputer(" Lab-PC To be filled by O.E.M."));
            File.Delete(keys);
            // Without the file nothing is removed except the surrounding spaces.
            Assert.Equal("Lab-PC", BLL.ComputerHelper.PrepareComputer(" Lab-PC "));
        }
    }
}
