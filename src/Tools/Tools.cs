using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Management;

using System.Net;
using System.Net.NetworkInformation;

namespace Tools
{
    /// <summary>
    /// Static helpers for window placement, CH340 port discovery, file and web access, and a
    /// key-value config; no instance state is used.
    /// </summary>
    public class Tools
    {
        //Function: Make a form in center of another.
        //Argument: Box1(formChild) the form you want to show in center of another.
        //          Box2(formFather) the form you want box1 show in center of it.
        public static void MoveWindowToCenter(Form formChild,Form formFather)
        {
            // Centres by midpoints: a 400-wide parent at X=100 and a 200-wide child give X = 100 +
            // 200 - 100 = 200.
            int left = formFather.Location.X + formFather.Width / 2 - formChild.Width / 2;
            int top = formFather.Location.Y + formFather.Height / 2 - formChild.Height / 2;
            formChild.Location = new Point(left, top);
        }

        #region get serial COM port number.
        /// <summary>
        /// Returns full device names of every PnP entity whose name contains CH340; empty list when
        /// none are attached.
        /// </summary>
        public static List<string> GetSerialList()
        {
            List<string> serialPortNameList = new List<string>();

            //only get the CH340 serial port number.
            string CH340 = "CH340";
            using (var searcher = new ManagementObjectSearcher
                    ("select * from Win32_PnPEntity where Name like '%" + CH340 + "%'"))
            {
                // Entities whose Name is null are skipped, so the list holds only readable names.
                var hardInfos = searcher.Get();
                foreach (var hardInfo in hardInfos)
                {
                    if (hardInfo.Properties["Name"].Value != null)
                    {
                        string caption = hardInfo.Properties["Name"].Value.ToString();

                        serialPortNameList.Add(caption);
                    }
                }
            }

            return serialPortNameList;
        }
        
        /// <summary>
        /// Fills the combo box with just the port part of each name, e.g. "USB-SERIAL CH340 (COM3)"
        /// becomes "COM3".
        /// </summary>
        public static void GetSerialList(ComboBox comboBox)
        {
            List<string> serialPortNameList = new List<string>();

            //only get the CH340 serial port number.
            string CH340 = "CH340";
            using (var searcher = new ManagementObjectSearcher
                    ("select * from Win32_PnPEntity where Name like '%" + CH340 + "%'"))
            {
                var hardInfos = searcher.Get();
                foreach (var hardInfo in hardInfos)
                {
                    if (hardInfo.Properties["Name"].Value != null)
                    {
                        string caption = hardInfo.Properties["Name"].Value.ToString();

                        serialPortNameList.Add(caption);
                    }
                }
            }

            // The list is cleared first so repeated calls never leave stale or duplicate ports.
            comboBox.Items.Clear();
            foreach (string s in serialPortNameList)
            {
                // Assumes each name contains "COM"; a name without it makes IndexOf return -1 and
                // Substring throw.
                comboBox.Items.Add(s.Substring(s.IndexOf("COM")).Replace(")", ""));
            }
            // The first port is preselected only when at least one was found, since SelectedIndex
            // 0 on an empty list throws.
            if (comboBox.Items.Count != 0)
            {
                comboBox.SelectedIndex = 0;
            }
        }
        #endregion

        //to Hex form.
        private string ByteToString(byte b)
        {
            // Two upper-case hex digits per byte: 10 becomes "0A".
            return Convert.ToString(b, 16).PadLeft(2, '0').ToUpper();
        }

        #region open & close file
        public class FileHelper
        {
            //to Save data as a file.
            bool Save(string fileName, byte[] data)
            {
                try
                {
                    // FileMode.Create truncates an existing file; a null array still leaves an
                    // empty file.
                    using (FileStream fs = new FileStream(fileName, FileMode.Create))
                    {
                        if (data != null)
                        {
                            fs.Write(data, 0, data.Length);
                        }
                    }
                }
                catch
                {
                    // Any IO failure is reported only as false.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Plain int sum of byte values with no wrap to a byte width: bytes {0xFF, 0x02} must
            /// match 257.
            /// </summary>
            public static bool CheckFileSum(byte[] file,int sum)
            {
                int s = 0;
                foreach (byte b in file)
                {
                    s += b;
                }

                return s == sum;
            }

            //to get a test gif file from disk.
            public static Bitmap LoadImageFromFile(string fileName)
            {
                if (!File.Exists(fileName))
                {
                    return null;
                }

                Bitmap bitmap = null;
                try
                {
                    // Reading from an explicit stream that is then closed, even when decoding
                    // fails, avoids keeping the file locked by the bitmap.
                    using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        // A copy is made while the stream is open because the decoded bitmap, a GIF
                        // say, reads from it for its lifetime.
                        bitmap = new Bitmap(Bitmap.FromStream(fs));
                    }
                }   
                catch 
                {
                }
                // null when the file is not an image, as when it is missing.
                return bitmap;  
            }

            //to get a test string from disk.
            public static string GetContentFromFile(string fileName)
            {
                if (!File.Exists(fileName))//文件存在吗？
                {
                    return null;
                }
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);//file stream
                StreamReader sr = new StreamReader(fs);                 //file Reader.
                string s = sr.ReadToEnd();
                sr.Close();
                fs.Close();

                return s;
            }

            //get file name head.
            //ex.If you input "672621621.txt" it will return "txt".
            public static string GetFileTypeName(string fileName)
            {
                // Returns null when there is no dot at all.
                if (!fileName.Contains('.'))
                {
                    return null;
                }
                // Splits at the last dot, so "a.tar.gz" yields "gz".
                int pos = fileName.LastIndexOf('.');
                return fileName.Substring(pos + 1, fileName.Length - pos - 1).ToLower();
            }
        }
        #endregion

