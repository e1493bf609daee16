/*
 * Converts view-related definitions between the local Definitions types and several web-service
 * proxies: entity views, formula variables and task period durations are mapped member by member
 * by hand, and the rest (tasks, forms, regions, links, tables, fields, print templates, authority,
 * formula schemes and scripts, check and export types) go through TransferCopy. Most methods are
 * extension methods, so they read as define.ToWSFormDefine() on the object, and calling one on a
 * null receiver returns null. The hand-written methods convert enums by numeric cast while the
 * reflection-based ones convert by name, so the two styles fail differently on mismatched enums.
 */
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
            // Nineteen members are assigned explicitly; any member of EntityViewDefine not named
            // here keeps the value its constructor gives, whatever the service sent.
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
            // The cache mode is cast by number, not matched by name: a service value 2 becomes the
            // local member with value 2, and a number with no local name still casts without
            // error.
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
            // Same nineteen members as ToDBEntityViewDefine, so a member added to the view must be
            // added to both methods to survive a round trip.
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
            // Reverse numeric cast; a round trip keeps the mode only while both enums give each
            // mode the same number.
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
            // A new list is always returned, never null: a null array yields an empty sequence,
            // and a null element yields a null entry because ToDBEntityViewDefine returns null for
            // it; conversion happens at once, not lazily.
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
            // As an extension method it can be called on a null receiver, which reaches this check
            // and yields null.
            if (wsDefine == null)
            {
                return null;
            }
            FormulaVarDefine define = new FormulaVarDefine();
            define.ID = wsDefine.ID;
            define.Title = wsDefine.Title;
            define.Order = wsDefine.Order;
            // VarCode is set only when the service sent one, so a null leaves whatever
            // FormulaVarDefine's constructor set.
            if (wsDefine.VarCode != null)
            {
                define.VarCode = wsDefine.VarCode;
            }
            // VarType and InitType are cast by number, so both sides must give each member the
            // same value; a service number without a local name is kept as that bare number.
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
            // Assigned even when null, unlike the guarded copy in ToDBFormulaVarDefine, so a local
            // null VarCode reaches the service.
            wsDefine.VarCode = define.VarCode;
            // Numeric casts back to the service enums, mirroring those in ToDBFormulaVarDefine.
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
            // Reflection copy: members on both task types with assignable types are taken over,
            // and a member whose type is a different proxy class rather than the local class stays
            // at its default.
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.TaskDefine>(define);
        }

        /// <summary>
        /// TaskDefine 转为 TaskService.TaskDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.TaskService.TaskDefine ToWSTaskDefine(this CaltaFen.ROL.Definitions.TaskDefine define)
        {
            // Same rule in reverse: only same-named members with assignable types, or same-named
            // enums, reach the proxy.
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.TaskService.TaskDefine>(define);
        }

        /// <summary>
        /// TaskService.TaskPeriodDurDefine 转为 TaskPeriodDurDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TaskPeriodDurDefine ToDBTaskPeriodDurDefine(this CaltaFen.ROL.Client.Webservice.TaskService.TaskPeriodDurDefine define)
        {
            // Task period durations are mapped by hand; nine members are copied and all others
            // keep constructor defaults.
            if (define == null)
            {
                return null;
            }
            CaltaFen.ROL.Definitions.TaskPeriodDurDefine result = new CaltaFen.ROL.Definitions.TaskPeriodDurDefine();
            result.TaskId = define.TaskId;
            result.PeriodCode = define.PeriodCode;
            result.StartDate = define.StartDate;
            result.EndDate = define.EndDate;
            // WriteType goes through its int value, so members are matched by number, not by name
            // as TransferCopy would: a service value 1 becomes the local member numbered 1.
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
            // Reverse numeric conversion; a round trip keeps the write type only while both enums
            // number their members alike.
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
            // Copied by reflection under the same rule as ToDBTaskDefine.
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
            // Form definitions are copied by reflection; an enum member converts by name and
            // throws ArgumentException when the local enum lacks that name.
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
            // Form groups follow the same reflection rule in both directions.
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
            // Region and link definitions use the form service's proxy types, copied member by
            // member through TransferCopy.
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
            // Table definitions come from the data service proxy, not the form service; enum
            // members convert by name and throw when the target lacks the name.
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
            // Field definitions from the data service proxy; other services' FieldDefine proxies
            // are handled by separate overloads below.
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
            // Converts only toward the data service proxy.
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
            // Authority definitions are copied by reflection like the other definitions.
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
            // Array conversions keep length and order; a null array gives null and a null element
            // gives a null entry.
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
            // Two ToDBGroupDefines overloads exist, one per proxy namespace; the compiler picks by
            // the static type of the receiving array, so a bare null argument in static-call form
            // would be ambiguous.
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
            // Shares the name ToDBDataLinks with the DataLinkDefine overload but converts
            // EnumSetObject arrays; the receiver's array type decides which runs, and the result
            // is Common.EnumSetObject[].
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
            // Targets FormService.FieldDefine, whereas ToWSFieldDefines targets
            // DataService.FieldDefine.
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.FormService.FieldDefine>(defines);
        }

        /// <summary>
        /// 逐个把 DataService.TableDefine 转为 TableDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.TableDefine[] ToDBTableDefines(this CaltaFen.ROL.Client.Webservice.DataService.TableDefine[] defines)
        {
            // Array forms of the table and field conversions, each element going through
            // TransferCopy.Copy.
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
            // Overload of ToDBPrintTemplets for group arrays; the receiver type selects it, and
            // the result holds PrintTempletGroup elements.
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
            // Array form of ToWSTableAuthorityDefine.
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.TableAuthService.TableAuthorityDefine>(defines);
        }

        // 公式方案、公式、公式脚本与编译错误的转换（FormulaService 的传输类型与本地同形）

        /// <summary>
        /// FormulaService.FormulaSchemeDefine 转为 FormulaSchemeDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormulaSchemeDefine ToDBFormulaScheme(this CaltaFen.ROL.Client.Webservice.FormulaService.FormulaSchemeDefine define)
        {
            // Formula schemes, formulas and scripts are copied by reflection in both directions.
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FormulaSchemeDefine>(define);
        }

        /// <summary>
        /// FormulaSchemeDefine 转为 FormulaService.FormulaSchemeDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormulaService.FormulaSchemeDefine ToWSFormulaSchemeDefine(this CaltaFen.ROL.Definitions.FormulaSchemeDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormulaService.FormulaSchemeDefine>(define);
        }

        /// <summary>
        /// FormulaService.FormulaDefine 转为 FormulaDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormulaDefine ToDBFormula(this CaltaFen.ROL.Client.Webservice.FormulaService.FormulaDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FormulaDefine>(define);
        }

        /// <summary>
        /// FormulaDefine 转为 FormulaService.FormulaDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormulaService.FormulaDefine ToWsFormulaDefine(this CaltaFen.ROL.Definitions.FormulaDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormulaService.FormulaDefine>(define);
        }

        /// <summary>
        /// FormulaService.FormulaScriptDefine 转为 FormulaScriptDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormulaScriptDefine ToDBFormulaScriptDefine(this CaltaFen.ROL.Client.Webservice.FormulaService.FormulaScriptDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.FormulaScriptDefine>(define);
        }

        /// <summary>
        /// FormulaScriptDefine 转为 FormulaService.FormulaScriptDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.FormulaService.FormulaScriptDefine ToWSFormulaScriptDefine(this CaltaFen.ROL.Definitions.FormulaScriptDefine define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.FormulaService.FormulaScriptDefine>(define);
        }

        /// <summary>
        /// FormulaService.CompilerError 转为 CompilerError
        /// </summary>
        public static System.CodeDom.Compiler.CompilerError ToDBCompilerError(this CaltaFen.ROL.Client.Webservice.FormulaService.CompilerError define)
        {
            // CompilerError is the .NET CodeDom class; Copy fills whichever of its public settable
            // properties (such as Line, Column, ErrorNumber, ErrorText, IsWarning and FileName)
            // the service type has under the same name with a compatible type.
            return TransferCopy.Copy<System.CodeDom.Compiler.CompilerError>(define);
        }

        /// <summary>
        /// FormulaService.ReturnObject 转为 ReturnObject
        /// </summary>
        public static CaltaFen.ROL.Definitions.ReturnObject ToDBReturnObjectInFormulaService(this CaltaFen.ROL.Client.Webservice.FormulaService.ReturnObject define)
        {
            // Accepts only the formula service's ReturnObject; CommonService.ReturnObject is a
            // separate type that this method does not take.
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.ReturnObject>(define);
        }

        /// <summary>
        /// 逐个把 FormulaService.FormulaSchemeDefine 转为 FormulaSchemeDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormulaSchemeDefine[] ToDBFormulaSchemes(this CaltaFen.ROL.Client.Webservice.FormulaService.FormulaSchemeDefine[] defines)
        {
            // Array forms for schemes and formulas; null arrays give null and element order is
            // kept.
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FormulaSchemeDefine>(defines);
        }

        /// <summary>
        /// 逐个把 FormulaService.FormulaDefine 转为 FormulaDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FormulaDefine[] ToDBFormulas(this CaltaFen.ROL.Client.Webservice.FormulaService.FormulaDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FormulaDefine>(defines);
        }

        // 公共服务（CommonService）的检查、发布、导入导出与业务配置类型的转换

        /// <summary>
        /// ParamCheck.CheckLog 转为 CommonService.CheckLog
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.CheckLog ToCSCheckLog(this CaltaFen.ROL.ParamCheck.ParamCheck.CheckLog define)
        {
            // Check logs are converted both ways here and in ToDBCheckLog, each by reflection on
            // matching names.
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.CommonService.CheckLog>(define);
        }

        /// <summary>
        /// CommonService.CheckLog 转为 ParamCheck.CheckLog
        /// </summary>
        public static CaltaFen.ROL.ParamCheck.ParamCheck.CheckLog ToDBCheckLog(this CaltaFen.ROL.Client.Webservice.CommonService.CheckLog define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.ParamCheck.ParamCheck.CheckLog>(define);
        }

        /// <summary>
        /// CommonService.JobStateWapper 转为 ParamCheck.JobStateWapper
        /// </summary>
        public static CaltaFen.ROL.ParamCheck.ParamCheck.JobStateWapper ToDBJobStateWapper(this CaltaFen.ROL.Client.Webservice.CommonService.JobStateWapper define)
        {
            // Only the service-to-local direction exists here; ExportData, if the target has a
            // byte[] property of that name, receives the same array instance, not a copy made
            // here.
            return TransferCopy.Copy<CaltaFen.ROL.ParamCheck.ParamCheck.JobStateWapper>(define);
        }

        /// <summary>
        /// Definitions.DataAreaDefine 转为 CommonService.DataAreaDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.DataAreaDefine ToCSDataAreaDefine(this CaltaFen.ROL.Definitions.DataAreaDefine define)
        {
            // The common service has its own DataAreaDefine proxy, which this fills from the local
            // definition.
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.CommonService.DataAreaDefine>(define);
        }

        /// <summary>
        /// BusinessConfig.BusinessConfigIOProxy 转为 CommonService.BusinessConfigIOProxy
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy ToWSBusinessConfigIOProxyInCommonService(this CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy>(define);
        }

        /// <summary>
        /// CommonService.BusinessConfigIOProxy 转为 BusinessConfig.BusinessConfigIOProxy
        /// </summary>
        public static CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy ToDBBusinessConfigIOProxyInCommonService(this CaltaFen.ROL.Client.Webservice.CommonService.BusinessConfigIOProxy define)
        {
            // Business config proxies go both ways by reflection, keyed on member names.
            return TransferCopy.Copy<CaltaFen.ROL.Definitions.BusinessConfig.BusinessConfigIOProxy>(define);
        }

        /// <summary>
        /// CommonService.ExpReturnType 转为 Common.ExpReturnType
        /// </summary>
        public static CaltaFen.ROL.ImportAndExport.Common.ExpReturnType ToDBExpReturnType(this CaltaFen.ROL.Client.Webservice.CommonService.ExpReturnType define)
        {
            // ExpReturnType is converted into ImportAndExport.Common, while ExportReturnType below
            // goes into ParamIO.Common.
            return TransferCopy.Copy<CaltaFen.ROL.ImportAndExport.Common.ExpReturnType>(define);
        }

        /// <summary>
        /// CommonService.ExportReturnType 转为 Common.ExportReturnType
        /// </summary>
        public static CaltaFen.ROL.ParamIO.Common.ExportReturnType ToDBExportReturnType(this CaltaFen.ROL.Client.Webservice.CommonService.ExportReturnType define)
        {
            // The proxy's lowercase guid property matches only a target property spelled guid
            // exactly, since the lookup is case-sensitive; a target named Guid would keep its
            // default.
            return TransferCopy.Copy<CaltaFen.ROL.ParamIO.Common.ExportReturnType>(define);
        }

        /// <summary>
        /// ParamCheck.ParamCheckInfo 转为 CommonService.ParamCheckInfo
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.ParamCheckInfo ToWSParamCheckInfo(this CaltaFen.ROL.ParamCheck.ParamCheck.ParamCheckInfo define)
        {
            // Check settings and search configuration are sent to the common service by reflection
            // copy.
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.CommonService.ParamCheckInfo>(define);
        }

        /// <summary>
        /// Relation.SearchConfig 转为 CommonService.SearchConfig
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.SearchConfig ToWSSearchConfig(this CaltaFen.ROL.ParamCheck.Relation.SearchConfig define)
        {
            return TransferCopy.Copy<CaltaFen.ROL.Client.Webservice.CommonService.SearchConfig>(define);
        }

        /// <summary>
        /// 逐个把 Definitions.DataAreaDefine 转为 CommonService.DataAreaDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.DataAreaDefine[] ToCSDataAreaDefines(this CaltaFen.ROL.Definitions.DataAreaDefine[] defines)
        {
            // The common service has its own area, form, table, task and field proxies, distinct
            // from those in FormService, DataService and TaskService, so these array conversions
            // target CommonService types specifically.
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.CommonService.DataAreaDefine>(defines);
        }

        /// <summary>
        /// 逐个把 Definitions.FormDefine 转为 CommonService.FormDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.FormDefine[] ToCSFormDefines(this CaltaFen.ROL.Definitions.FormDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.CommonService.FormDefine>(defines);
        }

        /// <summary>
        /// 逐个把 Definitions.TableDefine 转为 CommonService.TableDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.TableDefine[] ToCSTableDefines(this CaltaFen.ROL.Definitions.TableDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.CommonService.TableDefine>(defines);
        }

        /// <summary>
        /// 逐个把 Definitions.TaskDefine 转为 CommonService.TaskDefine
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.TaskDefine[] ToCSTaskDefines(this CaltaFen.ROL.Definitions.TaskDefine[] defines)
        {
            return TransferCopy.CopyAll<CaltaFen.ROL.Client.Webservice.CommonService.TaskDefine>(defines);
        }

        /// <summary>
        /// 逐个把 CommonService.FieldDefine 转为 Definitions.FieldDefine
        /// </summary>
        public static CaltaFen.ROL.Definitions.FieldDefine[] ToDBFieldDefines(this CaltaFen.ROL.Client.Webservice.CommonService.FieldDefine[] defines)
        {
            // Third ToDBFieldDefines overload, for CommonService field arrays; the receiver type
            // selects it.
            return TransferCopy.CopyAll<CaltaFen.ROL.Definitions.FieldDefine>(defines);
        }

        /// <summary>
        /// 参数检查的范围转为直接复制发布的范围：表、表单照搬，公式与打印模板的表单（任务、方案、表单）逐项转为明细项
        /// </summary>
        public static CaltaFen.ROL.Client.Webservice.CommonService.DirectCopyCollection ToWSDirectCopyCollection(this CaltaFen.ROL.ParamCheck.ParamCheck.ParamCheckInfo checkInfo)
        {
            if (checkInfo == null)
            {
                return null;
            }
            CaltaFen.ROL.Client.Webservice.CommonService.DirectCopyCollection collection = new CaltaFen.ROL.Client.Webservice.CommonService.DirectCopyCollection();
            collection.IsCheckAllTables = checkInfo.IsCheckAllTables;
            // Table and form selections are handed over as checkInfo returns them, with no copy
            // made here.
            collection.CheckTables = checkInfo.CheckTables;
            collection.IsCheckAllForms = checkInfo.IsCheckAllForms;
            collection.CheckForms = checkInfo.CheckForms;
            collection.IsCheckAllFormulaForms = checkInfo.IsCheckAllFormulaForms;
            // Formula and print template selections change shape: each CheckFormInfo becomes a
            // DetailItem, and a null list stays null.
            collection.CheckFormulaForms = ToDetailItems(checkInfo.CheckFormulaForms);
            collection.IsCheckAllPrintTemplet = checkInfo.IsCheckAllPrintTemplet;
            collection.CheckPrintTempletForms = ToDetailItems(checkInfo.CheckPrintTempletForms);
            return collection;
        }

        /// <summary>
        /// Shared by both form selections; builds a new list in the same order with one DetailItem
        /// per form carrying TaskID, SechemeID and FormID, and drops any other member of
        /// CheckFormInfo.
        /// </summary>
        private static List<DetailItem> ToDetailItems(List<CaltaFen.ROL.ParamCheck.ParamCheck.CheckFormInfo> forms)
        {
            if (forms == null)
            {
                return null;
            }
            // A null element in forms throws NullReferenceException when its TaskID is read.
            return forms.ConvertAll(form => new DetailItem { TaskID = form.TaskID, SechemeID = form.SechemeID, FormID = form.FormID });
        }
    }
}
