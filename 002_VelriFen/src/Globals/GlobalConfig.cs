using System.Collections;

namespace VelriFen.Globals
{
    /// <summary>
    /// Shared string tables of CusStrResourceCulture: ChsStringTb serves zh-CN, the program's own
    /// language, and is empty, so lookups find nothing and callers keep their own text; StringTb is
    /// the table of other languages until their string file is loaded.
    /// </summary>
    public static class GlobalConfig
    {
        public static Hashtable ChsStringTb = new Hashtable();
        public static Hashtable StringTb = new Hashtable();
    }
}
