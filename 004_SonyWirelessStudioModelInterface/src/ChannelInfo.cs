using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 無線チャンネルを表す。
    /// <para>このクラスはイミュータブルです。</para>
    /// </summary>
    public class ChannelInfo
    {
        /// <summary>
        /// <see cref="ChannelInfo"/>を初期化する。
        /// </summary>
        /// <param name="index">無線チャンネルの通知フォーマットに準拠したインデックス。</param>
        /// <param name="name">無線チャンネルの名前。</param>
        /// <param name="frequency">無線チャンネルの周波数。</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/>が<c>null</c>。</exception>
        public ChannelInfo(ushort index, string name, double frequency)
        {
            // Only the name is validated; index and frequency accept any value, including the
            // 65535 and 0 used by Empty.
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            Index = index;
            Name = name;
            Frequency = frequency;
        }

        /// <summary>
        /// 無電線チャンネルの通知フォーマットに準拠したインデックスを取得する。
        /// </summary>
        public ushort Index { get; }

        /// <summary>
        /// 無線チャンネルの名前を取得する。
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 無線チャンネルの周波数を取得する。
        /// </summary>
        public double Frequency { get; }

        /// <summary>
        /// <see cref="ChannelInfo"/>の無効チャンネルを表す値。
        /// 無線チャンネルの通知フォーマットに準拠したインデックスが<c>65535</c>、
        /// 無線チャンネルの周波数が<c>0 MHz</c>。
        /// </summary>
        public static readonly ChannelInfo Empty = new ChannelInfo(65535, string.Empty, 0);

        /// <summary>
        /// 等価性を比較する。
        /// <para><see cref="ChannelInfo.Name"/>は大文字小文字を区別して比較する。</para>
        /// </summary>
        /// <param name="obj">比較対象。</param>
        /// <returns><c>true</c>: 等しい。</returns>
        public override bool Equals(object obj)
        {
            return obj is ChannelInfo && Equals((ChannelInfo)obj);
        }

        /// <summary>
        /// 等価性を比較する。
        /// <para><see cref="ChannelInfo.Name"/>は大文字小文字を区別して比較する。</para>
        /// </summary>
        /// <param name="other">比較対象。</param>
        /// <returns><c>true</c>: 等しい。</returns>
        public bool Equals(ChannelInfo other)
        {
            // Frequency uses exact double equality, so 100.0 and 100.00000001 differ;
            // string.Equals is ordinal and case-sensitive.
            return other != null && Index == other.Index && string.Equals(Name, other.Name) && Frequency == other.Frequency;
        }

        /// <summary>
        /// 等価性を比較する。
        /// <para><see cref="ChannelInfo.Name"/>は大文字小文字を区別して比較する。</para>
        /// </summary>
        /// <param name="lhs">比較対象。</param>
        /// <param name="rhs">比較対象。</param>
        /// <returns><c>true</c>: 等しい。</returns>
        public static bool Equals(ChannelInfo lhs, ChannelInfo rhs)
        {
            // If lhs is null and rhs is not, this calls rhs.Equals(null), which returns false;
            // both null is already caught by ReferenceEquals.
            return ReferenceEquals(lhs, rhs) || (lhs?.Equals(rhs) ?? rhs.Equals(lhs));
        }

        /// <summary>
        /// ハッシュ値を計算する。
        /// </summary>
        /// <returns>ハッシュ値。</returns>
        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares, so equal channels always hash alike.
            return Tuple.Create(Index, Name, Frequency).GetHashCode();
        }
    }
}
