/*
 * Holds the options for saving recorded data: whether saving runs automatically, the timing mode,
 * whether data is cleared after a save, and the periodic interval. It also holds a list of
 * absolute save times and the target folder and date folder. All members are stored as given, with
 * no checks between them.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace GalsaVo
{
    /// <summary>
    /// 保存設定を保持するクラス。
    /// </summary>
    public class SRDSaveSetting
    {
        /// <summary>
        /// With no constructor declared, the bools start false and the enum starts at its zero
        /// value.
        /// </summary>
        bool _AutoSave;
        TypeOfSaveTiming _SaveTiming;
        bool _ClearAfterSaving;
        /// <summary>
        /// Boxed as ValueType, so the interval's concrete type is whatever the setter received;
        /// readers must cast it back to use it.
        /// </summary>
        System.ValueType _Interval;
        /// <summary>
        /// Absolute times are kept in insertion order as boxed values; AddAbsoluteTime neither
        /// sorts them nor drops duplicates.
        /// </summary>
        ArrayList _listAbsoluteTime;
        string _SaveFolder;
        string _SaveDateFolder;

        /// <summary>
        /// 自動保存を行うかどうか。
        /// </summary>
        public bool AutoSave
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get{ return _AutoSave; }
            [param: MarshalAs(UnmanagedType.U1)]
            set{ _AutoSave = value; }
        }

        /// <summary>
        /// 保存タイミングを取得または設定する。
        /// </summary>
        public TypeOfSaveTiming SaveTiming
        {
            get{ return _SaveTiming; }
            set{ _SaveTiming = value; }
        }

        /// <summary>
        /// データを保存したらデータを消去するかどうか。
        /// </summary>
        public bool ClearAfterSaving
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get{ return _ClearAfterSaving; }
            [param: MarshalAs(UnmanagedType.U1)]
            set{ _ClearAfterSaving = value; }
        }

        /// <summary>
        /// 定期保存モードの保存間隔。
        /// </summary>
        public System.ValueType Interval
        {
            get{ return _Interval; }
            set{ _Interval = value; }
        }

        /// <summary>
        /// 保存フォルダ。
        /// </summary>
        public string SaveFolder
        {
            get{ return _SaveFolder; }
            set{ _SaveFolder = value; }
        }

        /// <summary>
        /// 日付フォルダ。
        /// </summary>
        public string SaveDateFolder
        {
            get{ return _SaveDateFolder; }
            set{ _SaveDateFolder = value; }
        }

        /// <summary>
        /// 絶対時刻リストの項目数
        /// </summary>
        public int CountAbsoluteTime
        {
            get{ return _listAbsoluteTime.Count; }
        }
        /// <summary>
        /// 絶対時間指定で時刻を追加する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddAbsoluteTime(System.ValueType t)
        {
            // Any value type is accepted, with no check that it is a time; the result is true on
            // every call.
            _listAbsoluteTime.Add(t);
            return true;
        }
        
    }
}
