/*
 * Holds the ordered list of receiver channels and replaces it wholesale on each Update. Every
 * channel is renumbered from 1 in list order on each Update. ReceiverChannelsChanged is raised
 * only when the new sequence differs from the old one by element or order. List access happens
 * under lock(this), and readers get an array copy, so they never see the list mid-update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// チューナーチャンネルのデータベースを表します。
    /// </summary>
    public class ReceiverChannelCatalog : IReceiverChannelCatalog
    {
        /// <summary>
        /// <see cref="ReceiverChannelCatalog">の新しいインスタンスを初期化します。
        /// </summary>
        public ReceiverChannelCatalog()
        {
            ReceiverChannels = new List<IReceiverChannel>();
        }

        #region プロパティ
        /// <summary>
        /// <see cref="IReceiverChannel"/>のリストを取得します。
        /// </summary>
        List<IReceiverChannel> ReceiverChannels { get; }

        /// <summary>
        /// Explicit interface property that returns a snapshot array taken under the lock, so
        /// callers can enumerate it while Update replaces the list.
        /// </summary>
        IReadOnlyCollection<IReceiverChannel> IReceiverChannelCatalog.ReceiverChannels
        {
            get
            {
                lock (this)
                {
                    return ReceiverChannels.ToArray();
                }
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// <see cref="ReceiverChannels"/> が変更されたら発行されます。
        /// </summary>
        public event EventHandler ReceiverChannelsChanged;

        #endregion

        #region publicメソッド

        /// <summary>
        /// チューナーチャンネルを指定された集合へ更新します
        /// 変更が無い場合は変更通知は出ません。
        /// </summary>
        /// <param name="newReceiverChannels">置き換えるチューナーチャンネルの集合です。</param>
        public void Update(IEnumerable<IReceiverChannel> newReceiverChannels)
        {
            if (newReceiverChannels == null)
            {
                throw new ArgumentNullException("newReceiverChannels");
            }

            var changed = false;
            lock (this)
            {
                // 元々の状態と新しい状態を比較する
                changed = !newReceiverChannels.SequenceEqual(ReceiverChannels);

                //lock(this)のため処理中に ReceiverChannels が変更されることはない
                ReceiverChannels.Clear();
                // Entries keep the order of newReceiverChannels, and SequenceEqual above compares
                // in order, so the same channels in a new order count as a change.
                ReceiverChannels.AddRange(newReceiverChannels);
                // 変更の有無に関わらず すべてのチューナーチャンネルのチューナー番号 を更新する
                RenumberAllReceiverChannels();
            }

            // 新しいリストに入れ替わった場合は（変更ありと見做して）リストの変更イベントを発火させる
            if (changed)
            {
                // Raised after leaving the lock. An unchanged list is still renumbered above but
                // raises nothing.
                ReceiverChannelsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region privateメソッド

        /// <summary>
        /// チューナーチャンネル総数から１を足した数を返します。
        /// </summary>
        private int GetNextChannelNumber()
        {
            return ReceiverChannels.Count + 1;
        }

        /// <summary>
        /// すべてのチューナーチャンネルのチューナー番号を１から振り直す
        /// </summary>
        private void RenumberAllReceiverChannels()
        {
            // Example: three channels get Number 1, 2, 3 by position. A channel's Number shifts
            // whenever channels ahead of it are added or removed.
            int n = 1;
            foreach (var rch in ReceiverChannels)
            {
                rch.Number = n;
                ++n;
            }
        }
        #endregion
    }
}
