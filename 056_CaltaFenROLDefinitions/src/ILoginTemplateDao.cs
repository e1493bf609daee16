/*
 * Declares LoginTemplate storage calls: int-returning insert, update and delete, listing, lookup
 * by id, raw template bytes by id, and a two-level string-keyed version map.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 登录模版请求接口
    /// </summary>
    public interface ILoginTemplateDao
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
