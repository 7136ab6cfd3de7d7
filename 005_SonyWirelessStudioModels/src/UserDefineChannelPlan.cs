/*
 * Reads a user channel plan as text with one frequency per line, strips everything from '#' onward
 * and surrounding whitespace, skips blank lines and parses each remaining line as a float.
 * Repeated values are dropped unless distinct is false, and at most maxCount values are returned,
 * 300,000 by default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// ユーザーのチャンネルプランを表現するクラス。
    /// </summary>
    /// <remarks>
    /// ユーザーチャンネルプランファイルは、半角数字の改行で構成される。
    /// ユーザーチャンネルプランファイルの数量は、最大300,000読み取る。
    /// </remarks>
    internal static class UserDefineChannelPlan
    {
        private const int ReadMaxCount = 300000;

        public static IEnumerable<float> Parse(string filePath, bool distinct = true, int maxCount = ReadMaxCount)
        {
            using (var fs = new StreamReader(filePath))
            {
                // ToArray reads every value before the using block closes the stream; returning
                // the lazy sequence would read from a closed reader.
                return Parse(fs, distinct, maxCount).ToArray();
            }
        }

        public static IEnumerable<float> Parse(TextReader reader, bool distinct = true, int maxCount = ReadMaxCount)
        {
            var readCount = 0;
            List<float> readFrequencies = null;

            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Comments go first, then whitespace, so a line like "  # note" becomes empty and
                // is skipped.
                var trimmedLine = RemoveComment(line).Trim();
                if (trimmedLine == String.Empty) { continue; }

                var frequency = trimmedLine.ParseFloat();
                if (distinct)
                {
                    if (readFrequencies == null)
                    {
                        readFrequencies = new List<float>();
                    }
                    // Duplicates are skipped before counting, so they never use up maxCount.
                    if (readFrequencies.Contains(frequency))
                    {
                        continue;
                    }

                    readFrequencies.Add(frequency);
                }

                // The count is raised before the check: with maxCount 3, the fourth distinct value
                // makes it 4 and ends reading, so exactly 3 values are yielded; maxCount 0 yields
                // none.
                if (++readCount > maxCount) { break; }
                yield return frequency;
            }
        }

        /// <summary>   コメント行を削除する。 </summary>
        /// <param name="line">入力行。</param>
        /// <returns>
        /// 行内に#が存在する場合、#以下の文字を除去した行を返却する。
        /// </returns>
        public static string RemoveComment(string line)
        {
            // Only the first '#' matters; everything after it is dropped.
            var index = line.IndexOf('#');
            if (index == -1) { return line; }

            // "470.125 # lead" becomes "470.125 " and a line starting with '#' becomes empty; the
            // caller trims the remaining spaces.
            return index == 0 ? String.Empty : line.Substring(0, index);
        }

    }
}
