/*
 * Puts a memory value in place of a name taken from a display condition.
 */
namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 显示条件exp中代表内存值的名字（如"_控件名"）换成的文字：str为该值；exp中没有这个名字时str为名字本身
    /// </summary>
    public class MemBinExp
    {
        public string str;

        public MemBinExp(string exp, string name, ulong value)
        {
            // Contains is a substring test; for example exp "_t1>3", name "_t1" and value 5 give
            // "5".
            str = exp.Contains(name) ? value.ToString() : name;
        }
    }
}
