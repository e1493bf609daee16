/*
 * Holds a block's drill-down path as DigDefine levels, shallowest first and deepest last. It never
 * exposes a null array, because assigning null stores an empty one and LevelCount is then 0.
 */
namespace CaltaFen.ROL.Query.DataAccess.Common
{
    /// <summary>
    /// 钻取信息：当前块逐级钻取的层次，DigDefines 每项一层，最后一项为最深一层。
    /// </summary>
    public class DigInfo
    {
        private DigDefine[] _digDefines = new DigDefine[0];

        /// <summary>
        /// 没有钻取的信息；每次取得一个新的对象，调用者改动它不影响别处。
        /// </summary>
        public static DigInfo Empty
        {
            get { return new DigInfo(); }
        }

        public DigDefine[] DigDefines
        {
            get { return _digDefines; }
            set { _digDefines = value ?? new DigDefine[0]; }
        }

        /// <summary>
        /// 钻取的层数
        /// </summary>
        public int LevelCount
        {
            get { return _digDefines.Length; }
        }
    }
}
