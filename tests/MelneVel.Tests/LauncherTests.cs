using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace MelneVel.Tests
{
    // Runs the built MelneVel.exe as a user does: from a folder of its own, beside the installer
    // stand-in, with the shipped settings changed where a test says so.
    public class LauncherTests
    {

        String dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        XDocument config = XDocument.Load("MelneVel.exe.config");
        String output;

        public LauncherTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "logs"));
            File.Copy("MelneVel.exe", Path.Combine(dir, "MelneVel.exe"));
            File.Copy("setup.exe", Path.Combine(dir, "setup.exe"));
        }

        // Sets a key of the launcher's settings; null removes it.
        void Set(String key, String value)
        {
            XElement add = config.Descendants("add").Single(e => (String)e.Attribute("key") == key);
            if (value == null)
            {
                add.Remove();
            }
            else
            {
                add.SetAttributeValue("value", value);
            }
        }

        // Writes a shell script beside the launcher for use as a helper program.
        void Script(String name, String body)
        {
            File.WriteAllText(Path.Combine(dir, name), "#!/bin/sh\n" + body + "\n");
            Process.Start("chmod", "+x " + Path.Combine(dir, name)).WaitForExit();
        }

        Int32 Run(String args, String input)
        {
            config.Save(Path.Combine(dir, "MelneVel.exe.config"));
            ProcessStartInfo PSI = new ProcessStartInfo("mono", "MelneVel.exe " + args);
            PSI.WorkingDirectory = dir;
            PSI.EnvironmentVariables["MONO_IOMAP"] = "all";
            PSI.UseShellExecute = false;
            PSI.RedirectStandardInput = true;
            PSI.RedirectStandardOutput = true;
            Process P = Process.Start(PSI);
            P.StandardInput.WriteLine(input);
            P.StandardInput.Close();
            output = P.StandardOutput.ReadToEnd();
            P.WaitForExit();
            return P.ExitCode;
        }

        [Fact]
        public void NormalRunAsksCreatesTheLogAndReturnsZero()
        {
            Assert.Equal(0, Run("", "y"));
            Assert.Contains("/l*v", output);
            Assert.Contains("Install? [y/n]", output);
            Assert.EndsWith("0", output);
            Assert.Equal("", File.ReadAllText(Path.Combine(dir, "logs", "setup.log")));
        }

        [Fact]
        public void SilentArgumentInAnyCaseSelectsSilentArgs()
        {
            Assert.Equal(0, Run("-S", ""));
            Assert.Contains("/qn /l*v", output);
            Assert.DoesNotContain("Install?", output);
        }

        [Fact]
        public void PreLaunchHelperFinishesBeforeTheInstallerStarts()
        {
            // The helper makes the log folder, so the installer gets its log switch only when the
            // launcher waited for it.
            Directory.Delete(Path.Combine(dir, "logs"));
            Script("pre.sh", "sleep 1; mkdir \"$1\"");
            Set("preLaunchApp", "pre.sh");
            Set("preLaunchAppArgs", "logs");
            Assert.Equal(0, Run("/s", ""));
            Assert.Contains("/l*v", output);
            Assert.True(File.Exists(Path.Combine(dir, "logs", "setup.log")));
        }

        [Fact]
        public void RunOnSuccessHelperIsWaitedForAfterSuccess()
        {
            // The helper lets go of the output first, so that only the launcher can wait for it.
            Script("post.sh", "exec > /dev/null; sleep 1; echo \"$1\" > post.txt");
            Set("runOnSuccessApp", "post.sh");
            Set("runOnSuccessAppArgs", "done");
            Assert.Equal(0, Run("/s", ""));
            Assert.Equal("done\n", File.ReadAllText(Path.Combine(dir, "post.txt")));
        }

        // The stand-in exits 1602 on n, which arrives here as 66; the launcher's 1602 and 259
        // arrive as 66 and 3. No run-on-success helper runs.
        [Theory]
        [InlineData("66", 66)]
        [InlineData("1602", 3)]
        public void CancelCodeGives1602AndAnyOtherCode259(String cancelCode, Int32 status)
        {
            Script("post.sh", "touch post.txt");
            Set("runOnSuccessApp", "post.sh");
            Set("cancelCode", cancelCode);
            Assert.Equal(status, Run("", "n"));
            Assert.EndsWith("66", output);
            Assert.False(File.Exists(Path.Combine(dir, "post.txt")));
        }

        [Fact]
        public void NoLogFolderRunsTheInstallerQuietlyWithoutLog()
        {
            Directory.Delete(Path.Combine(dir, "logs"));
            Assert.Equal(0, Run("", ""));
            Assert.Contains("/s /v/qn", output);
            Assert.DoesNotContain("/l*v", output);
            Assert.DoesNotContain("Install?", output);
        }

        // A missing key and arguments with fewer than two quotes both end in 259, with the message
        // printed.
        [Theory]
        [InlineData("preLaunchAppArgs", null, "Object reference")]
        [InlineData("normalArgs", "/v/qn", "Index was outside")]
        public void FailureGives259WithTheMessage(String key, String value, String message)
        {
            Set(key, value);
            Assert.Equal(3, Run("", ""));
            Assert.Contains(message, output);
            Assert.DoesNotContain("/qn", output);
        }

    }
}
