/*
 * Describes one toolbar button setting by module code, task sign, button name and status.
 */
namespace CaltaFen.ROL.Definitions {
    public interface IToolBarConfig {
        string ModuleCode { get; set; }
        string TaskSign { get; set; }
        string ButtonName { get; set; }
        ButtonStatus Status { get; set; }
    }
}
