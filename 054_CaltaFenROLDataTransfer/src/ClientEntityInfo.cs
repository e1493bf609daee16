/*
 * Carries one unit: its code, fixed by the constructor, and a status that can be set at any time;
 * ServerEntityInfo derives from it and keeps a status of its own.
 */
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.Impl;


namespace CaltaFen.ROL.DataTransfer
{
   public class ClientEntityInfo:IEntityInfo
    {
        private string _DWZDM;

        private string _EntityStatus;

        /// <summary>
        /// 获取单位主键的值
        /// </summary>
        public string DWZDM
        {
            get { return _DWZDM; }
        }

        public ClientEntityInfo(string dwzdm)
        {
            _DWZDM = dwzdm;
        }

        /// <summary>
        /// 单位状态
        /// </summary>
        public string EntityStatus
        {
            get
            {
                return _EntityStatus;
            }
            set
            {
                _EntityStatus = value;
            }
        }
    }
}
