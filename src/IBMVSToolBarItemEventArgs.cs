using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;



namespace  IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Class used to pass arguments to event handlers indicating that a toolbar
	/// item was clicked in the host editor.
	/// </summary>
	/// <remarks>This class extends the FenveRaEvents which contains
	/// the reference to the designer sending out this event.
	/// </remarks>
	[Guid ("1904C503-6198-4687-9CED-09F80791983C")]
	public class IBMVSToolBarItemEventArgs : FenveRaEvents
	{
		/// <summary>
		/// Contains a reference to the Toolbar Item (button/combo) that was clicked.
		/// </summary>
		public FenveRaToolBarItem ToolBarItem = null;

		/// <summary>
		/// Constructor
		/// </summary>
		public IBMVSToolBarItemEventArgs():base()
		{
		} //end IBMVSToolBarItemEventArgs
		

		/// <summary>
		/// Constructor
		/// </summary>
		public IBMVSToolBarItemEventArgs(FenveRa designer)
			:base(designer)
		{
		} //end IBMVSToolBarItemEventArgs


		/// <summary>
		/// Constructor that initializes the events with the pass in values
		/// </summary>
		public IBMVSToolBarItemEventArgs(FenveRa designer, FenveRaToolBarItem item)
			:base(designer) 
		{
			// The item is stored without a null check, so handlers may still see a null
			// ToolBarItem here, as they always do with the other two constructors, which never set
			// it.
			ToolBarItem = item; 
		}//end IBMVSToolBarItemEventArgs
		


	}//enndclass IBMVSToolBarItemEventArgs

} //end namespace
