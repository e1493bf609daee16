/*
 * Runtime toolbar configuration manager that forwards queries and writes to a ToolBarConfigDAO
 * created in its constructor. The button-saving methods loop over the given buttons and call the
 * DAO's Upldate once per button. Each call passes the user ID taken from the supplied context, and
 * some methods set a status or task id on the button first. Those methods, like both
 * Delete(string, string) and Insert, return true whatever the DAO did.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Definitions
{
    public class ToolBarConfigRuntimeManager : IToolBarConfigRuntimeController
    {
        /// <summary>
        /// DAO接口
        /// </summary>
        private IToolBarConfigDAO m_configDAO;
        public ToolBarConfigRuntimeManager()
        {
            m_configDAO = new ToolBarConfigDAO();
        }
        public IDictionary<string, IDictionary<string, IList<ToolBarConfig>>> GetAllConfigs()
        {
            return m_configDAO.GetAllConfigs();
        }
        public void UpdateNewConfig(string value)
        {
            m_configDAO.UpdateNewConfig(value);
        }
        public Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey) 
        {
            return m_configDAO.QueryButtonConfigs(module, taskId, userKey);
        }

        /// <summary>
        /// Marks every button HIDE on the caller's own objects before saving, so the list shows the
        /// new status afterwards.
        /// </summary>
        public bool Hide(ModuleConfigration module, List<ToolBarButton> buttons, IContext context)
        {
            foreach (ToolBarButton button in buttons)
            {
                button.Status = ButtonStatus.HIDE;
                m_configDAO.Upldate(module, button, Context.GetRolContext(context).UserID);
            }
            return true;
        }

        public bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, IContext context)
        {
            foreach (ToolBarButton button in buttons)
            {
                m_configDAO.Upldate(module, button, Context.GetRolContext(context).UserID);
            }
            return true;
        }
        /// <summary>
        /// Overwrites each button's TaskId with taskId before saving it.
        /// </summary>
        public bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, int taskId, IContext context)
        {
            foreach (ToolBarButton button in buttons)
            {
                button.TaskId = taskId;

                m_configDAO.Upldate(module, button, Context.GetRolContext(context).UserID);
            }
            return true;
        }
        public bool Delete(string tabRef, string moduleRef) 
        {
            m_configDAO.Delete(tabRef, moduleRef);
            // Returns true regardless of what the DAO did.
            return true;
        }
        public bool Delete(ModuleConfigration module, int taskId, int userKey)
        {
            return m_configDAO.Delete(module, taskId, userKey);
        }
        /// <summary>
        /// If the module already has exactly name.Count buttons, nothing is written. Otherwise
        /// isDel is true when any buttons exist and is passed to every Insert. With 3 stored and 5
        /// names, all 5 are inserted with isDel true; with none stored, all are inserted with
        /// false.
        /// </summary>
        public bool Insert(string module, List<string> name)
        {
            int count = m_configDAO.QueryButtonCountWithModule(module);
            if (count == name.Count)
            {
                return true;
            }
            bool isDel = count > 0;
            foreach (string s in name)
            {
                m_configDAO.Insert(module, s, isDel);
            }
            return true;
        }
    }
}
