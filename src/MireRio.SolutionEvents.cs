/*
 * Keeps a virtual project (ProcessNodeHelper) registered with the open solution by removing and
 * re-adding it as solutions open and close, and drops both it and the solution events subscription
 * on teardown. A recursive walk visits every item of the solution hierarchy in pre-order, follows
 * nested hierarchies, and hands each item to a ProcessHierarchyNode delegate. Capture connection
 * rows are rebuilt from an XML appSettings section: each row's Server Explorer connection string
 * is matched against the parallel connectionNames, connectionStrings and providerNames arrays, and
 * semicolon-separated keys are parsed into columns before the table is stored in the connections
 * field. A second helper merges two connection tables by connection name.
 */
using System;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using sysxml = System.Xml;
using System.Data;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using db2utillex91.Profiler;
using PackageInterfaces;
using IBM.Data.Tools.GUI.Designers;
using RenbeVio.XML;

using IBM.Data.Tools.Designer.Common;
using OLE = Microsoft.VisualStudio.OLE.Interop;
using System.Reflection;
using IBM.Data.Tools.Compare.Entities;
using Microsoft.VisualStudio.TextManager.Interop;
using System.Xml;
using IBM.Data.Tools.Profiler.Common.Help;


namespace IBM.Data.Tools.GUI.Designers
{
    public partial class MireRio : Microsoft.VisualStudio.Shell.Package, IVsSolutionEvents
    {
        // Keep track of things that we need to dispose
        internal void ReleaseSolutionHandles()
        {
            // Both release steps share one try block, so if unadvising throws, the virtual project
            // removal is skipped as well, and no exception reaches the caller.
            try
            {
                // Dispose solution events listener
                if (cookieValue != 0)
                {
                    // A zero cookie means no events subscription is held, and resetting it to zero
                    // afterwards makes a repeated call skip this step.
                    this.GetService<IVsSolution>().UnadviseSolutionEvents(cookieValue);
                    cookieValue = 0;
                }

                // Clearing the field after removal also stops OnAfterOpenSolution from re-adding
                // the project, since it only acts on a non-null helper.
                if (ProcessNodeHelper != null)
                {
                    GetService<IVsSolution>().RemoveVirtualProject(ProcessNodeHelper, 0);
                    ProcessNodeHelper = null;
                }

            }
            catch (Exception)
            {
                // Ignore errors
            }
        }


        #region IVsSolutionEvents Implementation

