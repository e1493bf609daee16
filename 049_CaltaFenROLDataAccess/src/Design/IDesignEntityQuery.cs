/*
 * A design-time entity query. Columns are added from field definitions against EntityView, and
 * both execution methods take an IContext and return an IDesignEntityTable.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时的实体查询：按实体视图和列查询设计时的实体数据
    /// </summary>
    public interface IDesignEntityQuery : IEntityQuery
    {
        EntityViewDefine EntityView { get; set; }

        int AddColumn(FieldDefine fieldDefine);

        IDesignEntityTable ExecuteReader(IContext context);

        IDesignEntityTable ExecuteQuery(IContext context);
    }
}
