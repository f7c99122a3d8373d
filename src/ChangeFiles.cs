using System.Collections.Generic;
using Mastercam.Support;

namespace MD_CD_PST_Rename
{
    /// <summary>
    /// Tracks the rename requests for one machine/control/post selection; a change is pending when
    /// an UpdatedFile is set or the post list is non-empty.
    /// </summary>
    public class ChangeFiles
    {
        public ChangeFiles()
        {
            // Every FileData member is created here so the Has...NameChange getters can read
            // UpdatedFile without a null check.
            this.PostFilesList = new List<PostFileEntry>();
            this.ControlFile   = new FileData();
            this.MachineFile   = new FileData();
            this.PostFile      = new FileData();
            this.HasActivePostNameChange = false;
            this.HasMachineChange = false;
            this.HasControlChange = false;
        }

        /// <summary>RETURN True if ANY elements have a PST change requested</summary>
        public bool HasAnyChanges
        {
            // Looks only at requested new names and queued post entries; the HasMachineChange and
            // HasControlChange flags play no part in it.
            get { return this.HasMachineNameChange || this.HasControlNameChange || this.HasPostNameChanges;}
        }
        
        public bool HasMachineChange { get; set; }

        public bool HasControlChange { get; set; }

        /// <returns>True if a NEW Filename is defined - Update is needed</returns>
        public bool HasMachineNameChange
        {
            // An empty string counts as no change, so clearing UpdatedFile cancels a requested
            // rename.
            get { return !string.IsNullOrEmpty(this.MachineFile.UpdatedFile); }
        }

        /// <returns>True if a NEW Filename is defined - Update is needed</returns>
        public bool HasControlNameChange
        {
            get { return !string.IsNullOrEmpty(this.ControlFile.UpdatedFile); }
        }

        public bool HasPostNameChanges
        {
            // Any queued entry counts as a change, so the list must be cleared, not just emptied
            // of new names, to cancel post renames.
            get { return this.PostFilesList.Count > 0; }
        }


        /// <summary>
        /// When TRUE, the PST that is currently selected and active in the Post File Change Grid at the time 
        /// the CD or SMACH File is selected for a Name Change. 
        /// It may not be the ONLY or First record on the Post File Grid, but it will always be the currently 
        /// selected and active record in the Grid - so if there is more than one entry, they should have a 
        /// 'HasMappedPostName' assigned - and the correct ones
        /// </summary>
        /// <remarks>This is neccesary so that if a redundant post mapping is to be corrected (By hand or by empty string) 
        /// we override the wisdom and policy of the swap PST code that may not choose the active Post, but replace another post in the PST list - 
        /// there is a code segment in the swapcode that replaces all pst file entries found in a ctrl or mach file with the requested change
        /// </remarks>
        public bool HasActivePostNameChange { get; set; }


        /// <summary>LIST of Entries in the Control Def that are associated with a selected PST (OR are currently selected in the grid at the time of a name change on POST)</summary>
        public List<PostFileEntry> PostFilesList{ get; set; }

        
        /// <summary>MCX Data for SMACH File</summary>
        public FileData MachineFile {get;set;}

        /// <summary>MCX Data for CTL File</summary>
        public FileData ControlFile { get; set; }

        /// <summary>Used only for selection for updates. Not an mcx file</summary>
        public FileData PostFile { get; set; }


    }
}
