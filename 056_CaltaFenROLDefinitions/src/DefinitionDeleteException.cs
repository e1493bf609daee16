/*
 * Message-only exception type that adds no members beyond the base Exception constructor.
 */
using System;

/**
 * 名称：定义删除异常类
 * 描述：主要在单删除时检查是否满足规则
 */
namespace CaltaFen.ROL.Definitions
{
    public class DefinitionDeleteException : Exception
    {
        public DefinitionDeleteException(string message)
            : base(message)
        {
        }
    }
}
