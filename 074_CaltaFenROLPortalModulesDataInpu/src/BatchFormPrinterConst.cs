/*
 * Holds two string constants, one naming a model and one naming a model type.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.PrintPlugin
{
    public class BatchFormPrinterConst
    {
        public const string ModelName = "ModelNFormPrint";
        public const string ModelType = "ModelTFormPrint";
    }
}
