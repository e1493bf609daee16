/*
 * Adds BatchExecute, which takes entity selections keyed by an int and a job title and returns a
 * JobState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 批量公式执行器：对选中的一批实体执行已准备的公式
    /// </summary>
    public interface IFormulaBatchRunner : IFormulaRunner
    {
        JobState BatchExecute(Dictionary<Int32, IList> selectEntityInfos, String jobTitle);
    }
}
