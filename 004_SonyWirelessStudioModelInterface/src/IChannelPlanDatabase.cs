using System;
using System.Collections.Generic;
using System.Data;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプラン情報のクエリ処理を行うためのAPIを提供するインターフェースです。
    /// </summary>
    /// <seealso cref="IChannelPlanQueryProvider"/>
    public interface IChannelPlanDatabase
    {

        /// <summary>
        /// 指定したクエリを発行します。
        /// </summary>
        /// <param name="commandText">クエリ</param>
        /// <returns>クエリから取得したデータ</returns>
        IEnumerable<IChannelPlanItem> Lookup(string commandText);

        /// <summary>
        /// 指定したクエリを発行し、クエリで取得できる各行のデータに対して、指定したアクションを実行します。
        /// </summary>
        /// <param name="commandText">クエリ</param>
        /// <param name="action">クエリから取得できる各行のデータに対して実行するアクション</param>
        void Execute(string commandText, Action<IDataRecord> action);
    }
}
