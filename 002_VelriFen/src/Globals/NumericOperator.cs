/*
 * Converts between separator-joined hex text and byte or ushort arrays, and joins any array back
 * into text.
 */
using System;
using System.Linq;

namespace VelriFen.Globals
{
    public class NumericOperator
    {
        // for example AA-EE-FF responsed to { 0xaa, 0xee, 0xff }
        public static byte[] SplitStrToByteArr( string str, string spe )
        {
            // Empty pieces are dropped, so "AA--EE" with "-" gives {0xAA, 0xEE}. A non-hex piece
            // throws, and so does one above 0xFF.
            return Array.ConvertAll( str.Split( new string[] { spe }, StringSplitOptions.RemoveEmptyEntries ), GetByteFromHexStr );
        }

        public static ushort[] SplitStrToUInt16Arr( string str, string spe )
        {
            return Array.ConvertAll( str.Split( new string[] { spe }, StringSplitOptions.RemoveEmptyEntries ), GetU16FromHexStr );
        }

        public static string NumericArrToString( Array arr, string spe )
        {
            // Elements join through their default text, which is decimal for numbers, so {0xAA}
            // gives "170", not "AA".
            return string.Join( spe, arr.Cast<object>() );
        }

        public static UInt16 GetU16FromHexStr( string str )
        {
            return Convert.ToUInt16( str.Trim(), 16 );
        }

        public static byte GetByteFromHexStr( string str )
        {
            return Convert.ToByte( str.Trim(), 16 );
        }
    }
}
