/*
 * Edits the semicolon-separated option string in an XML node's "value" attribute to set or clear
 * the executionMode, traceFile, captureMode, collection and rootPkgName options. It also gathers
 * per-connection capture files into a "Captured SQL Files" project folder. UpdateExecutionMode and
 * UpdateCaptureMode find an option by name and read its value up to the next ';'. They then leave
 * it, rewrite it in place, append it, or pass its span to RemoveTraceFile or
 * RemoveCollectionSetting. CaptureSqlFiles and AddCapturedFiles walk the shared connections table
 * through captureProject and captureProjectItems, acting only on rows whose capture mode means on.
 */
using Microsoft.Win32 ;
using System.IO ;
using System.ComponentModel.Design ;
using Microsoft.VisualStudio.CommandBars ;
using EnvDTE ;
using Microsoft.VisualStudio ;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace IBM.Data.Tools.GUI.Designers
{
	public partial class MireRio : Microsoft.VisualStudio.Shell.Package, IVsSolutionEvents
	{
		/// <summary>
		/// Modes are compared case-insensitively. Choosing defaultmode removes the option and any
		/// traceFile. Choosing capturemode also adds traceFile=dumpfile right after the
		/// executionMode value. Example: "db=S;executionMode=Static" set to capture mode "Capture"
		/// with dumpfile c.sql becomes "db=S;executionMode=Capture;traceFile=c.sql".
		/// </summary>
		private void UpdateExecutionMode(System.Xml.XmlNode varNode,string action,string executionmode, string defaultmode,string capturemode, string dumpfile)
		{
			int startpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf("executionMode=");
			int endpos;

			// When the option is absent, the default mode needs no entry, so only other modes are
			// appended at the end of the string.
			if (startpos  ==  -1)
			{
				if (executionmode.ToUpper().Equals(defaultmode.ToUpper()))
					return;

				int ilength  = varNode.Attributes.GetNamedItem("value").InnerText.Length;
				varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Insert(ilength,";executionMode="+executionmode); 

				if (executionmode.ToUpper().Equals(capturemode.ToUpper()))
				{
					ilength  = varNode.Attributes.GetNamedItem("value").InnerText.Length;
					varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Insert(ilength,";traceFile="+dumpfile); 
				}
				return ;
			}

			// endpos marks the end of the value, which is the next ';' after the option name or
			// else the end of the string.
			endpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf(";",startpos);
			if (endpos == -1)
			{
				// no semi colon(;) at the end of the option
				endpos = varNode.Attributes.GetNamedItem("value").InnerText.Length;
			}

			if (executionmode.ToUpper().Equals(defaultmode.ToUpper()))
			{
				RemoveTraceFile(varNode,startpos,endpos);
				return;
			}

			// 14 is the length of "executionMode=", so startpos now points at the value itself.
			startpos += 14;
			string value = varNode.Attributes.GetNamedItem("value").InnerText.Substring(startpos,endpos-startpos); 
			// If the value is already the requested mode, nothing changes, including any
			// traceFile.
			if (value.ToUpper().Equals(executionmode.ToUpper()))
				return;

			// Removing and inserting at the same start replaces only the value and leaves the
			// following options where they are.
			varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Remove(startpos,(endpos-startpos));
			varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Insert(startpos,executionmode);

			if (!executionmode.ToUpper().Equals(capturemode.ToUpper()))
				return;

			// The end is found again because the new value's length can differ from the old one's.
			endpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf(";",startpos);
			if (endpos == -1)
			{
				endpos = varNode.Attributes.GetNamedItem("value").InnerText.Length;
			}
			varNode.Attributes.GetNamedItem("value").InnerText =varNode.Attributes.GetNamedItem("value").InnerText.Insert(endpos,";traceFile="+dumpfile); 
		}

		/// <summary>
		/// startpos and endpos bound the whole executionMode option, from its name to its ';' or
		/// the string end. Example: "db=S;executionMode=Capture;traceFile=c.sql;x=1" with 5 and 26
		/// first loses "executionMode=Capture;" and then ";traceFile=c.sql", leaving "db=S;x=1".
		/// </summary>
		private void RemoveTraceFile(System.Xml.XmlNode varNode,int startpos, int endpos)
		{
			int starttrace;
			int endtrace;

			// For the last option the ';' before it is taken; otherwise the ';' after it, so
			// exactly one separator goes with the option.
			if (endpos  >=  varNode.Attributes.GetNamedItem("value").InnerText.Length )	
			{
				startpos--;
			}
			else
			{
				endpos++;
			}
			
			varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Remove(startpos,(endpos-startpos));
			
			starttrace =  0;

			// traceFile is searched in the already shortened string, so its positions are not
			// shifted by the first removal.
			starttrace = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf("traceFile=");
			if (starttrace == -1)
				return;
			
			endtrace =  0;

			endtrace = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf(";",starttrace);
			if (endtrace == -1 )
			{
				endtrace = varNode.Attributes.GetNamedItem("value").InnerText.Length;
			}
			else
			{
				// Stepping back includes the preceding ';', while the following ';' stays as the
				// separator for the next option.
				starttrace--;
			}
			varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Remove(starttrace,endtrace-starttrace);
		}
		
		/// <summary>
		/// Keeps, rewrites, appends or removes captureMode. It compares capturemode with
		/// collectionid and packagename, and filterby with new_package, all case-insensitively.
		/// Removal goes through RemoveCollectionSetting, which also drops the collection and
		/// rootPkgName options.
		/// </summary>
		private void UpdateCaptureMode(System.Xml.XmlNode varNode,string capturemode, string filterby, string collectionid, string packagename,string new_collection,string new_package)
		{
			int startpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf("captureMode=");
			int endpos;

			if (startpos  ==  -1)
			{
				// An absent option is appended only for the collectionid mode or when filterby is
				// new_package; in every other case absence is left as is.
				if (capturemode.ToUpper().Equals(collectionid.ToUpper()) || filterby.ToUpper().Equals(new_package.ToUpper()))
				{
					int ilength  = varNode.Attributes.GetNamedItem("value").InnerText.Length;
					varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Insert(ilength,";captureMode="+capturemode); 
				}
				return ;
			}

			// 12 is the length of "captureMode=", so startpos now points at the value.
			startpos += 12;
			endpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf(";",startpos);
			if (endpos == -1)
			{
				endpos = varNode.Attributes.GetNamedItem("value").InnerText.Length;
			}

			string value = varNode.Attributes.GetNamedItem("value").InnerText.Substring(startpos,endpos-startpos);
			if (value.ToUpper().Equals(capturemode.ToUpper()))
			{
				// Even when the value is unchanged, the packagename mode without the new_package
				// filter still clears the collection settings.
				if (capturemode.ToUpper().Equals(packagename.ToUpper()) && !filterby.ToUpper().Equals(new_package.ToUpper()))
				{
					// Moving back to the start of the name makes the removal take the whole
					// option, not just its value.
					startpos -=12;
					RemoveCollectionSetting(varNode,startpos,endpos);
				}
				return;
			}

			// These cases rewrite the value in place and leave all other options untouched.
			if (capturemode.ToUpper().Equals(collectionid.ToUpper())
				|| (capturemode.ToUpper().Equals(packagename.ToUpper()) && filterby.ToUpper().Equals(new_package.ToUpper())))
			{
				varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Remove(startpos,(endpos-startpos));
				varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Insert(startpos,capturemode);
				return;
			}

			// Any other requested mode removes the option together with its collection settings.
			startpos -=12;
			RemoveCollectionSetting(varNode,startpos,endpos);
		}
		
		private void RemoveCollectionSetting(System.Xml.XmlNode varNode,int startpos,int endpos)
		{
			// Removes the captureMode option with the ';' after it, or the one before it when the
			// option is the last, then the collection and rootPkgName options the same way. The
			// IndexOf calls below assume "collection=" and "rootPkgName=" are present.
			if (endpos >= varNode.Attributes.GetNamedItem("value").InnerText.Length)
			{
				startpos--;
			}
			else
			{
				endpos++;
			}
			varNode.Attributes.GetNamedItem("value").InnerText = varNode.Attributes.GetNamedItem("value").InnerText.Remove(startpos,endpos-startpos);
			// Each IndexOf runs on the string left by the previous Remove, so earlier removals
			// never shift positions used later.
			startpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf("collection=");
			endpos =  varNode.Attributes.GetNamedItem("value").InnerText.IndexOf(";",startpos);
			if (endpos == -1)
			{
				endpos = varNode.Attributes.GetNamedItem("value").InnerText.Length;
				startpos--;
			}
			else
			{
				endpos ++;
			}
			varNode.Attributes.GetNamedItem("value").InnerText = varNode.Attributes.GetNamedItem("value").InnerText.Remove(startpos,endpos-startpos);
			startpos = varNode.Attributes.GetNamedItem("value").InnerText.IndexOf("rootPkgName=");
			endpos =  varNode.Attributes.GetNamedItem("value").InnerText.IndexOf(";",startpos);
			if (endpos == -1)
			{
				endpos = varNode.Attributes.GetNamedItem("value").InnerText.Length;
				startpos--;
			}
			else
			{
				endpos ++;
			}

			varNode.Attributes.GetNamedItem("value").InnerText= varNode.Attributes.GetNamedItem("value").InnerText.Remove(startpos,endpos-startpos);
		}
		
		/// <summary>
		/// Blocks the calling thread for four seconds, then copies each active capture file into
		/// "Captured SQL Files" under captureProject's directory and adds the copies to
		/// captureProjectItems. Does nothing when solutionCookie is null.
		/// </summary>
		private void CaptureSqlFiles(EnvDTE.dbgEventReason reason)
		{

			System.Threading.Thread.Sleep(4000);
			if (solutionCookie == null) return;

			try
			{
				// A failing AddFolder is ignored so the copying below still runs.
				captureProjectItems.AddFolder("Captured SQL Files", "");
			}
			catch{}

			char[] delimiter = new char[1];
			delimiter[0] = '\\';
			// Rejoining all but the last '\\' segment gives the project directory with a trailing
			// backslash, e.g. "C:\\p\\App.csproj" gives "C:\\p\\".
			string[] mydir = captureProject.FullName.Split(delimiter);
			string projectpath = "";
			for (int i = 0;i<mydir.Length-1;i++)
			{
				projectpath = projectpath+mydir[i]+"\\";			
			}
			
			System.Collections.IEnumerator mycoll = connections.Rows.GetEnumerator();
			while(mycoll.MoveNext())
			{
				System.Data.DataRow myrow = (System.Data.DataRow) mycoll.Current;
				// The column name and the "on" value both come from loaded string resources, so
				// the match follows that resource text.
				string captureModeColumn = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER31");
				string captureModeOn = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER33");
				string captureMode = myrow[captureModeColumn].ToString();						
				// A blank capture mode counts as on.
				if (captureMode.Trim().Length == 0)
				{
					captureMode = captureModeOn;
				}
				if (!captureMode.ToUpper().Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER33").ToUpper()))
					continue;

				string captureFile = myrow[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER7")].ToString() ;
				// A missing capture file is created empty so the copy and the project add have a
				// file to work with.
				if (!System.IO.File.Exists(captureFile))
				{
					FileStream fs = new FileStream(captureFile,FileMode.CreateNew,FileAccess.Write,FileShare.None);
					fs.Close();
				}

				FileInfo info = new FileInfo(captureFile);
				// An existing copy is overwritten only by a copy that succeeds; a failed copy adds
				// nothing to the project.
				try
				{
					System.IO.File.Copy(captureFile, projectpath + "Captured SQL Files\\" + info.Name, true);
				}
				catch{continue;}
				try
				{
					captureProjectItems.AddFromFile(projectpath + "Captured SQL Files\\" + info.Name);					
				}
				catch{}
			}

			// DoEvents processes pending window messages before returning.
			System.Windows.Forms.Application.DoEvents();
		}

		/// <summary>
		/// For the same rows CaptureSqlFiles picks, adds files expected in folderpath + "Captured
		/// SQL Files\\" without copying anything. folderpath must end with a backslash, as
		/// GetProjectFolderPath's result does.
		/// </summary>
		private void AddCapturedFiles (string folderpath)
		{

			System.Collections.IEnumerator mycoll = connections.Rows.GetEnumerator();
			while(mycoll.MoveNext())
			{
				System.Data.DataRow myrow = (System.Data.DataRow) mycoll.Current;
				string captureModeColumn = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER31");
				string captureModeOn = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER33");
				string captureMode = myrow[captureModeColumn].ToString();						
				if (captureMode.Trim().Length == 0)
				{
					captureMode = captureModeOn;
				}
				if (!captureMode.ToUpper().Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER33").ToUpper()))
					continue;

				try
				{
					// The folder add is tried once per qualifying row, so it is never requested
					// when no row is on.
					captureProjectItems.AddFolder("Captured SQL Files", "");
				}
				catch{}

				string captureFile = myrow[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER7")].ToString() ;
				if (!System.IO.File.Exists(captureFile))
				{
					FileStream fs = new FileStream(captureFile,FileMode.CreateNew,FileAccess.Write,FileShare.None);
					fs.Close();
				}

				FileInfo info = new FileInfo(captureFile);
				
				try
				{
					// Only the capture file's name is used here; its source directory plays no
					// part.
					captureProjectItems.AddFromFile(folderpath + "Captured SQL Files\\" + info.Name);					
				}
				catch{}
			}
			return ;
		}

		/// <summary>
		/// Uses the same directory computation as CaptureSqlFiles. A FullName with no backslash
		/// yields "".
		/// </summary>
		private string GetProjectFolderPath()
		{
			char[] delimiter = new char[1];
			delimiter[0] = '\\';
			
			string[] mydir = captureProject.FullName.Split(delimiter);
			
            string projectpath = "";
			
			for (int i = 0;i<mydir.Length-1;i++)
			{
				projectpath = projectpath+mydir[i]+"\\";	
			}
			
			return projectpath;
		}

		/// <summary>
		/// Status handler that shows and enables the command; sender must be a MenuCommand.
		/// </summary>
		private void EnableMenuCommand(object sender, System.EventArgs e) {
		    System.ComponentModel.Design.MenuCommand command = sender as System.ComponentModel.Design.MenuCommand;
		    command.Supported = true;
		    command.Enabled = true;
		    command.Visible = true;
		}

		/// <summary>
		/// Keeps the command supported but disabled and hidden.
		/// </summary>
		private void DisableMenuCommand(object sender, System.EventArgs e) {
		    System.ComponentModel.Design.MenuCommand command = sender as System.ComponentModel.Design.MenuCommand;
		    command.Supported = true;
		    command.Enabled = false;
		    command.Visible = false;
		}

		/// <summary>
		/// Asks for a DB2 connection, builds an IBM.Data.DB2 connection from its connection string,
		/// and opens the schema designer on a new XmlSchemaObject2 parented to it.
		/// </summary>
		private void CreateXmlSchema(object sender, System.EventArgs e) {
			IBM.Data.Tools.Provider.Common.VSConnection Connect = null;
			IBM.Data.Tools.IBMObjects.XmlSchemaObject2 schemaObject = null;

			DB2ConnSelectionForm DB2ConnSelectionForm1 = new DB2ConnSelectionForm();
			System.Windows.Forms.DialogResult result = DB2ConnSelectionForm1.ShowDialog();
			if (result == System.Windows.Forms.DialogResult.Cancel)
				return;

			// A null or empty connection name ends the command without a message.
			if (DB2ConnSelectionForm1.ConnectionName == null)
				return;
			else if (DB2ConnSelectionForm1.ConnectionName.Length == 0)
				return;
			else {
				string connstr = IBM.Data.Tools.VSCache.Model.createMaster().GetVSConnStrFromConnName(DB2ConnSelectionForm1.ConnectionName);
				IBM.Data.Tools.Provider.Common.VSProviderFactory factory = new IBM.Data.Tools.Provider.Common.VSProviderFactory();
				Connect = factory.CreateConnectionFromConnStr(connstr, "IBM.Data.DB2");
			}

			// Each missing link in the connection chain is reported separately and stops the
			// command.
			if (Connect == null) {
				System.Windows.Forms.MessageBox.Show(" vsConn is Null. Please use the server explorer Schema Repository node to register the XML schema", "XML Schema Repository");
				return;
			} else if (Connect.DataConn == null) {
				System.Windows.Forms.MessageBox.Show(" vsConn.DataConn is Null. Please use the server explorer Schema Repository node to register the XML schema", "XML Schema Repository");
				return;
			} else if (Connect.DataConn.VsConnInst == null) {
				System.Windows.Forms.MessageBox.Show(" vsConn.DataConn.VsConnInst is Null. Please use the server explorer Schema Repository node to register the XML schema", "XML Schema Repository");
				return;
			}

			schemaObject = new IBM.Data.Tools.IBMObjects.XmlSchemaObject2();
			schemaObject.Parent = Connect.DataConn;
			// openCount keeps titles distinct; the first one becomes "XML Schema1".
			openCount++;
			string title = "XML Schema" + openCount.ToString();
			string options = "";
			// Gives, e.g., "//conn/db/Xml Schema Repository/user/XML Schema1".
			options = "//" + Connect.DataConn.ConnectionName + "/" + Connect.DbConnectionInst.Database + "/Xml Schema Repository/" + Connect.DefaultUserID + "/" + title;
			string xmlString = "";
			xmlString = Connect.GetXml();
			EnvDTE._DTE dte;
			dte = this.Dte;

			EnvDTE.Window activeWindow;
			activeWindow = dte.ActiveWindow;

			// Before the designer opens, an unsaved active document is saved into schemaFolder as
			// "Samplexsd<n>.xsd" with a random n. Folder creation errors are ignored; save errors
			// are shown.
			if (activeWindow != null && activeWindow.Document != null && !activeWindow.Document.Saved) {
				try {
					if (!System.IO.Directory.Exists(schemaFolder)) {
						System.IO.Directory.CreateDirectory(schemaFolder);
					}
				} catch {
				}

				try {
					int fileNumber = random.Next();
					activeWindow.Document.Save(schemaFolder + "\\Samplexsd" + fileNumber.ToString() + ".xsd");
				} catch (System.Exception ex) {
					System.Windows.Forms.MessageBox.Show(ex.Message, "Error");
				}
			}

			// The active window is passed along even when it is null.
			object[] urlArgs = { title, Connect, dte, activeWindow};

			FenveRaManager.LaunchDesigner("B555C92E-3889-4182-AFA3-C41821E8E356",
				options,
				schemaObject,
				xmlString,
				urlArgs,
				title,
				IBMVSCodeGenerator.CodeGeneratorMode.CREATE);
		}

		/// <summary>
		/// Clears only Supported and leaves Enabled and Visible as they were.
		/// </summary>
		private void HideMenuCommand(object sender, System.EventArgs e) {
		    System.ComponentModel.Design.MenuCommand command = sender as System.ComponentModel.Design.MenuCommand;
		    command.Supported = false;
		    return;
		}

		/// <summary>
		/// Any exception from creating the pool or from the call yields false.
		/// </summary>
		private bool CheckLicense() {
		    bool valid = false;

		    try {
		        IBM.Data.DB2.DB2ConnPool pool = new IBM.Data.DB2.DB2ConnPool();
		        valid = pool.InternalOperation23("dspq_rt.lic");
		    } catch {
		    }

		    return valid;
		}
    }
}
