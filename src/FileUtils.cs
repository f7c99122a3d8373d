using System;
using System.Linq;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    public class FileUtils
    {
        /// <summary>
        /// Determines whether the specified filename has a version header and whether the version is valid
        /// for both the file and the current installation
        /// </summary>
        /// <param name="filename"></param>
        /// <returns>true or false according to it's validity</returns>
        public bool IsValidVersion(string filename)
        {
            // A failed read leaves its value at 0 for the file and -1 for the installation, so
            // two failed reads never compare equal.
            int fileMajor = 0;
            int mcMajor = -1;

            #region Read versions
            try
            {
                fileMajor = CHookInterop.GetFileMajorVersion(filename);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, @"GetFileMajorVersion", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            try
            {
                mcMajor = CHookInterop.GetMastercamMajorVersion();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, @"GetMastercamMajorVersion", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            #endregion

            #region Check versions
            // Only major versions are compared, so a file differing in minor version only is
            // accepted.
            if (fileMajor != mcMajor)
            {
                StringBuilder mcTitle = new StringBuilder();
                mcTitle.Append(Properties.Resources.IdsMsgErrorInvalidVersionTitle);

                StringBuilder mcMsg = new StringBuilder();
                // The product name from the assembly's AssemblyProduct attribute fills the message
                // placeholder.
                AssemblyProductAttribute asm = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));
                mcMsg.Append(filename + "\n" + string.Format(Properties.Resources.IdsMsgErrorInvalidVersionMsg, asm.Product));

                MessageBox.Show(mcMsg.ToString(), mcTitle.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            #endregion
            return true;
        }
    }
}
