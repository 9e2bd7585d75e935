/*
 * Holds serial port settings, defaulting to 9600 baud, eight data bits, one stop bit and no
 * parity.
 */
using System.IO.Ports;

namespace VelriFen.Globals
{
    /// <summary>
    /// 串口参数
    /// </summary>
    public class CComParas
    {
        /// <summary>
        /// Has no default and stays null until set.
        /// </summary>
        public string strPort;
        public int nBaud = 9600;
        public EDataBit eDataBit = EDataBit.Eight;
        public StopBits eStopBit = StopBits.One;
        public Parity eVerifyBit = Parity.None;
    }

    /// <summary>
    /// 数据位
    /// </summary>
    public enum EDataBit
    {
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8
    }
}
