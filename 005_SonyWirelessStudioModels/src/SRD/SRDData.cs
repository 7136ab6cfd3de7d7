using System;

namespace Sony.WirelessStudio.Models.SRD
{
	/// <summary>
	/// SRD の取得データです。
	/// </summary>
	internal struct SRDDataV1
	{
		/// <summary>
		/// フラグ情報を取得します。
		/// </summary>
		public SRDDataFlag Flag { get; }

		/// <summary>
		/// QL を取得します。
		/// </summary>
		public ushort QL { get; }

		/// <summary>
		/// RFAch のデータを取得します。
		/// </summary>
		public SRDRFData RF_a_branch { get; }

		/// <summary>
		/// RFBch のデータを取得します。
		/// </summary>
		public SRDRFData RF_b_branch { get; }

		/// <summary>
		/// RFダイバーシティのデータを取得します。
		/// </summary>
		public SRDRFData RF_diversity { get; }
	}

	/// <summary>
	/// SRD の取得データです。
	/// </summary>
	internal struct SRDData
	{
		/// <summary>
		/// 新規インスタンスを作成します。
		/// </summary>
		/// <param name="flag">
		/// フラグ情報
		/// </param>
		/// 
		/// <param name="ql">
		/// QL
		/// </param>
		/// 
		/// <param name="rf_a_branch">
		/// RFAchデータ
		/// </param>
		///
		/// <param name="rf_b_branch">
		/// RFBchデータ
		/// </param>
		/// 
		/// <param name="rf_diversity">
		/// RFダイバーシティデータ
		/// </param>
		/// 
		/// <param name="rf_c_branch">
		/// RFCchデータ
		/// </param>
		/// 
		/// <param name="rf_d_branch">
		/// RFDchデータ
		/// </param>
		/// 
		/// <param name="afLevel">
		/// AFLevel
		/// </param>
		/// 
		/// <param name="batteryStatus">
		/// バッテリー残量
		/// </param>
		/// 
		/// <param name="rfRemote">
		/// RFRemote
		/// </param>
		public SRDData(SRDDataFlag flag, ushort ql, SRDRFData rf_a_branch, SRDRFData rf_b_branch, SRDRFData rf_diversity, SRDRFData rf_c_branch, SRDRFData rf_d_branch, byte afLevel, byte batteryStatus, byte rfRemote)
		{
			Flag = flag;
			QL = ql;
			RF_a_branch = rf_a_branch;
			RF_b_branch = rf_b_branch;
			RF_c_branch = rf_c_branch;
			RF_d_branch = rf_d_branch;
			RF_diversity = rf_diversity;
			AFLevel = afLevel;
			BatteryStatus = batteryStatus;
			RFRemote = rfRemote;
		}

		/// <summary>
		/// フラグ情報を取得します。
		/// </summary>
		public SRDDataFlag Flag { get; }

		/// <summary>
		/// QL を取得します。
		/// </summary>
		public ushort QL { get; }

		/// <summary>
		/// RFAch のデータを取得します。
		/// </summary>
		public SRDRFData RF_a_branch { get; }

		/// <summary>
		/// RFBch のデータを取得します。
		/// </summary>
		public SRDRFData RF_b_branch { get; }

		/// <summary>
		/// RFCch のデータを取得します。
		/// </summary>
		public SRDRFData RF_c_branch { get; }

		/// <summary>
		/// RFDch のデータを取得します。
		/// </summary>
		public SRDRFData RF_d_branch { get; }

		/// <summary>
		/// RFダイバーシティのデータを取得します。
		/// </summary>
		public SRDRFData RF_diversity { get; }

		/// <summary>
		/// AFLevel
		/// </summary>
		public byte AFLevel { get; }

		/// <summary>
		/// バッテリー残量
		/// </summary>
		public byte BatteryStatus { get; }

		/// <summary>
		/// RFRemote
		/// </summary>
		public byte RFRemote { get; }
	}

	/// <summary>
	/// 取得データの内の RF データです。
	/// </summary>
	internal struct SRDRFData
	{
		/// <summary>
		/// データ無効を表す値
		/// </summary>
		static readonly byte InvalidRF = 0xFF;

