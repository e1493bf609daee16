/*
 * Turns callbacks from the grid's IJQGridViewEvents interface into .NET delegate events on an
 * AxJQGridView. Each callback has an argument class that holds its parameters as public mutable
 * fields, plus a delegate type that takes the sender and that object. AxJQGridViewEventMulticaster
 * implements the interface. Each of its methods builds a fresh argument object and hands it to the
 * matching RaiseOn method of the AxJQGridView it was built with. Where the interface passes values
 * by ref, the method then copies the fields back, so handler edits reach the grid. OnGetCellData
 * and OnGetCellEditor return the value the Raise call gives back, and callbacks without parameters
 * send a plain EventArgs.
 */
namespace AxJQGridViewControl
{
	using System;
	using System.Windows.Forms;
	
	using JQGridViewControl;
	
	
	/// <summary>
	/// Arguments for the script-oriented show-text callback. OnConvertShowText4js takes no ref
	/// parameters and copies nothing back, so assigning col, row or data here has no effect outside
	/// the handlers. Any answer has to go through obj, which is passed along as the same reference.
	/// </summary>
	public class IJQGridViewEvents_OnConvertShowText4jsEvent
	{
		
		public int col;
		public int row;
		public string data;
		public TCallBackDataObject obj;
		public IJQGridViewEvents_OnConvertShowText4jsEvent(int col, int row, string data, TCallBackDataObject obj)
		{
			this.col = col;
			this.row = row;
			this.data = data;
			this.obj = obj;
		}
	}
	
	/// <summary>
	/// The handler returns void, so the only way back to the grid is the TCallBackDataObject in the
	/// arguments.
	/// </summary>
	public delegate void IJQGridViewEvents_OnConvertShowText4jsEventHandler(object sender, IJQGridViewEvents_OnConvertShowText4jsEvent e);
	
	/// <summary>
	/// Cell position plus the callback object for the script variant of the editor lookup. Unlike
	/// OnGetCellEditor, this path returns nothing, so any result can only travel through obj.
	/// </summary>
	public class IJQGridViewEvents_OnGetCellEditor4jsEvent
	{
		
		public int col;
		public int row;
		public TCallBackDataObject obj;
		public IJQGridViewEvents_OnGetCellEditor4jsEvent(int col, int row, TCallBackDataObject obj)
		{
			this.col = col;
			this.row = row;
			this.obj = obj;
		}
	}
	
	/// <summary>
	/// Returns void, unlike IJQGridViewEvents_OnGetCellEditorEventHandler, which returns the editor
	/// as object.
	/// </summary>
	public delegate void IJQGridViewEvents_OnGetCellEditor4jsEventHandler(object sender, IJQGridViewEvents_OnGetCellEditor4jsEvent e);
	
	/// <summary>
	/// Carries the tree editor, the node number and its text for a node that is being expanded.
	/// None of these fields is copied back by OnExpandingNode4js, so a handler acts through the
	/// editor reference.
	/// </summary>
	public class IJQGridViewEvents_OnExpandingNode4jsEvent
	{
		
		public ITreeEditor editor;
		public int node;
		public string nodeText;
		public IJQGridViewEvents_OnExpandingNode4jsEvent(ITreeEditor editor, int node, string nodeText)
		{
			this.editor = editor;
			this.node = node;
			this.nodeText = nodeText;
		}
	}
	
	public delegate void IJQGridViewEvents_OnExpandingNode4jsEventHandler(object sender, IJQGridViewEvents_OnExpandingNode4jsEvent e);
	
	/// <summary>
	/// Wraps the cell that is about to be drawn. Only the reference is forwarded, so a handler that
	/// swaps in another cell object changes nothing for the grid; edits to the same cell object are
	/// whatever JQGridCell allows.
	/// </summary>
	public class IJQGridViewEvents_BeforeDrawCellEvent
	{
		
