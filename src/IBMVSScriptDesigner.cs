/*
 * Turns the database object edited in this designer into an SQL script, and can show that script,
 * run it against the object's data connection, or add it to a project. GenerateCode clears the
 * Code buffer and calls ToXML and ReSetTheObject, then appends, by Mode, a header, a drop, create
 * or alter body, comments, grants and a trailer through writeCode. Derived classes supply those
 * bodies by overriding the Generate* hooks, which return null here. ExecuteScript, ShowScript and
 * AddToProjectScript each raise a "before" event whose args may set Cancel, then call a private
 * *Internal method. A successful run switches Mode to ALTER, so later scripts alter the object
 * that now exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Utilities.Common;

using IBM.Data.Tools.db2vcxml;

using IBM.Data.Tools.db2vutlx;

using EnvDTE;

namespace IBM.Data.Tools.GUI.Designers
{
	[GuidAttribute("8FD2A66B-5D83-45af-9BC8-30BCDC608ACB")]
	public class IBMVSScriptDesigner : FenveRa
	{
		#region Inline Classes

		/// <summary>
		/// Shared signature of the six script events; the args carry Cancel, script, errors, Data
		/// and the designer, and handlers write back into them.
		/// </summary>
		public delegate void ScriptEventHandler(object sender, IBMVSScriptEventArgs args);

		#endregion Inline Classes

		#region Member variables

		/// <summary>
		/// Backing fields for the custom event accessors below; this class invokes them directly,
		/// after a null check, because an event with no subscribers is null.
		/// </summary>
		private ScriptEventHandler OnExecuteBeforeScript;
		private ScriptEventHandler OnExecuteAfterScript;
		private ScriptEventHandler OnShowScript;
		private ScriptEventHandler OnBeforeAddProject;
		private ScriptEventHandler OnAfterAddProject;
		private ScriptEventHandler OnSuccessfulScriptExecution;
		public string CurrentScript;
		public string CurrentScriptName;
	
		/// <summary>
		/// Set only by HandleTheSpecialInternalDesignerViews, so ShowScriptInternal depends on that
		/// method having run first.
		/// </summary>
		internal SqlDisplayerView Viewer;
		/// <summary>
		/// Script buffer: writeCode appends to it, and each generator sets it to null before
		/// writing.
		/// </summary>
		private String _Code;

		/// <summary>
		/// When non-blank, written after the script options line with a separator before it; the
		/// ALTER paths also add a separator after it.
		/// </summary>
		public string ScriptHeaderText;
		public string ScriptTrailerText;
		/// <summary>
		/// Set to true just before GenerateCode is called from ShowScriptInternal, and back to
		/// false after it returns.
		/// </summary>
		public bool onlyShowScript;

		/// <summary>
		/// Static, so a single Yes in ConfirmScriptExecution is shared by every designer instance
		/// and no instance asks again.
		/// </summary>
		private static bool _executionConfirmed;

        #endregion Member Variables       

        #region Properties

        /// <summary>
        /// Each accessor is marked Synchronized, so adding and removing handlers on one designer
        /// instance happens under a lock on that instance.
        /// </summary>
        public event ScriptEventHandler OnExecuteBeforeScriptHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnExecuteBeforeScript += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnExecuteBeforeScript -= value;
			}
		}
		public event ScriptEventHandler OnExecuteAfterScriptHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnExecuteAfterScript += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnExecuteAfterScript -= value;
			}
		}
		public event ScriptEventHandler OnShowScriptHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnShowScript += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnShowScript -= value;
			}
		}
		public event ScriptEventHandler OnBeforeAddToProjectHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnBeforeAddProject += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnBeforeAddProject -= value;
			}
		}
		public event ScriptEventHandler OnAfterAddToProjectHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnAfterAddProject += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnAfterAddProject -= value;
			}
		}
		public event ScriptEventHandler OnSuccessfulScriptExecutionHandler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				OnSuccessfulScriptExecution += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				OnSuccessfulScriptExecution -= value;
			}
		}

		#endregion Properties

		#region Constructors

		public IBMVSScriptDesigner()
			: base()
		{
		}

		#endregion Constructors

		#region Methods

		#region Public

		/// <summary>
		/// ExecuteScript:
		/// </summary>
		/// <returns>VSScriptEventArgs</returns>
		public virtual IBMVSScriptEventArgs ExecuteScript()
		{
			// The parameterless form always asks the user to confirm before running the script.
			return ExecuteScript(true);
		}

		/// <summary>
		/// Order: optional confirmation, then the before-event, then execution, then the
		/// after-event; the same args object passes through all of them.
		/// </summary>
		public virtual IBMVSScriptEventArgs ExecuteScript(bool confirmToExecute)
		{
			IBMVSScriptEventArgs args = new IBMVSScriptEventArgs(this);
			if (confirmToExecute)
			{
				// A refusal returns a cancelled args without raising either event.
				if (!ConfirmScriptExecution())
				{
					args.Cancel = true;
					return args;
				}
			}

			if (OnExecuteBeforeScript != null)
			{
				//if it has some error, event execution stops
				OnExecuteBeforeScript(this, args);
			}
			// A before-handler that sets Cancel stops the run here, so the after-event is not
			// raised either.
			if (args.Cancel)
			{
				return args;
			}

			ExecuteScriptInternal(args);

			// Raised even when ExecuteScriptInternal set Cancel or errors, so handlers must check
			// args themselves.
			if (OnExecuteAfterScript != null)
			{
				OnExecuteAfterScript(this, args);
			}

			return args;
		}

		// a wrapper of the real ExecuteScript, because the ExecuteScript might be called implicitely
		#region wrappers

		/// <summary>
		/// FileSaveMenuActionCallBack:
		/// </summary>
		/// <returns>void</returns>
		public virtual IBMVSScriptEventArgs FileSaveMenuActionCallBack()
		{
			return FileSaveMenuActionCallBack(true);
		}

		/// <summary>
		/// FileSaveMenuActionCallBack:
		/// </summary>
		/// <returns>void</returns>
		public virtual IBMVSScriptEventArgs FileSaveMenuActionCallBack(bool confirmToExecute)
		{
			// Saving from the file menu runs the same flow as ExecuteScript, including
			// confirmation and both events.
			return ExecuteScript(confirmToExecute);
		}

		#endregion wrappers

		/// <summary>
		/// Runs the SQL for sObj. The connection comes from the designer hierarchy, and from
		/// sObj.Parent when that yields none. With neither, it returns with error still null, and
		/// the caller then reports no error.
		/// </summary>
		protected virtual void CommandExecuter(out string error, DatabaseObject sObj, string sql)
		{
			int ret;
			error = null;
			DataConn datconn = getDataConnectionFromHierarchy();
			if (datconn == null)
				datconn = sObj.Parent as DataConn;
			if (datconn == null)
				return;

			ret = 0;
			// CREATE, ALWAYS_CREATE and AUTOMATIC call the one-argument sObj.a; ALTER passes the
			// object as well. Any other mode, DROP for example, leaves ret at 0 and so reports
			// "Internal error".
			if (Mode.Equals(IBMVSCodeGenerator.CodeGeneratorMode.CREATE) || Mode.Equals(IBMVSCodeGenerator.CodeGeneratorMode.ALWAYS_CREATE) || Mode.Equals(IBMVSCodeGenerator.CodeGeneratorMode.AUTOMATIC))
				ret = sObj.a(sql);
			else if (Mode.Equals(IBMVSCodeGenerator.CodeGeneratorMode.ALTER))
				ret = sObj.a(sObj, sql);

			// A zero result from sObj.a counts as failure, and none of the follow-up steps below
			// run.
			if (ret == 0)
				error = "Internal error";

			if (ret == 0)
				return;

			//the object exists now, further changes are made with ALTER
			Mode = IBMVSCodeGenerator.CodeGeneratorMode.ALTER;
			// After the mode switch, the title is refreshed. The success event is raised with null
			// args, so its handlers must not read them. SetObject then reloads InputObject.
			UpdateDesignerTitleFromObject(sObj);
			if (OnSuccessfulScriptExecution != null)
				OnSuccessfulScriptExecution(this, null);
			SetObject(InputObject);
		}

		/// <summary>
		/// Builds the title as connection name, separator, then sObj.af() and a separator when that
		/// is non-null, then the name. Example: "C", "S", "T" give "C"+sep+"S"+sep+"T".
		/// </summary>
		private void UpdateDesignerTitleFromObject(DatabaseObject sObj)
		{
			string objectName = sObj.Name;
			if (sObj.af() != null)
				objectName = sObj.af() + CaptionSeparator + objectName;
			// Requires the object's Parent to be a DataConn; otherwise conn is null and reading
			// ConnectionName throws.
			DataConn conn = sObj.Parent as DataConn;
			UpdateDesignerTitle(conn.ConnectionName + CaptionSeparator + objectName);
		}

		/// <summary>
		/// Prepares the statement on the active designer's connection without running it. An empty
		/// string returns silently. Any exception, null sql included, is shown as a failure with
		/// its message.
		/// </summary>
		internal static void CheckSyntax(string sql)
		{
			try
			{
				if (sql.Length == 0)
					return;
				DataConn conn = FenveRaManager.CurrentActiveDesigner.getDataConnectionFromHierarchy();
				VSConnection vsConn = conn.VsConnInst;
				VSCommand command = vsConn.CreateCommand(sql);
				command.DbCommandInst.Prepare();
				MessageBox.Show(CNLS.loadString("CHECK_SYNTAX1"), CNLS.loadString("CHECK_SYNTAX2"));
			}
			catch (Exception ex)
			{
				MessageBox.Show(CNLS.loadString("CHECK_SYNTAX3") + "\r\n" + ex.Message, CNLS.loadString("CHECK_SYNTAX2"));
			}
		}

		/// <summary>
		/// Shows the output panes, validates the input object, generates the script and executes it
		/// when project selection allows. Results and errors go into args, and Server Explorer is
		/// refreshed at the end.
		/// </summary>
		private void ExecuteScriptInternal(IBMVSScriptEventArgs args)
		{
			const string OUTPUTIBMGUID = "{1496A755-94DE-11D0-8C3F-00C04FC2AAE2}";
			const int DISPLAYCOMMANDID = 1627;
			System.Windows.Forms.Cursor cursor_orig;
			string strcode;
			DatabaseObject currobj;
			string error = null;
			bool proceed = false;
			DataConn dc = null;
			EnvDTE.Window win = null;
			EnvDTE._DTE dte;

			// make Output window visible
			try
			{
				// Without the controller's instance the package's is used; the window active before
				// the Output window is shown is kept to be activated again.
				dte = DesignerWindowController.Dte;
				// Without the controller's instance, MireRio.Instance.Dte is used; if both are
				// null, no window is shown and win stays null.
				if (dte == null)
					dte = MireRio.Instance.Dte;
				if (dte != null)
				{
					win = dte.ActiveWindow;
					dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput).Visible = true;

					// Display the DB2 Output tool window
					object customOut = null;
					object customIn = "IBM Output Message Pane";
					// Raises the command identified by OUTPUTIBMGUID and DISPLAYCOMMANDID, passing
					// the pane name as input; any failure in this block is ignored so execution
					// goes on.
					dte.Commands.Raise(OUTPUTIBMGUID, DISPLAYCOMMANDID, ref customIn, ref customOut);
				}
			}
			catch (Exception)
			{
			}

			// The cursor is saved so each exit path can restore it after the wait cursor.
			cursor_orig = System.Windows.Forms.Cursor.Current;
			this.ToXML();

			currobj = InputObject as DatabaseObject;
			// Each early exit records the reason in args.errors, sets Cancel and reactivates the
			// saved window inside try, since win is null when no DTE was found.
			if (currobj == null)
			{
				args.errors = "Internal error - InputObject property is null";
				args.Cancel = true;
				try
				{
					win.Activate();
				}
				catch { };
				return;
			}

			dc = currobj.Parent as DataConn;
			if (dc == null)
			{
				args.errors = "Internal error - DataConnection of InputObject is null";
				args.Cancel = true;
				try
				{
					win.Activate();
				}
				catch { };
				return;
			}

			this.ReSetTheObject();
			strcode = null;

			try
			{
				// Only VSCreateDDLException is handled here; any other exception from GenerateCode
				// propagates out of ExecuteScript before the after-event.
				strcode = GenerateCode();
			}
			catch (VSCreateDDLException aex)
			{
				// Writes the partial DDL and the message to the output manager, shows one dialog,
				// then returns; ExecuteScript still raises the after-event with Cancel set.
				args.Cancel = true;
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DESIGNERS).TraceError, aex.StackTrace);
				VSServiceProvider.OutputManagerInst.AddMessage(aex.DDL);
				VSServiceProvider.OutputManagerInst.AddMessage(aex.Message);
				System.Windows.Forms.Cursor.Current = cursor_orig;
				System.Windows.Forms.MessageBox.Show(this.core, CNLS.loadString("DesignerExecError") + "\r\n" + CNLS.loadString("DesignerExecErrorp"), CNLS.loadString("DB2_GENERAL_ERROR"));
				try
				{
					win.Activate();
				}
				catch { };
				return; // user already knew the error, no need to display the failure again.
			}

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			// The returned XML is stored in args.Data. When proceed comes back false, the script
			// is generated but not run, and no error is reported.
			args.Data = FenveRaUtilities.ConstructProjectSelectionOptionXML(this, out proceed);

			if (proceed)
			{
				error = null;
				try
				{
					// An exception here becomes the error text and cancels args. A normal return
					// can still leave a non-null error.
					CommandExecuter(out error, currobj, strcode);
				}
				catch (Exception ex)
				{
					error = ex.Message;
					args.Cancel = true;
				}

				System.Windows.Forms.Cursor.Current = cursor_orig;
				args.errors = error;
				args.script = strcode;

				// Only non-blank error text counts as failure; an error made only of whitespace is
				// treated as success.
				if (error != null && error.Trim().Length != 0)
				{
					#region Display error message
					System.Windows.Forms.Cursor.Current = cursor_orig;
					System.Windows.Forms.MessageBox.Show(this.core, CNLS.loadString("DesignerExecError") + "\r\n" + CNLS.loadString("DesignerExecErrorp"), CNLS.loadString("DB2_GENERAL_ERROR"));
					#endregion Display error message
					try
					{
						win.Activate();
					}
					catch { };
					args.Cancel = true;
				}
			}
			else
			{
				System.Windows.Forms.Cursor.Current = cursor_orig;
			}

			//We must invoke Activate in a separate try block
			try
			{
				// On failure or when not proceeding, the previously active window is reactivated;
				// after a successful run the Output window stays in front. The refresh commands
				// run in every case, and any exception, such as a null controller Dte, is
				// swallowed.
				if (!proceed)
					win.Activate();
				dte = DesignerWindowController.Dte;
				dte.ExecuteCommand("View.ServerExplorer", "");
				dte.ExecuteCommand("OtherContextMenus.DatabaseConnection.Refresh", "");
			}
			catch { };
		}

		/// <summary>
		/// Asks once with a four-line localized Yes/No message; any answer other than No sets the
		/// shared flag and returns true.
		/// </summary>
		private bool ConfirmScriptExecution()
		{
			if (_executionConfirmed)
				return true;

			DialogResult Answer;
			string message = CNLS.loadString("DES_ASK_IF_OK_TO_EXECUTE_SCRIPT_LINE1") + "\r\n" +
												CNLS.loadString("DES_ASK_IF_OK_TO_EXECUTE_SCRIPT_LINE2") + "\r\n" +
												CNLS.loadString("DES_ASK_IF_OK_TO_EXECUTE_SCRIPT_LINE3") + "\r\n" +
												CNLS.loadString("DES_ASK_IF_OK_TO_EXECUTE_SCRIPT_LINE4");
			Answer = MessageBox.Show(message, CNLS.loadString("DES_EXECUTE_SCRPT_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (Answer.Equals(System.Windows.Forms.DialogResult.No))
				return false;

			_executionConfirmed = true;
			return true;
		}
		/// <summary>
		/// Only a before-event exists here: a handler that sets Cancel suppresses the display, and
		/// no after-event is raised.
		/// </summary>
		public virtual void ShowScript()
		{
			IBMVSScriptEventArgs args = new IBMVSScriptEventArgs(this);
			if (OnShowScript != null)
			{
				OnShowScript(this, args);
			}
			if (args.Cancel)
			{
				return;
			}
			ShowScriptInternal();
			return;
		}

		/// <summary>
		/// CreateTheMasterDOM:
		/// </summary>
		/// <returns></returns>
		internal override void CreateTheMasterDOM()
		{
			string XMLContents;

			// Builds a root element with TYPE set to ManagerID, with DataConnectionXML inside it
			// when included. Example: root "R", ManagerID "M" give <R TYPE="M"></R>. LoadXml
			// throws if the embedded fragment is not well-formed.
			MasterModelDOM = new XmlDocument();
			XMLContents = "<" + XMLManagerRootTagName + " TYPE=\"" + ManagerID + "\">";
			if (IncludeConnectionXML)
			{
				XMLContents += DataConnectionXML;
			}
			XMLContents += "</" + XMLManagerRootTagName + ">";
			MasterModelDOM.LoadXml(XMLContents);
			IBMVSSelectProjWidget.CreateProjectOptionsNode(core);
		}

		/// <summary>
		/// ShowScriptInternal:
		/// </summary>
		/// <returns></returns>
		private void ShowScriptInternal()
		{
			// Generates the script into Viewer. On a DDL failure it shows GenCodeWithPartialCode
			// built from the partial DDL, with a null DDL turned into an empty string.
			System.Windows.Forms.Cursor cursor_orig;
			string script = null;
			string scriptName = null;
			cursor_orig = System.Windows.Forms.Cursor.Current;

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			try
			{
				//if this is in show script mode, and the user clicked add to project
				//then the script should not be executed to avoid executing script silently
				onlyShowScript = true;
				script = GenerateCode();
				onlyShowScript = false;
			}
			catch (VSCreateDDLException aex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DESIGNERS).TraceError, aex.StackTrace);
				VSServiceProvider.OutputManagerInst.AddMessage(aex.Message);
				if (aex.DDL == null) aex.DDL = "";
				script = GenCodeWithPartialCode(aex.DDL);
			}

			Viewer.SetSqlText(script);
			//I18N
			Viewer.DesignerTitle = CNLS.loadString("DES_GENERATED_SCRIPT");

			// scriptName stays null unless InputObject has a non-empty name.
			if (InputObject != null)
			{
				if (InputObject.Name != null)
				{
					if (InputObject.Name.Length > 0)
					{
						scriptName = InputObject.Name;
					}
				}
			}

			// The status message takes, in order, the script name, the Windows user name and the
			// result of TimestampHelper.a().
			string[] eparams = new string[3];
			eparams[0] = scriptName;
			eparams[1] = System.Environment.UserName;
			eparams[2] = TimestampHelper.a();
			Viewer.SetStatusText(CNLS.loadString("WZ_SP_STATUS_MSG_GENERATED_CODE", eparams));
			System.Windows.Forms.Cursor.Current = cursor_orig;

			Viewer.Activate();
		}

		/// <summary>
		/// Generates the script, falling back to the partial DDL on VSCreateDDLException; other
		/// exceptions propagate. Data and errors are cleared before the before-event, which may
		/// cancel.
		/// </summary>
		public virtual void AddToProjectScript()
		{
			IBMVSScriptEventArgs args = new IBMVSScriptEventArgs(this);
			this.ToXML();
			try
			{
				args.script = GenerateCode();
			}
			catch (VSCreateDDLException aex)
			{
				args.script = aex.DDL;
			}
			args.Data = null;
			args.DesignerInstance = this;
			args.errors = null;
			if (OnBeforeAddProject != null)
			{
				OnBeforeAddProject(this, args);
			}
			if (args.Cancel)
			{
				return;
			}
			AddToProjectScriptInternal(args);
		}

		/// <summary>
		/// Stops when the dialog is cancelled or the stored selection is "NO_PROJECT". The value of
		/// proceed is not checked.
		/// </summary>
		private void AddToProjectScriptInternal(IBMVSScriptEventArgs args)
		{
			string projectSelectionXML;
			string attrValue = null;
			int iResult;

			IBMVSAddToProjectForm addToProjectForm = new IBMVSAddToProjectForm(core);
			if (addToProjectForm.ShowDialog().Equals(System.Windows.Forms.DialogResult.Cancel))
			{
				return;
			}

			//Get the selected project from the option dialogue
			bool proceed = false;
			projectSelectionXML = FenveRaUtilities.ConstructProjectSelectionOptionXML(this, out proceed);

			attrValue = GetXmlNodeValueRelative("PROJECT_SELECTION_OPTIONS/USERSELECTION");
			if (attrValue.Equals("NO_PROJECT"))
			{
				return;
			}

			iResult = -1;
			string sScriptFilename = "";
			// Its iResult output decides the outcome: zero means success, and any other value sets
			// the localized failure text.
			SqlErrorParser.a(projectSelectionXML, args.script, out iResult, out sScriptFilename);

			// With no after-handler, the result is not reported anywhere.
			if (this.OnAfterAddProject == null)
			{
				return;
			}

			if (iResult != 0)
			{
				args.errors = CNLS.loadString("DES_ADD_TO_PROJECT_FAILED");
			}
			else
			{
				args.errors = null;
			}
			this.OnAfterAddProject(this, args);
		}

		/// <summary>
		/// Only listeners of type IBMVSScriptDesignerListener are wired, to five events; the
		/// successful-execution event is not wired here.
		/// </summary>
		public override void AddDesignerListeners(FenveRaListener listener)
		{
			IBMVSScriptDesignerListener _scriptDesignerListener = listener as IBMVSScriptDesignerListener;
			if (_scriptDesignerListener != null)
			{
				this.OnExecuteBeforeScript += new ScriptEventHandler(_scriptDesignerListener.OnExecuteBeforeScript);
				this.OnExecuteAfterScript += new ScriptEventHandler(_scriptDesignerListener.OnExecuteAfterScript);
				this.OnShowScript += new ScriptEventHandler(_scriptDesignerListener.OnShowScript);
				this.OnBeforeAddProject += new ScriptEventHandler(_scriptDesignerListener.OnBeforeAddToProject);
				this.OnAfterAddProject += new ScriptEventHandler(_scriptDesignerListener.OnAfterAddToProject);
			}
			base.AddDesignerListeners(listener);
		}

		public override void RemoveDesignerListeners(FenveRaListener listener)
		{
			IBMVSScriptDesignerListener _scriptDesignerListener = listener as IBMVSScriptDesignerListener;
			if (_scriptDesignerListener != null)
			{
				// Removal with new delegate instances works because delegates compare equal when
				// target and method match.
				this.OnExecuteBeforeScript -= new ScriptEventHandler(_scriptDesignerListener.OnExecuteBeforeScript);
				this.OnExecuteAfterScript -= new ScriptEventHandler(_scriptDesignerListener.OnExecuteAfterScript);
				this.OnShowScript -= new ScriptEventHandler(_scriptDesignerListener.OnShowScript);
				this.OnBeforeAddProject -= new ScriptEventHandler(_scriptDesignerListener.OnBeforeAddToProject);
				this.OnAfterAddProject -= new ScriptEventHandler(_scriptDesignerListener.OnAfterAddToProject);
			}
			base.RemoveDesignerListeners(listener);
		}

		#region FenveRaCommon methods
		/// <summary>
		/// Every common command is reported as enabled, and below as valid, whatever the command.
		/// </summary>
		public override bool IsCommandEnabled(FenveRaManager.FenveRaCommonEnum command)
		{
			return true;
		}

		public override bool IsCommandValid(FenveRaManager.FenveRaCommonEnum command)
		{
			return (true);
		}
		#endregion FenveRaCommon methods

		/// <summary>
		/// The base version sets all three outputs to null.
		/// </summary>
		public virtual void GetScriptSQLIdentifiers(out string objectName, out string schemaName, out string specificName)
		{
			//placehoder: shoud be overridden by derived class
			objectName = null;
			schemaName = null;
			specificName = null;
			return;
		}


		internal override void HandleTheSpecialInternalDesignerViews()
		{
			// Clearing both lists first means repeated calls leave only the new viewer, which gets
			// the current Mode and its index in AdditionalViews.
			core.AdditionalViews.Clear();
			core.analyzerTargets.Clear();
			Viewer = new SqlDisplayerView();
			Viewer.SetGeneratorMode(Mode);
			int index = core.AdditionalViews.Add(Viewer);
			Viewer.AttachToDesigner(this, index);
			// The viewer's SQL editors follow an analyzer the designer is given later.
			core.analyzerTargets.Add(Viewer);
		}

		#region Code generation
		/// <summary>
		/// Writes a non-blank drop statement between ScriptOptions markers that set errors off and
		/// back on, with a separator before and after the off marker; null or blank writes nothing.
		/// </summary>
		public void generateDrop()
		{
			string statement = GenerateDropStatement();
			if (statement != null)
			{
				if (statement.Trim().Length != 0)
				{
					writeCode(statementSeparator);
					writeCode("-- <ScriptOptions errors=\"off\"/>");
					writeCode(statementSeparator);
					writeCode(statement);

					// A statement that begins with the separator gets one more separator line
					// after it. Example: separator "@" and statement "@X" qualify.
					if (statement.IndexOf(statementSeparator) == 0)
						writeCode(statementSeparator);

					writeCode("-- <ScriptOptions errors=\"on\"/>");
				}
			}
			return;
		}
		public void generateHeader()
		{
			// The script options line is written first, so every generated script starts by
			// declaring its separator.
			generateScriptOptions();

			if (ScriptHeaderText != null)
			{
				if (ScriptHeaderText.Trim().Length != 0)
				{
					writeCode(statementSeparator);
					writeCode(ScriptHeaderText);
				}
			}
			return;
		}
		/// <summary>
		/// Output for separator "@" and trailer "T" is "@\r\nT\r\n@", with no line break after the
		/// last separator.
		/// </summary>
		public void generateTrailer()
		{
			if (ScriptTrailerText != null)
			{
				if (ScriptTrailerText.Trim().Length != 0)
				{
					writeCode(statementSeparator, false);
					writeCode("\r\n", false);
					writeCode(ScriptTrailerText);
					writeCode(statementSeparator, false);
				}
			}
			return;
		}
		/// <summary>
		/// Grant and comment text is written only when non-blank, with a separator line before it.
		/// </summary>
		public void generateGrant()
		{
			string grant = GenerateGrantStatement();
			if (grant != null)
			{
				if (grant.Trim().Length != 0)
				{
					writeCode(statementSeparator);
					writeCode(grant);
				}
			}
			return;
		}
		public void generateComments()
		{
			string comments = GenerateComments();
			if (comments != null)
			{
				if (comments.Trim().Length != 0)
				{
					writeCode(statementSeparator);
					writeCode(comments);
				}
			}
			return;
		}
		/// <summary>
		/// Same layout as GenerateCode, but with the given partial text in place of the body.
		/// ALWAYS_CREATE and DROP ignore it. AUTOMATIC and other modes write nothing, so the result
		/// is null.
		/// </summary>
		public string GenCodeWithPartialCode(string partial)
		{
			Code = null;
			ToXML();
			this.ReSetTheObject();
			
			switch (Mode)
			{
				case IBMVSCodeGenerator.CodeGeneratorMode.ALWAYS_CREATE:
					generateHeader();
					writeCode(statementSeparator);
					generateComments();
					generateGrant();
					generateTrailer();
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.DROP:
					// Generate DROP statement.
					generateHeader();
					writeCode(statementSeparator);
					generateTrailer();
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.ALTER:
					//Generate Header
					generateHeader();
					if (ScriptHeaderText != null)
					{
						if (ScriptHeaderText.Trim().Length != 0)
						{
							writeCode(statementSeparator);
						}
					}
					writeCode(partial);
					generateComments();
					generateGrant();
					generateTrailer();
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.CREATE:
					generateHeader();
					writeCode(statementSeparator);
					writeCode(partial);
					generateComments();
					generateGrant();
					generateTrailer();
					break;
				default:
					break;
			}
			return Code;
		}

		/// <summary>
		/// Same layout with no body at all; as above, modes without a case return null.
		/// </summary>
		public string GenCodeWithnoCode()
		{
			Code = null;
			ToXML();
			this.ReSetTheObject();
			switch (Mode)
			{
				case IBMVSCodeGenerator.CodeGeneratorMode.ALWAYS_CREATE:
					generateHeader();
					writeCode(statementSeparator);
					generateComments();
					generateGrant();
					generateTrailer();
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.DROP:
					// Generate DROP statement.
					generateHeader();
					writeCode(statementSeparator);
					generateTrailer();
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.ALTER:
					//Generate Header
					generateHeader();
					if (ScriptHeaderText != null)
					{
						if (ScriptHeaderText.Trim().Length != 0)
						{
							writeCode(statementSeparator);
						}
					}
					generateComments();
					generateGrant();
					generateTrailer();
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.CREATE:
					generateHeader();
					writeCode(statementSeparator);
					generateComments();
					generateGrant();
					generateTrailer();
					break;
				default:
					break;
			}
			return Code;
		}

		/// <summary>
		/// Modes: ALWAYS_CREATE writes header, drop block, separator and create. DROP writes
		/// header, separator and drop block. ALTER writes header and alter. CREATE writes header,
		/// separator and create. Other modes return null.
		/// </summary>
		public override string GenerateCode()
		{
			Code = null;
			ToXML();
			this.ReSetTheObject();
			switch (Mode)
			{
				case IBMVSCodeGenerator.CodeGeneratorMode.ALWAYS_CREATE:
					// DROP-CREATE.
					generateHeader();
					generateDrop();
					writeCode(statementSeparator);
					// The finally block appends comments, grants and trailer even when the
					// statement throws, so Code holds a partial script while the exception
					// propagates.
					try
					{
						writeCode(GenerateCreateStatement());
					}
					catch (Exception aex)
					{
						throw aex;
					}
					finally
					{
						generateComments();
						generateGrant();
						generateTrailer();
					}
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.DROP:
					// Generate DROP statement and new line.
					generateHeader();
					writeCode(statementSeparator);
					try
					{
						generateDrop();
					}
					catch (Exception aex)
					{
						throw aex;
					}
					finally
					{
						generateTrailer();
					}
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.ALTER:
					//write header and alter statement
					generateHeader();
					// ALTER writes no unconditional separator, so one follows the header only when
					// header text was written.
					if (ScriptHeaderText != null)
					{
						if (ScriptHeaderText.Trim().Length != 0)
						{
							writeCode(statementSeparator);
						}
					}
					try
					{
						writeCode(GenerateAlterStatement());
					}
					catch (Exception aex)
					{
						throw aex;
					}
					finally
					{
						generateComments();
						generateGrant();
						generateTrailer();
					}
					break;
				case IBMVSCodeGenerator.CodeGeneratorMode.CREATE:
					generateHeader();
					writeCode(statementSeparator);
					try
					{
						// A null create statement writes just "\r\n", because writeCode treats
						// null as empty.
						writeCode(GenerateCreateStatement());
					}
					catch (VSCreateDDLException aex)
					{
						// Rethrow as a new exception that carries the partial DDL.
						throw new VSCreateDDLException(aex.Message, aex.DDL);
					}
					catch (Exception aex)
					{
						throw aex;
					}
					finally
					{
						generateComments();
						generateGrant();
						generateTrailer();
					}
					break;
				default:
					break;
			}
			return Code;
		}


		/// <summary>
		/// Example: separator "@" writes -- &lt;ScriptOptions statementSeparator="@"/&gt; followed
		/// by a line break.
		/// </summary>
		private void generateScriptOptions()
		{
			writeCode("-- <ScriptOptions statementSeparator=\"" + statementSeparator + "\"/>");
			return;
		}
		#endregion Code generation

		#endregion Public

		#endregion Methods

		#region Properties

		/// <summary>
		/// Read again on every use. When FontSettings.r returns true, its out value is used;
		/// otherwise the separator is "@".
		/// </summary>
		public string statementSeparator
		{
			get
			{
				string ss;
				if (FontSettings.r(out ss))	// defined through the editor
					return ss;
				return "@";
			}
		}

		#region Code generation
		/// <summary>
		/// writeCode appends to _Code directly rather than through this property, while the
		/// generators reset and return the script through it.
		/// </summary>
		public virtual String Code
		{
			get
			{
				return _Code;
			}
			set
			{
				_Code = value;
			}
		}
		public void writeCode(string str)
		{
			writeCode(str, true);
		}

		/// <summary>
		/// String concatenation treats null as empty, so the first append after a reset works.
		/// Example: null, then "A", then "B" without a line break, gives "A\r\nB".
		/// </summary>
		public void writeCode(string str, bool appendCarriageReturnAndLineFeed)
		{
			if (appendCarriageReturnAndLineFeed)
				_Code = _Code + str + "\r\n";
			else
				_Code += str;
		}
		/// <summary>
		/// The base hooks return null. Drop, grant and comments are then skipped, while a null
		/// create or alter body still writes an empty line.
		/// </summary>
		protected virtual string GenerateDropStatement()
		{
			return null;
		}
		protected virtual string GenerateCreateStatement()
		{
			return null;
		}
		protected virtual string GenerateAlterStatement()
		{
			return null;
		}
		protected virtual string GenerateGrantStatement()
		{
			return null;
		}
		protected virtual string GenerateComments()
		{
			return null;
		}

		#endregion Code generation

		#endregion Properties
	}
}
