/*
 * Gives an IPFSFormEditor whose event properties hand out seven PriorityEvent instances created
 * once per editor, so handlers added through a property stay on the same object for the editor's
 * lifetime. DataVer and DimensionSelect are plain stored values, and AllowMeasureConvert answers
 * false. The form, data, print, export and cell operations, the remaining properties and the other
 * nine event properties raise NotImplementedException when reached. Code using this class can
 * therefore rely only on the two stored values, the measure flag and the seven backed events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Plugin;

using CaltaFen.Framework;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class FormEditorDefault : IPFSFormEditor
    {
        /// <summary>
        /// Each event field is readonly and set inline, so its getter returns the same instance on
        /// every call and handlers added earlier are never dropped by a reassignment.
        /// </summary>
        private readonly PriorityEvent<FormLoadedNotify> _onFormLoaded = new PriorityEvent<FormLoadedNotify>();
        private readonly PriorityEvent<FormDataNotify> _onAfterDataLoad = new PriorityEvent<FormDataNotify>();
        /// <summary>
        /// BeforeDataLoad and AfterDataLoad are separate instances of the same type, so subscribing
        /// to one does not subscribe to the other; the same holds for the save pair.
        /// </summary>
        private readonly PriorityEvent<FormDataNotify> _onBeforeDataLoad = new PriorityEvent<FormDataNotify>();
        /// <summary>
        /// Backs BeforeExportExcel and shares FormDataNotify with the load and save events, so one
        /// handler method can be attached to any of them.
        /// </summary>
        private readonly PriorityEvent<FormDataNotify> _onBeforeExportExcel = new PriorityEvent<FormDataNotify>();
        private readonly PriorityEvent<FormDataNotify> _onBeforeDataSave = new PriorityEvent<FormDataNotify>();
        private readonly PriorityEvent<FormDataNotify> _onAfterDataSave = new PriorityEvent<FormDataNotify>();
        /// <summary>
        /// Backs BeforeDataWritable, the one backed event typed on DataWritableNotify rather than
        /// FormDataNotify.
        /// </summary>
        private readonly PriorityEvent<DataWritableNotify> _onBeforeDataWritable = new PriorityEvent<DataWritableNotify>();

        /// <summary>
        /// Auto-property with no checks: it starts at 0 and any int, including a negative one, is
        /// kept as given.
        /// </summary>
        public int DataVer { get; set; }


        /// <summary>
        /// Stored as given and may be null; nothing in this class reads it back.
        /// </summary>
        public NameValueSet DimensionSelect { get; set; }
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

        public void PrintLoad(int workingTask, string workPeriod, string dataAreaCode, string entityKeys, int formId, string template,
            string labels, bool isCustomTemplet)
        {
            throw new NotImplementedException();
        }

        public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Getter only, with no setter, so the current data link cannot be assigned here;
        /// FocusDataLink is the method that takes a link id.
        /// </summary>
        public int CurrentDataLink
        {
            get { throw new NotImplementedException(); }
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

        /// <summary>
        /// Returns a constant false instead of throwing, so a caller asking whether measure
        /// conversion is allowed gets an answer from this editor; there is no setter to change it.
        /// </summary>
        public bool AllowMeasureConvert
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the readonly field, so every read yields the same instance and handlers attached
        /// through it remain with this editor.
        /// </summary>
        public PriorityEvent<FormLoadedNotify> FormLoaded
        {
            get { return _onFormLoaded; }
        }

        public PriorityEvent<FormDataNotify> BeforeDataLoad
        {
            get { return _onBeforeDataLoad; }
        }

        public PriorityEvent<FormDataNotify> BeforeExportExcel
        {
            get { return _onBeforeExportExcel; }
        }

        public PriorityEvent<FormDataNotify> AfterDataLoad
        {
            get { return _onAfterDataLoad; }
        }

        public PriorityEvent<FormDataNotify> BeforeDataSave
        {
            get { return _onBeforeDataSave; }
        }

        /// <summary>
        /// Returns _onAfterDataSave, the counterpart of BeforeDataSave above; both are
        /// FormDataNotify events.
        /// </summary>
        public PriorityEvent<FormDataNotify> AfterDataSave
        {
            get { return _onAfterDataSave;}
        }

        /// <summary>
        /// Unlike the load and save events, no field backs this one, and reading the property
        /// raises NotImplementedException, so code that subscribes to every form event must leave
        /// this one out on this editor.
        /// </summary>
        public PriorityEvent<FormDataNotify> AfterDataDelete
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns _onBeforeDataWritable; this and the six events above are all the events this
        /// editor can hand out without throwing.
        /// </summary>
        public PriorityEvent<DataWritableNotify> BeforeDataWritable
        {
            get { return _onBeforeDataWritable; }
        }

        /// <summary>
        /// The two attached-file events use AttachedFileNotify and have no backing field; reading
        /// either raises NotImplementedException.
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

        /// <summary>
        /// From here to the end, each cell-level event has no backing field and each getter raises
        /// NotImplementedException, so handlers cannot be attached to them on this editor.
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
    }
}
