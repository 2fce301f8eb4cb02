/*
 * Finds and caches Visual Studio command bars for this package's designer editors, and creates the
 * package's services. getDesignerMenus and GetDesignerMenu each map an editor GUID to a designer
 * name. They look the GUID's string form up in a cache table on FenveRaCore, and on a miss they
 * scan the IDE command bars and cache what they find: getDesignerMenus searches popups on the main
 * menu bar, GetDesignerMenu searches top-level bars by name. Both take the automation object from
 * DesignerWindowController.dte and fall back to MireRio.Instance.Dte. A request for the
 * VirtualProjectHierarchy service registers a hidden virtual project and solution events on first
 * use, and Dispose calls ReleaseSolutionHandles.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.CommandBars;

using IBM.Data.Tools.Designer.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.GUI.Designers
{
    public partial class MireRio:Package,IVsSolutionEvents
    {
        /// <summary>
        /// Returns the main-menu popup bar for a designer GUID, or null when no automation object
        /// is available, no control matches, or the scan throws. A found bar is cached under the
        /// GUID, so later calls skip the scan.
        /// </summary>
        public static CommandBar getDesignerMenus(string guid)
        {
            string designerName = "";
            String menuString = "";
            EnvDTE._DTE appObject = default(EnvDTE._DTE);
            CommandBar cmdBar = default(CommandBar);
            // The Guid constructor runs outside any try, so a null or malformed string throws to
            // the caller instead of giving null.
            System.Guid g = new System.Guid(guid);

            if (g == EditorGuids.TableDesignerGuid)
            {
                designerName = "IBM Table Designer";
                menuString = CNLS.loadString("cmdidTableDesigner");
            }
            else if (g == EditorGuids.ViewDesignerGuid)
            {
                designerName = "IBM View Designer";
                menuString = CNLS.loadString("cmdidViewDesigner");
            }
            else if (g == EditorGuids.ProcedureDesignerGuid)
            {
                designerName = "IBM Procedure Designer";
                menuString = CNLS.loadString("cmdidProcedureDesigner");
            }
            else if (g == EditorGuids.DataDesignerGuid)
            {
                designerName = "IBM Data Designer";
                menuString = CNLS.loadString("cmdidDataViewDesigner");
            }
            else if (g == EditorGuids.ScriptDesignerGuid)
            {
                designerName = "IBM Script Designer";
                menuString = CNLS.loadString("cmdidScriptDesigner");
            }
            else if (g == EditorGuids.OleDbTableFunctionDesignerGuid)
            {
                designerName = "IBM OLE DB Table Function Designer";
                menuString = CNLS.loadString("cmdidOLEDBTableFnDesigner");
            }
            else if (g == EditorGuids.WebServiceFunctionDesignerGuid)
            {
                // Both values come from the same resource key, so for this designer the name test
                // and the menu-string tests look at the same text.
                designerName = CNLS.loadString("WSFunctionMenuBar");
                menuString = CNLS.loadString("WSFunctionMenuBar");
            }
            else if (g == EditorGuids.FunctionDesignerGuid)
            {
                designerName = "IBM Function Designer";
                menuString = CNLS.loadString("cmdidFnDesigner");
            }
            else if (g == EditorGuids.DataWebServiceDesignerGuid)
            {
                designerName = "IBM Data Web Service Designer";
                menuString = CNLS.loadString("cmdidDWSDesigner");
            }
            else if (g == EditorGuids.CmdConsoleDesignerGuid)
            {
                designerName = "IBM CmdConsole Designer";
                menuString = CNLS.loadString("cmdidCmdConsoleDesigner");
            }

            // Guid.ToString() gives a single lowercase hyphenated form, so input strings that
            // differ only in case or formatting share one cache entry. The table is created on the
            // first call, and a failed lookup leaves cmdBar null so the scan runs.
            try
            {
                if (FenveRaCore.DesignerMenuCache != null)
                {
                    if (FenveRaCore.DesignerMenuCache.Contains(g.ToString()))
                    {
                        cmdBar = (FenveRaCore.DesignerMenuCache[g.ToString()] as CommandBar);
                    }
                }
                else
                {
                    FenveRaCore.DesignerMenuCache = new Hashtable();
                }
            }
            catch 
            {
                cmdBar = null;
            }

            if (cmdBar != null)
            {
                return cmdBar;
            }
            else
            {
                // The controller's object is preferred, and the package instance's Dte is the
                // fallback.
                appObject = DesignerWindowController.dte;

                if (appObject == null)
                {
                    appObject = MireRio.Instance.Dte;
                }

                if (appObject == null)
                {
                    return null;
                }

                try
                {
                    Microsoft.VisualStudio.CommandBars.CommandBars cmdBars = 
                        appObject.CommandBars as CommandBars;
                    // The inner scan does not use thisBar. Each non-null bar searches the same
                    // "Menubar" controls, so a match returns on the first pass, and a miss repeats
                    // the same search once per bar.
                    foreach (
                        CommandBar thisBar in cmdBars)
                    {
                        if (thisBar != null)
                        {
                            Microsoft.VisualStudio.CommandBars.CommandBar menuBar = cmdBars["Menubar"];
                            
                            IEnumerator enumCBs = menuBar.Controls.GetEnumerator();

                            while (enumCBs.MoveNext())
                            {
                                CommandBarControl thisControl = 
                                    (CommandBarControl)enumCBs.Current;

                                // A control matches on its ampersand-stripped caption equal to the
                                // designer name, or on a caption equal to or containing the
                                // localized menu string; when the GUID matched no branch,
                                // menuString stays empty and no control matches.
                                if (menuString.Length > 0 &&
                                    (thisControl.Caption.Replace("&", "").Equals(designerName) ||
                                    thisControl.Caption.Equals(menuString) ||
                                    thisControl.Caption.IndexOf(menuString) > -1))
                                {
                                    // The bar is read through a late-bound call to the control's
                                    // public CommandBar property. A control that lacks it throws,
                                    // and the outer catch then returns null.
                                    cmdBar = (CommandBar)thisControl.GetType().InvokeMember(
                                        "CommandBar", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, thisControl, null);
                                    // The caption is overwritten with the localized menu string. A
                                    // popup found by its ampersand-stripped designer name, for
                                    // example "IBM &Table Designer", then shows the localized
                                    // text.
                                    thisControl.Caption = menuString;
                                    try
                                    {
                                        // Hashtable.Add throws on a duplicate key. That failure is
                                        // ignored, so the existing entry stays and the bar just
                                        // found is still returned.
                                        FenveRaCore.DesignerMenuCache.Add(g.ToString(), cmdBar);
                                    }
                                    catch
                                    {
                                    }

                                    return cmdBar;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any COM, cast or reflection failure during the scan ends the lookup with
                    // null.
                    return null;
                }
            }
            return null;
        }

        //----------------------------
        // find the Query Designer popup on the main menu bar
        //----------------------------
        private static CommandBar FindDesignerToolBar()
        {
            // There is no cache here: each call scans the main menu bar for a popup bar named
            // "Query Designer". cmdBar is never reassigned, so every path that does not return a
            // match gives null.
            CommandBar cmdBar = null;
            EnvDTE._DTE appObject = DesignerWindowController.dte;
            
            if (appObject == null)
            {
                appObject = MireRio.Instance.Dte;
            }

            if (appObject == null)
            {
                return null;
            }

            try
            {
                Microsoft.VisualStudio.CommandBars.CommandBars cmdBars =
                    appObject.CommandBars as CommandBars;
                try
                {
                    foreach (
                        CommandBar thisBar in cmdBars)
                    {
                        if (thisBar != null)
                        {
                            Microsoft.VisualStudio.CommandBars.CommandBar menuBar = cmdBars["Menubar"];
                            IEnumerator enumCBs = menuBar.Controls.GetEnumerator();

                            while (enumCBs.MoveNext())
                            {
                                CommandBarControl menuControl = (CommandBarControl)enumCBs.Current;
                                CommandBar menuPopup = (CommandBar)menuControl.GetType().InvokeMember(
                                    "CommandBar", BindingFlags.Instance | BindingFlags.GetProperty, null, menuControl, null);

                                // Upper-casing with the invariant culture makes the name test
                                // ignore case in the same way on every locale. For example, "Query
                                // designer" matches.
                                if (menuPopup.Name.ToUpperInvariant() == "QUERY DESIGNER")
                                {
                                    return menuPopup;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // A failure inside the scan returns null at once, without the message box
                    // shown by the outer handler.
                    return null;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Error creating IBM Designer Tool Bar: " + e.Message);
            }
            return cmdBar;
        }


        /// <summary>
        /// Returns the top-level command bar whose Name equals the designer name exactly, caching
        /// it in DesignerBarCache. These names differ from those in getDesignerMenus (the script
        /// entry, and an XML schema repository entry that only this method has), so a change to one
        /// list does not carry over to the other.
        /// </summary>
        private CommandBar GetDesignerMenu(string theGuid)
        {
            CommandBar icmdBar = null;
            string designerName = "";
            System.Guid g = new System.Guid(theGuid);

            // An unknown GUID leaves designerName empty, so only a bar with an empty Name could
            // match.
            if (g == EditorGuids.TableDesignerGuid)
            {
                designerName = "IBM Table Designer";
            }
            else if (g == EditorGuids.ViewDesignerGuid)
            {
                designerName = "IBM View Designer";
            }
            else if (g == EditorGuids.ProcedureDesignerGuid)
            {
                designerName = "IBM Procedure Designer";
            }
            else if (g == EditorGuids.DataDesignerGuid)
            {
                designerName = "IBM Data Designer";
            }
            else if (g == EditorGuids.ScriptDesignerGuid)
            {
                designerName = "IBM Script View Designer";
            }
            else if (g == EditorGuids.XmlSchemaRepositoryGuid)
            {
                designerName = "IBM XML Schema Repository";
            }
            else if (g == EditorGuids.OleDbTableFunctionDesignerGuid)
            {
                designerName = "IBM OLE DB Table Function Designer";
            }
            else if (g == EditorGuids.WebServiceFunctionDesignerGuid)
            {
                designerName = "IBM Web Service Function Designer";
            }
            else if (g == EditorGuids.FunctionDesignerGuid)
            {
                designerName = "IBM Function Designer";
            }
            else if (g == EditorGuids.DataWebServiceDesignerGuid)
            {
                designerName = "IBM Data Web Service Designer";
            }
            else if (g == EditorGuids.CmdConsoleDesignerGuid)
            {
                designerName = "IBM CmdConsole Designer";
            }

            try
            {
                // This cache is separate from DesignerMenuCache, so a GUID can have both a menu
                // popup and a toolbar cached. Lookup failures are ignored and the scan runs.
                if (FenveRaCore.DesignerBarCache != null)
                {
                    if (FenveRaCore.DesignerBarCache.Contains(g.ToString()))
                    {
                        icmdBar = FenveRaCore.DesignerBarCache[g.ToString()] as CommandBar;
                    }
                }
                else
                {
                    FenveRaCore.DesignerBarCache = new Hashtable();
                }
            }
            catch 
            {
            }

            if (icmdBar != null)
            {
                return icmdBar;
            }
            else
            {
                EnvDTE._DTE appObject = DesignerWindowController.dte;

                if (appObject == null)
                {
                    appObject = MireRio.Instance.Dte;
                }

                if (appObject == null)
                {
                    return null;
                }

                try
                {
                    Microsoft.VisualStudio.CommandBars.CommandBars cmdBars = 
                        appObject.CommandBars as CommandBars;
                    try
                    {
                        foreach (
                            CommandBar thisBar in cmdBars)
                        {
                            // String equality here is ordinal and case-sensitive, unlike the
                            // invariant upper-case test in FindDesignerToolBar.
                            if (thisBar != null &&  
                                thisBar.Name == designerName)
                            {
                                try
                                {
                                    // A duplicate key throws, and that is ignored. The bar found
                                    // is still returned.
                                    FenveRaCore.DesignerBarCache.Add(g.ToString(), thisBar);
                                }
                                catch 
                                {
                                }

                                return thisBar;
                            }
                        }
                    }
                    catch
                    {
                        return null;
                    }
                }
                catch (Exception e)
                {
                    // The failure is shown to the user, and control falls through to return null.
                    System.Windows.Forms.MessageBox.Show("Error creating IBM Designer Tool Bar:" + e.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Service-creation callback. Each IDesignerManagerLoader request builds a new
        /// FenveRaManager around this package, while VirtualProjectHierarchy requests share the one
        /// ProcessNodeHelper. Any other type gives null.
        /// </summary>
        private object CreateService(IServiceContainer container, Type serviceType)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            if (serviceType == typeof(IDesignerManagerLoader))
            {
                return (new FenveRaManager(this));
            }
            else if (serviceType == typeof(VirtualProjectHierarchy))
            {
                // Registration runs only while no hierarchy exists. Its exceptions propagate out
                // of this method after it clears ProcessNodeHelper.
                if (ProcessNodeHelper == null)
                {
                    RegisterSolutionServices();
                }
                return ProcessNodeHelper;
            }
            else
            {
                return null;
            }
        }

        //----------------------------
        // This function is called when VS quits
        //----------------------------
        protected override void Dispose(bool disposing)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(
                CultureInfo.CurrentCulture, "Entering Dispose() of: {0}", this.ToString()));

            // Solution handles are released only on explicit disposal, and before base.Dispose
            // runs.
            if (disposing)
            {
                this.ReleaseSolutionHandles();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The as-cast yields null when the service is missing or of another type. The callers in
        /// RegisterSolutionServices would then throw inside their try, which leads to cleanup and a
        /// rethrow.
        /// </summary>
        private IVsSolution GetSolution()
        {
            return this.GetService(typeof(IVsSolution)) as IVsSolution;
        }

        /// <summary>
        /// Adds the hidden virtual project, kept out of deployment and source control, and advises
        /// solution events with the cookie stored in cookieValue. Runs at most once while
        /// ProcessNodeHelper is set, which a failure clears.
        /// </summary>
        internal void RegisterSolutionServices()
        {
            // hr holds each HRESULT in turn so it can be checked with ErrorHandler.Failed.
            int hr;
            try
            {
                if (ProcessNodeHelper == null)
                {
                    // The field is set before the solution is called. A call that re-enters while
                    // registration is still running sees it set and does nothing.
                    ProcessNodeHelper = new VirtualProjectHierarchy();
                    hr = this.GetSolution().AddVirtualProject(ProcessNodeHelper,
                        (uint)(__VSADDVPFLAGS.ADDVP_ExcludeFromDeploy | __VSADDVPFLAGS.ADDVP_ExcludeFromSCC));
                    // One specific failure code is let through, so registration still goes on to
                    // advise solution events. Any other failure becomes an exception.
                    if (Microsoft.VisualStudio.ErrorHandler.Failed(hr) && hr != -2147213341)
                    {
                        throw Marshal.GetExceptionForHR(hr);
                    }

                    // The out argument writes the advise cookie straight into the cookieValue
                    // field.
                    hr = this.GetSolution().AdviseSolutionEvents(this, out this.cookieValue);
                    if (Microsoft.VisualStudio.ErrorHandler.Failed(hr))
                    {
                        throw Marshal.GetExceptionForHR(hr);
                    }
                }
            }
            catch (Exception e)
            {
                // A failed registration is tried again on the next request.
                ProcessNodeHelper = null;
                // The exception goes back to the caller, for example CreateService, so the service
                // request fails too.
                throw e;
            }
        }
    }
}