		/// <summary>
		/// データ無効を表すデータ
		/// </summary>
		public static SRDRFData Invalid = new SRDRFData(InvalidRF, InvalidRF, InvalidRF);

		public SRDRFData(byte ave, byte max, byte min)
		{
			Average = ave;
			Max = max;
			Min = min;
		}

		/// <summary>
		/// RFave
		/// </summary>
		public byte Average { get; }

		/// <summary>
		/// RFmax
		/// </summary>
		public byte Max { get; }

		/// <summary>
		/// RFmin
		/// </summary>
		public byte Min { get; }
	}

	/// <summary>
	/// ステータスアラートをロギングするデータクラスです。
	/// </summary>
	internal struct SRDAlert
	{
		/// <summary>
		/// 新規インスタンスを作成します。
		/// </summary>
		/// <param name="time">
		/// ステータスアラートの発生時刻
		/// </param>
		/// 
		/// <param name="code">
		/// ステータスアラートのコード
		/// </param>
		public SRDAlert(DateTime time, byte code)
		{
			Time = time;
			Code = code;
		}

		/// <summary>
		/// ステータスアラートの発生時刻
		/// </summary>
		public DateTime Time { get; }

		/// <summary>
		/// ステータスアラートのコード
		/// </summary>
		public byte Code { get; }
	}

	/// <summary>
	/// マークの情報を扱うデータクラスです。
	/// </summary>
	internal class SRDMark
	{
		/// <summary>
		/// 新規インスタンスを作成します。
		/// </summary>
		/// <param name="number">
		/// マークの番号（1-30）
		/// </param>
		/// 
		/// <param name="isEnabled">
		/// マークが有効かどうか
		/// </param>
		/// 
		/// <param name="time">
		/// マークがいつ登録されたか
		/// </param>
		///
		/// <param name="content">
		/// マークの中身
		/// </param>
		public SRDMark(byte number, bool isEnabled, DateTime time, SRDMarkContent content)
		{
			if (null == content)
			{
				throw new ArgumentNullException(nameof(content));
			}

			Number = number;
			IsEnabled = isEnabled;
			Time = time;
			Content = content;
		}

		/// <summary>
		/// マークの番号（1-30）
		/// </summary>
		public byte Number { get; }

		/// <summary>
		/// マークが有効かどうか
		/// </summary>
		public bool IsEnabled { get; }

		/// <summary>
		/// マークがいつ登録されたか
		/// </summary>
		public DateTime Time { get; }

		/// <summary>
		/// マークの中身
		/// </summary>
		public SRDMarkContent Content { get; }
	}

	/// <summary>
	/// SRDマークの中身を扱うクラスです。
	/// </summary>
	internal class SRDMarkContent
	{
		/// <summary>
		/// 新規空データを作成します。
		/// </summary>
		public SRDMarkContent() : this(new byte[0], 0, 0) { }

		/// <summary>
		/// 新規ログデータを作成します。
		/// </summary>
		/// <param name="value">
		/// 作成元の配列
		/// </param>
		/// 
		/// <param name="index">
		/// コピー開始インデックス
		/// </param>
		/// 
		/// <param name="count">
		/// コピー数
		/// </param>
		public SRDMarkContent(byte[] value, int index, int count)
		{
			if (null == value)
			{
				throw new ArgumentNullException(nameof(value));
			}

			// index plus count may not run past the array; a negative count passes this check and
			// then fails in the array allocation.
			if (index < 0 || value.Length < index + count)
			{
				// An out-of-range index throws ArgumentNullException, not
				// ArgumentOutOfRangeException, so callers that catch it must use that type.
				throw new ArgumentNullException("index < 0 || content.Length <= index");
			}

			Value = new byte[count];
			// Copies the data, so later changes to the source array do not affect the mark.
			Array.Copy(value, index, Value, 0, count);
		}

		/// <summary>
		/// 中身の値
		/// </summary>
		public byte[] Value { get; }
	}

	/// <summary>
	/// SRD データのフォーマットバージョンを扱うクラスです。
	/// </summary>
	internal struct SRDFormatVersion
	{
		/// <summary>
		/// 新規インスタンスを作成します。
		/// </summary>
		public SRDFormatVersion(ushort value)
		{
			Value = value;
		}

