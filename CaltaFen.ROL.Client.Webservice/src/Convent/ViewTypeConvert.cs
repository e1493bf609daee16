using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula.Variable;
using WsEntityViewDefine = CaltaFen.ROL.Client.Webservice.EntityViewService.EntityViewDefine;
using WsEntityCacheMode = CaltaFen.ROL.Client.Webservice.EntityViewService.EntityCacheMode;
using WsFormulaVarDefine = CaltaFen.ROL.Client.Webservice.FormulaService.FormulaVarDefine;
using WsVariableType = CaltaFen.ROL.Client.Webservice.FormulaService.VariableType;
using WsVarInitType = CaltaFen.ROL.Client.Webservice.FormulaService.VarInitType;

namespace CaltaFen.ROL.Client.Webservice.Convent
{
    /// <summary>
    /// 视图类定义在本地定义类型（CaltaFen.ROL.Definitions）与服务传输类型之间的转换。
    /// null 转换为 null（服务查不到定义时返回 null）。
    /// </summary>
    public static class ViewTypeConvert
    {
        /// <summary>
        /// 服务的实体视图定义转为本地定义
        /// </summary>
        public static EntityViewDefine ToDBEntityViewDefine(WsEntityViewDefine wsDefine)
        {
            if (wsDefine == null)
            {
                return null;
            }
            EntityViewDefine define = new EntityViewDefine();
            define.ID = wsDefine.ID;
            define.Title = wsDefine.Title;
            define.Order = wsDefine.Order;
            define.TableID = wsDefine.TableID;
            define.IsDefault = wsDefine.IsDefault;
            define.CaptionFieldsStr = wsDefine.CaptionFieldsStr;
            define.IconId = wsDefine.IconId;
            define.ParentPointerFieldID = wsDefine.ParentPointerFieldID;
            define.ParentPrefixCodeFieldID = wsDefine.ParentPrefixCodeFieldID;
            define.SortFieldsList = wsDefine.SortFieldsList;
            define.RowFilterExpr = wsDefine.RowFilterExpr;
            define.CacheMode = (EntityCacheMode)wsDefine.CacheMode;
            define.AllowUserSigns = wsDefine.AllowUserSigns;
            define.UpdateTime = wsDefine.UpdateTime;
            define.ServerCode = wsDefine.ServerCode;
            define.FilterRowByAuthority = wsDefine.FilterRowByAuthority;
            define.InheritAuthority = wsDefine.InheritAuthority;
            define.EnumItemMappingExp = wsDefine.EnumItemMappingExp;
            define.ShowCode = wsDefine.ShowCode;
            return define;
        }

        /// <summary>
        /// 本地实体视图定义转为服务的传输形式
        /// </summary>
        public static WsEntityViewDefine ToWSEntityViewDefine(EntityViewDefine define)
        {
            if (define == null)
            {
                return null;
            }
            WsEntityViewDefine wsDefine = new WsEntityViewDefine();
            wsDefine.ID = define.ID;
            wsDefine.Title = define.Title;
            wsDefine.Order = define.Order;
            wsDefine.TableID = define.TableID;
            wsDefine.IsDefault = define.IsDefault;
            wsDefine.CaptionFieldsStr = define.CaptionFieldsStr;
            wsDefine.IconId = define.IconId;
            wsDefine.ParentPointerFieldID = define.ParentPointerFieldID;
            wsDefine.ParentPrefixCodeFieldID = define.ParentPrefixCodeFieldID;
            wsDefine.SortFieldsList = define.SortFieldsList;
            wsDefine.RowFilterExpr = define.RowFilterExpr;
            wsDefine.CacheMode = (WsEntityCacheMode)define.CacheMode;
            wsDefine.AllowUserSigns = define.AllowUserSigns;
            wsDefine.UpdateTime = define.UpdateTime;
            wsDefine.ServerCode = define.ServerCode;
            wsDefine.FilterRowByAuthority = define.FilterRowByAuthority;
            wsDefine.InheritAuthority = define.InheritAuthority;
            wsDefine.EnumItemMappingExp = define.EnumItemMappingExp;
            wsDefine.ShowCode = define.ShowCode;
            return wsDefine;
        }

