using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// INI ファイル ([セクション] と キー=値 の行) の読み書き。セクション名とキーの大文字小文字は区別しない。
    /// セクションオブジェクトの公開プロパティ (読み書き可能で文字列か数値など文字列から変換できる型) を、
    /// 同じ名前のキーと対応させる。
    /// </summary>
    public static class IniFileHelper
    {
        /// <summary>
        /// section の各プロパティに、ファイルの sectionName セクションにある同名キーの値を入れる。
        /// キーがない、または変換できない値のプロパティはそのまま。
        /// </summary>
        public static void ParseFromIni(object section, string sectionName, string filePath)
        {
            var values = ReadSection(File.ReadAllLines(filePath), sectionName);
            foreach (var property in GetProperties(section))
            {
                if (values.TryGetValue(property.Name, out var text))
                {
                    try
                    {
                        property.SetValue(section, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(text));
                    }
                    catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex.InnerException is FormatException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// section の各プロパティの値を、ファイルの sectionName セクションに書く。
        /// ほかのセクションとキー、行の順序はそのまま残し、ないキーはセクションの末尾に、ないセクションはファイルの末尾に足す。
        /// </summary>
        public static void ExportToIni(object section, string sectionName, string filePath)
        {
            var lines = new List<string>(File.Exists(filePath) ? File.ReadAllLines(filePath) : new string[0]);
            foreach (var property in GetProperties(section))
            {
                var value = property.GetValue(section);
                var text = value == null ? string.Empty : TypeDescriptor.GetConverter(property.PropertyType).ConvertToInvariantString(value);
                SetValue(lines, sectionName, property.Name, text);
            }
            File.WriteAllLines(filePath, lines);
        }

        /// <summary>
        /// キーの値を返す。ファイル、セクションまたはキーがなければ defaultValue。
        /// </summary>
        public static string GetString(string filePath, string sectionName, string key, string defaultValue)
        {
            if (!File.Exists(filePath))
            {
                return defaultValue;
            }
            return ReadSection(File.ReadAllLines(filePath), sectionName).TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// キーの値を整数として返す。ないか整数でなければ defaultValue。
        /// </summary>
        public static int GetInt(string filePath, string sectionName, string key, int defaultValue)
        {
            var text = GetString(filePath, sectionName, key, null);
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
        }

        private static IEnumerable<PropertyInfo> GetProperties(object section)
        {
            foreach (var property in section.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 &&
                    TypeDescriptor.GetConverter(property.PropertyType).CanConvertFrom(typeof(string)))
                {
                    yield return property;
                }
            }
        }

        private static Dictionary<string, string> ReadSection(IEnumerable<string> lines, string sectionName)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var inSection = false;
            foreach (var line in lines)
            {
                if (TryGetSectionName(line, out var name))
                {
                    inSection = string.Equals(name, sectionName, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && TryGetKeyValue(line, out var key, out var value) && !values.ContainsKey(key))
                {
                    values.Add(key, value);
                }
            }
            return values;
        }

        private static void SetValue(List<string> lines, string sectionName, string key, string value)
        {
            var sectionStart = -1;
            var insertAt = lines.Count;
            for (var i = 0; i < lines.Count; i++)
            {
                if (TryGetSectionName(lines[i], out var name))
                {
                    if (sectionStart >= 0)
                    {
                        break;
                    }
                    if (string.Equals(name, sectionName, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionStart = i;
                        insertAt = i + 1;
                    }
                }
                else if (sectionStart >= 0)
                {
                    if (TryGetKeyValue(lines[i], out var lineKey, out _) && string.Equals(lineKey, key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = key + "=" + value;
                        return;
                    }
                    if (lines[i].Trim().Length > 0)
                    {
                        insertAt = i + 1;
                    }
                }
            }
            if (sectionStart < 0)
            {
                lines.Add("[" + sectionName + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, key + "=" + value);
        }

        private static bool TryGetSectionName(string line, out string name)
        {
            var trimmed = line.Trim();
            if (trimmed.Length >= 2 && trimmed[0] == '[' && trimmed[trimmed.Length - 1] == ']')
            {
                name = trimmed.Substring(1, trimmed.Length - 2).Trim();
                return true;
            }
            name = null;
            return false;
        }

        private static bool TryGetKeyValue(string line, out string key, out string value)
        {
            var trimmed = line.Trim();
            var separator = trimmed.IndexOf('=');
            if (separator <= 0 || trimmed[0] == ';')
            {
                key = value = null;
                return false;
            }
            key = trimmed.Substring(0, separator).Trim();
            value = trimmed.Substring(separator + 1).Trim();
            return true;
        }
    }

    /// <summary>
    /// INI ファイルの 1 セクションを表すクラスの基底。セクション名はクラス名。
    /// </summary>
    public abstract class IniSectionBase
    {
        /// <summary>
        /// ファイルのこのセクションから、各プロパティの値を読み込む。
        /// </summary>
        public void ParseIniFile(string filePath)
        {
            IniFileHelper.ParseFromIni(this, GetType().Name, filePath);
        }
    }
}
