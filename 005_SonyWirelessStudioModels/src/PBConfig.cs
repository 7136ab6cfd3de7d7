/*
 * Holds the number of active PB units along with one PBUnitConfig per unit, and supports copying
 * from another instance and an ordered, element-by-element equality check.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
	/// PBの台数及び各PBのOPSlotの情報を保持する
	/// </summary>
	public class PBConfig
	{
		public List<PBUnitConfig> PBUnits { get; set; } = new List<PBUnitConfig>();

		public PBConfig()
		{
		}

		/// <summary>
		/// 指定したPBConfigと同じ値を保持した新規オブジェクトを作成する
		/// </summary>
		/// <param name="src"></param>
		public PBConfig(PBConfig src)
		{
			this.NumberOfPB = src.NumberOfPB;

			// Listの深いのコピーを作成する
			this.PBUnits.Clear();
			foreach (var pbUnit in src.PBUnits)
			{
				this.PBUnits.Add(new PBUnitConfig(pbUnit));
			}
		}

		public bool IsEqual(PBConfig target)
		{
			if (this.NumberOfPB != target.NumberOfPB)
			{
				return false;
			}

			// Unit lists of different lengths can never match, and checking the count first keeps
			// the indexed loop below in range for target.
			if (this.PBUnits.Count != target.PBUnits.Count)
			{
				return false;
			}
			for (int index=0; index < this.PBUnits.Count; index++)
			{
				if (!this.PBUnits[index].IsEqual(target.PBUnits[index]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 有効PBの台数
		/// </summary>
		public int NumberOfPB { get; set; }
	}
}
