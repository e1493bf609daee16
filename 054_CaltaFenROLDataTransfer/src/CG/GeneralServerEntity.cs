/*
 * Converts client unit codes to server codes and decides which of them may be transferred. The
 * task's entity table and entity view are loaded first. Each DWZDM is then converted with the
 * supplied GeneralDWZDMTran and classified: New if the server has no such key, otherwise Write,
 * Read or None from a data-authority check over the task period's date range. That classification
 * is combined with the current upload state into an EntityStatus, and only entities
 * ParseEntityStatus accepts are returned. Rejected ones go to FilteredEntityInfos. Param must
 * implement ITaskPeriod and IExchangeOtherParam.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.DataTransfer.CG
{
    /// <summary>
	/// 获取服务器端Code形态结构
	/// </summary>
	public class GeneralServerEntity : IEntityTrans
    {
        
        #region 方法

        /// <summary>
        /// 重形态码(传进来的只有单位与单位序列)
        /// </summary>
        /// <param name="entityInfos"></param>
        /// <param name="rolContext"></param>
        /// <param name="dwzdmTran"></param>
        /// <returns></returns>
        public List<ServerEntityInfo> GetServerEntityInfo(List<ClientEntityInfo> entityInfos, IContext rolContext,GeneralDWZDMTran dwzdmTran)
        {
            // If Param is null or lacks either interface, a cast yields null and
            // InvalidCastException is thrown.
            ITaskPeriod taskPeriod = this.Param as ITaskPeriod;
            IExchangeOtherParam otherParam = this.Param as IExchangeOtherParam;
            if (taskPeriod == null ||otherParam ==null)
            {
                throw new InvalidCastException();
            }

            // The entity table is disposed when this block ends, so every key lookup has to happen
            // inside the loop below.
            using (IEntityTable table = XmlDataTransform.GetEntityTableWithAllRow(taskPeriod.TaskId, rolContext))
            {
                //找出多维度节点且权限不为空的形态定义(找多维度的权限规则)
                EntityViewDefine entityView = XmlDataTransform.GetEntityViewDefine(taskPeriod.TaskId, rolContext);
                if (entityView == null)
                {
                    throw new DataUpDownLoadException("传入的对象为Null！");
                }


                // Sized for the case where every entity passes.
                List<ServerEntityInfo> infos = new List<ServerEntityInfo>(entityInfos.Count);

                foreach (var entityInfo in entityInfos)
                {
                    //编制单位代码转换
                    string dwzdm = dwzdmTran.ReturnServerDwzdm(entityInfo.DWZDM);
                    // Keeps the converted server code and the original client code side by side.
                    ServerEntityInfo serverInfo = new ServerEntityInfo(dwzdm, "00", entityInfo.DWZDM);

                    // None remains when TaskType is neither upload nor download.
                    FilterPower filterPower = FilterPower.None;

                    #region 是否存在服务器该形态业务主键

                    //判断是否在服务器端存在key值
                    var entityRow = table.FindByEntityKey(dwzdm);
                    if (entityRow == null)
                    {
                        // A key the server does not have is marked New without any permission
                        // check.
                        filterPower = FilterPower.New;
                    }
                    else
                    {
                        //编制期间
                        var period = ViewDefinitionsManagerFactory.NewInstance()
                            .GetRuntimeViewController()
                            .GetTaskPeriodDurDefine(taskPeriod.TaskId, taskPeriod.PeriodSign);
                        // The period's start and end dates bound the write or read authority check
                        // for this unit.
                        DateTime end = period.EndDate;
                        DateTime start = period.StartDate;

                        bool entityPower = false; //辨别数据权限
                        switch (otherParam.TaskType)
                        {
                            /* 1 上传 2 下载 */
                            case RequestTaskType.UpLoad:
                                entityPower = DataAuthority.CanWriteEntity(rolContext, entityView, null, dwzdm, start,
                                    end);
                                filterPower = entityPower ? FilterPower.Write : FilterPower.None;
                                break;
                            case RequestTaskType.DownLoad:
                                entityPower = DataAuthority.CanReadEntity(rolContext, entityView, null, dwzdm, start,
                                    end);
                                filterPower = entityPower ? FilterPower.Read : FilterPower.None;
                                break;
                        }
                    }

                    #endregion

                    #region 得到当前数据处理状态和路径导航

                    string navigationPath = null;
                    // The navigation path returned through the out parameter is not used further;
                    // only the state feeds the status below.
                    RolDataState currentState = DataUploadManager.Instance.GetCurrentState(
                        taskPeriod.TaskId, taskPeriod.PeriodSign, taskPeriod.DataAreaCode, dwzdm, out navigationPath);

                    #endregion

                    serverInfo.EntityStatus = ParseEntityStatus.GetEntityStatus(filterPower, currentState);
                    // The status is copied back to the client entity so that entries added to
                    // FilteredEntityInfos carry it too.
                    entityInfo.EntityStatus = serverInfo.EntityStatus;

                    //检测该形态数据是否可以传输过去
                    if (!ParseEntityStatus.JudgeCanTransfer(serverInfo,true))
                    {
                        this.FilteredEntityInfos.Add(entityInfo);    
                        continue; 
                    }   

                    //重形态信息
                    infos.Add(serverInfo);
                }
                // Returns only the accepted entities, in input order.
                return infos;
            }
        }

        #endregion

        #region 属性

        /// <summary>
        /// 被剔除的EntityInfos信息
        /// </summary>
        public List<ClientEntityInfo> FilteredEntityInfos { get; protected set; } = new List<ClientEntityInfo>();
        
        /// <summary>
        /// 参数(任务Id,会计期间或数据区域)
        /// </summary>
        public object Param
        {
            // Readable only inside this class and its subclasses.
            protected get;
            set;
        }

        /// <summary>
        /// Param参数是否为空
        /// </summary>
        public bool IsParamNull { get; protected set; }

        #endregion
    }
}
