/*
 * Server-side unit record that adds the unit code the client reported, kept only when it differs
 * from the server code. It also keeps a status of its own, and ToString(split) writes the code and
 * that status.
 */
using System;
using System.Linq;
using CaltaFen.ROL.DataTransfer.PublicClass;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 服务端描述单位信息
    /// </summary>
    public class ServerEntityInfo : ClientEntityInfo
    {
        /// <summary>  
        /// 单位状态
        /// </summary>
        private string _EntityStatus;

        /// <summary>
        /// 客户端填报的单位主键值 
        /// </summary>
        private string _clientEntityValue;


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

        public ServerEntityInfo(string dwzdm, string entityStatus)
            : base(dwzdm)
        {
            // The status is stored in this class's own field, which hides
            // ClientEntityInfo.EntityStatus. A status set through a ClientEntityInfo reference is
            // kept separately, and ToString(split) does not read it.
            _EntityStatus = entityStatus;
        }

        public ServerEntityInfo(string dwzdm, string entityStatus, string clientEntityValue)
            : this(dwzdm, entityStatus)
        {
            // A null client value, or one equal to the server code, is stored as null, so
            // ClientEntityValue is non-null only for a differing code. SetClientEntityValue stores
            // its argument without this check.
            if (null == clientEntityValue || clientEntityValue.Equals(dwzdm))
            {
                _clientEntityValue = null;
            }
            else
            {
                _clientEntityValue = clientEntityValue;
            }
        }
        
        public string ClientEntityValue
        {
            get { return _clientEntityValue; }            
        }
        public void SetClientEntityValue(string clientEntityValue) 
        {
            _clientEntityValue = clientEntityValue;
        }

        /// <summary>
        /// 获取单位主键的值
        /// </summary>
        /// <param name="entityInfo"></param>
        /// <returns></returns>
        public static string GetDwzdm(ServerEntityInfo entityInfo)
        {
            return entityInfo.DWZDM;
        }

        /// <summary>
        /// 描述：将单位信息转换为字符串
        /// split 值是成员的字段间的分字符
        /// </summary>
        /// <returns></returns>
        public string ToString(string split)
        {
            return string.Join(split, new string[] { DWZDM, EntityStatus});
        }
    }
}
