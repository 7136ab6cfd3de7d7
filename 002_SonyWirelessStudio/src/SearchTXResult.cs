/*
 * Int-backed TX search result, RMDissconnect 0 or Complete 1.
 */
namespace Sony.WirelessStudio;

public enum SearchTXResult
{
    RMDissconnect = 0,
    Complete = 1,
}
