using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace IMSys
{
    /// <summary>
    /// The local folder of avatars, pictures and received files, and the pictures read from it.
    /// </summary>
    public static class FileHandler
    {
        /// <summary>
        /// Chunk size of file transfers, in bytes.
        /// </summary>
        public static int filesize = 102400;

        private static string headerImagePath;

        /// <summary>
        /// Folder "HeaderImage" in the working folder, created at the first call.
        /// </summary>
        public static string HeaderImagePath
        {
            get
            {
                if (headerImagePath == null)
                {
                    string path = Path.Combine(Directory.GetCurrentDirectory(), "HeaderImage");
                    Directory.CreateDirectory(path);
                    headerImagePath = path;
                }
                return headerImagePath;
            }
        }

        /// <summary>
        /// Path of a file of the picture folder. A full path is returned as it is.
        /// </summary>
        public static string GetImgPath(string name, VarType type)
        {
            return Path.Combine(HeaderImagePath, name ?? "");
        }

        /// <summary>
        /// An avatar or other picture of the folder; a grey placeholder when the file is missing
        /// or no picture.
        /// </summary>
        public static Image GetImg(string name, VarType type)
        {
            Image img = string.IsNullOrEmpty(name) ? null : getContentImg(name);
            if (img == null)
            {
                img = new Bitmap(40, 40);
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.Clear(Color.LightGray);
                }
            }
            return img;
        }

        /// <summary>
        /// A picture of the folder, read into memory so the file stays free; null when it is
        /// missing or no picture.
        /// </summary>
        public static Image getContentImg(string name)
        {
            try
            {
                return Image.FromStream(new MemoryStream(File.ReadAllBytes(GetImgPath(name, VarType.Img))));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The picture shrunk to fit w by h, keeping its proportions; null as above.
        /// </summary>
        public static Image getContentImg(string name, int w, int h)
        {
            Image img = getContentImg(name);
            if (img == null)
            {
                return null;
            }
            double scale = Math.Min(1.0, Math.Min((double)w / img.Width, (double)h / img.Height));
            Bitmap thumb = new Bitmap(Math.Max(1, (int)(img.Width * scale)), Math.Max(1, (int)(img.Height * scale)));
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.DrawImage(img, 0, 0, thumb.Width, thumb.Height);
            }
            img.Dispose();
            return thumb;
        }

        public static Icon getICon(Bitmap bmp)
        {
            return Icon.FromHandle(bmp.GetHicon());
        }

        /// <summary>
        /// Saves the picture as name.ext in the folder, in the format of ext, and returns the path.
        /// </summary>
        public static string saveImg(Image img, string name, string ext)
        {
            string path = GetImgPath(name + "." + ext, VarType.Img);
            ImageFormat format;
            switch (ext.ToLower())
            {
                case "png": format = ImageFormat.Png; break;
                case "gif": format = ImageFormat.Gif; break;
                case "bmp": format = ImageFormat.Bmp; break;
                default: format = ImageFormat.Jpeg; break;
            }
            img.Save(path, format);
            return path;
        }

        public static void saveHeaderImg(Image img, string name, string ext)
        {
            saveImg(img, name, ext);
        }

        public static void deleterContentImg(string name)
        {
            File.Delete(GetImgPath(name, VarType.Img));
        }

        /// <summary>
        /// Emotion number n (from 1): the file n.* in folder "Emotion" of the working folder; a
        /// blank placeholder when it is missing.
        /// </summary>
        public static Image GetEmotion(int n)
        {
            string dir = Path.Combine(Directory.GetCurrentDirectory(), "Emotion");
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, n + ".*") : new string[0];
            Image img = files.Length > 0 ? getContentImg(files[0]) : null;
            return img ?? new Bitmap(24, 24);
        }
    }
}
