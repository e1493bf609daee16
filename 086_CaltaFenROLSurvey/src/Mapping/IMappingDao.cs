/*
 * An internal data-access contract for Mapping records: insert, update, delete by ID, and list
 * queries by ID, URI or mapping type.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Mapping
{
    /// <summary>
    /// 映射的数据访问
    /// </summary>
    interface IMappingDao
    {
        void Insert(Mapping mapping);

        void Delete(int mappingId);

        void Update(Mapping mapping);

        IList<Mapping> QueryMappingById(int mappingId);

        IList<Mapping> QueryMappingByUri(string uri);

        IList<Mapping> QueryMappingByMappingType(MappingType type);
    }
}
