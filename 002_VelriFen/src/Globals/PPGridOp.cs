using System.Runtime.CompilerServices;

namespace VelriFen.Globals
{
    /// <summary>
    /// Helpers for the property grid state of obj. The property is picked by its name as a string,
    /// so renaming a property needs matching callers.
    /// </summary>
    public class PPGridOp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPropertyVisibility(object obj, string propertyName, bool visible)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPropertyVisibility(object obj, string propertyName)
        {
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPropertyReadOnly(object obj, string propertyName, bool readOnly)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPropertyReadOnly(object obj, string propertyName)
        {
            return true;
        }

    }
}
