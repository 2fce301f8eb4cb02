/*
 * Keeps a flat, one-level Visual Studio hierarchy. The root has a fixed caption, and its children
 * are the registered FenveRa instances, each keyed by a uint item id taken from a counter.
 * RegisterDesigner adds an instance and hooks its close event, so closing it runs
 * UnregisterDesigner and drops it from the dictionary. The shell walks the children through
 * GetProperty: FirstChild resets a shared dictionary enumerator and NextSibling advances it, with
 * IsItemId re-seeking it when the current position is not the asked-for item. Canonical names and
 * documents map to each instance's Moniker, OpenItem passes the instance to MireRio's editor
 * factory, and dirty and save queries go to the document data the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using IBM.Data.Tools.Utilities.Common;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// One object serves as IVsUIHierarchy, IVsProject and IVsPersistHierarchyItem. Item ids are
    /// the keys of designers, and VSITEMID_ROOT is the single parent of all of them; uint.MaxValue
    /// (VSITEMID_NIL) is returned wherever there is no item.
    /// </summary>
    [ComVisible(false)]
    [Guid("9b6e7c74-4234-421b-be80-7b5b4539ac2a")]
    internal class VirtualProjectHierarchy : IVsUIHierarchy, IVsProject, IVsPersistHierarchyItem
    {
        /// <summary>
        /// Cursor shared by FirstChild, NextSibling and IsItemId. Dictionary enumerators are
        /// structs, so MoveNext on this non-readonly field moves the stored position, and
        /// reassigning the field restarts the walk.
        /// </summary>
        Dictionary<uint, FenveRa>.Enumerator itemEnumerator;
        /// <summary>
        /// Maps item id to instance; an instance should appear under at most one key, which
        /// RegisterDesigner checks before adding.
        /// </summary>
        Dictionary<uint, FenveRa> designers = new Dictionary<uint, FenveRa>();
        /// <summary>
        /// Only ever incremented, so a removed id is not handed out again; the first registration
        /// gets 1.
        /// </summary>
        uint nextItemId = 1;
        /// <summary>
        /// Loaded once per object and returned as the root's Caption property.
        /// </summary>
        string caption = CNLS.loadString("RENBEVIO_VIRTUAL_PROJECT_CAPTION");

        /// <summary>
        /// Returns the existing id when the same instance (compared with ==) is already registered,
        /// otherwise a new id; the return value is 0 on both paths. Example: registering A then B
        /// yields 1 and 2, and registering A again yields 1 with no second close handler attached.
        /// </summary>
        public int RegisterDesigner(FenveRa designer, out uint itemId)
        { 
            lock (this)
            {
                // NIL marks "not found yet"; the loop below overwrites it on a match.
                itemId = UInt32.MaxValue;
                int functionReturnValue = 0;

                // The scan does not stop at a match, so with duplicates the last matching key
                // would be the one kept.
                foreach (var entry in designers)
                {
                    if (entry.Value == designer)
                    {
                        itemId = entry.Key;
                        functionReturnValue = 0;
                    }
                }

                if (itemId == UInt32.MaxValue)
                {
                    itemId = this.nextItemId++;
                    designers.Add(itemId, designer);
                    // Attached only when the instance is first added, so one close event removes
                    // it once.
                    designer.OnCloseHandler += new FenveRaCore.CloseDesignerEventHandler(OnDesignerClosed);
                }
                
                return functionReturnValue;
            }
        }

        /// <summary>
        /// Fired by the instance's close event; removes it from the hierarchy so the shell no
        /// longer sees its id.
        /// </summary>
        void OnDesignerClosed(object sender, FenveRaCloseEventArgs e)
        {
            UnregisterDesigner(e.DesignerInstance);
        }

        /// <summary>
        /// Returns 0 when the instance was found and removed, 1 when it was not registered.
        /// </summary>
        public int UnregisterDesigner(FenveRa designer)
        { 
            lock (this)
            {
                int functionReturnValue = 1;

                foreach (var entry in designers)
                {
                    if (entry.Value == designer)
                    {
                        // Removing during the foreach is followed at once by return, so the
                        // enumeration never continues over the changed dictionary.
                        designers.Remove(entry.Key);
                        return functionReturnValue = 0;
                    }
                }
                return functionReturnValue;
            }
        }

        public int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
        { 
            int functionReturnValue = Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
            pbstrItemName = null;
            return functionReturnValue;
        }

        /// <summary>
        /// No per-item services are offered; success is reported with a null provider.
        /// </summary>
        public int GetItemContext(uint itemid, out IServiceProvider ppSP)
        {
            ppSP = null;
            return Microsoft.VisualStudio.VSConstants.S_OK;
        }

        /// <summary>
        /// The root has no document and gets E_FAIL; a child's document moniker is its Moniker, and
        /// an unknown id gets E_FAIL with a null moniker.
        /// </summary>
        public int GetMkDocument(uint itemid, out string pbstrMkDocument)
        { 
            int functionReturnValue = 0;
            pbstrMkDocument = null;
            switch (itemid)
            {
                case VSConstants.VSITEMID_ROOT:
                    functionReturnValue = Microsoft.VisualStudio.VSConstants.E_FAIL;
                    break;
                default:
                    lock (this)
                    {
                        FenveRa designer;
                        if (!designers.TryGetValue(itemid, out designer))
                        {
                            functionReturnValue = Microsoft.VisualStudio.VSConstants.E_FAIL;
                        }
                        else
                        {
                            pbstrMkDocument = designer.Moniker;
                        }
                    }
                    break;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Reports membership by moniker through ParseCanonicalName and returns S_OK whether or not
        /// it is found; the answer is in pfFound. pdwPriority must have at least one element.
        /// Example: a moniker matching item 2 gives pitemid 2, pfFound 1, DP_Standard.
        /// </summary>
        public int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
        {
            try
            {
                uint itemid = 0;
                int iRetVal = ParseCanonicalName(pszMkDocument, out itemid);

                if (Microsoft.VisualStudio.ErrorHandler.Succeeded(iRetVal))
                {
                    pitemid = itemid;
                    pfFound = 1;
                    pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Standard;
                }
                else
                {
                    pitemid = uint.MaxValue;
                    pfFound = 0;
                    pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Unknown ids get E_FAIL and a null frame. Otherwise the frame is read after the open
        /// call, so a frame that call sets up is the one returned.
        /// </summary>
        public int OpenItem(uint itemid, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
        { 
            int functionReturnValue = 0;
            if (!designers.ContainsKey(itemid))
            {
                ppWindowFrame = null;
                functionReturnValue = Microsoft.VisualStudio.VSConstants.E_FAIL;
            }
            else
            {
                FenveRa designer = designers[itemid];
                MireRio.Instance.EditorFactoryInstance.OpenTheDesigner(designer);
                ppWindowFrame = designer.WindowFrame;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Event sinks are not supported; the cookie is 0.
        /// </summary>
        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie)
        {
            pdwCookie = 0;
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int Close()
        {
            return Microsoft.VisualStudio.VSConstants.S_OK;
        }

        /// <summary>
        /// A registered item's canonical name is its Moniker, which ParseCanonicalName maps back to
        /// the id; other ids, the root included, get E_NOTIMPL.
        /// </summary>
        public int GetCanonicalName(uint itemid, out string pbstrName)
        { 
            int functionReturnValue = Microsoft.VisualStudio.VSConstants.S_OK;
            FenveRa designer;
            if (designers.TryGetValue(itemid, out designer))
            {
                pbstrName = designer.Moniker;
            }
            else
            {
                functionReturnValue = Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
                pbstrName = null;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// The same fixed type GUID is returned for every item id; all other GUID properties report
        /// DISP_E_MEMBERNOTFOUND with Guid.Empty.
        /// </summary>
        public int GetGuidProperty(uint itemid, int propid, out Guid pguid)
        { 
            int functionReturnValue = Microsoft.VisualStudio.VSConstants.S_OK;
            switch (propid)
            {
                case (int)__VSHPROPID.VSHPROPID_TypeGuid:
                    pguid = new Guid("bacf2a93-67c3-4102-bbd2-f4e1472abff2");
                    break;
                default:
                    functionReturnValue = Microsoft.VisualStudio.VSConstants.DISP_E_MEMBERNOTFOUND;
                    pguid = Guid.Empty;
                    break;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// No item hosts a nested hierarchy.
        /// </summary>
        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested)
        {
            ppHierarchyNested = IntPtr.Zero;
            pitemidNested = 0;
            return Microsoft.VisualStudio.VSConstants.E_FAIL;
        }

        public int GetProperty(uint itemId, int propId, out object propVal)
        {
            int functionReturnValue = Microsoft.VisualStudio.VSConstants.S_OK;
            try
            {
                switch (propId)
                {
                    // A registered child reports the root as its parent; the root and unknown ids
                    // report NIL.
                    case (int)__VSHPROPID.VSHPROPID_Parent:
                        if (!designers.ContainsKey(itemId))
                        {
                            propVal = uint.MaxValue;
                        }
                        else
                        {
                            propVal = VSConstants.VSITEMID_ROOT;
                        }
                        break;
                    // Only the root has children. Example: with keys 1 and 2, this restarts the
                    // cursor and returns the first key in the dictionary's enumeration order, or
                    // NIL when no instances are registered.
                    case (int)__VSHPROPID.VSHPROPID_FirstChild:
                        if (itemId != VSConstants.VSITEMID_ROOT)
                        {
                            propVal = uint.MaxValue;
                        }
                        else
                        {
                            itemEnumerator = designers.GetEnumerator();
                            propVal = itemEnumerator.MoveNext() ? itemEnumerator.Current.Key : uint.MaxValue;
                        }
                        break;
                    // IsItemId first moves the cursor onto itemId if it is not already there, so
                    // MoveNext yields the key after it. Example: after FirstChild gives 1,
                    // NextSibling(1) gives 2 and NextSibling(2) gives NIL.
                    case (int)__VSHPROPID.VSHPROPID_NextSibling:
                        if (!designers.ContainsKey(itemId) || !IsItemId(itemId))
                        {
                            propVal = uint.MaxValue;
                        }
                        else
                        {
                            propVal = itemEnumerator.MoveNext() ? itemEnumerator.Current.Key : uint.MaxValue;
                        }
                        break;
                    // The root shows the loaded caption; a child's caption comes from its window
                    // frame, whose HRESULT is passed back. WindowFrame must be set for a
                    // registered child here.
                    case (int)__VSHPROPID.VSHPROPID_Caption:
                        if (itemId == VSConstants.VSITEMID_ROOT)
                        {
                            propVal = caption;
                            break;
                        }

                        FenveRa designerInstance;
                        if (designers.TryGetValue(itemId, out designerInstance))
                        {
                            functionReturnValue = designerInstance.WindowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_EditorCaption, out propVal);
                        }
                        else
                        {
                            propVal = null;
                            functionReturnValue = Microsoft.VisualStudio.VSConstants.E_FAIL;
                        }
                        break;
                    // No icons are supplied for any item.
                    case (int)__VSHPROPID.VSHPROPID_IconImgList:
                        propVal = null;
                        functionReturnValue = Microsoft.VisualStudio.VSConstants.DISP_E_MEMBERNOTFOUND;
                        break;
                    case (int)__VSHPROPID.VSHPROPID_IconIndex:
                        propVal = null;
                        functionReturnValue = Microsoft.VisualStudio.VSConstants.DISP_E_MEMBERNOTFOUND;
                        break;
                    // Children have no children of their own, so no item is marked expandable.
                    case (int)__VSHPROPID.VSHPROPID_Expandable:
                        propVal = false;
                        break;
                    case (int)__VSHPROPID.VSHPROPID_BrowseObject:
                        propVal = null;
                        functionReturnValue = Microsoft.VisualStudio.VSConstants.E_NOINTERFACE;
                        break;
                    // Registered children name this object as their parent hierarchy, at the root
                    // item id below; anything else gets null or NIL.
                    case (int)__VSHPROPID.VSHPROPID_ParentHierarchy:
                        if (!designers.ContainsKey(itemId))
                        {
                            propVal = null;
                        }
                        else
                        {
                            propVal = this;
                        }
                        break;
                    case (int)__VSHPROPID.VSHPROPID_ParentHierarchyItemid:
                        if (!designers.ContainsKey(itemId))
                        {
                            propVal = uint.MaxValue;
                        }
                        else
                        {
                            propVal = VSConstants.VSITEMID_ROOT;
                        }
                        break;
                    case (int)__VSHPROPID.VSHPROPID_ShowOnlyItemCaption:
                        propVal = true;
                        break;
                    case (int)__VSHPROPID.VSHPROPID_HasEnumerationSideEffects:
                        propVal = false;
                        break;
                    // Unhandled properties return 0 with DISP_E_MEMBERNOTFOUND.
                    default:
                        propVal = 0;
                        functionReturnValue = Microsoft.VisualStudio.VSConstants.DISP_E_MEMBERNOTFOUND;
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return functionReturnValue;
        }

        public int GetSite(out IServiceProvider ppSP)
        {
            ppSP = null;
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Linear scan comparing each Moniker with string.Equals, which is ordinal and
        /// case-sensitive, and returning the first matching id. A null or unmatched name ends with
        /// E_FAIL and NIL.
        /// </summary>
        public int ParseCanonicalName(string pszName, out uint pitemid)
        {
            int functionReturnValue = Microsoft.VisualStudio.VSConstants.S_OK;
            uint objectid = 0;
            pitemid = UInt32.MaxValue;
            string s = null;
            foreach (uint tempLoopVar_objectid in designers.Keys)
            { 
                objectid = tempLoopVar_objectid;
                s = designers[objectid].Moniker;
                if (s.Equals(pszName))
                {
                    pitemid = objectid;
                    return VSConstants.S_OK;
                }
            }
            functionReturnValue = Microsoft.VisualStudio.VSConstants.E_FAIL;
            return functionReturnValue;
        }

        /// <summary>
        /// Closing is never refused.
        /// </summary>
        public int QueryClose(out int pfCanClose)
        {
            pfCanClose = 1;
            return VSConstants.S_OK;
        }

        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid)
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int SetProperty(uint itemid, int propid, object var)
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int SetSite(IServiceProvider psp)
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int UnadviseHierarchyEvents(uint dwCookie)
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Reserved interface slots; none do anything.
        /// </summary>
        public int Unused0()
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int Unused1()
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int Unused2()
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int Unused3()
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        public int Unused4()
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// No hierarchy commands are handled for any item.
        /// </summary>
        public int ExecCommand(uint itemid, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            return Microsoft.VisualStudio.VSConstants.OLECMDERR_E_NOTSUPPORTED;
        }

        public int QueryStatusCommand(uint itemid, ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            return Microsoft.VisualStudio.VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// itemid is not used; the answer comes only from the document data behind punkDocData.
        /// </summary>
        public int IsItemDirty(uint itemid, IntPtr punkDocData, out int pfDirty)
        {
            // Takes the document data from the caller's pointer. The reference stays the
            // caller's: GetObjectForIUnknown takes its own, so none is released here.
            var docData = (IVsPersistDocData)Marshal.GetObjectForIUnknown(punkDocData);
            return docData.IsDocDataDirty(out pfDirty);
        }

        /// <summary>
        /// itemid and pszSilentSaveAsName are not used. The save HRESULT and cancel flag come from
        /// the document data, and the new document name it reports is discarded.
        /// </summary>
        public int SaveItem(VSSAVEFLAGS dwSave, string pszSilentSaveAsName, uint itemid, IntPtr punkDocData, out int pfCanceled)
        {
            var docData = (IVsPersistDocData)Marshal.GetObjectForIUnknown(punkDocData);
            string newDocumentName = null;
            return docData.SaveDocData(dwSave, out newDocumentName, out pfCanceled);
        }

        /// <summary>
        /// When the cursor already sits on itemId it is left alone. Otherwise it is restarted and
        /// walked forward until that key or the end, and the final comparison says whether it
        /// landed on the item.
        /// </summary>
        private bool IsItemId(uint itemId)
        {
            bool functionReturnValue = false;

            if (itemEnumerator.Current.Key != itemId)
            {
                itemEnumerator = designers.GetEnumerator();
                bool hasMore = itemEnumerator.MoveNext();

                while (hasMore && itemEnumerator.Current.Key != itemId)
                {
                    hasMore = itemEnumerator.MoveNext();
                }
            }

            functionReturnValue = itemEnumerator.Current.Key == itemId;
            return functionReturnValue;
        }
    }
}
