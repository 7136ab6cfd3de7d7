using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// RF CHART の CSV ファイル名を扱うエントリです。
	/// </summary>
	class RFChartCSVFileEntry
	{
		private const string Extension = "csv";

		public static RFChartCSVFileEntry Empty
		{
			// A new instance is created on every call. A sequence number of -1 marks it as not a
			// valid file name.
			get { return new RFChartCSVFileEntry(string.Empty, -1); }
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public
		RFChartCSVFileEntry(string baseName, int sequenceNumber)
		{
			BaseName = baseName;
			SequenceNumber = sequenceNumber;
		}

		/// <summary>
		/// ファイルの基本名を示す文字列を取得します。
		/// </summary>
		public string BaseName { get; }

		/// <summary>
		/// ファイルの世代を示す 0 以上の値を取得します。
		/// 有効なファイル名でない場合には -1 を取得します。
		/// </summary>
		/// <remarks>
		/// SequenceNumber が 0 のときは世代番号を含んでいないファイルを示します。
		/// </remarks>
		public int SequenceNumber { get; }

		#region List の構築と解析に関するメソッド

		/// <summary>
		/// グラフ保存のファイル名を解析して、エントリを作成します。
		/// </summary>
		/// <param name="name">ファイル名を示す文字列。</param>
		/// <returns>エントリ。</returns>
		public static RFChartCSVFileEntry Parse(string name)
		{
			string baseName;
			int sequenceNumber;
			Parse(name, out baseName, out sequenceNumber);
			return new RFChartCSVFileEntry(baseName, sequenceNumber);
		}

		/// <summary>
		/// グラフ保存のファイル名を解析して、エントリを作成します。
		/// ファイル名は "base.csv" または "base_seq.csv" の形式です。
		/// </summary>
		/// <param name="name">ファイル名を示す文字列。</param>
		/// <param name="baseName">ファイルの基底部分になる名前です。つまり "day.csv" の "day" 部分を返します。</param>
		/// <param name="sequenceNumber">ファイルの世代を示す値です。</param>
		public static void Parse(
			string name, out string baseName, out int sequenceNumber)
		{
			baseName = string.Empty;
			sequenceNumber = -1;

			// 拡張子の判定
			if (GetExtension(name) != Extension)
				return;
			string nameNoExt = Path.GetFileNameWithoutExtension(name);
			if (nameNoExt == string.Empty)
				return;

			string remainExt;
			SplitBaseNameAndSequenceNumber(nameNoExt, out baseName, out remainExt);

			// "_" より前が空の場合は世代番号なしのファイル名。
			if (baseName == string.Empty)
			{
				baseName = nameNoExt;
				sequenceNumber = 0;
				return;
			}
			// "_" がないか、その後に何も文字がない場合は世代番号なしのファイル名。
			if (remainExt == string.Empty)
			{
				baseName = nameNoExt;
				sequenceNumber = 0;
				return;
			}
			// _ より後の文字列を数値に変換できない場合は世代番号なしのファイル名。
			if(!int.TryParse(remainExt, out sequenceNumber))
			{
				baseName = nameNoExt;
				sequenceNumber = 0;
				return;
			}
			// 世代番号が 1 以上でない場合は世代番号なしのファイル名。
			if(sequenceNumber <= 0)
			{
				baseName = nameNoExt;
				sequenceNumber = 0;
				return;
			}
		}

		/// <summary>
		/// ファイル名に基づいて、グラフ保存のエントリを列挙します。
		/// </summary>
		/// <param name="names">ファイル名のリスト</param>
		/// <param name="origName">基底部として使用するファイル名。</param>
		public static IEnumerable<RFChartCSVFileEntry> GetEntries(
			IEnumerable<string> names, string origName)
		{
			var origBaseName = Path.GetFileNameWithoutExtension(origName);
			// Only well-formed CSV names with exactly the requested base name count as
			// generations. Base names are compared case-sensitively.
			return names
				.Select(x => Parse(x))
				.Where(
					x => 0 <= x.SequenceNumber && x.BaseName == origBaseName);
		}
		#endregion

		#region ファイル名作成
		/// <summary>
		/// グラフ保存のエントリからファイル名を作成します。
		/// </summary>
		/// <returns>ファイル名。</returns>
		public string MakeFileName()
		{
			return MakeFileName(BaseName, SequenceNumber);
		}

		/// <summary>
		/// グラフ保存のエントリからファイル名を作成します。
		/// </summary>
		/// <param name="baseName">ファイルの基本名を示す文字列</param>
		/// <param name="sequenceNumber">ファイルの世代を示す値</param>
		/// <returns>ファイル名</returns>
		public static string MakeFileName(string baseName, int sequenceNumber)
		{
			// Sequence number 0 or below gives the plain "base.csv" name, so generation 0 is the
			// file without a suffix.
			if (sequenceNumber <= 0)
				return baseName + '.' + Extension;
			else
				return string.Format("{0}_{1}.{2}",
					baseName, sequenceNumber, Extension);
		}
		#endregion

		/// <summary>
		/// ファイル名から拡張子部分を取得する。拡張子部分を小文字にして返す
		/// </summary>
		/// <param name="name">ファイルパス部分も含めたファイル名</param>
		/// <returns>拡張子部分 (ピリオドは含まない)</returns>
		public static string GetExtension(string name)
		{
			return Path.GetExtension(name).Trim('.').ToLower();
		}

		private static void SplitBaseNameAndSequenceNumber(
			string name, out string baseName, out string sequenceNum)
		{
			// sequenceNum は最後の "_" の後ろの部分。
			int p = name.LastIndexOf('_');
			if (0 <= p)
			{
				baseName = name.Substring(0, p);
				sequenceNum = name.Substring(p + 1);
			}
			else
			{
				baseName = name;
				sequenceNum = string.Empty;
			}
		}
	}
}
