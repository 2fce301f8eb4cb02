using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;


namespace  IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// Base class that contains the reference to the Designer instance
    /// sending these events. This class is extended by specific designer
    /// event implemntations.
    /// </summary>
    [Guid ("F0875F6D-B6CE-41b6-A823-BDBB692B0188")]
    public class FenveRaEvents : EventArgs
    {
        /// <summary>
        /// This variable will contain the instance of the designer 
        /// sending the event. 
        /// </summary>
        public FenveRa DesignerInstance = null;
        
        /// <summary>
        /// Constructor 
        /// </summary>
        public FenveRaEvents():base()
        {
            }//end FenveRaEvents
        
		/// <summary>
		/// Constructor that initializes the Designer instance object
		/// with the value of the passed in value.
		/// </summary>
		public FenveRaEvents(FenveRa designer)
		{
			// The designer reference is stored as given and never checked, so a null designer
			// leaves DesignerInstance null just as the parameterless constructor does; handlers
			// must allow for that.
			DesignerInstance = designer;
		}//end FenveRaEvents
		


    }//end FenveRaEvents



}//end namespace
