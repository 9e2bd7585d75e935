// Stand-in for Com.VALRANIX.WSDDemo.HashHelper and Common.EHashType of the outside library
// Com.VALRANIX.WSDDemo (not served by any registry): hashes a seed and a text with the named
// algorithm and gives the digest as lower-case hex.
using System.Security.Cryptography;
using System.Text;

namespace Com.VALRANIX.WSDDemo
{
    public class Common
    {
        public enum EHashType
        {
            SHA384
        }
    }

    public class HashHelper
    {
        static readonly HashHelper instance = new HashHelper();

        public static HashHelper getInstance()
        {
            return instance;
        }

        public string Encrypt(string text, int seed, Common.EHashType type)
        {
            using (HashAlgorithm alg = HashAlgorithm.Create(type.ToString()))
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in alg.ComputeHash(Encoding.UTF8.GetBytes(seed + ":" + text)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
