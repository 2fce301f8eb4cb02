/*
 * Routes clicks from Visual Studio menu commands and command bar buttons to the toolbar items of
 * the active designer. It matches items by tooltip or caption text with ampersands removed, and
 * handles the show-script button separately. It also checks SQL: the user picks a DB2 connection,
 * the statement is prepared against it, and the result is reported in a message box.
 * VerifySqlFromButton reads the SQL out of the active document window and hands it to that check.
 * The rest registers menus for each designer GUID and opens a floating tool window bound to a
 * DataTable of XML objects.
 */
namespace IBM.Data.Tools.GUI.Designers {
  using System;
  using System.Runtime.InteropServices;
  using System.Collections;
  using System.Windows.Forms;
  using System.Data;
  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using Microsoft.VisualStudio.CommandBars;
  using EnvDTE;
  using IBM.Data.Tools.Provider.Common;

  public partial class MireRio : Microsoft.VisualStudio.Shell.Package, IVsSolutionEvents {

    // ----------------------------------------
    // Called back when a menu item gets clicked
    void OnMenuCommandClick(object sender, EventArgs e) {
      // Declared outside the try so the finally block can dispose it. On the generated-script
      // branch it stays null, so nothing is disposed.
      IEnumerator bridgeEnumerator = null;
      try {

        OleMenuCommand menuItem = sender as OleMenuCommand;
        FenveRaToolBarItem tmpToolBarItem;


        // Ampersands mark access keys in menu text, so they are removed before comparing. For
        // example, "&Show Script" and "Show Script" compare equal. The reference text is a
        // localized resource string.
        if (menuItem.ParametersDescription.Replace("&", "") == IBM.Data.Tools.Utilities.Common.CNLS.loadString("DES_GENERATED_SCRIPT")) {
          FenveRaToolBarImp.m_showScript.toolBarItem_Click();
        }
        else {

          // Items are scanned in list order and the first one whose tooltip matches is clicked.
          // The return still runs the finally block. If no item matches, the click does nothing.
          bridgeEnumerator = FenveRaManager.CurrentActiveDesigner.ListOfToolBarItems.GetEnumerator();


          while (bridgeEnumerator.MoveNext()) {
            tmpToolBarItem = (FenveRaToolBarItem)bridgeEnumerator.Current;
            if (menuItem.ParametersDescription.Replace("&", "") == tmpToolBarItem.ToolBarItemToolTip.Replace("&", "")) {
              tmpToolBarItem.toolBarItem_Click();
              return;
            }
          }
        }

      }
      finally {

        // IEnumerator does not extend IDisposable, but some enumerators implement it, so the
        // enumerator is tested before Dispose is called.
        if (bridgeEnumerator != null && bridgeEnumerator is IDisposable) {
          IDisposable disp = (IDisposable)bridgeEnumerator;
          disp.Dispose();
        }
      }

    }
    /// <summary>
    /// A static handler with the command bar click signature, so it reaches the designer through
    /// FenveRaManager rather than through instance state. It never sets cancelDefault.
    /// </summary>
    public static void toolBarItem_Click(CommandBarButton barButton, ref bool cancelDefault) {

     IEnumerator bridgeEnumerator = null;
      try {

        // Buttons whose parent command bar has this local name are ignored completely.
        if (barButton.Parent.NameLocal == "Single objet") {
          return;
        }

        // The show-script button does not depend on the designer's items, so it is tested before
        // them and fires also for a designer without toolbar items.
        if (barButton.Tag == "showscript" || barButton.Caption.Replace("&", "") == IBM.Data.Tools.Utilities.Common.CNLS.loadString("TOOLBAR_SHOW_TOOL_TIP"))
        {
            FenveRaToolBarImp.m_showScript.toolBarItem_Click();
            return;
        }

        bridgeEnumerator = FenveRaManager.CurrentActiveDesigner.ListOfToolBarItems.GetEnumerator();


        while (bridgeEnumerator.MoveNext()) {
          FenveRaToolBarItem tmpToolBarItem = (FenveRaToolBarItem)bridgeEnumerator.Current;
          // For each item the tooltip is tested first and then the label, so an item can match on
          // either one. The label is compared only when it is non-null, and it is compared against
          // the button caption, not its tooltip.
          if (tmpToolBarItem.ToolBarItemToolTip.Replace("&", "") == barButton.TooltipText.Replace("&", ""))
          {
              tmpToolBarItem.toolBarItem_Click();
              return;
          }
          if (tmpToolBarItem.ToolBarItemLabel != null && tmpToolBarItem.ToolBarItemLabel.Replace("&", "") == barButton.Caption.Replace("&", ""))
          {
              tmpToolBarItem.toolBarItem_Click();
              return;
          }
        }

      }
      finally {

        if (bridgeEnumerator != null && bridgeEnumerator is IDisposable) {
          IDisposable disp = (IDisposable)bridgeEnumerator;
          disp.Dispose();
        }
      }

    }
    #region Helpers...

