/*
 * Int-backed RM link modes SEARCH 0, ST 1 and NT 2, with Unknown at 255.
 */
namespace Sony.WirelessStudio;

public enum RMLinkMode
{
    SEARCH,
    ST,
    NT,
    Unknown = 255,
}
