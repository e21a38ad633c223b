/*
 * Parses the command-line switches once at startup into a settings-file path and a language-check
 * flag; -help only shows a usage message.
 */
using System.IO;
using System.Windows;

namespace GalleNia
{
    /*
     * Implements handling of program startup arguments
     */
    public class StartupArgs
    {
        /*
         * Path for application settings XML file
         */
        public string PathAppSettings { get; private set; }

        /*
         * Flag for language file check
         */
        public bool CheckLangSyntax { get; private set; }

        /*
         * CTOR with application startup arguments
         */
        public StartupArgs(StartupEventArgs args)
        {
            CheckLangSyntax = false;
            PathAppSettings = MainApp.AppSettingsXmlPath;
            for (var i = 0; i < args.Args.Length; i++)
            {
                // Switches are matched case-insensitively.
                if (string.Compare(args.Args[i], "-settings", true) == 0)
                {
                    // A trailing -settings with no value leaves the default path.
                    if (i + 1 < args.Args.Length)
                    {
                        // The pre-increment consumes the value so it is not parsed as a switch.
                        var arg = args.Args[++i].Trim();
                        if (!File.Exists(arg))
                        {
                            // A missing path is retried by file name in RootDataPath, e.g.
                            // "D:\x\my.xml" becomes RootDataPath plus "my.xml"; if that also fails
                            // the default is used.
                            arg = Path.Combine(MainApp.RootDataPath, Path.GetFileName(arg));
                            if (!File.Exists(arg))
                            {
                                arg = MainApp.AppSettingsXmlPath;
                            }
                        }
                        PathAppSettings = arg;
                    }
                }
                else if (string.Compare(args.Args[i], "-checkLang", true) == 0)
                {
                    CheckLangSyntax = true;
                }
                else if (string.Compare(args.Args[i], "-help", true) == 0)
                {
                    // Parsing continues after the message, so other switches still apply.
                    MessageBox.Show("Program arguments:\n-settings\tApplication settings path (e.g. -settings D:\\MySettings.xml)\n-checkLang\tCheck language file for syntax errors", Properties.Resources.APP_TITLE);
                }
            }
        }
    }
}
