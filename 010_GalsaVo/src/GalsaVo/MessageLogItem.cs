/*
 * Records one log entry: a time, a device name, a channel name and an ordered list of message
 * strings. Messages are appended by AddMessage and read back by index through GetAtMessage, up to
 * CountMessage.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace GalsaVo
{
    /// <summary>
    /// メッセージログの1項目を表すクラス。
    /// </summary>
    public class MessageLogItem
    {
        /// <summary>
        /// Typed as ValueType, so the time is held boxed; readers must cast it back, and a cast to
        /// DateTime throws InvalidCastException if some other value type was set.
        /// </summary>
        private System.ValueType _LogTime;
        private string _DeviceName;
        private string _Channel;
        private System.Collections.ArrayList _listMessage;

        /// <summary>
        /// コンストラクター。
        /// </summary>
        public MessageLogItem()
        {
            // Starts as a boxed default DateTime with empty strings, so a new item has no null
            // name, channel or list.
            _LogTime = new System.DateTime();
            _DeviceName = "";
            _Channel = "";
            _listMessage = new System.Collections.ArrayList();
        }
        /// <summary>
        /// メッセージ記録時刻。
        /// </summary>
        public System.ValueType LogTime
        {
            get{ return _LogTime; }
            set{ _LogTime = value; }
        }
        /// <summary>
        /// デバイス名。
        /// </summary>
        public string DeviceName
        {
            get{ return _DeviceName; }
            set{ _DeviceName = value; }
        }
        /// <summary>
        /// チャンネル名。
        /// </summary>
        public string Channel
        {
            get{ return _Channel; }
            set{ _Channel = value; }
        }
        /// <summary>
        /// 記録されたメッセージの数。
        /// </summary>
        public int CountMessage
        {
            get{ return _listMessage.Count; }
        }
        /// <summary>
        /// 指定された番号のメッセージを返す。
        /// </summary>
        public string GetAtMessage(int nIndex)
        {
            // Messages keep insertion order; an index outside 0..CountMessage-1 throws
            // ArgumentOutOfRangeException from ArrayList.
            return (string) _listMessage[nIndex];
        }
        /// <summary>
        /// メッセージを記録する。
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddMessage(string message)
        {
            // Any string, null included, is appended; the result is true on every call.
            _listMessage.Add(message);
            return true;
        }
    }
}
