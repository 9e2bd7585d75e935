/*
 * ValidateDTUID accepts a string only if it is exactly 16 characters and every character passes
 * char.IsDigit.
 */
using System.IO.Ports;
using System.Linq;

namespace VelriFen.Globals
{
    public class CrossPrjFuncs
    {
        public static bool ValidateDTUID(string str,ResourceCulture res)
        {
            bool bRst = true;
            bRst &= str.Length == 16;
            bRst &= str.All(p => char.IsDigit(p));

            return bRst;
        }

    }

}
