using System;
using System.Security.Permissions ;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;




namespace  IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Class used to pass arguments to event handlers indicating that the result of 
	/// a script may have resulted in errors.
	/// </summary>
	/// <remarks>This class extends the FenveRaEvents which contains
	/// the reference to the designer sending out this event.
	/// This event provides the script and the errors that occured in the script.
	/// </remarks>
	[System.Runtime.InteropServices.Guid("346FE8D2-E073-4d7a-978D-AB183EEE768E")]
	public class IBMVSScriptEventArgs : FenveRaEvents
	{
		/// <summary>
		/// Contains the script that should be executed or displayed to the user 
		/// </summary>
		public string script = null;

		/// <summary>
		/// Contains the errors that occured while trying to run the script in a 
		/// scenarion where the errors should not be shown to the user directly.
		/// </summary>
		public string errors = null;

		/// <summary>
		/// A flag that indicated that if the test run of script results in errors
		/// then the script running process should be canceled.
		/// </summary>
		public Boolean Cancel = false;

		/// <summary>
		/// Arbitrary data that may need to be passed along from one event handler
		/// to the other.
		/// </summary>
		public object Data = null ;

        /// <summary>
        /// ID of the script activity object, the table or datatable node 
        /// </summary>
        public int NodeId = 0;

        /// <summary>
		/// Constructor
		/// </summary>
		public IBMVSScriptEventArgs():base()
		{
		} //end IBMVSScriptEventArgs
		

		/// <summary>
		/// Constructor
		/// </summary>
		public IBMVSScriptEventArgs(FenveRa designer):base(designer)
		{
		} //end IBMVSScriptEventArgs


	}//end IBMVSScriptEventArgs
} //end namespace
