/*
 * A settings dialog that loads sync options from values under the HKEY_LOCAL_MACHINE registry
 * hive, shows them in four combo boxes and writes them back when the form closes, unless Cancel
 * was chosen. The constructor runs the steps in a fixed order: build the controls, make sure the
 * registry keys exist and fill in any missing values with defaults, replace the combo items with
 * localized strings, select the items that match the stored values, then enable or disable the
 * period box. Stored values map to combo indexes: ManualSync 0/1, Period "0.5", "1", "2", "4", "8"
 * to indexes 0..4, Direction 0..2 and Conflict 0..1. The menu handlers and OnClosing share
 * save_flag to decide whether to save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RemoteCalendar
{
  public class Form_Settings : System.Windows.Forms.Form
  {
    /// <summary>
    /// Subkey holding the Period, ManualSync, SurfInternet, Direction and Conflict values that
    /// Load_Settings reads and Save_Settings writes.
    /// </summary>
    private const string Setting_Directory = @"Software\Briveria\RemoteCalendar\Settings";
    /// <summary>
    /// Parent key where Save_Settings writes "Enable", the inverse of ManualSync: 1 for automatic
    /// sync, 0 for manual.
    /// </summary>
    private const string Enable_Disable_Program_Directory = @"Software\Briveria\RemoteCalendar";
    
    private System.Windows.Forms.MainMenu mainMenu1;
    private System.Windows.Forms.Label lbl_synchronization;
    private System.Windows.Forms.Label lbl_synchronization_period;
    private System.Windows.Forms.Label lbl_direction;
    private System.Windows.Forms.Label lbl_when_conflict;
    private System.Windows.Forms.ComboBox combobox_synchronization_period;
    private System.Windows.Forms.ComboBox combobox_direction;
    private System.Windows.Forms.ComboBox combobox_when_conflict;
    private System.Windows.Forms.MenuItem menuitem_ok;
    private System.Windows.Forms.MenuItem menuitem_cancel;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ComboBox combobox_auto_manual_synchronization;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

#region Windows Code
    /// <summary>
    /// Items added here from the form resources are cleared and replaced by InitializeControlName,
    /// so the item order set there is what the index mappings in Load_Settings and Save_Settings
    /// depend on.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Settings));
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuitem_ok = new System.Windows.Forms.MenuItem();
      this.menuitem_cancel = new System.Windows.Forms.MenuItem();
      this.lbl_synchronization = new System.Windows.Forms.Label();
      this.lbl_synchronization_period = new System.Windows.Forms.Label();
      this.lbl_direction = new System.Windows.Forms.Label();
      this.lbl_when_conflict = new System.Windows.Forms.Label();
      this.combobox_auto_manual_synchronization = new System.Windows.Forms.ComboBox();
      this.combobox_synchronization_period = new System.Windows.Forms.ComboBox();
      this.combobox_direction = new System.Windows.Forms.ComboBox();
      this.combobox_when_conflict = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.menuitem_ok);
      this.mainMenu1.MenuItems.Add(this.menuitem_cancel);
      // 
      // menuitem_ok
      // 
      resources.ApplyResources(this.menuitem_ok, "menuitem_ok");
      this.menuitem_ok.Click += new System.EventHandler(this.menuitem_ok_Click);
      // 
      // menuitem_cancel
      // 
      resources.ApplyResources(this.menuitem_cancel, "menuitem_cancel");
      this.menuitem_cancel.Click += new System.EventHandler(this.menuitem_cancel_Click);
      // 
      // lbl_synchronization
      // 
      resources.ApplyResources(this.lbl_synchronization, "lbl_synchronization");
      this.lbl_synchronization.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
      this.lbl_synchronization.ForeColor = System.Drawing.Color.Silver;
      this.lbl_synchronization.Name = "lbl_synchronization";
      // 
      // lbl_synchronization_period
      // 
      resources.ApplyResources(this.lbl_synchronization_period, "lbl_synchronization_period");
      this.lbl_synchronization_period.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
      this.lbl_synchronization_period.ForeColor = System.Drawing.Color.Silver;
      this.lbl_synchronization_period.Name = "lbl_synchronization_period";
      // 
      // lbl_direction
      // 
      resources.ApplyResources(this.lbl_direction, "lbl_direction");
      this.lbl_direction.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
      this.lbl_direction.ForeColor = System.Drawing.Color.Silver;
      this.lbl_direction.Name = "lbl_direction";
      // 
      // lbl_when_conflict
      // 
      resources.ApplyResources(this.lbl_when_conflict, "lbl_when_conflict");
      this.lbl_when_conflict.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
      this.lbl_when_conflict.ForeColor = System.Drawing.Color.Silver;
      this.lbl_when_conflict.Name = "lbl_when_conflict";
      this.lbl_when_conflict.ParentChanged += new System.EventHandler(this.lbl_when_conflict_ParentChanged);
      // 
      // combobox_auto_manual_synchronization
      // 
      resources.ApplyResources(this.combobox_auto_manual_synchronization, "combobox_auto_manual_synchronization");
      this.combobox_auto_manual_synchronization.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
      this.combobox_auto_manual_synchronization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.combobox_auto_manual_synchronization.Items.Add(resources.GetString("combobox_auto_manual_synchronization.Items"));
      this.combobox_auto_manual_synchronization.Items.Add(resources.GetString("combobox_auto_manual_synchronization.Items1"));
      this.combobox_auto_manual_synchronization.Name = "combobox_auto_manual_synchronization";
      this.combobox_auto_manual_synchronization.SelectedIndexChanged += new System.EventHandler(this.combobox_synchronization_SelectedIndexChanged);
      // 
      // combobox_synchronization_period
      // 
      resources.ApplyResources(this.combobox_synchronization_period, "combobox_synchronization_period");
      this.combobox_synchronization_period.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.combobox_synchronization_period.Items.Add(resources.GetString("combobox_synchronization_period.Items"));
      this.combobox_synchronization_period.Items.Add(resources.GetString("combobox_synchronization_period.Items1"));
      this.combobox_synchronization_period.Items.Add(resources.GetString("combobox_synchronization_period.Items2"));
      this.combobox_synchronization_period.Items.Add(resources.GetString("combobox_synchronization_period.Items3"));
      this.combobox_synchronization_period.Items.Add(resources.GetString("combobox_synchronization_period.Items4"));
      this.combobox_synchronization_period.Name = "combobox_synchronization_period";
      this.combobox_synchronization_period.SelectedIndexChanged += new System.EventHandler(this.combobox_synchronization_period_SelectedIndexChanged);
      // 
      // combobox_direction
      // 
      resources.ApplyResources(this.combobox_direction, "combobox_direction");
      this.combobox_direction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.combobox_direction.Items.Add(resources.GetString("combobox_direction.Items"));
      this.combobox_direction.Items.Add(resources.GetString("combobox_direction.Items1"));
      this.combobox_direction.Items.Add(resources.GetString("combobox_direction.Items2"));
      this.combobox_direction.Name = "combobox_direction";
      this.combobox_direction.SelectedIndexChanged += new System.EventHandler(this.combobox_direction_SelectedIndexChanged);
      // 
      // combobox_when_conflict
      // 
      resources.ApplyResources(this.combobox_when_conflict, "combobox_when_conflict");
      this.combobox_when_conflict.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
      this.combobox_when_conflict.Items.Add(resources.GetString("combobox_when_conflict.Items"));
      this.combobox_when_conflict.Items.Add(resources.GetString("combobox_when_conflict.Items1"));
      this.combobox_when_conflict.Name = "combobox_when_conflict";
      this.combobox_when_conflict.SelectedIndexChanged += new System.EventHandler(this.combobox_when_conflict_SelectedIndexChanged);
      // 
      // Form_Settings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(62)), ((System.Byte)(62)), ((System.Byte)(61)));
      this.Controls.Add(this.combobox_auto_manual_synchronization);
      this.Controls.Add(this.combobox_when_conflict);
      this.Controls.Add(this.combobox_direction);
      this.Controls.Add(this.combobox_synchronization_period);
      this.Controls.Add(this.lbl_when_conflict);
      this.Controls.Add(this.lbl_direction);
      this.Controls.Add(this.lbl_synchronization_period);
      this.Controls.Add(this.lbl_synchronization);
      this.Menu = this.mainMenu1;
      this.MinimizeBox = false;
      this.Name = "Form_Settings";
      this.Load += new System.EventHandler(this.form_settings_Load);
      this.ResumeLayout(false);
    }
#endregion

    /// <summary>
    /// Read by OnClosing. It starts true and only Cancel clears it, so the form saves on any close
    /// that does not go through Cancel.
    /// </summary>
    private bool save_flag = true;
    
    /// <summary>
    /// Paths under HKLM, opened or created in this order before the settings key itself.
    /// </summary>
    private string[] Neccssary_Directories = new string[]{RC_Header.ODM_DIR
                                                          ,RC_Header.RC_DIR
                                                          ,RC_Header.RC_SETTING_DIR};
    
    Microsoft.Win32.RegistryKey LocalMachine_RegisterKey = Microsoft.Win32.Registry.LocalMachine;

    private string[] Setting_Keys = new string[]{@"Period"
                                                 ,@"ManualSync"
                                                 ,@"SurfInternet"
                                                 ,@"Direction"
                                                 ,@"Conflict"};

    /// <summary>
    /// Used to seed missing values and as a fallback when a stored value has the wrong type or is
    /// out of range. Period is kept as a string and the others as integers.
    /// </summary>
    private string default_Period = @"0.5";
    private int default_ManualSync = 1;
    private int default_SurfInternet = 0;
    private int default_Direction = 0;
    private int default_Conflict = 0;

    /// <summary>
    /// Order matters. Items.Clear in InitializeControlName would drop any selection, so it must run
    /// before Load_Settings. InitializeUI then reads the loaded selection. Boolean results are not
    /// checked: if the settings key cannot be opened, the boxes stay unselected.
    /// </summary>
    public Form_Settings()
    {
      InitializeComponent();
      Check_Neccessary_Registry();
      InitializeControlName();
      Load_Settings();
      InitializeUI();
    }

    /// <summary>
    /// Returns false at the first path that cannot be opened or created, leaving any later paths
    /// uncreated. It then writes defaults only for values that are absent, so values already stored
    /// are kept.
    /// </summary>
    private bool Check_Neccessary_Registry()
    {
      Microsoft.Win32.RegistryKey key;

      for(int i = 0; i < Neccssary_Directories.Length; i++)
      {
        key = RegistryFunctions.Open_Create_SubKey(LocalMachine_RegisterKey, Neccssary_Directories[i]);
        if(key == null) return false;
        key.Close();
        key = null;
      }
      
      key = RegistryFunctions.Open_Create_SubKey(LocalMachine_RegisterKey, Setting_Directory);
      if (key == null) return false;
      else
      {
        if(key.GetValue("Period") == null) key.SetValue("Period", default_Period);
        if (key.GetValue("ManualSync") == null) key.SetValue("ManualSync", default_ManualSync);
        if (key.GetValue("SurfInternet") == null) key.SetValue("SurfInternet", default_SurfInternet);
        if (key.GetValue("Direction") == null) key.SetValue("Direction", default_Direction);
        if (key.GetValue("Conflict") == null) key.SetValue("Conflict", default_Conflict);
        key.Close();
        return true;
      }

    }
    
    /// <summary>
    /// The order of the items added here defines each index. Automatic=0 and Manual=1; half hour
    /// through 8 hours = 0..4; both directions, local-to-remote only and remote-to-local only =
    /// 0..2; keep device items=0 and replace=1.
    /// </summary>
    private void InitializeControlName()
    {
      System.Resources.ResourceManager rm = null;
      rm = new System.Resources.ResourceManager("RemoteCalendar.Resources.MyResources",
                                                    System.Reflection.Assembly.GetExecutingAssembly());
      if (rm == null) return;
      //form
      this.Text = rm.GetString("STRRemoteCalendar");
      //menuitem
      menuitem_ok.Text = rm.GetString("STROK");
      menuitem_cancel.Text = rm.GetString("STRCancel");
      //label
      lbl_synchronization.Text = rm.GetString("STRSynchronization");
      combobox_auto_manual_synchronization.Items.Clear();
      combobox_auto_manual_synchronization.Items.Add(rm.GetString("STRAutomatic"));
      combobox_auto_manual_synchronization.Items.Add(rm.GetString("STRManual"));
      lbl_synchronization_period.Text = rm.GetString("STRSynchronizationPeriod");
      combobox_synchronization_period.Items.Clear();
      combobox_synchronization_period.Items.Add(rm.GetString("STRHalfHour"));
      combobox_synchronization_period.Items.Add(rm.GetString("STR1Hour"));
      combobox_synchronization_period.Items.Add(rm.GetString("STR2Hours"));
      combobox_synchronization_period.Items.Add(rm.GetString("STR4Hours"));
      combobox_synchronization_period.Items.Add(rm.GetString("STR8Hours"));
      lbl_direction.Text = rm.GetString("STRDirection");
      combobox_direction.Items.Clear();
      combobox_direction.Items.Add(rm.GetString("STRBiDirection"));
      combobox_direction.Items.Add(rm.GetString("STROnlyLocal2Remote"));
      combobox_direction.Items.Add(rm.GetString("STROnlyRemote2Local"));
      lbl_when_conflict.Text = rm.GetString("STRDuplicateItems");
      combobox_when_conflict.Items.Clear();
      combobox_when_conflict.Items.Add(rm.GetString("STRKeepItemsOnDevice"));
      combobox_when_conflict.Items.Add(rm.GetString("STRReplaceItemsOnDevice"));
      //release
      rm.ReleaseAllResources();
      rm = null;
    }

    /// <summary>
    /// Enables the period box only for automatic (index 0) and disables it for manual (index 1).
    /// With no selection (-1), Enabled keeps its current state.
    /// </summary>
    private bool InitializeUI ()
    {
      //Combobox_auto_manual_synchronization
      if (combobox_auto_manual_synchronization.SelectedIndex == 0)
        combobox_synchronization_period.Enabled = true;
      if (combobox_auto_manual_synchronization.SelectedIndex == 1)
        combobox_synchronization_period.Enabled = false;
      return true;
    }

    /// <summary>
    /// Each value falls back to its default when it is not of the expected type. For example,
    /// ManualSync stored as the string "1" fails the int check, so default_ManualSync (1) selects
    /// Manual.
    /// </summary>
    private bool Load_Settings()
    {
      Microsoft.Win32.RegistryKey key = null;
      Object setting = null;

      key = RegistryFunctions.Open_Create_SubKey(LocalMachine_RegisterKey,
                                                 Setting_Directory);
      if (key == null) return false;
      else
      { 
        //Combobox_auto_manual_synchronization
        setting = key.GetValue("ManualSync");
        // Registry DWORD values come back as int, so any other stored type takes the default.
        switch(((setting is int)?(int)setting:default_ManualSync))
        {
          case 0:
            combobox_auto_manual_synchronization.SelectedIndex = 0;
            break;
          case 1:
            combobox_auto_manual_synchronization.SelectedIndex = 1;
            break;
          default:
            combobox_auto_manual_synchronization.SelectedIndex = default_ManualSync;
            break;
        }
        //Combobox_synchronization_period
        setting = key.GetValue("Period");
        // For example, "4" selects index 3. A string that matches no case, such as "3", leaves the
        // period box with no selection, so Save_Settings then skips Period.
        string Period = ((setting is string)?(string)setting:default_Period);
        switch (Period)
        {
          case "0.5":
            combobox_synchronization_period.SelectedIndex = 0;
            break;
          case "1":
            combobox_synchronization_period.SelectedIndex = 1;
            break;
          case "2":
            combobox_synchronization_period.SelectedIndex = 2;
            break;
          case "4":
            combobox_synchronization_period.SelectedIndex = 3;
            break;
          case "8":
            combobox_synchronization_period.SelectedIndex = 4;
            break;
        }
        //Combobox_direction
        setting = key.GetValue("Direction");
        // Values outside 0..2, such as 5, fall back to default_Direction (0).
        int Direction = ((setting is int)?(int)setting:default_Direction);
        switch (Direction)
        {
          case 0:
          case 1:
          case 2:
            combobox_direction.SelectedIndex = Direction;
            break;
          default:
            combobox_direction.SelectedIndex = default_Direction;
            break;
        }
        //Combobox_when_conflict
        setting = key.GetValue("Conflict");
        // Only 0 and 1 are valid. Anything else selects default_Conflict (0).
        int Conflict = ((setting is int)?(int)setting:default_Conflict);
        switch (Conflict)
        {
          case 0:
          case 1:
            combobox_when_conflict.SelectedIndex = Conflict;
            break;
          default:
            combobox_when_conflict.SelectedIndex = default_Conflict;
            break;
        }
        key.Close();
        return true;
      }
    }

    /// <summary>
    /// Writes a value only when its combo has an item selected. With SelectedIndex -1, the stored
    /// value is left as it was.
    /// </summary>
    private bool Save_Settings()
    {
      Microsoft.Win32.RegistryKey key = RegistryFunctions.Open_Create_SubKey(LocalMachine_RegisterKey,
                                                                             Setting_Directory);
      Microsoft.Win32.RegistryKey key2 = RegistryFunctions.Open_Create_SubKey(LocalMachine_RegisterKey,
                                       Enable_Disable_Program_Directory);
      // If the settings key cannot be opened, nothing is written. key2 is still closed if it was
      // opened.
      if (key == null) 
      {
        if (key2 != null) key2.Close();
        return false;
      }
      else
      {
        //Combobox_auto_manual_synchronization
        switch (combobox_auto_manual_synchronization.SelectedIndex)
        {
          // Automatic sync stores ManualSync 0 together with Enable 1. Manual stores the reverse
          // pair.
          case 0: 
            key.SetValue("ManualSync", 0);
            key2.SetValue("Enable", 1);
            break;
          case 1:
            key.SetValue("ManualSync", 1);
            key2.SetValue("Enable", 0);
            break;
        }
        //Combobox_synchronization_period
        switch (combobox_synchronization_period.SelectedIndex)
        {
          // Maps the index back to the same period strings Load_Settings recognizes, e.g. index 0
          // → "0.5".
          case 0:
            key.SetValue("Period", "0.5");
            break;
          case 1:
            key.SetValue("Period", "1");
            break;
          case 2:
            key.SetValue("Period", "2");
            break;
          case 3:
            key.SetValue("Period", "4");
            break;
          case 4:
            key.SetValue("Period", "8");
            break;
        }
        //Combobox_direction
        switch (combobox_direction.SelectedIndex)
        {
          // Each direction index is stored as the same number.
          case 0: // 雙向
            key.SetValue("Direction", 0);
            break;
          case 1: // 只本地端至伺服器
            key.SetValue("Direction", 1);
            break;
          case 2: // 只伺服器至本地端
            key.SetValue("Direction", 2);
            break;
        }
        //Combobox_when_conflict
        switch (combobox_when_conflict.SelectedIndex)
        {
          case 0:
            key.SetValue("Conflict", 0);
            break;
          case 1:
            key.SetValue("Conflict", 1);
            break;
        }
        key.Close();
        key2.Close();
        return true;
      }
    }

    /// <summary>
    /// Keeps the period box in step with the auto/manual choice. It also runs when Load_Settings
    /// sets SelectedIndex, because the handler is attached in InitializeComponent.
    /// </summary>
    private void combobox_synchronization_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if (combobox_auto_manual_synchronization.SelectedIndex == 0)
        combobox_synchronization_period.Enabled = true;
      if (combobox_auto_manual_synchronization.SelectedIndex == 1)
        combobox_synchronization_period.Enabled = false;
    }

    private void combobox_when_conflict_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      
    }

    /// <summary>
    /// Only sets the flag. The actual save happens in OnClosing, triggered by Close.
    /// </summary>
    private void menuitem_ok_Click(object sender, System.EventArgs e)
    {
      save_flag = true;
      this.Close();
    }

    /// <summary>
    /// Clearing the flag makes OnClosing skip the save. The form still closes.
    /// </summary>
    private void menuitem_cancel_Click(object sender, System.EventArgs e)
    {
      save_flag = false;
      this.Close();
    }

    /// <summary>
    /// Saving runs before base.OnClosing raises the Closing event, and its boolean result is
    /// ignored.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      if (save_flag) Save_Settings();
      base.OnClosing(e);
    }

    private void combobox_direction_SelectedIndexChanged(object sender, System.EventArgs e)
    {

    }

    private void combobox_synchronization_period_SelectedIndexChanged(object sender, System.EventArgs e)
    {

    }

    private void form_settings_Load(object sender, System.EventArgs e)
    {

    }

    private void lbl_when_conflict_ParentChanged(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Opens the help page at its anchor, then lets the base class raise HelpRequested.
    /// </summary>
    protected override void OnHelpRequested(HelpEventArgs hlpevent)
    {
      Help.ShowHelp(this, @"\windows\RemoteCalendar.htm#RCHelp");
      base.OnHelpRequested(hlpevent);
    }
}
}
