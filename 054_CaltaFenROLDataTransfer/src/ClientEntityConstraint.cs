/*
 * Splits a unit code into pieces using a ;-separated rule of piece lengths held in DWZDMCDGC, and
 * joins the pieces back into an entity key.
 */
using System;
using System.Linq;
using CaltaFen.ROL.DataTransfer.Interface;
using CaltaFen.ROL.DataTransfer.Impl;


namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 实体约束类
    /// </summary>
    public class ClientEntityConstraint:IEntityConstraint
    {
        private string _DWZDMGC;
        private string _DWZDMCDGC;
        /// <summary>
        /// 单位代码规则
        /// </summary>
        public string DWZDMGC
        {
            get { return _DWZDMGC; }
        }

        /// <summary>
        /// 单位代码长度规则
        /// </summary>
        public string DWZDMCDGC
        {
            get { return _DWZDMCDGC; }
        }

        public ClientEntityConstraint(string dwzdmgc, string dwzdmcdgc)
        {
            _DWZDMGC = dwzdmgc;
            _DWZDMCDGC = dwzdmcdgc;
        }
        public string GetEntityKeyByDWZDM(string DWZDM)
        {
            string[] values = GetFieldsByDWZDM(DWZDM);
            return string.Join("", values);
        }

        public string[] GetFieldsByDWZDM(string DWZDM)
        {
            string split = ";";
            // Empty entries are dropped, so "2;;3" acts like "2;3". A non-numeric entry makes
            // Convert.ToInt32 throw FormatException.
            string[] DWZDMCD = DWZDMCDGC.Split(split.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
            string[] FieldsValue = new string[DWZDMCD.Length];
            int startIndex = 0;
            int j = 0;
            int t;
            // Each length takes the next run of characters: with rule "2;3", "AB123XY" gives
            // ["AB", "123"] and leaves out the trailing "XY", so the joined key is "AB123". A code
            // shorter than the sum of the lengths makes Substring throw.
            foreach (string sValue in DWZDMCD)
            {
                t = Convert.ToInt32(sValue);
                FieldsValue[j++] = DWZDM.Substring(startIndex, t);
                startIndex += t;
            }
            return FieldsValue;
        }


        public string GetDWZDMByEntityKey(string entityKey)
        {
            return null;
            
        }
    }
}
