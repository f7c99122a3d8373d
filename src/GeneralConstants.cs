namespace MD_CD_PST_Rename
{
    /// <summary>
    /// Values shared with the native helper.
    /// </summary>
    public class GeneralConstants
    {
        /// <summary>Help topic ids for GetDialogHelp.</summary>
        public enum DialogHelpId
        {
            CHookHelpTopicMdCdPstRename = 4012
        }

        /// <summary>Return codes of GetMachineAndControlFileData.</summary>
        public enum McamPostAssessorExecRetVal
        {
            InitSuccess = 0,
            ErrorDocNotFound = 1,
            ErrorDocNotRead = 2
        }
    }
}
