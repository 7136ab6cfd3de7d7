/*
 * Owns one VersionInfo created at construction and exposes it read-only, so its contents can be
 * edited but the object itself cannot be replaced.
 */
using System;

namespace GalsaVo
{
    public class SingleLoadSetting
    {
        protected VersionInfo _Version;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SingleLoadSetting()
        {
            _Version = new VersionInfo();
        }

        public VersionInfo Version { get { return _Version; } }
    }
}
