/*
 * Plain holder for a region's code, user name and table space; each starts as the string "0", and
 * each setter stores any value, null included, without checks.
 */
namespace CaltaFen.ROL.Definitions
{
    public class AreaSetting
    {
        /// <summary>
        /// 区域标识
        /// </summary>
        public string Code
        {
            get { return _Code; }
            set { this._Code = value; }
        }
        private string _Code = "0";
        /// <summary>
        /// 用户名
        /// </summary>
        public string User
        {
            get { return _user; }
            set { this._user = value; }
        }
        private string _user = "0";
        /// <summary>
        /// 表空间
        /// </summary>
        public string TableSpace
        {
            get { return _tableSpace; }
            set { this._tableSpace = value; }
        }
        private string _tableSpace = "0";
    }
}
