/*
 * Repeats the ILoginTemplateDao members one for one, with the same signatures, so callers can
 * reach LoginTemplate records through a runtime controller.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 登录模版请求接口
    /// </summary>
    public interface ILoginTemplateRunTimeController
    {
        int Insert(LoginTemplate template);

        int Update(LoginTemplate template);

        int Delete(int id);

        IList<LoginTemplate> QueryAllTemplates();

        LoginTemplate GetTemplateById(int id);

        byte[] GetTemplateData(int id);

        IDictionary<string, IDictionary<string, LoginTemplate>> QueryTemplatesVersion();
    }
}
