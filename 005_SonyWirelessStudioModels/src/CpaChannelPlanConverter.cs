/*
 * Wraps an ICPAFormatDataProvider and narrows the items it returns to a channel plan, where each
 * plan accepts items only by their GroupMemo text. Most queries read the lock-guarded PlanMode and
 * turn it into a predicate through GetPlanModeFilter. The inner provider or a LINQ Where then
 * applies that predicate. The overloads taking an explicit planMode ignore PlanMode, and the two
 * plain pass-through methods apply no filter at all. PlanTypeExtension maps stored PlanType values
 * onto these modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models {
	/// <summary>
	///		CPAファイル由来の周波数データを、チャンネルプランに沿って絞り込んで提供するクラス。
	/// </summary>
	internal class CPAChannelPlanDataProvider : ICPAChannelPlanDataProvider, Sony.WirelessStudio.ModelInterfaces.ICPAChannelPlanDataProvider {
		#region Content

		/// <summary>
		///		スレッドセーフティ用。プランモードの操作はlock構文を介すこと。
		/// </summary>
		private readonly Object _sync = new Object();

		/// <summary>
		///		チャンネルプランモード。
		/// </summary>
		private CPAChannelPlanMode _planMode;

		/// <summary>
		///		データプロバイダ。データの取得はこのデータ型へ移譲する。
		/// </summary>
		private ICPAFormatDataProvider _internalProvider;

		#endregion Content

		#region Constructors

		/// <summary>
		/// All data comes from internalProvider; this class only adds plan filtering on top.
		/// </summary>
		public CPAChannelPlanDataProvider(ICPAFormatDataProvider internalProvider) {
			_internalProvider = internalProvider;
		}

		#endregion Constructors

		#region API:ICPAChannelPlanDataProvider

		/// <summary>
		/// Every item of the band, whatever the plan.
		/// </summary>
		public void GetCPAFormatItemsByBandCode(Byte bandCode, out List<ICPAFormatItem> cpaFormatItems) {
			_internalProvider.GetCPAFormatItemsByBandCode(bandCode, out cpaFormatItems);
		}

		/// <summary>
		/// Like the band-code variant, hands back the inner provider's list unfiltered, null
		/// included.
		/// </summary>
		public void GetCPAFormatItemsBySimukeCode(Byte simukeCode, out List<ICPAFormatItem> cpaFormatItems) {
			_internalProvider.GetCPAFormatItemsBySimukeCode(simukeCode, out cpaFormatItems);
		}

		/// <summary>
		/// Only planMode SonyPresetAny yields items, filtered as such; every other mode returns an
		/// empty list. The instance PlanMode is ignored here.
		/// </summary>
		public void GetCPAFormatItemsByBandCode(Byte bandCode, Sony.WirelessStudio.ModelInterfaces.CPAChannelPlanMode planMode, out List<ICPAFormatItem> cpaFormatItems) {
			List<ICPAFormatItem> sourceCPAFormatItems;
			_internalProvider.GetCPAFormatItemsByBandCode(bandCode, out sourceCPAFormatItems);
			// A null list from the inner provider becomes an empty list, so callers of this
			// overload never receive null.
			if (sourceCPAFormatItems == null) {
				cpaFormatItems = new List<ICPAFormatItem>();
				return;
			}
			else {
				switch (planMode) {
					// Example: source items with GroupMemo "DO", "DO2" and "NA" give a list of the
					// first two, since this filter drops "NA".
					case Sony.WirelessStudio.ModelInterfaces.CPAChannelPlanMode.SonyPresetAny: {
							Predicate<ICPAFormatItem> planModeFilter = GetPlanModeFilter(CPAChannelPlanMode.SonyPresetAny); // データ自身がユーザ定義かどうかの判別なし。
							// ToList builds a new list, so the result is independent of the inner
							// provider's list.
							cpaFormatItems = sourceCPAFormatItems.Where(item => planModeFilter(item)).ToList();
							break;
						}
					// UserDefine and the single-preset modes land here too, so they give an empty
					// list even though GetPlanModeFilter has predicates for them.
					default: {
							cpaFormatItems = new List<ICPAFormatItem>();
							break;
						}
				}
			}
		}
		/// <summary>
		/// Same rules as the band-code overload: only SonyPresetAny yields items, and a null source becomes
		/// an empty list.
		/// </summary>
		public void GetCPAFormatItemsBySimukeCode(Byte simukeCode, Sony.WirelessStudio.ModelInterfaces.CPAChannelPlanMode planMode, out List<ICPAFormatItem> cpaFormatItems) { 
			List<ICPAFormatItem> sourceCPAFormatItems;
			_internalProvider.GetCPAFormatItemsBySimukeCode(simukeCode, out sourceCPAFormatItems);
			if (sourceCPAFormatItems == null) {
				cpaFormatItems = new List<ICPAFormatItem>();
				return;
			}
			else {
				switch (planMode) {
					case Sony.WirelessStudio.ModelInterfaces.CPAChannelPlanMode.SonyPresetAny: {
							Predicate<ICPAFormatItem> planModeFilter = GetPlanModeFilter(CPAChannelPlanMode.SonyPresetAny); // データ自身がユーザ定義かどうかの判別なし。
							cpaFormatItems = sourceCPAFormatItems.Where(item => planModeFilter(item)).ToList();
							break;
						}
					default: {
							cpaFormatItems = new List<ICPAFormatItem>();
							break;
						}
				}
			}
		}
		/// <summary>
		/// The plan is read once, so the predicate passed down does not change if PlanMode changes
		/// during the query.
		/// </summary>
		public IEnumerable<ICPAFormatItem> GetCPAFormatItems(Byte bandCode) {
			Predicate<ICPAFormatItem> planModeFilter = GetPlanModeFilter();
			return _internalProvider.GetCPAFormatItems(bandCode, planModeFilter);
		}

		public IEnumerable<ICPAFormatItem> GetCPAFormatItems(Byte bandCode, Predicate<ICPAFormatItem> match) {
			Predicate<ICPAFormatItem> planModeFilter = GetPlanModeFilter();
			// The plan filter runs first and && short-circuits, so match is only called for items
			// the current plan accepts.
			return _internalProvider.GetCPAFormatItems(bandCode, item => planModeFilter(item) && match(item));
		}

		public ICPAFormatItem GetCPAFormatItem(Byte bandCode, Byte simukeCode, Byte cpaGpIndex, Int32 chIndex, Byte gpIndex) {
			// The inner lookup may yield several candidates; the first one that passes the plan
			// filter wins, or null if none does.
			IEnumerable<ICPAFormatItem> sourceCPAFormatItems = _internalProvider.GetCPAFormatItems(bandCode, simukeCode, cpaGpIndex, chIndex, gpIndex);
			Predicate<ICPAFormatItem> planModeFilter = GetPlanModeFilter();
			return sourceCPAFormatItems.Where(item => planModeFilter(item)).FirstOrDefault();
		}

		public ICPAFormatItem GetCPAFormatItemByFrequency(Byte bandCode, Single frequency) {
			IEnumerable<ICPAFormatItem> sourceCPAFormatItems = _internalProvider.GetCPAFormatItemsByFrequency(bandCode, frequency);
			// For UserDefine the plan filter is skipped, so every item at that frequency
			// qualifies, whatever its GroupMemo; e.g. items in groups 3 and 1 give the group-1
			// item.
			if (PlanMode == CPAChannelPlanMode.UserDefine) { // データ自身がユーザ指定の場合はグループで並べて先頭が返却された場合に対応
				return sourceCPAFormatItems.OrderBy(item => item.GroupIndex).FirstOrDefault(); // グループ並び 先頭優先
			}
			else {
				// Other modes keep the inner provider's order and return the first item the plan
				// accepts.
				Predicate<ICPAFormatItem> planModeFilter = GetPlanModeFilter();
				return sourceCPAFormatItems.Where(item => planModeFilter(item)).FirstOrDefault();
			}
		}

		/// <summary>
		/// The lock covers only this field, not a whole query, so a query may use the mode set just
		/// before or just after a concurrent change.
		/// </summary>
		public CPAChannelPlanMode PlanMode {
			get {
				lock (_sync) return _planMode;
			}
			set {
				lock (_sync) {
					// The comparison only skips a redundant store; no change notification is
					// raised either way.
					if (_planMode != value) {
						_planMode = value;
					}
				}
			}
		}

		#endregion API:ICPAChannelPlanDataProvider

		/// <summary>
		/// プランに沿った絞込み条件を返す
		/// </summary>
		/// <returns></returns>
		private Predicate<ICPAFormatItem> GetPlanModeFilter() {
			// Reads PlanMode once through the lock, so each query filters with a single snapshot
			// of the mode.
			return GetPlanModeFilter(PlanMode);
		}

		/// <summary>
		/// Matches use exact, case-sensitive string equality on GroupMemo; a null or differently
		/// cased memo is rejected by every predicate.
		/// </summary>
		private static Predicate<ICPAFormatItem> GetPlanModeFilter(CPAChannelPlanMode planMode) {
			switch (planMode) {
				case CPAChannelPlanMode.SonyPresetDigitalStandard: {
						return item => item.GroupMemo == "DO";
					}
				case CPAChannelPlanMode.SonyPresetDigitalHighDensity: {
						return item => item.GroupMemo == "DO2";
					}
				case CPAChannelPlanMode.SonyPresetAnalog: {
						return item => item.GroupMemo == "WA";
					}
				case CPAChannelPlanMode.SonyPresetAny: {
						// SonyPresetAny accepts the three preset memos together; UserDefine below
						// adds "NA" to them.
						return item => item.GroupMemo == "DO" || item.GroupMemo == "DO2" || item.GroupMemo == "WA";
					}
				case CPAChannelPlanMode.UserDefine: {
						return item => item.GroupMemo == "DO" || item.GroupMemo == "DO2" || item.GroupMemo == "WA" || item.GroupMemo == "NA";
					}
				// None and any unlisted mode reject every item, so filtered queries under them
				// find nothing.
				default:
					return item => false;
			}
		}
	}

	/// <summary>
	/// Turns a stored PlanType into the mode CPAChannelPlanDataProvider filters by, e.g. AnalogPlan
	/// becomes SonyPresetAnalog; no PlanType maps to SonyPresetAny.
	/// </summary>
	internal static class PlanTypeExtension {
		/// <summary>
		/// プラン指定値の変換。（対応するプランがない場合はNoneとなる）
		/// </summary>
		public static CPAChannelPlanMode ToPlanMode(this PlanType planType) {
			switch (planType) {
				case PlanType.DigitalStandardPowerPlan:
					return CPAChannelPlanMode.SonyPresetDigitalStandard;
				case PlanType.DigitalHighDensityPowerPlan:
					return CPAChannelPlanMode.SonyPresetDigitalHighDensity;
				case PlanType.AnalogPlan:
					return CPAChannelPlanMode.SonyPresetAnalog;
				case PlanType.UserDefinePlan:
					return CPAChannelPlanMode.UserDefine;
				// Undefined shares the default branch, and None's filter rejects every item.
				case PlanType.Undefined:
				default:
					return CPAChannelPlanMode.None;
			}
		}
	}
}
