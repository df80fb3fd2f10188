using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.Resources;
using System.Drawing;


namespace RemoteCalendar
{
  
    public partial class Form_Synching : Form
    {
        private delegate void NoParameterFun();

        //Frame Control
        private UIResolution resolution = UIResolution.R240_320;
        private UIResolution Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }
        private int frame_no = 0;
        private int Frame_No
        {
            get { return frame_no; }
            set { frame_no = value; }
        }
        private bool update_frame = false;
        private List<Image> animation_logo_list = null;

        private List<Image> Animation_Logo_List
        {
            get { return animation_logo_list; }
            set { animation_logo_list = value; }
        }
        private List<Image> ImgList_Google_P = null;
        private List<Image> ImgList_Google_L = null;
        private Thread thread_update_animation = null;

        /// <summary>
        /// The argument becomes the initial status text, set after the controls exist.
        /// </summary>
        public Form_Synching(string _args)
        {
            InitializeUIConfig();
            InitializeComponent();

            this.InitializeControlValues();

            this.lbl_synching_status.Text = _args;
        }

        public Form_Synching()
        {
            InitializeUIConfig();
            InitializeComponent();
            this.InitializeControlValues();
        }

        /// <summary>
        /// Maps the primary screen's exact width and height to a UIResolution; any other size gives
        /// Undefine. Width 240 with height 320 is portrait, 320 by 240 landscape.
        /// </summary>
        public static bool GetResolution(ref UIResolution _resolution)
        {
            if (Screen.PrimaryScreen.Bounds.Width.Equals(240) && Screen.PrimaryScreen.Bounds.Height.Equals(320))
            {
                _resolution = UIResolution.R240_320;
            }
            else if (Screen.PrimaryScreen.Bounds.Width.Equals(320) && Screen.PrimaryScreen.Bounds.Height.Equals(240))
            {
                _resolution = UIResolution.R320_240;
            }
            else if (Screen.PrimaryScreen.Bounds.Width.Equals(320) && Screen.PrimaryScreen.Bounds.Height.Equals(320))
            {
                _resolution = UIResolution.R320_320;
            }
            else if (Screen.PrimaryScreen.Bounds.Width.Equals(480) && Screen.PrimaryScreen.Bounds.Height.Equals(640))
            {
                _resolution = UIResolution.R480_640;
            }
            else if (Screen.PrimaryScreen.Bounds.Width.Equals(640) && Screen.PrimaryScreen.Bounds.Height.Equals(480))
            {
                _resolution = UIResolution.R640_480;
            }
            else if (Screen.PrimaryScreen.Bounds.Width.Equals(480) && Screen.PrimaryScreen.Bounds.Height.Equals(800))
            {
                _resolution = UIResolution.R480_800;
            }
            else if (Screen.PrimaryScreen.Bounds.Width.Equals(800) && Screen.PrimaryScreen.Bounds.Height.Equals(480))
            {
                _resolution = UIResolution.R800_480;
            }
            else
            {
                _resolution = UIResolution.Undefine;
            }

            return true;
        }

        /// <summary>
        /// Starts the animation thread before base.OnLoad, so the flag and thread exist before Load
        /// handlers run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            GlobalVariables.SyncingForm_Onload = true;

            // Must be true before Start, or PictureAnimation's loop would exit at once.
            update_frame = true;
            thread_update_animation = new Thread(this.PictureAnimation);
            thread_update_animation.Start();

