namespace GalsaVo
{
    /// <summary>
    /// The DWL2CommonCPAGeneralCondition class.
    /// </summary>
    public class DWL2CommonCPAGeneralCondition
    {
        /// <summary>
        /// The _ProgressStatus_Step2
        /// </summary>
        bool _ProgressStatus_Step2;   //CPA
        /// <summary>
        /// The _ProgressStatus_Step3
        /// </summary>
        bool _ProgressStatus_Step3;   //CPA
        /// <summary>
        /// The _ProgressStatus_Step4
        /// </summary>
        bool _ProgressStatus_Step4;   //CPA
        /// <summary>
        /// The _ProgressStatus_Step5
        /// </summary>
        bool _ProgressStatus_Step5;   //CPA
        /// <summary>
        /// The _ProgressStatus_Step6
        /// </summary>
        bool _ProgressStatus_Step6;   //CPA
        /// <summary>
        /// The _ProgressStatus_Step7
        /// </summary>
        bool _ProgressStatus_Step7;   //CPA
        /// <summary>
        /// The _ScanCondition_RepeatCount
        /// </summary>
        int _ScanCondition_RepeatCount;          //CPA  1,2,3
        /// <summary>
        /// The _ScanCondition_FrequencyInterval
        /// </summary>
        int _ScanCondition_FrequencyInterval;    //CPA  50,100,125,250 kHz
        /// <summary>
        /// The _ScanCondition_DetectThresholdLevel
        /// </summary>
        int _ScanCondition_DetectThresholdLevel; //CPA
        /// <summary>
        /// The _ScanCondition_SleepEnable
        /// </summary>
        bool _ScanCondition_SleepEnable;            //CPA
        /// <summary>
        /// The _AvoidCondition_CondtionType
        /// </summary>
        int _AvoidCondition_CondtionType;         //CPA  0,1,2
        /// <summary>
        /// The _AvoidCondition_CHECK_TV
        /// </summary>
        bool _AvoidCondition_CHECK_TV;              //CPA
        /// <summary>
        /// The _AvoidCondition_GUARD_TV
        /// </summary>
        int _AvoidCondition_GUARD_TV;            //CPA
        /// <summary>
        /// The _AvoidCondition_CHECK_OTHER
        /// </summary>
        bool _AvoidCondition_CHECK_OTHER;           //CPA
        /// <summary>
        /// The _AvoidCondition_GUARD_OTHER
        /// </summary>
        int _AvoidCondition_GUARD_OTHER;         //CPA
        /// <summary>
        /// The _AvoidCondition_CHECK_SCAN
        /// </summary>
        bool _AvoidCondition_CHECK_SCAN;            //CPA
        /// <summary>
        /// The _AvoidCondition_GURAD_SCAN
        /// </summary>
        int _AvoidCondition_GURAD_SCAN;          //CPA  100~200 kHz
        /// <summary>
        /// The _PlanType
        /// </summary>
        int _PlanType;                        //CPA   0,1,2

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonCPAGeneralCondition"/> class.
        /// </summary>
        public DWL2CommonCPAGeneralCondition()
        {
            // All progress steps start false, so a new condition shows no step as completed.
            _ProgressStatus_Step2 = false;
            _ProgressStatus_Step3 = false;
            _ProgressStatus_Step4 = false;
            _ProgressStatus_Step5 = false;
            _ProgressStatus_Step6 = false;
            _ProgressStatus_Step7 = false;
            // 1 is the lowest of the documented repeat counts 1, 2 and 3.
            _ScanCondition_RepeatCount = 1;
            // 125 is one of the listed intervals: 50, 100, 125 and 250 kHz.
            _ScanCondition_FrequencyInterval = 125;
            _ScanCondition_DetectThresholdLevel = 20;
            _ScanCondition_SleepEnable = false;
            // 2 is the highest of the documented condition types 0, 1 and 2.
            _AvoidCondition_CondtionType = 2;
            _AvoidCondition_CHECK_TV = true;
            // All three avoid checks start enabled, each with its own guard value: 250 for TV, 500
            // for other devices and 125 for scan.
            _AvoidCondition_GUARD_TV = 250;
            _AvoidCondition_CHECK_OTHER = true;
            _AvoidCondition_GUARD_OTHER = 500;
            _AvoidCondition_CHECK_SCAN = true;
            // 125 lies inside the documented 100 to 200 kHz range for this guard.
            _AvoidCondition_GURAD_SCAN = 125;
            // 1 is the middle of the documented plan types 0, 1 and 2.
            _PlanType = 1;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [progress status_ step2].
        /// </summary>
        /// <value><c>true</c> if [progress status_ step2]; otherwise, <c>false</c>.</value>
        public bool ProgressStatus_Step2
        {
            get
            {
                return _ProgressStatus_Step2;
            }

            set
            {
                _ProgressStatus_Step2 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [progress status_ step3].
        /// </summary>
        /// <value><c>true</c> if [progress status_ step3]; otherwise, <c>false</c>.</value>
        public bool ProgressStatus_Step3
        {
            get
            {
                return _ProgressStatus_Step3;
            }

            set
            {
                _ProgressStatus_Step3 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [progress status_ step4].
        /// </summary>
        /// <value><c>true</c> if [progress status_ step4]; otherwise, <c>false</c>.</value>
        public bool ProgressStatus_Step4
        {
            get
            {
                return _ProgressStatus_Step4;
            }

            set
            {
                _ProgressStatus_Step4 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [progress status_ step5].
        /// </summary>
        /// <value><c>true</c> if [progress status_ step5]; otherwise, <c>false</c>.</value>
        public bool ProgressStatus_Step5
        {
            get
            {
                return _ProgressStatus_Step5;
            }

            set
            {
                _ProgressStatus_Step5 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [progress status_ step6].
        /// </summary>
        /// <value><c>true</c> if [progress status_ step6]; otherwise, <c>false</c>.</value>
        public bool ProgressStatus_Step6
        {
            get
            {
                return _ProgressStatus_Step6;
            }

            set
            {
                _ProgressStatus_Step6 = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [progress status_ step7].
        /// </summary>
        /// <value><c>true</c> if [progress status_ step7]; otherwise, <c>false</c>.</value>
        public bool ProgressStatus_Step7
        {
            get
            {
                return _ProgressStatus_Step7;
            }

            set
            {
                _ProgressStatus_Step7 = value;
            }
        }

        /// <summary>
        /// Gets or sets the scan_ condition_ repeat count.
        /// </summary>
        /// <value>The scan_ condition_ repeat count.</value>
        public int ScanCondition_RepeatCount
        {
            get
            {
                return _ScanCondition_RepeatCount;
            }

            set
            {
                // No range check is done, so values outside 1 to 3 are stored as given.
                _ScanCondition_RepeatCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the scan_ condition_ frequency interval.
        /// </summary>
        /// <value>The scan_ condition_ frequency interval.</value>
        public int ScanCondition_FrequencyInterval
        {
            get
            {
                return _ScanCondition_FrequencyInterval;
            }

            set
            {
                // Any int is stored, including values not in the 50, 100, 125 and 250 kHz list.
                _ScanCondition_FrequencyInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the scan_ condition_ detect threshold level.
        /// </summary>
        /// <value>The scan_ condition_ detect threshold level.</value>
        public int ScanCondition_DetectThresholdLevel
        {
            get
            {
                return _ScanCondition_DetectThresholdLevel;
            }

            set
            {
                _ScanCondition_DetectThresholdLevel = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [scan_ condition_ sleep enable].
        /// </summary>
        /// <value><c>true</c> if [scan_ condition_ sleep enable]; otherwise, <c>false</c>.</value>
        public bool ScanCondition_SleepEnable
        {
            get
            {
                return _ScanCondition_SleepEnable;
            }

            set
            {
                _ScanCondition_SleepEnable = value;
            }
        }

        /// <summary>
        /// Gets or sets the avoid_ condition_ condtion type.
        /// </summary>
        /// <value>The avoid_ condition_ condtion type.</value>
        public int AvoidCondition_CondtionType
        {
            get
            {
                return _AvoidCondition_CondtionType;
            }

            set
            {
                // Any int is stored. Nothing enforces 0 to 2.
                _AvoidCondition_CondtionType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [avoid_ condition_ chec k_ TV].
        /// </summary>
        /// <value><c>true</c> if [avoid_ condition_ chec k_ TV]; otherwise, <c>false</c>.</value>
        public bool AvoidCondition_CHECK_TV
        {
            get
            {
                return _AvoidCondition_CHECK_TV;
            }

            set
            {
                _AvoidCondition_CHECK_TV = value;
            }
        }

        /// <summary>
        /// Gets or sets the avoid_ condition_ guar d_ TV.
        /// </summary>
        /// <value>The avoid_ condition_ guar d_ TV.</value>
        public int AvoidCondition_GUARD_TV
        {
            get
            {
                return _AvoidCondition_GUARD_TV;
            }

            set
            {
                _AvoidCondition_GUARD_TV = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [avoid_ condition_ chec k_ other].
        /// </summary>
        /// <value><c>true</c> if [avoid_ condition_ chec k_ other]; otherwise, <c>false</c>.</value>
        public bool AvoidCondition_CHECK_OTHER
        {
            get
            {
                return _AvoidCondition_CHECK_OTHER;
            }

            set
            {
                _AvoidCondition_CHECK_OTHER = value;
            }
        }

        /// <summary>
        /// Gets or sets the avoid_ condition_ guar d_ other.
        /// </summary>
        /// <value>The avoid_ condition_ guar d_ other.</value>
        public int AvoidCondition_GUARD_OTHER
        {
            get
            {
                return _AvoidCondition_GUARD_OTHER;
            }

            set
            {
                _AvoidCondition_GUARD_OTHER = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [avoid_ condition_ chec k_ scan].
        /// </summary>
        /// <value><c>true</c> if [avoid_ condition_ chec k_ scan]; otherwise, <c>false</c>.</value>
        public bool AvoidCondition_CHECK_SCAN
        {
            get
            {
                return _AvoidCondition_CHECK_SCAN;
            }

            set
            {
                _AvoidCondition_CHECK_SCAN = value;
            }
        }

        /// <summary>
        /// Gets or sets the avoid_ condition_ guar d_ scan.
        /// </summary>
        /// <value>The avoid_ condition_ guard_ scan.</value>
        public int AvoidCondition_GUARD_SCAN
        {
            get
            {
                return _AvoidCondition_GURAD_SCAN;
            }

            set
            {
                // The public name AvoidCondition_GUARD_SCAN maps to the field spelled
                // _AvoidCondition_GURAD_SCAN. Search for both when tracing uses.
                _AvoidCondition_GURAD_SCAN = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of the plan.
        /// </summary>
        /// <value>The type of the plan.</value>
        public int PlanType
        {
            get
            {
                return _PlanType;
            }

            set
            {
                // Any int is stored. Nothing enforces the documented 0 to 2.
                _PlanType = value;
            }
        }
    }
}
