// Stand-in for AppCommonClassLibrary.Crypto of the outside library AppCommonClassLibrary (not served by any
// registry): object files of the data recorder, stored with BinaryFormatter and gzip-compressed when asked;
// no encryption (the bEncrypt flag is not acted on). Also the two helpers the recorder calls from this namespace.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace AppCommonClassLibrary.Crypto
{
    public static class CompObjFile
    {
        public static void SaveCompObj(object obj, string filePath, bool bCompress)
        {
            using (Stream fs = File.Create(filePath))
            using (Stream s = bCompress ? new GZipStream(fs, CompressionMode.Compress) : fs)
            {
                new BinaryFormatter().Serialize(s, obj);
            }
        }

        // The ordinal-th (from 1) object stored in the file; null when the file is missing or holds another type.
        public static T LoadFile<T>(string filePath, bool bEncrypt, int ordinal) where T : class
        {
            if (!File.Exists(filePath))
                return null;
            using (Stream fs = File.OpenRead(filePath))
            {
                bool bCompressed = fs.ReadByte() == 0x1f;
                fs.Position = 0;
                Stream s = bCompressed ? new GZipStream(fs, CompressionMode.Decompress) : fs;
                object obj = null;
                for (int i = 0; i < ordinal; i++)
                    obj = new BinaryFormatter().Deserialize(s);
                return obj as T;
            }
        }
    }

    public static class CryptoExtensions
    {
        public static DateTime CvtToDateTime(this string s)
        {
            return DateTime.Parse(s);
        }

        public static int RemoveAll<TKey, TValue>(this Dictionary<TKey, TValue> dic, Func<TKey, bool> match)
        {
            List<TKey> keys = dic.Keys.Where(match).ToList();
            foreach (TKey key in keys)
                dic.Remove(key);
            return keys.Count;
        }
    }
}
