/*
 * Binary serialization helpers built on BinaryFormatter. SerializeObject and DeserializeObject
 * convert whole object graphs to and from bytes. SeriWtag and DeseWtag instead store an object's
 * public instance fields and read/write properties in a name-to-value dictionary. A reader
 * therefore only needs members with the same names and compatible types, not the same class. Each
 * stored value must itself be serializable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace VelriFen.Globals
{
    /// <summary>
    /// Marker attribute. TaggedMembers skips any member carrying it, including one it is inherited
    /// onto.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class NonSerializedCus : Attribute
    {
    }

    public class SerializationUnit
    {
        public static byte[] SerializeObject(object obj)
        {
            byte[] bytes = null;
            using (MemoryStream ms = new MemoryStream())
            {
                // Every type in obj's graph must be marked serializable, or Serialize throws
                // SerializationException.
                new BinaryFormatter().Serialize(ms, obj);
                bytes = ms.ToArray();
            }
            return bytes;
        }

        public static object DeserializeObject(byte[] bytes)
        {
            // The stream is disposed once Deserialize returns. A null array makes the MemoryStream
            // constructor throw.
            using (MemoryStream ms = new MemoryStream(bytes))
                return new BinaryFormatter().Deserialize(ms);
        }

        /// <summary>
        /// Public fields and read/write properties as name -> value pairs (the tags), without
        /// members marked [NonSerializedCus] and, if asked, without null or empty values.
        /// </summary>
        public static byte[] SeriWtag(object obj, Boolean bIgnoreNullAndEmpty = true)
        {
            Dictionary<string, object> tags = new Dictionary<string, object>();
            foreach (MemberInfo mi in TaggedMembers(obj.GetType()))
            {
                object v = mi is FieldInfo ? ((FieldInfo)mi).GetValue(obj) : ((PropertyInfo)mi).GetValue(obj, null);
                // Only null and the empty string are skipped, so values like 0 or false are still
                // stored.
                if (bIgnoreNullAndEmpty && (v == null || "".Equals(v)))
                    continue;
                tags[mi.Name] = v;
            }
            return SerializeObject(tags);
        }

        /// <summary>
        /// A new T with the tagged members set; members without a tag keep their defaults.
        /// </summary>
        public static T DeseWtag<T>(byte[] bytes) where T : new()
        {
            // The new() constraint supplies the starting instance, so members with no tag keep
            // whatever the parameterless constructor gives them.
            T t = new T();
            // For a struct T, the setters change this boxed copy, and the cast on return unboxes
            // the changed copy. Setting members on t directly would lose those changes.
            object o = t;
            Dictionary<string, object> tags = (Dictionary<string, object>)DeserializeObject(bytes);
            foreach (MemberInfo mi in TaggedMembers(typeof(T)))
            {
                // Stored names that T lacks are ignored, and T's members with no stored name are
                // left alone.
                if (!tags.ContainsKey(mi.Name))
                    continue;
                if (mi is FieldInfo)
                    ((FieldInfo)mi).SetValue(o, tags[mi.Name]);
                else
                    ((PropertyInfo)mi).SetValue(o, tags[mi.Name], null);
            }
            return (T)o;
        }

        private static IEnumerable<MemberInfo> TaggedMembers(Type t)
        {
            // Indexers and read-only or write-only properties are left out, because a property is
            // only useful here if it can be both read and restored.
            return t.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
                .Concat(t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                .Where(m => !m.IsDefined(typeof(NonSerializedCus), true));
        }
    }
}//end of VelriFen.Globals::SerializationUnit
