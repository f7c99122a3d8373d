using System;
using System.IO;

namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Description of PostFileEntry is an object that represents a Post file (or file(s),
	/// if more than one type is linked to this set of information) that is selected from
	/// the list of linked posts found in the Machine Definition file.
	/// </summary>
	public class PostFileEntry
	{
		/// <summary>
		/// The index is the control type code, so the order must match the codes passed as
		/// controlType.
		/// </summary>
		readonly string[] controlTypeProductNames = new string[] {
			"CTRL_MILL",			// 0
			"CTRL_ROUTER",			// 1
			"CTRL_LATHE",			// 2
			"CTRL_WIRE",			// 3
			"CTRL_MT",				// 4
		 };
		/// <summary>
		/// Contruct a new PostFileEntry object.
		/// </summary>
		/// <param name="fileData">The associated FileData object.</param>
		/// <param name="controlType">The Control type associated with the Post file.</param>
		/// <param name="index">The image index of the image to display.</param>
		public PostFileEntry(FileData fileData, int controlType, int index, bool active)
		{
			// fileData must not be null; most members dereference it.
			PostFileData = fileData;
			ImageIndex = index;
			IsActivePost = active;
			CdTypeCode = controlType;
		}
		
		#region Read Only Properties
		/// <summary>
		/// Get PostFileData object.
		/// </summary>
		public FileData PostFileData { get; private set; }
		
		/// <summary>
		/// Get whether the PostFileData has a new path to which to write the post.
		/// </summary>
		public bool IsNewPath {
			get {
				// Any non-empty updated path counts, even one equal to the original; IsRenamed
				// compares only the file names.
				return !string.IsNullOrEmpty(PostFileData.UpdatedFile);
			}
		}
		
		/// <summary>
		/// Get the index of the image to display.
		/// </summary>
		public int ImageIndex { get; private set; }
		
		/// <summary>
		/// Get whether the PostFileData is an active Post reference.
		/// </summary>
		public bool IsActivePost { get; private set; }
		
		/// <summary>
		/// Get whether the Post data exists in the Machine Definition file.
		/// </summary>
		public bool FileExists {
			get { return PostFileData.Exists; }
		}
		
		/// <summary>
		/// Get whether the Post associated with this entry has been renamed.
		/// </summary>
		public bool IsRenamed {
			get {
				bool ret = false;
				
				// Only file names are compared, case-insensitively, so moving a file to another
				// folder is not a rename: "C:\a\x.pst" to "D:\b\X.PST" gives false.
				if (!string.IsNullOrEmpty(PostFileData.UpdatedFile)) {
					string oldName = Path.GetFileName(PostFileData.File);
					string newName = Path.GetFileName(PostFileData.UpdatedFile);
					ret = (string.Compare(oldName, newName, StringComparison.OrdinalIgnoreCase) != 0);
				}
				
				return ret;
			}
		}
		
		/// <summary>
		/// Get the controlType and code value.
		/// </summary>
		public int CdTypeCode { get; private set; }

		/// <summary>
		/// Get the name that's suppposed to be displayed in a list box.
		/// </summary>
		public string DisplayName { get {return PostFileData.File; } }
		
		/// <summary>
		/// Get the base filename of the associated Post file.
		/// </summary>
		public string BaseFileName {
			// Follows the updated path when one is set, e.g. "C:\p\Lathe.PST" gives "Lathe".
			get { return Path.GetFileNameWithoutExtension(GetPostPath()); }
		}
		
		/// <summary>
		/// Get whether this entry used the same Post filename with which is initialized.
		/// </summary>
		public bool IsSamePath {
			get {
				// Full paths are compared case-insensitively, including the folder.
				return (string.Compare(PostFileData.File, PostFileData.UpdatedFile, StringComparison.OrdinalIgnoreCase) == 0);
			}
		}
		
		/// <summary>
		/// Get the control type product name.
		/// </summary>
		public string TypeNameCd {
			get {
				// Codes outside 0 to 4 fall back to CTRL_MILL, e.g. -1 or 7.
				if (CdTypeCode >= 0 && CdTypeCode < controlTypeProductNames.Length) {
					return controlTypeProductNames[CdTypeCode];
				}
				return controlTypeProductNames[0];
			}
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Get the string path of the Post file. If the Post file has been updated,
		/// a new path may exist to which to attach the Post in the file. If there's
		/// no updated Post file name, lets assume the user is only changing the Post
		/// file once and just use the original.
		/// </summary>
		/// <returns>String path name for the post.</returns>
		public string GetPostPath()
		{
			// If there is not updated path, lets assume the user is only changing the
			// post path once and just use the original.
			if (string.IsNullOrEmpty(PostFileData.UpdatedFile)) {
				return PostFileData.File;
			}
			return PostFileData.UpdatedFile;
		}
		
		/// <summary>
		/// Determine wheter the passed name is the same as the original post.
		/// </summary>
		/// <param name="name">The name of the file to validate.</param>
		/// <returns>True if the passed name matches the original Post file name, folder aside.</returns>
		public bool IsSameAsOriginalName(string name)
		{
			return (string.Compare(Path.GetFileName(PostFileData.File), name, StringComparison.OrdinalIgnoreCase) == 0);
		}
		
		public bool IsSameAsUpdatedName(string name)
		{
			// Compares the file name only. With no updated path set, this is false for any
			// non-empty name.
			return (string.Compare(Path.GetFileName(PostFileData.UpdatedFile), name, StringComparison.OrdinalIgnoreCase) == 0);
		}

		/// <summary>
		/// Return a string of the post filename.
		/// </summary>
		/// <returns>String of the post filename.</returns>
		public override string ToString() {
			// Lists using ToString show the effective path, while DisplayName always shows the
			// original file.
			return GetPostPath();
		}		
		#endregion
	}
}
