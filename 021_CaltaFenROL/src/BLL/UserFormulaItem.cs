using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 用户保存的一条公式：名称与公式文本。It is kept in user profiles (serialized), so it keeps
    /// a constructor without arguments and settable properties.
    /// </summary>
    [Serializable]
    public class UserFormulaItem
    {
        /// <summary>
        /// 公式名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 公式
        /// </summary>
        public string Formula { get; set; }

        public UserFormulaItem()
        {
        }

        public UserFormulaItem(string name, string formula)
        {
            this.Name = name;
            this.Formula = formula;
        }
    }
}
