/*
 * Renders report form definitions into their text form and saves the result back. Each public
 * method loads FormDefine records through the runtime view controller and decodes a form's
 * BinaryData into GridData. It hands that grid to a GridGenerator whose extension callbacks are
 * wired by SetDelege, stores generator.ToString() in TextData, and pushes the updated definition
 * through the sync manager. Callers may assign the six public extension delegates before
 * generating; when the cell-attribute one is left null, a per-form GridDaoExtend supplies it.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using com.miletra.grid;
using System.Web.UI;
using System.Data.Common;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 描述：报表网格Dao类
    /// </summary>
    public class GridDao
    {
        /// <summary>
        /// Source of form definitions for both generation methods; it is assigned in the
        /// constructor.
        /// </summary>
        private IRunTimeViewController _runTimeViewController;
        private IDataDefinitionSyncManager m_SyncDao;
        /// <summary>
        /// Holds the grid most recently decoded by GetGridData; it is reset on every call, so it
        /// only reflects the form currently being processed.
        /// </summary>
        private GridData _gridData;

        /// <summary>
        /// Optional caller-supplied hooks copied onto each GridGenerator by SetDelege; only the
        /// cell-attribute hook has a fallback, and the other five are left untouched on the
        /// generator when null.
        /// </summary>
        public GridGenerator.ExtendGridCellAttribute OnExtendGridCellAttribute;
        public GridGenerator.ExtendGridCellStyle OnExtendGridCellStyle;
        public GridGenerator.ExtendGridTableAttribute OnExtendGridTableAttribute;
        public GridGenerator.ExtendGridTableStype OnExtendGridTableStype;
        public GridGenerator.ExtendGridTrAttribute OnExtendGridTrAttribute;
        public GridGenerator.ExtendGridTrStyle OnExtendGridTrStyle;

        public GridDao()
        {
            if (_runTimeViewController == null)
            {
                _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }
            if (m_SyncDao == null)
            {
                // The created manager is stored for the later form updates.
                m_SyncDao = DataDefinitionSyncManagerFactory.NewInstance();
            }
        }

        /// <summary>
        /// 生成所有表文本数据
        /// </summary>
        public void GenerateAllFormTextData()
        {
            IList<FormDefine> formDefs = _runTimeViewController.QueryAllFormDefines();
            try
            {
                // Forms with no binary grid data are skipped; they keep their existing TextData
                // and are not sent to UpdateFormDefine.
                foreach (FormDefine formDef in formDefs)
                {
                    GridData gridData = GetGridData(formDef);
                    if (gridData != null)
                    {
                        GridGenerator generator = new GridGenerator(gridData);
                        SetDelege(generator, formDef);
                        formDef.TextData = generator.ToString();
                        // Each form is saved as soon as its text is built, so an exception on a
                        // later form leaves the earlier forms already updated.
                        m_SyncDao.UpdateFormDefine(formDef);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Wires the generator's callbacks for one form: a caller-set delegate always wins, for
        /// example a caller that sets only OnExtendGridTrStyle gets its row style plus the
        /// GridDaoExtend cell attributes.
        /// </summary>
        private void SetDelege(GridGenerator generator, FormDefine formDef)
        {
            GridDaoExtend dataExtend = new GridDaoExtend(formDef);
            if (OnExtendGridCellAttribute != null)
            {
                generator.OnExtendGridCellAttribute = new GridGenerator.ExtendGridCellAttribute(OnExtendGridCellAttribute);
            }
            else
            {
                // A fresh GridDaoExtend per form means its lazily loaded links, regions and fields
                // belong to this form only.
                generator.OnExtendGridCellAttribute = new GridGenerator.ExtendGridCellAttribute(dataExtend.OnExtendGridCellAttribute);
            }

            if (OnExtendGridCellStyle != null)
            {
                generator.OnExtendGridCellStyle = new GridGenerator.ExtendGridCellStyle(OnExtendGridCellStyle);
            }

            if (OnExtendGridTableAttribute != null)
            {
                generator.OnExtendGridTableAttribute = new GridGenerator.ExtendGridTableAttribute(OnExtendGridTableAttribute);
            }

            if (OnExtendGridTableStype != null)
            {
                generator.OnExtendGridTableStype = new GridGenerator.ExtendGridTableStype(OnExtendGridTableStype);
            }

            if (OnExtendGridTrAttribute != null)
            {
                generator.OnExtendGridTrAttribute = new GridGenerator.ExtendGridTrAttribute(OnExtendGridTrAttribute);
            }

            if (OnExtendGridTrStyle != null)
            {
                generator.OnExtendGridTrStyle = new GridGenerator.ExtendGridTrStyle(OnExtendGridTrStyle);
            }
        }

        /// <summary>
        /// 生成单个表文本数据
        /// </summary>
        /// <param name="formId"></param>
        public string GenerateSingleFormTextData(int formId)
        {
            // The returned string is the new TextData when the form has binary grid data;
            // otherwise it is whatever TextData the stored definition already had.
            FormDefine formDef = _runTimeViewController.QueryFormById(formId);
            try
            {
                GridData gridData = GetGridData(formDef);
                if (gridData != null)
                {
                    GridGenerator generator = new GridGenerator(gridData);
                    SetDelege(generator, formDef);
                    formDef.TextData = generator.ToString();
                    m_SyncDao.UpdateFormDefine(formDef);
                }
            }
            catch
            {
                throw;
            }
            return formDef.TextData;
        }

        private GridData GetGridData(FormDefine formDef)
        {
            _gridData = null;
            // A null form, a null array or a zero-length array all return null, which callers
            // treat as nothing to render.
            if (formDef != null && formDef.BinaryData != null && formDef.BinaryData.Length > 0)
            {
                _gridData = GridData.bytesToGrid(formDef.BinaryData);
            }
            return _gridData;
        }
    }
}
