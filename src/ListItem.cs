namespace MD_CD_PST_Rename
{
	/// <summary>
	/// Class to represent the properties of an ListView list item.
	/// </summary>
	public class ListItem
	{
		/// <summary>
		/// The tag stays private and can only be reached as a PostFileEntry through PostData.
		/// </summary>
		public ListItem(string displayName, object tag) {
			this.DisplayName = displayName;
			this.Tag = tag;
		}
		
		//Default the property to null
		public string DisplayName {get; set;}
		
		//If the underlying object this wraps is a PostFileEntry type then return it else return null
		public PostFileEntry PostData {
			// Null when the wrapped object is not a PostFileEntry, so callers must check before
			// use.
			get { return (Tag as PostFileEntry); }
		}
		
		private object Tag {get; set;}
	
		//Make sure that the string returned matches the Display Name since all users of this type need to know what this returns
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
