/*
 * Serializable selection of periods: two string arrays, key data and titles, plus an operation
 * name. The constructor stores both arrays as given, without checking that their lengths match.
 */
using System;

namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    [Serializable]
    public class MSGSelectPeriods
    {
        public string[] SelectedEntityKeyDatas { get; set; }

        public string[] SelectedEntityTitles { get; set; }

        public string OperateName { get; set; }

        public MSGSelectPeriods()
        {

        }

        public MSGSelectPeriods (string[] selectedentitykeydatas, string[] selectedentitytitles,string operateName)
        {
            this.SelectedEntityKeyDatas = selectedentitykeydatas;
            this.SelectedEntityTitles = selectedentitytitles;
            this.OperateName = operateName;
        }
    }
}
