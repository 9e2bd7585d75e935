using System;

namespace VelriFen.Globals
{
    /// <summary>
    /// Encryption layer of encrypted settings files (SimpleCfgFile with bEncrypt). The cipher is not
    /// part of this tree and is not rebuilt: both calls refuse, so only plain files are read and written.
    /// </summary>
    public static class SecurityCls
    {
        public static string Decrypt(string filePath)
        {
            throw new NotSupportedException("Encrypted settings files are not supported: " + filePath);
        }

        public static ArraySegment<byte> Encrypt(byte[] data)
        {
            throw new NotSupportedException("Encrypted settings files are not supported.");
        }
    }

    /// <summary>
    /// Decoder of encrypted string tables (CusStrResourceCulture with bEncrypt). The cipher is not part
    /// of this tree and is not rebuilt: Decode refuses, so only plain string tables load.
    /// </summary>
    public class DESSecurity
    {
        public string Decode(string text)
        {
            throw new NotSupportedException("Encrypted string tables are not supported.");
        }
    }
}
