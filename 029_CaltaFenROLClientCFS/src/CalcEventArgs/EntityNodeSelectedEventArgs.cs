/*
 * Event data for an entity node selection: the entity's code, its title and the control the caller
 * passes as the current tab page, all assigned by the constructor.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.CFS.CalcEventArgs {
    public class EntityNodeSelectedEventArgs : EventArgs {
        public string EntityCode { get; set; }
        public string EntityTitle { get; set; }
        public Control CurrentTabPage { get; set; }

        public EntityNodeSelectedEventArgs(string entityCode, string entityTitle, Control currentTabPage) {
            EntityCode = entityCode;
            EntityTitle = entityTitle;
            CurrentTabPage = currentTabPage;
        }
    }
}
