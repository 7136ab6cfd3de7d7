/*
 * Holds four version bytes (major, minor, month and day), each readable and writable. The fields
 * are protected, so derived classes can reach them directly.
 */
namespace GalsaVo
{
    public class VersionInfo
    {
        protected byte _MajorVersion;
        protected byte _MinorVersion;
        protected byte _Month;
        protected byte _Day;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VersionInfo()
        {
            // A new object starts at major 5, minor 1, month 1 and day 1, and the setters accept
            // any byte.
            _MajorVersion = 0x05;
            _MinorVersion = 0x01;
            _Month = 0x01;
            _Day = 0x01;
        }

        public byte MajorVersion
        {
            get { return _MajorVersion; }
            set { _MajorVersion = value; }
        }

        public byte MinorVersion
        {
            get { return _MinorVersion; }
            set { _MinorVersion = value; }
        }

        public byte Month
        {
            get { return _Month; }
            set { _Month = value; }
        }

        public byte Day
        {
            get { return _Day; }
            set { _Day = value; }
        }
    }
}
