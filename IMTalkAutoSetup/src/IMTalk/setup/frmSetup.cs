/*
 * Runs a one-shot installer window that unpacks a zip archive into a staging folder, moves the
 * unpacked files into the install folder, and then starts the installed program. The constructor
 * enables a timer, and the first tick disables it and runs unZip, then app_SetUp, then the launch.
 * ZipFileName, UnzipToDir and Folder_name must be set before that first tick, since every step
 * reads them. The staging path held in _UnzipToDir is rewritten along the way: it is normalized,
 * and then it may be extended to point at a subfolder.
 */
using System;
using System.Windows.Forms;

namespace IMTalk.setup
{
    public class frmSetup : Form
    {
        /// <summary>
        /// 设计器所需的变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Reset to 0 for each extracted file, so it shows the progress of the current entry rather
        /// than of the whole archive.
        /// </summary>
        private System.Windows.Forms.ProgressBar pb_setup;
        private System.Windows.Forms.Timer timer_setup;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Set through the properties below; unZip and timer_setup_Tick rewrite _UnzipToDir in
        /// place, and app_SetUp overwrites _app_exe.
        /// </summary>
        private string _ZipFileName;
        private string _UnzipToDir;
        private string _folder_name;
        private string _app_exe;
        
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pb_setup = new System.Windows.Forms.ProgressBar();
            this.timer_setup = new System.Windows.Forms.Timer(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pb_setup
            // 
            this.pb_setup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pb_setup.Location = new System.Drawing.Point(0, 307);
            this.pb_setup.Name = "pb_setup";
            this.pb_setup.Size = new System.Drawing.Size(489, 20);
            this.pb_setup.TabIndex = 1;
            // 
            // timer_setup
            // 
            this.timer_setup.Tick += new System.EventHandler(this.timer_setup_Tick);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(53, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(413, 54);
            this.label1.TabIndex = 0;
            this.label1.Text = "正在安装，请稍后...";
            // 
            // frmSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(494, 336);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pb_setup);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "安装";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        #region 安装属性
        public string App_exe
        {
            get { return _app_exe; }
            set { _app_exe = value; }
        }
        
        public string Folder_name
        {
            get { return _folder_name; }
            set { _folder_name = value; }
        }

        public string UnzipToDir
        {
            get { return _UnzipToDir; }
            set { _UnzipToDir = value; }
        }
        public string ZipFileName
        {
            get { return _ZipFileName; }
            set { _ZipFileName = value; }
        }
        #endregion

        public frmSetup()
        {
            InitializeComponent();
            
            // The install does not start here; it starts on the first tick, once the caller has
            // had a chance to fill in the properties.
            timer_setup.Enabled = true;
        }


        /// <summary>
        /// 解压缩zip位文件
        /// </summary>
        private bool unZip()
        {
            try
            {
                if (!System.IO.File.Exists(ZipFileName))
                {
                    return false;
                }

                // Later code builds paths with plain string concatenation, so the directory must
                // use backslashes and end in one; for example "C:/tmp/x" becomes "C:\tmp\x\".
                _UnzipToDir = _UnzipToDir.Replace("/","\\");
                if (!_UnzipToDir.EndsWith("\\"))
                {
                    _UnzipToDir += "\\";
                }

                if (!System.IO.Directory.Exists(UnzipToDir))
                    System.IO.Directory.CreateDirectory(UnzipToDir);

                // This is the reference root; each entry's resolved path is checked against it so
                // that names like "..\evil.dll" cannot land outside the folder.
                string baseFullPath = System.IO.Path.GetFullPath(_UnzipToDir);

                ICSharpCode.SharpZipLib.Zip.ZipInputStream s = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(System.IO.File.OpenRead(ZipFileName));
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string entryFullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(_UnzipToDir, theEntry.Name));
                    if (!IsInsideFolder(baseFullPath, entryFullPath))
                    {
                        continue;
                    }
                    // Entry names may hold a folder part; that folder is created first so the file
                    // below can be written into it.
                    string directoryName = System.IO.Path.GetDirectoryName(theEntry.Name);
                    string fileName = System.IO.Path.GetFileName(theEntry.Name);
                    if (directoryName != String.Empty)
                    {
                        if (!IsInsideFolder(baseFullPath, System.IO.Path.GetFullPath(_UnzipToDir + directoryName)))
                        {
                            continue;
                        }
                        if (!System.IO.Directory.Exists(_UnzipToDir + directoryName))
                        {
                            System.IO.Directory.CreateDirectory(_UnzipToDir + directoryName);
                        }
                    }
                    // Entries that are only folders have an empty file name and produce no file.
                    if (fileName != String.Empty)
                    {
                        string fullPath = entryFullPath;
                        System.IO.FileStream streamWriter = new System.IO.FileStream(fullPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Write);

                        // total is the stream's Length; each 2048-byte read adds to sizeWritten,
                        // and the bar shows sizeWritten/total as a percent.
                        long total = s.Length;
                        long sizeWritten = 0;
                        int size = 2048;

                        byte[] data = new byte[2048];
                        pb_setup.Value = 0;
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            sizeWritten += size;
                            if (size > 0)
                            {
                                pb_setup.Value = Convert.ToInt32((sizeWritten * 1.0 / total * 100));
                                streamWriter.Write(data, 0, size);
                            }
                            else
                                break;
                        }
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                    s.CloseEntry();
                }
                s.Close();

                // Any exception in the steps above ends in the catch block, which reports failure
                // by returning false.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool IsInsideFolder(string baseFullPath, string fullPath)
        {
            // The trailing separator (the platform's, as GetFullPath returns it) keeps "C:\app2" from
            // matching base "C:\app"; the comparison ignores case like Windows paths.
            string sep = System.IO.Path.DirectorySeparatorChar.ToString();
            string basePrefix = baseFullPath.EndsWith(sep) ? baseFullPath : baseFullPath + sep;
            string candidate = fullPath.EndsWith(sep) ? fullPath : fullPath + sep;
            // For example, "C:\app\bin\x.dll" becomes "C:\app\bin\x.dll\", which starts with
            // "C:\app\", so it is inside.
            return candidate.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 将文件拷贝到安装目录完成安装
        /// </summary>
        private bool app_SetUp(string UnzipTodir, string setup_path)
        {
            // The outer try exists only so that the finally pause runs on every call, including
            // each recursive one, whether or not the copy failed.
            try
              {
            try
            {

                // If the source folder is missing, nothing is copied and the method still returns
                // true.
                if ( System.IO.Directory.Exists(UnzipTodir))
                {
                    if (!System.IO.Directory.Exists(setup_path))
                    {
                        System.IO.Directory.CreateDirectory(setup_path);
                    }
                    //拷贝文件
                    foreach (string file in System.IO.Directory.GetFiles(UnzipTodir))
                    {
                        // Files are copied with overwrite and then deleted, so the source tree is
                        // emptied of files as it is installed.
                        string destpath = setup_path + '\\' + System.IO.Path.GetFileName(file);
                        System.IO.File.Copy(file, destpath,true);
                        // Every copied path that contains ".exe" replaces _app_exe, so it ends up
                        // holding the last such file copied.
                        if (destpath.IndexOf(".exe") > 0)
                        {
                            _app_exe = destpath;
                        }
                        System.IO.File.Delete(file.ToString());
                     }
                    //递归执行
                    foreach (string folder in System.IO.Directory.GetDirectories(UnzipTodir))
                    {
                        // Each subfolder is mirrored under the same name beneath setup_path;
                        // errors inside it are reported by that call's own message box.
                        app_SetUp(folder, setup_path + '\\' + System.IO.Path.GetFileName(folder));
                    }

                }
            }
                catch (Exception ex)
            {
                MessageBox.Show("安装异常："+ex.Message);
                return false;
            }
              }
              finally
              {
                  // This 300 ms pause runs once for each folder visited, so the total delay grows
                  // with the depth and breadth of the tree.
                  System.Threading.Thread.Sleep(300);
              }
          
            return true;

        }

        #region 函数
        private void timer_setup_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first keeps the install from running again on later ticks.
            timer_setup.Enabled = false;
            if (unZip())
            {
                // When the archive holds a top-level folder, the install source becomes the first
                // subfolder; for example "C:\tmp\x\" plus "IMTalk" gives "C:\tmp\x\IMTalk".
                if (System.IO.Directory.GetDirectories(_UnzipToDir).Length > 0)
                {
                    _UnzipToDir += System.IO.Path.GetFileName(System.IO.Directory.GetDirectories(_UnzipToDir)[0]);
                }               
              if (app_SetUp(_UnzipToDir, _folder_name))
              {
                  // Started once, after the whole tree is copied.
                  //启动exe
                  System.Diagnostics.Process prog = System.Diagnostics.Process.GetCurrentProcess();
                  System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();
                  // The program is launched from the install folder by a fixed file name, not from
                  // the _app_exe that app_SetUp recorded.
                  si.FileName = System.IO.Path.Combine(Folder_name, "IMTalk.exe");
                  // Application.Exit only asks the message loops to close, so the Process.Start
                  // call after it still runs.
                  Application.Exit();
                  System.Diagnostics.Process.Start(si);
              }
            }
        }
        #endregion

        /// <summary>
        /// Opens the file with FileShare.None. If that succeeds, the file is not in use. If it
        /// throws, the file counts as in use. A missing file returns false.
        /// </summary>
        public static bool IsFileInUse(string fileName)
        {
            MessageBox.Show("检查文件"+fileName);
            bool inUse = true;
            if (System.IO.File.Exists(fileName))
            {
                System.IO.FileStream fs = null;
                try
                {
                    fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                    inUse = false;
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.Message.ToString());
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
               
                return inUse;
            }
            return false;
        }   
    }
}
