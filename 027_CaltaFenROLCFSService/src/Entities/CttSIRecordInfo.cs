/*
 * Pairs a list of CttSubItems with a list of CommonCldModel rows and an IsEnd flag. The values are
 * set either through the three-argument constructor or through the properties.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    [System.Serializable]
    public class CttSIRecordInfo
    {
        private List<CttSubItems> _CttSIInfo;
        private List<CommonCldModel> _CldModelInfo;
        private bool _IsEnd;
        private int _RuleCount;

        public List<CttSubItems> CttSIInfo
        {
            get { return _CttSIInfo; }
            set { _CttSIInfo = value; }
        }
        public List<CommonCldModel> CldModelInfo
        {
            get { return _CldModelInfo; }
            set { _CldModelInfo = value; }
        }
        public bool IsEnd
        {
            get { return _IsEnd; }
            set { _IsEnd = value; }
        }


        public CttSIRecordInfo(List<CttSubItems> cttSIInfo, List<CommonCldModel> cldModelInfo, bool isEnd)
        {
            _CttSIInfo = cttSIInfo;
            _CldModelInfo = cldModelInfo;
            _IsEnd = isEnd;
        }

        /// <summary>
        /// The empty form holds null lists, not empty ones, and sets IsEnd to true, so readers must
        /// check for null before iterating.
        /// </summary>
        public CttSIRecordInfo()
        {
            _CttSIInfo = null;
            _CldModelInfo = null;
            _IsEnd = true;
        }
    }
}
