using System;
using System.Collections.Generic;
using System.IO;

namespace Event_File_Reader_8_8
{
    /// <summary>
    /// Reads and writes "key=value" lines under "[section]" headers of an INI file, in managed
    /// code. Keys given without a section go to one default section. Sections and keys match in
    /// any letter case.
    /// </summary>
    class IniFile
    {
        private const string DefaultSection = "Settings";
        private readonly string path;

        public IniFile(string iniPath)
        {
            path = Path.GetFullPath(iniPath);
        }

        /// <summary>
        /// Returns "" for a missing file, section or key.
        /// </summary>
        public string Read(string key, string section = null)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section ?? DefaultSection, key, out _);
            if (index < 0) return "";
            string line = lines[index];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Replaces the key's value, or adds the key (and its section) if missing, creating the file.
        /// </summary>
        public void Write(string key, string value, string section = null)
        {
            section = section ?? DefaultSection;
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key, out int sectionEnd);
            if (index >= 0)
            {
                lines[index] = key + "=" + value;
            }
            else if (sectionEnd >= 0)
            {
                lines.Insert(sectionEnd, key + "=" + value);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            File.WriteAllLines(path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        /// <summary>
        /// Returns the key's line index or -1; sectionEnd is where a new key of the section goes,
        /// or -1 when the section is missing.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = line.Substring(1, line.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase);
                    if (inSection) sectionEnd = i + 1;
                    continue;
                }
                if (!inSection) continue;
                if (line.Length > 0) sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                if (eq > 0 && line.Substring(0, eq).Trim().Equals(key, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }
    }
}
