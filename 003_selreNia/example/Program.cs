/*
 * Exercises selreNia's helpers from the command line. Everything after the pattern and the
 * replacement is treated as a file name, and results are written to the console for regex
 * extraction, hotkey letters, a shortcut, XML serialisation, egXml and file icons. Output files go
 * to one folder under the temp folder, which is created if missing and reused on later runs. The
 * first file drives the shortcut and icon steps.
 */
using System;
using System.Collections;
using System.IO;

using selreNia;

namespace selreNia_example
{
    /// <summary>
    /// Runs what neither program calls on the command line's values:
    /// selreNia_example PATTERN REPLACEMENT FILE [FILE ...]
    /// The shortcut and the XML files are written to a folder under the temp folder.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: selreNia_example PATTERN REPLACEMENT FILE [FILE ...]");
                // Exit code 1 means too few arguments; 0 is returned once every step has run.
                return 1;
            }
            string[] files = new string[args.Length - 2];
            Array.Copy(args, 2, files, 0, files.Length);
            string outDir = Path.Combine(Path.GetTempPath(), "selreNia_example");
            Directory.CreateDirectory(outDir);

            egRegex re = new egRegex();
            Console.WriteLine("ExtractFromFiles: " + re.ExtractFromFiles(files, args[0], args[1], "|"));
            Console.WriteLine("ExtractInfo: " + re.ExtractInfo);

            foreach (string f in files)
                Console.WriteLine("UpperCase2HotKey(\"" + Path.GetFileNameWithoutExtension(f) + "\", 2): " + egHotKey.UpperCase2HotKey(Path.GetFileNameWithoutExtension(f), 2));

            egFileShortcut.CreateShortcut(Path.GetFullPath(files[0]), outDir);
            // CreateShortcut is given only the folder, so the .lnk path is rebuilt here from the
            // target's file name to read the shortcut back.
            string lnk = Path.Combine(outDir, Path.GetFileNameWithoutExtension(files[0]) + ".lnk");
            Console.WriteLine("Shortcut " + lnk + " -> " + new egFileShortcut(lnk).TargetPath);

            egSerializer ser = new egSerializer(new ArrayList(files));
            string xml = Path.Combine(outDir, "files.xml");
            ser.Save(xml);
            egSerializer back = new egSerializer(new ArrayList());
            // Load's result chooses between the count of names read back into SerObject and
            // "nothing".
            Console.WriteLine("egSerializer: saved and loaded " + (back.Load(xml) ? ((ArrayList)back.SerObject).Count + " file names" : "nothing"));

            try
            {
                new egXml().Save(Path.Combine(outDir, "egXml.xml"));
                Console.WriteLine("egXml.Save: written");
            }
            catch (Exception e)
            {
                Console.WriteLine("egXml.Save: " + e.Message);
            }

            egFileInfo fi = new egFileInfo(files[0]);
            Console.WriteLine("egFileInfo.Icon: Small " + fi.Icon(egFileInfo.enIconType.Small).Size + ", Large " + fi.Icon(egFileInfo.enIconType.Large).Size);
            return 0;
        }
    }
}
