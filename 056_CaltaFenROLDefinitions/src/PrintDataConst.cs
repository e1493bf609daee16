/*
 * Identifiers and format numbers for the record stream that PrintLablesData reads and writes. The
 * header record uses format BIFF_DATA_VER, later records use BIFF_DATA_VER_2, and BIFF_DATA_FLAG
 * is the four-character header marker.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 打印数据设定
    /// </summary>
    [Serializable]
    public class PrintDataConst
    {
        public const byte BIFF_DATA_VER = 1;
        public const int BIFF_DATA_VER_2 = 2;
        public const string BIFF_DATA_FLAG = "BIFF";
        public const byte BIFF_EDGE = 5;
        public const byte BIFF_PAGESIZE = 6;            //纸张大小
        public const byte BIFF_PAGESDIRECTION = 7;	//纸张方向
        public const byte BIFF_Labels = 20;              //纸张标签
        public const byte BIFF_Version = 0;             //Version
        public const byte BIFF_EOF = 127;		//EOF
    }
}
