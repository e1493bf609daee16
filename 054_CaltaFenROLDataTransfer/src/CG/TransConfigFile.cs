/*
 * Holds the form, entity, context and parameter objects for a configuration-file transfer.
 * Converting client XML through TransClientXml is not supported.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataTransfer.Interface;
using System;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
	/// 配置文件实现类
	/// </summary>
	public class TransConfigFile : ITransConfigFile
    {
        /// <summary>
        /// Always throws NotSupportedException, so errorMsg is never assigned to a caller.
        /// </summary>
        public string TransClientXml(string xmlString, out string errorMsg)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 约束
        /// </summary>
        public IConstraintTransport ConstraintTransport { get; protected set; }

        /// <summary>
        /// The setter is public and the getter protected, so outside code supplies this object but
        /// only this class or its subclasses read it; the same applies to the properties below.
        /// </summary>
        public IFormToTable FormToTable { protected get; set; }


        public IEntityTrans EntityTrans { protected get; set; }

        /// <summary>
        /// Rol运行时环境
        /// </summary>
        public IContext RolContext { protected get; set; }

        
        /// <summary>
        /// 参数(任务Id,会计期间,数据区域代码)
        /// </summary>
        public object Param { protected get; set; }
    }
}
