// Stand-in for the IDE's managed package base (Microsoft.VisualStudio.Shell.Package): siting (IVsPackage.SetSite -> Initialize), the package's service container, editor factory registration, tool windows, COM object creation through the IDE.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IServiceProvider = System.IServiceProvider;

namespace Microsoft.VisualStudio.Shell
{
	public abstract class Package : IVsPackage, IServiceContainer, IOleServiceProvider, IOleCommandTarget
	{
		private static IOleServiceProvider globalProvider;

		private IOleServiceProvider site;
		private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
		private readonly Dictionary<Type, uint> profferCookies = new Dictionary<Type, uint>();
		private readonly Dictionary<IVsEditorFactory, uint> editorFactoryCookies = new Dictionary<IVsEditorFactory, uint>();
		private readonly Dictionary<KeyValuePair<Type, int>, ToolWindowPane> toolWindows = new Dictionary<KeyValuePair<Type, int>, ToolWindowPane>();
		private OleMenuCommandService menuCommandService;

		protected Package()
		{
		}

		protected virtual void Initialize()
		{
		}

		public static object GetGlobalService(Type serviceType)
		{
			return ServiceProvider.QueryService(globalProvider, serviceType);
		}

		protected virtual object GetService(Type serviceType)
		{
			if (serviceType == null)
				return null;
			if (serviceType == typeof(IServiceContainer) || serviceType == typeof(Package) || serviceType == GetType())
				return this;
			object value;
			lock (services)
			{
				if (!services.TryGetValue(serviceType, out value) && serviceType == typeof(IMenuCommandService))
				{
					if (menuCommandService == null)
						menuCommandService = new OleMenuCommandService(this);
					value = menuCommandService;
				}
			}
			ServiceCreatorCallback creator = value as ServiceCreatorCallback;
			if (creator != null)
			{
				value = creator(this, serviceType);
				// The created service replaces its callback, as the framework keeps the first instance.
				lock (services)
					services[serviceType] = value;
			}
			if (value == null)
				value = ServiceProvider.QueryService(site, serviceType);
			return value;
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			return GetService(serviceType);
		}

		protected void RegisterEditorFactory(IVsEditorFactory factory)
		{
			IVsRegisterEditors registerEditors = GetService(typeof(SVsRegisterEditors)) as IVsRegisterEditors;
			if (registerEditors == null)
				throw new InvalidOperationException("The IDE does not offer SVsRegisterEditors.");
			Guid editor = factory.GetType().GUID;
			uint cookie;
			ErrorHandler.ThrowOnFailure(registerEditors.RegisterEditor(ref editor, factory, out cookie));
			editorFactoryCookies[factory] = cookie;
		}

		public ToolWindowPane FindToolWindow(Type toolWindowType, int id, bool create)
		{
			ToolWindowPane pane;
			KeyValuePair<Type, int> key = new KeyValuePair<Type, int>(toolWindowType, id);
			if (toolWindows.TryGetValue(key, out pane) || !create)
				return pane;

			pane = (ToolWindowPane)Activator.CreateInstance(toolWindowType);
			if (pane.Provider == null)
				pane.Provider = this;
			IVsUIShell uiShell = (IVsUIShell)GetService(typeof(SVsUIShell));
			Guid empty = Guid.Empty;
			Guid persistenceSlot = toolWindowType.GUID;
			int[] position = new int[1];
			IVsWindowFrame frame;
			ErrorHandler.ThrowOnFailure(uiShell.CreateToolWindow((uint)__VSCREATETOOLWIN.CTW_fInitNew, (uint)id, pane,
				ref empty, ref persistenceSlot, ref empty, null, pane.Caption, position, out frame));
			pane.Frame = frame;
			toolWindows[key] = pane;
			pane.OnToolWindowCreated();
			return pane;
		}

		public object CreateInstance(ref Guid clsid, ref Guid iid, Type type)
		{
			ILocalRegistry localRegistry = (ILocalRegistry)GetService(typeof(SLocalRegistry));
			IntPtr unk;
			ErrorHandler.ThrowOnFailure(localRegistry.CreateInstance(clsid, null, ref iid, 1 /* CLSCTX_INPROC_SERVER */, out unk));
			try
			{
				return Marshal.GetObjectForIUnknown(unk);
			}
			finally
			{
				Marshal.Release(unk);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			IVsRegisterEditors registerEditors = GetService(typeof(SVsRegisterEditors)) as IVsRegisterEditors;
			foreach (KeyValuePair<IVsEditorFactory, uint> factory in editorFactoryCookies)
			{
				if (registerEditors != null)
					registerEditors.UnregisterEditor(factory.Value);
				factory.Key.Close();
			}
			editorFactoryCookies.Clear();
			IProfferService proffer = GetService(typeof(SProfferService)) as IProfferService;
			foreach (uint cookie in profferCookies.Values)
				if (proffer != null)
					proffer.RevokeService(cookie);
			profferCookies.Clear();
			foreach (ToolWindowPane pane in toolWindows.Values)
			{
				IVsWindowFrame frame = pane.Frame as IVsWindowFrame;
				if (frame != null)
					frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
			}
			toolWindows.Clear();
			lock (services)
				services.Clear();
			if (menuCommandService != null)
				menuCommandService.Dispose();
			menuCommandService = null;
			if (globalProvider == site)
				globalProvider = null;
			site = null;
		}

