/*
 * Holds an INI file in memory as a map from section name to a key/value map, plus a separate map
 * of comment text keyed by section or by "section.key". Load parses text line by line and attaches
 * the most recent comment line to the next section header or key, and Save writes the same
 * structure back with each comment above its entry. Read and Write give plain string access.
 * Populate and WriteBack use reflection over IniAttribute-marked properties to convert between
 * those strings and typed property values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrateVex.Common;

namespace DrateVex.Config
{
    internal class IniFileLight
    {
        /// <summary>
        /// Keys are the section name for a header comment, "section.key" for a key comment, and ""
        /// for a comment that follows the last entry in the file.
        /// </summary>
        private readonly Dictionary<String, String> _comments =
            new Dictionary<string, string>();

        private readonly Dictionary<String, Dictionary<String, String>> _sections =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Load reads all five characters; Save uses CommentStart1 but writes literal brackets and
        /// a literal equals sign. Being static and writable, a change affects every instance.
        /// </summary>
        internal static Char EqualitySign = '=';
        internal static Char SectionOpenBracket = '[';
        internal static Char SectionCloseBracket = ']';
        internal static Char CommentStart1 = ';';
        internal static Char CommentStart2 = '#';

        /// <summary>
        /// A missing file leaves both maps empty rather than throwing, so every Read returns ""
        /// until entries are written.
        /// </summary>
        internal IniFileLight(String path)
        {
            if (!File.Exists(path))
                return;
            StreamReader r = File.OpenText(path);
            Load(r);
            r.Close();
        }

        internal IniFileLight(StreamReader stream)
        {
            Load(stream);
        }

        internal IniFileLight()
        {
        }

        internal Dictionary<String, Dictionary<String, String>> Sections
        {
            get { return _sections; }
        }

        internal Dictionary<String, String> Comments
        {
            get { return _comments; }
        }

        /// <summary>
        /// Returns "" rather than null for a missing section or key, which ConvertTo treats as
        /// absent for non-string targets.
        /// </summary>
        internal String Read(String section, String name)
        {
            if (!Sections.ContainsKey(section))
                return "";

            if (!Sections[section].ContainsKey(name))
                return "";

            return Sections[section][name];
        }

        /// <summary>
        /// Creates the section on first use and overwrites an existing key, so writing the same key
        /// twice keeps only the last value.
        /// </summary>
        internal void Write(String section, String name, String val)
        {
            if (!_sections.ContainsKey(section))
                _sections.Add(section, new Dictionary<string, string>());

            if (!_sections[section].ContainsKey(name))
                _sections[section].Add(name, val);
            else
                _sections[section][name] = val;
        }

        /// <summary>
        /// Lines are trimmed first, so indentation is ignored. A key/value line is recognised only
        /// after a section header has been seen, so key lines before the first header are dropped.
        /// </summary>
        private void Load(StreamReader reader)
        {
            String current = null;
            String lastComment = null;

            if (reader == null)
                return;

            while (reader.Peek() != -1)
            {
                String line = reader.ReadLine();

                if (line == null)
                    continue;

                line = line.Trim();
                if (line.Length <= 0)
                    continue;

                // Only the last of several consecutive comment lines is kept. The leading ';' or
                // '#' is stripped, and a bare marker with no text is ignored.
                if (line[0] == CommentStart1 || line[0] == CommentStart2)
                {
                    if (line.Length > 1)
                        lastComment = line.Substring(1);
                    continue;
                }

                if (current != null)
                {
                    int posEqual = line.IndexOf(EqualitySign);
                    // The '=' needs at least one character on each side: "a = 1" splits at index 2
                    // into "a" and "1", while "a=" or "=1" is not taken as a key line and falls
                    // through to the section test.
                    if (posEqual > 0 && posEqual < line.Length - 1)
                    {
                        String name = line.Substring(0, posEqual).
                            TrimEnd();
                        String val = line.Substring(posEqual + 1, line.Length - posEqual - 1).
                            TrimStart();

                        if (lastComment != null)
                        {
                            String path = current + "." + name;
                            if (_comments.ContainsKey(path))
                                _comments[path] = lastComment;
                            else
                                _comments.Add(path, lastComment);
                            lastComment = null;
                        }

                        // A key repeated within a section keeps the later value.
                        if (_sections[current].ContainsKey(name))
                            _sections[current][name] = val;
                        else
                            _sections[current].Add(name, val);
                        continue;
                    }
                }

                // Requires at least one character between the brackets, so "[]" is skipped. A
                // header seen a second time reuses its existing dictionary, so keys from both
                // occurrences merge.
                if (line.Length > 2 &&
                    line[0] == SectionOpenBracket &&
                    line[line.Length - 1] == SectionCloseBracket)
                {
                    current = line.Substring(1, line.Length - 2).
                        Trim();
                    if (lastComment != null)
                    {
                        String path = current;
                        if (_comments.ContainsKey(path))
                            _comments[path] = lastComment;
                        else
                            _comments.Add(path, lastComment);
                        lastComment = null;
                    }

                    if (!_sections.ContainsKey(current))
                        _sections.Add(current, new Dictionary<string, string>());
                }
            }

            // A trailing comment with no entry after it is stored under "" so Save can write it at
            // the end.
            if (lastComment != null && !_comments.ContainsKey(""))
                _comments.Add("", lastComment);
        }

        /// <summary>
        /// Writes each section header followed by its keys as "key=value", putting any stored
        /// comment directly above its entry with a ';' prefix. Comments read with '#' are therefore
        /// written back with ';'.
        /// </summary>
        internal void Save(StreamWriter writer)
        {
            lock (_sections)
            {
                foreach (var sec in _sections)
                {
                    if (_comments.ContainsKey(sec.Key))
                        writer.WriteLine(CommentStart1 + _comments[sec.Key]);

                    writer.WriteLine("[" + sec.Key + "]");
                    foreach (var kvp in sec.Value)
                    {
                        String path = sec.Key + "." + kvp.Key;
                        if (_comments.ContainsKey(path))
                            writer.WriteLine(CommentStart1 + _comments[path]);

                        writer.WriteLine(kvp.Key + "=" + kvp.Value);
                    }
                }

                if (_comments.ContainsKey(""))
                    writer.WriteLine(CommentStart1 + _comments[""]);
            }
        }

        /// <summary>
        /// Creates the file or overwrites an existing one at path.
        /// </summary>
        internal void Save(String path)
        {
            StreamWriter w = File.CreateText(path);
            Save(w);
            w.Close();
        }

        /// <summary>
        /// String targets get the raw value, even when it is empty. For other types an empty value
        /// yields defaultValue, and any parse failure or unsupported type is logged and also yields
        /// defaultValue. Numbers are parsed with the current culture. DateTime is stored as an OLE
        /// Automation date number, so "1.5" converts to noon on 31 December 1899.
        /// </summary>
        private Object ConvertTo(String value, Type t, Object defaultValue)
        {
            try
            {
                if (t == typeof (String))
                    return value;

                if (String.IsNullOrEmpty(value))
                    return defaultValue;

                if (t == typeof (Boolean))
                    return Boolean.Parse(value);

                if (t == typeof (Int32))
                    return Int32.Parse(value);

                if (t == typeof (UInt32))
                    return UInt32.Parse(value);

                if (t == typeof (Byte))
                    return Byte.Parse(value);

                if (t == typeof (Int64))
                    return Int64.Parse(value);

                if (t == typeof (UInt64))
                    return UInt64.Parse(value);

                if (t == typeof (Decimal))
                    return Decimal.Parse(value);

                if (t == typeof (Double))
                    return Double.Parse(value);

                if (t == typeof (DateTime))
                    return DateTime.FromOADate(Double.Parse(value));

                throw new Exception("Unsupported data type");
            }
            catch (Exception e)
            {
                Log.Exception(e);
                return defaultValue;
            }
        }

        /// <summary>
        /// Mirrors ConvertTo: a DateTime becomes its OLE Automation date number (noon on 31
        /// December 1899 gives "1.5"), and other values use ToString with the current culture.
        /// </summary>
        private String ObjectToString(Object value, Type t)
        {
            if (value == null)
                return null;

            if (t == typeof (DateTime))
                return ((DateTime) value).ToOADate().ToString();

            return value.ToString();
        }

        /// <summary>
        /// Sets every property that has both a getter and a setter and carries an IniAttribute from
        /// Read(section, key). The key is the attribute's Name, or the property name when Name is
        /// null or empty. A missing entry gives the attribute default for non-string properties but
        /// "" for string properties.
        /// </summary>
        internal void Populate(Object highLevelObject)
        {
            Type t = highLevelObject.GetType();
            foreach (var pi in t.GetProperties())
                if (pi.CanRead && pi.CanWrite)
                    foreach (var attr in Attribute.GetCustomAttributes(pi))
                    {
                        var iniattr = attr as IniAttribute;
                        if (iniattr == null)
                            continue;
                        String s = Read(iniattr.Section,
                                        String.IsNullOrEmpty(iniattr.Name) ? pi.Name : iniattr.Name);
                        Object o = ConvertTo(s, pi.PropertyType, iniattr.DefaultValue);
                        pi.SetValue(highLevelObject, o, null);
                    }
        }

        /// <summary>
        /// Uses the same key rule as Populate, so both address the same entries. The values reach
        /// disk only when Save is called.
        /// </summary>
        internal void WriteBack(Object highLevelObject)
        {
            Type t = highLevelObject.GetType();
            foreach (var pi in t.GetProperties())
                if (pi.CanRead && pi.CanWrite)
                    foreach (var attr in Attribute.GetCustomAttributes(pi))
                    {
                        var iniattr = attr as IniAttribute;
                        if (iniattr == null)
                            continue;
                        Write(iniattr.Section,
                              String.IsNullOrEmpty(iniattr.Name) ? pi.Name : iniattr.Name,
                              ObjectToString(pi.GetValue(highLevelObject, null), pi.PropertyType));
                    }
        }
    }
}
