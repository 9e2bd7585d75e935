// Stand-in for AppCommonClassLibrary.AppCommonClass.CSimploConfigParaPerMachine of the outside library
// AppCommonClassLibrary (not served by any registry). Keeps this machine's settings as name=value lines
// (' comments) in the file given to GetInstance: an item is replaced where it stands, or added before
// the first [section] header, so the program's settings reader finds it among the keys outside any section.
using System.Collections.Generic;
using System.IO;

namespace AppCommonClassLibrary.AppCommonClass
{
    public class CSimploConfigParaPerMachine
    {
        static readonly Dictionary<string, CSimploConfigParaPerMachine> instances = new Dictionary<string, CSimploConfigParaPerMachine>();
        readonly string filePath;

        CSimploConfigParaPerMachine(string filePath)
        {
            this.filePath = filePath;
        }

        public static CSimploConfigParaPerMachine GetInstance(string filePath)
        {
            lock (instances)
            {
                string key = Path.GetFullPath(filePath);
                if (!instances.ContainsKey(key))
                {
                    instances[key] = new CSimploConfigParaPerMachine(key);
                }
                return instances[key];
            }
        }

        public void SetConfigPataItem(string key, string value)
        {
            lock (this)
            {
                List<string> lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath)) : new List<string>();
                int at = lines.Count;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Split('\'')[0].Trim();
                    if (line.StartsWith("["))
                    {
                        at = i;
                        break;
                    }
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim() == key)
                    {
                        lines.RemoveAt(i);
                        at = i;
                        break;
                    }
                }
                lines.Insert(at, key + "=" + value);
                File.WriteAllLines(filePath, lines.ToArray());
            }
        }
    }
}
