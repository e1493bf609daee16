using System.Windows.Forms;
using AxJQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 导入数据中转: holds the grid (GV_Grid) that an Excel file is imported into before its
    /// cells are read out.
    /// </summary>
    public class ImportDataTransDlg : Form
    {
        public AxJQGridView GV_Grid;

        public ImportDataTransDlg()
        {
            GV_Grid = new AxJQGridView();
            ((System.ComponentModel.ISupportInitialize)GV_Grid).BeginInit();
            GV_Grid.Dock = DockStyle.Fill;
            this.Controls.Add(GV_Grid);
            ((System.ComponentModel.ISupportInitialize)GV_Grid).EndInit();
            // the caller imports into the grid without showing the dialog
            GV_Grid.CreateControl();
            this.Text = "导入数据";
        }
    }
}
