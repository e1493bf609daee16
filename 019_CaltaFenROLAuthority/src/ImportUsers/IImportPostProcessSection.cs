using System.Collections.Generic;
using com.miletra.authority.auth;
using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ImportUsers
{

    /// <summary>
    /// 导入用户后处理段
    /// </summary>
    public interface IImportPostProcessSection
    {
        /// <summary>
        /// 后处理
        /// </summary>
        void Execute(List<RolUser> rolusers);
    }
}