		void IServiceContainer.AddService(Type serviceType, object serviceInstance)
		{
			((IServiceContainer)this).AddService(serviceType, serviceInstance, false);
		}

		void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
		{
			AddServiceEntry(serviceType, serviceInstance, promote);
		}

		void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
		{
			((IServiceContainer)this).AddService(serviceType, callback, false);
		}

		void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
		{
			AddServiceEntry(serviceType, callback, promote);
		}

		void IServiceContainer.RemoveService(Type serviceType)
		{
			((IServiceContainer)this).RemoveService(serviceType, false);
		}

		void IServiceContainer.RemoveService(Type serviceType, bool promote)
		{
			lock (services)
				services.Remove(serviceType);
			uint cookie;
			if (promote && profferCookies.TryGetValue(serviceType, out cookie))
			{
				IProfferService proffer = GetService(typeof(SProfferService)) as IProfferService;
				if (proffer != null)
					proffer.RevokeService(cookie);
				profferCookies.Remove(serviceType);
			}
		}

		// A promoted service is proffered to the IDE, so that other packages get it from the IDE by its GUID.
		private void AddServiceEntry(Type serviceType, object entry, bool promote)
		{
			if (serviceType == null)
				throw new ArgumentNullException("serviceType");
			lock (services)
			{
				if (services.ContainsKey(serviceType))
					throw new ArgumentException("The service " + serviceType.FullName + " already exists in the service container.");
				services[serviceType] = entry;
			}
			if (promote && site != null)
			{
				IProfferService proffer = (IProfferService)GetService(typeof(SProfferService));
				Guid service = serviceType.GUID;
				uint cookie;
				ErrorHandler.ThrowOnFailure(proffer.ProfferService(ref service, this, out cookie));
				profferCookies[serviceType] = cookie;
			}
		}

		/// <summary>
		/// riid is not honored: the service's IUnknown comes back for any interface asked, where
		/// the MPF Package, like any COM service provider, returns the requested interface.
		/// </summary>
		int IOleServiceProvider.QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
		{
			ppvObject = IntPtr.Zero;
			Type serviceType = null;
			lock (services)
				foreach (Type type in services.Keys)
					if (type.GUID == guidService)
						serviceType = type;
			object service = serviceType == null ? null : GetService(serviceType);
			if (service == null)
				return VSConstants.E_NOINTERFACE;
			ppvObject = Marshal.GetIUnknownForObject(service);
			return VSConstants.S_OK;
		}

		// The IDE routes its menu and toolbar commands to the package through its menu command service.
		int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			IOleCommandTarget target = GetService(typeof(IMenuCommandService)) as IOleCommandTarget;
			return target == null ? (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED : target.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		}

		int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			IOleCommandTarget target = GetService(typeof(IMenuCommandService)) as IOleCommandTarget;
			return target == null ? (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED : target.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}

		int IVsPackage.SetSite(IOleServiceProvider psp)
		{
			if (psp == null)
			{
				Dispose(true);
				return VSConstants.S_OK;
			}
			site = psp;
			globalProvider = psp;
			Initialize();
			return VSConstants.S_OK;
		}

		int IVsPackage.QueryClose(out int pfCanClose)
		{
			pfCanClose = 1;
			return VSConstants.S_OK;
		}

		int IVsPackage.Close()
		{
			Dispose(true);
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Always E_NOTIMPL in this stub; the MPF Package returns the automation object of the
		/// options page named by pszPropName.
		/// </summary>
		int IVsPackage.GetAutomationObject(string pszPropName, out object ppDisp)
		{
			ppDisp = null;
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// E_NOTIMPL here; the MPF Package creates the tool window its attributes register for that
		/// persistence slot, so the IDE cannot restore such a window through this call.
		/// </summary>
		int IVsPackage.CreateTool(ref Guid rguidPersistenceSlot)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsPackage.ResetDefaults(uint grfFlags)
		{
			return VSConstants.E_NOTIMPL;
		}

		/// <summary>
		/// E_NOTIMPL here; the MPF Package fills ppage with the options page it registers for
		/// rguidPage.
		/// </summary>
		int IVsPackage.GetPropertyPage(ref Guid rguidPage, VSPROPSHEETPAGE[] ppage)
		{
			return VSConstants.E_NOTIMPL;
		}
	}
}
