/*
 * Builds and extracts zip packages with DotNetZip. CreateZipPackage first corrects the target name
 * with ValidateFilename and removes any existing package through FileUpdater.DeleteFile, then adds
 * the listed files and saves. UnZipFiles restores entries below the drive root of the package's
 * own path. UnZipFile extracts everything into a chosen folder. All failures are shown in a
 * MessageBox and reported to the caller as an empty string or false; no exception is passed on.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Ionic.Zip;

namespace MD_CD_PST_Rename
{
     /// <summary>utility class to create/expand/install and edit files and folders</summary>
    public class DotNetZipIt
    {
        /// <summary>
        /// Returns the full path of the saved package, or an empty string if it could not be built.
        /// </summary>
        public string CreateZipPackage(string zipFilename, IEnumerable<string> fileList)
        {
            string zipName = ValidateFilename(zipFilename);

            if (!string.IsNullOrEmpty(zipName))
            {
                // If an old package exists and cannot be deleted, the method stops here, so new
                // entries are never mixed with an older archive of the same name.
                if (File.Exists(zipName) && !FileUpdater.DeleteFile(zipName)) return string.Empty;

                try
                {
                    using (ZipFile zip = new ZipFile(zipName))
                    {
                        foreach (string fileName in fileList)
                        {
                            // Files in the list that do not exist are skipped without a message,
                            // so a package can be saved with fewer entries than requested, or with
                            // none.
                            if (File.Exists(fileName))
                                zip.AddFile(fileName);
                        }
                        zip.Comment = string.Format("Created by MD_CD_PST_Rename -- {0}", System.DateTime.Now);
                        zip.Save();
                    }
                }
                catch (FileNotFoundException ex)
                {
                    // This catch must come before the general Exception catch, because C# rejects
                    // a more specific catch that follows a general one.
                    MessageBox.Show("ERROR! Creating ->\n" + zipName 
                                    + "\nFile not found ->\n" + ex.Message, 
                                    "CreateBackupPackage",  
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Error);
                    // Clearing the name is how the caller learns that the package was not created.
                    zipName = string.Empty;
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show("ERROR! Creating ->\n" + zipName
                                    + "\nAdding file ->\n" + ex.Message,
                                    "CreateBackupPackage", 
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Error);
                    zipName = string.Empty;
                }
            }
            return zipName;
        }
        
        /// <summary>
        /// Extracts each entry back to its original absolute path, overwriting existing files; true
        /// only if at least one entry extracted and none failed. AddFile stores each file's path
        /// below the root without the root itself, so the entries are extracted below the root of
        /// the package's own path.
        /// </summary>
        public bool UnZipFiles(string zipFilename)
        {
            bool val = false;
            using (var zip = new ZipFile(zipFilename))
            {
                try
                {
                    foreach (var e in zip.Entries)
                    {
                        // Example: for D:\pkgs\a.zip the root is D:\, so an entry
                        // CNC_MACHINES/x.mmd is written to D:\CNC_MACHINES\x.mmd.
                        e.Extract(Path.GetPathRoot(Path.GetFullPath(zipFilename)), ExtractExistingFileAction.OverwriteSilently);
                        // If the package has no entries, val stays false.
                        val = true;
                    }
                }
                catch (System.Exception exception)
                {
                    // If an entry fails after others were already extracted, those files stay
                    // overwritten even though the method returns false.
                    val = false;
                    MessageBox.Show("Error - extracting from backup file ->\n" + zipFilename + "\n" 
                                      + exception.Message, 
                                      "UnZipFiles", 
                                      MessageBoxButtons.OK, 
                                      MessageBoxIcon.Error);
                }
            }
            return val;
        }
        


        public bool UnZipFile(string zipFilename, string destFolder)
        {
            bool val = false;
            // If either path is missing, the method returns false without showing a message.
            if (File.Exists(zipFilename) && Directory.Exists(destFolder))
            {
                using (var zip = new ZipFile(zipFilename))
                {
                    try
                    {
                        // Entry paths are kept relative to destFolder, and existing files are
                        // replaced without asking.
                        zip.ExtractAll(destFolder, ExtractExistingFileAction.OverwriteSilently);
                        val = true;
                    }
                    catch (System.Exception exception)
                    {
                        MessageBox.Show(zipFilename + "\nto\n" + destFolder + "\n" + exception.Message, 
                                        "UnZipFile",
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Error);
                    }
                }
            }
            return val;
        }

        private string ValidateFilename(string filename)
        {
            string outFileName = filename;

            var folder = Path.GetDirectoryName(outFileName);
            // If the directory is missing, only the file name is kept and the package goes to the
            // temp folder. A blank name falls back to MD_CD_PST_ZIP. Example: C:\gone\backup
            // becomes %TEMP%\backup.zip.
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                outFileName = Path.GetFileName(filename);

                outFileName = Path.Combine(Path.GetTempPath(), string.IsNullOrWhiteSpace(outFileName) ? "MD_CD_PST_ZIP" : outFileName);
            }

            // The comparison is case-insensitive, so x.ZIP is left as it is, while report.txt
            // becomes report.txt.zip.
            if (Path.GetExtension(outFileName).ToLower() != ".zip")
            {
                outFileName += ".zip";
            }

            return outFileName;
        }
    }
}
