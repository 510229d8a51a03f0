/*
 * Covers two behaviours: dictation and file-size text. The dictation test sets a phrase in an
 * environment variable, hooks the recorder's finish callback, runs init, begin and end, and
 * expects that phrase back, decoded the way the chat windows decode it.
 */
using System;
using System.Text;
using IMTalk.HCIHandler;
using IMTalk.Handler;
using Xunit;

namespace IMTalk.Tests.Main
{
    public class SysHelpTests
    {
        /// <summary>Dictation: what the recogniser hears comes back, as the chat windows decode it, as the message text.</summary>
        [Fact]
        public void Recognised_speech_reaches_the_chat_as_text()
        {
            Environment.SetEnvironmentVariable("IMTALK_SPEECH_TEXT", "你好 \"Ali\"");
            string text = null;
            hciOperation op = hciOperation.getHciOperation();
            // res is turned into bytes, read as UTF-8 and parsed as JSON; the first item's value
            // is the text.
            Callback_Fenvovio_RecorderEventRecogFinish finish = (ev, res, usr) =>
                text = hciHander.GetJosn(Encoding.UTF8.GetString(SysHelp._10StrToBytes(res))).items[0].value;
            op.OnCallback_Fenvovio_RecorderEventRecogFinish += finish;
            try
            {
                Assert.Equal(0, op.InitRecorder());
                op.beginRecorder(hciHander.freeTalk);
                op.endRecorder();
                Assert.Equal("你好 \"Ali\"", text);
            }
            finally
            {
                // Unhooked even on failure, so later recorder runs don't write into this test's
                // variable.
                op.OnCallback_Fenvovio_RecorderEventRecogFinish -= finish;
                Environment.SetEnvironmentVariable("IMTALK_SPEECH_TEXT", null);
            }
        }

        /// <summary>The size a sent file announces ("fs").</summary>
        [Fact]
        public void File_size_text()
        {
            // 1023 is below 1024, so it stays in bytes with no decimals.
            Assert.Equal("1023B", SysHelp.convertFileSize(1023));
            // 1536 / 1024 = 1.5, printed with two decimals.
            Assert.Equal("1.50KB", SysHelp.convertFileSize(1536));
            Assert.Equal("2.00MB", SysHelp.convertFileSize(2L * 1024 * 1024));
            Assert.Equal("3.25GB", SysHelp.convertFileSize((long)(3.25 * 1024 * 1024 * 1024)));
        }
    }
}
