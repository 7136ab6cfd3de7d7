/*
 * Writes receivers' CSV contents, given as a list of string arrays, to the output path.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ISettingListWriter
    {
        void OutputSettingListCSV(string outputPath, List<string[]> csvContentsOfReceivers);
    }
}
