/*
 * Strips configured blacklist substrings from a computer name. ReadBlackKeys loads the keys from
 * an ini file under the site root on every call, and PrepareComputer removes each key in file
 * order and then trims the result.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ZenvaNix.Config;

namespace ZenvaNix.BLL
{
    /// <summary>
    /// 计算机编辑帮助类
    /// </summary>
    public class ComputerHelper
    {
        /// <summary>
        /// Returns an empty list when the file is absent. The first line is skipped as a section
        /// header, and only non-empty lines become keys; they are not trimmed, so spaces are part
        /// of a key.
        /// </summary>
        private static List<string> ReadBlackKeys()
        {
            List<string> keys = new List<string>();
            string siteroot = ConfigurationManager.Instance.GetConfigString("SiteRoot");
            string keysPath = siteroot.TrimEnd(new char[] { '/', '\\' }) + "/ComputerBlackKeys.ini";
            if (File.Exists(keysPath))
            {
                using (FileStream fs = new FileStream(keysPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if (fs.CanRead)
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            //首行为SectionName
                            if (!sr.EndOfStream)
                                sr.ReadLine();
                            string key = string.Empty;
                            while (!sr.EndOfStream)
                            {
                                key = sr.ReadLine();
                                if (!string.IsNullOrEmpty(key))
                                {
                                    keys.Add(key);
                                }
                            }
                        }
                    }
                }
            }
            return keys;
        }

        public static string PrepareComputer(string computer)
        {
            string newComputer = computer;
            List<string> blackKeys = ReadBlackKeys();
            if (blackKeys.Count > 0)
            {
                // Keys apply in file order, so a later key can match text left behind by an
                // earlier removal. For example, "PC-Test01" with key "Test" becomes "PC-01".
                foreach (var key in blackKeys)
                {
                    if (newComputer.Contains(key))
                    {
                        newComputer = newComputer.Replace(key, string.Empty);
                        
                    }
                }
            }
            return newComputer.Trim();
        }
    }
}
