/*
 * Declares an empty helper type with only a parameterless constructor and no state.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Versions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 基础数据版本辅助类
    /// </summary>
    public class TheDataVersionManager
    {
        public TheDataVersionManager()
        {
            
        }
    }
}
