/*
 * Runs eg_launcher and eg_app_mgr as separate mono processes, against a private home folder and a
 * fresh Xvfb display. The test checks that the "e eg_launcher" arguments make the launcher exit
 * and write its settings file, while "x eg_launcher" and a bare "e" do not. Run sets HOME,
 * XDG_CONFIG_HOME and DISPLAY for each child, so both programs share one configuration and one
 * window server. The finally block stops Xvfb and any launcher still running.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace eg_tests
{
    public class AppMgrTests
    {
        private static Process Run(string exe, string args, string home, string display)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + args);
            psi.UseShellExecute = false;
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = home + "/.config";
            psi.EnvironmentVariables["DISPLAY"] = display;
            return Process.Start(psi);
        }

        [Fact]
        public void EndClosesTheRunningLauncherWhichSavesItsSettings()
        {
            TestEnv.Init();
            string home = TestEnv.NewDir();
            string settings = home + "/.config/eminence_grise/eg_launcher/1000/settings/eg_launcher.xml";

            // A display of their own, so that eg_app_mgr finds this launcher and not the test run's.
            ProcessStartInfo xvfb = new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1024x768x24");
            xvfb.UseShellExecute = false;
            xvfb.RedirectStandardOutput = true;
            Process server = Process.Start(xvfb);
            // With -displayfd 1, Xvfb prints the display number it chose on stdout. Reading that
            // one line waits for the server and gives the value for DISPLAY.
            string display = ":" + server.StandardOutput.ReadLine();
            Process launcher = Run("eg_launcher.exe", "", home, display);
            try
            {
                // The launcher's first start makes its first section.
                Assert.True(TestEnv.WaitFor(() => Directory.Exists(home + "/.config/eminence_grise/eg_launcher/1000/user_sections/New section"), 30000));
                // Extra settling time after the section folder appears, before eg_app_mgr is run
                // against the launcher.
                System.Threading.Thread.Sleep(1000);

                // Other arguments do nothing.
                Run("eg_app_mgr.exe", "x eg_launcher", home, display).WaitForExit();
                Run("eg_app_mgr.exe", "e", home, display).WaitForExit();
                Assert.False(launcher.WaitForExit(1000));
                // Still running after a second and no settings file: neither ignored command
                // closed the launcher.
                Assert.False(File.Exists(settings));

                Run("eg_app_mgr.exe", "e eg_launcher", home, display).WaitForExit();
                Assert.True(launcher.WaitForExit(10000));
                Assert.True(File.Exists(settings));
            }
            finally
            {
                if (!launcher.HasExited) launcher.Kill();
                // TERM, so that Xvfb removes its lock file.
                Process.Start("kill", server.Id.ToString()).WaitForExit();
                server.WaitForExit();
            }
        }
    }
}
