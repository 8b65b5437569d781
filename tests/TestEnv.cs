using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace eg_tests
{
    /// <summary>
    /// One empty application-data folder for the whole run (clsConfig keeps its paths for the
    /// process), set before any launcher class is touched, and a few shared helpers.
    /// </summary>
    static class TestEnv
    {
        public static readonly string Home = Path.Combine(Path.GetTempPath(), "eg_tests_" + Guid.NewGuid().ToString("N"));

        static TestEnv()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, ".config"));
        }

        public static void Init() { }

        private static eg_launcher.frmMain s_launcher;

        /// <summary>The section captions the launcher listed when it first started.</summary>
        public static string[] SectionsAtStart;

        /// <summary>
        /// The launcher, started once for the run as its Main starts it (shown, so Load runs).
        /// </summary>
        public static eg_launcher.frmMain Launcher
        {
            get
            {
                if (s_launcher == null)
                {
                    s_launcher = new eg_launcher.frmMain();
                    s_launcher.Show();
                    WaitFor(() => s_launcher.Visible);
                    SectionsAtStart = Find<ListView>(s_launcher, "lstSection").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                }
                return s_launcher;
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
        }

        public static string NewDir()
        {
            string d = Path.Combine(Home, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>An executable script that writes a marker file, so that running it can be seen.</summary>
        public static string Target(string dir, string name, out string marker)
        {
            marker = Path.Combine(dir, name + ".ran");
            string path = Path.Combine(dir, name + ".sh");
            File.WriteAllText(path, "#!/bin/sh\ntouch '" + marker + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x '" + path + "'").WaitForExit();
            return path;
        }

        public static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            for (int i = 0; i < ms / 50 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return condition();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c.Name == name) return (T)c;
                T inner = Find<T>(c, name);
                if (inner != null) return inner;
            }
            return null;
        }
    }
}
