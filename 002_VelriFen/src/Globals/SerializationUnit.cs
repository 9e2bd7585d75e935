using System;

namespace VelriFen.Globals
{
    /// <summary>
    /// AttributeTargets.All lets this mark any member, including properties, which the built-in
    /// [NonSerialized] cannot, as it applies only to fields.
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
            return bytes;
        }

        public static object DeserializeObject(byte[] bytes)
        {
            return null;
        }

        public static byte[] SeriWtag(object obj, Boolean bIgnoreNullAndEmpty = true)
        {
             byte[] bytes = null;
            return bytes;
        }

        public static T DeseWtag<T>(byte[] bytes) where T : new()
        {
            T t = default(T);
            return t;
        }
    }
}//end of VelriFen.Globals::SerializationUnit
