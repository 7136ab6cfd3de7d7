/*
 * Enumerates setup modes with fixed numeric codes.
 */
namespace GalsaVo {
  public enum TypeOfAutoFreqChangeSetup {
    OFF             = 0,
    CLIENT          = 1,
    HOST_1TIME      = 2,
    HOST_CONTINUOUS = 3,
    /// <summary>
    /// Set apart at 255, outside the 0 to 3 run.
    /// </summary>
    NO_FUNCTION     = 255,
  }
}