        /// <summary>
        /// 服务返回的实体视图定义数组转为本地定义；null 数组得到空序列
        /// </summary>
        public static IEnumerable<EntityViewDefine> ToEntityViewDefines(WsEntityViewDefine[] wsDefines)
        {
            List<EntityViewDefine> defines = new List<EntityViewDefine>();
            if (wsDefines != null)
            {
                foreach (WsEntityViewDefine wsDefine in wsDefines)
                {
                    defines.Add(ToDBEntityViewDefine(wsDefine));
                }
            }
            return defines;
        }

        /// <summary>
        /// 服务的公式变量定义转为本地定义
        /// </summary>
        public static FormulaVarDefine ToDBFormulaVarDefine(this WsFormulaVarDefine wsDefine)
        {
            if (wsDefine == null)
            {
                return null;
            }
            FormulaVarDefine define = new FormulaVarDefine();
            define.ID = wsDefine.ID;
            define.Title = wsDefine.Title;
            define.Order = wsDefine.Order;
            if (wsDefine.VarCode != null)
            {
                define.VarCode = wsDefine.VarCode;
            }
            define.VarType = (VariableType)wsDefine.VarType;
            define.FractionDigits = wsDefine.FractionDigits;
            define.VarLen = wsDefine.VarLen;
            define.InitType = (VarInitType)wsDefine.InitType;
            define.InitVal = wsDefine.InitVal;
            define.EnumIdNumber = wsDefine.EnumIdNumber;
            define.TaskId = wsDefine.TaskId;
            define.UpdateTime = wsDefine.UpdateTime;
            define.ServerCode = wsDefine.ServerCode;
            return define;
        }

        /// <summary>
        /// 本地公式变量定义转为服务的传输形式
        /// </summary>
        public static WsFormulaVarDefine ToWSFormulaVarDefine(this FormulaVarDefine define)
        {
            if (define == null)
            {
                return null;
            }
            WsFormulaVarDefine wsDefine = new WsFormulaVarDefine();
            wsDefine.ID = define.ID;
            wsDefine.Title = define.Title;
            wsDefine.Order = define.Order;
            wsDefine.VarCode = define.VarCode;
            wsDefine.VarType = (WsVariableType)define.VarType;
            wsDefine.FractionDigits = define.FractionDigits;
            wsDefine.VarLen = define.VarLen;
            wsDefine.InitType = (WsVarInitType)define.InitType;
            wsDefine.InitVal = define.InitVal;
            wsDefine.EnumIdNumber = define.EnumIdNumber;
            wsDefine.TaskId = define.TaskId;
            wsDefine.UpdateTime = define.UpdateTime;
            wsDefine.ServerCode = define.ServerCode;
            return wsDefine;
        }

        // 以下为任务、表单、数据、打印模板与数据表权限定义的转换：服务的传输类型与本地定义同形，
        // 由 TransferCopy 逐成员复制。

        /// <summary>
        /// TaskService.TaskDefine 转为 TaskDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TaskDefine ToDBTaskDefine(this CaltaFen.ROL.Client.Webservice.TaskService.TaskDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.TaskDefine>(define);
        }

