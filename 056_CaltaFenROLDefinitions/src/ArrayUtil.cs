/*
 * Converts between int or byte arrays and separator-delimited strings. The Join methods write each
 * value followed by ';' and then cut the last one off. The Split methods trim trailing separators
 * before parsing each piece.
 */
using System;
using System.Text;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数组工具类
    /// </summary>
    internal class ArrayUtil
    {
        public const char DefSeparator = ';';

        public static string JoinIntArr( int[] intArr, string separator )
        {
            // Null and empty arrays give null rather than an empty string, so callers must handle
            // a null result.
            if ( null == intArr ||
                0 == intArr.Length )
                return null;

            StringBuilder sb = new StringBuilder();
            foreach( int i in intArr )
            {
                sb.Append( i.ToString() ).Append( ";" );
            }
            // Drops the trailing ';' left by the loop; the array is known to be non-empty here, so
            // [1,2,3] turns "1;2;3;" into "1;2;3".
            sb.Length -= 1;
            return sb.ToString();
        }

        public static int[] SplitIntArr( string strValue,char separator )
        {
            if ( string.IsNullOrEmpty ( strValue ) )
                return new int[0];
            
            // TrimEnd lets "1;2;" parse as [1,2], but an inner empty piece such as the one in
            // "1;;2" still reaches int.Parse and throws FormatException.
            string[] arrStr  = strValue.TrimEnd( separator).Split ( separator );
            int[] arrRet = new int[arrStr.Length];
            for( int i = 0 ; i < arrStr.Length ; i ++ )
            {
                arrRet[i] = int.Parse(arrStr[i]); 
            }
            return arrRet;
        }
        public static string JoinByteArr(byte[] byteArr, string separator)
        {
            if (null == byteArr ||
                0 == byteArr.Length)
                return null;

            StringBuilder sb = new StringBuilder();
            foreach (int i in byteArr)
            {
                sb.Append(i.ToString()).Append(";");
            }
            sb.Length -= 1;
            return sb.ToString();
        }

        public static byte[] SplitByteArr(string strValue, char separator)
        {
            if (string.IsNullOrEmpty(strValue))
                return new byte[0];

            string[] arrStr = strValue.TrimEnd(separator).Split(separator);
            byte[] arrRet = new byte[arrStr.Length];
            for (int i = 0; i < arrStr.Length; i++)
            {
                // byte.Parse throws OverflowException for any piece above 255 or below 0, so
                // "1;300" fails on its second piece.
                arrRet[i] = byte.Parse(arrStr[i]);
            }
            return arrRet;
        }
    }
}
