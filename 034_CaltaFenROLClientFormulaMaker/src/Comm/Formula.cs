namespace CaltaFen.ROL.Client.FormulaMaker.Comm
{
    /// <summary>
    /// 公式类,相当于节点的tag
    /// </summary>
    public class Formula
    {
        /// <summary>
        /// 公式名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 公式符号
        /// </summary>
        public string Sign
        {
            get;
            set;
        }

        /// <summary>
        /// 公式描述
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 光标移动位数
        /// </summary>
        public int MoveNum
        {
            // Number of characters the cursor moves after the formula is inserted.
            get;
            set;
        }

        /// <summary>
        /// 光标插入位置(1为前,2为后,0为指定位置)
        /// </summary>
        public int Position
        {
            // Only 0, 1 and 2 carry a meaning; 0 means the cursor goes to the place given by
            // MoveNum.
            get;
            set;
        }
    }
}
