/*
 * Carries no message or inner exception; its type alone tells the caller what failed.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务没有设置单位核查条件（任务扩展属性中的EntityCheck）时抛出
    /// </summary>
    public class EntityCheckUpConditionException : Exception
    {
        public EntityCheckUpConditionException()
        { }
    }
}
