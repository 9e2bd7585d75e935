/*
 * Static helpers for subkeys of HKEY_LOCAL_MACHINE, with every call serialized on the shared
 * objLock. ContainsMachineKey and CreateMachineKey open the key and dispose it within the call,
 * reporting only whether a key was obtained. OpenMachineKey returns a writable key that the caller
 * owns and must dispose.
 */
using Microsoft.Win32;

namespace VelriFen.Globals
{
    /// <summary>
    /// 注册表访问助手类。
    /// </summary>
    public class RegiditHelper
    {
         #region 锁定操作

        /// <summary>
        /// 锁定对象。
        /// </summary>
        protected static object objLock = new object();

        #endregion Fields (1) 

        #region Methods (4) 

        // Public Methods (4) 

        /// <summary>
        /// 检查在HKEY_LOCAL_MACHINE是否包含指定的键的实例。
        /// </summary>
        /// <param name="strSearch"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool ContainsMachineKey(string strSearch)
        {
            lock (objLock)
            {
                // OpenSubKey returns null for a missing key, which becomes false; a key that was
                // found is disposed by the using block before the result leaves the method.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strSearch))
                {
                    return key != null;
                }
            }
        }

        /// <summary>
        /// 在HKEY_LOCAL_MACHINE创建指定的键。
        /// </summary>
        /// <param name="strSearch"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CreateMachineKey(string strSearch)
        {
            lock (objLock)
            {
                // CreateSubKey opens the key when it already exists and creates it otherwise;
                // either way the handle is disposed at once, so callers reopen it to write values.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strSearch))
                {
                    return key != null;
                }
            }
        }

        /// <summary>
        /// 取得HKEY_LOCAL_MACHINE下指定的键。
        /// </summary>
        /// <param name="strSearch"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RegistryKey OpenMachineKey(string strSearch)
        {
            lock (objLock)
            {
                // Opened writable; the lock covers only the opening, not later reads or writes by
                // the caller on the returned key.
                return Registry.LocalMachine.OpenSubKey(strSearch, true);
            }
        }

        #endregion Methods 		
    }
}
