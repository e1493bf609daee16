namespace CaltaFen.ROL.CS.DataInput.MultiStageDeploy
{
   partial class DateTimePickerEx
   {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.panel1 = new System.Windows.Forms.Panel();
         this.btnConfirm = new System.Windows.Forms.Button();
         this.btnToday = new System.Windows.Forms.Button();
         this.btnClear = new System.Windows.Forms.Button();
         this.panel2 = new System.Windows.Forms.Panel();
         this.monthCalendar = new System.Windows.Forms.MonthCalendar();
         this.panel1.SuspendLayout();
         this.panel2.SuspendLayout();
         this.SuspendLayout();
         // 
         // panel1
         // 
         this.panel1.Controls.Add(this.btnConfirm);
         this.panel1.Controls.Add(this.btnToday);
         this.panel1.Controls.Add(this.btnClear);
         this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.panel1.Location = new System.Drawing.Point(0, 147);
         this.panel1.Name = "panel1";
         this.panel1.Size = new System.Drawing.Size(269, 40);
         this.panel1.TabIndex = 0;
         // 
         // btnConfirm
         // 
         this.btnConfirm.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.btnConfirm.Location = new System.Drawing.Point(174, 9);
         this.btnConfirm.Name = "btnConfirm";
         this.btnConfirm.Size = new System.Drawing.Size(50, 23);
         this.btnConfirm.TabIndex = 2;
         this.btnConfirm.Text = "确定";
         this.btnConfirm.UseVisualStyleBackColor = true;
         // 
         // btnToday
         // 
         this.btnToday.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.btnToday.Location = new System.Drawing.Point(109, 9);
         this.btnToday.Name = "btnToday";
         this.btnToday.Size = new System.Drawing.Size(50, 23);
         this.btnToday.TabIndex = 1;
         this.btnToday.Text = "今天";
         this.btnToday.UseVisualStyleBackColor = true;
         // 
         // btnClear
         // 
         this.btnClear.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.btnClear.Location = new System.Drawing.Point(44, 9);
         this.btnClear.Name = "btnClear";
         this.btnClear.Size = new System.Drawing.Size(50, 23);
         this.btnClear.TabIndex = 0;
         this.btnClear.Text = "清空";
         this.btnClear.UseVisualStyleBackColor = true;
         // 
         // panel2
         // 
         this.panel2.Controls.Add(this.monthCalendar);
         this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
         this.panel2.Location = new System.Drawing.Point(0, 0);
         this.panel2.Name = "panel2";
         this.panel2.Size = new System.Drawing.Size(269, 147);
         this.panel2.TabIndex = 1;
         // 
         // monthCalendar
         // 
         this.monthCalendar.Location = new System.Drawing.Point(0, 0);
         this.monthCalendar.MaxSelectionCount = 1;
         this.monthCalendar.Name = "monthCalendar";
         this.monthCalendar.TabIndex = 1;
         // 
         // DateTimePickerEx
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.panel2);
         this.Controls.Add(this.panel1);
         this.Name = "DateTimePickerEx";
         this.Size = new System.Drawing.Size(269, 187);
         this.panel1.ResumeLayout(false);
         this.panel2.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.Panel panel1;
      private System.Windows.Forms.MonthCalendar monthCalendar;
      private System.Windows.Forms.Button btnClear;
      private System.Windows.Forms.Button btnConfirm;
      private System.Windows.Forms.Button btnToday;
      protected System.Windows.Forms.Panel panel2;
   }
}
