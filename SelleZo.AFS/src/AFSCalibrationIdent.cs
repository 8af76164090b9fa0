namespace SelleZo.AFS {
    /// <summary>
    /// AFS Calibration Identification (cal_ident) of an ECU
    /// </summary>
    public struct AFSCalibrationIdent {
        public int chksum;
        public byte[] calid;
        public int softid;
        public byte engsize;
        public byte fueltype;
        public byte hardware;
        public byte cert;
        public byte ecuver;
    }
}
