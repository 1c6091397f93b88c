/*
 * Integer enums shared with the native library: error codes it returns, and display formats and
 * counter selections it accepts.
 */
namespace Nordevia.RGBCounts
{
    public enum RgbCounterErrorCode : int
    {
        NO_ERROR             =  0,
        NO_HARDWARE_FOUND    =  1,
        INVALID_DEVICE       =  2,
        INVALID_COUNTER      =  3,
        DEVICE_NOT_FOUND     =  4,
        COUNT_NOT_AVAILABLE  =  5,
        INVALID_PARAMETER    =  6,
        NO_MORE_COUNTERS     =  7,
        HALT_ENUMERATION     =  8,
        INVALID_FORMAT       =  9,
        BUFFER_TOO_SMALL     = 10,
        INVALID_OPTION       = 11,
        FREE_HANDLE          = 12,
        OUT_OF_MEMORY        = 13,
        UNKNOWN_ERROR        = 14,
    };

    /// <summary>
    /// Members take implicit values from 0 in order, and these numbers are passed to native calls,
    /// so inserting or reordering members changes what the library receives.
    /// </summary>
    public enum CounterFormatMode : int
    {
        HEX,
        DEC,
        BIN,
        FPGAVER,
        RATE,
        DELTA,
    }

    public enum CounterSelection : int
    {
        NO_PCI_COUNTS,
        GET_PCI_COUNTS,
        ALL_COUNTS,
        REGISTERED_COUNTS,
    };
}
