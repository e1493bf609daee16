/*
 * Converts between int or long values and four-byte arrays in big-endian order, with the most
 * significant byte first.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.Query
{
    public class QDataConvert
    {
        public static byte[] intToBytes2(int n)
        {
            byte[] b = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // For n = 258, each shift keeps one byte, from the top down, giving {0,0,1,2};
                // byteToInt2 turns {0,0,1,2} back into 258.
                b[i] = (byte)(n >> (24 - i * 8));
            }
            return b;
        }

        // 将一个byte数组转换为int
        public static int byteToInt2(byte[] b)
        {
            return (b[0] << 24) + (b[1] << 16) + (b[2] << 8) + b[3];
        }

        // 将一个long数转换为byte数组
        public static byte[] longToBytes(long n)
        {
            byte[] b = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                b[i] = (byte)(n >> (24 - i * 8));
            }
            return b;
        }
        // 将一个byte数组转换为Long.
        public static long byteTolong(byte[] b)
        {
            // Each byte is widened to long before shifting, so the top byte cannot make the result
            // negative.
            return ((long)b[0] << 24) + ((long)b[1] << 16) + ((long)b[2] << 8) + (long)b[3];
        }
    }
}
