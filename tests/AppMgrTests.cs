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

        private static int LauncherWindows()
        {
            int n = 0;
            selreNia.Win32.EnumWindows((hwnd, l) =>
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                selreNia.Win32.GetWindowText(hwnd, sb, sb.Capacity);
                if (sb.ToString().Contains("Éminence Grise Launcher")) n++;
                return true;
            }, 0);
            return n;
        }

        [Fact]
        public void EndClosesTheRunningLauncherWhichSavesItsSettings()
        {
            TestEnv.Init();
            string home = TestEnv.NewDir();
            string settings = home + "/.config/eminence_grise/eg_launcher/1000/settings/eg_launcher.xml";
            int before = LauncherWindows();
            Process launcher = Run("eg_launcher.exe", "", home);
            try
            {
                // The newest launcher window is the one eg_app_mgr picks.
                Assert.True(TestEnv.WaitFor(() => LauncherWindows() > before, 30000));
                System.Threading.Thread.Sleep(1000);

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
