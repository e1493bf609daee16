/*
 * Builds a data-area definition DAO over design-time storage when constructed and keeps it in a
 * field; no other members are declared here.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;

using CaltaFen.Library.DAO;
using CaltaFen.Library.Entity;


namespace CaltaFen.ROL.Definitions
{
    public class SystemLogDesignTimeManager : ISystemLogDesignTimeController
    {
        IDataAreaDefineDAO m_dataAreadDAO;

        public SystemLogDesignTimeManager()
        {
            m_dataAreadDAO = new DataAreaDefineLocalDAO(ParamType.DesignTimeStorage);
        }

    }
}
