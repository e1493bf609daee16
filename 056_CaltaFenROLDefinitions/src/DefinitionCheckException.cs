/*
 * Message-only exception that DefinitionCheck throws for every failed property check.
 */
using System;

/**
 * 名称：定义检测规则异常类
 * 描述：主要在Set属性时检查是否满足规则
 */
namespace CaltaFen.ROL.Definitions
{
    public class DefinitionCheckException : Exception
    {
        public DefinitionCheckException(string message)
            : base(message)
        {
        }
    }
}
