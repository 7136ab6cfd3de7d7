/*
 * Holds one value for the device path in XPath, either an integer or a string, and IsInteger
 * records which of the two setters ran last.
 */
namespace GalsaVo
{
    public class DeviceUpdateValue
    {
        private string _XPath;
        private bool _IsInteger;
        private int _ValueInteger;
        private string _ValueString;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceUpdateValue()
        {
            _XPath = "";
            // A new object counts as the integer value 0 even though neither setter has run.
            _IsInteger = true;
            _ValueInteger = 0;
            _ValueString = "";
        }

        /// <summary>
        /// 設定先デバイスのXPath
        /// </summary>
        public string XPath
        {
            set { _XPath = value; }
            get { return _XPath; }
        }

        /// <summary>
        /// 整数値を保持しているか?
        /// </summary>
        public bool IsInteger
        {
            get { return _IsInteger; }
        }

        /// <summary>
        /// 文字列を保持しているか?
        /// </summary>
        public bool IsString
        {
            get { return _IsInteger ? false : true; }
        }

        /// <summary>
        /// 整数値
        /// </summary>
        public int ValueInteger
        {
            set
            {
                _ValueInteger = value;
                _IsInteger = true;
            }
            get { return _ValueInteger; }
        }

        /// <summary>
        /// 文字列
        /// </summary>
        public string ValueString
        {
            // Assigning a string switches the kind to string but leaves _ValueInteger as it was.
            // Setting ValueString to "A" and then ValueInteger to 3 ends with IsInteger true and
            // ValueString still "A".
            set
            {
                _ValueString = value;
                _IsInteger = false;
            }
            get { return _ValueString; }
        }
    }
}
