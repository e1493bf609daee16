/*
 * Generic tree node keyed by a string ID and Parent. Its static converters turn CompanySetup and
 * CfsCompany records into nodes, so both kinds of company record can be shown with the same node
 * type.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Company;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    [System.Serializable]
    public class TreeItem
    {
        public string ID { get; set; }
        public string Parent { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// None of the converters here set Tag, so it stays null until a caller attaches an object.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 公司设置转为
        /// </summary>
        /// <returns></returns>
        public static TreeItem CompanySetupToTreeItem(CompanySetup setup)
        {
            var item = new TreeItem();
            item.ID = setup.CompanyCode;
            item.Name = setup.CompanyName;
            // Parent copies ParentCode unchanged, so how a root node is marked depends on the
            // source record.
            item.Parent = setup.ParentCode;
            return item;
        }

        /// <summary>
        /// 公司设置批量转为
        /// </summary>
        public static List<TreeItem> CompanySetupListToTreeItemList(List<CompanySetup> setups)
        {
            // Produces one node per setup, in input order. A null list or a null element throws
            // NullReferenceException.
            var items = new List<TreeItem>();
            foreach (var item in setups)
            {
                items.Add(CompanySetupToTreeItem(item));
            }
            return items;
        }

        /// <summary>
        /// 公司单个转为
        /// </summary>
        /// <returns></returns>
        public static TreeItem CompanyToTreeItem(CfsCompany company)
        {
            var item = new TreeItem();
            item.ID = company.Code;
            item.Name = company.Title;
            item.Parent = company.ParentCode;
            return item;
        }


        /// <summary>
        /// 公司批量转为
        /// </summary>
        public static List<TreeItem> CompanyListToTreeItemList(List<CfsCompany> companys)
        {
            // Works like the setup version: one node per company in input order, and a null list
            // or element throws.
            var items = new List<TreeItem>();
            foreach (var item in companys)
            {
                items.Add(CompanyToTreeItem(item));
            }
            return items;
        }

    }
}
