using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;



namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Class used to pass arguments to event handlers indicating changes to the 
	/// views of a dialog being shown in the designer.
	/// </summary>
	/// <remarks>This class extends the FenveRaEvents which contains
	/// the reference to the designer sending out this event.
	/// </remarks>
	[Guid ("CF0D9BF1-E119-4ea2-8873-EA5157C6E1C2")]
	public class FenveRaActivateEventArgs : FenveRaEvents
	{
		/// <summary>
		/// Contains the reference to the view that is being activated.
		/// </summary>
		public FenveRaView ActivatedDesignerView = null;

		/// <summary>
		/// Contains the reference to the view that is being deactivated.
		/// </summary>
		public FenveRaView DeActivatedDesignerView = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public FenveRaActivateEventArgs():base()
		{
		} //end FenveRaActivateEventArgs
		

		/// <summary>
		/// Constructor
		/// </summary>
		public FenveRaActivateEventArgs(FenveRa designer)
			:base(designer)
		{
		} //end FenveRaActivateEventArgs
		


	}//end FenveRaActivateEventArgs
} //end namespace
