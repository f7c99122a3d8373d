using System.Text;

namespace MD_CD_PST_Rename
{
    /// <summary>
    /// AppResourceDllId identifies the resource file that holds the strings.
    /// </summary>
    public class ResourceStringDefines
    {
        /// <summary>The strings are saved in this file</summary>
        public const int AppResourceDllId = 1;

        /// <summary>
        /// Holds the strings read from the resource file
        /// </summary>
        private static readonly StringBuilder ResString = new StringBuilder(200);
    }
}
