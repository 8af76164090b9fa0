namespace SelleZo.J1939
{
    using System;

    /// <summary>
    /// Represents commonly used J1939 address values.
    /// </summary>
    [Serializable]
    public static class Address
    {
        /// <summary>
        /// Address of the first engine.
        /// </summary>
        public const byte Engine0 = 0x00;

        /// <summary>
        /// Address of the first diagnostic tool.
        /// </summary>
        public const byte AddressTool1 = 0xF9;

        /// <summary>
        /// Address of the second diagnostic tool.
        /// </summary>
        public const byte AddressTool2 = 0xFA;

        /// <summary>
        /// The Null address value.
        /// </summary>
        public const byte NullAddress = 0xFE;

        /// <summary>
        /// Address that represents all addresses.
        /// </summary>
        public const byte GlobalAddress = 0xFF;
    }
}
