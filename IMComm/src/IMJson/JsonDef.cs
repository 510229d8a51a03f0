namespace IMJson
{
    /// <summary>
    /// Keys of the protocol's JSON packets.
    /// </summary>
    public static class JsonDef
    {
        public const string JK_OI = "oi";
        public const string JK_CD = "cd";
        public const string JK_CT = "ct";
        public const string JK_AK = "ak";
        public const string JK_RUI = "rui";
        public const string JK_UID = "uid";
        public const string JK_NM = "nm";
        public const string JK_ACC = "acc";
        public const string JK_PH = "ph";
        public const string JK_EM = "em";
        public const string JK_AU = "au";
        public const string JK_LN = "ln";
        public const string JK_DP = "dp";
        public const string JK_SN = "sn";
    }

    public static class CONST
    {
        /// <summary>
        /// The "filetype" of a download request. DownFRIFile (14) marks a received file: its
        /// download only reports the path.
        /// </summary>
        public enum emun_filedir
        {
            DownFRIFile = 14
        }
    }
}
