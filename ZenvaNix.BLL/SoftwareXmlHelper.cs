/*
 * Regenerates the software catalogue as an XML file under the site root. The root SoftCategory
 * carries the current version stamp, each category becomes a SoftCategoryItem, and each software
 * linked to it becomes a SoftItem whose item child holds the text fields. Data is gathered from
 * four business classes: categories first, then their links, then each linked software by id.
 * MainVersion.Update calls this after storing a new stamp, so the file's nLastUpdate tracks the
 * latest write.
 */
using System;
using System.IO;
using System.Xml;
using ZenvaNix.Config;
using ZenvaNix.Model;
using System.Collections.Generic;
using ZenvaNix.MainVersionService;

namespace ZenvaNix.BLL
{
    public class SoftwareXmlHelper
    {
        public static void CreateXml()
        {
            XmlDocument xDoc = new XmlDocument();
            MainVersion mv = new MainVersion();
            SoftCategory sc = new SoftCategory();
            SoftRelCategory src = new SoftRelCategory();
            Software s = new Software();

            // If no version record is found, mvm is null and the attribute assignment below throws
            // before any file is written.
            ZenvaNix.Model.MainVersion mvm = mv.GetModel();

            // Categories are listed with an empty condition string.
            List<ZenvaNix.Model.SoftCategory> scList = sc.GetModelList(string.Empty);

            XmlElement softCategory = xDoc.CreateElement("SoftCategory");
            softCategory.SetAttribute("nLastUpdate", mvm.UpdateTime);
            foreach (var softItem in scList)
            {
                XmlElement SoftCategoryItem = xDoc.CreateElement("SoftCategoryItem");
                // catType is written as the constant "0" for every category.
                SoftCategoryItem.SetAttribute("catType", "0");
                SoftCategoryItem.SetAttribute("catid", softItem.CatID.ToString());
                SoftCategoryItem.SetAttribute("catname", softItem.CatName);

                // There is one link query per category and one software query per link, so a
                // catalogue with 5 categories and 40 links issues 45 list queries beyond the
                // category list.
                var srcList = src.GetModelList("CatID=" + softItem.CatID);
                foreach (var srcItem in srcList)
                {
                    //取对应的Software
                    var softList = s.GetModelList("ID=" + srcItem.SoftID);
                    foreach (var sitem in softList)
                    {
                        //每一个软件
                        XmlElement SoftItem = xDoc.CreateElement("SoftItem");
                        SoftItem.SetAttribute("nLastUpdate", sitem.nLastUpdate);

                        XmlElement item = xDoc.CreateElement("item");

                        XmlElement id = xDoc.CreateElement("id");
                        id.InnerText = sitem.ID.ToString();
                        item.AppendChild(id);

                        XmlElement title = xDoc.CreateElement("title");
                        // Double quotes in title and desc become single quotes; null or empty
                        // values are written as empty text.
                        title.InnerText = string.IsNullOrEmpty(sitem.Title) ? string.Empty : sitem.Title.Replace("\"", "'");
                        item.AppendChild(title);

                        XmlElement desc = xDoc.CreateElement("desc");
                        desc.InnerText = string.IsNullOrEmpty(sitem.Desc) ? string.Empty : sitem.Desc.Replace("\"", "'");
                        item.AppendChild(desc);

                        XmlElement process = xDoc.CreateElement("process");
                        process.InnerText = sitem.Process;
                        item.AppendChild(process);

                        XmlElement version = xDoc.CreateElement("version");
                        version.InnerText = sitem.Version;
                        item.AppendChild(version);

                        XmlElement fversion = xDoc.CreateElement("fversion");
                        fversion.InnerText = sitem.FVersion;
                        item.AppendChild(fversion);

                        XmlElement rdate = xDoc.CreateElement("rdate");
                        // A null RDate produces an empty rdate element rather than omitting it.
                        rdate.InnerText = sitem.RDate.HasValue ? sitem.RDate.Value.ToString() : string.Empty;
                        item.AppendChild(rdate);

                        XmlElement size = xDoc.CreateElement("size");
                        size.InnerText = sitem.Size;
                        item.AppendChild(size);

                        XmlElement img = xDoc.CreateElement("img");
                        // Slashes are trimmed on both sides of the join so that exactly one
                        // separates the parts: httpUrl "base/" with Img "/a.png" gives
                        // "base/a.png". An empty Img falls back to the DefaultImage setting,
                        // joined the same way.
                        img.InnerText = string.IsNullOrEmpty(sitem.Img) ? ConfigurationManager.Instance.GetConfigString("httpUrl").TrimEnd(new char[] { '/', '\\' }) + "/" 
                            + ConfigurationManager.Instance.GetConfigString("DefaultImage").TrimStart(new char[] { '/', '\\' })
                            : ConfigurationManager.Instance.GetConfigString("httpUrl").TrimEnd(new char[] { '/', '\\' }) + "/" + sitem.Img.TrimStart(new char[] { '/', '\\' });
                        item.AppendChild(img);

                        XmlElement url = xDoc.CreateElement("url");
                        // Only httpUrl is trimmed here; Url is appended as stored.
                        url.InnerText = ConfigurationManager.Instance.GetConfigString("httpUrl").TrimEnd(new char[] { '/', '\\' }) + "/" + sitem.Url;
                        item.AppendChild(url);

                        XmlElement openlink = xDoc.CreateElement("openlink");
                        openlink.InnerText = sitem.Openlink;
                        item.AppendChild(openlink);

                        XmlElement sign = xDoc.CreateElement("sign");
                        sign.InnerText = sitem.Sign;
                        item.AppendChild(sign);

                        XmlElement info = xDoc.CreateElement("info");
                        info.InnerText = sitem.Info;
                        item.AppendChild(info);

                        XmlElement smkey = xDoc.CreateElement("smkey");
                        smkey.InnerText = sitem.SMKey;
                        item.AppendChild(smkey);

                        SoftItem.AppendChild(item);
                        SoftCategoryItem.AppendChild(SoftItem);
                    }
                }

                softCategory.AppendChild(SoftCategoryItem);
            }
            // The single root element is attached last, after all categories are built.
            xDoc.AppendChild(softCategory);


            // SiteRoot loses its trailing slashes and SoftwareXmlFile is appended directly, so any
            // separator must come from that constant.
            string xmlPath = ConfigurationManager.Instance.GetConfigString("SiteRoot").TrimEnd(new char[] { '/', '\\' })
                + ZenvaNix.MainVersionService.MainVersion.SoftwareXmlFile;
            string dir = Path.GetDirectoryName(xmlPath);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            // FileMode.Create replaces any previous file; FileShare.Read lets readers open it
            // while it is being written.
            using (FileStream fs = new FileStream(xmlPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                if (fs.CanWrite)
                {
                    xDoc.Save(fs);
                }
            }
        }
    }
}
