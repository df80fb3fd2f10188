using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace RemoteCalendar
{
    public partial class Form_Synching : Form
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Synching));
            this.lbl_synching_status = new System.Windows.Forms.Label();
            this.picbox_animation = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lbl_synching_status
            // 
            this.lbl_synching_status.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.lbl_synching_status.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            this.lbl_synching_status.ForeColor = System.Drawing.Color.Silver;
            this.lbl_synching_status.Location = new System.Drawing.Point(6, 227);
            this.lbl_synching_status.Name = "lbl_synching_status";
            this.lbl_synching_status.Size = new System.Drawing.Size(226, 53);
            this.lbl_synching_status.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // picbox_animation
            // 
            this.picbox_animation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.picbox_animation.Location = new System.Drawing.Point(-3, 0);
            this.picbox_animation.Name = "picbox_animation";
            this.picbox_animation.Size = new System.Drawing.Size(240, 280);
            this.picbox_animation.SizeMode = PictureBoxSizeMode.StretchImage;
            this.picbox_animation.Click += new System.EventHandler(this.picbox_animation_Click);
            // 
            // Form_Synching
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(62)))));
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.lbl_synching_status);
            this.Controls.Add(this.picbox_animation);
            this.ForeColor = System.Drawing.Color.Transparent;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_Synching";
            this.Text = "Remote Calendar";
            this.Resize += new System.EventHandler(this.Form_Synching_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox picbox_animation;
        private System.Windows.Forms.Label lbl_synching_status;
     }
}
