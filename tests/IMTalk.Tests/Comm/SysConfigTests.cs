/*
 * Checks that SysConfig and SessionConfig values written in one AppDomain are read back in a new
 * one, which loads the settings anew like a second program start. Run executes a static callback
 * in a fresh domain, takes the text it left under result and unloads the domain even if the
 * callback throws.
 */
using System;
using System.IO;
using IMComm;
using IMSys;
using Xunit;

namespace IMTalk.Tests.Comm
{
    public class SysConfigTests
    {
        /// <summary>Runs one program start: a fresh AppDomain reads the settings file anew.</summary>
        static object Run(CrossAppDomainDelegate job)
        {
            AppDomain d = AppDomain.CreateDomain("run", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                d.DoCallBack(job);
                return d.GetData("result");
            }
            finally { AppDomain.Unload(d); }
        }

        static void FirstRun()
        {
            SysConfig.SetParameterValue(SessionConfig.AES_KEY, "AAECAwQFBgcICQoLDA0ODw==");
            SysConfig.SetParameterValue("isVoice_42", "true");
            SessionConfig.setLastUser(42, "alice");
        }

        static void SecondRun()
        {
            AppDomain.CurrentDomain.SetData("result", SessionConfig.getLastUserID() + " " + SessionConfig.getLastUserAccount() + " "
                + SysConfig.GetParameterValue(SessionConfig.AES_KEY) + " " + SysConfig.GetIsVoice("42") + " " + SysConfig.GetIsVoice("43")
                + " " + (SysConfig.GetParameterValue("serverAdrr") == null));
        }

        [Fact]
        public void Settings_saved_in_one_run_are_read_in_the_next()
        {
            string dir = TestDb.NewFolder(), old = Directory.GetCurrentDirectory();
            // Both runs work in a new empty folder, and the previous directory is restored in
            // finally.
            Directory.SetCurrentDirectory(dir);
            try
            {
                Run(FirstRun);
                // Voice is True for 42, which was set as isVoice_42, and False for 43, which was
                // never set. serverAdrr was never written, so it reads as null.
                Assert.Equal("42 alice AAECAwQFBgcICQoLDA0ODw== True False True", Run(SecondRun));
            }
            finally { Directory.SetCurrentDirectory(old); }
        }
    }
}
