/*
 * Checks the selreNia helpers end to end against real files and processes: code-page regex
 * extraction, list serialization, two-key hotkeys, shortcut files and file icons. Each test
 * creates its own folder under the shared test home, so tests don't see each other's files.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using selreNia;
using Xunit;

namespace eg_tests
{
    /// <summary>The library's rules, and the Windows pieces it reaches through the stand-ins.</summary>
    public class SelreNiaTests
    {
        public SelreNiaTests()
        {
            // Init is empty; calling it forces TestEnv's static constructor to set HOME before any
            // library class runs.
            TestEnv.Init();
        }

        [Fact]
        public void RegexExtractsFromEachFileReadAsCodePage1250()
        {
            string dir = TestEnv.NewDir();
            // Written as code page 1250 bytes, so the Polish letters come back only if the
            // extractor decodes with that code page.
            File.WriteAllBytes(dir + "/a.txt", Encoding.GetEncoding(1250).GetBytes("Name: Ala\nCity: Łódź\n"));
            File.WriteAllText(dir + "/b.txt", "nothing here");
            egRegex re = new egRegex();

            Assert.Equal("|Łódź||", re.ExtractFromFiles(new[] { dir + "/a.txt", dir + "/b.txt" }, "^City: (.*)$", "$1", "|"));
            // Only a.txt has a City line, so two files give one result.
            Assert.Equal("Files Counter: 2, Results Counter: 1", re.ExtractInfo);
            // A missing file raises an IOException.
            Assert.ThrowsAny<IOException>(() => re.ExtractFromFiles(new[] { dir + "/missing.txt" }, "x", "x", "|"));
            // A file another program holds open for reading only is still read.
            using (new FileStream(dir + "/a.txt", FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal("Łódź", re.ExtractFromFile(dir + "/a.txt", "^City: (.*)$", "$1"));
        }

        [Fact]
        public void SerializerRoundTripsAndReportsAMissingFile()
        {
            string file = TestEnv.NewDir() + "/list.xml";
            Assert.True(new egSerializer(new ArrayList { "one", "two" }).Save(file));
            egSerializer back = new egSerializer(new ArrayList());
            Assert.True(back.Load(file));
            Assert.Equal(new ArrayList { "one", "two" }, (ArrayList)back.SerObject);
            // A missing file makes Load return false instead of throwing.
            Assert.False(back.Load(file + ".missing"));
        }

        [Fact]
        public void HotKeyPairsTwoQuickKeysAndStartsAnewAfterTheLimit()
        {
            egHotKey hk = new egHotKey();
            hk.Key('a');
            hk.Key('b');
            Assert.True(hk.DoubleHotKey);
            Assert.Equal('a', hk.FirstKey);
            Assert.Equal('b', hk.SecondKey);

            hk.Key('c');
            // The pause is longer than the pairing window, so d starts a new pair rather than
            // joining c.
            System.Threading.Thread.Sleep(1200);
            hk.Key('d');
            Assert.False(hk.DoubleHotKey);

            // The count caps how many capitals are taken; 0 takes all three.
            Assert.Equal("MB", egHotKey.UpperCase2HotKey("My Big File", 2));
            Assert.Equal("MBF", egHotKey.UpperCase2HotKey("My Big File", 0));
        }

        [Fact]
        public void ShortcutsKeepTheirTargetAndStartIt()
        {
            string dir = TestEnv.NewDir();
            string marker;
            string target = TestEnv.Target(dir, "app", out marker);
            // Creates app.lnk in dir, named after the script without its extension.
            egFileShortcut.CreateShortcut(target, dir);

            Assert.Equal(target, new egFileShortcut(dir + "/app.lnk").TargetPath);
            // A shortcut that doesn't exist yields an empty target rather than an error.
            Assert.Equal("", new egFileShortcut(dir + "/none.lnk").TargetPath);
            // The marker file appears only if starting the shortcut runs its target.
            Process.Start(dir + "/app.lnk").WaitForExit();
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void FileIconsAreSmallOrLarge()
        {
            egFileInfo fi = new egFileInfo("/bin/true");
            Assert.Equal(16, fi.Icon(egFileInfo.enIconType.Small).Width);
            Assert.Equal(32, fi.Icon(egFileInfo.enIconType.Large).Width);
        }
    }
}
