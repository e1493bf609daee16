/*
 * Keeps a fixed catalogue of five currency units, from yuan to yiyuan, each with its multiplier.
 * It also defines two pseudo-units, "default" and "userdefine", which both have value 0 and are
 * left out of the AmountUnitSearch lookup, so IsSysUnit is true only for the five real units. The
 * catalogue is turned into HTML option strings or dictionary lists for combo boxes. In option
 * values, system unit codes carry the "UnitCode" prefix, so GetAmountUnitDefineWithPrefix and
 * LoadAmountUnit can tell them apart from the pseudo-units. Other helpers compute the ratio
 * between two units by code or by title, map titles to codes, build the settings window definition
 * and read DomainId from a request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.ROL.Definitions.Data;
using CaltaFen.Nep;
using CaltaFen.Library;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 金额单位管理
    /// </summary>
    public class AmountUnitManager
    {

        /// <summary>
        /// Goes in front of system unit codes in option values, so "yuan" becomes "UnitCodeyuan";
        /// the codes of the pseudo-units are written without it.
        /// </summary>
        public const string UnitCodePrefix = @"UnitCode";
        /// <summary>
        /// 系统中金额单位的个数
        /// </summary>

        private const int Count = 5;

        /// <summary>
        /// GetAmountUnitSettedWindow adds a DomainId query to this control path before resolving
        /// it.
        /// </summary>
        private const string AmountUnitSettedWindowUrl = @"~/Modules/DataInput/DataInput/Plugins/Other/AmountConvert/MeasureConversion.ascx";

        /// <summary>
        /// 金额单位
        /// </summary>
        static AmountUnitDefine[] AmountUnits = new AmountUnitDefine[]
        {
            new AmountUnitDefine("yuan","元",1),
            new AmountUnitDefine("baiyuan","百元",100),
            new AmountUnitDefine("qianyuan","千元",1000),
            new AmountUnitDefine("wanyuan","万元",10000),
            new AmountUnitDefine("yiyuan","亿元",100000000)
        };

        /// <summary>
        /// 金额单位查询
        /// </summary>
        private static Dictionary<string, AmountUnitDefine> AmountUnitSearch = new Dictionary<string, AmountUnitDefine>(AmountUnitManager.Count);


        /// <summary>
        /// 默认的金额单位定义对象
        /// </summary>
        static AmountUnitDefine DefaultAmountUnit = new AmountUnitDefine("default", "默认", 0);

        /// <summary>
        /// 自定义的金额单位对象
        /// </summary>
        static AmountUnitDefine UserDefineAmountUnit = new AmountUnitDefine("userdefine", "自定义...", 0);

        /// <summary>
        /// The static constructor runs once before the first use of the class. Dictionary.Add
        /// throws on a duplicate key, so every code in AmountUnits must be unique. The default and
        /// userdefine units are never added, which is why IsSysUnit and GetAmountUnitProfile treat
        /// them differently.
        /// </summary>
        static AmountUnitManager()
        {
            foreach (AmountUnitDefine temp in AmountUnits)
            {
                AmountUnitSearch.Add(temp.Code, temp);
            }
        }

        /// <summary>
        /// 获取所有系统中定义的金额单位值对象集合
        /// </summary>
        /// <returns></returns>
        public static AmountUnitDefine[] GetAllUnits()
        {
            // Returns the shared static array itself, so a caller that overwrites an element
            // changes the catalogue for every later call.
            return AmountUnits;
        }

        /// <summary>
        /// 生成指定的金额单位的Option的HTML代码
        /// </summary>
        /// <param name="amountUnit">金额单位</param>
        /// <returns></returns>
        public static string GetUnitOptionHtml(AmountUnitDefine amountUnit,bool isSelected)
        {
            // Only codes found in AmountUnitSearch get the prefix. "default" and "userdefine" are
            // written bare, which is the exact form GetAmountUnitDefineWithPrefix compares them
            // against.
            bool isCodeHasPrefix = IsSysUnit(amountUnit.Code);
            // The title is HTML-encoded once and used both as the title attribute and as the
            // visible text. For example, wanyuan when selected gives <option
            // value='UnitCodewanyuan' title='万元' selected='selected'>万元</option>.
            return string.Format("<option value='{0}{1}' title='{2}' {3}>{2}</option>",
                isCodeHasPrefix?AmountUnitManager.UnitCodePrefix:string.Empty,
                HttpUtility.HtmlEncode(amountUnit.Code), HttpUtility.HtmlEncode(amountUnit.Title), isSelected?"selected='selected'":string.Empty);
        }

        /// <summary>
        /// Reverses an option value. A prefixed value has the prefix stripped and is looked up with
        /// GetUnit; otherwise the value must equal "default" or "userdefine" exactly, and anything
        /// else throws ArgumentException.
        /// </summary>
        public static AmountUnitDefine
            GetAmountUnitDefineWithPrefix(string codeWithPrefix, IContext context)
        {
            string code = codeWithPrefix;

            bool isHasPrefix = false;
            int prefixLen = AmountUnitManager.UnitCodePrefix.Length;
            // The test is strictly greater than, so the bare string "UnitCode" is not treated as
            // prefixed and ends in the exception. A null argument fails here when .Length is read.
            if (codeWithPrefix.Length > prefixLen)
            {
                string tempPre = codeWithPrefix.Substring(0, prefixLen);
                isHasPrefix = tempPre == AmountUnitManager.UnitCodePrefix;
            }

            if(isHasPrefix)
            {
                code = codeWithPrefix.Substring(prefixLen, codeWithPrefix.Length - prefixLen);
                // An unknown code after the prefix, such as "UnitCodefoo", returns null from
                // GetUnit instead of throwing.
                return GetUnit(code);
            }

            if(code == DefaultAmountUnit.Code)
            {
                return GetDefaultAmountUnit();
            }

            if (code == UserDefineAmountUnit.Code)
            {
                return GetUserDefineAmountUnit();
            }

            throw new ArgumentException(string.Format("传入的CodeWithPrefix:【{0}】不正确",
                codeWithPrefix), "codeWithPrefix");
        }
        


        /// <summary>
        /// 获取当前金额单位的换算配置信息
        /// </summary>
        /// <param name="amountUnit">当前的金额单位</param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static MeasureConvertProfileDefine GetAmountUnitProfile(AmountUnitDefine amountUnit, IContext context)
        {
            AmountUnitDefine temp;
            // Starts from the default profile (divisor 1, one fraction digit, Round manner) and
            // overrides only the unit title and ConvertByDivisor.
            MeasureConvertProfileDefine amountUnitProfileDefine = MeasureConvertProfileDefine.GetDefaultObject();
            if (AmountUnitSearch.TryGetValue(amountUnit.Code, out temp))
            {
                amountUnitProfileDefine.UnitTitle = temp.Title;
                amountUnitProfileDefine.ConvertByDivisor = false;
                return amountUnitProfileDefine;
            }
            // The default pseudo-unit means there is no conversion profile, so it returns null;
            // userdefine and any unknown code reach the throw.
            if (amountUnit.Code == DefaultAmountUnit.Code)
            {
                return null;
            }
            throw new ArgumentException(string.Format("传入的金额单位【{0}】不支持", amountUnit.Code), "amountUnit");
        }

        /// <summary>
        /// 获取默认的金额单位定义
        /// </summary>
        /// <returns></returns>
        public static AmountUnitDefine GetDefaultAmountUnit()
        {
            return DefaultAmountUnit;
        }

        /// <summary>
        /// 获取用户定义的金额单位
        /// </summary>
        /// <returns></returns>
        public static AmountUnitDefine GetUserDefineAmountUnit()
        {
            return UserDefineAmountUnit;
        }

        /// <summary>
        /// 根据Code码获取系统中全局定义的金额单位
        /// </summary>
        /// <param name="code">Code码</param>
        /// <returns></returns>
        public static AmountUnitDefine GetUnit(string code)
        {
            // A linear scan with string.Equals, which is ordinal and case-sensitive; a null or
            // unknown code returns null.
            foreach (AmountUnitDefine temp in AmountUnits)
            {
                if (temp.Code.Equals(code))
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据金额单位的Code，获取除数
        /// </summary>
        /// <param name="divisorUnitCode"></param>
        /// <param name="dividentUnitCode"></param>
        /// <returns></returns>
        public static double GetDivisorByCode(string divisorUnitCode,string dividentUnitCode)
        {
            // Returns the value of the divisor unit divided by the value of the divident unit. For
            // example, ("wanyuan","yuan") gives 10000/1 = 10000, ("yuan","wanyuan") gives 0.0001,
            // and the same code twice gives 1.
            double divisor = 0;
            double divident = 0;
            foreach (AmountUnitDefine temp in AmountUnits)
            {
                if (temp.Code.Equals(divisorUnitCode))
                {
                    divisor = temp.Value;
                }
                if(temp.Code.Equals(dividentUnitCode))
                {
                    divident = temp.Value;
                }
            }
            // An unmatched code leaves its value at 0, so it throws. The pseudo-units are not in
            // AmountUnits, so they throw as well.
            if (divisor == 0 || divident ==0)
            {
                throw new Exception("系统不支持的数据单位");
            }
            return divisor / divident;
        }

        /// <summary>
        /// 根据金额单位的Title，获取除数
        /// </summary>
        /// <param name="divisorUnitTitle"></param>
        /// <param name="dividentUnitTitle"></param>
        /// <returns></returns>
        public static double GetDivisorByTitle(string divisorUnitTitle, string dividentUnitTitle)
        {
            // Works the same way as GetDivisorByCode but matches by title; for example,
            // ("亿元","万元") gives 100000000/10000 = 10000.
            double divisor = 0;
            double divident = 0;
            foreach (AmountUnitDefine temp in AmountUnits)
            {
                if (temp.Title.Equals(divisorUnitTitle))
                {
                    divisor = temp.Value;
                }
                if (temp.Title.Equals(dividentUnitTitle))
                {
                    divident = temp.Value;
                }
            }
            if (divisor == 0 || divident == 0)
            {
                throw new Exception("系统不支持的数据单位");
            }
            return divisor /divident;
        }

        /// <summary>
        /// 根据金额单位的Title获取其Code
        /// </summary>
        /// <param name="title">金额单位Title</param>
        /// <returns></returns>
        public static string GetCodeByTitle(string title)
        {
            // Returns the first code whose title matches exactly, or null when none does.
            foreach (AmountUnitDefine temp in AmountUnits)
            {
                if (temp.Title.Equals(title))
                {
                    return temp.Code;
                }
            }
            return null;
        }

        /// <summary>
        /// 判断计量单位是否是允许的
        /// </summary>
        /// <param name="measureUnitTitle">计量单位</param>
        /// <returns></returns>
        public static bool IsAllowableMeasureUnit(string measureUnitTitle)
        {
            // Null or empty input is rejected before the scan, so it never reaches Equals.
            if (string.IsNullOrEmpty(measureUnitTitle))
            {
                return false;
            }
            foreach (AmountUnitDefine temp in AmountUnits)
            {
                if (temp.Title.Equals(measureUnitTitle))
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// 生成combobox的数据源
        /// 参数列表 以"Code","Title","Value","Selected"形式的Dictionary作为成员放到List集合中
        /// </summary>
        public static List<Dictionary<string, object>> GenerateUnitCombo(string selectUnitsTitle)
        {
            // Builds one dictionary per system unit, in array order. When the title matches no
            // unit, every entry is unselected and no extra entry is added; CSGenerateUnitCombo
            // adds one in that case.
            AmountUnitDefine[] unitDefines = GetAllUnits();
            List<Dictionary<string, object>> retCombolist = new List<Dictionary<string, object>>(unitDefines.Length);
            Dictionary<string, object> amountUnit;
            foreach (AmountUnitDefine temp in unitDefines)
            {
                amountUnit = new Dictionary<string, object>(4);
                amountUnit["Code"] =temp.Code;
                amountUnit["Title"] = temp.Title;
                amountUnit["Value"] = temp.Value;
                if (temp.Title.Equals(selectUnitsTitle))
                {
                    amountUnit["Selected"] = true;
                }
                else
                {
                    amountUnit["Selected"] = false;
                }
                retCombolist.Add(amountUnit);
            }
            return retCombolist;
        }

        /// <summary>
        /// 生成CS的金额单位下拉列表数据,以"Code","Title","Value","Selected"形式的Dictionary作为成员放到List集合中
        /// </summary>
        /// <param name="selectUnitsTitle">当前选中的金额单位Title</param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> CSGenerateUnitCombo(string selectUnitsTitle)
        {
            AmountUnitDefine[] unitDefines = GetAllUnits();

            // Checks whether the selected title names one of the system units.
            bool isSystemUnit = false;
            foreach(AmountUnitDefine temp in unitDefines)
            {
                if(temp.Title.Equals(selectUnitsTitle))
                {
                    isSystemUnit = true;
                    break;
                }
            }
            // A null or empty title counts as a system unit, so no custom entry is added and every
            // entry stays unselected.
            if(string.IsNullOrEmpty(selectUnitsTitle))
            {//主要是针对显示全部单位数据对应的显示，注意：这里只是该对象显示的东西，只对选中那个控件生效，可以理解为多个相同对象的还原
                isSystemUnit = true;
            }
            List<Dictionary<string, object>> retCombolist;
            // A title that is not a system unit needs one extra slot for the custom entry added
            // below.
            if(isSystemUnit)
            {
                retCombolist= new List<Dictionary<string, object>>(unitDefines.Length);
            }
            else
            {
                retCombolist = new List<Dictionary<string, object>>(unitDefines.Length+1);
            }
             
			Dictionary<string, object> amountUnit;
			foreach (AmountUnitDefine temp in unitDefines)
			{
				amountUnit = new Dictionary<string, object>(4);
				amountUnit["Code"] = temp.Code;
				amountUnit["Title"] = temp.Title;
				amountUnit["Value"] = temp.Value;
				if (temp.Title.Equals(selectUnitsTitle))
				{
					amountUnit["Selected"] = true;
				}
				else
				{
					amountUnit["Selected"] = false;
				}
				retCombolist.Add(amountUnit);
			}

            // The custom entry uses the code "zidingyi", takes the given title as both its Title
            // and its Value, and is marked selected. For example, "十万元" yields five unselected
            // system entries followed by this entry.
            if(!isSystemUnit)
            {
                var userDefine = new Dictionary<string, object>(4);
                userDefine["Code"] = "zidingyi";
                userDefine["Title"] = selectUnitsTitle;
                userDefine["Value"] = selectUnitsTitle;
                userDefine["Selected"] = true;
                retCombolist.Add(userDefine);
            }

			return retCombolist;
        }

        /// <summary>
        /// 生成指定Combobox显示的金额单位下拉框HTML选项代码
        /// (工具函数,负责生成指定Combobox显示的金额单位下拉框Html选项代码)
        /// </summary>
        /// <param name="selectUnitsTille"></param>
        /// <returns></returns>
        public static string GenerateUnitOptionsHtmlByCurUnit(string selectUnitsTille, out AmountUnitDefine unitDefine)
        {
            AmountUnitDefine[] unitDefines = GetAllUnits();
            bool isExist = false;
            StringBuilder sb = new StringBuilder();
            // Stays null unless a title matches, which tells the caller that the fallback option
            // was used.
            unitDefine = null;
            for (int i = 0; i < unitDefines.Length; i++)
            {
                // The matching option is inserted at position 0, so the selected unit is listed
                // first and the others follow in array order.
                if (unitDefines[i].Title.Equals(selectUnitsTille))
                {
                    sb.Insert(0, string.Format("<option value='{1}{0}' selected='selected'>{2}</option>",
                        unitDefines[i].Code,UnitCodePrefix,unitDefines[i].Title));
                    isExist = true;
                    unitDefine = unitDefines[i];
                }
                else
                {
                    sb.Append(string.Format("<option value='{1}{0}' >{2}</option>",
                       unitDefines[i].Code, UnitCodePrefix, unitDefines[i].Title));
                }
            }
            // When no unit matched, an option with value 'none' is added, selected, with the title
            // HTML-encoded as its text.
            if (!isExist)
            {
                sb.Append(string.Format("<option value='none' selected='selected'>{0}</option>", HttpUtility.HtmlEncode(selectUnitsTille)));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 生成指定Combobox显示的金额单位下拉框HTML选项代码
        /// (工具函数,负责生成指定Combobox显示的金额单位下拉框Html选项代码)
        /// </summary>
        /// <param name="selectUnitsTille"></param>
        /// <returns></returns>
        public static string GenerateUnitOptionsHtml(string selectUnitsTille)
        {
            AmountUnitDefine[] unitDefines = GetAllUnits();
            string retUnitsHtml = "";
            // Unlike GenerateUnitOptionsHtmlByCurUnit, this keeps array order and adds no fallback
            // option, so an unknown title leaves nothing selected.
            for (int i = 0; i < unitDefines.Length; i++)
            {
                retUnitsHtml += string.Format("<option value='{1}{0}' ", unitDefines[i].Code,UnitCodePrefix);
                if (unitDefines[i].Title.Equals(selectUnitsTille))
                {
                    retUnitsHtml += string.Format("selected='selected'", new object[0]);
                }
                retUnitsHtml += string.Format(">{0}</option>", unitDefines[i].Title);
            }
            return retUnitsHtml;
        }

        /// <summary>
        /// 取得当前数据单位所对应数据转换页面的单位的编码
        /// </summary>
        /// <param name="measureUnit"> 数据单位</param>
        /// <returns>单位编码</returns>
        public static string GetUnitCode(string measureUnit)
        {
            // Maps each of the five titles to its catalogue code. A null or unknown title returns
            // string.Empty, not null.
            string returnCode = string.Empty;
            switch (measureUnit)
            {
                case "元":
                    returnCode = "yuan";
                    break;
                case "百元":
                    returnCode = "baiyuan";
                    break;
                case "千元":
                    returnCode = "qianyuan";
                    break;
                case "万元":
                    returnCode = "wanyuan";
                    break;
                case "亿元":
                    returnCode = "yiyuan";
                    break;
                default:
                    break;
            }
            return returnCode;
        }

        public static WebWindowDefine GetAmountUnitSettedWindow(string domainId)
        {
            var url = string.Format("{0}?DomainId={1}", AmountUnitSettedWindowUrl, domainId);
            // Builds a 340 by 240 window with only a close button; ModelPage.ResolveControlUrl
            // resolves the path that starts with "~" together with its query.
            return new WebWindowDefine("金额转换设置", ModelPage.ResolveControlUrl(url), true)
            {
                Width = 340,
                Height = 240, Buttons = "close"
            };
        }

        public static string GetAmountUrlDomainId(System.Web.HttpRequest request)
        {
            // A request with no DomainId value falls back to "DataInput".
            if (request["DomainId"] == null)
            {
                return "DataInput";
            }
            return request["DomainId"].ToString();

        }
        public static bool IsSysUnit(string amountUnitCode)
        {
            // True only for the five system codes. A null code makes Dictionary.ContainsKey throw
            // ArgumentNullException.
            return AmountUnitSearch.ContainsKey(amountUnitCode);
        }

        /// <summary>
        /// 以提供的转换配置信息为基准，生成系统中定义的金额单位的集合
        /// </summary>
        /// <param name="measureConvertPro"></param>
        /// <returns></returns>
        public static IList<AmountUnitDefine>
            BuildAmountUnitList(MeasureConvertProfileDefine measureConvertPro = null)
        {
            // The list is built in this order: the system units, then an optional custom entry,
            // then default, then userdefine.
            AmountUnitDefine[] sysUnit = GetAllUnits();
            IList<AmountUnitDefine> list =
                new List<AmountUnitDefine>();
            // The catalogue has five entries, so this early return with an empty list is never
            // taken.
            if (sysUnit.Length == 0)
            {
                return list;
            }
            // Once a title has matched, the flag stays true for the rest of the loop.
            bool isMeetSys = false;
            bool isUserDefine = measureConvertPro != null;
            foreach (AmountUnitDefine sys in sysUnit)
            {
                if(!isMeetSys)
                {
                    isMeetSys = (isUserDefine &&
                       sys.Title.Equals(measureConvertPro.UnitTitle));

                }
                list.Add(sys);
            }
            // When a profile is given and its title matches no system unit, a custom unit is
            // added. Its code is "UnitCodeuserdefine", its title comes from the profile, and its
            // value is the profile Divisor; for example, "十万元" with divisor 100000.
            if(!isMeetSys && isUserDefine)
            {
                string userDefCode = GetUserDefineAmountUnit().Code;
                list.Add(new AmountUnitDefine(
                    AmountUnitManager.UnitCodePrefix + userDefCode,
                    measureConvertPro.UnitTitle,
                    measureConvertPro.Divisor));
            }
            list.Add(GetDefaultAmountUnit());
            list.Add(GetUserDefineAmountUnit());
            return list;
        }

        /// <summary>
        /// 加载金额单位值
        /// </summary>
        /// <param name="amountUnits"></param>
        /// <param name="currentUnitCode"></param>
        /// <returns></returns>
        public static StringBuilder
            LoadAmountUnit(IList<AmountUnitDefine> amountUnits, string currentUnitCode)
        {
            StringBuilder sb = new StringBuilder();
            // Splits on the prefix and drops empty parts, so "UnitCodewanyuan" gives ["wanyuan"]
            // and "default" gives ["default"].
            string[] code = string.IsNullOrEmpty(currentUnitCode)
                ? new string[0]
                : currentUnitCode.Split(new string[] { AmountUnitManager.UnitCodePrefix }, StringSplitOptions.RemoveEmptyEntries);
            // The current code counts as prefixed only when the part after the prefix is a system
            // code.
            bool hasPrefix = code.Length > 0 && AmountUnitManager.IsSysUnit(code[0]);
            // An empty current code selects the default pseudo-unit.
            string defCode = string.IsNullOrEmpty(currentUnitCode)
                ? AmountUnitManager.GetDefaultAmountUnit().Code
                : currentUnitCode;
            bool isSelected;
            foreach (AmountUnitDefine unit in amountUnits)
            {
                // Each unit is compared as prefix plus code when hasPrefix is true, and as its
                // bare code otherwise. "UnitCodewanyuan" selects only wanyuan.
                // "UnitCodeuserdefine" gives hasPrefix false, so the custom entry, whose code
                // already equals "UnitCodeuserdefine", is the one selected.
                isSelected = (string.Format("{0}{1}",
                    hasPrefix ? AmountUnitManager.UnitCodePrefix : string.Empty, unit.Code)
                    .Equals(defCode));
                sb.Append(AmountUnitManager.GetUnitOptionHtml(unit, isSelected));
            }
            return sb;
        }

    }
}
