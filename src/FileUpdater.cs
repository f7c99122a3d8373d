/*
 * Patches a file name stored inside a binary file in place, and provides helpers that delete,
 * rename or copy files while handling the read-only attribute. UpdateFileEntry reads the UTF-16
 * entry at the FileData offset through ReadFileEntry and adjusts its extension. It then expands
 * tokens through CHookInterop, compares the result with the expected name, converts the
 * replacement back to token form and passes it to WriteUpdatedFileEntry. DeleteFile and RenameFile
 * both clear the read-only attribute through IsFileReadOnly and SetFileReadOnlyAccess before
 * acting, and RenameFile restores it on a replaced target.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace MD_CD_PST_Rename
{
    public class FileUpdater
    {
        /// <summary>
        /// Returns true only when the text read at fileData.FilePos passes the format check,
        /// matches fileData.File after token expansion, and the new name fits and is written.
        /// FilePos and EntryLength must describe the stored slot, because both the read and the
        /// write use them.
        /// </summary>
        public static bool UpdateFileEntry(string targetFile, FileData fileData)
        {
            bool success = false;

            // Backup existing information
            long oldfilepos = fileData.FilePos;
            int oldentrylen = fileData.EntryLength;
            string newname = fileData.UpdatedFile;

            // Read existing information
            string filename = string.Empty;
            // A failed read or a text rejected by DoubleCheckEntry takes the else branch, which
            // logs whatever text was read, possibly empty.
            if (ReadFileEntry(targetFile, fileData, ref filename))
            {
                // Example: "part.control-1" has the extension ".control-1", which loses its last
                // character to become ".control-" and so matches. "part.control-10" gives
                // ".control-1" and is left alone.
                string ext = Path.GetExtension(filename);
                // Temporary hack for clarifying filename.control-  vs filename.control-10
                if (!String.IsNullOrWhiteSpace(ext))
                {
                    // A non-blank extension from Path.GetExtension includes its dot, so its length
                    // is at least one and this Substring cannot go negative.
                    string ext2 = ext.Substring(0, ext.Length - 1); // remove the numbers or hyphen
                    if ((String.Compare(ext2, ".control-", StringComparison.OrdinalIgnoreCase) == 0) ||
                        (String.Compare(ext2, ".contro", StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        // ChangeExtension replaces only the last extension, so "part.control-1"
                        // becomes "part.mcam-control".
                        const string NewExt = ".mcam-control";
                        filename = Path.ChangeExtension(filename, NewExt);
                    }
                }

                // Test for correct or incorrect tokenizing
                StringBuilder sb = new StringBuilder(filename, 260);
                try
                {
                    // TokenToPath rewrites the builder's text in place. If it throws, the error is
                    // only shown and the unconverted text goes on to the comparison.
                    CHookInterop.TokenToPath(sb, sb.Capacity);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, @"TokenToPath");
                }
                filename = sb.ToString();
                // The comparison is ordinal and ignores case, so "C:\A.MCAM" matches "c:\a.mcam".
                if (CheckEntryMatch(filename, fileData.File))      // check expected filename vs what the file actually holds
                {
                    // Turn string back into a file token as needed for writing
                    sb = new StringBuilder(newname, 260);
                    try
                    {
                        // If this throws, the error is shown and the name is written without token
                        // conversion.
                        CHookInterop.PathToToken(sb, sb.Capacity);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, @"TokenToPath");
                    }
                    newname = sb.ToString();
                    // The write uses the offset and length copied before the read, and it fails
                    // without touching the file when the tokenized name needs more bytes than the
                    // slot holds.
                    success = WriteUpdatedFileEntry(targetFile, filename, newname, oldfilepos, oldentrylen);
                }
                else
                {
                    // Logs the expanded text found in the file next to the replacement name.
                    Logging.Write("UpdateFileEntry.ReadCheck failed!\n" +
                                  "Found: " + filename + "\n" +
                                  "Expected: " + newname, Logging.LogEntryType.Error
                        );
                }
            }
            else
            {
                Logging.Write("UpdateFileEntry.ReadCheck failed!\n" +
                              "Found: " + filename + "\n" +
                              "Expected: " + newname, Logging.LogEntryType.Error
                    );
            }
            return success;
        }

        /// <summary>
        /// Fills dataLength bytes at filePosition with zeros, then writes newFilename as UTF-16LE
        /// with no terminator. A shorter name leaves zero padding, which ReadFileEntry treats as
        /// the end of the text. The name must fit in dataLength bytes at two per character (40
        /// characters need 80 bytes); a longer one yields false and leaves the file as it was, so
        /// nothing that follows the entry is overwritten. Any exception is shown and yields false.
        /// </summary>
        public static bool WriteUpdatedFileEntry(string targetFile, string oldFilename, string newFilename,
                                           long filePosition, int dataLength)
        {
            bool success = false;
            try
            {
                System.Text.Encoding uniEncoding = System.Text.Encoding.Unicode;
                // The size is checked before the file is opened, so an oversized name leaves the
                // file untouched.
                if (uniEncoding.GetByteCount(newFilename) > dataLength)
                    return false;
                // File.Open with FileMode.Open throws when the file is missing, which the
                // FileNotFoundException handler catches.
                using (BinaryWriter writer = new BinaryWriter(File.Open(targetFile, FileMode.Open), uniEncoding))
                {
                    // Clear the existing entry before writing the new one
                    byte[] data = new byte[dataLength];
                    // First pass: zeros fill the whole slot, so a shorter new name leaves no tail
                    // of the old one behind.
                    writer.BaseStream.Seek(filePosition, SeekOrigin.Begin);
                    writer.Write(data);

                    // Seeks back to the start of the slot for the second pass.
                    writer.BaseStream.Seek(filePosition, SeekOrigin.Begin);
                    data = uniEncoding.GetBytes(newFilename);
                    // Writing a byte array writes raw bytes with no length prefix, unlike
                    // BinaryWriter.Write(string), so the slot holds only UTF-16 code units.
                    writer.Write(data);
                    success = true;
                }
            }
            catch (EndOfStreamException endEx)
            {
                MessageBox.Show(endEx.Message);
            }
            catch (FileNotFoundException fnfEx)
            {
                MessageBox.Show(fnfEx.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Reads the file data for the target file at the given FileData offsets, returning the result in the string parameter.
        /// Also does a simple check to see if the read text appears to be an expected result
        /// </summary>
        /// <param name="targetFile"></param>
        /// <param name="data"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool ReadFileEntry(string targetFile, FileData data, ref string filename)
        {
            bool success = false;
            try
            {
                System.Text.Encoding uniEncoding = System.Text.Encoding.Unicode;
                // File.Open(path, FileMode.Open) asks for read/write access, so a read-only target
                // throws here. The general handler catches it and the result is false.
                using (BinaryReader reader = new BinaryReader(File.Open(targetFile, FileMode.Open)))
                {
                    reader.BaseStream.Seek(data.FilePos, SeekOrigin.Begin);
                    // Near the end of the file ReadBytes returns fewer bytes without throwing, so
                    // a short slot just yields shorter text.
                    byte[] result = reader.ReadBytes(data.EntryLength );
                    filename = uniEncoding.GetString(result);
                    // Example: "C:\a.mcam" followed by NULs becomes "C:\a.mcam". When a NUL sits
                    // at index 0 the text is kept whole, and DoubleCheckEntry then rejects it,
                    // because Trim does not strip '\0' and '\0' is not a letter.
                    int found = filename.IndexOf('\0');
                    if (found > 0)
                    {
                        filename = filename.Substring(0, found);
                    }
                    // Success depends only on this format check. The caller does the name
                    // comparison.
                    success = DoubleCheckEntry(filename);
                }
            }
            catch (EndOfStreamException endEx)
            {
                MessageBox.Show(endEx.Message);
            }
            catch (FileNotFoundException fnfEx)
            {
                MessageBox.Show(fnfEx.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return success;
        }

        /// <summary>
        /// A missing file counts as not read-only. A bad path or an access denial counts as
        /// read-only. Other exception types are not caught here.
        /// </summary>
        public static bool IsFileReadOnly(string filename)
        {
            bool isReadOnly = false;
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                fileInfo.Refresh();
                if (fileInfo.Exists)
                {
                    isReadOnly = fileInfo.IsReadOnly;
                }
            }
            catch (ArgumentException)
            {
                isReadOnly = true;  // bad path characters - an invalid path can't exist therefore it's basically read-only
            }
            catch (UnauthorizedAccessException)
            {
                isReadOnly = true;  // lacking permission to the location of the target file
            }

            return isReadOnly;
        }

        /// <summary>
        /// Any exception, such as a missing file, is swallowed and returns false.
        /// </summary>
        public static bool SetFileReadOnlyAccess(string filename, bool setReadOnly)
        {
            bool success = false;
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                fileInfo.IsReadOnly = setReadOnly;
                success = true;
            }
            catch
            {
            }
            return success;
        }

        /// <summary>
        /// A missing file counts as deleted. A read-only file that cannot be unlocked is logged,
        /// shown, and returns false.
        /// </summary>
        public static bool DeleteFile(string filename)
        {
            if (!File.Exists(filename)) return true;

            if (IsFileReadOnly(filename))
            {
                if (!SetFileReadOnlyAccess(filename, false))
                {
                    String msg = Properties.Resources.IdsErrReadonlyLocked;
                    Logging.Write(msg + "\n" + filename);
                    ShowDeleteFileErrorMessage(msg + "\n" + filename);
                    return false;
                }
            }

            try
            {
                File.Delete(filename);
                // Success is judged by whether the file is still present after the delete.
                return (!File.Exists(filename));
            }
            catch (IOException e)
            {
                ShowDeleteFileErrorMessage(filename + "\n" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ShowDeleteFileErrorMessage(filename + "\n" + e.Message);
            }
            catch (Exception e)
            {
                ShowDeleteFileErrorMessage(filename + "\n" + e.Message);
            }
            return false;
        }

        /// <summary>
        /// When newName exists, the user must confirm the overwrite. The existing target is
        /// unlocked and deleted first, so Copy and Move run without an overwrite flag.
        /// </summary>
        public static bool RenameFile(string oldName, string newName, bool copyInsteadOfRename)
        {
            bool success = false;
            bool isReadOnly = false;
            if (File.Exists(newName))
            {
                String msg = (copyInsteadOfRename) ? Properties.Resources.IdsMsgCannotcopy : Properties.Resources.IdsMsgCannotrename;
                if (MessageBox.Show(msg + "\n" + oldName + "\n" + Properties.Resources.IdsMsgTo + "\n" + newName + "\n" +
                    Properties.Resources.IdsOverwrite, Properties.Resources.IdsMsgAlreadyexists,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }

                isReadOnly = IsFileReadOnly(newName);
                if (isReadOnly)
                {
                    if (!SetFileReadOnlyAccess(newName, false))
                    {
                        Logging.Write(Properties.Resources.IdsErrReadonlyLocked + "\n" + newName);
                        return false;
                    }
                }

                // DeleteFile shows its own error message.
                if (!DeleteFile(newName))
                    return false; // already has it's own error message
            }

            try
            {
                if (copyInsteadOfRename)
                {
                    File.Copy(oldName, newName);
                }
                else
                {
                    File.Move(oldName, newName);
                }
                success = true;
                if (isReadOnly)
                {
                    // Failing to restore the attribute does not change the true result.
                    SetFileReadOnlyAccess(newName, true);
                }
            }
            catch (IOException e)
            {
                ShowRenameFileErrorMessage(e.Message, copyInsteadOfRename);
            }
            catch (UnauthorizedAccessException e)
            {
                ShowRenameFileErrorMessage(e.Message, copyInsteadOfRename);
            }
            catch (Exception e)
            {
                ShowRenameFileErrorMessage(e.Message, copyInsteadOfRename);
            }
            return success;
        }

        private static bool CheckEntryMatch(string str1, string str2)
        {
            bool found = (String.Compare(str1, str2, StringComparison.OrdinalIgnoreCase) == 0);

            return found;
        }

        /// <summary>
        /// Accepts text that starts with "%MCAMDIR%" or with a drive letter followed by ":\".
        /// "d:\parts\a.mcam" passes, while "parts\a.mcam" and "\\server\a.mcam" fail. Null is
        /// treated as empty and fails.
        /// </summary>
        private static bool DoubleCheckEntry(string filename)
        {
            bool success = false;

            string str = (filename ?? string.Empty).Trim();
            if (!string.IsNullOrEmpty(str))
            {
                if (str.StartsWith("%MCAMDIR%"))
                {
                    success = true;
                }
                else if (str.Length >= 3 && char.IsLetter(str, 0) && (str.Substring(1, 2) == @":\"))
                {
                    success = true;
                }
            }

            return success;
        }

        private static void ShowDeleteFileErrorMessage(string msg)
        {
            String title = Properties.Resources.IdsErrDeleteFile;
            MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static void ShowRenameFileErrorMessage(string msg, bool copyInsteadOfRename)
        {
            // The dialog title names the operation: copying or moving.
            String title = (copyInsteadOfRename) ? Properties.Resources.IdsErrCopyingFile : Properties.Resources.IdsErrMovingFile;
            MessageBox.Show(msg, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
