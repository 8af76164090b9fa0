/*
 * Holds the parameter group numbers compared against received PGNs while flashing; some names
 * share a value, so a switch cannot list two aliases as separate cases.
 */
namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Parameter group numbers used while flashing.
    /// </summary>
    internal static class PGNumber
    {
        public const int DM14 = 55552;
        public const int DM15 = 55296;
        public const int DM16 = 55040;
        public const int DM17 = 54784;
        public const int DM18 = 54272;
        public const int DM19 = 54016;
        /// <summary>
        /// Same value as DM14, and the next two match DM15 and DM16.
        /// </summary>
        public const int MA_COMMAND = 55552;
        public const int MA_RESPONSE = 55296;
        public const int MA_TRANSFER = 55040;
        public const int Request = 59904;
        public const int AddressClaim = 60928;
        /// <summary>
        /// PGNInterceptorFilter skips TP_DT and TP_CM before raising ReceivedPGN.
        /// </summary>
        public const int TP_DT = 60160;
        public const int TP_CM = 60416;
        /// <summary>
        /// Shares DM17's value.
        /// </summary>
        public const int BOOT_MSG = 54784;
        public const int ACK = 59392;
    }
}
