/*
 * Holds a snapshot of a portable base unit's address and its slots, where each slot has an address
 * and a mounted flag, and supports deep copying and value comparison. PBUnitConfig's copy
 * constructor and IsEqual delegate to PBSlotConfig's versions slot by slot, so two configurations
 * are equal only when their addresses match and their slots match pairwise in the same order.
 */
using System.Collections.Generic;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// PortableBaseUnit内の情報を保持するクラス
    /// </summary>
    public class PBSlotConfig
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PBSlotConfig()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PBSlotConfig(PBSlotConfig src)
        {
            // The IPAddress reference is shared with the source rather than cloned; src must be
            // non-null.
            IPAddress = src.IPAddress;
            IsAvailable = src.IsAvailable;
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="target">比較対象</param>
        /// <returns>結果</returns>
        public bool IsEqual(PBSlotConfig target)
        {
            // The static Equals treats two null addresses as equal and compares non-null ones by
            // value; target itself must be non-null.
            if (!Equals(IPAddress, target.IPAddress))
            {
                return false;
            }

            if (IsAvailable != target.IsAvailable)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public IPAddress IPAddress { get; set; }

        /// <summary>
        /// 装着されているか
        /// </summary>
        public bool IsAvailable { get; set; }
    }

    /// <summary>
    /// PortableBaseUnit内の情報を保持するクラス
    /// </summary>
    public class PBUnitConfig
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PBUnitConfig()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PBUnitConfig(PBUnitConfig src)
        {
            IPAddress = src.IPAddress;
            // The property initializer has already run, so Clear empties a fresh list; each slot
            // is then copied into a new PBSlotConfig, so later edits to one side's slot objects do
            // not reach the other.
            PBSlots.Clear();
            foreach (var slot in src.PBSlots)
            {
                PBSlots.Add(new PBSlotConfig(slot));
            }
        }

        /// <summary>
        /// 比較
        /// </summary>
        /// <param name="target">比較対象</param>
        /// <returns>結果</returns>
        public bool IsEqual(PBUnitConfig target)
        {
            if (!Equals(IPAddress, target.IPAddress))
            {
                return false;
            }

            if (PBSlots.Count != target.PBSlots.Count)
            {
                return false;
            }

            // Slots are compared by index, so a unit with slots [A, B] does not equal one with [B,
            // A] even though both hold the same slots.
            for (int indexSlot = 0; indexSlot < PBSlots.Count; indexSlot++)
            {
                if (!PBSlots[indexSlot].IsEqual(target.PBSlots[indexSlot]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public IPAddress IPAddress { get; set; }

        /// <summary>
        /// スロット
        /// </summary>
        public List<PBSlotConfig> PBSlots { get; set; } = new List<PBSlotConfig>();
    }
}