    #region Validate Query
    /// <summary>
    /// Builds a connection only for this check, prepares the statement on it, and reports success
    /// or the error. All exceptions are caught here, so callers get no exception back.
    /// </summary>
    internal void ValidateSqlCommand(string queryText)
    {
      VSConnection dataConn = null ;
      VSCommand m_dataCmd = null;

      DB2ConnSelectionForm dataConnForm = new DB2ConnSelectionForm();
      DialogResult dataConnResult = dataConnForm.ShowDialog();

      // Cancel returns before any connection exists. Any other dialog result goes on, but a null
      // or empty connection name leaves dataConn null, so the try block returns early with nothing
      // to dispose.
      if (dataConnResult != DialogResult.Cancel)
      {

          if (dataConnForm.ConnectionName != null)
          {
           
               if (dataConnForm.ConnectionName.Length != 0)
              {
               string vsConnStr;
               // Looks up the stored connection string by the chosen name, then asks the provider
               // factory for a connection under the "IBM.Data.DB2" provider name.
               vsConnStr = IBM.Data.Tools.VSCache.Model.createMaster().GetVSConnStrFromConnName(dataConnForm.ConnectionName);
               dataConn = new VSProviderFactory().CreateConnectionFromConnStr(vsConnStr, "IBM.Data.DB2");

              }
            
            
          }

        }
        else
        {
            return;
        }
     
      try
      {
          if (dataConn == null || dataConn.DataConn == null)
          {
              return;
          }

          if (dataConn.DataConn.VsConnInst!= null)
          {
          m_dataCmd = dataConn.CreateCommand(queryText, System.Data.CommandType.Text);

             
              
          // The connection is opened only when it is Closed or Broken, so an already open
          // connection is reused as is. Prepare asks the data source to compile the statement
          // without running it, so a bad statement surfaces as an exception below.
          if (m_dataCmd.DbCommandInst.Connection.State == ConnectionState.Closed
              || m_dataCmd.DbCommandInst.Connection.State == ConnectionState.Broken)
          {
              m_dataCmd.DbCommandInst.Connection.Open();
              
          }
          m_dataCmd.DbCommandInst.Prepare();
          System.Windows.Forms.MessageBox.Show(IBM.Data.Tools.Utilities.Common.CNLS.loadString("SQL_VALIDATION_SUCCESS"), IBM.Data.Tools.Utilities.Common.CNLS.loadString("SQL_VALIDATION_SUCCESS_TITLE"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
          }
      }
      catch (VSCommandException Exc)
      {
          // Provider command errors and all other exceptions are handled the same way: the message
          // goes to the output pane, and a generic syntax-error dialog is shown.
          FenveRa.WriteOutput(IBM.Data.Tools.Utilities.Common.CNLS.loadString("MSG_PASS_SYNTAX2") + "\r\n" + Exc.Message);
          System.Windows.Forms.MessageBox.Show(IBM.Data.Tools.Utilities.Common.CNLS.loadString("MSG_PASS_SYNTAX"), IBM.Data.Tools.Utilities.Common.CNLS.loadString("DATA_VIEW_ERROR"));
          
      }
      catch (Exception ex)
      {
          FenveRa.WriteOutput(IBM.Data.Tools.Utilities.Common.CNLS.loadString("MSG_PASS_SYNTAX2") + "\r\n" + ex.Message);   
          System.Windows.Forms.MessageBox.Show(IBM.Data.Tools.Utilities.Common.CNLS.loadString("MSG_PASS_SYNTAX"), IBM.Data.Tools.Utilities.Common.CNLS.loadString("DATA_VIEW_ERROR"));
      }
      finally
      {
          // The connection was made for this check alone, so it is closed on success and on error.
          if (m_dataCmd != null)
              m_dataCmd.DbCommandInst.Dispose();
          if (dataConn != null)
              dataConn.DbConnectionInst.Dispose();
      }
    }
    #endregion

    internal void ResetValidationState()
    {
    }

        ///<summary>This method takes the SQL of the active designer window and validates it </summary>
        private void VerifySqlFromButton(CommandBarButton barButton, ref bool cancelDefault)
        {
                
            string sqlText = null;
            int isAlive = 0;
            try
            {
                // Prefers the controller's DTE and falls back to the package instance. If both are
                // null the method returns silently, with no message.
                EnvDTE._DTE m_dte = DesignerWindowController.Dte;
                if (m_dte == null)
                {
                    m_dte = Instance.Dte;
                }

                if (m_dte != null)
                {
                    // If there is no active document this throws. The catch below then shows the
                    // error.
                    Window win = m_dte.ActiveDocument.ActiveWindow;
                    // Stores the active document in the activeDocument field, where other members
                    // of this class can read it.
                    activeDocument = m_dte.ActiveDocument;
                    System.Diagnostics.Process currentProc = System.Diagnostics.Process.GetCurrentProcess();
                    System.Diagnostics.Process[] procArr = System.Diagnostics.Process.GetProcessesByName(currentProc.ProcessName);
                    System.Diagnostics.ProcessThreadCollection procThrCol = currentProc.Threads;
                    string runningProcessStr = "";
                    IntPtr mainHandle = currentProc.MainWindowHandle;
                    int mainHandleAsInt = Int32.Parse(mainHandle.ToString());

                    // HwndGet gets the window caption and the main window handle and returns the
                    // SQL text it finds, or null.
                    sqlText = Win32Window.HwndGet(win.Caption, mainHandleAsInt, out isAlive, runningProcessStr);

                    // Text that is empty or only whitespace counts as no SQL, so the user gets a
                    // message instead of a validation attempt.
                    if (sqlText != null && sqlText.Trim().Length != 0)
                        ValidateSqlCommand(sqlText);
                    else
                        System.Windows.Forms.MessageBox.Show("There is no SQL to verify.Either Query Designer window is not an active window or SQL has not been defined. Please check your SQL and try again");
                }
            }

            catch (Exception e)
            {
                // Any failure, including a missing active document, is shown to the user as the
                // raw exception message.
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        #region Private Methods...

    private void ApplyVisibility(bool isVisible)
    {
    }

    // This method adds the designer menus
    private void AddDesignerMenus()
    {
        // Each designer GUID gets both calls, GetDesignerMenu first and then getDesignerMenus. The
        // designers are processed in this fixed order.
        GetDesignerMenu(EditorGuids.TableDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.TableDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.ViewDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.ViewDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.ScriptDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.ScriptDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.DataDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.DataDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.ProcedureDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.ProcedureDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.OleDbTableFunctionDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.OleDbTableFunctionDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.WebServiceFunctionDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.WebServiceFunctionDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.FunctionDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.FunctionDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.DataWebServiceDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.DataWebServiceDesignerGuid.ToString());

        GetDesignerMenu(EditorGuids.CmdConsoleDesignerGuid.ToString());
        getDesignerMenus(EditorGuids.CmdConsoleDesignerGuid.ToString());
    }
    #endregion

    #endregion
     
     #region HELPER to get/add tools menus


    /// <summary>
    /// Finds or creates the single ComplexToolWindow, sets column editability on xsrObjects, and
    /// initializes the view with the source text and connection. It then shows, floats and places
    /// the window and returns the view.
    /// </summary>
    public ComplexToolWindow ShowToolWindow(string text, int left, int top, string xmlcolName, string tableName, string schemaName, int rowNum, DataTable xsrObjects,VSConnection vsConn)  
    {
     
      // Get the instance number 0 of this tool window. This window is single instance so this instance
      // is actually the only one.
      // The last flag is set to true so that if the tool window does not exists it will be created.
      ToolWindowPane window = this.FindToolWindow(typeof(ComplexToolWindow), 0, true);
      // A null pane or a pane without a frame means the window could not be created, so a
      // COMException is thrown before any data is touched.
      if ((window == null) || (window.Frame == null)) 
      {
        throw new COMException("CanNotCreateWindow");
      }
        // Keeps the pane in the XMLToolwindow field for other members of this class.
        XMLToolwindow = window;
      ComplexToolWindow myDataView = (ComplexToolWindow)window;
      // A table with any columns must have at least seven of them, or the indexing throws before
      // the window is shown. The first four columns become read-only and columns 4 to 6 stay
      // editable.
      if (xsrObjects.Columns.Count > 0)
      {
          xsrObjects.Columns[0].ReadOnly = true;
          xsrObjects.Columns[1].ReadOnly = true;
          xsrObjects.Columns[2].ReadOnly = true;
          xsrObjects.Columns[3].ReadOnly = true;
          xsrObjects.Columns[4].ReadOnly = false;
          xsrObjects.Columns[5].ReadOnly = false;
          xsrObjects.Columns[6].ReadOnly = false;
      }

      // A two-column choice table: a boolean selection flag and a namespace string. It is attached
      // to the NAMESPACES column as the extended property "DataTable".
      DataTable nameTable = new DataTable();
      nameTable.TableName = IBM.Data.Tools.Utilities.Common.CNLS.loadString("CHOICE");
      nameTable.Columns.Add(IBM.Data.Tools.Utilities.Common.CNLS.loadString("SELECTED_NAME_SPACE"), typeof(bool));
      nameTable.Columns.Add(IBM.Data.Tools.Utilities.Common.CNLS.loadString("NAMESPACE"), typeof(string));

      // Errors are swallowed. The first statement throws if the NAMESPACES column is missing or
      // the "DataTable" property is already present, for example when the same table is passed a
      // second time, and in that case the GEN_SAMPLE column is not added either.
      try
      {
          xsrObjects.Columns[IBM.Data.Tools.Utilities.Common.CNLS.loadString("NAMESPACES")].ExtendedProperties.Add("DataTable", nameTable);
          xsrObjects.Columns.Add(IBM.Data.Tools.Utilities.Common.CNLS.loadString("GEN_SAMPLE"), typeof(string));
      }
      catch
      { }

      if ((myDataView != null)) {
          myDataView.SourceDocument = text;
          myDataView.Init(xmlcolName, tableName, schemaName, rowNum, xsrObjects, vsConn);
      }

      IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
      // ThrowOnFailure turns a failing HRESULT from Show into an exception.
      ErrorHandler.ThrowOnFailure(windowFrame.Show());

      try
      {
          // The expression simplifies to the main window's Left: (W+L)-(W-L) is 2L, and halving
          // gives L. With Left 100 and Width 1200, (1300-1100)/2 = 100. Top works the same way.
          int mainWindowLeft = ((DesignerWindowController.Dte.MainWindow.Width + DesignerWindowController.Dte.MainWindow.Left) - (DesignerWindowController.Dte.MainWindow.Width - DesignerWindowController.Dte.MainWindow.Left)) / 2;
          int mainWindowTop = ((DesignerWindowController.Dte.MainWindow.Height + DesignerWindowController.Dte.MainWindow.Top) - (DesignerWindowController.Dte.MainWindow.Height - DesignerWindowController.Dte.MainWindow.Top)) / 2;
          // The ActiveWindow here is taken to be the tool window just shown. It is sized 600 by
          // 610, made floating, saved in XMLWindow, and placed 250 left of and 50 below the main
          // window's top-left corner.
          DesignerWindowController.Dte.ActiveWindow.Height = 610;
          DesignerWindowController.Dte.ActiveWindow.Width = 600;
          DesignerWindowController.Dte.ActiveWindow.IsFloating = true;
          XMLWindow = DesignerWindowController.Dte.ActiveWindow;
          DesignerWindowController.Dte.ActiveWindow.Left = mainWindowLeft - 250;
          DesignerWindowController.Dte.ActiveWindow.Top = mainWindowTop + 50;

      }
      catch
      {
          // Sizing or placement failures are ignored, and the initialized view is returned either
          // way.
          return myDataView;
      }
      return myDataView;
    }
    #endregion

    }
}
