/*
 * Scrambles bytes reversibly. Each byte has its two 4-bit halves swapped and is then XORed with a
 * fixed constant, and Discrypt undoes this by XORing first and swapping back. The string overloads
 * encode the text (UTF-16 by default), transform the bytes and decode them again. The array
 * overloads change the given array in place, and the file and directory methods rewrite files on
 * disk in place.
 */
using System.Text;

namespace VelriFen.Globals
{
    public class GeneralEncryptor
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Encrypt(string str)
        {
            System.Text.Encoding coder = System.Text.Encoding.Unicode;          
            return Encrypt(str, coder);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Discrypt(string str)
        {
            System.Text.Encoding coder = System.Text.Encoding.Unicode;           
            return Discrypt(str, coder);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Encrypt(string str, System.Text.Encoding coder)
        {
            byte[] arr = coder.GetBytes(str);
            Encrypt(arr);
            string result = coder.GetString(arr);
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string Discrypt(string str, System.Text.Encoding coder)
        {
            byte[] arr = coder.GetBytes(str);
            Discrypt(arr);
            string result = coder.GetString(arr);
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Encrypt(byte[] bsArr)
        {
            // Works on the caller's array itself; the returned reference is that same array.
            for (int i = 0; i < bsArr.Length; i++)
                bsArr[i] = EncryptByte(bsArr[i]);
            return bsArr;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Discrypt(byte[] bsArr)
        {
            for (int i = 0; i < bsArr.Length; i++)
                bsArr[i] = DiscryptByte(bsArr[i]);
            return bsArr;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte EncryptByte(byte b)
        {
            // Shifting left by 4 moves the low half into bits 4 to 7, with higher bits dropped by
            // the byte cast, and shifting right by 4 brings the high half down. For example, 0x12
            // becomes 0x21 before the XOR and 0x89 after it.
            return (byte)((((b << 4) + (b >> 4)) ^ 0xa8));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static byte DiscryptByte(byte b)
        {
            // The reverse order of EncryptByte: 0x89 XOR the constant gives 0x21, and the swap
            // gives back 0x12.
            byte x = (byte)(b ^ 0xa8);
            return (byte)((x << 4) + (x >> 4));
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Encrypt(byte[] bsArr, int startIndex, int len)
        {
            // Only indices startIndex through startIndex+len-1 change. A range past the end throws
            // IndexOutOfRangeException after the earlier bytes have already been transformed.
            for (int i = startIndex; i < startIndex + len; i++)
            {
                bsArr[i] = EncryptByte(bsArr[i]);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Discrypt(byte[] bsArr, int startIndex, int len)
        {
            for (int i = startIndex; i < startIndex + len; i++)
            {
                bsArr[i] = DiscryptByte(bsArr[i]);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void EncryptDir(string path, bool bRecursive = true, bool bEncrypt = true)
        {
            // With bRecursive false, only files directly in path are processed. Nothing marks a
            // file as done, so two passes with bEncrypt true scramble a file twice.
            foreach (string file in System.IO.Directory.GetFiles(path))
                EncryptFile(file, bEncrypt);
            if (bRecursive)
                foreach (string dir in System.IO.Directory.GetDirectories(path))
                    EncryptDir(dir, bRecursive, bEncrypt);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void EncryptFile(string path, bool bEncrypt = true)
        {
            byte[] bytes = System.IO.File.ReadAllBytes(path);
            // The whole file is read into memory and overwritten; bEncrypt false reverses one
            // earlier pass.
            System.IO.File.WriteAllBytes(path, bEncrypt ? Encrypt(bytes) : Discrypt(bytes));
        }
    }
}