        /// <summary>
        /// The solution and project events not handled here only report success to the shell and
        /// change nothing.
        /// </summary>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            return VSConstants.S_OK;
        }


        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Runs after every solution open, for new and existing solutions alike, since fNewSolution
        /// is not checked.
        /// </summary>
        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            try
            {
                if (ProcessNodeHelper != null)
                {
                    IVsSolution solution = GetService<IVsSolution>();
                    // The project is removed before it is added again, so reopening a solution
                    // does not register it twice. The removal fails when closing the previous
                    // solution already removed it, and the project is re-added either way.
                    solution.RemoveVirtualProject(ProcessNodeHelper, 1);
                    solution.AddVirtualProject(ProcessNodeHelper, 1);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return VSConstants.S_OK;
        }


        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            // This removal pairs with the remove-then-add in OnAfterOpenSolution, so the virtual
            // project leaves with the closing solution and comes back with the next one.
            IVsSolution solution = GetService<IVsSolution>();
            solution.RemoveVirtualProject(ProcessNodeHelper, 1);
            return VSConstants.S_OK;
        }

        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The OnQuery methods leave pfCancel untouched, so this package never vetoes closing or
        /// unloading.
        /// </summary>
        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }
        #endregion

        /// <summary>
        /// Walks the solution hierarchy from its root and calls
        /// VisitHierarchyNode on it.
        /// </summary>
        private void WalkSolutionHierarchy()
        {

            // Without a solution service the walk quietly does nothing.
            IVsSolution solution = (IVsSolution)GetService(typeof(SVsSolution));
            if (solution == null)
                return;

            // The solution object itself serves as the root hierarchy of the walk.
            IVsHierarchy hier = solution as IVsHierarchy;
            if (hier == null)
                return;
            // The walk starts at the root item at depth 0 with should_compile set, so only the
            // root's direct children are enumerated through the visible-item properties; deeper
            // levels use the full child lists.
            VisitHierarchyNode(hier, VSConstants.VSITEMID_ROOT, 0, true, false, _processNode);
        }

        /// <summary>
        /// A helper method to cast an object to a uint. Only the data types that we care
        /// about are converted.
        /// </summary>
        /// <returns>Returns <c>uint.MaxValue</c> if <c>obj</c> cannot be converted to a
        /// uint.</returns>
        /// <remarks>uint.MaxValue is an invalid item id and any method that takes a uint
        /// will return E_INVALIDARG.</remarks>
        private uint ConvertToUint(object obj)
        {
            // Casts run unchecked here, so negative values wrap: an int -1 becomes uint.MaxValue
            // (VSITEMID_NIL) and an int -2 becomes 4294967294 (VSITEMID_ROOT). Hierarchy
            // properties usually come back as int, so the wrap is what lets a NIL child end the
            // sibling loops.
            switch (obj)
            {
                case ushort us: return us;
                case long l: return (uint)l;
                case uint u: return u;
                case int i: return (uint)i;
                case short s: return (uint)s;
                default: return uint.MaxValue;
            }
        }
        /// <summary>
        /// Calls <c>node</c> for the item and for each of its descendants in <c>hier</c>. If
        /// the item is a nested hierarchy, that nested hierarchy is visited instead.
        /// </summary>
        private void VisitHierarchyNode(IVsHierarchy hier, uint itemID, int depth, bool should_compile, bool IsResource, ProcessHierarchyNode node)
        {
            // The interface GUID tells GetNestedHierarchy which COM interface pointer to return in
            // nestedHier.
            Guid guidNestedHier = typeof(IVsHierarchy).GUID;
            IntPtr nestedHier = IntPtr.Zero;
            uint nestedItemId;
            // If the item hosts a nested hierarchy, the walk continues at that hierarchy's own
            // item nestedItemId. The outer item itself is not passed to node.
            int hr = hier.GetNestedHierarchy(itemID, ref guidNestedHier, out nestedHier, out nestedItemId);
            if (hr == VSConstants.S_OK && nestedHier != IntPtr.Zero)
            {
                IVsHierarchy nested = Marshal.GetObjectForIUnknown(nestedHier) as IVsHierarchy;
                // The managed wrapper holds its own reference, so the reference handed back
                // through the out pointer is released at once to keep the COM count balanced.
                Marshal.Release(nestedHier);

                // The nested hierarchy is visited at the same depth with should_compile off, and
                // the outer item is never passed to node.
                if (nested != null)
                    VisitHierarchyNode(nested, nestedItemId, depth, false, IsResource, node);
                return;
            }

            // Each item is passed to node before its children, so visiting is pre-order, and
            // children receive depth plus one.
            node(hier, itemID, depth);
            ++depth;

            object result;
            // Visible-only properties are used when IsResource is set, or when should_compile is
            // set and these children sit at depth 1. From WalkSolutionHierarchy the root moves to
            // depth 1, so its children use FirstVisibleChild; because recursive calls pass
            // should_compile false, the grandchildren use FirstChild.
            hr = hier.GetProperty(itemID, ((IsResource || (should_compile && depth == 1)) ? (int)__VSHPROPID.VSHPROPID_FirstVisibleChild : (int)__VSHPROPID.VSHPROPID_FirstChild), out result);
            // A failing HRESULT throws here; a success code other than S_OK, such as S_FALSE,
            // passes through and skips the child loop.
            ErrorHandler.ThrowOnFailure(hr);

            if (hr == VSConstants.S_OK)
            {
                uint child = ConvertToUint(result);

                // uint.MaxValue marks the end of the sibling chain, and ConvertToUint also returns
                // it for an unexpected property type, so such a value ends the loop.
                while (child != uint.MaxValue)
                {
                    VisitHierarchyNode(hier, child, depth, false, IsResource, node);

                    // The sibling property is chosen by the same rule as the first child, so one
                    // level never mixes visible and full lists.
                    hr = hier.GetProperty(child, ((IsResource || (should_compile && depth == 1)) ? (int)__VSHPROPID.VSHPROPID_NextVisibleSibling : (int)__VSHPROPID.VSHPROPID_NextSibling), out result);
                    if (hr == VSConstants.S_OK)
                    {
                        child = ConvertToUint(result);
                    }
                    else
                    {
                        // A failing HRESULT throws, and a non-S_OK success code ends the loop
                        // through the break.
                        ErrorHandler.ThrowOnFailure(hr);

                        break;
                    }
                }

            }
        }

        #region Event handlers
        private void OnOpenSourceFormClick(object sender, EventArgs e)
        {
            // The form gets the DTE from DesignerWindowController and is shown modally in the
            // middle of the screen.
            OpenSourceForm sourceForm = new OpenSourceForm();
            sourceForm.DesignTimeEnvironment = DesignerWindowController.Dte;
            sourceForm.StartPosition = FormStartPosition.CenterScreen;
            sourceForm.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // after the dialog returns.
            sourceForm.Dispose();
        }

        private void OnPlaceholderClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This function loads connection system's data by parsing the XML data file into the system.  Uses XML DOM.
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="xmlconnSetting"></param>
        /// <param name="_vsconnMgr"></param>
        /// <param name="_connFactory"></param>
        private void LoadCaptureConnections(sysxml.XmlDocument xDoc, capturefrmConnection xmlconnSetting, DataExplorerConnectionManager _vsconnMgr, DataConnectionFactory _connFactory)
        {
            // Clone copies only the schema, so rows are rebuilt in the original row order, one
            // result row for each source row.
            DataTable _connSetting = xmlconnSetting.Connections.Clone();
            // Only direct children of an appSettings element under the document root are read.
            sysxml.XmlNode root = xDoc.DocumentElement.SelectSingleNode("appSettings");

            // With no appSettings entries, the table is left as it is and only assigned to
            // connections below.
            if (root != null && root.ChildNodes != null && root.ChildNodes.Count > 0)
            {
                string lowerSettingValue = null;
                int startIndex_purequery = -1;
                int endIndex_purequery = -1;

                for (int i = 0; i < xmlconnSetting.Connections.Rows.Count; i++)
                {
                    // The column named by the PROFILER6 resource string holds the connection name
                    // used for the Server Explorer lookup.
                    string connname = xmlconnSetting.Connections.Rows[i][IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER6")].ToString();
                    bool connfound = false;
                    string whichconn = null;

                    try
                    {
                        // Any failure finding the connection or its view accessor leaves whichconn
                        // null, so the row is copied unchanged further down.
                        DataExplorerConnection vsdataConn = _vsconnMgr.FindConnection(connname);
                        if (vsdataConn != null)
                        {
                            DataViewHierarchyAccessor dataviewaccessor;
                            if (IBM.Data.Tools.db2vcnui.MVSDataHelpers.GetViewHierarchyAccessor(vsdataConn, out dataviewaccessor))
                            {
                                whichconn = dataviewaccessor.Connection.ConnectionSupport.ConnectionString;
                            }
                        }
                    }
                    catch
                    {
                        // The connection string stays unknown
                    }

                    // connectionNames, connectionStrings and providerNames are read as parallel
                    // arrays sharing connIndex, and every comparison ignores case through ToUpper.
                    if (whichconn != null && connectionNames != null)
                    {
                        for (int connIndex = 0; connIndex < connectionNames.Length; connIndex++)
                        {
                            if (connectionStrings[connIndex] == null || !connectionStrings[connIndex].ToUpper().Equals(whichconn.ToUpper()))
                            {
                                continue;
                            }

                            // The settings entry must have a key equal to
                            // connectionNames[connIndex] and a provider of IBM.Data.DB2. Once
                            // connfound is set, later matching indices run zero iterations, so
                            // each source row yields at most one parsed row.
                            for (int childIndex = 0; childIndex < root.ChildNodes.Count && !connfound; childIndex++)
                            {
                                sysxml.XmlNode childNode = root.ChildNodes[childIndex];

                                if (childNode.Attributes == null || childNode.Attributes["key"] == null)
                                    continue;
                                if (!childNode.Attributes["key"].Value.ToString().ToUpper().Equals(connectionNames[connIndex].ToUpper()))
                                    continue;
                                if (providerNames[connIndex] == null || !providerNames[connIndex].ToUpper().Equals("IBM.Data.DB2".ToUpper()))
                                    continue;

                                DataRow drconnSetting = _connSetting.NewRow();
                                drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER6")] = connname;
                                string settingValue = childNode.Attributes["value"].Value.ToString();
                                // Keys are searched in a lowercased copy so they match in any
                                // case, while values are cut from the original string so they keep
                                // their case.
                                lowerSettingValue = settingValue.ToLower();

                                // A value runs from just after the 13-character key to the next
                                // ';' or the end of the string. For "a=1;pureQueryXml=p.xml", the
                                // start is 4 and the end falls back to the length 22, so
                                // Substring(17, 5) gives "p.xml".
                                startIndex_purequery = lowerSettingValue.IndexOf("purequeryxml=");
                                if (startIndex_purequery > -1)
                                {
                                    endIndex_purequery = lowerSettingValue.IndexOf(";", startIndex_purequery);
                                    if (endIndex_purequery == -1)
                                        endIndex_purequery = lowerSettingValue.Length;
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER7")] = settingValue.Substring(startIndex_purequery + 13, (endIndex_purequery - startIndex_purequery - 13));
                                }

                                // The index variables are reused for each key. A missing
                                // rootpkgname falls back to "PKG" plus the 1-based row position,
                                // so the third row (i = 2) gets "PKG3".
                                startIndex_purequery = lowerSettingValue.IndexOf("rootpkgname=");
                                if (startIndex_purequery > -1)
                                {
                                    endIndex_purequery = lowerSettingValue.IndexOf(";", startIndex_purequery);
                                    if (endIndex_purequery == -1)
                                        endIndex_purequery = lowerSettingValue.Length;
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER9")] = settingValue.Substring(startIndex_purequery + 12, (endIndex_purequery - startIndex_purequery - 12));
                                }
                                else
                                {
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER9")] = "PKG" + (i + 1).ToString();
                                }

                                // The same slicing applies with a 10-character key.
                                startIndex_purequery = lowerSettingValue.IndexOf("tracefile=");
                                if (startIndex_purequery > -1)
                                {
                                    endIndex_purequery = lowerSettingValue.IndexOf(";", startIndex_purequery);
                                    if (endIndex_purequery == -1)
                                        endIndex_purequery = lowerSettingValue.Length;
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER34")] = settingValue.Substring(startIndex_purequery + 10, (endIndex_purequery - startIndex_purequery - 10));
                                }

                                // The key is 12 characters long; with no such key, the column is
                                // left at its default value.
                                startIndex_purequery = lowerSettingValue.IndexOf("capturemode=");
                                if (startIndex_purequery > -1)
                                {
                                    endIndex_purequery = lowerSettingValue.IndexOf(";", startIndex_purequery);
                                    if (endIndex_purequery == -1)
                                        endIndex_purequery = lowerSettingValue.Length;
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER31")] = settingValue.Substring(startIndex_purequery + 12, (endIndex_purequery - startIndex_purequery - 12));
                                }

                                // The key is 14 characters long; with no such key, the column is
                                // left at its default value.
                                startIndex_purequery = lowerSettingValue.IndexOf("executionmode=");
                                if (startIndex_purequery > -1)
                                {
                                    endIndex_purequery = lowerSettingValue.IndexOf(";", startIndex_purequery);
                                    if (endIndex_purequery == -1)
                                        endIndex_purequery = lowerSettingValue.Length;
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER26")] = settingValue.Substring(startIndex_purequery + 14, (endIndex_purequery - startIndex_purequery - 14));
                                }

                                // The key is 11 characters long.
                                startIndex_purequery = lowerSettingValue.IndexOf("collection=");
                                if (startIndex_purequery > -1)
                                {
                                    endIndex_purequery = lowerSettingValue.IndexOf(";", startIndex_purequery);
                                    if (endIndex_purequery == -1)
                                        endIndex_purequery = lowerSettingValue.Length;
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER8")] = settingValue.Substring(startIndex_purequery + 11, (endIndex_purequery - startIndex_purequery - 11));
                                }
                                else
                                {
                                    // With no collection key, the part of the connection name
                                    // before '@' is used, or the whole name if it has no '@'.
                                    drconnSetting[IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER8")] = connname.Split('@')[0];
                                }

                                _connSetting.Rows.Add(drconnSetting);
                                // Setting connfound ends the search through the settings entries
                                // and stops the row from being copied unchanged below.
                                connfound = true;
                            }
                        }
                    }

                    if (!connfound)
                    {
                        // An unmatched row is copied by ItemArray; this works because the target
                        // is a clone with the same column layout.
                        _connSetting.Rows.Add(xmlconnSetting.Connections.Rows[i].ItemArray);
                    }
                }
                // The rebuilt table replaces the one on xmlconnSetting, so the caller's settings
                // object sees the parsed values.
                xmlconnSetting.Connections = _connSetting;
            }
            // The connections field is set on every path, with either the rebuilt table or the
            // original one.
            connections = xmlconnSetting.Connections;
        }


        /// <summary>
        /// For each source row, in order, every removeTable row with the same connection name
        /// (ignoring case) is copied; if none match, the source row itself is copied. Rows of
        /// removeTable that match no source row are dropped. For example, source [A, B] and
        /// removeTable [b, C] give [A, b]. A null removeTable returns sourceTable itself rather
        /// than a copy.
        /// </summary>
        private DataTable MergeConnectionTables(DataTable sourceTable, DataTable removeTable)
        {
            if (removeTable == null)
                return sourceTable;

            bool matchupfound = false;
            string stringToMatch = "";
            // The result takes removeTable's schema, and source rows are added by position through
            // ItemArray, so both tables need the same column order.
            DataTable targetTabe = removeTable.Clone();
            for (int i = 0; i < sourceTable.Rows.Count; i++)
            {
                matchupfound = false;
                stringToMatch = sourceTable.Rows[i][IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER6")].ToString();

                for (int indexOfRemoveTab = 0; indexOfRemoveTab < removeTable.Rows.Count; indexOfRemoveTab++)
                {
                    if (!stringToMatch.ToUpper().Equals(removeTable.Rows[indexOfRemoveTab][IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROFILER6")].ToString().ToUpper()))
                    {
                        continue;
                    }
                    // The inner loop does not stop at the first match, so two removeTable rows
                    // that share a name are both copied, and a removeTable row matching two source
                    // rows appears twice.
                    targetTabe.Rows.Add(removeTable.Rows[indexOfRemoveTab].ItemArray);
                    matchupfound = true;
                }

                if (!matchupfound)
                {
                    targetTabe.Rows.Add(sourceTable.Rows[i].ItemArray);
                }
            }
            return targetTabe;
        }
        #endregion

    }

}
