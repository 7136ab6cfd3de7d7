/*
 * Writes the samples, alerts and marks of a chart content to a CSV file. The file is either
 * created anew through a temporary file that then replaces the target, or appended to. Before any
 * write, the target name is passed through rotation: when the newest numbered file for the same
 * base name has reached the configured size, the next sequence number is used, and the oldest
 * generations beyond the configured count are deleted. Appending resumes just past the last sample
 * row already in the file and keeps earlier marks. File errors are logged and reported as false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sony.WirelessStudio.Models.Internal;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using IRFChartMark = Sony.WirelessStudio.Models.Internal.IRFChartMark;
using IRFChartContent = Sony.WirelessStudio.Models.Internal.IRFChartContent;
using IRFChartAlert = Sony.WirelessStudio.Models.Internal.IRFChartAlert;

namespace Sony.WirelessStudio.Models
{
	/// <summary>スペクトラムのデータを CSV ファイルに出力するエクスポータです。</summary>
	class RFChartCSVExporter
	{
		#region Static Methods

		/// <summary>
		/// 指定したデータを、指定した CSV ファイルに新規に出力します。
		/// </summary>
		public static bool Export(
			IRFChartContent content, string filePath,
			int? sampleCount = null)
		{
			if (content == null)
				throw new ArgumentNullException(nameof(content));
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));

			// Caps the requested count at what the content holds. For example, with 100 samples, a
			// count of 40 gives 40, a count of 500 gives 100, and null gives 100. A negative count
			// passes through Min and is rejected by the overload below.
			var numSamples =
				!sampleCount.HasValue
					? content.NumberOfSamples
					: Math.Min(content.NumberOfSamples, sampleCount.Value);

			// With appendOnExist false the file is always rewritten, but rotation still applies.
			return Export(content, filePath, false, numSamples);
		}

		/// <summary>
		/// 指定したデータを、指定した CSV ファイルに出力します。
		/// 内容が null でなく、かつ指定したファイルが存在している場合、そして、
		/// appendOnExist が true のときは、既存のファイルに追記します。
		/// </summary>
		public static bool Export(
			IRFChartContent content, string filePath,
			bool appendOnExist, int sampleCount)
		{
			if (content == null)
				throw new ArgumentNullException(nameof(content));
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));
			if (sampleCount < 0)
				throw new ArgumentOutOfRangeException(nameof(sampleCount));

			var firstSampleTime_ = content.FirstSampleTime;
			// Without a first sample time there is no time base for the rows, so this returns
			// before the disk is touched.
			if (!firstSampleTime_.HasValue)
			{
				Log.Error("FirstSampleTime is null.");
				return false;
			}
			var startTime = firstSampleTime_.Value;

			try
			{
				// ディレクトリがなかったら作成
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));

				// ファイルのローテートを行う
				filePath = RotateCSVFileIfNecessary(filePath);

				// ファイルの有無
				var existsFile = File.Exists(filePath);

				// 出力の終了時間
				var endTime = startTime.AddDuration(sampleCount);

				// 既存 CSV ドキュメント
				byte[] docBytes = null;
				// 既存 CSV の最後のサンプルの終了時間 (なければ null)
				RFChartTime? lastRecordedEndTime = null;
				// 追記するかどうか
				if (existsFile && appendOnExist)
				{
					// The whole file is held in memory so that separate read-only streams can scan
					// it for the last sample and then for alerts and marks.
					docBytes = File.ReadAllBytes(filePath);
					using (var inputStream = new MemoryStream(docBytes,
						writable: false))
					{
						var lastRecordedRec =
							RFChartCSVDocument.ReadLastSample(inputStream);
						if (null != lastRecordedRec)
						{
							var lastRecordedTime =
								GetSampleTimeFromCSVRecord(lastRecordedRec);
							if (lastRecordedTime.HasValue)
							{
								var rfcTime = new RFChartTime(
									lastRecordedTime.Value);
								// The resume point is one AddDuration step past the last recorded
								// row's time, so that row is not written twice.
								lastRecordedEndTime = rfcTime.AddDuration(1);
							}
						}
					}
				}

				// If the existing file has no parsable sample row, lastRecordedEndTime stays null
				// and the else branch rewrites the file even when appending was asked for.
				if (appendOnExist && lastRecordedEndTime.HasValue)
				{
					// 追記の場合
					using (var inputStream = new MemoryStream(docBytes,
						writable: false))
					{
						// 前に記録が途切れていると、指定した開始時間からではなく、
						// 前の記録の終了時間の直後から出力する。
						var courseStartTime = startTime < lastRecordedEndTime.Value
							? lastRecordedEndTime.Value : startTime;
						// When startTime lies at or after the recorded end, courseStartTime equals
						// startTime, the difference is zero, and samples are taken from the first
						// one.
						var courseSampleStartIndex =
							(courseStartTime - firstSampleTime_.Value).Duration();
						// If the recorded rows already reach endTime, no sample rows are appended,
						// but alerts and marks are still passed to Append.
						var courseSampleCount =
							endTime < courseStartTime ? 0 :
							(endTime - courseStartTime).Duration();
						// アラート、印を読みだす
						var recordedAlertRecs =
							RFChartCSVDocument.ReadAlerts(inputStream);
						var recordedMarkRecs =
							RFChartCSVDocument.ReadMarks(inputStream);
						// Recorded alerts are kept as they are, and new alerts from the resume
						// time onward follow them. Recorded marks are kept only when dated before
						// startTime (not courseStartTime); the content's marks in [startTime,
						// endTime) follow them.
						var recordedMarkAllRecs =
							RFChartCSVDocument.ReadMarkAlls(inputStream);
						// 追記
						RFChartCSVDocument.Append(
							filePath, inputStream,
							ToCSV(EnumerateSamples(content,
								courseSampleStartIndex, courseSampleCount),
								courseStartTime.DateTime),
							recordedAlertRecs.Concat(ToCSV(EnumerateAlerts(content,
								courseStartTime.DateTime, endTime.DateTime))),
							EnumerateMarks(content, RFChartMarkType.Normal,
								recordedMarkRecs, startTime.DateTime, endTime.DateTime),
							EnumerateMarks(content, RFChartMarkType.MarkAll,
								recordedMarkAllRecs, startTime.DateTime, endTime.DateTime));
					}
				}
				else
				{
					docBytes = null;

					// 新規作成
					var tempPath = MakeTempFilePath(filePath);
					// Writing into the dot-prefixed temporary file leaves the existing target
					// untouched if writing fails.
					RFChartCSVDocument.Write(
						tempPath,
						ToCSV(EnumerateSamples(content, 0, sampleCount), startTime.DateTime),
						ToCSV(EnumerateAlerts(content, startTime.DateTime, endTime.DateTime)),
						EnumerateMarks(content, RFChartMarkType.Normal,
							startTime.DateTime, endTime.DateTime).Select(x => ToCSV(x)),
						EnumerateMarks(content, RFChartMarkType.MarkAll,
							startTime.DateTime, endTime.DateTime).Select(x => ToCSV(x)));

					// 一時ファイルで置き換える
					var backupPath = MakeBackupFilePath(filePath);
					// File.Replace swaps the temp file in and keeps the old file as .bak, which is
					// then removed. Move is used when there was no target.
					if (existsFile)
						File.Replace(tempPath, filePath, backupPath);
					else
						File.Move(tempPath, filePath);
					if (File.Exists(backupPath))
						File.Delete(backupPath);
				}
			}
			catch (Exception e)
			{
				// ファイルアクセス時の例外は捨てる
				Log.Error(e.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Stops at the first index the content cannot supply, so it may yield fewer than count
		/// samples. A count of 0 yields none.
		/// </summary>
		private static IEnumerable<RFChartSample> EnumerateSamples(
			IRFChartContent content, int startIndex, int count)
		{
			var endIndex = startIndex + count;
			for (var i = startIndex; i < endIndex; ++i)
			{
				var sample = content.TryToGetSampleAt(i);
				if (!sample.HasValue)
					break;
				yield return sample.Value;
			}
		}

		/// <summary>
		/// The index restarts at 0 on every call, so the first row is stamped exactly startTime. In
		/// the append path that is the resume time.
		/// </summary>
		private static IEnumerable<string> ToCSV(
			IEnumerable<RFChartSample> samples, DateTime startTime)
		{
			int index = 0;
			foreach (var sample in samples)
			{
				yield return ToCSV(sample, index, startTime);
				index++;
			}
		}

		private static string ToCSV(
			RFChartSample sample, int index, DateTime startTime)
		{
			var writer = new StringWriter();
			ToCSV(writer, sample, index, startTime);
			return writer.ToString();
		}

		/// <summary>
		/// Writes 21 columns: time, flag, the average/max/min triples for A, B, diversity, C and
		/// branch D, then QL level, AF, battery and remote. The DateTime uses the writer's culture,
		/// and GetSampleTimeFromCSVRecord parses it back with DateTime.TryParse.
		/// </summary>
		private static void ToCSV(
			TextWriter writer,
			RFChartSample sample, int index, DateTime startTime)
		{
			// 時刻は開始時刻に標本のインデックス (秒) を加算した時刻として出力する
			writer.Write(startTime.AddSeconds(index));
			writer.Write(',');
			// フラグ
			writer.Write((int)sample.Flag);
			writer.Write(',');
			// RF(A)
			ToCSV(writer, sample.RFBranchA);
			writer.Write(',');
			// RF(B)
			ToCSV(writer, sample.RFBranchB);
			writer.Write(',');
			// RF(D)
			ToCSV(writer, sample.RFDiversity);
			writer.Write(',');
			// RF(C)
			ToCSV(writer, sample.RFBranchC);
			writer.Write(',');
			// RF(Z)
			ToCSV(writer, sample.RFBranchD);
			writer.Write(',');
			// QL
			writer.Write((int)ConvertQL(sample.QL));
			writer.Write(',');
			// AF
			writer.Write((int)sample.AFLevel);
			writer.Write(',');
			// Battery
			int batt = BatteryStatus.GetPercent(sample.BatteryStatus);
			writer.Write(batt == -1 ? 0xFF : batt); // 残量不明の場合は 0xFF
			writer.Write(',');
			// リモートレベル
			writer.Write((int)sample.RFRemote);
		}

		private static void ToCSV(TextWriter writer, RFChartRFStatistics rfstat)
		{
			writer.Write((int)rfstat.Average);
			writer.Write(',');
			writer.Write((int)rfstat.Max);
			writer.Write(',');
			writer.Write((int)rfstat.Min);
		}

		/// <summary>
		/// Maps the raw value onto levels. For example, 5040→5, 5039→4, 5000→3, 4600→2, 4000→1 and
		/// 3000→0. Anything above 5040, such as 6000, gives 255.
		/// </summary>
		public static byte ConvertQL(ushort ql)
		{
			if (ql == 5040)
				return 5;
			if (ql == 5039)
				return 4;
			if (4940 <= ql && ql <= 5038)
				return 3;
			if (4540 <= ql && ql <= 4939)
				return 2;
			if (3540 <= ql && ql <= 4539)
				return 1;
			if (ql <= 3539)
				return 0;
			return 0xFF; // 範囲外の場合は 0xFF にする。
		}

		/// <summary>
		/// Only the first field is read. A time that cannot be parsed makes Export treat the file
		/// as having no recorded end.
		/// </summary>
		static DateTime? GetSampleTimeFromCSVRecord(string sampleCSVRecord)
		{
			var fields = sampleCSVRecord.Split(',');
			DateTime result;
			if (0 < fields.Length &&
				DateTime.TryParse(fields[0], out result))
				return result;
			return null;
		}

		/// <summary>
		/// Keeps alerts in [startTime, endTime) and skips null ones. The loop breaks at the first
		/// alert at or past endTime, so any later entry is never reached.
		/// </summary>
		private static IEnumerable<IRFChartAlert> EnumerateAlerts(
			IRFChartContent content, DateTime startTime, DateTime endTime)
		{
			int count = content.NumberOfAlerts;
			for (int i = 0; i < count; ++i)
			{
				var alert = content.TryToGetAlertAt(i);
				if (alert == null)
					continue;
				var t = alert.DateTime;
				if (t < startTime)
					continue;
				if (endTime <= t)
					break;
				yield return alert;
			}
		}

		private static IEnumerable<string> ToCSV(
			IEnumerable<IRFChartAlert> alerts)
		{
			foreach (var alert in alerts)
				yield return ToCSV(alert);
		}

		private static string ToCSV(IRFChartAlert alert)
		{
			var writer = new StringWriter();
			ToCSV(writer, alert);
			return writer.ToString();
		}

		private static void ToCSV(TextWriter writer, IRFChartAlert alert)
		{
			writer.Write(alert.DateTime);
			writer.Write(',');
			// Casting the enum through byte writes its numeric value reduced to one byte.
			writer.Write((int)(byte)alert.AlertType);
			writer.Write(',');
			writer.Write(ToCSVField(alert.Description));
		}

		/// <summary>
		/// Drops recorded lines whose time cannot be parsed. For example, with startTime 10:00:00,
		/// a recorded mark at 09:59:59.500 is kept and one at 10:00:00.000 is dropped, while the
		/// content's marks in range are appended as new CSV lines.
		/// </summary>
		private static IEnumerable<string> EnumerateMarks(
			IRFChartContent content,
			RFChartMarkType type, IEnumerable<string> originalMarks,
			DateTime startTime, DateTime endTime)
		{
			return originalMarks
				.Select(x => ToCSVMarkInfo(x))
				// 印の時刻を調べて開始時刻以前のものに限りバックアップする
				.Where(x => x != null && x.Item2 < startTime)
				.Select(x => x.Item1)
				.Concat(EnumerateMarks(content, type, startTime, endTime)
					.Select(x => ToCSV(x)));
		}

		/// <summary>
		/// Marks of the other type are skipped without ending the loop. Only a matching-type mark
		/// at or after endTime stops it.
		/// </summary>
		private static IEnumerable<IRFChartMark> EnumerateMarks(
			IRFChartContent content,
			RFChartMarkType type,
			DateTime startTime, DateTime endTime)
		{
			int count = content.NumberOfMarks;
			for (int i = 0; i < count; ++i)
			{
				var mark = content.TryToGetMarkAt(i);
				if (mark == null || mark.Type != type)
					continue;
				var t = mark.DateTime;
				if (t < startTime)
					continue;
				if (endTime <= t)
					break;
				yield return mark;
			}
		}

		private static IEnumerable<string> ToCSV(
			IEnumerable<IRFChartMark> marks)
		{
			foreach (var mark in marks)
				yield return ToCSV(mark);
		}

		private static string ToCSV(IRFChartMark mark)
		{
			var writer = new StringWriter();
			ToCSV(writer, mark);
			return writer.ToString();
		}

		private static void ToCSV(TextWriter writer, IRFChartMark mark)
		{
			// The default DateTime text carries no milliseconds, so they go in a second column,
			// which TryParseTime adds back when the line is reread.
			var t = mark.DateTime;
			writer.Write(t);
			writer.Write(',');
			writer.Write(t.Millisecond);
			writer.Write(',');
			writer.Write(mark.Number);
			writer.Write(',');
			writer.Write(mark.IsEnabled ? 1 : 0);
			writer.Write(',');
			writer.Write(ToCSVField(mark.Description));
		}

		/// <summary>
		/// Returns null for lines with fewer than two fields or an unreadable time, and the caller
		/// then discards them.
		/// </summary>
		private static Tuple<string, DateTime> ToCSVMarkInfo(string csvRecord)
		{
			var fields = csvRecord.Split(',');
			if (fields.Length < 2)
				return null;
			DateTime t;
			if (!TryParseTime(fields[0], fields[1], out t))
				return null;
			return Tuple.Create(csvRecord, t);
		}

		/// <summary>
		/// Lists the file names in the target directory, deletes the generations judged obsolete,
		/// and returns the full path to write to.
		/// </summary>
		static string RotateCSVFileIfNecessary(string filePath)
		{
			var directory = Path.GetDirectoryName(filePath);
			var origName = Path.GetFileName(filePath);
			var dirName = RotateCSVFileIfNecessary(directory, origName,
				Directory.GetFiles(directory).Select(x => Path.GetFileName(x)), 
				out string[] obsoleteFiles);
			foreach (var f in obsoleteFiles)
				File.Delete(Path.Combine(directory, f));

			return Path.Combine(directory, dirName);
		}

		/// <summary>
		/// For example, with day.csv, day_1.csv and day_2.csv, the entries sort as 0, 1, 2. If
		/// day_2.csv is at least the max length (default 2097152), seq becomes 3 and entryCount 4.
		/// With a generation limit of 3, one file (day.csv) is deleted and day_3.csv is returned.
		/// Below the max length, day_2.csv is returned. With no matching file, the original name is
		/// returned.
		/// </summary>
		static string RotateCSVFileIfNecessary(
			string directory, string origFileName,
			IEnumerable<string> fileCandidates,
			out string[] obsoleteFiles)
		{
			var dirList = RFChartCSVFileEntry.GetEntries(fileCandidates, origFileName)
				.OrderBy(x => x.SequenceNumber)
				.ToArray();

			var numDirs = dirList.Length;
			var latestFile = numDirs > 0 ? dirList[numDirs - 1] : null;
			if (null != latestFile)
			{
				var latestFileInfo = new FileInfo(
					Path.Combine(directory, latestFile.MakeFileName()));
				if (latestFileInfo.Exists)
				{
					var seq = latestFile.SequenceNumber;
					var entryCount = numDirs;

					// ファイルサイズがプロファイル設定した最大サイズを超える場合
					var developerConfiguration =
						ServiceLocator.GetInstance<IDeveloperConfiguration>();
					var maxCSVLength = developerConfiguration.GetInt("RFChart",
						"MaxCSVLength", 2097152);
					if (maxCSVLength <= latestFileInfo.Length)
					{
						++seq;
						++entryCount;
					}

					// 世代数が最大を超える場合
					var maxCSVGeneration = developerConfiguration.GetInt("RFChart",
						"MaxCSVGeneration", 999);
					// Min keeps the count within the existing entries, which are deleted oldest
					// first.
					var removeCount =
						Math.Min(entryCount - maxCSVGeneration, numDirs);
					if (0 < removeCount)
					{
						obsoleteFiles = new string[removeCount];
						for (int i = 0; i < removeCount; ++i)
							obsoleteFiles[i] = dirList[i].MakeFileName();
					}
					else
					{
						obsoleteFiles = new string[0];
					}
					return RFChartCSVFileEntry.MakeFileName(latestFile.BaseName, seq);
				}
			}
			obsoleteFiles = new string[0];
			return origFileName;
		}

		static string MakeTempFilePath(string originalPath)
		{
			var fileName = Path.GetFileName(originalPath);
			var directory = Path.GetDirectoryName(originalPath);
			var tempFileName = MakeTempFileName(fileName);
			return Path.Combine(directory, tempFileName);
		}

		static string MakeTempFileName(string originalName)
		{
			// 先頭にピリオドを付けた一時ファイル名
			return "." + originalName;
		}

		static string MakeBackupFilePath(string originalPath)
		{
			var fileName = Path.GetFileName(originalPath);
			var directory = Path.GetDirectoryName(originalPath);
			var backupFileName = MakeBackupFileName(fileName);
			return Path.Combine(directory, backupFileName);
		}

		static string MakeBackupFileName(string originalName)
		{
			return originalName + ".bak";
		}

		/// <summary>
		/// Quotes a field holding a comma or a double quote and doubles inner quotes. For example,
		/// a,b becomes "a,b" and say "hi" becomes "say ""hi""".
		/// </summary>
		static string ToCSVField(string s)
		{
			// カンマとダブルクォートの文字があったら引用する
			char[] specials = { ',', '"' };
			if (-1 != s.IndexOfAny(specials))
				return "\"" + s.Replace("\"", "\"\"") + "\"";
			else
				return s;
		}

		/// <summary>
		/// 年月日時分秒とミリ秒から DateTime を作成します。
		/// </summary>
		/// <param name="time">年月日時分秒を示す文字列</param>
		/// <param name="msec">ミリ秒部分の数値を示す文字列</param>
		/// <param name="result">作成された DateTime</param>
		/// <returns>結果。</returns>
		private static bool TryParseTime(
			string time, string msec, out DateTime result)
		{
			DateTime t;
			double ms;
			// The milliseconds are parsed as a double, so "500" adds half a second. On failure the
			// result is DateTime.MinValue.
			if (DateTime.TryParse(time, out t) &&
				double.TryParse(msec, out ms))
			{
				result = t.AddMilliseconds(ms);
				return true;
			}
			result = DateTime.MinValue;
			return false;
		}

		#endregion

		private static readonly log4net.ILog Log =
			LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
	}
}
