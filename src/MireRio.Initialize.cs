/*
 * Startup of a Visual Studio package that also implements solution events: Initialize wires the
 * package into the shell before any designer is used. It fetches the DTE automation object into a
 * static slot on DesignerWindowController, starts tracing, runs base.Initialize, registers an
 * editor factory and two lazily created services, then hands the DTE to the designer layer and
 * loads designer factories and menus. Several environment steps follow, each wrapped in a try
 * block whose failures are ignored: creating a temp folder, installing vjsnativ.dll, loading
 * packages. After InstallDatabaseActivity it registers a long list of menu commands, but only if
 * the menu command service exists. Most of those commands share OnMenuCommandClick, start hidden
 * and disabled, and carry a localized ParametersDescription.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IBM.Data.Tools.Designer.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vutlx;

namespace IBM.Data.Tools.GUI.Designers
{
	public partial class MireRio : Package, IVsSolutionEvents
	{

        /// <summary>
        /// Initializes the instance
        /// </summary>
		protected override void Initialize()
		{
			// Only the static DTE lookup is guarded here; any exception from GetService leaves
			// DesignerWindowController.dte unchanged and startup continues.
			try {
				// The static is filled only when still null, so a value set earlier on the shared
				// field is kept rather than replaced by this instance's lookup.
				if (DesignerWindowController.dte == null)
				{
					DesignerWindowController.dte = this.GetService(typeof(EnvDTE._DTE)) as _DTE;
				}
			} catch (Exception ) {}

			// Tracing is set up before the first Trace.WriteLine, so the entry message below is
			// written after InitializeTrace has run.
			VSTrace.InitializeTrace();
			Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", this.ToString()));
			// base.Initialize prepares the package's service container and command handling; the
			// editor factory registration, AddService calls and GetService lookups after it depend
			// on that having run first.
			base.Initialize();
			// The factory is kept on the instance as EditorFactoryInstance, so it stays reachable
			// after it is handed to RegisterEditorFactory.
			EditorFactoryInstance = new EditorFactory(this);
			base.RegisterEditorFactory(EditorFactoryInstance);
			// One callback backs both services; CreateService runs only when a service is first
			// requested, not here. Passing true as the last AddService argument promotes each
			// service to the parent container, so it can be requested from outside this package.
			ServiceCreatorCallback callback = new ServiceCreatorCallback(this.CreateService);
			((IServiceContainer)this).AddService(typeof(IDesignerManagerLoader), callback, true);
			((IServiceContainer)this).AddService(typeof(VirtualProjectHierarchy), callback, true);
			// The instance Dte is looked up again even when the guarded lookup above already set
			// the static; this lookup has no try block, and the as cast yields null if the service
			// is missing or of another type.
			Dte = this.GetService(typeof(EnvDTE._DTE)) as _DTE;
			DesignerGraphics.CreateInstance();
			// SetDte receives this instance's Dte, so the designer window controller sees the
			// value from the second lookup even if the static was filled earlier.
			DesignerWindowController.SetDte(Dte);
			// Designer factories are loaded before AddDesignerMenus runs, so the menus are built
			// after the factories are in place.
			FenveRaManager.LoadTheDesignerFactories(null);
			AddDesignerMenus();
			ControlStyler.SetHelpCollection("ms.vscc.v80/MS.VSIPCC.v80");
			ControlStyler.SetHelpNamespace("IBM.VSDEV.2005");

			// The folder is created only when it does not already exist; any failure, such as
			// missing rights, is swallowed and startup goes on.
			try {
				if (System.IO.Directory.Exists("C:\\temp") == false) {
					System.IO.Directory.CreateDirectory("C:\\temp");
				}
			} catch(Exception ) {}
			// Environment.SystemDirectory gives the system folder; the install steps below run
			// only when vjsnativ.dll is absent there, so on later startups the whole block is
			// skipped once the copy has succeeded.
			try {
				string windowsFolder = System.Environment.SystemDirectory;
				if (!System.IO.File.Exists(windowsFolder + "\\vjsnativ.dll")) {
					// The source DLL path is built from the tools install folder with a plain
					// string join, so the returned path is expected to lack a trailing backslash.
					string toolsInstallPath = IBM.Data.Tools.Provider.Package.Common.VSHelperFncs.GetToolsInstallPath();
					//The vjsnativ.dll file is missing from the system folder, so it is installed from the tools folder
					string vjShNativDLLPath = toolsInstallPath + "\\vjsnativ.dll";
#pragma warning disable 618
					// Publish is marked obsolete, so warning 618 is switched off just around its
					// construction.
					System.EnterpriseServices.Internal.Publish pub = new System.EnterpriseServices.Internal.Publish();
#pragma warning restore 618
					// GacInstall runs before the copy, so if it throws, the copy is skipped and
					// the file is still missing; the check then fails again on the next startup
					// and the attempt repeats. File.Copy is called without overwrite, which is
					// fine only because the target was just checked to be absent.
					pub.GacInstall(vjShNativDLLPath);
					System.IO.File.Copy(vjShNativDLLPath, windowsFolder + "\\vjsnativ.dll");
				}
			} catch( Exception ) {}
			// Failures in LoadPackages are ignored so that command registration below still runs.
			try {
				this.LoadPackages();
			} catch( Exception ) {}
			// Unlike the steps above, InstallDatabaseActivity is not guarded; an exception here
			// leaves Initialize before any menu command is registered.
			InstallDatabaseActivity();
			// The as cast gives null both when no menu command service is offered and when it is
			// not an OleMenuCommandService.
			OleMenuCommandService mcs  = this.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
			// Without the service the method returns early and none of the commands below are
			// registered, so their handlers can never be invoked.
			if (mcs == null) {
				return;
			}
            {
                // This OleMenuCommand takes an invoke handler, a change handler and a
                // before-query-status handler; HideMenuCommand runs each time the shell asks for
                // the command's status, so visibility is decided then rather than fixed here.
                CommandID createXmlSchemaCommandID = new CommandID(EditorGuids.EditorGuid02, 2304);
                MenuCommand createXmlSchemaMenuItem = new OleMenuCommand(new EventHandler(this.CreateXmlSchema), new EventHandler(OnCreateXmlSchemaChanged), new EventHandler(this.HideMenuCommand), createXmlSchemaCommandID);
                mcs.AddCommand(createXmlSchemaMenuItem);
                // Enabled is set after AddCommand; the before-query-status handler can still
                // change it when the shell next queries the command.
                createXmlSchemaMenuItem.Enabled = true;
            }
            {
                // DisableMenuCommand is the status handler here and no initial state is set, so
                // the command starts with the MenuCommand defaults until that handler runs.
                CommandID placeholderCommandID = new CommandID(EditorGuids.EditorGuid03, 361);
                OleMenuCommand placeholderMenuItem = new OleMenuCommand(new EventHandler(this.OnPlaceholderClick), new EventHandler(OnPlaceholderChanged), new EventHandler(this.DisableMenuCommand), placeholderCommandID);
                mcs.AddCommand(placeholderMenuItem);
            }
            {
                // Same shape as the command above, but EnableMenuCommand decides its status each
                // time the shell queries it.
                CommandID openSourceFormCommandID = new CommandID(EditorGuids.EditorGuid03, 377);
                OleMenuCommand openSourceFormMenuItem = new OleMenuCommand(new EventHandler(this.OnOpenSourceFormClick), new EventHandler(OnOpenSourceFormChanged), new EventHandler(this.EnableMenuCommand), openSourceFormCommandID);
                mcs.AddCommand(openSourceFormMenuItem);
            }
            //Command to create a database
            {
                // A plain MenuCommand has no status handler, so it keeps the defaults (visible,
                // enabled) unless other code changes it.
                CommandID createDatabaseCommandID = new CommandID(EditorGuids.EditorGuid28, 4137);
                MenuCommand createDatabaseMenuItem = new MenuCommand(new EventHandler(this.OnCreateDatabaseClick), createDatabaseCommandID);
                mcs.AddCommand(createDatabaseMenuItem);
            }
            //Command to drop a database
            {
                // Shares the GUID group of the create-database command; the two differ only in id
                // and click handler.
                CommandID dropDatabaseCommandID = new CommandID(EditorGuids.EditorGuid28, 4144);
                MenuCommand dropDatabaseMenuItem = new MenuCommand(new EventHandler(this.OnDropDatabaseClick), dropDatabaseCommandID);
                mcs.AddCommand(dropDatabaseMenuItem);
            }
            //Viewing table columns
			{
                // From here on every command uses OnMenuCommandClick with a null change handler
                // and no status handler, so that one handler receives all of them and each command
                // is told apart only by its CommandID and ParametersDescription.
                CommandID viewTableColumnsCommandID = new CommandID(EditorGuids.EditorGuid05, 513);
                OleMenuCommand viewTableColumnsMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableColumnsCommandID);
                // ParametersDescription is a string fetched by key through CNLS.loadString; the
                // key names stay as written and are looked up, not shown.
                viewTableColumnsMenuItem.ParametersDescription = CNLS.loadString("TABLE_COLUMNS_VIEW_TITLE");
				// Hidden and disabled before AddCommand; nothing in this method turns them back
				// on, so some other code has to change Visible and Enabled before the command can
				// be used.
				viewTableColumnsMenuItem.Visible = false;
				viewTableColumnsMenuItem.Enabled = false;
                mcs.AddCommand(viewTableColumnsMenuItem);
            }
            //Viewing keys
			{
                // EditorGuid05 holds ids 513 through 520 in sequence; a new command in this group
                // needs an unused id, since the menu command service throws when a second command
                // with the same GUID and id is added.
                CommandID viewTableKeysCommandID = new CommandID(EditorGuids.EditorGuid05, 514);
                OleMenuCommand viewTableKeysMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableKeysCommandID);
                viewTableKeysMenuItem.ParametersDescription = CNLS.loadString("TABLE_KEYS_VIEW_TITLE");
                viewTableKeysMenuItem.Visible = false;
                viewTableKeysMenuItem.Enabled = false;
                mcs.AddCommand(viewTableKeysMenuItem);
            }
            //Viewing Indices
            {
                CommandID viewTableIndexCommandID = new CommandID(EditorGuids.EditorGuid05, 515);
                OleMenuCommand viewTableIndexMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableIndexCommandID);
                viewTableIndexMenuItem.ParametersDescription = CNLS.loadString("TABLE_INDEX_VIEW_TITLE");
                viewTableIndexMenuItem.Visible = false;
                viewTableIndexMenuItem.Enabled = false;
                mcs.AddCommand(viewTableIndexMenuItem);
			}
            //Viewing XML Indices
            {
                // The resource key is XML_INDEXS exactly as written; the lookup matches the key
                // string, so its spelling must stay as is.
                CommandID viewTableXmlIndexCommandID = new CommandID(EditorGuids.EditorGuid05, 516);
                OleMenuCommand viewTableXmlIndexMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableXmlIndexCommandID);
                viewTableXmlIndexMenuItem.ParametersDescription = CNLS.loadString("XML_INDEXS");
                viewTableXmlIndexMenuItem.Visible = false;
                viewTableXmlIndexMenuItem.Enabled = false;
                mcs.AddCommand(viewTableXmlIndexMenuItem);
			}
            //Viewing Checkconstraints
            {
                CommandID viewTableCheckConstraintCommandID = new CommandID(EditorGuids.EditorGuid05, 517);
                OleMenuCommand viewTableCheckConstraintMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableCheckConstraintCommandID);
                viewTableCheckConstraintMenuItem.ParametersDescription = CNLS.loadString("TABLE_CHECK_CONSTRAINTS_VIEW_TITLE");
                viewTableCheckConstraintMenuItem.Visible = false;
                viewTableCheckConstraintMenuItem.Enabled = false;
                mcs.AddCommand(viewTableCheckConstraintMenuItem);
			}
            //Viewing triggers
            {
                // TABLE_TRIGGERS_VIEW_TITLE is used again under EditorGuid06 with id 528; both can
                // coexist because a CommandID is the GUID and the id together.
                CommandID viewTableTriggerCommandID = new CommandID(EditorGuids.EditorGuid05, 518);
                OleMenuCommand viewTableTriggerMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableTriggerCommandID);
                viewTableTriggerMenuItem.ParametersDescription = CNLS.loadString("TABLE_TRIGGERS_VIEW_TITLE");
                viewTableTriggerMenuItem.Visible = false;
                viewTableTriggerMenuItem.Enabled = false;
                mcs.AddCommand(viewTableTriggerMenuItem);
			}
            //viewing table privileges
            {
                CommandID viewTablePrivilegesCommandID = new CommandID(EditorGuids.EditorGuid05, 519);
                OleMenuCommand viewTablePrivilegesMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTablePrivilegesCommandID);
                viewTablePrivilegesMenuItem.ParametersDescription = CNLS.loadString("AUTHORIZATIONVIEW_TITLE");
                viewTablePrivilegesMenuItem.Visible = false;
                viewTablePrivilegesMenuItem.Enabled = false;
                mcs.AddCommand(viewTablePrivilegesMenuItem);
			}
            //viewing generated table script
            {
                // DES_GENERATED_SCRIPT is shared as the description by the script commands of
                // several groups, so changing that resource changes all of them.
                CommandID viewTableScriptCommandID = new CommandID(EditorGuids.EditorGuid05, 520);
                OleMenuCommand viewTableScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableScriptCommandID);
                viewTableScriptMenuItem.ParametersDescription = CNLS.loadString("DES_GENERATED_SCRIPT");
				viewTableScriptMenuItem.Visible = false;
				viewTableScriptMenuItem.Enabled = false;
                mcs.AddCommand(viewTableScriptMenuItem);
			}
            //viewing view source
            {
                // EditorGuid06 uses ids 521 and then 528 through 532, so its ids are not one
                // contiguous run.
                CommandID viewViewSourceCommandID = new CommandID(EditorGuids.EditorGuid06, 521);
                OleMenuCommand viewViewMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewViewSourceCommandID);
                viewViewMenuItem.ParametersDescription = CNLS.loadString("SQLVIEW_VIEW_TITLE");
                viewViewMenuItem.Visible = false;
                viewViewMenuItem.Enabled = false;
                mcs.AddCommand(viewViewMenuItem);
            }
            //Viewing Triggers from Views
            {
                // Each command sits in its own brace block, which scopes its locals; that is why
                // names such as viewTableTriggerCommandID can be declared again here without a
                // clash.
                CommandID viewTableTriggerCommandID = new CommandID(EditorGuids.EditorGuid06, 528);
                OleMenuCommand viewTableTriggerMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTableTriggerCommandID);
                viewTableTriggerMenuItem.ParametersDescription = CNLS.loadString("TABLE_TRIGGERS_VIEW_TITLE");
                viewTableTriggerMenuItem.Visible = false;
                viewTableTriggerMenuItem.Enabled = false;
                mcs.AddCommand(viewTableTriggerMenuItem);
            }
            //viewing view privileges
            {
                // Reuses AUTHORIZATIONVIEW_TITLE, as the table, stored procedure, OLE DB function
                // and web service function privilege commands also do.
                CommandID viewTablePrivilegesCommandID = new CommandID(EditorGuids.EditorGuid06, 529);
                OleMenuCommand viewTablePrivilegesMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewTablePrivilegesCommandID);
                viewTablePrivilegesMenuItem.ParametersDescription = CNLS.loadString("AUTHORIZATIONVIEW_TITLE");
                viewTablePrivilegesMenuItem.Visible = false;
                viewTablePrivilegesMenuItem.Enabled = false;
                mcs.AddCommand(viewTablePrivilegesMenuItem);
			}
            //run a view in the results grid
            {
                // BUTTON_EXECUTE_TOOLTIP serves here and again for the EditorGuid15 command with
                // id 577.
                CommandID runViewInResultsGridCommandID = new CommandID(EditorGuids.EditorGuid06, 530);
                OleMenuCommand runViewInResultsGridMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, runViewInResultsGridCommandID);
                runViewInResultsGridMenuItem.ParametersDescription = CNLS.loadString("BUTTON_EXECUTE_TOOLTIP");
                runViewInResultsGridMenuItem.Visible = false;
                runViewInResultsGridMenuItem.Enabled = false;
                mcs.AddCommand(runViewInResultsGridMenuItem);
            }
            {
                //test statement syntax			
                CommandID testViewStatementSyntaxCommandID = new CommandID(EditorGuids.EditorGuid06, 531);
                // Like the rest of the view group, this registers through OnMenuCommandClick and
                // starts hidden and disabled.
                OleMenuCommand testViewStatementSyntaxMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, testViewStatementSyntaxCommandID);
                testViewStatementSyntaxMenuItem.ParametersDescription = CNLS.loadString("BUTTON_CHECKSYNTAX_TOOLTIP");
                testViewStatementSyntaxMenuItem.Visible = false;
                testViewStatementSyntaxMenuItem.Enabled = false;
                mcs.AddCommand(testViewStatementSyntaxMenuItem);
			}
            //viewing generated Views script
            {
                CommandID viewViewScriptCommandID = new CommandID(EditorGuids.EditorGuid06, 532);
                OleMenuCommand viewViewScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewViewScriptCommandID);
                viewViewScriptMenuItem.ParametersDescription = CNLS.loadString("DES_GENERATED_SCRIPT");
                viewViewScriptMenuItem.Visible = false;
                viewViewScriptMenuItem.Enabled = false;
                mcs.AddCommand(viewViewScriptMenuItem);
			}			
            //Stored procedure commands
            {
                // EditorGuid07 holds ids 533 through 536 plus 544, so the script command does not
                // follow the others directly.
                CommandID viewSPMainCommandID = new CommandID(EditorGuids.EditorGuid07, 533);
                OleMenuCommand viewSPMainMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewSPMainCommandID);
                viewSPMainMenuItem.ParametersDescription = CNLS.loadString("SP_MAIN_VIW_TITLE");
                viewSPMainMenuItem.Visible = false;
                viewSPMainMenuItem.Enabled = false;
                mcs.AddCommand(viewSPMainMenuItem);
            }
            {
                CommandID viewSPPrivilagesCommandID = new CommandID(EditorGuids.EditorGuid07, 534);
                OleMenuCommand viewSPPrivilagesMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewSPPrivilagesCommandID);
                viewSPPrivilagesMenuItem.ParametersDescription = CNLS.loadString("AUTHORIZATIONVIEW_TITLE");
                viewSPPrivilagesMenuItem.Visible = false;
                viewSPPrivilagesMenuItem.Enabled = false;
                mcs.AddCommand(viewSPPrivilagesMenuItem);
            }
            {
                CommandID runSPInResultsGridCommandID = new CommandID(EditorGuids.EditorGuid07, 535);
                OleMenuCommand runSPInResultsGridMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, runSPInResultsGridCommandID);
                runSPInResultsGridMenuItem.ParametersDescription = CNLS.loadString("SP_TB_RUN");
                runSPInResultsGridMenuItem.Visible = false;
                runSPInResultsGridMenuItem.Enabled = false;
                mcs.AddCommand(runSPInResultsGridMenuItem);
            }
            {
                // Uses the same shared click handler as the other stored procedure commands.
                CommandID stepIntoCommandID = new CommandID(EditorGuids.EditorGuid07, 536);
                OleMenuCommand stepIntoMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, stepIntoCommandID);
                stepIntoMenuItem.ParametersDescription = CNLS.loadString("SP_TB_STEP_INTO");
                stepIntoMenuItem.Visible = false;
                stepIntoMenuItem.Enabled = false;
                mcs.AddCommand(stepIntoMenuItem);
            }
            //viewing generated StoredProcedure script
            {
                CommandID viewSPScriptCommandID = new CommandID(EditorGuids.EditorGuid07, 544);
                OleMenuCommand viewSPScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, viewSPScriptCommandID);
                viewSPScriptMenuItem.ParametersDescription = CNLS.loadString("DES_GENERATED_SCRIPT");
                viewSPScriptMenuItem.Visible = false;
                viewSPScriptMenuItem.Enabled = false;
                mcs.AddCommand(viewSPScriptMenuItem);
			}
            //OLE DB function commands
            {
                // EditorGuid10 holds ids 550 through 553.
                CommandID oleDbFnViewCommandId = new CommandID(EditorGuids.EditorGuid10, 550);
                OleMenuCommand oleDbFnViewMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, oleDbFnViewCommandId);
                oleDbFnViewMenuItem.ParametersDescription = CNLS.loadString("OLEDB_FN_VIEW");
                oleDbFnViewMenuItem.Visible = false;
                oleDbFnViewMenuItem.Enabled = false;
                mcs.AddCommand(oleDbFnViewMenuItem);
            }
            {
                CommandID oleDbFnDataViewCommandId = new CommandID(EditorGuids.EditorGuid10, 551);
                OleMenuCommand oleDbFnDataViewMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, oleDbFnDataViewCommandId);
                oleDbFnDataViewMenuItem.ParametersDescription = CNLS.loadString("OLEDB_FN_DATA_VIEW");
                oleDbFnDataViewMenuItem.Visible = false;
                oleDbFnDataViewMenuItem.Enabled = false;
                mcs.AddCommand(oleDbFnDataViewMenuItem);
            }
            {
                CommandID oleDbFnPrivilegesCommandId = new CommandID(EditorGuids.EditorGuid10, 552);
                OleMenuCommand oleDbFnPrivilegesMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, oleDbFnPrivilegesCommandId);
                oleDbFnPrivilegesMenuItem.ParametersDescription = CNLS.loadString("AUTHORIZATIONVIEW_TITLE");
                oleDbFnPrivilegesMenuItem.Visible = false;
                oleDbFnPrivilegesMenuItem.Enabled = false;
                mcs.AddCommand(oleDbFnPrivilegesMenuItem);
            }
            {
                CommandID oleDbFnScriptCommandId = new CommandID(EditorGuids.EditorGuid10, 553);
                OleMenuCommand oleDbFnScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, oleDbFnScriptCommandId);
                oleDbFnScriptMenuItem.ParametersDescription = CNLS.loadString("DES_GENERATED_SCRIPT");
                oleDbFnScriptMenuItem.Visible = false;
                oleDbFnScriptMenuItem.Enabled = false;
                mcs.AddCommand(oleDbFnScriptMenuItem);
            }
            {
                // EditorGuid12 holds ids 563, 564, 565 and 567, so 566 is not used in this group
                // here; its description keys are names such as cmdidFnView rather than title keys.
                CommandID udfXmlViewCommandId = new CommandID(EditorGuids.EditorGuid12, 563);
                OleMenuCommand udfXmlViewMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, udfXmlViewCommandId);
                udfXmlViewMenuItem.ParametersDescription = CNLS.loadString("cmdidFnView");
                udfXmlViewMenuItem.Visible = false;
                udfXmlViewMenuItem.Enabled = false;
                mcs.AddCommand(udfXmlViewMenuItem);
			}
			{
                CommandID udfXmlPrivilegesCommandId = new CommandID(EditorGuids.EditorGuid12, 564);
                OleMenuCommand udfXmlPrivilegesMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, udfXmlPrivilegesCommandId);
                udfXmlPrivilegesMenuItem.ParametersDescription = CNLS.loadString("cmdidFnPrivileges");
                udfXmlPrivilegesMenuItem.Visible = false;
                udfXmlPrivilegesMenuItem.Enabled = false;
                mcs.AddCommand(udfXmlPrivilegesMenuItem);
			}
			{
                CommandID udfXmlRunCommandId = new CommandID(EditorGuids.EditorGuid12, 565);
                OleMenuCommand udfXmlRunMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, udfXmlRunCommandId);
                udfXmlRunMenuItem.ParametersDescription = CNLS.loadString("cmdidFunctionRun");
                udfXmlRunMenuItem.Visible = false;
                udfXmlRunMenuItem.Enabled = false;
                mcs.AddCommand(udfXmlRunMenuItem);
			}
			{
                CommandID udfXmlShowScriptCommandId = new CommandID(EditorGuids.EditorGuid12, 567);
                OleMenuCommand udfXmlShowScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, udfXmlShowScriptCommandId);
                udfXmlShowScriptMenuItem.ParametersDescription = CNLS.loadString("cmdidFnShowScript");
                udfXmlShowScriptMenuItem.Visible = false;
                udfXmlShowScriptMenuItem.Enabled = false;
                mcs.AddCommand(udfXmlShowScriptMenuItem);
			}
            {
                //Import Data
                CommandID guidImportCommandID = new CommandID(EditorGuids.EditorGuid08, 546);
                // EditorGuid08 holds ids 546 through 548 for import, export and refresh.
                OleMenuCommand guidImportMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, guidImportCommandID);
                guidImportMenuItem.ParametersDescription = CNLS.loadString("IMPORT_DATA_TOOLBAR_TOOLTIP");
                guidImportMenuItem.Visible = false;
                guidImportMenuItem.Enabled = false;
                mcs.AddCommand(guidImportMenuItem);
			}
            {
                //Export Data
                CommandID guidExportCommandID = new CommandID(EditorGuids.EditorGuid08, 547);
                OleMenuCommand guidExportMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, guidExportCommandID);
                guidExportMenuItem.ParametersDescription = CNLS.loadString("EXPORT_DATA_TOOLBAR_TOOLTIP");
                guidExportMenuItem.Visible = false;
                guidExportMenuItem.Enabled = false;
                mcs.AddCommand(guidExportMenuItem);
            }
            {
                //Refresh
                CommandID guidRefreshCommandID = new CommandID(EditorGuids.EditorGuid08, 548);
                OleMenuCommand guidRefreshMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, guidRefreshCommandID);
                guidRefreshMenuItem.ParametersDescription = CNLS.loadString("BUTTON_REFRESH");
                guidRefreshMenuItem.Visible = false;
                guidRefreshMenuItem.Enabled = false;
                mcs.AddCommand(guidRefreshMenuItem);
            }
            {
                // EditorGuid09 has only this command, id 549.
                CommandID runTableScriptCommandID = new CommandID(EditorGuids.EditorGuid09, 549);
                OleMenuCommand runTableScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, runTableScriptCommandID);
                runTableScriptMenuItem.ParametersDescription = CNLS.loadString("BUTTON_EXECUTE_SCRIPT_TOOLTIP");
                runTableScriptMenuItem.Visible = false;
                runTableScriptMenuItem.Enabled = false;
                mcs.AddCommand(runTableScriptMenuItem);
			}
            {
                // EditorGuid15 has only this command, id 577, and shares its description key with
                // the run-view command.
                CommandID runViewScriptCommandID = new CommandID(EditorGuids.EditorGuid15, 577);
                OleMenuCommand runViewScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, runViewScriptCommandID);
                runViewScriptMenuItem.ParametersDescription = CNLS.loadString("BUTTON_EXECUTE_TOOLTIP");
                runViewScriptMenuItem.Visible = false;
                runViewScriptMenuItem.Enabled = false;
                mcs.AddCommand(runViewScriptMenuItem);
            }
			{
                //Web service function commands
                CommandID wsFnViewCommandId = new CommandID(EditorGuids.EditorGuid11, 560);
                // EditorGuid11 holds ids 560 through 562.
                OleMenuCommand wsFnViewMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, wsFnViewCommandId);
                wsFnViewMenuItem.ParametersDescription = CNLS.loadString("WSFunctionIdentificationView");
                wsFnViewMenuItem.Visible = false;
                wsFnViewMenuItem.Enabled = false;
                mcs.AddCommand(wsFnViewMenuItem);
			}
			{
                CommandID wsFnPrivilegesCommandId = new CommandID(EditorGuids.EditorGuid11, 561);
                OleMenuCommand wsFnPrivilegesMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, wsFnPrivilegesCommandId);
                wsFnPrivilegesMenuItem.ParametersDescription = CNLS.loadString("AUTHORIZATIONVIEW_TITLE");
                wsFnPrivilegesMenuItem.Visible = false;
                wsFnPrivilegesMenuItem.Enabled = false;
                mcs.AddCommand(wsFnPrivilegesMenuItem);
			}
                        {
                CommandID wsFnShowScriptCommandId = new CommandID(EditorGuids.EditorGuid11, 562);
                OleMenuCommand wsFnShowScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, wsFnShowScriptCommandId);
                wsFnShowScriptMenuItem.ParametersDescription = CNLS.loadString("DES_GENERATED_SCRIPT");
                wsFnShowScriptMenuItem.Visible = false;
                wsFnShowScriptMenuItem.Enabled = false;
                mcs.AddCommand(wsFnShowScriptMenuItem);
			}
            {
                // EditorGuid14 holds ids 568, 569 and 576.
                CommandID wsInfoCommandId = new CommandID(EditorGuids.EditorGuid14, 568);
                OleMenuCommand wsInfoCommandMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, wsInfoCommandId);
                wsInfoCommandMenuItem.ParametersDescription = CNLS.loadString("cmdidDataWebSvceInfoView");
                wsInfoCommandMenuItem.Visible = false;
                wsInfoCommandMenuItem.Enabled = false;
                mcs.AddCommand(wsInfoCommandMenuItem);
			}
			{
                CommandID wsRunCommandId = new CommandID(EditorGuids.EditorGuid14, 569);
                OleMenuCommand wsRunMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, wsRunCommandId);
                wsRunMenuItem.ParametersDescription = CNLS.loadString("cmdidWebServiceRun");
                wsRunMenuItem.Visible = false;
                wsRunMenuItem.Enabled = false;
                mcs.AddCommand(wsRunMenuItem);
			}
			{
                // This is the last registration; once it is added Initialize ends, and every
                // command from the table group on is still hidden and disabled at that point.
                CommandID wsShowScriptCommandId = new CommandID(EditorGuids.EditorGuid14, 576);
                OleMenuCommand wsShowScriptMenuItem = new OleMenuCommand(new EventHandler(this.OnMenuCommandClick), null, wsShowScriptCommandId);
                wsShowScriptMenuItem.ParametersDescription = CNLS.loadString("cmdidWebSvceShowScript");
                wsShowScriptMenuItem.Visible = false;
                wsShowScriptMenuItem.Enabled = false;
                mcs.AddCommand(wsShowScriptMenuItem);
			}
		}
    }
}
