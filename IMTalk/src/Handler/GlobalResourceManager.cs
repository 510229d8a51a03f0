/*
 * Loads the emoticon images once, on first access, and keeps them for the rest of the process.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace IMSys
{
    public static class GlobalResourceManager
    {
        private static List<Image> emotionList;

        /// <summary>
        /// 表情：程序目录 Emotion 文件夹中的 1.*、2.*……（读到第一个缺号为止），与 FileHandler.GetEmotion 同源。
        /// </summary>
        public static List<Image> EmotionList
        {
            get
            {
                if (emotionList == null)
                {
                    emotionList = new List<Image>();
                    string dir = Path.Combine(Directory.GetCurrentDirectory(), "Emotion");
                    // Numbers are probed in order and loading stops at the first gap: with 1.png,
                    // 2.gif and 4.png only 1 and 2 load; no Emotion folder gives an empty list.
                    // The folder is resolved from the current working directory.
                    for (int n = 1; Directory.Exists(dir) && Directory.GetFiles(dir, n + ".*").Length > 0; n++)
                    {
                        emotionList.Add(FileHandler.GetEmotion(n));
                    }
                }
                return emotionList;
            }
        }
    }
}
