/*
 * Reads a formula XML file into a WinForms tree. The root node is labelled "公式", each top-level
 * element under the document root becomes a category node, and each of its children becomes a leaf
 * whose Tag is a Formula built from that child's own child elements, read by position.
 */
namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    using System;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// 对XML文件的处理类
    /// </summary>
    public static class XMLManager
    {
        /// <summary>
        /// XML 文件名
        /// </summary>
        public static string FileName = "XMLFormula.xml";

        /// <summary>
        /// 获得XML转换成treenode
        /// </summary>
        /// /// <param name="xmldir">XML文件路径</param>
        /// <returns>将XML文件中的节点生成TreeNode对象，并返回</returns>
        public static TreeNode GET_TreeNodeFromXML(string xmldir)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the load from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            string strxmldir = xmldir;
            try
            {
                xmlDoc.Load(strxmldir);
                XmlNode xmlRoot;
                xmlRoot = xmlDoc.DocumentElement;
                TreeNode tn = new TreeNode("公式");

                foreach (XmlNode node in xmlRoot.ChildNodes)
                {
                    // A category element without a name attribute throws here.
                    TreeNode parent = new TreeNode(node.Attributes["name"].Value);
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        // The order is fixed: name, sign, description, move count, then position.
                        // A formula with fewer than five children throws.
                        TreeNode child = new TreeNode(childNode.ChildNodes[0].InnerText);
                        // The node's key is the sign, so lookups by key match the sign, not the
                        // name.
                        child.Name = childNode.ChildNodes[1].InnerText;
                        Formula formula = new Formula();
                        formula.Name = childNode.ChildNodes[0].InnerText;
                        formula.Sign = childNode.ChildNodes[1].InnerText;
                        formula.Description = childNode.ChildNodes[2].InnerText;
                        // Non-numeric text throws FormatException, which the catch passes on.
                        formula.MoveNum = Convert.ToInt32(childNode.ChildNodes[3].InnerText);
                        formula.Position = Convert.ToInt32(childNode.ChildNodes[4].InnerText);
                        child.Tag = formula;
                        parent.Nodes.Add(child);
                    }

                    tn.Nodes.Add(parent);
                }

                return tn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
