/*
 * Messages raised from tree selection. The first parses a semicolon-separated selection string
 * into three positional parts, the second carries no data and signals by its type alone, and the
 * third carries the selected WebTreeKey.
 */
using System;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.MSG
{
    public class MsgFormTreeSelect
    {
        private const string split = ";";
        private string _SelectInfo;
        /// <summary>
        /// 树选择信息
        /// </summary>
        public string SelectInfo
        {
            get { return _SelectInfo; }
        }
        public readonly string _pId;
         public readonly string _pIndex;
         public readonly string _gId;

        /// <summary>
        /// The string is split on ';' with empty pieces dropped, then read by position: "2;7;15"
        /// gives _pIndex "2", _gId "7" and _pId "15", and "2;;7;15" gives the same. Fewer than
        /// three non-empty pieces throws IndexOutOfRangeException.
        /// </summary>
        public MsgFormTreeSelect(string info)
        {
            _SelectInfo = info;
            string[] id = info.Split(split.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            _pIndex = id[0];
            _gId = id[1];
            _pId = id[2];
        }
    }

    public class MsgCreateNextFormula
    {
        public MsgCreateNextFormula()
        {
        }
    }

    public class MsgFormulaFieldTreeSelect
    {
        private readonly CaltaFen.ROL.UI.Controls.WebTreeKey selectedTreeKey;
        public CaltaFen.ROL.UI.Controls.WebTreeKey SelectedTreeKey {
            get { return selectedTreeKey; }
        }

        public MsgFormulaFieldTreeSelect(CaltaFen.ROL.UI.Controls.WebTreeKey selectedKey)
        {
            this.selectedTreeKey = selectedKey;
        }
    }

}
