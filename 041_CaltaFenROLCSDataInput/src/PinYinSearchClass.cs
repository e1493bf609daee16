/*
 * Filters a list of form entries against a search string and reports the matches through the
 * AddItem event. A caller sets FormList and str, then calls PinYinSearch. Each entry is tested in
 * turn on its code, its serial number, its title and then its subtitle, and is added at most once.
 * When the query holds any non-ASCII character, titles and subtitles are compared as they are;
 * otherwise they are compared case-insensitively through a string of first letters built by
 * GetChineseSpell and getSpell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CaltaFen.ROL.UI.DataInput.FormSelector;

namespace CaltaFen.ROL.CS.DataInput
{
	/// <summary>
	/// 拼音检索辅助类
	/// </summary>
	public class PinYinSearchClass
	{
		public delegate void DelegateAddItem(List<FormItem> list);
		public event DelegateAddItem AddItem;
        public List<FormItem> FormList;
        public List<FormItem> ResultList;
		public string str;
        public void PinYinSearch()
		{
			// An empty query raises AddItem with null instead of a list and leaves ResultList as
			// it was.
			if (this.str == "")
			{
				this.AddItem(null);
				return;
			}
			this.ResultList = new List<FormItem>();
			int strLen = this.str.Length;
            foreach (FormItem item in this.FormList)
			{
                // Code and serial number matches are case-sensitive substring tests.
                if (item.Code.Length != 0 && item.Code.Contains(this.str))
                {
                    ResultList.Add(item);
                }
                else if (!string.IsNullOrEmpty(item.SerialNumber)
                    && item.SerialNumber.Contains(this.str))
                {
                    ResultList.Add(item);
                }
                else
                {
                    // A title shorter than the query is not searched: a three-letter query skips a
                    // two-character title. The subtitle below is still checked without this length
                    // test.
                    if (item.Title.Length >= strLen)
                    {
                        if (IsChina(this.str))
                        {
                            //搜索关键字为中文
                            if (item.Title.Contains(this.str))
                            {
                                this.ResultList.Add(item);
                                // continue stops the subtitle check from adding an entry whose
                                // title already matched.
                                continue;
                            }
                        }
                        else if (GetChineseSpell(item.Title).ToLower().Contains(this.str.ToLower()))
                        {
                            //搜索关键字为非中文
                            this.ResultList.Add(item);
                            continue;
                        }
                    }
                    if (!string.IsNullOrEmpty(item.SubTitle))
                    {
                        if (IsChina(this.str))
                        {
                            //搜索关键字为中文
                            if (item.SubTitle.Contains(this.str))
                            {
                                this.ResultList.Add(item);
                            }
                        }
                        else if (GetChineseSpell(item.SubTitle).ToLower().Contains(this.str.ToLower()))
                        {
                            //搜索关键字为非中文
                            this.ResultList.Add(item);
                        }
                    }
                }
			}
			// When nothing matches, AddItem is not raised at all, so listeners keep the list they
			// last received.
			if (this.ResultList.Count > 0)
			{
				this.AddItem(this.ResultList);
			}
        }
        /// <summary>
        /// 判断是否有中文
        /// </summary>
        /// <param name="CString"></param>
        /// <returns></returns>
        public bool IsChina(string CString)
        {
            // Returns true at the first character whose code is 128 or more, so any non-ASCII
            // character counts; an empty or all-ASCII string gives false.
            bool BoolValue = false;
            for (int i = 0; i < CString.Length; i++)
            {
                if (Convert.ToInt32(Convert.ToChar(CString.Substring(i, 1))) < Convert.ToInt32(Convert.ToChar(128)))
                {
                    BoolValue = false;
                }
                else
                {
                    return BoolValue = true;
                }
            }
            return BoolValue;
        }
        /// <summary>
        /// 得到一个字符串的拼音首字母
        /// </summary>
        /// <param name="strText">字符串</param>
        /// <returns></returns>
        public static string GetChineseSpell(string strText)
        {
            int len = strText.Length;
            string myStr = "";
            // The result has one piece per input character, since getSpell returns one string for
            // each.
            for (int i = 0; i < len; i++)
            {
                myStr += getSpell(strText.Substring(i, 1));
            }
            return myStr;
        }

        /// <summary>
        /// 得到一个汉字的拼音第一个字母，如果是一个英文字母则直接返回大写字母
        /// </summary>
        /// <param name="cnChar">单个汉字</param>
        /// <returns>单个大写字母</returns>
        public static string getSpell(string cnChar)
        {
            // A character that Encoding.Default turns into one byte is returned unchanged, case
            // kept. A longer encoding is looked up by its first two bytes.
            byte[] arrCN = Encoding.Default.GetBytes(cnChar);
            if (arrCN.Length > 1)
            {
                int area = (short)arrCN[0];
                int pos = (short)arrCN[1];
                // The first byte is the high byte, so bytes 1 and 2 give 258.
                int code = (area << 8) + pos;
                //对应汉字编码 
                int[] areacode = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };
                // Entry i and entry i+1 bound the range for letter 'A'+i, and 55290 is the upper
                // bound of the last entry. A code in [areacode[2], areacode[3]) returns "C". Equal
                // neighbouring entries leave an empty range, so indexes 8, 20 and 21 never match.
                for (int i = 0; i < 26; i++)
                {
                    int max = 55290;
                    if (i != 25)
                    {
                        max = areacode[i + 1];
                    }

                    if (areacode[i] <= code && code < max) 
                    {
                        return Encoding.Default.GetString(new byte[] { (byte)(65 + i) });
                    }
                }
                // Codes below the first entry, or at 55290 and above, give "*".
                return "*";
            }
            else
            {
                return cnChar;
            }
        }
	}
}
