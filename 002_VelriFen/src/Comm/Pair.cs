namespace VelriFen.Comm
{
    /// <summary>
    /// 下拉框中的一项，fir 为其值
    /// </summary>
    public class Pair
    {
        public object fir;
    }
}
