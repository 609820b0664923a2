/*
 * Static helpers used across the program: deriving the settings path from the executable, cleaning
 * file names, resolving paths, creating and deleting temporary directories, parsing enum names
 * with a fallback, and opening a URL with the handler registered in the Windows registry.
 * OpenInDefaultBrowser works out a program identifier for the scheme and passes it to
 * LookUpCommandInRegistry, whose open command template is then split into an executable and its
 * arguments. Several helpers report failure by returning null or false instead of throwing.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using syvarix.httpcommunication;
using System.Web;
using System.IO;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;
using System.Diagnostics;
using Galvavel.Util;

namespace FimFictionConverter.Tools {
    public static class Toolset {

        // Generic string utility methods

        public static String GetSettingsPath() {
            // The ini file sits beside the executable: C:\Apps\Conv.exe gives C:\Apps\Conv.ini.
            return GetAppPathName() + ".ini";
        }

        public static String GetAppPathName() {
            String path = System.Windows.Forms.Application.ExecutablePath;
            if (path.EndsWith(".exe", StringComparison.InvariantCultureIgnoreCase)) {
                path = path.Substring(0, path.Length - 4);
            }
            return path;
        }
        public static String MakeSafeFileName(String input) {
            //makes a filename safe by replacing illegal characters in it by a space, and squashing an costuctive spaces down to one. 
            //May or may not result in the most awesome filename result, but at least it never fails ;)
            String regset = "[" + Regex.Escape(new String(Path.GetInvalidFileNameChars())) + "]";
            input = Regex.Replace(input, regset, " ");
            input = Regex.Replace(input, @"\s\s+", " ");
            return input;
        }

        public static bool IsPureNumeric(String str) {
            // True only for one or more ASCII digits; an empty string returns false, and a null
            // string makes Regex.IsMatch throw.
            return Regex.IsMatch(str, "^[0-9]+$");
        }

        // Path manipulation
        public static String GetAbsolutePath(String relativePath, String basePath) {
            // http://stackoverflow.com/a/5038311/395685

            if (relativePath == null) { return null; }
            // With no base, the current working directory is used; a given base is first resolved
            // by a recursive call with a null base.
            if (basePath == null) {
                basePath = Path.GetFullPath("."); // quick way of getting current working directory
            } else {
                basePath = GetAbsolutePath(basePath, null); // to be REALLY sure ;)
            }
            String result;
            // A relative path is combined with basePath. A path rooted only by a backslash goes
            // under the root of basePath, so \data with base C:\work gives C:\data. A fully rooted
            // path is just normalised.
            if (!Path.IsPathRooted(relativePath) || "\\".Equals(Path.GetPathRoot(relativePath)))
                if (relativePath.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    result = Path.GetFullPath(Path.Combine(Path.GetPathRoot(basePath), relativePath.TrimStart(Path.DirectorySeparatorChar)));
                else
                    result = Path.GetFullPath(Path.Combine(basePath, relativePath));
            else
                result = Path.GetFullPath(relativePath);
            return result;
        }
        public static String GetTemporaryDirectory(String prefix, bool useRandom) {
            //Create a temp directory with the prefix.
            if (prefix == null) {
                // A null prefix becomes tempfolder for a fixed directory and an empty string for a
                // random one.
                if (!useRandom) {
                    prefix = "tempfolder";
                } else {
                    prefix = string.Empty;
                }
            }
            String tempFolder = Path.GetTempPath();
            String tempPath;
            if (useRandom) {
                tempPath = Path.Combine(tempFolder, prefix + Path.GetRandomFileName());
                // Random names are redrawn until no file or directory of that name exists. The
                // fixed name is reused, and Directory.CreateDirectory does not fail when the
                // directory already exists.
                while (FileOrDirectoryExists(tempPath)) {
                    tempPath = Path.Combine(tempFolder, prefix + Path.GetRandomFileName());
                }
            } else {
                tempPath = Path.Combine(tempFolder, prefix);
            }
            Directory.CreateDirectory(tempPath);
            return tempPath;
        }
        public static bool RemoveTempFiles(String tempPath) {
            // A null or already missing path counts as success; false means the recursive delete
            // threw.
            if (tempPath != null && Directory.Exists(tempPath)) {
                try {
                    Directory.Delete(tempPath, true);
                    return true;
                } catch {
                    return false;
                }
            }
            return true;
        }
        public static void RemoveAllTempFiles(String prefix) {
            DirectoryInfo tempDir = new DirectoryInfo(Path.GetTempPath());
            // Every directory in the temp folder whose name starts with the prefix is deleted, and
            // failures are ignored; an empty prefix matches all directories there.
            DirectoryInfo[] tempDirInfo = tempDir.GetDirectories(prefix + "*");
            foreach (DirectoryInfo dir in tempDirInfo) {
                try {
                    dir.Delete(true);
                } catch { }
            }
        }

        public static bool FileOrDirectoryExists(String name) {
            return (Directory.Exists(name) || File.Exists(name));
        }

        public static TEnum TryParseEnum<TEnum>(String strEnumValue, TEnum defaultValue, bool ignoreCase, out bool success) {
            // This overload has no struct constraint, so the enum check happens at run time and a
            // non-enum default throws ArgumentException.
            if (!(defaultValue is Enum))
                throw new ArgumentException("defaultValue");
            if (String.IsNullOrEmpty(strEnumValue)) {
                success = false;
                return defaultValue;
            }
            try {
                // Enum.Parse also accepts numeric and comma-separated text, so success does not
                // guarantee a declared member.
                TEnum output = (TEnum)Enum.Parse(typeof(TEnum), strEnumValue, ignoreCase);
                success = true;
                return output;
            } catch (ArgumentException) {
                success = false;
                return defaultValue;
            } catch (OverflowException) {
                success = false;
                return defaultValue;
            }
        }

        public static bool OpenInDefaultBrowser(String pathOrUrl) {
            // Remove any quotes.
            pathOrUrl = pathOrUrl.Trim().Trim('"').Trim();
            String defaultProtocol = Uri.UriSchemeHttp;
            if (Regex.IsMatch(pathOrUrl, "^[a-z]+" + Regex.Escape(Uri.SchemeDelimiter), RegexOptions.IgnoreCase)) {
                int protEnd = pathOrUrl.IndexOf(Uri.SchemeDelimiter, StringComparison.Ordinal);
                if (protEnd > -1)
                    defaultProtocol = pathOrUrl.Substring(0, protEnd).ToLowerInvariant();
            }
            // The target is wrapped in quotes, with inner quotes encoded as %22, so it stays a
            // single argument.
            pathOrUrl = "\"" + pathOrUrl.Replace("\"", "%22") + "\"";
            // Code adapted from http://stackoverflow.com/questions/410705/best-way-to-determine-if-a-url-has-a-registered-application-in-windows-with-net
            const String fileType = "Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\{0}\\UserChoice";
            // A per-user choice for the scheme, if one exists, replaces the scheme name with that
            // program identifier before the open command is looked up.
            using (RegistryKey userChoiceKey = Registry.CurrentUser.OpenSubKey(string.Format(fileType, defaultProtocol))) {
                if (userChoiceKey != null) {
                    object progIdValue = userChoiceKey.GetValue("Progid");
                    if (progIdValue != null) {
                        defaultProtocol = progIdValue as String;
                    }
                }
            }
            String cmdArg = LookUpCommandInRegistry(defaultProtocol, "open");
            if (String.IsNullOrEmpty(cmdArg))
                return false;
            String exePath;
            String cmdParam;
            if (cmdArg.Contains("%1")) {
                // A template that already quotes %1 has the quoted placeholder replaced, so the
                // quotes are not doubled.
                if (cmdArg.Contains("\"%1\""))
                    cmdArg = cmdArg.Replace("\"%1\"", pathOrUrl);
                else
                    cmdArg = cmdArg.Replace("%1", pathOrUrl);
                // A quoted executable ends at its closing quote: for "C:\b.exe" -url "x" the inner
                // IndexOf finds 8, and the first 10 characters are taken with the quotes included.
                // Otherwise the path ends at the first space.
                if (cmdArg[0] == '"')
                    exePath = cmdArg.Substring(0, cmdArg.Substring(1).IndexOf('"') + 2).Trim();
                else
                    exePath = cmdArg.Substring(0, cmdArg.IndexOf(" ", StringComparison.Ordinal)).Trim();
                cmdParam = cmdArg.Substring(exePath.Length).TrimStart();
            } else {
                // A template with no %1 is taken as the executable alone, with the quoted target
                // passed as its argument.
                exePath = cmdArg;
                cmdParam = pathOrUrl;
            }
            if (!(new FileInfo(exePath.Trim('"')).Exists))
                return false;
            Process.Start(exePath, cmdParam);
            return true;
        }

        public static String LookUpCommandInRegistry(String id, String command) {
            object appValue;
            String commandKeyValue = null;
            // Checks the per-user classes, then the machine classes, then the classes root, and
            // the first string default value wins. A value that is not a string leaves the result
            // null, so the next hive is tried; if none has a value, the result is null.
            using (RegistryKey appPathKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Classes\\" + id + "\\shell\\" + command + "\\command")) {
                if (appPathKey != null) {
                    appValue = appPathKey.GetValue(null);
                    if (appValue != null) {
                        commandKeyValue = appValue as String;
                    }
                }
            }
            if (commandKeyValue == null) {
                using (RegistryKey appPathKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\" + id + "\\shell\\" + command + "\\command")) {
                    if (appPathKey != null) {
                        appValue = appPathKey.GetValue(null);
                        if (appValue != null) {
                            commandKeyValue = appValue as String;
                        }
                    }
                }
            }
            if (commandKeyValue == null) {
                using (RegistryKey appPathKey = Registry.ClassesRoot.OpenSubKey(id + "\\shell\\" + command + "\\command")) {
                    if (appPathKey != null) {
                        appValue = appPathKey.GetValue(null);
                        if (appValue != null) {
                            commandKeyValue = appValue as String;
                        }
                    }
                }
            }
            return commandKeyValue;
        }

        public static TEnum TryParseEnum<TEnum>(String strEnumValue, TEnum defaultValue, bool ignoreCase) where TEnum : struct {
            bool success; // landfill
            return TryParseEnum(strEnumValue, defaultValue, ignoreCase, out success);
        }

        public static TEnum TryParseEnum<TEnum>(String strEnumValue, TEnum defaultValue) where TEnum : struct {
            return TryParseEnum(strEnumValue, defaultValue, false);
        }
        public static String GetResourceStringByName(String name) {
            try {
                // Any exception yields null, and GetString itself returns null for an unknown
                // name.
                ResourceManager resmgr = new ResourceManager("FimFictionConverter.Properties.Resources", Assembly.GetExecutingAssembly());
                return resmgr.GetString(name);
            } catch {
                return null;
            }
        }

        public static String GetBetaTestData(String name) {
            try {
                // The path is relative to the current working directory, and any read failure
                // yields null.
                return File.ReadAllText(@"Resources\testdata\" + name + ".txt", new UTF8Encoding(false));
            } catch {
                return null;
            }
        }
    }
}
