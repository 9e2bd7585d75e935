using System.Collections.Generic;

namespace VelriFen.Globals
{
    /// <summary>
    /// 键值帮助，特别是用户接口显示两个字段简单对应的情况．
    /// </summary>
    /// <typeparam name="TKey">键</typeparam>
    /// <typeparam name="TValue">值</typeparam>
    public class KeyValuePairItem<TKey, TValue>
    {
        #region Fields (1) 

        protected KeyValuePair<TKey, TValue> item;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// 初始化KeyValuePairItem.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public KeyValuePairItem(TKey key, TValue value)
        {
        }

        /// <summary>
        /// 初始化KeyValuePairItem.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public KeyValuePairItem()
        {
        }
        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return default(bool);
        }

        /// <summary>
        /// 显示对应的值　
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return default(string);
        }
        #endregion Methods 


    }
}
