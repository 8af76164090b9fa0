namespace SelleZo.AFS {
    /// <summary>
    /// Fuel used by the ECM
    /// </summary>
    public enum AFSFuelType : byte {
        /// <summary>
        /// Stored as a single byte in the calibration ident and image header.
        /// </summary>
        Unknown = 0,
        GAS = 1,
        LPG = 2,
        CNG = 3,
        /// <summary>
        /// Mixed fuels have their own codes and are not bit combinations of the single fuels. For
        /// example, GAS | LPG gives 3, which is CNG.
        /// </summary>
        GAS_LPG = 4,
        GAS_CNG = 5,
        LPG_CNG = 6,
    }
}
