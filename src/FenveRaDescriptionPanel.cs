using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;



namespace  IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// This class represents the panel in a designer page that displays the
    /// designer description to the users.  
    /// </summary>
    /// <remarks>An instance of this class is created by the Visual Designer code
    /// </remarks>
    ///  
    [Guid ("07ACD514-6986-42fc-A377-29B02FCEFD67")]
    public class FenveRaDescriptionPanel : Panel 
    {

        /// <summary>
        /// Standard Constructor
        /// </summary>
        public FenveRaDescriptionPanel():base()
        {
		} //end FenveRaDescriptionPanel

	}//end FenveRaDescriptionPanel
} //end namespace
