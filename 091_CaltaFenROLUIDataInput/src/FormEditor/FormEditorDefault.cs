/*
 * Implements the form editor, printer, grid export, data-link, form control, form data and upload
 * interfaces, but only DataVer, DimensionSelect and the seven event properties with readonly
 * backing fields return without throwing. Every other member throws NotImplementedException,
 * including AfterDataDelete and the upload, cell-edit and cell-event properties. Callers can
 * subscribe to the load, save, export and writable events and set the two properties. Any call
 * that asks this editor to load, save, print, export or act on data links fails.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI;
using System.Web;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI.Model;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class FormEditorDefault : IPFSFormEditor
    {

        #region IFormEditor 成员

        /// <summary>
        /// A plain stored value; no member of this type reads it.
        /// </summary>
        public int DataVer
        {
            get;set;
        }

        /// <summary>
        /// Also a plain stored value, with no effect on the other members here.
        /// </summary>
        public NameValueSet DimensionSelect
        {
            get;set;
        }

        /// <summary>
        /// Throws NotImplementedException, as do both LoadData overloads, IsFormReadOnly, SaveData,
        /// DeleteForm and ClearData below.
        /// </summary>
        public void LoadForm()
        {
            throw new NotImplementedException();
        }

        public void LoadData()
        {
            throw new NotImplementedException();
        }

        public bool IsFormReadOnly(int formId)
        {
            throw new NotImplementedException();
        }

        public void LoadData(Dictionary<string, object> loadDataSetting)
        {
            throw new NotImplementedException();
        }

        public void SaveData()
        {
            throw new NotImplementedException();
        }

        public void DeleteForm()
        {
            throw new NotImplementedException();
        }

        public void ClearData()
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IFormPrinter 成员

        /// <summary>
        /// Every printing member in this region throws NotImplementedException, including all five
        /// PrintLoad overloads.
        /// </summary>
        public void PrintTaskBegin(bool isCustomTemplet)
        {
            throw new NotImplementedException();
        }

        public void PrintTaskEnd()
        {
            throw new NotImplementedException();
        }

        public void PrintView()
        {
            throw new NotImplementedException();
        }

        public void Print()
        {
            throw new NotImplementedException();
        }

        public void PrintDesign()
        {
            throw new NotImplementedException();
        }

        public void PrintLoad()
        {
            throw new NotImplementedException();
        }

        public void PrintLoad(string template, string labels)
        {
            throw new NotImplementedException();
        }

        public void PrintLoad(string template, string labels, bool isCustomTemplet)
        {
            throw new NotImplementedException();
        }

        public void PrintLoad(int formId, string template, string labels, bool isCustomTemplet)
        {
            throw new NotImplementedException();
        }

        public void PrintLoad(int workingTask, string workPeriod, string dataAreaCode, string entityKeys, int formId, string template, string labels, bool isCustomTemplet)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IReportDataGrid 成员

        /// <summary>
        /// Throws NotImplementedException whatever the export type or flags.
        /// </summary>
        public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrint)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IFormControlReader 成员

        /// <summary>
        /// Reading this property, or calling any data-link method in this region, throws
        /// NotImplementedException.
        /// </summary>
        public int CurrentDataLink
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void FocusDataLink(int dataLinkId)
        {
            throw new NotImplementedException();
        }

        public void FocusDataLinks(int[] dataLinkIds)
        {
            throw new NotImplementedException();
        }

        public void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
        {
            throw new NotImplementedException();
        }

        public void ChangeDataLinkColor(CellColorAttr cellAttr)
        {
            throw new NotImplementedException();
        }

        public void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IFormControl 成员
        /// <summary>
        /// Both accessors throw, as do ChangeDataWritable and IsSingleFloadRegion, so writability
        /// cannot be read or changed through this type. The BeforeDataWritable event still accepts
        /// subscribers.
        /// </summary>
        public bool DataWritable
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public bool ChangeDataWritable(IPlugin plugin, bool dataWritable)
        {
            throw new NotImplementedException();
        }

        public bool IsSingleFloadRegion
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IFormData 成员

        /// <summary>
        /// Each accessor in this region throws NotImplementedException, the dataLinkId indexer
        /// included.
        /// </summary>
        public bool DataModified
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string this[int dataLinkId]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public object MesureShiftInfo
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }


        public bool AllowMeasureConvert
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IFormEditor 成员


        /// <summary>
        /// Each event is created once with the object and kept in a readonly field. Every read of
        /// the property therefore returns the same PriorityEvent, and handlers added through it
        /// stay registered for the editor's lifetime.
        /// </summary>
        readonly PriorityEvent<FormLoadedNotify> _onFormLoaded = new PriorityEvent<FormLoadedNotify>();
        public PriorityEvent<FormLoadedNotify> FormLoaded
        {
            get
            {
                return _onFormLoaded;
            }
        }


        /// <summary>
        /// These are the backing fields for the five FormDataNotify events and the
        /// DataWritableNotify event below; AfterDataDelete has no field.
        /// </summary>
        readonly PriorityEvent<FormDataNotify> _onAfterDataLoad = new PriorityEvent<FormDataNotify>();
        readonly PriorityEvent<FormDataNotify> _onBeforeDataLoad = new PriorityEvent<FormDataNotify>();
        readonly PriorityEvent<FormDataNotify> _onBeforeExportExcel = new PriorityEvent<FormDataNotify>();
        readonly PriorityEvent<FormDataNotify> _onBeforeDataSave = new PriorityEvent<FormDataNotify>();
        readonly PriorityEvent<FormDataNotify> _onAfterDataSave = new PriorityEvent<FormDataNotify>();
        readonly PriorityEvent<DataWritableNotify> _onBeforeDataWritable = new PriorityEvent<DataWritableNotify>();

        public PriorityEvent<FormDataNotify> BeforeDataLoad
        {
            get
            {
                return _onBeforeDataLoad;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeExportExcel
        {
            get
            {
                return _onBeforeExportExcel;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataLoad
        {
            get
            {
                return _onAfterDataLoad;
            }
        }

        public PriorityEvent<FormDataNotify> BeforeDataSave
        {
            get
            {
                return _onBeforeDataSave;
            }
        }

        public PriorityEvent<FormDataNotify> AfterDataSave
        {
            get
            {
                return _onAfterDataSave;
            }
        }

        /// <summary>
        /// Unlike the events around it, this one has no backing field and its getter throws, so
        /// subscribing to it fails.
        /// </summary>
        public PriorityEvent<FormDataNotify> AfterDataDelete
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public PriorityEvent<DataWritableNotify> BeforeDataWritable
        {
            get
            {
                return _onBeforeDataWritable;
            }
        }

        #endregion

        #region IFileUpload 成员

        /// <summary>
        /// Both upload events throw when read, so handlers cannot be attached through this type.
        /// </summary>
        public PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IDataLinkHandler 成员

        /// <summary>
        /// The cell-edit properties here and the cell-event properties in the next region all throw
        /// when read.
        /// </summary>
        public PriorityEvent<CellDataCheck> BeforeCellEdit
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public PriorityEvent<CellDataPost> AfterCellEdit
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IDataLinkEventHandler 成员

        public PriorityEvent<DataLinkNotify> OnCellDropDown
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public PriorityEvent<DataLinkNotify> OnCellPopup
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public PriorityEvent<DataLinkNotify> OnCellFocus
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public PriorityEvent<DataLinkNotify> OnCellShell
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
