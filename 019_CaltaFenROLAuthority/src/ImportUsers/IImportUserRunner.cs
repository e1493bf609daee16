/*
 * Contract for running user imports from an uploaded file section within a caller-supplied
 * context, where Import returns an ImportUserJobState.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Authority.ImportUsers
{
    public interface IImportUserRunner
    {
        void Prepare(IContext context, UploadFileStream.Section uploadFileSection);
        ImportUserJobState Import(IContext context, ImportUserParamter paramter);

        /// <summary>
        /// Because of the Obsolete attribute, any call to CheckFile raises a compiler warning
        /// carrying the attribute's message.
        /// </summary>
        [Obsolete("用户导入功能界面重构之前临时提供的接口。")]
        void CheckFile(UploadFileStream.Section uploadFileSection);
    }
}
