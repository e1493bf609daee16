/*
 * Holds the key values of one data-input request: the execution context, data area code, task,
 * entity keys, form and period, plus a SQL filter for each floating region. Clone gives callers a
 * separate DataInputCondition whose scalar fields they can change without touching the source.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using com.miletra.expression.common;

namespace CaltaFen.ROL.BLL
{
    public class DataInputCondition : ICloneable
    {
        /// <summary>
        /// 执行环境上下文
        /// </summary>
        public IContext Context { get; set; }

        /// <summary>
        /// 数据分区代码
        /// </summary>
        public string DataAreaCode { get; set; }

        public int TaskId { get; set; }

        /// <summary>
        /// 实体键值（为了方便计算扩展，使用NameValueSet类，内含name和value的关系）
        /// </summary>
        public NameValueSet EntityKeys { get; set; }

        /// <summary>
        /// 录入表代码
        /// </summary>
        public int FormId { get; set; }

        /// <summary>
        /// 时期值（为了统一多维尝试“具体时期+时期属性”）
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 浮动区域过滤条件(key为浮动区域ID;value为对应分区的SQL语句)
        /// </summary>
        private Dictionary<int, string> _floatRegionFilter = new Dictionary<int, string>();
        /// <summary>
        /// 浮动区域过滤条件(key为浮动区域ID;value为对应分区的SQL语句)
        /// </summary>
        public Dictionary<int, string> FloatRegionFilter
        {
            get { return _floatRegionFilter; }
            set { _floatRegionFilter = value; }
        }

        /// <summary>
        /// 克隆当前对象
        /// </summary>
        /// <returns>返回克隆后的对象</returns>
        public object Clone()
        {
            // The clone's FloatRegionFilter is the new empty dictionary from its field
            // initializer, so the source's filter entries are not carried over; EntityKeys and
            // Context are assigned as they are, not cloned through any call.
            DataInputCondition input = new DataInputCondition();
            input.DataAreaCode = this.DataAreaCode;

            input.EntityKeys = this.EntityKeys;
            input.FormId = this.FormId;
            input.Period = this.Period;
            input.Context = this.Context;
            input.TaskId = this.TaskId;

            return input;
        }
    }
}
