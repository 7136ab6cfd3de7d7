/*
 * Collects recorded RF data, alerts and marks that begin at TimeFrom, in four separate lists. Each
 * Add method builds a new record object from its arguments, appends it to its list and returns
 * true. The matching GetAt method and Count property read that list by insertion index. Marks and
 * all-marks use the same SRDMark type and identical code but separate lists, so a mark added with
 * AddMark is not seen by GetAtMarkAll, and the reverse. The counts passed to the first constructor
 * only size the lists; they hold nothing until items are added.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GalsaVo
{
    /// <summary>
    /// 記録データ、アラート、マークを保持するクラス。
    /// </summary>
    public class SRDFormatData
    {
        /// <summary>
        /// Boxed as ValueType; the parameterless constructor puts a default DateTime here, while
        /// the other stores the caller's value as given.
        /// </summary>
        private System.ValueType _TimeFrom;
        private List<SRDRFData> _listData;
        private List<SRDAlert> _listAlert;
        private List<SRDMark> _listMark;
        private List<SRDMark> _listMarkAll;

        /// <summary>
        /// コンストラクター。
        /// </summary>
        public SRDFormatData(System.ValueType timeFrom, int nDataCount, int nAlertCount, int nMarkCount, int nMarkAllCount)
        {
            _TimeFrom = timeFrom;
            // The count is an initial capacity, not a length: with nDataCount 100, CountData is
            // still 0 until AddData runs. A negative count makes List<T> throw
            // ArgumentOutOfRangeException.
            _listData = new List<SRDRFData>(nDataCount);
            _listAlert = new List<SRDAlert>(nAlertCount);
            _listMark = new List<SRDMark>(nMarkCount);
            _listMarkAll = new List<SRDMark>(nMarkAllCount);
        }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        public SRDFormatData()
        {
            _TimeFrom = new System.DateTime();
            _listData = new List<SRDRFData>();
            _listAlert = new List<SRDAlert>();
            _listMark = new List<SRDMark>();
            _listMarkAll = new List<SRDMark>();
        }

        /// <summary>
        /// データの開始時刻。
        /// </summary>
        public System.ValueType TimeFrom
        {
            get{ return _TimeFrom; }
            set{ _TimeFrom = value; }
        }

        /// <summary>
        /// データの数。
        /// </summary>
        public int CountData
        {
            get{ return _listData.Count; }
        }

        /// <summary>
        /// アラートの数。
        /// </summary>
        public int CountAlert
        {
            get{ return _listAlert.Count; }
        }

        /// <summary>
        /// マークの数。
        /// </summary>
        public int CountMark
        {
            get{ return _listMark.Count; }
        }

        /// <summary>
        /// 全マークの数。
        /// </summary>
        public int CountMarkAll
        {
            get{ return _listMarkAll.Count; }
        }

        /// <summary>
        /// 指定された番号のデータを返す。
        /// </summary>
        public SRDRFData GetAtData(int nIndex)
        {
            // Indexes run from 0 to CountData-1; anything else throws ArgumentOutOfRangeException
            // from List<T>, and the other GetAt methods behave the same way on their lists.
            return _listData[nIndex];
        }

        /// <summary>
        /// データを追加する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddData(TypeOfStatusDataFlag eDataFlag, SRDRFStatisticalValue RF_a, SRDRFStatisticalValue RF_b, SRDRFStatisticalValue RF_c, SRDRFStatisticalValue RF_d, SRDRFStatisticalValue RF_diversity, ushort QL, byte AFLevel, byte batteryStatus, byte RFRemote)
        {
            // Each call creates a fresh SRDRFData and fills every field from the arguments, giving
            // one record per call, kept in call order.
            SRDRFData data = new SRDRFData();
            data.DataFlag = eDataFlag;
            data.RF_a_branch = RF_a;
            data.RF_b_branch = RF_b;
            data.RF_c_branch = RF_c;
            data.RF_d_branch = RF_d;
            data.RF_diversity = RF_diversity;
            data.QL = QL;
            data.AFLevel = AFLevel;
            data.BatteryStatus = batteryStatus;
            data.RFRemote = RFRemote;
            _listData.Add(data);
            return true;
        }

        /// <summary>
        /// 指定された番号のアラートを返す。
        /// </summary>
        public SRDAlert GetAtAlert(int nIndex)
        {
            return _listAlert[nIndex];
        }

        /// <summary>
        /// アラートを追加する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddAlert(System.ValueType timeAlert, int nAlertCode)
        {
            // The alert time is passed through as a boxed value with no type check, and the code
            // is stored without validation.
            SRDAlert alert = new SRDAlert();
            alert.TimeAlert = timeAlert;
            alert.AlertCode = nAlertCode;
            _listAlert.Add(alert);
            return true;
        }

        /// <summary>
        /// 指定された番号のマークを返す。
        /// </summary>
        public SRDMark GetAtMark(int nIndex)
        {
            return _listMark[nIndex];
        }

        /// <summary>
        /// マークを追加する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddMark([MarshalAs(UnmanagedType.U1)] bool bEnable, int nMarkNo, System.ValueType timeMark, string strLabel)
        {
            // EnableFlag is stored as given, so disabled marks are still kept in the list and
            // counted by CountMark.
            SRDMark mark = new SRDMark();
            mark.EnableFlag = bEnable;
            mark.MarkNo = nMarkNo;
            mark.TimeMark = timeMark;
            mark.Label = strLabel;
            _listMark.Add(mark);
            return true;
        }

        /// <summary>
        /// 指定された番号の全マークの項目を返す。
        /// </summary>
        public SRDMark GetAtMarkAll(int nIndex)
        {
            return _listMarkAll[nIndex];
        }

        /// <summary>
        /// 全マークに追加する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddMarkAll([MarshalAs(UnmanagedType.U1)] bool bEnable, int nMarkNo, System.ValueType timeMark, string strLabel)
        {
            // Same steps as AddMark, but the record goes to the all-marks list only, so CountMark
            // is unchanged.
            SRDMark mark = new SRDMark();
            mark.EnableFlag = bEnable;
            mark.MarkNo = nMarkNo;
            mark.TimeMark = timeMark;
            mark.Label = strLabel;
            _listMarkAll.Add(mark);
            return true;
        }
    }
}