        /// <summary>
        /// TaskDefine 转为 TaskService.TaskDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.TaskService.TaskDefine ToWSTaskDefine(this CaltaFen.ROL.Definitions.TaskDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.TaskService.TaskDefine>(define);
        }

        /// <summary>
        /// TaskService.TaskPeriodDurDefine 转为 TaskPeriodDurDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TaskPeriodDurDefine ToDBTaskPeriodDurDefine(this CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodDurDefine define)
        {
            if (define == null)
            {
                return null;
            }
            CaltaFen.ROL.Definitions.TaskPeriodDurDefine result = new CaltaFen.ROL.Definitions.TaskPeriodDurDefine();
            result.TaskId = define.TaskId;
            result.PeriodCode = define.PeriodCode;
            result.StartDate = define.StartDate;
            result.EndDate = define.EndDate;
            result.WriteType = (CaltaFen.ROL.Definitions.TaskPeriodWriteType)(int)define.WriteType;
            result.WriteStartDate = define.WriteStartDate;
            result.WriteEndDate = define.WriteEndDate;
            result.ServerCode = define.ServerCode;
            result.UpdateTime = define.UpdateTime;
            return result;
        }

        /// <summary>
        /// TaskPeriodDurDefine 转为 TaskService.TaskPeriodDurDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodDurDefine ToWSTaskPeriodDurationDefine(this CaltaFen.ROL.Definitions.TaskPeriodDurDefine define)
        {
            if (define == null)
            {
                return null;
            }
            CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodDurDefine result = new CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodDurDefine();
            result.TaskId = define.TaskId;
            result.PeriodCode = define.PeriodCode;
            result.StartDate = define.StartDate;
            result.EndDate = define.EndDate;
            result.WriteType = (CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodWriteType)(int)define.WriteType;
            result.WriteStartDate = define.WriteStartDate;
            result.WriteEndDate = define.WriteEndDate;
            result.ServerCode = define.ServerCode;
            result.UpdateTime = define.UpdateTime;
            return result;
        }

        /// <summary>
        /// TaskService.TaskExpandDefine 转为 TaskExpandDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TaskExpandDefine ToDBTaskExpandDefine(this CaltaFen.ROL.Client.Webservice.TaskService.TaskExpandDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.TaskExpandDefine>(define);
        }

        /// <summary>
        /// TaskExpandDefine 转为 TaskService.TaskExpandDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.TaskService.TaskExpandDefine ToWSTaskExpandDefine(this CaltaFen.ROL.Definitions.TaskExpandDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.TaskService.TaskExpandDefine>(define);
        }

        /// <summary>
        /// FormService.FormDefine 转为 FormDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormDefine ToDBFormDefine(this CaltaFen.ROL.Client.Webservice.FormService.FormDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FormDefine>(define);
        }

        /// <summary>
        /// FormDefine 转为 FormService.FormDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.FormDefine ToWSFormDefine(this CaltaFen.ROL.Definitions.FormDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormService.FormDefine>(define);
        }

        /// <summary>
        /// FormService.FormGroup 转为 FormGroup
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormGroup ToDBFormGroup(this CaltaFen.ROL.Client.Webservice.FormService.FormGroup define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FormGroup>(define);
        }

        /// <summary>
        /// FormGroup 转为 FormService.FormGroup
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.FormGroup ToWSFormGroup(this CaltaFen.ROL.Definitions.FormGroup define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormService.FormGroup>(define);
        }

        /// <summary>
        /// FormService.DataRegionDefine 转为 DataRegionDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.DataRegionDefine ToDBDataRegion(this CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.DataRegionDefine>(define);
        }

        /// <summary>
        /// DataRegionDefine 转为 FormService.DataRegionDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine ToWSDataRegion(this CaltaFen.ROL.Definitions.DataRegionDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine>(define);
        }

        /// <summary>
        /// FormService.DataLinkDefine 转为 DataLinkDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.DataLinkDefine ToDBDataLink(this CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.DataLinkDefine>(define);
        }

        /// <summary>
        /// DataLinkDefine 转为 FormService.DataLinkDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine ToWSDataLink(this CaltaFen.ROL.Definitions.DataLinkDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine>(define);
        }

        /// <summary>
        /// DataService.TableDefine 转为 TableDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TableDefine ToDBTableDefine(this CaltaFen.ROL.Client.Webservice.DataService.TableDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.TableDefine>(define);
        }

        /// <summary>
        /// TableDefine 转为 DataService.TableDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.DataService.TableDefine ToWSTableDefine(this CaltaFen.ROL.Definitions.TableDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.DataService.TableDefine>(define);
        }

        /// <summary>
        /// DataService.FieldDefine 转为 FieldDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FieldDefine ToDBFieldDefine(this CaltaFen.ROL.Client.Webservice.DataService.FieldDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FieldDefine>(define);
        }

        /// <summary>
        /// FieldDefine 转为 DataService.FieldDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.DataService.FieldDefine ToWSFieldDefine(this CaltaFen.ROL.Definitions.FieldDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.DataService.FieldDefine>(define);
        }

        /// <summary>
        /// DataService.FieldGroup 转为 FieldGroup
        /// </summary>
        public static CaltaFen.ROL.Definitions.FieldGroup ToDBFieldGroup(this CaltaFen.ROL.Client.Webservice.DataService.FieldGroup define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FieldGroup>(define);
        }

        /// <summary>
        /// FieldGroup 转为 DataService.FieldGroup
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.DataService.FieldGroup ToWSFieldGroup(this CaltaFen.ROL.Definitions.FieldGroup define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.DataService.FieldGroup>(define);
        }

        /// <summary>
        /// EnumDefineInfo 转为 DataService.EnumDefineInfo
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.DataService.EnumDefineInfo ToWSEnumDefineInfo(this CaltaFen.ROL.Definitions.EnumDefineInfo define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.DataService.EnumDefineInfo>(define);
        }

        /// <summary>
        /// PrintTempletService.PrintTemplet 转为 PrintTemplet
        /// </summary>
        public static CaltaFen.ROL.Definitions.PrintTemplet ToDBPrintTemplet(this CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTemplet define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.PrintTemplet>(define);
        }

        /// <summary>
        /// PrintTemplet 转为 PrintTempletService.PrintTemplet
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTemplet ToWSPrintTemplet(this CaltaFen.ROL.Definitions.PrintTemplet define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTemplet>(define);
        }

        /// <summary>
        /// PrintTempletService.PrintTempletGroup 转为 PrintTempletGroup
        /// </summary>
        public static CaltaFen.ROL.Definitions.PrintTempletGroup ToDBPrintTempletGroup(this CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTempletGroup define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.PrintTempletGroup>(define);
        }

        /// <summary>
        /// PrintTempletGroup 转为 PrintTempletService.PrintTempletGroup
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTempletGroup ToWSPrintTempletGroup(this CaltaFen.ROL.Definitions.PrintTempletGroup define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTempletGroup>(define);
        }

        /// <summary>
        /// TableAuthService.TableAuthorityDefine 转为 TableAuthorityDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TableAuthorityDefine ToDBTableAuthorityDefine(this CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.TableAuthorityDefine>(define);
        }

        /// <summary>
        /// TableAuthorityDefine 转为 TableAuthService.TableAuthorityDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine ToWSTableAuthorityDefine(this CaltaFen.ROL.Definitions.TableAuthorityDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine>(define);
        }

        /// <summary>
        /// 逐个把 TaskService.TaskDefine 转为 TaskDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TaskDefine[] ToDBTaskDefines(this CaltaFen.ROL.Client.Webservice.TaskService.TaskDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.TaskDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormService.FormDefine 转为 FormDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormDefine[] ToDBFormDefines(this CaltaFen.ROL.Client.Webservice.FormService.FormDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FormDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormDefine 转为 FormService.FormDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.FormDefine[] ToWSFormDefine(this CaltaFen.ROL.Definitions.FormDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.FormService.FormDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormService.FormGroup 转为 FormGroup
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormGroup[] ToDBFormGroups(this CaltaFen.ROL.Client.Webservice.FormService.FormGroup[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FormGroup>(defines);
        }

        /// <summary>
        /// 逐个把 FormService.GroupDefine 转为 GroupDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.GroupDefine[] ToDBGroupDefines(this CaltaFen.ROL.Client.Webservice.FormService.GroupDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.GroupDefine>(defines);
        }

        /// <summary>
        /// 逐个把 DataService.GroupDefine 转为 GroupDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.GroupDefine[] ToDBGroupDefines(this CaltaFen.ROL.Client.Webservice.DataService.GroupDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.GroupDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormService.DataRegionDefine 转为 DataRegionDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.DataRegionDefine[] ToDBDataRegions(this CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.DataRegionDefine>(defines);
        }

        /// <summary>
        /// 逐个把 DataRegionDefine 转为 FormService.DataRegionDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine[] ToWSDataRegions(this CaltaFen.ROL.Definitions.DataRegionDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.FormService.DataRegionDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormService.DataLinkDefine 转为 DataLinkDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.DataLinkDefine[] ToDBDataLinks(this CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.DataLinkDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormService.EnumSetObject 转为 Common.EnumSetObject
        /// </summary>
        public static CaltaFen.ROL.Definitions.Common.EnumSetObject[] ToDBDataLinks(this CaltaFen.ROL.Client.Webservice.FormService.EnumSetObject[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.Common.EnumSetObject>(defines);
        }

        /// <summary>
        /// 逐个把 DataLinkDefine 转为 FormService.DataLinkDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine[] ToWSDataLinks(this CaltaFen.ROL.Definitions.DataLinkDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.FormService.DataLinkDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FieldDefine 转为 FormService.FieldDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormService.FieldDefine[] ToFSFieldDefines(this CaltaFen.ROL.Definitions.FieldDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.FormService.FieldDefine>(defines);
        }

        /// <summary>
        /// 逐个把 DataService.TableDefine 转为 TableDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TableDefine[] ToDBTableDefines(this CaltaFen.ROL.Client.Webservice.DataService.TableDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.TableDefine>(defines);
        }

        /// <summary>
        /// 逐个把 TableDefine 转为 DataService.TableDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.DataService.TableDefine[] ToWSTableDefines(this CaltaFen.ROL.Definitions.TableDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.DataService.TableDefine>(defines);
        }

        /// <summary>
        /// 逐个把 DataService.FieldDefine 转为 FieldDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FieldDefine[] ToDBFieldDefines(this CaltaFen.ROL.Client.Webservice.DataService.FieldDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FieldDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FieldDefine 转为 DataService.FieldDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.DataService.FieldDefine[] ToWSFieldDefines(this CaltaFen.ROL.Definitions.FieldDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.DataService.FieldDefine>(defines);
        }

        /// <summary>
        /// 逐个把 DataService.FieldGroup 转为 FieldGroup
        /// </summary>
        public static CaltaFen.ROL.Definitions.FieldGroup[] ToDBFieldGroups(this CaltaFen.ROL.Client.Webservice.DataService.FieldGroup[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FieldGroup>(defines);
        }

        /// <summary>
        /// 逐个把 PrintTempletService.PrintTemplet 转为 PrintTemplet
        /// </summary>
        public static CaltaFen.ROL.Definitions.PrintTemplet[] ToDBPrintTemplets(this CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTemplet[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.PrintTemplet>(defines);
        }

        /// <summary>
        /// 逐个把 PrintTempletService.PrintTempletGroup 转为 PrintTempletGroup
        /// </summary>
        public static CaltaFen.ROL.Definitions.PrintTempletGroup[] ToDBPrintTemplets(this CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTempletGroup[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.PrintTempletGroup>(defines);
        }

        /// <summary>
        /// 逐个把 PrintTemplet 转为 PrintTempletService.PrintTemplet
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTemplet[] ToWSPrintTemplets(this CaltaFen.ROL.Definitions.PrintTemplet[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.PrintTempletService.PrintTemplet>(defines);
        }

        /// <summary>
        /// 逐个把 TableAuthorityDefine 转为 TableAuthService.TableAuthorityDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine[] ToWSTableAuthorityDefines(this CaltaFen.ROL.Definitions.TableAuthorityDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine>(defines);
        }
    }
}
