using System;

namespace GalsaVo
{
    /// <summary>
    /// The DWL2CommonLoadSettingShortcutData class.
    /// </summary>
    public class DWL2CommonLoadSettingShortcutData
    {
        /// <summary>
        /// The _IPAddressOfDWR
        /// </summary>
        string _IPAddressOfDWR;    //Load setting
        /// <summary>
        /// The _DWR_Check
        /// </summary>
        bool _DWR_Check;           //Load setting
        /// <summary>
        /// The _CH1_Check
        /// </summary>
        bool _CH1_Check;           //Load setting
        /// <summary>
        /// The _CH2_Check
        /// </summary>
        bool _CH2_Check;           //Load setting

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonLoadSettingShortcutData"/> class.
        /// </summary>
        /// <param name="strIPAddressOfDWR">The STR ip address of dwr.</param>
        /// <param name="bDWR">if set to <c>true</c> [b DWR].</param>
        /// <param name="bCH1">if set to <c>true</c> [b ch1].</param>
        /// <param name="bCH2">if set to <c>true</c> [b ch2].</param>
        public DWL2CommonLoadSettingShortcutData(string strIPAddressOfDWR, bool bDWR, bool bCH1, bool bCH2)
        {
            _IPAddressOfDWR = strIPAddressOfDWR;
            _DWR_Check = bDWR;
            _CH1_Check = bCH1;
            _CH2_Check = bCH2;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonLoadSettingShortcutData"/> class.
        /// </summary>
        public DWL2CommonLoadSettingShortcutData()
        {
            // The defaults are an empty address with all three checks off, so a default entry
            // selects nothing.
            _IPAddressOfDWR = "";
            _DWR_Check = false;
            _CH1_Check = false;
            _CH2_Check = false;
        }

        /// <summary>
        /// Gets or sets the ip address of DWR.
        /// </summary>
        /// <value>The ip address of DWR.</value>
        public string IPAddressOfDWR
        {
            get
            {
                return _IPAddressOfDWR;
            }

            set
            {
                _IPAddressOfDWR = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [DWR_ check].
        /// </summary>
        /// <value><c>true</c> if [DWR_ check]; otherwise, <c>false</c>.</value>
        public bool DWR_Check
        {
            get
            {
                return _DWR_Check;
            }

            set
            {
                _DWR_Check = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [CH1_ check].
        /// </summary>
        /// <value><c>true</c> if [CH1_ check]; otherwise, <c>false</c>.</value>
        public bool CH1_Check
        {
            get
            {
                return _CH1_Check;
            }

            set
            {
                _CH1_Check = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [CH2_ check].
        /// </summary>
        /// <value><c>true</c> if [CH2_ check]; otherwise, <c>false</c>.</value>
        public bool CH2_Check
        {
            get
            {
                return _CH2_Check;
            }

            set
            {
                _CH2_Check = value;
            }
        }
    }

    /// <summary>
    /// The DWL2CommonLoadSettingShortcut class.
    /// </summary>
    public class DWL2CommonLoadSettingShortcut
    {
        /// <summary>
        /// The _Load_setting_mode
        /// </summary>
        int _Load_setting_mode;//Load setting
                               //0:Unspecified
                               //1:Type selection
                               //2:Transmitter information
        /// <summary>
        /// The _listData
        /// </summary>
        System.Collections.ArrayList _listData;

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2CommonLoadSettingShortcut"/> class.
        /// </summary>
        public DWL2CommonLoadSettingShortcut()
        {
            // Starts at 1, which is "Type selection" per the field comment, not 0 "Unspecified".
            _Load_setting_mode = 1;
            // Created empty, so CountData is 0 until AddData is called.
            _listData = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Gets or sets the load_setting_mode.
        /// </summary>
        /// <value>The load_setting_mode.</value>
        public int Load_setting_mode
        {
            get
            {
                return _Load_setting_mode;
            }

            set
            {
                // Any int is stored. Nothing restricts it to the documented 0, 1 and 2.
                _Load_setting_mode = value;
            }
        }

        /// <summary>
        /// Gets the count data.
        /// </summary>
        /// <value>The count data.</value>
        public int CountData
        {
            get
            {
                return _listData.Count;
            }
        }

        /// <summary>
        /// Gets at data.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns>DWL2CommonLoadSettingShortcutData.</returns>
        public DWL2CommonLoadSettingShortcutData GetAtData(int nIndex)
        {
            // The cast throws InvalidCastException for a foreign element type. An out-of-range
            // index throws ArgumentOutOfRangeException.
            return (DWL2CommonLoadSettingShortcutData)_listData[nIndex];
        }

        /// <summary>
        /// Adds the data.
        /// </summary>
        /// <param name="strIPAddressOfDWR">The STR ip address of dwr.</param>
        /// <param name="bDWR">if set to <c>true</c> [b DWR].</param>
        /// <param name="bCH1">if set to <c>true</c> [b ch1].</param>
        /// <param name="bCH2">if set to <c>true</c> [b ch2].</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool AddData(string strIPAddressOfDWR, bool bDWR, bool bCH1, bool bCH2)
        {
            // Each call builds a new entry. Adding the same IP address twice gives two entries
            // rather than an update.
            DWL2CommonLoadSettingShortcutData item = new DWL2CommonLoadSettingShortcutData(strIPAddressOfDWR, bDWR, bCH1, bCH2);
            _listData.Add(item);

            // The result is constant and cannot signal failure.
            return true;
        }
    }    
}
