// =====================================================================================
// using

using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
	/// <summary>
	/// CPA設定詳細データ格納
	/// </summary>
	[Serializable]
	public class CPASettingData
	{
		/// <summary>
		/// Every list and both CPAUserDefineInfo objects start non-null, so a fresh instance can be
		/// read without null checks. PlanType starts at DigitalStandardPowerPlan while
		/// LoadedPlanType starts at Undefined, so the two differ on a new instance.
		/// </summary>
		public CPASettingData()
		{
			// スキャン設定デフォルト値セット
			ScanCondition = new ScanCondition(1, 125, 20, false);

			// 回避設定デフォルト値セット
			AvoidCondition = new AvoidCondition(ConditionType.GuardBandOfReceiver, true, 250, true, 500, true, 125);

			// 設定保存ファイル フォーマット対象バンド設定
			CPAFileFormatTargetBands = new List<TargetBand>();

			// 設定保存ファイル フォーマット対象TVch設定
			CPAFileFormatTVChannels = new List<TVChannel>();

			// 設定保存ファイル フォーマット対象他の機器のキャリア周波数設定
			CPAFileOtherWirelessDeviceFrequencies = new List<int>();

			// 設定保存ファイル フォーマット対象スキャン結果設定
			CPAFileFormatScanResults = new List<ScanResult>();

			// 利用可能なチャンネルプラン
			AvailableChannelPlanSummaries = new List<ChannelPlanSummary>();

			// 設定保存ファイル チャンネルプランリスト
			LoadedCPAFileChannelPlanSummaries = new List<ChannelPlanSummary>();

			// 設定保存ファイル AllチャンネルプランList
			CPAFileAllChannelPlanSummaries = new List<ChannelPlanSummary>();

			// ユーザ定義
			UserDefineInfo = new CPAUserDefineInfo();

			// CPAファイルから設定したユーザ定義
			LoadedUserDefineInfo = new CPAUserDefineInfo();

			// チャンネルプラン デフォルト値セット
			PlanType = Sony.WirelessStudio.PlanType.DigitalStandardPowerPlan;

			// CPAファイルから設定したPlanType
			LoadedPlanType = Sony.WirelessStudio.PlanType.Undefined;
		}
		/// <summary>
		/// Stepの実行状態を保存（Step1はCPA起動時点で実施されている前提）
		/// </summary>
		public bool ProgressStatusStep2Finished { get; set; }
		/// <summary>
		/// Each step flag starts false and is set on its own; nothing here makes the steps finish
		/// in order.
		/// </summary>
		public bool ProgressStatusStep3Finished { get; set; }
		public bool ProgressStatusStep4Finished { get; set; }
		public bool ProgressStatusStep5Finished { get; set; }
		public bool ProgressStatusStep6Finished { get; set; }
		public bool ProgressStatusStep7Finished { get; set; }
		/// <summary>
		/// スキャン時の設定
		/// </summary>
		public ScanCondition ScanCondition { get;  set; }
		/// <summary>
		/// 回避時の設定
		/// </summary>
		public AvoidCondition AvoidCondition { get; set; }
		/// <summary>
		/// チャンネルプラン
		/// 保存時はこの値がそのまま保存される
		/// </summary>		
		public PlanType PlanType { get; set; }
		/// <summary>
		/// データフォーマット対象のバンド設定
		/// </summary>
		public List<TargetBand> CPAFileFormatTargetBands { get; set; }
		/// <summary>
		/// データフォーマット対象のTVチャンネル設定
		/// </summary>
		public List<TVChannel> CPAFileFormatTVChannels { get; set; }
		/// <summary>
		/// 他の機器のキャリア周波数
		/// </summary>
		public List<int> CPAFileOtherWirelessDeviceFrequencies { get; set; }
		/// <summary>
		/// データのフォーマット対象のスキャン結果設定
		/// </summary>
		public List<ScanResult> CPAFileFormatScanResults { get; set; }
		/// <summary>
		/// チャンネル格納リスト
		/// </summary>
		public List<ChannelPlanSummary> CPAFileAllChannelPlanSummaries { get; set; }
		/// <summary>
		/// The public setters accept null, so replacing these lists can undo the constructor's
		/// non-null start.
		/// </summary>
		public List<ChannelPlanSummary> LoadedCPAFileChannelPlanSummaries { get; set; }
		/// <summary>
		/// With a private setter, callers can only change FileName and Frequencies, not swap the
		/// object, so references to it held elsewhere stay current.
		/// </summary>
		public CPAUserDefineInfo UserDefineInfo { get; private set; }
		/// <summary>
		/// Unlike UserDefineInfo, this one can be replaced as a whole.
		/// </summary>
		public CPAUserDefineInfo LoadedUserDefineInfo { get; set; }
		/// <summary>
		/// CPAファイルから設定したPlanType
		/// </summary>
		public PlanType LoadedPlanType { get; set; }
		/// <summary>
		/// 利用可能なチャンネルプランのリスト。
		/// </summary>
		public List<ChannelPlanSummary> AvailableChannelPlanSummaries { get; set; }
	}

	/// <summary>
	/// CPASettingData is marked serializable and holds two instances of this class, so binary
	/// serialization of it needs this mark as well.
	/// </summary>
	[Serializable]
	public class CPAUserDefineInfo
	{
		/// <summary>
		/// Starts with an empty file name and an empty frequency list, not null.
		/// </summary>
		public CPAUserDefineInfo()
		{
			FileName = string.Empty;
			Frequencies = new List<float>();
		}
		public String FileName { get; set; }
		/// <summary>
		/// The list can be edited in place as well as replaced through the setter.
		/// </summary>
		public List<float> Frequencies { get; set; }
	}
}
