/*
 * Defines eight string keys for the data-input toolbars. Each value is exactly the text of its own
 * constant's name; for example, ToolBarName_CfsDataInput_All holds "ToolBarName_CfsDataInput_All".
 * All members are const, so their values are compiled into any assembly that uses them.
 */
namespace CaltaFen.ROL.CFS.Service.Common
{
    public class CfsDataInputConst
    {
        public const string ToolBarName_CfsDataInput_All = "ToolBarName_CfsDataInput_All";
        public const string ToolBarName_CfsDataInput_UnCtt = "ToolBarName_CfsDataInput_UnCtt";
        public const string ToolBarName_CfsDataInput_Ctted = "ToolBarName_CfsDataInput_Ctted";
        public const string ToolBarName_CfsDataInput_InputAdjust = "ToolBarName_CfsDataInput_InputAdjust";
        public const string ToolBarName_CfsDataInput_MarginAdjust = "ToolBarName_CfsDataInput_MarginAdjust";
        public const string ToolBarName_CfsDataInput_OtherCmpData = "ToolBarName_CfsDataInput_OtherCmpData";
        public const string ToolBarName_CfsDataInput_ChangingForm = "ToolBarName_CfsDataInput_ChangingForm";
        public const string ToolBarName_CfsDataInput_UpLevelCld = "ToolBarName_CfsDataInput_UpLevelCld";
    }
}