		/// <summary>
		/// Ver.1 のフォーマットです。
		/// </summary>
		public static readonly SRDFormatVersion V1 = new SRDFormatVersion(0x100);

		/// <summary>
		/// Ver.2 のフォーマットです。
		/// </summary>
		public static readonly SRDFormatVersion V2 = new SRDFormatVersion(0x200);

		/// <summary>
		/// Ver.3 のフォーマットです。
		/// </summary>
		public static readonly SRDFormatVersion V3 = new SRDFormatVersion(0x300);

		/// <summary>
		/// Ver.4 のフォーマットです。
		/// </summary>
		public static readonly SRDFormatVersion V4 = new SRDFormatVersion(0x400);

		/// <summary>
		/// 最新のフォーマットです。
		/// </summary>
		public static readonly SRDFormatVersion Latest = SRDFormatVersion.V4;

		/// <summary>
		/// 値
		/// </summary>
		public ushort Value { get; }
	}

	/// <summary>
	/// SRD メタデータを扱うクラスです。
	/// </summary>
	internal class SRDMetadata
	{
		/// <summary>
		/// デフォルトのタイトル
		/// </summary>
		public static readonly string DefaultTitle = "StatusLog";

		/// <summary>
		/// タイトルの最大長
		/// </summary>
		public static readonly int TitleLengthMax = 16;

		/// <summary>
		/// タイトルの余白と予約領域を埋める値
		/// </summary>
		public static readonly byte TitleFiller = 0x20;

		/// <summary>
		/// デフォルトの基本記録間隔時間
		/// </summary>
		public static readonly ushort DefaultDataInterval1 = 1000;

		/// <summary>
		/// デフォルトの詳細記録間隔時間
		/// </summary>
		public static readonly ushort DefaultDataInterval2 = 60;

		/// <summary>
		/// 新規インスタンスを作成します。
		/// 
		/// 上記以外のプロパティには初期値が設定されます。
		/// </summary>
		/// <param name="formatVersion">
		/// フォーマットバージョン
		/// </param>
		/// 
		/// <param name="startTime">
		/// 開始時刻
		/// </param>
		public SRDMetadata(SRDFormatVersion formatVersion, DateTime startTime)
			: this(formatVersion, startTime, SRDMetadata.DefaultTitle, SRDMetadata.DefaultDataInterval1, SRDMetadata.DefaultDataInterval2) { }

		/// <summary>
		/// 新規インスタンスを作成します。
		/// </summary>
		/// <param name="formatVersion">
		/// フォーマットバージョン
		/// </param>
		/// 
		/// <param name="startTime">
		/// 開始時刻
		/// </param>
		/// 
		/// <param name="title">
		/// タイトル
		/// </param>
		///
		/// <param name="dataInterval1">
		/// 基本記録間隔時間
		/// </param>
		/// 
		/// <param name="dataInterval2">
		/// 詳細記録間隔時間
		/// </param>
		public SRDMetadata(SRDFormatVersion formatVersion, DateTime startTime, string title, ushort dataInterval1, ushort dataInterval2)
		{
			if (null == title)
			{
				throw new ArgumentNullException(nameof(title));
			}

			// The length counts UTF-16 characters; a title of 16 passes, 17 throws.
			if (title.Length > TitleLengthMax)
			{
				throw new ArgumentException("Too long title.", "title");
			}

			Title = title;
			FormatVersion = formatVersion;
			StartTime = startTime;
			DataInterval1 = dataInterval1;
			DataInterval2 = dataInterval2;
		}

		/// <summary>
		/// タイトル
		/// </summary>
		public string Title { get; }

		/// <summary>
		/// フォーマットバージョン
		/// </summary>
		public SRDFormatVersion FormatVersion { get; }

		/// <summary>
		/// 開始時刻
		/// </summary>
		public DateTime StartTime { get; }

		/// <summary>
		/// 基本記録間隔時間[msec]
		/// </summary>
		public ushort DataInterval1 { get; }

		/// <summary>
		/// 詳細記録間隔時間[msec]
		/// （<see cref="DataInterval1"/> の何倍の周期で出力するか）
		/// </summary>
		public ushort DataInterval2 { get; }
	}
}
