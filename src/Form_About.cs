/*
 * Shows an about box with four silver labels stacked on a dark background, filled with localized
 * text from the program's resources and closed by its one menu item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RemoteCalendar
{
  public class Form_About : System.Windows.Forms.Form
  {
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.MenuItem menuitem_ok;
    private System.Windows.Forms.Label lbl_name;
    private System.Windows.Forms.Label lbl_version;
    private System.Windows.Forms.Label lbl_copyright;
    private System.Windows.Forms.Label lbl_company;

    public Form_About()
    {
      InitializeComponent();
      InitializeControlName();
    }

#region Windows Code
    /// <summary>
    /// Builds the menu and the four labels: label i has its top at 20 + 30·i, so the tops are 20,
    /// 50, 80 and 110 in a 240 by 268 client area.
    /// </summary>
    private void InitializeComponent()
    {
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuitem_ok = new System.Windows.Forms.MenuItem();
      this.lbl_name = new System.Windows.Forms.Label();
      this.lbl_version = new System.Windows.Forms.Label();
      this.lbl_copyright = new System.Windows.Forms.Label();
      this.lbl_company = new System.Windows.Forms.Label();
      this.SuspendLayout();
      this.mainMenu1.MenuItems.Add(this.menuitem_ok);
      this.menuitem_ok.Click += new System.EventHandler(this.menuitem_ok_Click);
      Label[] labels = { lbl_name, lbl_version, lbl_copyright, lbl_company };
      for (int i = 0; i < labels.Length; i++)
      {
        labels[i].BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
        labels[i].ForeColor = System.Drawing.Color.Silver;
        labels[i].Location = new System.Drawing.Point(12, 20 + i * 30);
        labels[i].Size = new System.Drawing.Size(216, 20);
        labels[i].TextAlign = System.Drawing.ContentAlignment.TopCenter;
        this.Controls.Add(labels[i]);
      }
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
      this.ClientSize = new System.Drawing.Size(240, 268);
      this.Menu = this.mainMenu1;
      this.MinimizeBox = false;
      this.Name = "Form_About";
      this.ResumeLayout(false);
    }
#endregion

    private void InitializeControlName()
    {
      // Texts are looked up by key in the embedded resource set, and a key it lacks leaves that
      // text null.
      System.Resources.ResourceManager rm = new System.Resources.ResourceManager("RemoteCalendar.Resources.MyResources",
                                                    System.Reflection.Assembly.GetExecutingAssembly());
      this.Text = rm.GetString("STRAbout");
      menuitem_ok.Text = rm.GetString("STROK");
      lbl_name.Text = rm.GetString("STRRemoteCalendar");
      lbl_version.Text = rm.GetString("STRVersion");
      lbl_copyright.Text = rm.GetString("STRCopyright");
      lbl_company.Text = rm.GetString("STRASUSTec");
      rm.ReleaseAllResources();
      rm = null;
    }

    private void menuitem_ok_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }
  }
}
