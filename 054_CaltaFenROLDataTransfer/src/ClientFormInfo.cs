/*
 * Client-side table definition whose fields are ClientFieldInfoImpl objects; it adds an optional
 * mapped code, RelationCode, which GetFormCodeAfterMap prefers over Code.
 */
using System;
using CaltaFen.ROL.DataTransfer.Impl;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 客户端中的表定义
    /// </summary>
    public class ClientFormInfo : BaseTableInfo<ClientFieldInfoImpl>
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public ClientFormInfo(string tableCode)
            : base(tableCode)
        {
        }

        /// <summary>
        /// 构造方法
        ///  tableType[为0表示普通类表;为1表示附表]
        /// </summary>
        public ClientFormInfo(string tableCode, string tableType)
            : base(tableCode)
        {
            // An empty type string leaves the table type at the enum's default value, 0. Otherwise
            // the number is parsed, so a non-numeric value throws FormatException.
            if (String.IsNullOrEmpty(tableType))
            {
                return;
            }
            _tableType =(UpLoadFormType)(byte)Convert.ToInt32(tableType);
        }

       

       
        

        /// <summary>
        /// 映射关系中对应的表编码
        /// </summary>
        public string RelationCode { get; set; }

        /// <summary>
        /// 拷贝表定义
        /// </summary>
        /// <returns></returns>
        public ClientFormInfo Copy()
        {
            // Only the code is copied: the new definition has no fields, the default table type
            // and no RelationCode.
            return new ClientFormInfo(Code);
        }
        /// <summary>
        /// 获取映射后的表编码
        /// </summary>
        /// <returns></returns>
        public string GetFormCodeAfterMap()
        {
            if (!String.IsNullOrEmpty(RelationCode))
            {
                return RelationCode;
            }
            return Code;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
