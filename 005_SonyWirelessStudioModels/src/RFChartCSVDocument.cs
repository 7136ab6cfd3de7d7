/*
 * Reads and writes a sectioned CSV text file: a version header, then four tagged elements in a
 * fixed order (Data, Alert, Mark, Mark all). Each element is a tag line, a column header line, its
 * item lines and a blank line. Write lays out the whole file. The Read methods find an element's
 * tag line by scanning raw bytes in the stream, then read lines until the next element's tag.
 * Append rewrites the file in place after its last sample, using a cached copy of the file's bytes
 * to find where the Alert element starts. The nested StreamHelper does byte-level, line-aware
 * seeking over CRLF, LF and lone CR line endings.
 */
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Sony.WirelessStudio.Models
{
    static class RFChartCSVDocument
    {
        public const char FieldSeparator = ',';

        /// <summary>
        /// A tag is matched only when it fills a whole line, since its line must have exactly the
        /// tag's byte length; so "Mark" never matches the "Mark all" line.
        /// </summary>
        public const string DataElementTag = "Data";
        public const string AlertElementTag = "Alert";
        public const string MarkElementTag = "Mark";
        public const string MarkallElementTag = "Mark all";

        /// <summary>
        /// Written after the Data tag; readers skip this line by its position, never by its
        /// content.
        /// </summary>
        const string DataElementHeader = "Time,Enabled/Disabled,RF-a_ave,RF-a_max,RF-a_min,RF-b_ave,RF-b_max,RF-b_min,RF-diver_ave,RF-diver_max,RF-diver_min,RF-c_ave,RF-c_max,RF-c_min,RF-d_ave,RF-d_max,RF-d_min,QL,AF,Battery,RF Remote";
        const string AlertElementHeader = "Time,Alert code,Alert text";
        const string MarkElementHeader = "Time,msec,Number,Enabled/Disabled,Text";

        /// <summary>
        /// Used for writing, for reading lines, and for turning tags into the byte patterns
        /// searched for in the stream; each access calls Encoding.GetEncoding(932).
        /// </summary>
        public static Encoding DefaultEncoding { get { return Encoding.GetEncoding(932); } }

        /// <summary>
        /// Version written into every file header, shared by all callers in the process; it stays
        /// 0.0 until SetVersion is called.
        /// </summary>
        static byte _latestDocVerMajor = 0;
        static byte _latestDocVerMinor = 0;

        static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The Data search runs forward from wherever the stream currently sits, so finding the
        /// first Data element needs the stream at its start.
        /// </summary>
        public static IEnumerable<string> ReadSamples(Stream stream)
        {
            return ReadElement(stream, DefaultEncoding, DataElementTag, AlertElementTag);
        }

        public static IEnumerable<string> ReadAlerts(Stream stream)
        {
            // Searching from the end walks backward and finds the last line holding exactly the
            // tag.
            return ReadElement(stream, DefaultEncoding, AlertElementTag, MarkElementTag, true);
        }

        public static IEnumerable<string> ReadMarks(Stream stream)
        {
            return ReadElement(stream, DefaultEncoding, MarkElementTag, MarkallElementTag, true);
        }

        public static IEnumerable<string> ReadMarkAlls(Stream stream)
        {
            // With a null next tag, no line ever equals it, so reading continues to the end of the
            // stream.
            return ReadElement(stream, DefaultEncoding, MarkallElementTag, null, true);
        }

        /// <summary>
        /// This is an iterator, so no seeking happens until enumeration starts, and enumeration
        /// moves the shared stream's position; one enumeration should finish before another starts
        /// on the same stream.
        /// </summary>
        static IEnumerable<string> ReadElement(Stream stream, Encoding encoding, string tag, string nextTag, bool searchTagFromEnd = false)
        {
            if (searchTagFromEnd)
            {
                stream.Seek(0, SeekOrigin.End);
            }
            // SeekToStartOfElement returns stream.Length when the tag is absent; otherwise it
            // leaves the stream at the start of the line after the tag.
            if (SeekToStartOfElement(stream, encoding, tag, searchTagFromEnd) == stream.Length)
            {
                yield break;
            }
            // leaveOpen keeps the caller's stream open; because the reader buffers ahead, the
            // stream position afterwards can be past the last line yielded.
            using (var reader = new StreamReader(stream, encoding, true, 512, true))
            {
                // The first line after the tag is the column header and is discarded; if it is
                // already the next tag, the element has no header and nothing is yielded.
                if (reader.ReadLine() == nextTag)
                {
                    yield break;
                }
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // The untrimmed line is compared, so a tag line must match exactly; the blank
                    // separator before the next tag trims to empty and is skipped.
                    if (line == nextTag)
                    {
                        yield break;
                    }
                    line = line.Trim();
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        yield return line;
                    }
                }
            }
        }

        /// <summary>
        /// Walks back from the last Alert tag to the line above the blank separator. For
        /// "...s9\r\n\r\nAlert", starting at 'A', the first SeekToPreviousEndOfLine lands on the
        /// blank line's CR, the second on the CR ending "s9", and SeekToStartOfLine on 's'.
        /// </summary>
        public static string ReadLastSample(Stream stream)
        {
            try
            {
                stream.Seek(0, SeekOrigin.End);
                var pos = SeekToTag(stream, DefaultEncoding, AlertElementTag, true);
                if (pos == stream.Length)
                {
                    return null;
                }
                stream.Seek(pos, SeekOrigin.Begin);
                StreamHelper.SeekToPreviousEndOfLine(stream);
                StreamHelper.SeekToPreviousEndOfLine(stream);
                StreamHelper.SeekToStartOfLine(stream);
                using (var reader = new StreamReader(stream, DefaultEncoding, true, 512, true))
                {
                    return reader.ReadLine();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Creates the file or overwrites it from the start.
        /// </summary>
        public static void Write(string path, IEnumerable<string> samples, IEnumerable<string> alerts, IEnumerable<string> marks, IEnumerable<string> markalls)
        {
            using (var writer = new StreamWriter(path, false, DefaultEncoding))
            {
                Write(writer, samples, alerts, marks, markalls);
            }
        }

        /// <summary>
        /// Sections must come in this order because each reader stops at the following tag; the
        /// blank line after each section is what ReadLastSample and Append step over when moving
        /// back from the Alert tag.
        /// </summary>
        public static void Write(TextWriter writer, IEnumerable<string> samples, IEnumerable<string> alerts, IEnumerable<string> marks, IEnumerable<string> markalls)
        {
            WriteFileHeader(writer);
            writer.WriteLine();

            WriteElement(writer, DataElementTag, DataElementHeader, samples);
            writer.WriteLine();
            WriteElement(writer, AlertElementTag, AlertElementHeader, alerts);
            writer.WriteLine();
            WriteElement(writer, MarkElementTag, MarkElementHeader, marks);
            writer.WriteLine();
            // Mark all reuses the Mark column header.
            WriteElement(writer, MarkallElementTag, MarkElementHeader, markalls);
            writer.WriteLine();
        }

        /// <summary>
        /// After SetVersion(1, 2), this writes "Version" then "1.2".
        /// </summary>
        static void WriteFileHeader(TextWriter writer)
        {
            writer.WriteLine("Version");
            writer.WriteLine(String.Format("{0}.{1}", _latestDocVerMajor, _latestDocVerMinor));
        }

        static void WriteElement(TextWriter writer, string tag, string header, IEnumerable<string> items = null)
        {
            writer.WriteLine(tag);
            writer.WriteLine(header);
            // A null list still writes the tag and header, giving an empty element that readers
            // return as no items.
            if (items != null)
            {
                foreach (var item in items)
                {
                    writer.WriteLine(item);
                }
            }
        }

        /// <summary>
        /// Precondition: cachedCSVStream holds the same bytes as the file, though only the lengths
        /// are compared. Samples are added after the existing ones, but the Alert, Mark and Mark
        /// all elements are rewritten whole, so complete lists must be passed. Returns false
        /// without writing when the lengths differ or no Alert tag is found.
        /// </summary>
        public static bool Append(string path, Stream cachedCSVStream, IEnumerable<string> samplesToAppend, IEnumerable<string> alerts, IEnumerable<string> marks, IEnumerable<string> markalls)
        {
            // A missing file is created empty; it passes the length check only against an empty
            // cache, and then the tag search fails.
            using (var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                if (stream.Length != cachedCSVStream.Length)
                {
                    Log.Error("Stream lengthes not equal. '" + path + "'");
                    return false;
                }
                cachedCSVStream.Seek(0, SeekOrigin.End);
                // The tag is located in the cached bytes and that offset is applied to the file,
                // which relies on both holding identical content.
                var pos = SeekToTag(cachedCSVStream, DefaultEncoding, AlertElementTag, true);
                if (pos == stream.Length)
                {
                    Log.Error("Seeking alert tag failed. '" + path + "'");
                    return false;
                }
                stream.Seek(pos, SeekOrigin.Begin);
                // SeekToPreviousEndOfLine lands on the blank separator's terminator and
                // SeekToStartOfLine moves to that blank line's start, just after the last sample's
                // line ending. Truncating there drops the separator and every element from Alert
                // on.
                StreamHelper.SeekToPreviousEndOfLine(stream);
                StreamHelper.SeekToStartOfLine(stream);
                stream.SetLength(stream.Position);
                // leaveOpen lets the outer using close the FileStream, and disposing the writer
                // first flushes the text into it.
                using (var writer = new StreamWriter(stream, DefaultEncoding, 512, true))
                {
                    if (samplesToAppend != null)
                    {
                        foreach (var sample in samplesToAppend)
                        {
                            writer.WriteLine(sample);
                        }
                    }
                    writer.WriteLine();
                    WriteElement(writer, AlertElementTag, AlertElementHeader, alerts);
                    writer.WriteLine();
                    WriteElement(writer, MarkElementTag, MarkElementHeader, marks);
                    writer.WriteLine();
                    WriteElement(writer, MarkallElementTag, MarkElementHeader, markalls);
                    writer.WriteLine();
                }
                return true;
            }
        }

        static long SeekToStartOfElement(Stream stream, Encoding encoding, string tag, bool searchInReverse)
        {
            return SeekToStartOfElement(stream, encoding.GetBytes(tag), searchInReverse);
        }

        /// <summary>
        /// Returns stream.Length or more when the tag is absent; otherwise returns the start of the
        /// line after the tag.
        /// </summary>
        static long SeekToStartOfElement(Stream stream, byte[] tagBytes, bool searchInReverse)
        {
            var pos = SeekToTag(stream, tagBytes, searchInReverse);
            if (pos >= stream.Length)
            {
                return pos;
            }
            return StreamHelper.SeekToNextLine(stream);
        }

        static long SeekToTag(Stream stream, Encoding encoding, string tag, bool searchInReverse)
        {
            return SeekToTag(stream, encoding.GetBytes(tag), searchInReverse);
        }

        /// <summary>
        /// Each byte match is a candidate, accepted only if it starts a line whose content is
        /// exactly the tag's length. Otherwise the search resumes one byte past it (forward) or one
        /// byte before it (reverse). On success the stream sits at the tag; on failure
        /// stream.Length is returned.
        /// </summary>
        static long SeekToTag(Stream stream, byte[] tagBytes, bool searchInReverse)
        {
            long pos;
            while (true)
            {
                if (searchInReverse)
                {
                    pos = StreamHelper.SeekToBytesInReverse(stream, tagBytes);
                }
                else
                {
                    pos = StreamHelper.SeekToBytes(stream, tagBytes);
                }
                if (stream.Length <= pos || IsInLineForTag(stream, tagBytes.Length))
                {
                    break;
                }

                if (searchInReverse)
                {
                    // A rejected candidate at offset 0 leaves nothing earlier to search, so the
                    // result is reported as not found by returning the end.
                    if (pos == 0)
                    {
                        pos = stream.Seek(0, SeekOrigin.End);
                        break;
                    }
                    stream.Seek(pos - 1, SeekOrigin.Begin);
                }
                else
                {
                    stream.Seek(pos + 1, SeekOrigin.Begin);
                }
            }
            return pos;
        }

        /// <summary>
        /// Leaves the stream at the candidate's start whichever way it returns, so SeekToTag's
        /// returned offset stays valid.
        /// </summary>
        static bool IsInLineForTag(Stream stream, long tagLength)
        {
            if (IsInStartOfLine(stream))
            {
                var initialPos = stream.Position;
                var endOfLinePos = StreamHelper.SeekToEndOfLine(stream);
                stream.Seek(initialPos, SeekOrigin.Begin);
                return endOfLinePos - initialPos == tagLength;
            }
            return false;
        }

        static bool IsInStartOfLine(Stream stream)
        {
            if (stream.Position == 0)
            {
                return true;
            }
            // Stepping back one byte and reading it checks the preceding byte and restores the
            // position; a lone CR counts as a line ending too.
            stream.Seek(-1, SeekOrigin.Current);
            var readByte = stream.ReadByte();
            if ((byte)readByte == CharCode.LF || (byte)readByte == CharCode.CR)
            {
                return true;
            }
            return false;
        }

        internal static class StreamHelper
        {
            /// <summary>
            /// Tries every offset from the current position: reads the first byte, compares the
            /// rest, and on a mismatch rewinds to the next offset. An empty pattern or no match
            /// returns the stream end.
            /// </summary>
            public static long SeekToBytes(Stream stream, byte[] bytes)
            {
                if (bytes.Length == 0)
                {
                    return stream.Seek(0, SeekOrigin.End);
                }
                var offset = stream.Position;
                int readByte;
                while ((readByte = stream.ReadByte()) != -1)
                {
                    if ((byte)readByte == bytes[0] && StreamHelper.SequenceEquals(stream, bytes, 1, bytes.Length - 1))
                    {
                        return stream.Seek(offset, SeekOrigin.Begin);
                    }
                    else
                    {
                        offset++;
                        stream.Seek(offset, SeekOrigin.Begin);
                    }
                }
                return stream.Position;
            }

            public static long SeekToBytesInReverse(Stream stream, byte[] bytes)
            {
                if (bytes.Length == 0)
                {
                    return stream.Seek(0, SeekOrigin.End);
                }
                // Starting at most Length minus tag length keeps the tag's tail from reading past
                // the end; a stream shorter than the tag gives a negative offset and is reported
                // as not found.
                var offset = Math.Min(stream.Position, stream.Length - bytes.Length);
                if (offset < 0)
                {
                    return stream.Seek(0, SeekOrigin.End);
                }
                // Moves to the first offset to try; at the stream end this is Length minus the tag
                // length.
                if (offset != stream.Position)
                {
                    stream.Seek(offset - stream.Position, SeekOrigin.Current);
                }
                int readByte;
                while ((readByte = stream.ReadByte()) != -1)
                {
                    if ((byte)readByte == bytes[0] && StreamHelper.SequenceEquals(stream, bytes, 1, bytes.Length - 1))
                    {
                        return stream.Seek(offset, SeekOrigin.Begin);
                    }
                    // relativePos counts the bytes this attempt read (1 up to the tag length), so
                    // seeking back by one more lands on the new offset. For a 4-byte tag tried at
                    // 16 that fails on its second byte, the position is 18, relativePos is 2, and
                    // the seek of -3 reaches 15.
                    var relativePos = stream.Position - offset;
                    offset--;
                    if (offset < 0)
                    {
                        break;
                    }
                    var backOffset = -relativePos - 1;
                    stream.Seek(backOffset, SeekOrigin.Current);
                }
                return stream.Seek(0, SeekOrigin.End);
            }

            /// <summary>
            /// Returns the start of the next line: just after an LF, or after a lone CR, where the
            /// byte following the CR is un-read. For CRLF the LF test fires first.
            /// </summary>
            public static long SeekToNextLine(Stream stream)
            {
                bool crFound = false;
                int readByte;
                while ((readByte = stream.ReadByte()) != -1)
                {
                    if ((byte)readByte == CharCode.LF)
                    {
                        return stream.Position;
                    }
                    if (crFound)
                    {
                        return stream.Seek(-1, SeekOrigin.Current);
                    }
                    if ((byte)readByte == CharCode.CR)
                    {
                        crFound = true;
                    }
                }
                return stream.Position;
            }

            /// <summary>
            /// Scans backward one byte per loop (read, then seek -2) until the byte read is CR or
            /// LF, leaving the position just after it. In "ab\ncd" from offset 4, it steps to 3,
            /// reads 'c', moves to 2, reads LF and returns 3.
            /// </summary>
            public static long SeekToStartOfLine(Stream stream)
            {
                if (stream.Position == 0)
                {
                    return 0;
                }
                // A position on the LF of a CRLF is moved to its CR, so it counts as the end of
                // that line rather than the start of the next.
                SeekToCROfCRLF(stream);
                stream.Seek(-1, SeekOrigin.Current);
                if (stream.Position == 0)
                {
                    return 0;
                }
                int readByte;
                while ((readByte = stream.ReadByte()) != -1)
                {
                    if ((byte)readByte == CharCode.CR || (byte)readByte == CharCode.LF)
                    {
                        break;
                    }
                    else if (stream.Position == 1)
                    {
                        stream.Seek(-1, SeekOrigin.Current);
                        break;
                    }
                    else
                    {
                        stream.Seek(-2, SeekOrigin.Current);
                    }
                }
                return stream.Position;
            }

            /// <summary>
            /// Returns the offset of the first terminator byte, or Length at EOF; from the start of
            /// "Mark\r\n" it returns 4, the length IsInLineForTag compares against.
            /// </summary>
            public static long SeekToEndOfLine(Stream stream)
            {
                bool crFound = false;
                int readByte;
                while ((readByte = stream.ReadByte()) != -1 /*-1 means EOF*/)
                {
                    if ((byte)readByte == CharCode.LF) return stream.Seek(crFound ? -2 : -1, SeekOrigin.Current);
                    if (crFound) return stream.Seek(-2, SeekOrigin.Current);
                    if ((byte)readByte == CharCode.CR) crFound = true;
                }
                return stream.Position;
            }

            /// <summary>
            /// Returns the offset where the previous line's terminator starts (its CR, or a bare
            /// LF), or 0 when no earlier terminator exists.
            /// </summary>
            public static long SeekToPreviousEndOfLine(Stream stream)
            {
                if (stream.Position == 0)
                {
                    return 0;
                }
                SeekToCROfCRLF(stream);
                stream.Seek(-1, SeekOrigin.Current);
                if (stream.Position == 0)
                {
                    return 0;
                }
                bool lfFound = false;
                int readByte;
                while ((readByte = stream.ReadByte()) != -1 /*-1 means EOF*/)
                {
                    if ((byte)readByte == CharCode.CR)
                    {
                        stream.Seek(-1, SeekOrigin.Current);
                        break;
                    }
                    // An LF whose preceding byte is not CR is a bare terminator; after reading
                    // that byte the position is on the LF.
                    if (lfFound)
                    {
                        break;
                    }
                    if ((byte)readByte == CharCode.LF)
                    {
                        lfFound = true;
                    }
                    if (stream.Position == 1)
                    {
                        stream.Seek(-1, SeekOrigin.Current);
                        break;
                    }
                    stream.Seek(-2, SeekOrigin.Current);
                }
                return stream.Position;
            }

            /// <summary>
            /// Moves from the LF of a CRLF back to its CR; any other position is left unchanged.
            /// </summary>
            public static long SeekToCROfCRLF(Stream stream)
            {
                if (stream.Position == 0)
                {
                    return 0;
                }
                if (stream.Position < stream.Length)
                {
                    var readByte = stream.ReadByte();
                    stream.Seek(-1, SeekOrigin.Current);
                    if ((byte)readByte == CharCode.LF)
                    {
                        stream.Seek(-1, SeekOrigin.Current);
                        if ((byte)stream.ReadByte() == CharCode.CR)
                        {
                            stream.Seek(-1, SeekOrigin.Current);
                        }
                    }
                }
                return stream.Position;
            }

            /// <summary>
            /// Advances the stream over each byte read and stops at the first mismatch; callers
            /// reposition afterwards. Past the end, ReadByte's -1 casts to 0xFF.
            /// </summary>
            public static bool SequenceEquals(Stream stream, byte[] bytes, int offset, int count)
            {
                for (int i = 0; i < count; i++)
                {
                    if ((byte)stream.ReadByte() != bytes[offset + i])
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal static class CharCode
        {
            public const byte CR = 0x0D;
            public const byte LF = 0x0A;
        }

        /// <summary>
        /// Affects only files written after this call, by every caller in the process.
        /// </summary>
        public static void SetVersion(byte majorVersion, byte minorVersion)
        {
            _latestDocVerMajor = majorVersion;
            _latestDocVerMinor = minorVersion;
        }
    }
}
