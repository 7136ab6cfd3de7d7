/*
 * Reads and writes antenna attenuation settings on a receiver's common status in one of two
 * layouts, chosen by device model. The first layout keeps branches A and B as AntAtt enum values
 * and converts them to and from whole decibels 0, 5 and 10. The second keeps four raw bytes for
 * branches A to D with no conversion. GetValue and SetValue pick the layout, and SetAntAttValues
 * writes a whole set branch by branch, stopping at the first setter that returns false.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class AntAttUtility
    {
#region Public Methods

        /// <summary>
        /// A single device model uses the four-branch layout; every other model falls back to the
        /// two-branch one.
        /// </summary>
        public static bool SupportsAntAttV2(DeviceModel deviceModel)
        {
            // NOTE: Currently, only RM-AD182 supports NEW AntAtt.
            return deviceModel == DeviceModel.DWR_R03D;
        }

        /// <summary>
        /// Reads through whichever layout the receiver's model uses, so branches C and D give a
        /// real value only on the four-branch model.
        /// </summary>
        public static byte GetValue(IReceiverStatus receiverStatus, AntAttBranch branch)
        {
            if (SupportsAntAttV2(receiverStatus.DeviceModel))
            {
                return GetValueForV2(receiverStatus, branch);
            }
            else
            {
                return GetValueForV1(receiverStatus, branch);
            }
        }

        /// <summary>
        /// Branches C and D have no slot in this layout and read back as the invalid marker. Any
        /// stored value other than the three known steps reads back the same way.
        /// </summary>
        public static byte GetValueForV1(IReceiverStatus receiverStatus, AntAttBranch branch)
        {
            switch (branch)
            {
                case AntAttBranch.A: return AntAttV1ToDecibel(receiverStatus.CommonStatus.AntAttA);
                case AntAttBranch.B: return AntAttV1ToDecibel(receiverStatus.CommonStatus.AntAttB);
                default: return AntAttValue.Invalid.ToRaw();
            }
        }

        /// <summary>
        /// Returns the stored byte as is; a branch beyond D gives the invalid marker.
        /// </summary>
        public static byte GetValueForV2(IReceiverStatus receiverStatus, AntAttBranch branch)
        {
            switch (branch)
            {
                case AntAttBranch.A: return receiverStatus.CommonStatus.AntAttV2_a;
                case AntAttBranch.B: return receiverStatus.CommonStatus.AntAttV2_b;
                case AntAttBranch.C: return receiverStatus.CommonStatus.AntAttV2_c;
                case AntAttBranch.D: return receiverStatus.CommonStatus.AntAttV2_d;
                default: return AntAttValue.Invalid.ToRaw();
            }
        }

        public static bool SetValue(IReceiverStatus receiverStatus, AntAttBranch branch, byte value)
        {
            if (SupportsAntAttV2(receiverStatus.DeviceModel))
            {
                return SetValueForV2(receiverStatus, branch, value);
            }
            else
            {
                return SetValueForV1(receiverStatus, branch, value);
            }
        }

        /// <summary>
        /// Returns false for C, D or any other branch, leaving the status untouched.
        /// </summary>
        public static bool SetValueForV1(IReceiverStatus receiverStatus, AntAttBranch branch, byte value)
        {
            switch (branch)
            {
                case AntAttBranch.A:
                    // A decibel value other than 0, 5 or 10 is stored as AntAtt.Unknown rather
                    // than rejected, and true is still returned.
                    receiverStatus.CommonStatus.AntAttA = DecibelToAntAttV1(value);
                    return true;

                case AntAttBranch.B:
                    receiverStatus.CommonStatus.AntAttB = DecibelToAntAttV1(value);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the byte unchanged with no range check; returns false only for a branch outside A
        /// to D.
        /// </summary>
        public static bool SetValueForV2(IReceiverStatus receiverStatus, AntAttBranch branch, byte value)
        {
            switch (branch)
            {
                case AntAttBranch.A:
                    receiverStatus.CommonStatus.AntAttV2_a = value;
                    return true;

                case AntAttBranch.B:
                    receiverStatus.CommonStatus.AntAttV2_b = value;
                    return true;

                case AntAttBranch.C:
                    receiverStatus.CommonStatus.AntAttV2_c = value;
                    return true;

                case AntAttBranch.D:
                    receiverStatus.CommonStatus.AntAttV2_d = value;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A and B are written first. C and D are written only for the four-branch layout, so on
        /// other models branchCValue and branchDValue are ignored and the call can still return
        /// true.
        /// </summary>
        public static bool SetAntAttValues(IReceiverStatus receiverStatus, byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue)
        {
            // branchA
            if (!SetValue(receiverStatus, AntAttBranch.A, branchAValue))
            {
                return false;
            }

            // branchB
            if (!SetValue(receiverStatus, AntAttBranch.B, branchBValue))
            {
                return false;
            }

            // branchC / branchD
            if (SupportsAntAttV2(receiverStatus.DeviceModel))
            {
                // branchC
                if (!SetValue(receiverStatus, AntAttBranch.C, branchCValue))
                {
                    return false;
                }

                // branchD
                if (!SetValue(receiverStatus, AntAttBranch.D, branchDValue))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool SetAntAttValues(IReceiverStatus receiverStatus, AntAttSet antAttSet)
        {
            return SetAntAttValues(receiverStatus, antAttSet.A, antAttSet.B, antAttSet.C, antAttSet.D);
        }

        /// <summary>
        /// Maps _0dB, _5dB and _10dB to 0, 5 and 10; Unknown or any other member gives the invalid
        /// marker byte. Round trip: writing 7 stores Unknown, which then reads back as the invalid
        /// marker, not 7.
        /// </summary>
        public static byte AntAttV1ToDecibel(this AntAtt antAtt)
        {
            if (antAtt == AntAtt._0dB) return 0;
            if (antAtt == AntAtt._5dB) return 5;
            if (antAtt == AntAtt._10dB) return 10;
            return AntAttValue.Invalid.ToRaw();
        }

        /// <summary>
        /// Inverse of AntAttV1ToDecibel; for example 5 gives _5dB, and 7 gives Unknown.
        /// </summary>
        public static AntAtt DecibelToAntAttV1(this byte decibel)
        {
            if (decibel == 0) return AntAtt._0dB;
            if (decibel == 5) return AntAtt._5dB;
            if (decibel == 10) return AntAtt._10dB;
            return AntAtt.Unknown;
        }

        #endregion
    }
}
