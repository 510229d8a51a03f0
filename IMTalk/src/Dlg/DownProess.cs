/*
 * Downloads an update archive over HTTP on a worker thread while the dialog shows a loading image
 * and a status label, then starts IMTalkAutoSetup.exe and ends the process. The Load handler
 * starts downevent, which empties the zipCache folder, deletes any old archive, downloads, and
 * launches the setup with three quoted paths. If anything throws, the catch switches to the UI
 * thread, enables the close button and starts readSecondRun, a five-second countdown that closes
 * the dialog with OK. FormClosing waits for that countdown thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;
using IMTalk.Handler;
using IMTalk.autoUpdate;
using IMTalk.IMControls;

namespace IMTalk.Dlg
{
    public class DownProess : UCPanel 
    {
        private IContainer components;
        private PictureBox pictureBox1;
        private Label lblinfo;
        private System.Windows.Forms.Timer timer1;
        private PictureBox PBClose;

        /// <summary>
        /// The constructor appends zipCache, so downevent works in StartupPath\zipCache.
        /// </summary>
        private string FilePath = Application.StartupPath; //将要解压到的文件路径
        private string tmpFilename = "minhanchatu.zip";
        private bool Flag = false;
        private string URLFilePath;
        /// <summary>
        /// Assigned only on the failure path, so FormClosing joins it only when a countdown was
        /// started.
        /// </summary>
        Thread readSecond;

        public DownProess(string _urlFilePath)
        {
            this.InitializeComponent();//当绘制对话框的时候应该调用这个函数
            // Centres on the primary screen: a 396-pixel-wide form on a 1920-pixel screen gets X =
            // (1920 - 396) / 2 = 762.
            Location = new Point((Screen.PrimaryScreen.Bounds.Width - Width)/2, (Screen.PrimaryScreen.Bounds.Height - Height) / 2);
            // ORs the shadow bit into the window class style, keeping the bits already set.
            SetClassLong(this.Handle, GCL_STYLE, GetClassLong(this.Handle, GCL_STYLE) | CS_DropSHADOW);
            this.URLFilePath = _urlFilePath;

            FilePath = Path.Combine(FilePath, @"zipCache");


        }
        private void timer1_Tick(object sender, EventArgs e)
        {


        }
        private void DownProess_Load(object sender, EventArgs e)
        {
            // The download runs off the UI thread so the dialog keeps painting; the worker touches
            // controls only through BeginInvoke.
            Thread thread = new Thread(downevent);
            thread.Start();



        }
        private void downevent()
        {
            
            try
            {
                // Recursive delete, then recreate, so every run starts with an empty cache folder.
                if (Directory.Exists(FilePath))
                {
                    Directory.Delete(FilePath, true);
                }
           

                Directory.CreateDirectory(FilePath);

                string zipFilename = Path.Combine(Application.StartupPath, tmpFilename);

                // Removes any earlier archive so only the new download sits at this path.
                if (File.Exists(zipFilename))
                {
                    File.Delete(zipFilename);
                }
                HttpDownload.HttpDownloadFile(URLFilePath, zipFilename);
                Process currentProcess = Process.GetCurrentProcess();
    

               ProcessStartInfo startInfo = new ProcessStartInfo();
                IMLog.Log.Info("Application.StartupPath:" + Application.StartupPath);
                IMLog.Log.Info("FilePath:" + FilePath);
                IMLog.Log.Info("zipfile:" + zipFilename);

                 startInfo.FileName = Path.Combine(Application.StartupPath, @"IMTalkAutoSetup.exe");
                    // Each path is wrapped in double quotes so paths with spaces stay single
                    // arguments; the order is startup path, extraction folder, archive.
                    startInfo.Arguments = "\""  +Application.StartupPath
                                          + "\"" +" \"" + FilePath
                                          + "\"" +" \"" + zipFilename
                                          + "\"";
              
                
                    Application.Exit();
                
                
                Process.Start(startInfo);
                // On success the process ends here, so the dialog never returns a result.
                Environment.Exit(0);


            }
            catch (Exception failed)
            {
                // The catch runs on the worker thread, so UI changes are posted with BeginInvoke.
                // The close button is disabled in InitializeComponent and is enabled only here.
                this.BeginInvoke(new SafeInvoke(() =>
                                   {
                                       PBClose.Enabled = true;
                                       lblinfo.Text = "下载失败，下次重新更新";
                                       readSecond = new Thread(new ThreadStart(readSecondRun));
                                       readSecond.Start();
                                   }));
            }
        }
        void readSecondRun()
        {
           
            try
            {
                // Posts a label update and sleeps one second, five times, then closes the dialog.
                for (int i = 0; i < 5; i++)
                {
                    SafeInvoke sa = new SafeInvoke(()=>{lblinfo.Text = "下载失败，下次会自动下载(" + (5 - i) + ")"; });
                    this.BeginInvoke(sa);
                    Thread.Sleep(1000);
                }
                // Setting DialogResult on a modal dialog closes it.
                SafeInvoke sa1 = new SafeInvoke(()=> { DialogResult = DialogResult.OK; });
                this.BeginInvoke(sa1);
            }
            catch (Exception failed)
            { }

        }


        private void PBClose_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void PBClose_MouseEnter(object sender, System.EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            pic.BackColor = Color.Red;
        }
        private void PBClose_MouseLeave(object sender, System.EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            pic.BackColor = Color.Transparent;
        }

        private void DownProess_Activated(object sender, System.EventArgs e)
        {

        }

        private void DownProess_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Blocks the closing UI thread until the countdown thread ends; any exception is
            // swallowed, so closing always goes ahead.
            try
            {
                if (readSecond != null)
                    readSecond.Join();
            }
            catch (Exception failed)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Disposes the container that owns timer1.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.pictureBox1 = new PictureBox();
            this.lblinfo = new Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.PBClose = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this.PBClose)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.Image = IMTalk.Properties.Resources.loding;
            this.pictureBox1.Location = new Point(4, 73);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(391, 136);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblinfo
            // 
            this.lblinfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblinfo.Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.lblinfo.Location = new Point(4, 236);
            this.lblinfo.Name = "lblinfo";
            this.lblinfo.Size = new Size(391, 23);
            this.lblinfo.TabIndex = 1;
            this.lblinfo.Text = "正在下载升级文件，请稍等";
            this.lblinfo.TextAlign = ContentAlignment.TopCenter;
            // 
            // timer1
            // 
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // PBClose
            // 
            this.PBClose.BackColor = Color.Transparent;
            this.PBClose.Enabled = false;
            this.PBClose.Image = IMTalk.Properties.Resources.guanbi;
            this.PBClose.Location = new Point(366, 4);
            this.PBClose.Name = "PBClose";
            this.PBClose.Size = new Size(20, 20);
            this.PBClose.SizeMode = PictureBoxSizeMode.CenterImage;
            this.PBClose.TabIndex = 26;
            this.PBClose.TabStop = false;
            this.PBClose.MouseLeave += new EventHandler(this.PBClose_MouseLeave);
            this.PBClose.Click += new EventHandler(this.PBClose_Click);
            this.PBClose.MouseEnter += new EventHandler(this.PBClose_MouseEnter);
            // 
            // DownProess
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(396, 286);
            this.Controls.Add(this.PBClose);
            this.Controls.Add(this.lblinfo);
            this.Controls.Add(this.pictureBox1);
            this.Name = "DownProess";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "正在下载数据";
            this.Load += new EventHandler(this.DownProess_Load);
            this.Activated += new EventHandler(this.DownProess_Activated);
            this.FormClosing += new FormClosingEventHandler(this.DownProess_FormClosing);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this.PBClose)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
