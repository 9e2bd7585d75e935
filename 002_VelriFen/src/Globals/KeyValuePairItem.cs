/*
 * Read-only key/value holder for list controls: ToString returns only the value's text, so a list
 * shows the values while each item still carries its key. Two items are equal when both key and
 * value match under object.Equals.
 */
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

        /// <summary>
        /// The parameterless constructor leaves this at its default, so key and value are
        /// default(TKey) and default(TValue); for reference types ToString then returns an empty
        /// string.
        /// </summary>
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
            item = new KeyValuePair<TKey, TValue>(key, value);
        }

        /// <summary>
        /// 初始化KeyValuePairItem.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public KeyValuePairItem()
        {
        }
        #endregion Constructors 

        #region Properties (2) 

        public TKey key
        {
            get { return item.Key; }
        }

        public TValue value
        {
            get { return item.Value; }
        }
        #endregion Properties 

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
            KeyValuePairItem<TKey, TValue> other = obj as KeyValuePairItem<TKey, TValue>;
            // The static object.Equals handles nulls, so two items with null values compare equal;
            // an object of another type, or of a different type argument, gives null from the cast
            // and so false.
            return other != null && Equals(item.Key, other.item.Key) && Equals(item.Value, other.item.Value);
        }

        /// <summary>
        /// 显示对应的值　
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A null value yields an empty string instead of throwing, so list controls can show
            // items whose value is missing.
            return item.Value == null ? string.Empty : item.Value.ToString();
        }
        #endregion Methods 


    }
}
