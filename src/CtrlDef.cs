namespace MD_CD_PST_Rename
{
    /// <summary>
    /// Control type codes, as a control definition file stores them for each post.
    /// </summary>
    public static class CtrlDef
    {
        public const int CTRLMILL = 0;
        public const int CTRLMILLROUTER = 1;
        public const int CTRLLATHE = 2;
        public const int CTRLWIRE = 3;
        public const int CTRLMILLTURN = 4;
    }

    /// <summary>
    /// Machine definition types of the filter; each value is the control type code of its posts.
    /// </summary>
    public enum ControlDefinitionType
    {
        MachiningCenter = CtrlDef.CTRLMILL,
        Router = CtrlDef.CTRLMILLROUTER,
        Turning = CtrlDef.CTRLLATHE,
        WireEtching = CtrlDef.CTRLWIRE
    }
}
