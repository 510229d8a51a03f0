/*
 * The test compiles a tiny program that appends one line to started.txt beside itself, adds two
 * nested text files, and zips them under a pkg folder. It seeds a stale copy of one file in the
 * cache, then runs the updater under mono with the install folder, the cache folder and the zip.
 * It checks the installed file and that started.txt holds exactly one line.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using Xunit;

namespace IMTalk.Tests.Setup
{
    public class AutoSetupTests
    {
        [Fact]
        public void The_updater_installs_the_zip_and_starts_the_program_once()
        {
            string root = TestDb.NewFolder();
            string pkg = Path.Combine(root, "src", "pkg");
            Directory.CreateDirectory(Path.Combine(pkg, "sub", "deeper"));
            // The program in the update writes one line each time it starts.
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(pkg, "IMTalk.exe") },
                "class P { static void Main() { System.IO.File.AppendAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"started.txt\"), \"x\\n\"); } }");
            Assert.False(result.Errors.HasErrors);
            File.WriteAllText(Path.Combine(pkg, "sub", "a.txt"), "a");
            File.WriteAllText(Path.Combine(pkg, "sub", "deeper", "b.txt"), "b");
            string zip = Path.Combine(root, "minhanchatu.zip");
            new FastZip().CreateZip(zip, Path.Combine(root, "src"), true, null);

            // A file left in the cache by an earlier run is overwritten, not appended to.
            Directory.CreateDirectory(Path.Combine(root, "zipCache", "pkg", "sub", "deeper"));
            File.WriteAllText(Path.Combine(root, "zipCache", "pkg", "sub", "deeper", "b.txt"), "old");
            string inst = Path.Combine(root, "inst");
            var psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IMTalkAutoSetup.exe"), inst, Path.Combine(root, "zipCache"), zip))
            { UseShellExecute = false };
            // MONO_IOMAP=all makes mono resolve paths case-insensitively and accept backslash
            // separators.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
                Assert.True(p.WaitForExit(60000));

            string started = Path.Combine(inst, "started.txt");
            // Polls for up to 10 s (100 × 100 ms) for the first start, then waits one more second
            // so a second start would have appended a second line.
            for (int i = 0; i < 100 && !File.Exists(started); i++) Thread.Sleep(100);
            Thread.Sleep(1000);
            // Reading "b" rather than "old" shows the cached copy was replaced.
            Assert.Equal("b", File.ReadAllText(Path.Combine(inst, "sub", "deeper", "b.txt")));
            Assert.Equal("x\n", File.ReadAllText(started));
        }
    }
}