            base.OnLoad(e);
        }

        /// <summary>
        /// Clearing the flag lets the animation thread leave its loop after its current sleep.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            //Force the thread needed to be closed here.
            update_frame = false;
            base.OnClosing(e);
        }

        /// <summary>
        /// Advances the looping animation by one frame and shows it. Runs on the UI thread, called
        /// through Invoke from PictureAnimation.
        /// </summary>
        public void Animation_Move()
        {
            //Flip the pixcel.
            frame_no = ++frame_no % Animation_Logo_List.Capacity;

            // Uses whichever list the last Theme_ method picked, so a resize can swap portrait and
            // landscape frames mid-loop while frame_no carries on.
            this.picbox_animation.Image = Animation_Logo_List[frame_no];

            this.picbox_animation.Update();
        }

        #region GEO

        /// <summary>
        /// Each Theme_ method selects the frame set for the screen shape and places the picture box
        /// and status label in pixels for that exact size.
        /// </summary>
        private void Theme_240_320()
        {
            Animation_Logo_List = ImgList_Google_P;

            // frame_no stays below 4, so indexing is valid as long as both lists keep four images.
            this.picbox_animation.Image = Animation_Logo_List[frame_no];

            this.picbox_animation.Location = new System.Drawing.Point(0, 0);

            this.picbox_animation.Width = 240;
            this.picbox_animation.Height = 269;

            this.lbl_synching_status.Location = new System.Drawing.Point(6, 211);
            this.lbl_synching_status.Width = 226;
            this.lbl_synching_status.Height = 60;

        }

        private void Theme_320_240()
        {
            Animation_Logo_List = ImgList_Google_L;

            this.picbox_animation.Image = Animation_Logo_List[frame_no];

            this.picbox_animation.Location = new System.Drawing.Point(0, 0);
            this.picbox_animation.Size = new System.Drawing.Size(320, 189);

            this.lbl_synching_status.Location = new System.Drawing.Point(16, 170);
            this.lbl_synching_status.Size = new System.Drawing.Size(291, 60);
        }

        private void Theme_320_320()
        {
            this.lbl_synching_status.Location = new System.Drawing.Point(16, 210);
            this.lbl_synching_status.Width = 291;
            this.lbl_synching_status.Height = 60;

            Animation_Logo_List = ImgList_Google_L;
            this.picbox_animation.Image = Animation_Logo_List[frame_no];

            this.picbox_animation.Location = new System.Drawing.Point(71, 0);
            this.picbox_animation.Width = 180;
            this.picbox_animation.Height = 200;
        }

        private void Theme_480_640()
        {

            this.lbl_synching_status.Location = new System.Drawing.Point(16, 410);
            this.lbl_synching_status.Width = 452;
            this.lbl_synching_status.Height = 60;

            Animation_Logo_List = ImgList_Google_P;
            this.picbox_animation.Image = Animation_Logo_List[frame_no];

            this.picbox_animation.Location = new System.Drawing.Point(30, 0);
            this.picbox_animation.Width = 420;
            this.picbox_animation.Height = 400;
        }

        private void Theme_640_480()
        {

            this.lbl_synching_status.Location = new System.Drawing.Point(32, 330);
            this.lbl_synching_status.Width = 592;
            this.lbl_synching_status.Height = 120;

            Animation_Logo_List = ImgList_Google_L;
            this.picbox_animation.Image = Animation_Logo_List[frame_no];

            this.picbox_animation.Location = new System.Drawing.Point(80, 0);
            this.picbox_animation.Width = 480;
            this.picbox_animation.Height = 320;
        }

        private void Theme_480_800()
        {
            this.lbl_synching_status.Location = new System.Drawing.Point(16, 575);
            this.lbl_synching_status.Width = 450;
            this.lbl_synching_status.Height = 60;

            Animation_Logo_List = ImgList_Google_P;

            this.picbox_animation.Image = Animation_Logo_List[frame_no];
            this.picbox_animation.Location = new System.Drawing.Point(0, 2);
            this.picbox_animation.Width = 480;
            this.picbox_animation.Height = 698;
        }

        private void Theme_800_480()
        {
            this.lbl_synching_status.Location = new System.Drawing.Point(100, 340);
            this.lbl_synching_status.Width = 600;
            this.lbl_synching_status.Height = 120;

            Animation_Logo_List = ImgList_Google_L;

            this.picbox_animation.Image = Animation_Logo_List[frame_no];
            this.picbox_animation.Location = new System.Drawing.Point(0, 2);
            this.picbox_animation.Width = 800;
            this.picbox_animation.Height = 376;
        }

        #endregion

        /// <summary>
        /// Background thread body: waits, then steps the animation every 500 ms until OnClosing
        /// clears update_frame.
        /// </summary>
        private void PictureAnimation()
        {
            // Delays the first frame change by two seconds after load.
            Thread.Sleep(2000);
          
            NoParameterFun _func = new NoParameterFun(this.Animation_Move);
            while (update_frame)
            {
                // Invoke blocks until the UI thread has drawn the frame, so frames never queue up
                // faster than they are shown. A form closed meanwhile ends the loop.
                try
                {
                    this.Invoke(_func);
                }
                catch (InvalidOperationException)
                {
                    break;
                }

                // Half-second frame interval; with four frames a full loop takes about two
                // seconds.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Loads the portrait and landscape frame sets from files under \Windows. Must run before
        /// InitializeComponent, because the designer sizing can raise Resize, and the Theme_
        /// methods index into these lists.
        /// </summary>
        private bool InitializeUIConfig()
        {
            //Add all the Animation Images into the Animation Images Collection

            #region PORTRAIT
            ImgList_Google_P = new List<Image>();

            ImgList_Google_P.Add(new Bitmap("\\Windows\\rc_p_02.png"));
            ImgList_Google_P.Add(new Bitmap("\\Windows\\rc_p_04.png"));
            ImgList_Google_P.Add(new Bitmap("\\Windows\\rc_p_06.png"));
            ImgList_Google_P.Add(new Bitmap("\\Windows\\rc_p_09.png"));
            #endregion

            #region LANDSCAPE

            ImgList_Google_L = new List<Image>();

            ImgList_Google_L.Add(new Bitmap("\\Windows\\rc_l_02.png"));
            ImgList_Google_L.Add(new Bitmap("\\Windows\\rc_l_04.png"));
            ImgList_Google_L.Add(new Bitmap("\\Windows\\rc_l_06.png"));
            ImgList_Google_L.Add(new Bitmap("\\Windows\\rc_l_09.png"));

            #endregion

            // Portrait frames until a layout picks its own; an unlisted screen size picks none.
            Animation_Logo_List = ImgList_Google_P;

            return true;
        }


        /// <summary>
        /// Picks a layout from the primary screen size, not the form size; an unlisted size
        /// (Undefine) leaves the layout as it is.
        /// </summary>
        private void Form_Synching_Resize(object sender, EventArgs e)
        {
            UIResolution _resolution = UIResolution.R240_320;

            bool _result = false;
            _result = GetResolution(ref _resolution);

            // GetResolution always returns true, so this return is never taken.
            if (!_result)
                return;

            switch (_resolution)
            {
                case UIResolution.R240_320:
                    this.Theme_240_320();
                    break;
                case UIResolution.R320_240:
                    this.Theme_320_240();
                    break;
                case UIResolution.R320_320:
                    this.Theme_320_320();
                    break;
                case UIResolution.R480_640:
                    this.Theme_480_640();
                    break;
                case UIResolution.R640_480:
                    this.Theme_640_480();
                    break;
                case UIResolution.R480_800:
                    this.Theme_480_800();
                    break;
                case UIResolution.R800_480:
                    this.Theme_800_480();
                    break;
                case UIResolution.Undefine:
                    break;
            }
        }

        /// <summary>
        /// Safe to call from any thread: off the UI thread it re-posts itself with BeginInvoke and
        /// returns without waiting.
        /// </summary>
        public void Show_Status(string _msg)
        {
            if (this.InvokeRequired)
            {
                StringParameterFun _func = new StringParameterFun(Show_Status);
                this.BeginInvoke(_func, new object[] { _msg });

            }
            else
            {
                this.lbl_synching_status.Text = _msg;
                // Forces an immediate repaint so the text shows even while the UI thread is busy.
                this.lbl_synching_status.Update();
            }
        }

        public void Terminal()
        {
            this.Close();
        }

        /// <summary>
        /// Unlike Show_Status, this blocks the caller until the label is updated.
        /// </summary>
        public void Invoke_Show_Status(string _msg)
        {
            StringParameterFun _func = new StringParameterFun(Show_Status);
            this.Invoke(_func, new object[] { _msg });

        }

        /// <summary>
        /// Blocks the calling thread until the form has closed.
        /// </summary>
        public void Invoke_Close()
        {
            NoParameterFun _func = new NoParameterFun(Terminal);
            this.Invoke(_func);
        }

        /// <summary>
        /// Off the UI thread the caller waits until the user dismisses the box: a window that shows
        /// a modal box is not closed, so a close must come after it.
        /// </summary>
        public void Show_MessageBox(string _msg)
        {
            if (this.InvokeRequired)
            {
                StringParameterFun _func = new StringParameterFun(Show_MessageBox);
                this.Invoke(_func, new object[] { _msg });
            }
            else
            {
                MessageBox.Show(_msg);
            }
        }

        /// <summary>
        /// Non-blocking close from any thread, unlike Invoke_Close.
        /// </summary>
        public void Close_Window()
        {
            if (this.InvokeRequired)
            {
                NoParameterFun _func = new NoParameterFun(Close_Window);
                this.BeginInvoke(_func);
            }
            else
            {
                this.Close();
            }
        }

        private void lbl_synching_status_ParentChanged(object sender, EventArgs e)
        {

        }

        private void picbox_animation_Click(object sender, EventArgs e)
        {

        }

        private void lbl_synching_status_ParentChanged_1(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sets the window title from the resource string "STRRemoteCalendar"; the designer's Text
        /// is overwritten here.
        /// </summary>
        private void InitializeControlValues()
        {
            ResourceManager resmgmt =
                new ResourceManager("RemoteCalendar.Resources.MyResources",
                Assembly.GetExecutingAssembly());

            this.Text = resmgmt.GetString("STRRemoteCalendar");

            resmgmt.ReleaseAllResources();
        }
    }
}
