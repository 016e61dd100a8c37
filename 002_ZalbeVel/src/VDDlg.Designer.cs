using System.Windows.Forms;
using MiviTro.Professional.Control;

namespace ZalbeVel
{
   partial class VDDlg
   {
      /// <summary>
      ///  Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      ///  Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      ///  Required method for Designer support - do not modify
      ///  the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZalbeVel.VDDlg));
         this.VDctrl = new MiviTroBaseControl();
         SuspendLayout();
         VDctrl.AccessibleRole = AccessibleRole.Window;
         VDctrl.AllowDrop = true;
         VDctrl.Dock = DockStyle.Fill;
         VDctrl.Location = new System.Drawing.Point(0, 0);
         VDctrl.Margin = new Padding(4, 3, 4, 3);
         VDctrl.Name = "VDctrl";
         VDctrl.Size = new System.Drawing.Size(889, 682);
         VDctrl.TabIndex = 0;
         VDctrl.vdMouseDown += new MouseDownEventHandler(VDctrl_vdMouseDown);
         VDctrl.GripSelectionModified += new GripSelectionModifiedEventHandler(VDctrl_GripSelectionModified);
         VDctrl.Load += new System.EventHandler(VDctrl_Load);
         VDctrl.KeyDown += new System.Windows.Forms.KeyEventHandler(VDctrl_KeyDown);
         VDctrl.MouseDown += new System.Windows.Forms.MouseEventHandler(VDctrl_MouseDown);
         VDctrl.MouseEnter += new System.EventHandler(VDctrl_MouseEnter);
         //
         // VDDlg
         //
         AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
         AutoScaleMode = AutoScaleMode.Font;
         ClientSize = new System.Drawing.Size(889, 682);
         ControlBox = false;
         Controls.Add(VDctrl);
         Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         Margin = new Padding(4, 3, 4, 3);
         Name = "VDDlg";
         Text = "VDDlg";
         ResumeLayout(false);
      }

      #endregion
   }
}
