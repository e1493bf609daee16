/*
 * Serializable holder for one company entry: a name, a DWZDM code and a ParentDwzdm code that link
 * it into a tree, four state flags, and links to two other CldCompanyModel instances.
 */
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Company
{
    [System.Serializable]
    public class CldCompanyModel
    {

        public string CompanyName { get; set; }


        public string DWZDM { get; set; }


        public string ParentDwzdm { get; set; }


        public bool IsUpSb { get; set; }


        public bool IsCalculate { get; set; }


        public bool HasLeaf { get; set; }


        public CldCompanyModel SelfComp { get; set; }


        public CldCompanyModel MarginComp { get; set; }
    }
}
