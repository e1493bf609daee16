/*
 * Adds bulk reads of every form group, group link and data link to the runtime view.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions {
    public interface IRunTimeViewControllerExtend {
        List<FormGroup> GetAllFormGroups();

        List<GroupDefine> GetAllFormGroupLink();

        List<DataLinkDefine> GetAllLinks();
    }
}