		public JQGridCell cell;
		public IJQGridViewEvents_BeforeDrawCellEvent(JQGridCell cell)
		{
			this.cell = cell;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeDrawCellEventHandler(object sender, IJQGridViewEvents_BeforeDrawCellEvent e);
	
	/// <summary>
	/// Script variant of the pre-change notice. It has no newData or canChange fields, so vetoing
	/// or rewriting a change here depends on what obj offers.
	/// </summary>
	public class IJQGridViewEvents_BeforeDataChange4jsEvent
	{
		
		public int col;
		public int row;
		public TCallBackDataObject obj;
		public IJQGridViewEvents_BeforeDataChange4jsEvent(int col, int row, TCallBackDataObject obj)
		{
			this.col = col;
			this.row = row;
			this.obj = obj;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeDataChange4jsEventHandler(object sender, IJQGridViewEvents_BeforeDataChange4jsEvent e);
	
	/// <summary>
	/// handled is an in/out flag. OnGetCellData seeds it from the caller's ref argument and writes
	/// the field back after the handlers run. The cell text itself comes from the delegate's return
	/// value, not from a field.
	/// </summary>
	public class IJQGridViewEvents_OnGetCellDataEvent
	{
		
		public int colNum;
		public int rowNum;
		public bool handled;
		public IJQGridViewEvents_OnGetCellDataEvent(int colNum, int rowNum, bool handled)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
			this.handled = handled;
		}
	}
	
	/// <summary>
	/// One of only two delegate types here that return a value. The string returned becomes the
	/// return value of OnGetCellData.
	/// </summary>
	public delegate string IJQGridViewEvents_OnGetCellDataEventHandler(object sender, IJQGridViewEvents_OnGetCellDataEvent e);
	
	/// <summary>
	/// Same in/out handled flag as the get case, copied back by OnSetCellData. data is input only:
	/// a handler that rewrites it does not change what the caller sees.
	/// </summary>
	public class IJQGridViewEvents_OnSetCellDataEvent
	{
		
		public int colNum;
		public int rowNum;
		public bool handled;
		public string data;
		public IJQGridViewEvents_OnSetCellDataEvent(int colNum, int rowNum, bool handled, string data)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
			this.handled = handled;
			this.data = data;
		}
	}
	
	/// <summary>
	/// Void handler; the outcome is reported through the handled field alone.
	/// </summary>
	public delegate void IJQGridViewEvents_OnSetCellDataEventHandler(object sender, IJQGridViewEvents_OnSetCellDataEvent e);
	
	/// <summary>
	/// Both flags are round-tripped by BeforeCopy. Setting canChange to false or toggling
	/// doFieldProp here is passed back to the grid through its ref parameters.
	/// </summary>
	public class IJQGridViewEvents_BeforeCopyEvent
	{
		
		public bool doFieldProp;
		public bool canChange;
		public IJQGridViewEvents_BeforeCopyEvent(bool doFieldProp, bool canChange)
		{
			this.doFieldProp = doFieldProp;
			this.canChange = canChange;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeCopyEventHandler(object sender, IJQGridViewEvents_BeforeCopyEvent e);
	
	/// <summary>
	/// Notification only. AfterCopy passes doFieldProp by value and ignores any change a handler
	/// makes to it.
	/// </summary>
	public class IJQGridViewEvents_AfterCopyEvent
	{
		
		public bool doFieldProp;
		public IJQGridViewEvents_AfterCopyEvent(bool doFieldProp)
		{
			this.doFieldProp = doFieldProp;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterCopyEventHandler(object sender, IJQGridViewEvents_AfterCopyEvent e);
	
	/// <summary>
	/// Same round-trip rule as the copy event: BeforePaste writes doFieldProp and canChange back to
	/// the grid after the handlers run.
	/// </summary>
	public class IJQGridViewEvents_BeforePasteEvent
	{
		
		public bool doFieldProp;
		public bool canChange;
		public IJQGridViewEvents_BeforePasteEvent(bool doFieldProp, bool canChange)
		{
			this.doFieldProp = doFieldProp;
			this.canChange = canChange;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforePasteEventHandler(object sender, IJQGridViewEvents_BeforePasteEvent e);
	
	/// <summary>
	/// Notification only; the flag is not copied back by AfterPaste.
	/// </summary>
	public class IJQGridViewEvents_AfterPasteEvent
	{
		
		public bool doFieldProp;
		public IJQGridViewEvents_AfterPasteEvent(bool doFieldProp)
		{
			this.doFieldProp = doFieldProp;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterPasteEventHandler(object sender, IJQGridViewEvents_AfterPasteEvent e);
	
	/// <summary>
	/// BeforeClear copies both doFieldProp and canChange back, so a handler can block or reshape
	/// the clear.
	/// </summary>
	public class IJQGridViewEvents_BeforeClearEvent
	{
		
		public bool doFieldProp;
		public bool canChange;
		public IJQGridViewEvents_BeforeClearEvent(bool doFieldProp, bool canChange)
		{
			this.doFieldProp = doFieldProp;
			this.canChange = canChange;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeClearEventHandler(object sender, IJQGridViewEvents_BeforeClearEvent e);
	
	/// <summary>
	/// Notification only; AfterClear discards handler changes to doFieldProp.
	/// </summary>
	public class IJQGridViewEvents_AfterClearEvent
	{
		
		public bool doFieldProp;
		public IJQGridViewEvents_AfterClearEvent(bool doFieldProp)
		{
			this.doFieldProp = doFieldProp;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterClearEventHandler(object sender, IJQGridViewEvents_AfterClearEvent e);
	
	/// <summary>
	/// key is a short here, while the key-up and key-down events use ushort. OnKeyPress copies the
	/// field back, so a handler can replace the character before the grid uses it.
	/// </summary>
	public class IJQGridViewEvents_OnKeyPressEvent
	{
		
		public short key;
		public IJQGridViewEvents_OnKeyPressEvent(short key)
		{
			this.key = key;
		}
	}
	
	public delegate void IJQGridViewEvents_OnKeyPressEventHandler(object sender, IJQGridViewEvents_OnKeyPressEvent e);
	
	/// <summary>
	/// Cell coordinates for a click on an editor button; nothing here is copied back.
	/// </summary>
	public class IJQGridViewEvents_OnEditorButtonClickEvent
	{
		
		public int colNum;
		public int rowNum;
		public IJQGridViewEvents_OnEditorButtonClickEvent(int colNum, int rowNum)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
		}
	}
	
	public delegate void IJQGridViewEvents_OnEditorButtonClickEventHandler(object sender, IJQGridViewEvents_OnEditorButtonClickEvent e);
	
	/// <summary>
	/// data is round-tripped by OnGetEditData. The value the grid supplies arrives in the field,
	/// and whatever a handler leaves there is handed back as the text to edit.
	/// </summary>
	public class IJQGridViewEvents_OnGetEditDataEvent
	{
		
		public int colNum;
		public int rowNum;
		public string data;
		public IJQGridViewEvents_OnGetEditDataEvent(int colNum, int rowNum, string data)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
			this.data = data;
		}
	}
	
	public delegate void IJQGridViewEvents_OnGetEditDataEventHandler(object sender, IJQGridViewEvents_OnGetEditDataEvent e);
	
	/// <summary>
	/// data and canChange are copied back by OnSetEditData. editDone is only passed in, because the
	/// interface takes it by value.
	/// </summary>
	public class IJQGridViewEvents_OnSetEditDataEvent
	{
		
		public int colNum;
		public int rowNum;
		public string data;
		public bool editDone;
		public bool canChange;
		public IJQGridViewEvents_OnSetEditDataEvent(int colNum, int rowNum, string data, bool editDone, bool canChange)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
			this.data = data;
			this.editDone = editDone;
			this.canChange = canChange;
		}
	}
	
	public delegate void IJQGridViewEvents_OnSetEditDataEventHandler(object sender, IJQGridViewEvents_OnSetEditDataEvent e);
	
	/// <summary>
	/// oldTop reports the position before the column scroll; changing it has no effect.
	/// </summary>
	public class IJQGridViewEvents_AfterColScrollEvent
	{
		
		public int oldTop;
		public IJQGridViewEvents_AfterColScrollEvent(int oldTop)
		{
			this.oldTop = oldTop;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterColScrollEventHandler(object sender, IJQGridViewEvents_AfterColScrollEvent e);
	
	/// <summary>
	/// Both newTop and canScroll are written back by BeforeColScroll. A handler can move the target
	/// or cancel the scroll, for example by setting newTop from 10 to 12, or canScroll to false.
	/// </summary>
	public class IJQGridViewEvents_BeforeColScrollEvent
	{
		
		public int newTop;
		public bool canScroll;
		public IJQGridViewEvents_BeforeColScrollEvent(int newTop, bool canScroll)
		{
			this.newTop = newTop;
			this.canScroll = canScroll;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeColScrollEventHandler(object sender, IJQGridViewEvents_BeforeColScrollEvent e);
	
	/// <summary>
	/// oldTop reports the row position before the scroll; it is notification only.
	/// </summary>
	public class IJQGridViewEvents_AfterRowScrollEvent
	{
		
		public int oldTop;
		public IJQGridViewEvents_AfterRowScrollEvent(int oldTop)
		{
			this.oldTop = oldTop;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterRowScrollEventHandler(object sender, IJQGridViewEvents_AfterRowScrollEvent e);
	
	/// <summary>
	/// Row counterpart of the column pre-scroll event. newTop and canScroll are both copied back by
	/// BeforeRowScroll.
	/// </summary>
	public class IJQGridViewEvents_BeforeRowScrollEvent
	{
		
		public int newTop;
		public bool canScroll;
		public IJQGridViewEvents_BeforeRowScrollEvent(int newTop, bool canScroll)
		{
			this.newTop = newTop;
			this.canScroll = canScroll;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeRowScrollEventHandler(object sender, IJQGridViewEvents_BeforeRowScrollEvent e);
	
	/// <summary>
	/// Coordinates of the newly selected cell; not copied back.
	/// </summary>
	public class IJQGridViewEvents_AfterSelectCellEvent
	{
		
		public int colNum;
		public int rowNum;
		public IJQGridViewEvents_AfterSelectCellEvent(int colNum, int rowNum)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterSelectCellEventHandler(object sender, IJQGridViewEvents_AfterSelectCellEvent e);
	
	/// <summary>
	/// Only canSelect is copied back by BeforeSelectCell. colNum and rowNum are read-only in
	/// effect, so a handler can refuse the selection but not redirect it.
	/// </summary>
	public class IJQGridViewEvents_BeforeSelectCellEvent
	{
		
		public int colNum;
		public int rowNum;
		public bool canSelect;
		public IJQGridViewEvents_BeforeSelectCellEvent(int colNum, int rowNum, bool canSelect)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
			this.canSelect = canSelect;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeSelectCellEventHandler(object sender, IJQGridViewEvents_BeforeSelectCellEvent e);
	
	/// <summary>
	/// Bounds of the selected field, reported after the fact; not copied back.
	/// </summary>
	public class IJQGridViewEvents_AfterSelectFieldEvent
	{
		
		public int left;
		public int top;
		public int right;
		public int bottom;
		public IJQGridViewEvents_AfterSelectFieldEvent(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterSelectFieldEventHandler(object sender, IJQGridViewEvents_AfterSelectFieldEvent e);
	
	/// <summary>
	/// As with the single-cell case, only canSelect flows back to the grid. Edits to left, top,
	/// right or bottom are dropped.
	/// </summary>
	public class IJQGridViewEvents_BeforeSelectFieldEvent
	{
		
		public int left;
		public int top;
		public int right;
		public int bottom;
		public bool canSelect;
		public IJQGridViewEvents_BeforeSelectFieldEvent(int left, int top, int right, int bottom, bool canSelect)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
			this.canSelect = canSelect;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeSelectFieldEventHandler(object sender, IJQGridViewEvents_BeforeSelectFieldEvent e);
	
	/// <summary>
	/// Button, shift state and position of a mouse release, in the grid's own enum types;
	/// notification only.
	/// </summary>
	public class IJQGridViewEvents_OnMouseUpEvent
	{
		
		public TxMouseButton button;
		public TxShiftState shift;
		public int x;
		public int y;
		public IJQGridViewEvents_OnMouseUpEvent(TxMouseButton button, TxShiftState shift, int x, int y)
		{
			this.button = button;
			this.shift = shift;
			this.x = x;
			this.y = y;
		}
	}
	
	public delegate void IJQGridViewEvents_OnMouseUpEventHandler(object sender, IJQGridViewEvents_OnMouseUpEvent e);
	
	/// <summary>
	/// Mouse-press counterpart of the release arguments; no field is copied back.
	/// </summary>
	public class IJQGridViewEvents_OnMouseDownEvent
	{
		
		public TxMouseButton button;
		public TxShiftState shift;
		public int x;
		public int y;
		public IJQGridViewEvents_OnMouseDownEvent(TxMouseButton button, TxShiftState shift, int x, int y)
		{
			this.button = button;
			this.shift = shift;
			this.x = x;
			this.y = y;
		}
	}
	
	public delegate void IJQGridViewEvents_OnMouseDownEventHandler(object sender, IJQGridViewEvents_OnMouseDownEvent e);
	
	/// <summary>
	/// No button field, matching the interface's OnMouseMove signature; notification only.
	/// </summary>
	public class IJQGridViewEvents_OnMouseMoveEvent
	{
		
		public TxShiftState shift;
		public int x;
		public int y;
		public IJQGridViewEvents_OnMouseMoveEvent(TxShiftState shift, int x, int y)
		{
			this.shift = shift;
			this.x = x;
			this.y = y;
		}
	}
	
	public delegate void IJQGridViewEvents_OnMouseMoveEventHandler(object sender, IJQGridViewEvents_OnMouseMoveEvent e);
	
	/// <summary>
	/// key is copied back by OnKeyUp, so a handler may change it. shift is input only.
	/// </summary>
	public class IJQGridViewEvents_OnKeyUpEvent
	{
		
		public ushort key;
		public TxShiftState shift;
		public IJQGridViewEvents_OnKeyUpEvent(ushort key, TxShiftState shift)
		{
			this.key = key;
			this.shift = shift;
		}
	}
	
	public delegate void IJQGridViewEvents_OnKeyUpEventHandler(object sender, IJQGridViewEvents_OnKeyUpEvent e);
	
	/// <summary>
	/// key is copied back by OnKeyDown, for example to 0 if the handler chooses. shift is input
	/// only.
	/// </summary>
	public class IJQGridViewEvents_OnKeyDownEvent
	{
		
		public ushort key;
		public TxShiftState shift;
		public IJQGridViewEvents_OnKeyDownEvent(ushort key, TxShiftState shift)
		{
			this.key = key;
			this.shift = shift;
		}
	}
	
	public delegate void IJQGridViewEvents_OnKeyDownEventHandler(object sender, IJQGridViewEvents_OnKeyDownEvent e);
	
	/// <summary>
	/// doDefaultAction is round-tripped by OnCellClick, so a handler can stop the grid's own click
	/// handling by setting it to false.
	/// </summary>
	public class IJQGridViewEvents_OnCellClickEvent
	{
		
		public int colNum;
		public int rowNum;
		public bool doDefaultAction;
		public IJQGridViewEvents_OnCellClickEvent(int colNum, int rowNum, bool doDefaultAction)
		{
			this.colNum = colNum;
			this.rowNum = rowNum;
			this.doDefaultAction = doDefaultAction;
		}
	}
	
	public delegate void IJQGridViewEvents_OnCellClickEventHandler(object sender, IJQGridViewEvents_OnCellClickEvent e);
	
	/// <summary>
	/// newData and canChange are both copied back by BeforeDataChange. A handler can rewrite the
	/// incoming value, say from "1,5" to "1.5", or reject it outright.
	/// </summary>
	public class IJQGridViewEvents_BeforeDataChangeEvent
	{
		
		public int col;
		public int row;
		public string newData;
		public bool canChange;
		public IJQGridViewEvents_BeforeDataChangeEvent(int col, int row, string newData, bool canChange)
		{
			this.col = col;
			this.row = row;
			this.newData = newData;
			this.canChange = canChange;
		}
	}
	
	public delegate void IJQGridViewEvents_BeforeDataChangeEventHandler(object sender, IJQGridViewEvents_BeforeDataChangeEvent e);
	
	/// <summary>
	/// Cell that changed, reported after the change; notification only.
	/// </summary>
	public class IJQGridViewEvents_AfterDataChangeEvent
	{
		
		public int col;
		public int row;
		public IJQGridViewEvents_AfterDataChangeEvent(int col, int row)
		{
			this.col = col;
			this.row = row;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterDataChangeEventHandler(object sender, IJQGridViewEvents_AfterDataChangeEvent e);
	
	/// <summary>
	/// Start index and count of deleted columns; notification only.
	/// </summary>
	public class IJQGridViewEvents_AfterColDeleteEvent
	{
		
		public int index;
		public int count;
		public IJQGridViewEvents_AfterColDeleteEvent(int index, int count)
		{
			this.index = index;
			this.count = count;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterColDeleteEventHandler(object sender, IJQGridViewEvents_AfterColDeleteEvent e);
	
	/// <summary>
	/// Start index and count of deleted rows; notification only.
	/// </summary>
	public class IJQGridViewEvents_AfterRowDeleteEvent
	{
		
		public int index;
		public int count;
		public IJQGridViewEvents_AfterRowDeleteEvent(int index, int count)
		{
			this.index = index;
			this.count = count;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterRowDeleteEventHandler(object sender, IJQGridViewEvents_AfterRowDeleteEvent e);
	
	/// <summary>
	/// Start index and count of inserted columns; notification only.
	/// </summary>
	public class IJQGridViewEvents_AfterColInsertEvent
	{
		
		public int index;
		public int count;
		public IJQGridViewEvents_AfterColInsertEvent(int index, int count)
		{
			this.index = index;
			this.count = count;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterColInsertEventHandler(object sender, IJQGridViewEvents_AfterColInsertEvent e);
	
	/// <summary>
	/// Start index and count of inserted rows; notification only.
	/// </summary>
	public class IJQGridViewEvents_AfterRowInsertEvent
	{
		
		public int index;
		public int count;
		public IJQGridViewEvents_AfterRowInsertEvent(int index, int count)
		{
			this.index = index;
			this.count = count;
		}
	}
	
	public delegate void IJQGridViewEvents_AfterRowInsertEventHandler(object sender, IJQGridViewEvents_AfterRowInsertEvent e);
	
	/// <summary>
	/// Only carries the cell position. The editor comes back as the delegate's return value.
	/// </summary>
	public class IJQGridViewEvents_OnGetCellEditorEvent
	{
		
		public int col;
		public int row;
		public IJQGridViewEvents_OnGetCellEditorEvent(int col, int row)
		{
			this.col = col;
			this.row = row;
		}
	}
	
	/// <summary>
	/// Returns object, and OnGetCellEditor returns that object unchanged to the grid.
	/// </summary>
	public delegate object IJQGridViewEvents_OnGetCellEditorEventHandler(object sender, IJQGridViewEvents_OnGetCellEditorEvent e);
	
	/// <summary>
	/// data is input only. show is round-tripped by OnConvertShowText, so a handler sets the
	/// display text by assigning show.
	/// </summary>
	public class IJQGridViewEvents_OnConvertShowTextEvent
	{
		
		public int col;
		public int row;
		public string data;
		public string show;
		public IJQGridViewEvents_OnConvertShowTextEvent(int col, int row, string data, string show)
		{
			this.col = col;
			this.row = row;
			this.data = data;
			this.show = show;
		}
	}
	
	public delegate void IJQGridViewEvents_OnConvertShowTextEventHandler(object sender, IJQGridViewEvents_OnConvertShowTextEvent e);
	
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AxJQGridViewEventMulticaster : JQGridViewControl.IJQGridViewEvents
	{
		/// <summary>
		/// Target of every RaiseOn call. It is set once in the constructor and must not be null,
		/// because each interface method dereferences it without a check.
		/// </summary>
		private AxJQGridView parent;
		
		/// <summary>
		/// The multicaster is tied to one AxJQGridView, which is also used as the sender for every
		/// raised event.
		/// </summary>
		public AxJQGridViewEventMulticaster(AxJQGridView parent)
		{
			this.parent = parent;
		}
		
		public virtual void OnConvertShowText4js(int col, int row, string data, JQGridViewControl.TCallBackDataObject obj)
		{
			IJQGridViewEvents_OnConvertShowText4jsEvent e = new IJQGridViewEvents_OnConvertShowText4jsEvent(col, row, data, obj);
			parent.RaiseOnOnConvertShowText4js(parent, e);
		}
		
		public virtual void OnGetCellEditor4js(int col, int row, JQGridViewControl.TCallBackDataObject obj)
		{
			IJQGridViewEvents_OnGetCellEditor4jsEvent e = new IJQGridViewEvents_OnGetCellEditor4jsEvent(col, row, obj);
			parent.RaiseOnOnGetCellEditor4js(parent, e);
		}
		
		public virtual void OnExpandingNode4js(JQGridViewControl.ITreeEditor editor, int node, string nodeText)
		{
			IJQGridViewEvents_OnExpandingNode4jsEvent e = new IJQGridViewEvents_OnExpandingNode4jsEvent(editor, node, nodeText);
			parent.RaiseOnOnExpandingNode4js(parent, e);
		}
		
		public virtual void BeforeDrawCell(JQGridViewControl.JQGridCell cell)
		{
			IJQGridViewEvents_BeforeDrawCellEvent e = new IJQGridViewEvents_BeforeDrawCellEvent(cell);
			parent.RaiseOnBeforeDrawCell(parent, e);
		}
		
		public virtual void BeforeDataChange4js(int col, int row, JQGridViewControl.TCallBackDataObject obj)
		{
			IJQGridViewEvents_BeforeDataChange4jsEvent e = new IJQGridViewEvents_BeforeDataChange4jsEvent(col, row, obj);
			parent.RaiseOnBeforeDataChange4js(parent, e);
		}
		
		/// <summary>
		/// The Raise call must run before handled is copied back. For example, the caller passes
		/// handled=false, a handler sets e.handled=true and returns "abc"; the caller then gets
		/// "abc" and handled=true.
		/// </summary>
		public virtual string OnGetCellData(int colNum, int rowNum, ref bool handled)
		{
			IJQGridViewEvents_OnGetCellDataEvent e = new IJQGridViewEvents_OnGetCellDataEvent(colNum, rowNum, handled);
			string x = parent.RaiseOnOnGetCellData(parent, e);
			handled = e.handled;
			return x;
		}
		
		/// <summary>
		/// Only handled flows back. data reaches handlers as the value being stored, and changes to
		/// it are dropped.
		/// </summary>
		public virtual void OnSetCellData(int colNum, int rowNum, ref bool handled, string data)
		{
			IJQGridViewEvents_OnSetCellDataEvent e = new IJQGridViewEvents_OnSetCellDataEvent(colNum, rowNum, handled, data);
			parent.RaiseOnOnSetCellData(parent, e);
			handled = e.handled;
		}

		/// <summary>
		/// Copy-back happens after the Raise call. If it were removed, a veto set through canChange
		/// would never reach the grid.
		/// </summary>
		public virtual void BeforeCopy(ref bool doFieldProp, ref bool canChange)
		{
			IJQGridViewEvents_BeforeCopyEvent e = new IJQGridViewEvents_BeforeCopyEvent(doFieldProp, canChange);
			parent.RaiseOnBeforeCopy(parent, e);
			doFieldProp = e.doFieldProp;
			canChange = e.canChange;
		}
		
		/// <summary>
		/// By-value parameter, so the argument object is built only to inform handlers.
		/// </summary>
		public virtual void AfterCopy(bool doFieldProp)
		{
			IJQGridViewEvents_AfterCopyEvent e = new IJQGridViewEvents_AfterCopyEvent(doFieldProp);
			parent.RaiseOnAfterCopy(parent, e);
		}
		
		public virtual void BeforePaste(ref bool doFieldProp, ref bool canChange)
		{
			IJQGridViewEvents_BeforePasteEvent e = new IJQGridViewEvents_BeforePasteEvent(doFieldProp, canChange);
			parent.RaiseOnBeforePaste(parent, e);
			doFieldProp = e.doFieldProp;
			canChange = e.canChange;
		}
		
		public virtual void AfterPaste(bool doFieldProp)
		{
			IJQGridViewEvents_AfterPasteEvent e = new IJQGridViewEvents_AfterPasteEvent(doFieldProp);
			parent.RaiseOnAfterPaste(parent, e);
		}
		
		public virtual void BeforeClear(ref bool doFieldProp, ref bool canChange)
		{
			IJQGridViewEvents_BeforeClearEvent e = new IJQGridViewEvents_BeforeClearEvent(doFieldProp, canChange);
			parent.RaiseOnBeforeClear(parent, e);
			doFieldProp = e.doFieldProp;
			canChange = e.canChange;
		}
		
		public virtual void AfterClear(bool doFieldProp)
		{
			IJQGridViewEvents_AfterClearEvent e = new IJQGridViewEvents_AfterClearEvent(doFieldProp);
			parent.RaiseOnAfterClear(parent, e);
		}
		
		/// <summary>
		/// Parameterless callbacks here send a new System.EventArgs, since there is no data to
		/// carry.
		/// </summary>
		public virtual void OnDblClick()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnDblClick(parent, e);
		}
		
		/// <summary>
		/// If a handler sets e.key to 0, the grid receives 0 in place of the original key.
		/// </summary>
		public virtual void OnKeyPress(ref short key)
		{
			IJQGridViewEvents_OnKeyPressEvent e = new IJQGridViewEvents_OnKeyPressEvent(key);
			parent.RaiseOnOnKeyPress(parent, e);
			key = e.key;
		}
		
		public virtual void OnResize()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnResize(parent, e);
		}
		
		public virtual void OnColHeadChange()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnColHeadChange(parent, e);
		}
		
		public virtual void OnColTailChange()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnColTailChange(parent, e);
		}
		
		public virtual void OnRowHeadChange()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRowHeadChange(parent, e);
		}
		
		public virtual void OnRowTailChange()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnOnRowTailChange(parent, e);
		}
		
		public virtual void OnEditorButtonClick(int colNum, int rowNum)
		{
			IJQGridViewEvents_OnEditorButtonClickEvent e = new IJQGridViewEvents_OnEditorButtonClickEvent(colNum, rowNum);
			parent.RaiseOnOnEditorButtonClick(parent, e);
		}
		
		/// <summary>
		/// The grid's value is passed in through the ref argument, and whatever a handler leaves in
		/// e.data replaces it.
		/// </summary>
		public virtual void OnGetEditData(int colNum, int rowNum, ref string data)
		{
			IJQGridViewEvents_OnGetEditDataEvent e = new IJQGridViewEvents_OnGetEditDataEvent(colNum, rowNum, data);
			parent.RaiseOnOnGetEditData(parent, e);
			data = e.data;
		}
		
		/// <summary>
		/// editDone goes only one way. data and canChange are read back after the handlers, in that
		/// order, and both come from the same event object.
		/// </summary>
		public virtual void OnSetEditData(int colNum, int rowNum, ref string data, bool editDone, ref bool canChange)
		{
			IJQGridViewEvents_OnSetEditDataEvent e = new IJQGridViewEvents_OnSetEditDataEvent(colNum, rowNum, data, editDone, canChange);
			parent.RaiseOnOnSetEditData(parent, e);
			data = e.data;
			canChange = e.canChange;
		}
		
		public virtual void AfterColScroll(int oldTop)
		{
			IJQGridViewEvents_AfterColScrollEvent e = new IJQGridViewEvents_AfterColScrollEvent(oldTop);
			parent.RaiseOnAfterColScroll(parent, e);
		}
		
		/// <summary>
		/// Both ref values are overwritten from the event object. If no handler touches them, the
		/// grid gets its own values back unchanged.
		/// </summary>
		public virtual void BeforeColScroll(ref int newTop, ref bool canScroll)
		{
			IJQGridViewEvents_BeforeColScrollEvent e = new IJQGridViewEvents_BeforeColScrollEvent(newTop, canScroll);
			parent.RaiseOnBeforeColScroll(parent, e);
			newTop = e.newTop;
			canScroll = e.canScroll;
		}
		
		public virtual void AfterRowScroll(int oldTop)
		{
			IJQGridViewEvents_AfterRowScrollEvent e = new IJQGridViewEvents_AfterRowScrollEvent(oldTop);
			parent.RaiseOnAfterRowScroll(parent, e);
		}
		
		public virtual void BeforeRowScroll(ref int newTop, ref bool canScroll)
		{
			IJQGridViewEvents_BeforeRowScrollEvent e = new IJQGridViewEvents_BeforeRowScrollEvent(newTop, canScroll);
			parent.RaiseOnBeforeRowScroll(parent, e);
			newTop = e.newTop;
			canScroll = e.canScroll;
		}
		
		public virtual void AfterSelectCell(int colNum, int rowNum)
		{
			IJQGridViewEvents_AfterSelectCellEvent e = new IJQGridViewEvents_AfterSelectCellEvent(colNum, rowNum);
			parent.RaiseOnAfterSelectCell(parent, e);
		}
		
		/// <summary>
		/// Only canSelect is restored to the caller. Coordinates changed by a handler are ignored.
		/// </summary>
		public virtual void BeforeSelectCell(int colNum, int rowNum, ref bool canSelect)
		{
			IJQGridViewEvents_BeforeSelectCellEvent e = new IJQGridViewEvents_BeforeSelectCellEvent(colNum, rowNum, canSelect);
			parent.RaiseOnBeforeSelectCell(parent, e);
			canSelect = e.canSelect;
		}
		
		public virtual void AfterSelectField(int left, int top, int right, int bottom)
		{
			IJQGridViewEvents_AfterSelectFieldEvent e = new IJQGridViewEvents_AfterSelectFieldEvent(left, top, right, bottom);
			parent.RaiseOnAfterSelectField(parent, e);
		}
		
		/// <summary>
		/// Only canSelect is restored; the field bounds stay as the grid sent them.
		/// </summary>
		public virtual void BeforeSelectField(int left, int top, int right, int bottom, ref bool canSelect)
		{
			IJQGridViewEvents_BeforeSelectFieldEvent e = new IJQGridViewEvents_BeforeSelectFieldEvent(left, top, right, bottom, canSelect);
			parent.RaiseOnBeforeSelectField(parent, e);
			canSelect = e.canSelect;
		}
		
		public virtual void OnMouseUp(JQGridViewControl.TxMouseButton button, JQGridViewControl.TxShiftState shift, int x, int y)
		{
			IJQGridViewEvents_OnMouseUpEvent e = new IJQGridViewEvents_OnMouseUpEvent(button, shift, x, y);
			parent.RaiseOnOnMouseUp(parent, e);
		}
		
		public virtual void OnMouseDown(JQGridViewControl.TxMouseButton button, JQGridViewControl.TxShiftState shift, int x, int y)
		{
			IJQGridViewEvents_OnMouseDownEvent e = new IJQGridViewEvents_OnMouseDownEvent(button, shift, x, y);
			parent.RaiseOnOnMouseDown(parent, e);
		}
		
		public virtual void OnMouseMove(JQGridViewControl.TxShiftState shift, int x, int y)
		{
			IJQGridViewEvents_OnMouseMoveEvent e = new IJQGridViewEvents_OnMouseMoveEvent(shift, x, y);
			parent.RaiseOnOnMouseMove(parent, e);
		}
		
		/// <summary>
		/// key is written back while shift is not, matching the interface, where only key is passed
		/// by ref.
		/// </summary>
		public virtual void OnKeyUp(ref ushort key, JQGridViewControl.TxShiftState shift)
		{
			IJQGridViewEvents_OnKeyUpEvent e = new IJQGridViewEvents_OnKeyUpEvent(key, shift);
			parent.RaiseOnOnKeyUp(parent, e);
			key = e.key;
		}
		
		public virtual void OnKeyDown(ref ushort key, JQGridViewControl.TxShiftState shift)
		{
			IJQGridViewEvents_OnKeyDownEvent e = new IJQGridViewEvents_OnKeyDownEvent(key, shift);
			parent.RaiseOnOnKeyDown(parent, e);
			key = e.key;
		}
		
		/// <summary>
		/// A handler that clears e.doDefaultAction makes the caller's flag false after this
		/// returns.
		/// </summary>
		public virtual void OnCellClick(int colNum, int rowNum, ref bool doDefaultAction)
		{
			IJQGridViewEvents_OnCellClickEvent e = new IJQGridViewEvents_OnCellClickEvent(colNum, rowNum, doDefaultAction);
			parent.RaiseOnOnCellClick(parent, e);
			doDefaultAction = e.doDefaultAction;
		}
		
		/// <summary>
		/// Both newData and canChange come back from the event object. A handler can therefore
		/// rewrite or reject the pending value before the grid stores it.
		/// </summary>
		public virtual void BeforeDataChange(int col, int row, ref string newData, ref bool canChange)
		{
			IJQGridViewEvents_BeforeDataChangeEvent e = new IJQGridViewEvents_BeforeDataChangeEvent(col, row, newData, canChange);
			parent.RaiseOnBeforeDataChange(parent, e);
			newData = e.newData;
			canChange = e.canChange;
		}
		
		public virtual void AfterDataChange(int col, int row)
		{
			IJQGridViewEvents_AfterDataChangeEvent e = new IJQGridViewEvents_AfterDataChangeEvent(col, row);
			parent.RaiseOnAfterDataChange(parent, e);
		}
		
		public virtual void AfterColDelete(int index, int count)
		{
			IJQGridViewEvents_AfterColDeleteEvent e = new IJQGridViewEvents_AfterColDeleteEvent(index, count);
			parent.RaiseOnAfterColDelete(parent, e);
		}
		
		public virtual void AfterRowDelete(int index, int count)
		{
			IJQGridViewEvents_AfterRowDeleteEvent e = new IJQGridViewEvents_AfterRowDeleteEvent(index, count);
			parent.RaiseOnAfterRowDelete(parent, e);
		}
		
		public virtual void AfterColInsert(int index, int count)
		{
			IJQGridViewEvents_AfterColInsertEvent e = new IJQGridViewEvents_AfterColInsertEvent(index, count);
			parent.RaiseOnAfterColInsert(parent, e);
		}
		
		public virtual void AfterRowInsert(int index, int count)
		{
			IJQGridViewEvents_AfterRowInsertEvent e = new IJQGridViewEvents_AfterRowInsertEvent(index, count);
			parent.RaiseOnAfterRowInsert(parent, e);
		}
		
		/// <summary>
		/// Whatever the Raise call returns, including null, is passed straight back to the grid as
		/// the editor.
		/// </summary>
		public virtual object OnGetCellEditor(int col, int row)
		{
			IJQGridViewEvents_OnGetCellEditorEvent e = new IJQGridViewEvents_OnGetCellEditorEvent(col, row);
			object x = parent.RaiseOnOnGetCellEditor(parent, e);
			return x;
		}
		
		/// <summary>
		/// show starts as the grid's own display text and is replaced by whatever a handler assigns
		/// to e.show. data stays one-way.
		/// </summary>
		public virtual void OnConvertShowText(int col, int row, string data, ref string show)
		{
			IJQGridViewEvents_OnConvertShowTextEvent e = new IJQGridViewEvents_OnConvertShowTextEvent(col, row, data, show);
			parent.RaiseOnOnConvertShowText(parent, e);
			show = e.show;
		}
	}
}
