/*
 * Applies the base class's INI rules through chained string.Replace calls instead of one regex
 * pass. Because the class lists IEscapeStrConfig again, calls through that interface reach these
 * methods.
 */
using System;

namespace CaltaFen.ROL.DataTransfer.PublicClass
{
    public class EscapeStrConfigWithReplace:EscapeStrConfigBase,IEscapeStrConfig
    {
        #region IEscapeStrConfig 成员
        public string ReturnEscapeStr(string oldStr)
        {
            if (string.IsNullOrEmpty(oldStr))
            {
                return oldStr;
            }
            foreach (var item in this._replaceDic)
            {
                // Each rule runs on the previous rules' output. With rules xy→A and Ab→B
                // enumerated in that order, "xyb" becomes "Ab" and then "B".
                oldStr = oldStr.Replace(item.Key, item.Value);
            }
            return oldStr;
        }
        public string ReturnReEscapeStrWithoutTab(string oldStr)
        {
            if (string.IsNullOrEmpty(oldStr))
            {
                return oldStr;
            }
            foreach (var item in this._replaceDicExWithoutTab)
            {
                oldStr = oldStr.Replace(item.Key, item.Value);
            }
            return oldStr;
        }
        public string ReturnReEscapeStrWithTab(string oldStr)
        {
            if (string.IsNullOrEmpty(oldStr))
            {
                return oldStr;
            }
            foreach (var item in this._replaceDicExWithTab)
            {
                oldStr = oldStr.Replace(item.Key, item.Value);
            }
            if (!this._replaceDicExWithTab.ContainsKey("\t"))
            {
                // With no tab rule, a tab becomes the three characters backslash, backslash, t.
                oldStr = oldStr.Replace("\t", "\\\\t");
            }
            return oldStr;
        }

        public string ReturnReEscapeStrUseEmpty(string oldStr)
        {
            if (string.IsNullOrEmpty(oldStr))
            {
                return oldStr;
            }
            foreach (var item in this._replaceDicExWithTab)
            {
                oldStr = oldStr.Replace(item.Key, string.Empty);
            }
            return oldStr;
        }
        #endregion
    }
}
