/*
 * Serializable structs that pair a key, or an interval between two DPoint bounds, with a
 * StataisType display flag.
 */
using System;

namespace CaltaFen.ROL.Survey.Statistical
{
    [Serializable]
    public struct KeyModel
    {
        public string Key;                              //key
        public string Description;                      //描述
        /// <summary>
        /// Flags can combine; for example, Frequency|Percentage gives 3.
        /// </summary>
        public StataisType Type;
    }

    [Serializable]
    public struct DurationModel
    {
        public string  DurationTitle;                    //区间描述
        public DPoint Start;                             //起始点
        public DPoint End;                               //终点
        public StataisType Type;
    }
}
