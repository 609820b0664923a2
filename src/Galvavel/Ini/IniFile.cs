/*
 * Keeps an ini file in memory as a list of sections, each a list of key/value pairs. The
 * constructor fills it once, and WriteIni saves it whole to the path and encoding it was given.
 * Every lookup and insert goes through GetSection and SetValue. The typed getters and setters only
 * convert to and from the string ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Galvavel.Ini {
    /// <summary>
    /// A simple ini file: "[section]" headers followed by "key=value" lines. Sections and keys keep
    /// the order they were read or added in, and names are compared ignoring case.
    /// </summary>
    public class IniFile {

        protected String m_Path;
        protected Encoding m_Encoding;
        /// <summary>
        /// Lists instead of dictionaries keep the order. Each lookup is a linear scan, and a name
        /// keeps the casing it was first added with.
        /// </summary>
        protected List<KeyValuePair<String, List<KeyValuePair<String, String>>>> m_Sections = new List<KeyValuePair<String, List<KeyValuePair<String, String>>>>();

        /// <summary>
        /// Reads the file when it exists; a missing file starts out empty.
        /// </summary>
        public IniFile(String path, Encoding encoding) {
            m_Path = path;
            m_Encoding = encoding;
            if (!File.Exists(path))
                return;
            // Null until the first header, so key lines above every section are dropped.
            List<KeyValuePair<String, String>> section = null;
            foreach (String rawLine in File.ReadAllLines(path, encoding)) {
                String line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) {
                    // A header seen twice returns the existing list, so the keys of both blocks
                    // merge into the first section.
                    section = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
                    continue;
                }
                // The first '=' splits the line, so "a=b=c" gives key "a" and value "b=c". A sep
                // of 0 ("=x") or -1 is rejected below. Only ';' marks a comment, so "#k=v" becomes
                // key "#k".
                int sep = line.IndexOf('=');
                // Lines before the first section, comments and lines without '=' are skipped.
                if (section == null || sep < 1 || line.StartsWith(";"))
                    continue;
                SetValue(section, line.Substring(0, sep).Trim(), line.Substring(sep + 1).Trim());
            }
        }

        public String[] GetSectionNames() {
            return m_Sections.Select(s => s.Key).ToArray();
        }

        public void RemoveSection(String name) {
            // GetSection never adds a duplicate name, so at most one section is removed; an
            // unknown name does nothing.
            m_Sections.RemoveAll(s => s.Key.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A key that is present gives its value, even an empty one; an absent key gives the default
        /// and success false.
        /// </summary>
        public String GetStringValue(String section, String key, String defaultValue, out bool success) {
            List<KeyValuePair<String, String>> keys = GetSection(section, false);
            int index = keys == null ? -1 : keys.FindIndex(k => k.Key.Equals(key, StringComparison.OrdinalIgnoreCase));
            success = index > -1;
            return success ? keys[index].Value : defaultValue;
        }

        public int GetIntValue(String section, String key, int defaultValue, out bool success) {
            int value;
            // An absent key reaches TryParse as null, which fails, so success is false for absent
            // and unparsable values alike. NumberStyles.Integer allows a sign and surrounding
            // spaces but no separators: "-12" gives -12, and "1,000" gives the default.
            success = Int32.TryParse(GetStringValue(section, key, null, out success), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return success ? value : defaultValue;
        }

        public bool GetBoolValue(String section, String key, bool defaultValue, out bool success) {
            bool value;
            // Accepts "true" or "false" in any case; "1" or "yes" give the default.
            success = Boolean.TryParse(GetStringValue(section, key, null, out success), out value);
            return success ? value : defaultValue;
        }

        public void SetStringValue(String section, String key, String value) {
            // Null is stored as empty, so a later read returns "" with success true.
            SetValue(GetSection(section, true), key, value ?? String.Empty);
        }

        public void SetIntValue(String section, String key, int value) {
            SetStringValue(section, key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetBoolValue(String section, String key, bool value) {
            SetStringValue(section, key, value ? "true" : "false");
        }

        /// <summary>
        /// Writes every section and key back to the file, in their order.
        /// </summary>
        public void WriteIni() {
            StringBuilder ini = new StringBuilder();
            foreach (KeyValuePair<String, List<KeyValuePair<String, String>>> section in m_Sections) {
                if (ini.Length > 0)
                    ini.AppendLine();
                ini.Append('[').Append(section.Key).AppendLine("]");
                foreach (KeyValuePair<String, String> pair in section.Value)
                    ini.Append(pair.Key).Append('=').AppendLine(pair.Value);
            }
            // Replaces the whole file, so comments and other lines the constructor skipped are
            // lost.
            File.WriteAllText(m_Path, ini.ToString(), m_Encoding);
        }

        protected List<KeyValuePair<String, String>> GetSection(String name, bool create) {
            foreach (KeyValuePair<String, List<KeyValuePair<String, String>>> section in m_Sections) {
                if (section.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return section.Value;
            }
            if (!create)
                return null;
            List<KeyValuePair<String, String>> keys = new List<KeyValuePair<String, String>>();
            m_Sections.Add(new KeyValuePair<String, List<KeyValuePair<String, String>>>(name, keys));
            return keys;
        }

        /// <summary>
        /// KeyValuePair is immutable, so a match gets a new pair that keeps the stored key: setting
        /// "NAME" over "Name" leaves "Name".
        /// </summary>
        protected static void SetValue(List<KeyValuePair<String, String>> keys, String key, String value) {
            int index = keys.FindIndex(k => k.Key.Equals(key, StringComparison.OrdinalIgnoreCase));
            if (index > -1)
                keys[index] = new KeyValuePair<String, String>(keys[index].Key, value);
            else
                keys.Add(new KeyValuePair<String, String>(key, value));
        }
    }
}
