/*
 * Serializable data record for one parameter publish: id, version string, title, timestamp, user
 * id, a binary payload, target server code, description and data path. Each property wraps a
 * private field with no checks. [Serializable] makes runtime serialization work on those fields,
 * so renaming a field changes the serialized form.
 */
using System;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    /// <summary>
    /// 发布历史记录数据类
    /// </summary>
    [Serializable]
    public class PublishHistory
    {
        /// <summary>
        /// Stays 0 until it is assigned.
        /// </summary>
        private int ph_id;
        /// <summary>
        /// 主键ID，系统自动生成
        /// </summary>
        public int PH_ID
        {
            get { return ph_id; }
            set { ph_id = value; }
        }

        private string ph_paramversion;
        /// <summary>
        /// 参数版本号，yyyyMMddHHmmss计算得到
        /// </summary>
        public string PH_PARAMVERSION
        {
            get { return ph_paramversion; }
            set { ph_paramversion = value; }
        }

        private string ph_title;
        /// <summary>
        /// 发布标题
        /// </summary>
        public string PH_TITLE
        {
            get { return ph_title; }
            set { ph_title = value; }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue until it is assigned.
        /// </summary>
        private DateTime ph_timestamp;
        /// <summary>
        /// 发布操作时间，系统根据getDate()自动生成
        /// </summary>
        public DateTime PH_TIMESTAMP
        {
            get { return ph_timestamp; }
            set { ph_timestamp = value; }
        }
        
        private int ph_userid;
        /// <summary>
        /// 操作用户帐户Id标识
        /// </summary>
        public int PH_USERID
        {
            get { return ph_userid; }
            set { ph_userid = value; }
        }

        /// <summary>
        /// The property stores and returns the array itself, so changes made through a returned
        /// reference show up in this record.
        /// </summary>
        private byte[] ph_taltalix;
        /// <summary>
        /// 一个压缩包（用.sc1、.sc2、.sc3后缀区分服务区的压缩包），文件中包含了该发布参数的xml文本文件以及参数所关联的代码值数据文件。
        /// </summary>
        public byte[] PH_TALTALIX
        {
            get { return ph_taltalix; }
            set { ph_taltalix = value; }
        }

        private string ph_servercode;
        /// <summary>
        /// 该字段表示目标org所对应的院务服务区服务器
        /// </summary>
        public string PH_SERVERCODE
        {
            get { return ph_servercode; }
            set { ph_servercode = value; }
        }

        private string ph_description;
        /// <summary>
        /// 本次参数的描述
        /// </summary>
        public string PH_DESCRIPTION
        {
            get { return ph_description; }
            set { ph_description = value; }
        }

        private string ph_synchdatapath;
        /// <summary>
        /// 专供数据库初始化时，发布参数时使用，表示业务数据的路径
        /// </summary>
        public string PH_SYNCHDATAPATH
        {
            get { return ph_synchdatapath; }
            set { ph_synchdatapath = value; }
        }

    }
}