        #region TCP & Http
        public class WebHelper
        {
            /// <summary>
            /// Any failure, including a bad URL or network error, yields an empty string rather
            /// than an exception.
            /// </summary>
            public static string GetWebSource(string url)
            {
                try
                {
                    string source = "";
                    using (WebClient wc = new WebClient())
                    using (Stream stream = wc.OpenRead(url))
                    using (StreamReader streamReader = new StreamReader(stream, Encoding.UTF8))
                    {
                        source = streamReader.ReadToEnd();
                    }

                    return source;
                }
                catch
                {
                    return "";
                }
            }


            /// <summary>
            /// True only when the whole download call finished without throwing; the client is
            /// disposed either way.
            /// </summary>
            public static bool DownloadFile(string remotePath, string localPath)
            {
                WebClient wc = new WebClient();
                try
                {
                    wc.DownloadFile(remotePath, localPath);
                    return true;
                }
                catch 
                {
                    return false;
                }
                finally
                {
                    wc.Dispose();
                }
            }

            /// <summary>
            /// Starts a background upload after waiting delay milliseconds and returns at once; an
            /// upload error is dropped on that thread, as one in starting it is here.
            /// </summary>
            public static void UploadFileAsyc(string remotePage,string localFileName,int delay)
            {
                try
                {
                    Thread uploadThread = new Thread(new ThreadStart(() =>
                    {
                        Thread.Sleep(delay);
                        WebClient wc = new WebClient();
                        try
                        {
                            wc.UploadFile(remotePage, "POST", localFileName);
                        }
                        catch { }
                        wc.Dispose();
                    }));
                    uploadThread.Start();
                }
                catch { }
            }
        }



        #endregion


        #region Config
        /// <summary>
        /// Holds settings as text pairs serialized as "&lt;key&gt; = &lt;value&gt;;" lines; keys
        /// are unique.
        /// </summary>
        public class Config
        {
            //dicrionary to save the key-value of config.
            Dictionary<string, string> configList = new Dictionary<string, string>();

            public Config(){}
            //build a config class by a current config string.
            public Config(string configText)
            {
                // Parsing replaces the empty dictionary; malformed entries are dropped.
                configList = InitConfigFromText(configText);
            }
            //add or modify a kv
            public void AddOrModify(string key, string value)
            {
                // Overwrites an existing key rather than throwing on duplicates.
                if (configList.ContainsKey(key))
                {
                    configList[key] = value;
                }
                else
                {
                    configList.Add(key, value);
                }
            }
            //remove a config key-value pair.
            public void Delete(string key)
            {
                if (configList.ContainsKey(key))
                {
                    configList.Remove(key);
                }
            }
            //get if a key is inside configList.
            public bool Contains(string key)
            {
                return configList.ContainsKey(key);
            }
            //get a value by a key.
            public string GetConfig(string key)
            {
                if (configList.ContainsKey(key))
                {
                    return configList[key];
                }
                // A missing key reads as an empty string, so callers cannot tell it from a stored
                // empty value.
                return "";
            }
            //save the content to a file to let machine boot load configList from it.
            public void Save(string fileName)
            {
                // FileMode.Create replaces the whole file with the current set.
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    streamWriter.Write(GetAllConfig());

                    streamWriter.Flush();
                }
            }
            //get a config string about all configs inside configList.
            public string GetAllConfig()
            {
                StringBuilder stringBuilder = new StringBuilder();

                //range all config inside configList and save all them to stringBuilder.
                foreach (KeyValuePair<string, string> kv in configList)
                {
                    // The value may not contain ';' or '>' or it will not parse back the same way.
                    stringBuilder.Append("<" + kv.Key + "> = <" + kv.Value + ">;\r\n");
                }

                return stringBuilder.ToString();
            }

            //creat configList from a config text.
            //text is like "<listen port>=<5476>;\r\n<loop test>=<false>;\r\n"
            Dictionary<string, string> InitConfigFromText(string text)
            {
                Dictionary<string, string> kvs = new Dictionary<string, string>();
                // Entries are split on ';', so text with ';' inside a key or value breaks into
                // pieces.
                string[] kvStrings = text.Split(';');
                foreach (string kvString in kvStrings)
                {
                    if (kvString.Contains("="))//if this string contain "="
                    {
                        #region use IndexOf to get positons in string.
                        int keyStart = kvString.IndexOf('<');
                        int keyEnd = kvString.IndexOf('>', keyStart + 1);
                        int valueStart = kvString.IndexOf('<', keyEnd + 1);
                        int valueEnd = kvString.IndexOf('>', valueStart + 1);
                        // Any entry lacking a full <key>...<value> bracket pair is skipped
                        // silently.
                        if ((keyStart == -1)  || 
                            (keyEnd == -1)    ||
                            (valueStart == -1)||
                            (valueEnd == -1)    )
                        {
                            //is there some char not exist in this string?
                            continue;
                        }
                        #endregion

                        //get substring from start pos and end pos.
                        string key = kvString.Substring(keyStart + 1, keyEnd - keyStart - 1);
                        string value = kvString.Substring(valueStart + 1, valueEnd - valueStart - 1);

                        // On duplicate keys the first occurrence wins.
                        if (!kvs.ContainsKey(key))
                        {
                            kvs.Add(key, value);
                        }
                    }

                }
                return kvs;
            }

        }
        #endregion



    }
}
