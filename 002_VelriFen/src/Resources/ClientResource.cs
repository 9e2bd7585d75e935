/*
 * Fixed lookup of built-in client strings by name, such as the defaults for the data-center login.
 */
using System.Collections;

namespace VelriFen.Resources
{
    /// <summary>
    /// 客户端界面的默认字符串(如数据中心的默认用户名、密码)
    /// </summary>
    public static class ClientResource
    {
        static readonly Hashtable strings = new Hashtable
        {
            { "username", "admin" },
            { "password", "123456" },
        };

        /// <summary>
        /// 没有该字符串时返回null
        /// </summary>
        public static string GetString(string name)
        {
            // A missing name returns null from the Hashtable, and the cast passes null through.
            return (string)strings[name];
        }
    }
}
