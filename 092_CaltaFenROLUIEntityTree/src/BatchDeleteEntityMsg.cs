/*
 * Carries a batch-delete request between models: the keys of the checked entities plus whether the
 * related users should be deleted too, both set once by the constructor.
 */
using System.Collections;

using CaltaFen.Nep.NepAction;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class BatchDeleteEntityMsg
    {
        /// <summary>
        /// 用户是否选择了删除用户
        /// </summary>
        public bool DeleteUserFlag { set; get; }

        /// <summary>
        /// 选中的待删除实体的键集合
        /// </summary>
        public ArrayList SelectedEntityKeys { set; get; }

        public BatchDeleteEntityMsg(ArrayList selectedkeys, bool deleteUserFlag)
        {
            this.SelectedEntityKeys = selectedkeys;
            this.DeleteUserFlag = deleteUserFlag;
        }

    }


}
