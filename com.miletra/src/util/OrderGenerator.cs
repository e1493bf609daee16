/*
 * Generates increasing order numbers from the UTC clock, as fixed-length base-36 strings or as
 * 16-byte arrays. Both forms take their number from NextValue, which holds the last value under a
 * lock. Values therefore stay unique and rising across threads, even when the clock stands still
 * or moves back.
 */
using System;

namespace com.miletra.util
{
    /// <summary>
    /// 生成递增的序号。序号按字符串比较时也保持递增（数字和大写字母按 ASCII 排序）。
    /// </summary>
    public static class OrderGenerator
    {
        private const string Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private static readonly DateTime Epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly object SyncRoot = new object();
        private static long _last;

        /// <summary>
        /// 下一个序号值：以毫秒计的时间乘以1000，同一毫秒内逐个加一，总是大于上一个值。
        /// </summary>
        private static long NextValue()
        {
            // Scaling by 1000 leaves 1000 values per millisecond; e.g. two calls at 5 ms give 5000
            // and 5001.
            long now = (long)(DateTime.UtcNow - Epoch).TotalMilliseconds * 1000L;
            lock (SyncRoot)
            {
                // When the clock has not passed _last, counting goes on from _last instead.
                _last = now > _last ? now : _last + 1;
                return _last;
            }
        }

        /// <summary>
        /// 生成10位的字符串序号。
        /// </summary>
        public static string NewStringOrder()
        {
            return NewStringOrder(10);
        }

        /// <summary>
        /// 生成指定长度的字符串序号（36进制，不足左补0；超过长度时保留低位）。
        /// </summary>
        public static string NewStringOrder(int length)
        {
            long value = NextValue();
            char[] chars = new char[length];
            for (int i = length - 1; i >= 0; i--)
            {
                // Digits are filled from the right: value 37 with length 3 gives "011".
                chars[i] = Digits[(int)(value % 36)];
                value /= 36;
            }
            return new string(chars);
        }

        /// <summary>
        /// 生成16字节的序号：前8字节是递增值（高位在前），后8字节随机。
        /// </summary>
        public static byte[] NewOrder()
        {
            long value = NextValue();
            byte[] result = new byte[16];
            for (int i = 7; i >= 0; i--)
            {
                result[i] = (byte)(value & 0xFF);
                value >>= 8;
            }
            Array.Copy(Guid.NewGuid().ToByteArray(), 0, result, 8, 8);
            return result;
        }
    }
}
