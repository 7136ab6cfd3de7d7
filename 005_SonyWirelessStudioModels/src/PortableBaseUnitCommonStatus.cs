/*
 * Keeps the latest common status of a portable base unit as observable properties that are safe to
 * use from several threads, with one backing field for each value. Each getter reads its field
 * under a lock on the instance. Each setter compares and stores under that same lock, then raises
 * a change notification with the property's name only when the stored value actually changed.
 * Writers on any thread can update values while readers always see whole values, and listeners
 * hear only real changes. The properties are independent, so setting one never touches another and
 * no call order is needed.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class PortableBaseUnitCommonStatus : ObservableObject, IPortableBaseUnitCommonStatus
    {
        /// <summary>
        /// Both bytes start at 0, so a reader cannot tell a value that was never set from a
        /// received 0.
        /// </summary>
        byte commonAlert;
        byte commonError;
        /// <summary>
        /// The enum fields start at their Unknown, NoFunction or AllUnknown members, and readers
        /// see those values until the first update. If the first write carries that same value, the
        /// setter sees no change and raises nothing.
        /// </summary>
        AntAtt antAttA = AntAtt.Unknown;
        AntAtt antAttB =  AntAtt.Unknown;
        AntDCOut antDCOut = AntDCOut.Unknown;
        AnalogOutputLevel analogOutputLevel = AnalogOutputLevel.NoFunction;
        AesEbuLvl aesEbuLvl = AesEbuLvl.Unknown;
        WordSync wordSync = WordSync.Unknown;
        HPMonitorMode hpMonitorMode = HPMonitorMode.Unknown;
        /// <summary>
        /// Starts null, so readers get null until a name has been set.
        /// </summary>
        string pbName;
        AlertFunctionSetting alertFunctionSetting = AlertFunctionSetting.AllUnknown;
        /// <summary>
        /// Starts at 0, which the property's own table gives as no output, so an unset value reads
        /// the same as an explicit "no output".
        /// </summary>
        byte hpMonitorSetting;
        QLSensitivity qlSensitivity = QLSensitivity.NoFunction;

        /// <summary>
        /// Common Alert情報です。
        /// 詳細はサードパーティ通信仕様書を参照してください。
        /// </summary>
        public byte CommonAlert
        {
            // The lock makes this read wait for a setter that is mid-update on another thread.
            // Every property here locks on the instance itself, so outside code that locks this
            // object also blocks these reads and writes.
            get
            {
                lock (this)
                {
                    return commonAlert;
                }
            }
            set
            {
                // The flag carries the decision out of the lock, so the notification can be raised
                // after the lock is released.
                var valueChanged = false;
                lock (this)
                {
                    // Equal values are ignored: setting 5 when 5 is stored changes nothing and
                    // raises no event, so repeated identical status updates stay silent.
                    if (commonAlert != value)
                    {
                        commonAlert = value;
                        valueChanged = true;
                    }
                }

                // Raising the event outside the lock means handlers run without this object's lock
                // held. A handler that waits on another thread reading these properties therefore
                // cannot deadlock against this setter. The field is already stored at this point,
                // so a handler reading the property sees the new value unless another writer has
                // replaced it in between.
                if (valueChanged)
                {
                    // Notifications are keyed by this literal, so renaming the property without
                    // updating the string sends listeners a name that no longer exists.
                    RaisePropertyChanged("CommonAlert");
                }
            }
        }

        /// <summary>
        /// Common Error情報です。
        /// 詳細はサードパーティ通信仕様書を参照してください。
        /// </summary>
        public byte CommonError
        {
            get
            {
                lock (this)
                {
                    return commonError;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (commonError != value)
                    {
                        commonError = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("CommonError");
                }
            }
        }

        /// <summary>
        /// ANT-A入力のゲインを完全スキャンした時に検出された最大減衰量です。
        /// 0～63（0～+63dB）
        /// </summary>
        public AntAtt AntAttA
        {
            // Held as an AntAtt, not as the raw byte that the settings model uses for the same
            // reading. It is stored as given, with no check against the 0 to 63 range described
            // above.
            get
            {
                lock (this)
                {
                    return antAttA;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (antAttA != value)
                    {
                        antAttA = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("AntAttA");
                }
            }
        }

        /// <summary>
        /// ANT-B入力のゲインを完全スキャンした時に検出された最大減衰量です。
        /// 0～63（0～+63dB）
        /// </summary>
        public AntAtt AntAttB
        {
            // Kept in its own field and notified separately from AntAttA, so updating one branch
            // never signals a change on the other.
            get
            {
                lock (this)
                {
                    return antAttB;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (antAttB != value)
                    {
                        antAttB = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("AntAttB");
                }
            }
        }

        /// <summary>
        /// ANT-DC OUTの設定値です。
        /// </summary>
        public AntDCOut AntDCOut
        {
            get
            {
                lock (this)
                {
                    return antDCOut;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (antDCOut != value)
                    {
                        antDCOut = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("AntDCOut");
                }
            }
        }

        /// <summary>
        /// ANALOG LEVELの設定値です。
        /// </summary>
        public AnalogOutputLevel AnalogOutputLevel
        {
            get
            {
                lock (this)
                {
                    return analogOutputLevel;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (analogOutputLevel != value)
                    {
                        analogOutputLevel = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("AnalogOutputLevel");
                }
            }
        }

        /// <summary>
        /// AES LEVELの設定値です。
        /// </summary>
        public AesEbuLvl AesEbuLvl
        {
            get
            {
                lock (this)
                {
                    return aesEbuLvl;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (aesEbuLvl != value)
                    {
                        aesEbuLvl = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("AesEbuLvl");
                }
            }
        }

        /// <summary>
        /// Word Syncの設定値です。
        /// </summary>
        public WordSync WordSync
        {
            get
            {
                lock (this)
                {
                    return wordSync;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (wordSync != value)
                    {
                        wordSync = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("WordSync");
                }
            }
        }

        /// <summary>
        /// モニター音の出力モード設定情報です。
        /// </summary>
        public HPMonitorMode HPMonitorMode
        {
            get
            {
                lock (this)
                {
                    return hpMonitorMode;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (hpMonitorMode != value)
                    {
                        hpMonitorMode = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("HPMonitorMode");
                }
            }
        }

        /// <summary>
        /// 親機名称です。
        /// </summary>
        public string PBName
        {
            get
            {
                lock (this)
                {
                    return pbName;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    // For strings, != compares contents ordinally. Assigning an equal name from a
                    // new string object raises nothing, while null and the empty string count as
                    // different values.
                    if (pbName != value)
                    {
                        pbName = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("PBName");
                }
            }
        }

        /// <summary>
        /// Alert機能設定の値が設定されます
        /// </summary>
        public AlertFunctionSetting AlertFunctionSetting
        {
            get
            {
                lock (this)
                {
                    return alertFunctionSetting;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (alertFunctionSetting != value)
                    {
                        alertFunctionSetting = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("AlertFunctionSetting");
                }
            }
        }

        /// <summary>
        /// HP出力のモニター音の出力先を表す情報です。
        /// value = 0:出力しない
        ///       = 1:左（L）チャンネルの音だけ
        ///       = 2:右（R）チャンネルの音だけ
        ///       = 3:左+右チャンネルの音（=ミックス音）
        /// </summary>
        public byte HPMonitorSetting
        {
            // Stored as a raw byte with no check against the 0 to 3 table above; a value such as 7
            // is kept and announced like any other.
            get
            {
                lock (this)
                {
                    return hpMonitorSetting;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (hpMonitorSetting != value)
                    {
                        hpMonitorSetting = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("HPMonitorSetting");
                }
            }
        }

        /// <summary>
        /// QuickLink感度情報です。
        /// </summary>
        public QLSensitivity QLSensitivity
        {
            get
            {
                lock (this)
                {
                    return qlSensitivity;
                }
            }
            set
            {
                var valueChanged = false;
                lock (this)
                {
                    if (qlSensitivity != value)
                    {
                        qlSensitivity = value;
                        valueChanged = true;
                    }
                }

                if (valueChanged)
                {
                    RaisePropertyChanged("QLSensitivity");
                }
            }
        }
    }
}
