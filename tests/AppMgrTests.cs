using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace eg_tests
{
    public class AppMgrTests
    {
        private static Process Run(string exe, string args, string home)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + args);
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = home + "/.config";
            return Process.Start(psi);
        }

        [Fact]
        public void EndClosesTheRunningLauncherWhichSavesItsSettings()
        {
            TestEnv.Init();
            string home = TestEnv.NewDir();
            string settings = home + "/.config/eminence_grise/eg_launcher/1000/settings/eg_launcher.xml";
            Process launcher = Run("eg_launcher.exe", "", home);
            try
            {
                Assert.True(TestEnv.WaitFor(() => Directory.Exists(Path.GetDirectoryName(settings)), 20000));
                System.Threading.Thread.Sleep(3000);

                // Other arguments do nothing.
                Run("eg_app_mgr.exe", "x eg_launcher", home).WaitForExit();
                Run("eg_app_mgr.exe", "e", home).WaitForExit();
                Assert.False(launcher.WaitForExit(1000));
                Assert.False(File.Exists(settings));

                Run("eg_app_mgr.exe", "e eg_launcher", home).WaitForExit();
                Assert.True(launcher.WaitForExit(10000));
                Assert.True(File.Exists(settings));
            }
            finally
            {
                if (!launcher.HasExited) launcher.Kill();
            }
        }
    }
}
