// A stand-in for WMI's searcher (System.Management), a Windows service that Mono doesn't have.
// It answers "select * from Win32_PnPEntity where Name like '<pattern>'" from this machine's
// plug-and-play entity names, one a line in the file that PNP_ENTITIES names
// (/tmp/pnp-entities.txt by default); stubs/device.sh adds the stand-in board's entity there.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public List<ManagementObject> Get()
        {
            string fileName = Environment.GetEnvironmentVariable("PNP_ENTITIES") ?? "/tmp/pnp-entities.txt";
            // As in WQL, % stands for any run of characters and case is ignored.
            string like = Regex.Match(query, "like '(.*)'").Groups[1].Value;
            Regex pattern = new Regex("^" + Regex.Escape(like).Replace("%", ".*") + "$", RegexOptions.IgnoreCase);
            List<ManagementObject> found = new List<ManagementObject>();
            if (File.Exists(fileName))
            {
                foreach (string name in File.ReadAllLines(fileName))
                {
                    if (pattern.IsMatch(name))
                    {
                        found.Add(new ManagementObject { Properties = { { "Name", new PropertyData { Value = name } } } });
                    }
                }
            }
            return found;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        public Dictionary<string, PropertyData> Properties = new Dictionary<string, PropertyData>();
    }

    public class PropertyData
    {
        public object Value;
    }
}
