/*
 * Declares managed bindings for a COM report-printing component and contains no logic of its own:
 * every call on these types is passed by the runtime to the registered COM object. IReportPrinter
 * describes the component's methods. ReportPrinterClass is the creatable class that exposes those
 * methods together with an event source. LableValuesClass forwards indexed and keyed value lookups
 * in the same way. Data crosses the boundary only as BSTR strings, VARIANT-marshalled objects,
 * bools, ints and the enums declared at the end.
 */
namespace DraviLio
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The Guid must match the interface ID that the COM component reports; if it differs, casting
    /// a component object to this interface fails at runtime. ComImport marks the interface as
    /// defined by the COM component rather than by managed code.
    /// </summary>
    [Guid("469A3AF2-56A3-4505-938E-3C2DC4EF541E")]
    [TypeLibType(4160)]
    [ComImport()]
    public interface IReportPrinter
    {
        
        /// <summary>
        /// Early-bound calls go through the COM vtable in the order the members are declared, and
        /// DispId numbers are used only for late-bound IDispatch calls. For that reason 217 can be
        /// declared before 216 and 219 after 223. For the same reason, inserting, removing or
        /// reordering members would send calls to the wrong native method. The result arrives
        /// wrapped as a managed COM object.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        LableValues Get_LabelValues();
        
        [DispId(202)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Get_StartPage();
        
        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set_StartPage([In()] int Value);
        
        [DispId(204)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Get_PageCount();
        
        /// <summary>
        /// Both arguments are marshalled as VARIANTs, so any managed value the runtime can convert
        /// to a VARIANT, such as a string, is accepted and interpreted by the component. The int
        /// result comes back unchanged.
        /// </summary>
        [DispId(205)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Load([In()] [MarshalAs(UnmanagedType.Struct)] object GridData, [In()] [MarshalAs(UnmanagedType.Struct)] object Template);
        
        /// <summary>
        /// The marshaller copies the returned native BSTR into a managed string and frees the
        /// native copy, so the caller owns only the managed string. The same holds for every BStr
        /// return below.
        /// </summary>
        [DispId(206)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SaveToStr();
        
        [DispId(207)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Design();
        
        [DispId(208)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Preview();
        
        [DispId(209)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int Print();
        
        [DispId(210)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string LabelsToXML();
        
        [DispId(211)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void XMLToLabels([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        /// <summary>
        /// Enum values cross the boundary as their underlying int, and casting does no range check.
        /// A number the component returns outside the three named members therefore still arrives
        /// as that number.
        /// </summary>
        [DispId(212)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        TPrintOptions Get_Options();
        
        [DispId(213)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set_Options([In()] TPrintOptions Value);
        
        [DispId(214)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Get_Printed();
        
        [DispId(215)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        int OpenSetupPage();
        
        /// <summary>
        /// Flag is a plain int rather than a bool or an enum, so whatever number is passed reaches
        /// the component unchanged.
        /// </summary>
        [DispId(217)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProcessNotified([In()] int Flag);
        
        [DispId(216)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UpdateLabels([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(218)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DeleteLabels([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(220)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void BeginUpdate();
        
        [DispId(221)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CommitUpdate();
        
        [DispId(222)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CancelUpdate();
        
        [DispId(223)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void UpdatePageInfo([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(219)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetLablesXML();
        
        [DispId(224)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetPageInfoXML();
        
        [DispId(225)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTemplateToStr();
        
        /// <summary>
        /// COM binds these eight BSTR parameters by position, so their order must match the native
        /// signature exactly. A null managed string is passed as a null BSTR.
        /// </summary>
        [DispId(226)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCQGC([In()] [MarshalAs(UnmanagedType.BStr)] string SumCol, [In()] [MarshalAs(UnmanagedType.BStr)] string MsgCol, [In()] [MarshalAs(UnmanagedType.BStr)] string SumCols, [In()] [MarshalAs(UnmanagedType.BStr)] string CopyCols, [In()] [MarshalAs(UnmanagedType.BStr)] string FilterRows, [In()] [MarshalAs(UnmanagedType.BStr)] string PrevPageTitle, [In()] [MarshalAs(UnmanagedType.BStr)] string NextPageTitle, [In()] [MarshalAs(UnmanagedType.BStr)] string SumPageTitle);
        
        [DispId(227)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Get_GridData();
        
        /// <summary>
        /// Get_GridData (227) and GetGridData (228) are separate entries with separate dispatch
        /// ids, so each call reaches its own native method.
        /// </summary>
        [DispId(228)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetGridData();
        
        [DispId(229)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetVersion();
    }
    
    /// <summary>
    /// This Guid is the class ID: constructing ReportPrinterClass with new asks COM to activate
    /// that registered class, and throws a COMException if activation fails. ComSourceInterfaces
    /// lists the event interfaces as a null-separated string ending in a double null. This lets
    /// handlers added through IReportPrinterEvents_Event be connected to the component's connection
    /// point. ClassInterface None stops the runtime from generating a class interface of its own.
    /// </summary>
    [Guid("1EE63CBF-E6DF-49FB-A791-384AFF776187")]
    [TypeLibType(2)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("DraviLio.IReportPrinterEvents\0\0")]
    [ComImport()]
    public class ReportPrinterClass : IReportPrinter, ReportPrinter, IReportPrinterEvents_Event
    {
        
        /// <summary>
        /// Each extern virtual method here has no managed body; InternalCall with Runtime code type
        /// makes the runtime forward the call to the COM object. Signatures and marshalling
        /// attributes repeat the interface one for one. If the two drifted apart, a call through
        /// the class and a call through the interface would marshal arguments differently.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern LableValues Get_LabelValues();
        
        [DispId(202)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int Get_StartPage();
        
        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Set_StartPage([In()] int Value);
        
        [DispId(204)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int Get_PageCount();
        
        /// <summary>
        /// Same VARIANT marshalling as the interface's Load, so a call through the class and one
        /// through IReportPrinter pass identical arguments.
        /// </summary>
        [DispId(205)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int Load([In()] [MarshalAs(UnmanagedType.Struct)] object GridData, [In()] [MarshalAs(UnmanagedType.Struct)] object Template);
        
        [DispId(206)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SaveToStr();
        
        [DispId(207)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Design();
        
        [DispId(208)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Preview();
        
        [DispId(209)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int Print();
        
        [DispId(210)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string LabelsToXML();
        
        [DispId(211)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void XMLToLabels([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(212)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern TPrintOptions Get_Options();
        
        [DispId(213)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Set_Options([In()] TPrintOptions Value);
        
        [DispId(214)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Get_Printed();
        
        [DispId(215)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int OpenSetupPage();
        
        /// <summary>
        /// As in the interface, SetProcessNotified (217) is declared before UpdateLabels (216); the
        /// declared order is kept the same in both places.
        /// </summary>
        [DispId(217)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetProcessNotified([In()] int Flag);
        
        [DispId(216)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UpdateLabels([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(218)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void DeleteLabels([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(220)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void BeginUpdate();
        
        [DispId(221)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CommitUpdate();
        
        [DispId(222)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void CancelUpdate();
        
        [DispId(223)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UpdatePageInfo([In()] [MarshalAs(UnmanagedType.BStr)] string XML);
        
        [DispId(219)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLablesXML();
        
        [DispId(224)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetPageInfoXML();
        
        [DispId(225)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTemplateToStr();
        
        /// <summary>
        /// The eight positional BSTR parameters must stay in the same order as the interface
        /// declaration.
        /// </summary>
        [DispId(226)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetCQGC([In()] [MarshalAs(UnmanagedType.BStr)] string SumCol, [In()] [MarshalAs(UnmanagedType.BStr)] string MsgCol, [In()] [MarshalAs(UnmanagedType.BStr)] string SumCols, [In()] [MarshalAs(UnmanagedType.BStr)] string CopyCols, [In()] [MarshalAs(UnmanagedType.BStr)] string FilterRows, [In()] [MarshalAs(UnmanagedType.BStr)] string PrevPageTitle, [In()] [MarshalAs(UnmanagedType.BStr)] string NextPageTitle, [In()] [MarshalAs(UnmanagedType.BStr)] string SumPageTitle);
        
        [DispId(227)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Get_GridData();
        
        [DispId(228)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetGridData();
        
        [DispId(229)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetVersion();
    }
    
    /// <summary>
    /// Class ID of the values component. Unlike ReportPrinterClass it declares no event source, and
    /// every member is forwarded to the COM object.
    /// </summary>
    [Guid("AA27DAFA-B622-4CB1-B224-1CA40A71BA31")]
    [TypeLibType(2)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport()]
    public class LableValuesClass : ILableValues, LableValues
    {
        
        /// <summary>
        /// get_Values and set_Values carry SpecialName and share DispId 203 because they are the
        /// getter and setter of one indexed COM property, told apart by invoke kind rather than by
        /// id. For example, set_Values(0, "x") and get_Values(0) both dispatch to 203. Index is a
        /// plain int with no managed-side check.
        /// </summary>
        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [SpecialName()]
        public virtual extern string get_Values([In()] int Index);
        
        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [SpecialName()]
        public virtual extern void set_Values([In()] int Index, [In()] [MarshalAs(UnmanagedType.BStr)] string Value);
        
        /// <summary>
        /// ValueOf looks a value up by a label string instead of an int index; its BSTR argument
        /// and result follow the same copy-and-free rule as other string returns.
        /// </summary>
        [DispId(204)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string ValueOf([In()] [MarshalAs(UnmanagedType.BStr)] string LabelStr);
        
        /// <summary>
        /// Contains returns a plain bool for the given key string; a null key is passed as a null
        /// BSTR.
        /// </summary>
        [DispId(206)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Contains([In()] [MarshalAs(UnmanagedType.BStr)] string Key);
    }
    
    /// <summary>
    /// The Guids on these enums identify them in the type library; their values travel across the
    /// COM boundary as 32-bit ints.
    /// </summary>
    [Guid("0FC47CD7-5C02-4B90-95CF-EFE2DBFB5B51")]
    public enum TPrintOptions
    {
        
        /// <summary>
        /// posNone is 0, so it is also the value of a default-initialised TPrintOptions.
        /// </summary>
        posNone = 0,
        
        /// <summary>
        /// posNoSave (1) and posCloseOnPrint (2) occupy separate bits, but the enum has no Flags
        /// attribute, so a value of 3 formats through ToString as "3" rather than as both names.
        /// </summary>
        posNoSave = 1,
        
        posCloseOnPrint = 2,
    }
    
    [Guid("F1BB2ECA-1446-498A-99C9-07E05C6D161D")]
    public enum TBillPreviewResult
    {
        
        /// <summary>
        /// bprNone is 0 and the other members are 1, 2 and 4, each a single bit. A value such as 5
        /// can be tested with a bitwise AND against each member: 5 &amp; bprPrinted gives 1 and 5
        /// &amp; bprSettingChanged gives 4, while 5 &amp; bprModified gives 0.
        /// </summary>
        bprNone = 0,
        
        bprPrinted = 1,
        
        bprModified = 2,
        
        bprSettingChanged = 4,
    }
    
    [Guid("30030D31-7AB3-4FF8-961E-FDDDB426B170")]
    public enum TPrintLabelIndex
    {
        
        /// <summary>
        /// pliLast (-2) and pliDefault (-1) sit below pliFirst (0), so they can never coincide with
        /// a non-negative index. Any value from 1 upward has no name in this enum.
        /// </summary>
        pliLast = -2,
        
        pliDefault = -1,
        
        pliFirst = 0,
    }
}
