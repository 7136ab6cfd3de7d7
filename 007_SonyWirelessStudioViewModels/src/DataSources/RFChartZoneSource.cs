/*
 * View data for one zone drawn on the RF chart, tied to an occurrence through the base class. The
 * zone type is fixed at construction and decides whether the zone is editable. Offset and Width
 * are set from outside and raise change notifications, so the drawn position and size follow them.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// RFチャートゾーンデータソースクラス
    /// </summary>
    public class RFChartZoneSource : RFChartOccurrenceDataSource<IRFChartOccurrence>, IRFChartZoneDataContext
    {
        private double offset;
        private double width;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="zoneType">ゾーンタイプ</param>
        /// <param name="occurrence">関連つける発生データ</param>
        internal RFChartZoneSource(RFChartZoneType zoneType, IRFChartOccurrence occurrence)
            : base(occurrence)
        {
            // ZoneType has a private setter and is assigned only here, so it stays fixed for the
            // life of the zone and IsEditable needs no notification.
            ZoneType = zoneType;
        }

        /// <summary>
        /// ゾーンの種類
        /// </summary>
        public RFChartZoneType ZoneType { get; private set; }

        /// <summary>
        /// X軸のオフセット値
        /// </summary>
        public double Offset
        {
            get { return offset; }
            set
            {
                // The comparison is an exact double comparison: any differing value raises a
                // notification, and an equal value raises none.
                if (offset != value)
                {
                    offset = value;
                    RaisePropertyChanged("Offset");
                }
            }
        }

        /// <summary>
        /// 幅
        /// </summary>
        public double Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    RaisePropertyChanged("Width");
                }
            }
        }

        /// <summary>
        /// 編集可能
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // Only EditingCH and EditingCH_Green are editable; every other zone type returns
                // false.
                switch (ZoneType)
                {
                    case RFChartZoneType.EditingCH:
                    case RFChartZoneType.EditingCH_Green:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Z-Index
        /// </summary>
        public int ZIndex
        {
            // Constant, so every zone shares the same stacking level.
            get { return 1; }
        }
    }
}
