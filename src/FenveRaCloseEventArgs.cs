using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;



namespace  IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// Class used to pass arguments to event handlers indicating that the host 
    /// designer is about to close.
    /// </summary>
    /// <remarks>This class extends the FenveRaEvents which contains
    /// the reference to the designer sending out this event.
    /// </remarks>
    [Guid ("2991A71E-908C-4e7b-8DAB-452EFCA7FA37")]
    public class FenveRaCloseEventArgs : FenveRaEvents
    {
        /// <summary>
        /// Contains the reference to the view being closed.
        /// </summary>
        public FenveRaView ClosingView = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public FenveRaCloseEventArgs():base()
        {
            }//end FenveRaCloseEventArgs
        

        /// <summary>
        /// Constructor
        /// </summary>
        public FenveRaCloseEventArgs(FenveRa designer)
            :base(designer)
        {
            }//end FenveRaCloseEventArgs
        


    }//end FenveRaCloseEventArgs
} //end namespace
