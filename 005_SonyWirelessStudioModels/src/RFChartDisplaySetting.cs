/*
 * Keeps the RF graph's display options in step with one 32-bit word of parameter setting memory,
 * which subclasses read and write through GetValueFromDwlNc and SetValueToDwlNc. Each flag
 * property, and the time mode, has a cached field. When a setter sees a real change, it raises
 * PropertyChanged and calls a PutDwlNc_ wrapper that passes a fixed bit number to PutDwlNcCommon.
 * PutDwlNcCommon rewrites only that bit and then calls Save on the memory. GetDwlNc works the
 * other way: it decodes bits 0–7 and 16–31 into the properties, so it must run before the
 * properties reflect what is stored. RFLevelViewMode is not stored; it is derived from the detail
 * and min flags.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Diagnostics.CodeAnalysis;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Display settings for RF graph
    /// </summary>
    public abstract class RFChartDisplaySetting : ObservableObject, IRFChartDisplaySetting
    {
        /// <summary>
        /// Shared with subclasses, which give the word's location through the two abstract
        /// accessors. Save is called on it after every single-bit write, so each property change is
        /// persisted on its own rather than batched.
        /// </summary>
        protected IDwlNc dwlNc; // parameter setting memory

        // bit number of parameter setting memory
        // IsDetailRFLevel              0bit  (0-origin no.)
        // IsIndividualMin              1bit  (0-origin no.)
        // AveLevel                    16bit  
        // MaxLevel                    17bit 
        // MinLevel                    18bit 
        // ABranchIndividualMax        19bit 
        // BBranchIndividualMax        20bit 
        // DiversityIndividualMax      21bit 
        // ABranchIndividualMin        22bit
        // BBranchIndividualMin        23bit  
        // DiversityIndividualMin      24bit
        // CBranchIndividualMax        25bit 
        // DBranchIndividualMax        26bit 
        // CBbranchIndividualMin       27bit 
        // DBranchIndividualMin        28bit 
        // AF                          29bit
        // Battery                     30bit
        // RFRemote                    31bit
        // QL                           2bit
        // Alert                        3bit
        // Time                         4bit (12/24h)  
        // Mark(DDT)                    5bit
        // MarkDiversity                6bit
        // GraphLegends                 7bit


        private bool isDetailRFLevel;
        /// <summary>
        /// Backing fields for the properties below, one per stored bit. They stay false until
        /// GetDwlNc decodes the stored word or a setter changes them.
        /// </summary>
        private bool isIndividualMin;
        private bool rfLevelOverviewDiversityAveLevel;
        private bool rfLevelOverviewDiversityMaxLevel;
        private bool rfLevelOverviewDiversityMinLevel;
        private bool rfLevelDetailIndividualMaxABranch;
        private bool rfLevelDetailIndividualMaxBBranch;
        /// <summary>
        /// The C and D branch fields map to bits 25–28, after the A, B and diversity bits 19–24, so
        /// branch letters do not run in bit order.
        /// </summary>
        private bool rfLevelDetailIndividualMaxCBranch;
        private bool rfLevelDetailIndividualMaxDBranch;
        private bool rfLevelDetailIndividualMaxDiversity;
        private bool rfLevelDetailIndividualMinABranch;
        private bool rfLevelDetailIndividualMinBBranch;
        private bool rfLevelDetailIndividualMinCBranch;
        private bool rfLevelDetailIndividualMinDBranch;
        private bool rfLevelDetailIndividualMinDiversity;
        private bool qlIsOn;
        private bool afIsOn;
        private bool batteryIsOn;
        private bool rfRemoteIsOn;
        /// <summary>
        /// The default enum value stays in effect until GetDwlNc runs. After that, only Absolute and
        /// Relative are produced.
        /// </summary>
        private RFChartTimeMode timeMode;
        /// <summary>
        /// Backs bit 3. Like the other flags here, it is only written through its property so that
        /// memory stays in step.
        /// </summary>
        private bool alertAndAlertListIsOn;
        private bool markListIsOn;
        /// <summary>
        /// Backs bit 6.
        /// </summary>
        private bool markDiversityMaxHoldDiversityMinHold;
        private bool graphLegends;

        /// <summary>
        /// Get the value of setting memory
        /// </summary>
        /// <returns>Value of setting memory</returns>
        protected abstract uint GetValueFromDwlNc();

        /// <summary>
        /// Set parameter to setting memory
        /// </summary>
        /// <param name="value"></param>
        protected abstract void SetValueToDwlNc(uint value);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="iDwlNc">Parameter setting memory</param>
        public RFChartDisplaySetting(IDwlNc iDwlNc)
        {
            // Only the reference is kept and nothing is read yet. Until GetDwlNc runs, every flag
            // reads false whatever memory holds.
            dwlNc = iDwlNc;
        }

        /// <summary>
        /// Save parameters of overview and detail to setting memory
        /// </summary>
        /// <param name="overview">Overview / Detail</param>
        public void PutDwlNc_OverViewDetail(int overview)
        {
            // Bit 0: 1 selects the detail view and 0 the overview. RFLevelViewMode depends on this
            // bit.
            PutDwlNcCommon(overview, 0);
        }

        /// <summary>
        /// Save parameters of IndividualMaxMin to setting memory
        /// </summary>
        /// <param name="maxMin">IndividualMaxMin</param>
        public void PutDwlNc_IndividualMaxMin(int maxMin)
        {
            // Bit 1: in the detail view, 1 shows the individual minimum traces and 0 the
            // individual maximum traces.
            PutDwlNcCommon(maxMin, 1);
        }

        /// <summary>
        /// Save parameters of QL to setting memory
        /// </summary>
        /// <param name="ql">QL</param>
        public void PutDwlNc_QL(int ql)
        {
            // Bit 2 holds the QL on/off flag.
            PutDwlNcCommon(ql, 2);
        }

        /// <summary>
        /// Save parameters of Alert to setting memory
        /// </summary>
        /// <param name="alert">Alert</param>
        public void PutDwlNc_Alert(int alert)
        {
            // Bit 3 holds the alert and alert list flag.
            PutDwlNcCommon(alert, 3);
        }

        /// <summary>
        /// Save parameters of Time to setting memory
        /// </summary>
        /// <param name="time">Time</param>
        public void PutDwlNc_Time(int time)
        {
            // Bit 4. The TimeMode setter passes 0 for Absolute and 1 for any other mode.
            PutDwlNcCommon(time, 4);
        }

        /// <summary>
        /// Save parameters of MarkList to setting memory
        /// </summary>
        /// <param name="markList">MarkList</param>
        public void PutDwlNc_MarkList(int markList)
        {
            // Bit 5 holds the mark list flag.
            PutDwlNcCommon(markList, 5);
        }

        /// <summary>
        /// Save parameters of MarkDiversity to setting memory
        /// </summary>
        /// <param name="markDiversity">MarkDiversity</param>
        public void PutDwlNc_MarkDiversity(int markDiversity)
        {
            // Bit 6 holds the combined diversity max/min hold mark flag.
            PutDwlNcCommon(markDiversity, 6);
        }

        /// <summary>
        /// Save parameters of GraphLegends to setting memory
        /// </summary>
        /// <param name="graphLegends">GraphLegends</param>
        public void PutDwlNc_GraphLegends(int graphLegends)
        {
            // Bit 7 is the last flag in the low byte. No wrapper targets bits 8–15.
            PutDwlNcCommon(graphLegends, 7);
        }

        /// <summary>
        /// Save parameters of AveLevel to setting memory
        /// </summary>
        /// <param name="aveLevel">AveLevel</param>
        public void PutDwlNc_AveLevel(int aveLevel)
        {
            // Bits 16–18 hold the three overview diversity traces: average, max and min.
            PutDwlNcCommon(aveLevel, 16);
        }

        /// <summary>
        /// Save parameters of MaxLevel to setting memory
        /// </summary>
        /// <param name="maxLevel">MaxLevel</param>
        public void PutDwlNc_MaxLevel(int maxLevel)
        {
            // Bit 17 holds the overview maximum level trace.
            PutDwlNcCommon(maxLevel, 17);
        }

        /// <summary>
        /// Save parameters of MinLevel to setting memory
        /// </summary>
        /// <param name="minLevel">MinLevel</param>
        public void PutDwlNc_MinLevel(int minLevel)
        {
            // Bit 18 holds the overview minimum level trace.
            PutDwlNcCommon(minLevel, 18);
        }

        /// <summary>
        /// Save parameters of ABranchIndividualMax to setting memory
        /// </summary>
        /// <param name="aBranchIndividualMax">ABranchIndividualMax</param>
        public void PutDwlNc_ABranchIndividualMax(int aBranchIndividualMax)
        {
            // Bits 19–21 are the individual maximum traces for branch A, branch B and diversity,
            // in that order.
            PutDwlNcCommon(aBranchIndividualMax, 19);
        }

        /// <summary>
        /// Save parameters of BBranchIndividualMax to setting memory
        /// </summary>
        /// <param name="bBranchIndividualMax">BBranchIndividualMax</param>
        public void PutDwlNc_BBranchIndividualMax(int bBranchIndividualMax)
        {
            // Bit 20 holds the B branch individual maximum.
            PutDwlNcCommon(bBranchIndividualMax, 20);
        }

        /// <summary>
        /// Save parameters of DiversityIndividualMax to setting memory
        /// </summary>
        /// <param name="diversityIndividualMax">DiversityIndividualMax</param>
        public void PutDwlNc_DiversityIndividualMax(int diversityIndividualMax)
        {
            // Bit 21 holds the diversity individual maximum, placed before the C and D branches.
            PutDwlNcCommon(diversityIndividualMax, 21);
        }

        /// <summary>
        /// Save parameters of ABranchIndividualMin to setting memory
        /// </summary>
        /// <param name="aBranchIndividualMin">ABranchIndividualMin</param>
        public void PutDwlNc_ABranchIndividualMin(int aBranchIndividualMin)  
        {
            // Bits 22–24 are the individual minimum traces for branch A, branch B and diversity.
            PutDwlNcCommon(aBranchIndividualMin, 22);
        }

        /// <summary>
        /// Save parameters of BBranchIndividualMin to setting memory
        /// </summary>
        /// <param name="bBranchIndividualMin">BBranchIndividualMin</param>
        public void PutDwlNc_BBranchIndividualMin(int bBranchIndividualMin)
        {
            // Bit 23 holds the B branch individual minimum.
            PutDwlNcCommon(bBranchIndividualMin, 23);
        }

        /// <summary>
        /// Save parameters of DiversityIndividualMin to setting memory
        /// </summary>
        /// <param name="diversityIndividualMin">DiversityIndividualMin</param>
        public void PutDwlNc_DiversityIndividualMin(int diversityIndividualMin)  
        {
            // Bit 24 holds the diversity individual minimum. The C and D branch bits follow it.
            PutDwlNcCommon(diversityIndividualMin, 24);
        }

        /// <summary>
        /// Save parameters of CBranchIndividualMax to setting memory
        /// </summary>
        /// <param name="cBranchIndividualMax">CBranchIndividualMax</param>
        public void PutDwlNc_CBranchIndividualMax(int cBranchIndividualMax)
        {
            // Bits 25 and 26 hold the C and D branch maximum traces. Bits 27 and 28 hold their
            // minimum traces.
            PutDwlNcCommon(cBranchIndividualMax, 25);
        }

        /// <summary>
        /// Save parameters of DBranchIndividualMax to setting memory
        /// </summary>
        /// <param name="dBranchIndividualMax">DBranchIndividualMax</param>
        public void PutDwlNc_DBranchIndividualMax(int dBranchIndividualMax)
        {
            // Bit 26 holds the D branch individual maximum.
            PutDwlNcCommon(dBranchIndividualMax, 26);
        }

        /// <summary>
        /// Save parameters of CBbranchIndividualMin to setting memory
        /// </summary>
        /// <param name="cBbranchIndividualMin">CBbranchIndividualMin</param>
        public void PutDwlNc_CBbranchIndividualMin(int cBbranchIndividualMin)  
        {
            // Bit 27 holds the C branch individual minimum.
            PutDwlNcCommon(cBbranchIndividualMin, 27);
        }

        /// <summary>
        /// Save parameters of DBranchIndividualMin to setting memory
        /// </summary>
        /// <param name="dBranchIndividualMin">DBranchIndividualMin</param>
        public void PutDwlNc_DBranchIndividualMin(int dBranchIndividualMin)  
        {
            // Bit 28 holds the D branch individual minimum.
            PutDwlNcCommon(dBranchIndividualMin, 28);
        }

        /// <summary>
        /// Save parameters of AF to setting memory
        /// </summary>
        /// <param name="af">AF</param>
        public void PutDwlNc_AF(int af)
        {
            // Bits 29–31 hold AF, battery and RF remote. Their setters call these wrappers outside
            // the lock.
            PutDwlNcCommon(af, 29);
        }

        /// <summary>
        /// Save parameters of Battery to setting memory
        /// </summary>
        /// <param name="battery">Battery</param>
        public void PutDwlNc_Battery(int battery)
        {
            // Bit 30 holds the battery remaining display flag.
            PutDwlNcCommon(battery, 30);
        }

        /// <summary>
        /// Save parameters of RFRemote to setting memory
        /// </summary>
        /// <param name="rfRemote">RFRemote</param>
        public void PutDwlNc_RFRemote(int rfRemote)
        {
            // Bit 31 is the top bit. 1u << 31 still fits in a uint, so the shift in PutDwlNcCommon
            // does not overflow here.
            PutDwlNcCommon(rfRemote, 31);
        }

        /// <summary>
        /// Save parameters to setting memory
        /// </summary>
        /// <param name="value">parameter</param>
        /// <param name="bitShift">bit number of parameter</param>
        protected virtual void PutDwlNcCommon(int value, int bitShift)
        {
            // Read-modify-write: the whole word is fetched so that every bit other than the target
            // is written back unchanged, including bits 8–15, which this class never uses.
            uint mem = GetValueFromDwlNc();

            // Valid bit numbers are 0 to 31. C# keeps only the low five bits of a uint shift
            // count, so 32 would act as 0.
            uint set = 1u << bitShift;
            // Gives all ones except the target bit, for example 0xFFFFFFF7 for bitShift 3. The AND
            // with uint.MaxValue leaves ~set as it is.
            uint msk = uint.MaxValue & ~set;
            // Forces the target bit to 0 and keeps the rest: mem 0x0000000F with bitShift 3 gives
            // 0x00000007.
            uint dwlNcClear = mem & msk;

            // Adding set is the same as OR-ing it in, because the bit was just cleared and no
            // carry can occur. Any nonzero value, negative ones included, sets the bit: 0x7 + 0x8
            // = 0xF, while value 0 leaves 0x7.
            uint dwlNc = value == 0 ? dwlNcClear : dwlNcClear + set;

            // The subclass stores the rebuilt word wherever GetValueFromDwlNc read it from.
            SetValueToDwlNc(dwlNc);
            // The this qualifier is needed because the local dwlNc above hides the field of the
            // same name. Save runs once per call, so once per bit changed.
            this.dwlNc.Save();
        }

        /// <summary>
        /// Get parameters which is used parameter setting memory
        /// </summary>
        public virtual void GetDwlNc()
        {
            // Reads the stored word and decodes it. Each property whose value differs raises
            // PropertyChanged and writes its bit back through its setter. That bit equals the one
            // just read, so memory keeps its value, but Save still runs once per changed property.
            GetDwlNc(GetValueFromDwlNc());
        }

        /// <summary>
        /// Get parameters from setting memory
        /// </summary>
        /// <param name="displaySettingValue"> parameters in setting memory</param>
        protected void GetDwlNc(uint displaySettingValue)
        {
            // Tests single-bit masks one at a time, bits 0–7 first and then 16–31. Each assignment
            // goes through the property setter, so a listener gets one notice per flag that
            // actually changed. For example, 0x00000011 sets IsDetailRFLevel true and TimeMode to
            // Relative and clears every other flag.
            if ((displaySettingValue & 0x00000001u) == 0)  // Over
            {
                IsDetailRFLevel = false;
            }
            else  // Detail
            {
                IsDetailRFLevel = true;
            }

            // Decoded after bit 0, so one call can raise RFLevelViewMode twice: first with the new
            // detail flag and the old min flag, then with both new.
            if ((displaySettingValue & 0x00000002u) == 0)  // Max
            {
                IsIndividualMin = false;
            }
            else  // Min
            {
                IsIndividualMin = true;
            }

            // Bit 2 feeds QLIsOn, whose setter takes the lock on this object.
            if ((displaySettingValue & 0x00000004u) == 0)  // Off
            {
                QLIsOn = false;
            }
            else  // On
            {
                QLIsOn = true;
            }

            // Bit 3 feeds AlertAndAlertListIsOn.
            if ((displaySettingValue & 0x00000008u) == 0)  // Off
            {
                AlertAndAlertListIsOn = false;
            }
            else  // On
            {
                AlertAndAlertListIsOn = true;
            }

            // Clear means Absolute and set means Relative. The TimeMode setter writes the same
            // mapping back.
            if ((displaySettingValue & 0x00000010u) == 0)  // 12h
            {
                TimeMode = RFChartTimeMode.Absolute;
            }
            else  // 24h
            {
                TimeMode = RFChartTimeMode.Relative;
            }

            // Bit 5 feeds MarkListIsOn.
            if ((displaySettingValue & 0x00000020u) == 0)  // Off
            {
                MarkListIsOn = false;
            }
            else  // On
            {
                MarkListIsOn = true;
            }

            // Bit 6 feeds MarkDiversityMaxHoldDiversityMinHold.
            if ((displaySettingValue & 0x00000040u) == 0)  // Off
            {
                MarkDiversityMaxHoldDiversityMinHold = false;
            }
            else  // On
            {
                MarkDiversityMaxHoldDiversityMinHold = true;
            }

            // Bit 7 is the last bit tested in the low byte. The next mask jumps to 0x00010000, so
            // bits 8–15 are never read.
            if ((displaySettingValue & 0x00000080u) == 0)
            {
                GraphLegends = false;
            }
            else
            {
                GraphLegends = true;
            }

            // Bits 16–18 feed the three overview diversity traces.
            if ((displaySettingValue & 0x00010000u) == 0)
            {
                RFLevelOverviewDiversityAveLevel = false;
            }
            else
            {
                RFLevelOverviewDiversityAveLevel = true;
            }

            if ((displaySettingValue & 0x00020000u) == 0)
            {
                RFLevelOverviewDiversityMaxLevel = false;
            }
            else
            {
                RFLevelOverviewDiversityMaxLevel = true;
            }

            if ((displaySettingValue & 0x00040000u) == 0)
            {
                RFLevelOverviewDiversityMinLevel = false;
            }
            else
            {
                RFLevelOverviewDiversityMinLevel = true;
            }

            // Masks 0x00080000 to 0x00200000 are bits 19–21, the maximum traces for A, B and
            // diversity.
            if ((displaySettingValue & 0x00080000u) == 0)
            {
                RFLevelDetailIndividualMaxABranch = false;
            }
            else
            {
                RFLevelDetailIndividualMaxABranch = true;
            }

            if ((displaySettingValue & 0x00100000u) == 0)
            {
                RFLevelDetailIndividualMaxBBranch = false;
            }
            else
            {
                RFLevelDetailIndividualMaxBBranch = true;
            }

            if ((displaySettingValue & 0x00200000u) == 0)
            {
                RFLevelDetailIndividualMaxDiversity = false;
            }
            else
            {
                RFLevelDetailIndividualMaxDiversity = true;
            }

            // Masks 0x00400000 to 0x01000000 are bits 22–24, the minimum traces for A, B and
            // diversity.
            if ((displaySettingValue & 0x00400000u) == 0)
            {
                RFLevelDetailIndividualMinABranch = false;
            }
            else
            {
                RFLevelDetailIndividualMinABranch = true;
            }

            if ((displaySettingValue & 0x00800000u) == 0)
            {
                RFLevelDetailIndividualMinBBranch = false;
            }
            else
            {
                RFLevelDetailIndividualMinBBranch = true;
            }

            if ((displaySettingValue & 0x01000000u) == 0)
            {
                RFLevelDetailIndividualMinDiversity = false;
            }
            else
            {
                RFLevelDetailIndividualMinDiversity = true;
            }

            // Masks 0x02000000 to 0x10000000 are bits 25–28: C max, D max, C min and D min.
            if ((displaySettingValue & 0x02000000u) == 0)
            {
                RFLevelDetailIndividualMaxCBranch = false;
            }
            else
            {
                RFLevelDetailIndividualMaxCBranch = true;
            }

            if ((displaySettingValue & 0x04000000u) == 0)
            {
                RFLevelDetailIndividualMaxDBranch = false;
            }
            else
            {
                RFLevelDetailIndividualMaxDBranch = true;
            }

            if ((displaySettingValue & 0x08000000u) == 0)
            {
                RFLevelDetailIndividualMinCBranch = false;
            }
            else
            {
                RFLevelDetailIndividualMinCBranch = true;
            }

            if ((displaySettingValue & 0x10000000u) == 0)
            {
                RFLevelDetailIndividualMinDBranch = false;
            }
            else
            {
                RFLevelDetailIndividualMinDBranch = true;
            }

            // The top three bits are decoded with conditional expressions, with the same result as
            // the if/else blocks above. 0xE0000000 turns on AF, battery and RF remote.
            AFIsOn = (displaySettingValue & 0x20000000u) != 0 ? true : false;
            BatteryIsOn = (displaySettingValue & 0x40000000u) != 0 ? true : false;
            RFRemoteIsOn = (displaySettingValue & 0x80000000u) != 0 ? true : false;
        }

        /// <summary>
        /// DetailRFLevel (Overview/Detail)
        /// </summary>
        public bool IsDetailRFLevel        
        {
            // This getter and setter read and write the field without the lock that most other
            // properties here take.
            get 
            {
                return isDetailRFLevel;
            }
            set
            {
                // An equal value returns early, so no event is raised and nothing is written or
                // saved.
                if (isDetailRFLevel != value)
                {
                    isDetailRFLevel = value;
                    // Listeners are told before the bit is written. A handler that reads memory at
                    // this point still sees the old bit.
                    RaisePropertyChanged("IsDetailRFLevel");

                    if (isDetailRFLevel == true)
                    {
                        // Sets bit 0 and saves.
                        PutDwlNc_OverViewDetail(1);
                    }
                    else
                    {
                        PutDwlNc_OverViewDetail(0);
                    }

                    // RFLevelViewMode is derived from this flag, so its notice follows the change.
                    // It comes last, after memory has been saved.
                    RaisePropertyChanged("RFLevelViewMode");
                }
            }
        }

        /// <summary>
        /// IndividualMaxMin (Max/Min)
        /// </summary>
        public bool IsIndividualMin
        {
            get 
            {
                return isIndividualMin;
            }
            set
            {
                // Same early return on an unchanged value as IsDetailRFLevel.
                if (isIndividualMin != value)
                {
                    isIndividualMin = value;
                    RaisePropertyChanged("IsIndividualMin");

                    if (isIndividualMin == true)
                    {
                        // Sets bit 1 and saves.
                        PutDwlNc_IndividualMaxMin(1);
                    }
                    else
                    {
                        PutDwlNc_IndividualMaxMin(0);
                    }

                    // Raised even in the overview, where RFLevelViewMode stays Overview whatever
                    // this flag holds.
                    RaisePropertyChanged("RFLevelViewMode");
                }
            }
        }

        /// <summary>
        /// Mode of RF level of RF graph
        /// </summary>
        public RFChartRFLevelViewMode RFLevelViewMode
        {
            // This is derived, not stored: Overview whenever IsDetailRFLevel is false, otherwise
            // DetailIndividualMin or DetailIndividualMax by IsIndividualMin. The two flags are read one after the
            // other, not as a pair.
            get
            {
                // Example: IsDetailRFLevel true with IsIndividualMin false gives
                // DetailIndividualMax. With IsDetailRFLevel false, the min flag is never
                // consulted.
                lock (this)
                {
                    if (IsDetailRFLevel)
                    {
                        if (IsIndividualMin)
                            return RFChartRFLevelViewMode.DetailIndividualMin;
                        else
                            return RFChartRFLevelViewMode.DetailIndividualMax;
                    }
                    else
                        return RFChartRFLevelViewMode.Overview;
                }
            }
        }

        /// <summary>
        /// AverageLevel of Overview 
        /// </summary>
        public bool RFLevelOverviewDiversityAveLevel
        {
            get
            {
                lock (this)
                {
                    return rfLevelOverviewDiversityAveLevel;
                }
            }
            set
            {
                // The monitor on this object is held through the check, the event and the memory
                // write, so PropertyChanged handlers run while it is held. Monitor locks are
                // reentrant, so a handler on the same thread can still call these getters.
                lock (this)
                {
                    // Skipping equal values keeps GetDwlNc from re-saving flags that already
                    // match.
                    if (rfLevelOverviewDiversityAveLevel != value)
                    {
                        rfLevelOverviewDiversityAveLevel = value;
                        RaisePropertyChanged("RFLevelOverviewDiversityAveLevel");

                        if (rfLevelOverviewDiversityAveLevel == true)
                        {
                            // Sets bit 16 and saves while still under the lock.
                            PutDwlNc_AveLevel(1);
                        }
                        else
                        {
                            // Clears bit 16 and saves.
                            PutDwlNc_AveLevel(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// MaxLevel of Overview 
        /// </summary>
        public bool RFLevelOverviewDiversityMaxLevel
        {
            get
            {
                lock (this)
                {
                    return rfLevelOverviewDiversityMaxLevel;
                }
            }
            set
            {
                lock (this)
                {
                    // Follows the same pattern as the average level: compare, store, notify, then
                    // write bit 17.
                    if (rfLevelOverviewDiversityMaxLevel != value)
                    {
                        rfLevelOverviewDiversityMaxLevel = value;
                        RaisePropertyChanged("RFLevelOverviewDiversityMaxLevel");

                        if (rfLevelOverviewDiversityMaxLevel == true)
                        {
                            // Sets bit 17.
                            PutDwlNc_MaxLevel(1);
                        }
                        else
                        {
                            PutDwlNc_MaxLevel(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// MinLevel of Overview 
        /// </summary>
        public bool RFLevelOverviewDiversityMinLevel
        {
            get
            {
                lock (this)
                {
                    return rfLevelOverviewDiversityMinLevel;
                }
            }
            set
            {
                lock (this)
                {
                    // Same pattern for bit 18.
                    if (rfLevelOverviewDiversityMinLevel != value)
                    {
                        rfLevelOverviewDiversityMinLevel = value;
                        RaisePropertyChanged("RFLevelOverviewDiversityMinLevel");

                        if (rfLevelOverviewDiversityMinLevel == true)
                        {
                            // Sets bit 18.
                            PutDwlNc_MinLevel(1);
                        }
                        else
                        {
                            PutDwlNc_MinLevel(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A branch level(Max) IndividualMax of Detail
        /// </summary>
        public bool RFLevelDetailIndividualMaxABranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMaxABranch;
                }
            }
            set
            {
                lock (this)
                {
                    // Detail maximum traces use bits 19–21 and 25–26; this property uses bit 19.
                    if (rfLevelDetailIndividualMaxABranch != value)
                    {
                        rfLevelDetailIndividualMaxABranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMaxABranch");

                        if (rfLevelDetailIndividualMaxABranch == true)
                        {
                            // Sets bit 19.
                            PutDwlNc_ABranchIndividualMax(1);
                        }
                        else
                        {
                            PutDwlNc_ABranchIndividualMax(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// B branch level(Max) of IndividualMax of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMaxBBranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMaxBBranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMaxBBranch != value)
                    {
                        rfLevelDetailIndividualMaxBBranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMaxBBranch");

                        if (rfLevelDetailIndividualMaxBBranch == true)
                        {
                            // Sets bit 20.
                            PutDwlNc_BBranchIndividualMax(1);
                        }
                        else
                        {
                            PutDwlNc_BBranchIndividualMax(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// C branch level(Max) of IndividualMax of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMaxCBranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMaxCBranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMaxCBranch != value)
                    {
                        rfLevelDetailIndividualMaxCBranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMaxCBranch");

                        if (rfLevelDetailIndividualMaxCBranch == true)
                        {
                            // Sets bit 25, which lies after the diversity bits rather than next to
                            // the A and B bits.
                            PutDwlNc_CBranchIndividualMax(1);
                        }
                        else
                        {
                            PutDwlNc_CBranchIndividualMax(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// D branch level(Max) of IndividualMax of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMaxDBranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMaxDBranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMaxDBranch != value)
                    {
                        rfLevelDetailIndividualMaxDBranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMaxDBranch");

                        if (rfLevelDetailIndividualMaxDBranch == true)
                        {
                            // Sets bit 26.
                            PutDwlNc_DBranchIndividualMax(1);
                        }
                        else
                        {
                            PutDwlNc_DBranchIndividualMax(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Diversity level(Max) of IndividualMax of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMaxDiversity
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMaxDiversity;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMaxDiversity != value)
                    {
                        rfLevelDetailIndividualMaxDiversity = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMaxDiversity");

                        if (rfLevelDetailIndividualMaxDiversity == true)
                        {
                            // Sets bit 21.
                            PutDwlNc_DiversityIndividualMax(1);
                        }
                        else
                        {
                            PutDwlNc_DiversityIndividualMax(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///　A branch level(Min) of IndividualMin of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMinABranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMinABranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMinABranch != value)
                    {
                        rfLevelDetailIndividualMinABranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMinABranch");

                        if (rfLevelDetailIndividualMinABranch == true)
                        {
                            // Sets bit 22.
                            PutDwlNc_ABranchIndividualMin(1);
                        }
                        else
                        {
                            PutDwlNc_ABranchIndividualMin(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// B branch level(Min) of IndividualMin of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMinBBranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMinBBranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMinBBranch != value)
                    {
                        rfLevelDetailIndividualMinBBranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMinBBranch");

                        if (rfLevelDetailIndividualMinBBranch == true)
                        {
                            // Sets bit 23.
                            PutDwlNc_BBranchIndividualMin(1);
                        }
                        else
                        {
                            PutDwlNc_BBranchIndividualMin(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// C branch level(Min) of IndividualMin of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMinCBranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMinCBranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMinCBranch != value)
                    {
                        rfLevelDetailIndividualMinCBranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMinCBranch");

                        if (rfLevelDetailIndividualMinCBranch == true)
                        {
                            // Sets bit 27 through the wrapper named with the doubled letter.
                            PutDwlNc_CBbranchIndividualMin(1);
                        }
                        else
                        {
                            PutDwlNc_CBbranchIndividualMin(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// D branch level(Min) of IndividualMin of Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMinDBranch
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMinDBranch;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMinDBranch != value)
                    {
                        rfLevelDetailIndividualMinDBranch = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMinDBranch");

                        if (rfLevelDetailIndividualMinDBranch == true)
                        {
                            // Sets bit 28.
                            PutDwlNc_DBranchIndividualMin(1);
                        }
                        else
                        {
                            PutDwlNc_DBranchIndividualMin(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Diversity level(Min) of IndividualMin in Detail 
        /// </summary>
        public bool RFLevelDetailIndividualMinDiversity
        {
            get
            {
                lock (this)
                {
                    return rfLevelDetailIndividualMinDiversity;
                }
            }
            set
            {
                lock (this)
                {
                    if (rfLevelDetailIndividualMinDiversity != value)
                    {
                        rfLevelDetailIndividualMinDiversity = value;
                        RaisePropertyChanged("RFLevelDetailIndividualMinDiversity");

                        if (rfLevelDetailIndividualMinDiversity == true)
                        {
                            // Sets bit 24.
                            PutDwlNc_DiversityIndividualMin(1);
                        }
                        else
                        {
                            PutDwlNc_DiversityIndividualMin(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// QL display ON/OFF 
        /// </summary>
        public bool QLIsOn
        {
            get
            {
                lock (this)
                {
                    return qlIsOn;
                }
            }
            set
            {
                lock (this)
                {
                    if (qlIsOn != value)
                    {
                        qlIsOn = value;
                        RaisePropertyChanged("QLIsOn");

                        if (qlIsOn == true)
                        {
                            // Sets bit 2.
                            PutDwlNc_QL(1);
                        }
                        else
                        {
                            PutDwlNc_QL(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switch to create sound of VERY STRONG or VERY WEAK ON/OFF
        /// </summary>
        public bool AFIsOn  
        {
            get
            {
                lock (this)
                {
                    return afIsOn;
                }
            }
            set
            {
                // Tracks whether the field changed so that the decision is made under the lock,
                // while the memory write and event run after the lock is released.
                bool isChanged = false;
                lock (this)
                {
                    if (afIsOn != value)
                    {
                        afIsOn = value;
                        isChanged = true;
                    }
                }

                if (isChanged)
                {
                    // Here value equals the new field value, because isChanged is only true when
                    // the field was set to it. It writes bit 29 and then saves.
                    PutDwlNc_AF(value ? 1 : 0);
                    // Unlike most setters here, listeners are told only after memory has been
                    // saved, so a handler that reads memory sees the new bit.
                    RaisePropertyChanged("AFIsOn");
                }
            }
        }

        /// <summary>
        /// Battery remain display ON/OFF
        /// </summary>
        public bool BatteryIsOn
        {
            get
            {
                lock (this)
                {
                    return batteryIsOn;
                }
            }
            set
            {
                // Same pattern as AFIsOn: decide under the lock, then write and notify outside it.
                bool isChanged = false;
                lock (this)
                {
                    if (batteryIsOn != value)
                    {
                        batteryIsOn = value;
                        isChanged = true;
                    }
                }

                if (isChanged)
                {
                    // Writes bit 30 and saves before notifying.
                    PutDwlNc_Battery(value ? 1 : 0);
                    RaisePropertyChanged("BatteryIsOn");
                }
            }
        }

        /// <summary>
        /// Display ON/OFF of setting information of RF Remote 
        /// </summary>
        public bool RFRemoteIsOn
        {
            get
            {
                lock (this)
                {
                    return rfRemoteIsOn;
                }
            }
            set
            {
                // Same pattern as AFIsOn, for bit 31.
                bool isChanged = false;
                lock (this)
                {
                    if (rfRemoteIsOn != value)
                    {
                        rfRemoteIsOn = value;
                        isChanged = true;
                    }
                }

                if (isChanged)
                {
                    // Writes bit 31 and saves before notifying.
                    PutDwlNc_RFRemote(value ? 1 : 0);
                    RaisePropertyChanged("RFRemoteIsOn");
                }
            }
        }

        /// <summary>
        /// Time mode (12h/24h)
        /// </summary>
        public RFChartTimeMode TimeMode
        {
            get
            {
                lock (this)
                {
                    return timeMode;
                }
            }
            set
            {
                lock (this)
                {
                    // Compares enum values, so setting the same mode again writes nothing.
                    if (timeMode != value)
                    {
                        timeMode = value;
                        RaisePropertyChanged("TimeMode");

                        // Only Absolute is stored as 0. Any other enum value is stored as 1 and
                        // will be read back as Relative.
                        if (timeMode == RFChartTimeMode.Absolute)
                        {
                            // Clears bit 4.
                            PutDwlNc_Time(0);
                        }
                        else
                        {
                            // Sets bit 4.
                            PutDwlNc_Time(1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DisplayON/OFF of Alert and Alert List
        /// </summary>
        public bool AlertAndAlertListIsOn
        {
            get
            {
                lock (this)
                {
                    return alertAndAlertListIsOn;
                }
            }
            set
            {
                lock (this)
                {
                    // Same compare, notify, write order as the other locked setters.
                    if (alertAndAlertListIsOn != value)
                    {
                        alertAndAlertListIsOn = value;
                        RaisePropertyChanged("AlertAndAlertListIsOn");

                        if (alertAndAlertListIsOn == true)
                        {
                            // Sets bit 3.
                            PutDwlNc_Alert(1);
                        }
                        else
                        {
                            // Clears bit 3.
                            PutDwlNc_Alert(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DisplayON/OFF of Mark and Mark List
        /// </summary>
        public bool MarkListIsOn
        {
            get
            {
                lock (this)
                {
                    return markListIsOn;
                }
            }
            set
            {
                lock (this)
                {
                    if (markListIsOn != value)
                    {
                        markListIsOn = value;
                        RaisePropertyChanged("MarkListIsOn");

                        if (markListIsOn == true)
                        {
                            // Sets bit 5.
                            PutDwlNc_MarkList(1);
                        }
                        else
                        {
                            // Clears bit 5.
                            PutDwlNc_MarkList(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Display ON/OFF of Mark [DIVERSITY MAX HOLD L] and Mark [DIVERSITY MIN HOLD C] 
        /// </summary>
        public bool MarkDiversityMaxHoldDiversityMinHold
        {
            get
            {
                lock (this)
                {
                    return markDiversityMaxHoldDiversityMinHold;
                }
            }
            set
            {
                lock (this)
                {
                    if (markDiversityMaxHoldDiversityMinHold != value)
                    {
                        markDiversityMaxHoldDiversityMinHold = value;
                        RaisePropertyChanged("MarkDiversityMaxHoldDiversityMinHold");

                        if (markDiversityMaxHoldDiversityMinHold == true)
                        {
                            // Sets bit 6. One bit covers both the max hold and min hold marks.
                            PutDwlNc_MarkDiversity(1);
                        }
                        else
                        {
                            // Clears bit 6, hiding both marks together.
                            PutDwlNc_MarkDiversity(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Graph Legends Display ON/OFF 
        /// </summary>
        public bool GraphLegends
        {
            get
            {
                lock (this)
                {
                    return graphLegends;
                }
            }
            set
            {
                lock (this)
                {
                    // An unchanged value writes nothing.
                    if (graphLegends != value)
                    {
                        graphLegends = value;
                        RaisePropertyChanged("GraphLegends");

                        if (graphLegends == true)
                        {
                            // Sets bit 7, the highest flag in the low byte.
                            PutDwlNc_GraphLegends(1);
                        }
                        else
                        {
                            // Clears bit 7.
                            PutDwlNc_GraphLegends(0);
                        }
                    }
                }
            }
        }
    }
}
