using System.Drawing;
using System.Windows.Forms;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// There is no ImageCoverter in .net framework,
	/// class ImageConverter2 is made for the desinger to
	/// convert image to IPICTURE and vice-vesa
	/// </summary>
	public class ImageConverter2 : AxHost
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public ImageConverter2()
			: base("59EE46BA-677D-4d20-BF10-8D8067CB8B33")
		{
		}

		/// <summary>
		/// ImageToIpicture
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		static public stdole.IPictureDisp ImageToIpicture(Image image)
		{
#if DEBUG
			if (DesignerGlobalFunctions.DesignerLog.IsDebugEnabled)
				DesignerGlobalFunctions.DesignerLog.Debug("In ImageToIpicture");
#endif
			return (stdole.IPictureDisp) System.Windows.Forms.AxHost.GetIPictureDispFromPicture(image);
		}

		/// <summary>
		/// IPictureToImage
		/// </summary>
		/// <param name="picture"></param>
		/// <returns></returns>
		static public Image IPictureToImage(stdole.StdPicture picture)
		{
#if DEBUG
			if (DesignerGlobalFunctions.DesignerLog.IsDebugEnabled)
				DesignerGlobalFunctions.DesignerLog.Debug("In IPictureToImage");
#endif
			return System.Windows.Forms.AxHost.GetPictureFromIPicture(picture);
		}

	}
}
