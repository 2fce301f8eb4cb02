using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;



namespace  IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// Class used to pass arguments to event handlers indicating that drag and drop
    /// operations for tables and relationships were completed in the host editor.
    /// </summary>
    /// <remarks>This class extends the FenveRaEvents which contains
    /// the reference to the designer sending out this event.
    /// </remarks>
    [Guid ("415E90C3-E046-48fa-B727-81649A313399")]    
    public class IBMVSDragDropEventArgs : FenveRaEvents
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IBMVSDragDropEventArgs():base()
        {
        } //end IBMVSDragDropEventArgs
        

        /// <summary>
        /// Constructor
        /// </summary>
        public IBMVSDragDropEventArgs(FenveRa designer):base(designer)
        {
        } //end IBMVSDragDropEventArgs
        


    }//end IBMVSDragDropEventArgs
} //end namespace
