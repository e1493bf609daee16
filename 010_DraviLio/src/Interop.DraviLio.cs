#pragma warning disable CS1591

namespace DraviLio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// FHidden hides the type from type-library browsers. ClassInterfaceType.None stops the runtime
    /// from building a class interface, so COM sees only the interfaces the class implements.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class IReportPrinterEvents_SinkHelper : DraviLio.IReportPrinterEvents
    {
        /// <summary>
        /// Public, so code outside this class can store a value here and read it back. Its only
        /// assignment in this class is the zero set by the constructor.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only code in this assembly can create a sink helper, even though the type
        /// is public.
        /// </summary>
        internal IReportPrinterEvents_SinkHelper()
        {
            // An int field already defaults to zero; this assignment only makes the starting value
            // explicit.
            this.m_dwCookie = 0;
        }
    }

    /// <summary>
    /// Same shape as the report sink helper, but it implements the bill printer event interface.
    /// The order of the two attributes makes no difference.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class IBillPrinterEvents_SinkHelper : DraviLio.IBillPrinterEvents
    {
        /// <summary>
        /// Starts at zero, like the report helper's cookie. The two fields are separate, so a value
        /// stored in one never shows up in the other.
        /// </summary>
        public int m_dwCookie;

        internal IBillPrinterEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
        }
    }

    /// <summary>
    /// ComImport together with this Guid makes `new BillPrinterClass()` ask COM to create the
    /// object registered under that class id. It fails at run time if no such class is registered
    /// on the machine.
    /// </summary>
    [System.Runtime.InteropServices.Guid("4C2A083F-2585-42F8-90DC-F4BADB1273FF")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfaces("DraviLio.IBillPrinterEvents\0\0")]
    [System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [System.Runtime.InteropServices.ComImport()]
    public class BillPrinterClass : DraviLio.IBillPrinter, DraviLio.BillPrinter, DraviLio.IBillPrinterEvents_Event
    {

        /// <summary>
        /// Every member here carries the same DispId as the matching IBillPrinter member. If the
        /// two ever differ, late-bound callers reach a different method than early-bound ones.
        /// </summary>
        [System.Runtime.InteropServices.DispId(202)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int Get_StartPage();

        /// <summary>
        /// This setter uses DispId 203 and the getter uses 202. They are two plain methods, not
        /// accessors of one property, unlike the shared-DispId pair in ILableValues.
        /// </summary>
        [System.Runtime.InteropServices.DispId(203)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Set_StartPage([System.Runtime.InteropServices.In()] int Value);

        [System.Runtime.InteropServices.DispId(204)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int Get_PageCount();

        /// <summary>
        /// MarshalAs Struct passes the object as a COM VARIANT. The argument must therefore be
        /// something the runtime can convert to a VARIANT, or the call throws before it reaches the
        /// COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(205)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int Load([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Template);

        /// <summary>
        /// Both arguments go across as VARIANTs. The returned COM interface pointer is wrapped by
        /// the runtime and handed back as a LableValues reference.
        /// </summary>
        [System.Runtime.InteropServices.DispId(206)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        public virtual extern DraviLio.LableValues Add([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object GridData, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object CtrlValues);

        /// <summary>
        /// No MarshalAs is given, so the return value uses the runtime's default marshalling for
        /// TBillPreviewResult.
        /// </summary>
        [System.Runtime.InteropServices.DispId(207)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern DraviLio.TBillPreviewResult Preview();

        [System.Runtime.InteropServices.DispId(208)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int Print();

        /// <summary>
        /// The BSTR returned by the COM object becomes a managed string. The runtime also frees the
        /// BSTR, so the caller has nothing to release.
        /// </summary>
        [System.Runtime.InteropServices.DispId(209)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string LabelsToXML([System.Runtime.InteropServices.In()] int Index);

        /// <summary>
        /// The managed string is copied into a BSTR for the length of the call. The integer index
        /// is passed through unchanged, with no range check on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(210)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void XMLToLabels([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string XML);

        /// <summary>
        /// Takes no arguments and returns a BSTR, which arrives as a managed string in the same way
        /// as LabelsToXML.
        /// </summary>
        [System.Runtime.InteropServices.DispId(211)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string Save();

        /// <summary>
        /// Takes no arguments and returns nothing on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispId(212)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Clear();

        /// <summary>
        /// Same signature as Load but a separate DispId, 213, so the two calls reach different COM
        /// methods.
        /// </summary>
        [System.Runtime.InteropServices.DispId(213)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int MultiLoad([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Template);

        [System.Runtime.InteropServices.DispId(214)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int Get_FillPageCount();

        /// <summary>
        /// The int result is passed back unchanged; it is not turned into a bool or an exception.
        /// </summary>
        [System.Runtime.InteropServices.DispId(215)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int OpenSetupPage();

        /// <summary>
        /// The flag is a plain int, not a bool, so any integer value reaches the COM object as is.
        /// </summary>
        [System.Runtime.InteropServices.DispId(216)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Set_Preview_PrintAndSetup([System.Runtime.InteropServices.In()] int Flag);

        /// <summary>
        /// Takes an int flag rather than a bool, like the other setters here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(217)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetProcessNotified([System.Runtime.InteropServices.In()] int Flag);

        /// <summary>
        /// Returns a raw int. Code that treats it as a condition must compare it, for example
        /// `IsAborted() != 0`.
        /// </summary>
        [System.Runtime.InteropServices.DispId(218)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int IsAborted();

        /// <summary>
        /// Paired by name with IsAborted. Both use int values and different DispIds, 218 and 219.
        /// </summary>
        [System.Runtime.InteropServices.DispId(219)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetAborted([System.Runtime.InteropServices.In()] int Flag);

        /// <summary>
        /// Nothing on the managed side checks that min is no larger than max. Both ints go straight
        /// to the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(220)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void BatchProcess([System.Runtime.InteropServices.In()] int min, [System.Runtime.InteropServices.In()] int max);

        /// <summary>
        /// The position is passed through unchanged, with no range check here.
        /// </summary>
        [System.Runtime.InteropServices.DispId(221)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPosition([System.Runtime.InteropServices.In()] int position);

        /// <summary>
        /// Returns a raw int, like IsAborted, and is paired by name with SetBatchCanceled.
        /// </summary>
        [System.Runtime.InteropServices.DispId(222)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int IsBatchCanceled();

        [System.Runtime.InteropServices.DispId(223)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetBatchCanceled([System.Runtime.InteropServices.In()] int Flag);

        /// <summary>
        /// Width and height are passed unchanged. The result is an int, not a bool.
        /// </summary>
        [System.Runtime.InteropServices.DispId(224)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern int HasPageType([System.Runtime.InteropServices.In()] int width, [System.Runtime.InteropServices.In()] int height);

        /// <summary>
        /// Returns a BSTR, marshalled to a managed string and freed by the runtime.
        /// </summary>
        [System.Runtime.InteropServices.DispId(225)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetPageRanges();

        [System.Runtime.InteropServices.DispId(226)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string LastSetting();

        /// <summary>
        /// Both ints are passed through in the order given, offset first and total count second.
        /// </summary>
        [System.Runtime.InteropServices.DispId(227)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetPageNumber([System.Runtime.InteropServices.In()] int PageNumberOffset, [System.Runtime.InteropServices.In()] int TotalCount);

        /// <summary>
        /// The last member, at DispId 228. The DispIds of this class run from 202 to 228 without
        /// gaps.
        /// </summary>
        [System.Runtime.InteropServices.DispId(228)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string GetVersion();
    }

    /// <summary>
    /// No InterfaceType attribute is given, so the interface is treated as dual. Early-bound calls
    /// use vtable slots in declaration order, so reordering, adding or removing members here breaks
    /// those calls even when the DispIds stay right.
    /// </summary>
    [System.Runtime.InteropServices.Guid("4AB52B1D-9544-4823-AF2D-CD97DE429FD1")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.ComImport()]
    public interface IBillPrinter
    {

        /// <summary>
        /// Each member uses the same DispId as its counterpart in BillPrinterClass, from 202
        /// through 228.
        /// </summary>
        [System.Runtime.InteropServices.DispId(202)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Get_StartPage();

        [System.Runtime.InteropServices.DispId(203)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Set_StartPage([System.Runtime.InteropServices.In()] int Value);

        [System.Runtime.InteropServices.DispId(204)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Get_PageCount();

        /// <summary>
        /// The template argument is marshalled as a VARIANT, so strings, numbers and COM objects
        /// can all be passed.
        /// </summary>
        [System.Runtime.InteropServices.DispId(205)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Load([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Template);

        /// <summary>
        /// Returns an interface pointer, which the runtime wraps as a LableValues object. Its
        /// members are reached through the LableValues type.
        /// </summary>
        [System.Runtime.InteropServices.DispId(206)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        DraviLio.LableValues Add([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object GridData, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object CtrlValues);

        [System.Runtime.InteropServices.DispId(207)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        DraviLio.TBillPreviewResult Preview();

        [System.Runtime.InteropServices.DispId(208)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Print();

        [System.Runtime.InteropServices.DispId(209)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string LabelsToXML([System.Runtime.InteropServices.In()] int Index);

        [System.Runtime.InteropServices.DispId(210)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void XMLToLabels([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string XML);

        [System.Runtime.InteropServices.DispId(211)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string Save();

        [System.Runtime.InteropServices.DispId(212)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Clear();

        /// <summary>
        /// Same signature as Load but a different DispId and vtable slot, so swapping the two
        /// declarations would swap the calls.
        /// </summary>
        [System.Runtime.InteropServices.DispId(213)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int MultiLoad([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Template);

        [System.Runtime.InteropServices.DispId(214)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int Get_FillPageCount();

        [System.Runtime.InteropServices.DispId(215)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int OpenSetupPage();

        [System.Runtime.InteropServices.DispId(216)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void Set_Preview_PrintAndSetup([System.Runtime.InteropServices.In()] int Flag);

        [System.Runtime.InteropServices.DispId(217)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetProcessNotified([System.Runtime.InteropServices.In()] int Flag);

        [System.Runtime.InteropServices.DispId(218)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int IsAborted();

        [System.Runtime.InteropServices.DispId(219)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetAborted([System.Runtime.InteropServices.In()] int Flag);

        /// <summary>
        /// The ints are passed unchanged, with no ordering check between min and max.
        /// </summary>
        [System.Runtime.InteropServices.DispId(220)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void BatchProcess([System.Runtime.InteropServices.In()] int min, [System.Runtime.InteropServices.In()] int max);

        [System.Runtime.InteropServices.DispId(221)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPosition([System.Runtime.InteropServices.In()] int position);

        [System.Runtime.InteropServices.DispId(222)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int IsBatchCanceled();

        [System.Runtime.InteropServices.DispId(223)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetBatchCanceled([System.Runtime.InteropServices.In()] int Flag);

        [System.Runtime.InteropServices.DispId(224)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        int HasPageType([System.Runtime.InteropServices.In()] int width, [System.Runtime.InteropServices.In()] int height);

        [System.Runtime.InteropServices.DispId(225)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetPageRanges();

        [System.Runtime.InteropServices.DispId(226)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string LastSetting();

        [System.Runtime.InteropServices.DispId(227)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void SetPageNumber([System.Runtime.InteropServices.In()] int PageNumberOffset, [System.Runtime.InteropServices.In()] int TotalCount);

        [System.Runtime.InteropServices.DispId(228)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string GetVersion();
    }

    /// <summary>
    /// A dual COM interface, like IBillPrinter. It exposes an indexed string member plus lookups by
    /// string key, and slot order here is fixed in the same way.
    /// </summary>
    [System.Runtime.InteropServices.Guid("CE90F81A-B99A-4E42-BF09-AAA5F350997E")]
    [System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [System.Runtime.InteropServices.ComImport()]
    public interface ILableValues
    {

        /// <summary>
        /// The getter and setter share DispId 203 and are marked SpecialName. Together they form
        /// one indexed property, Values, keyed by an int, rather than two separate methods.
        /// </summary>
        [System.Runtime.InteropServices.DispId(203)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_Values([System.Runtime.InteropServices.In()] int Index);

        /// <summary>
        /// The value is sent as a BSTR; the index is an int passed unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DispId(203)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.CompilerServices.SpecialName]
        void set_Values([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Value);

        /// <summary>
        /// The key is sent as a BSTR and the result comes back as a managed string. The lookup
        /// itself happens in the COM object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(204)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ValueOf([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string LabelStr);

        /// <summary>
        /// The bool return has no MarshalAs, so for a COM interface it uses the default
        /// VARIANT_BOOL conversion. In contrast, IBillPrinter's query methods return raw ints.
        /// </summary>
        [System.Runtime.InteropServices.DispId(206)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        bool Contains([System.Runtime.InteropServices.In(), System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Key);
    }
}
