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
    }
}
