using System;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// The code generator a widget manager hands its model to: Initialize binds it to the manager,
	/// and GenerateCode asks the designer that owns the manager for the statement of the mode.
	/// </summary>
	public class IBMVSCodeGenerator
	{
		public enum CodeGeneratorMode
		{
			CREATE,
			ALWAYS_CREATE,
			ALTER,
			DROP,
			AUTOMATIC
		}

		private IBMVSWidgetManager manager;
		private CodeGeneratorMode mode = CodeGeneratorMode.CREATE;

		public virtual CodeGeneratorMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public virtual void Initialize(IBMVSWidgetManager manager)
		{
			this.manager = manager;
			this.mode = manager.Mode;
		}

		/// <summary>
		/// Walks up from the manager to the designer core that holds it and lets that designer
		/// generate in this generator's mode; null when the manager belongs to no designer.
		/// </summary>
		public virtual string GenerateCode()
		{
			IBMVSWidgetManager owner = manager;
			while (owner != null && !(owner is FenveRaCore && ((FenveRaCore)owner).ParentDesigner != null))
				owner = owner.UIManager;
			if (owner == null)
				return null;

			FenveRa designer = ((FenveRaCore)owner).ParentDesigner;
			if (designer.Mode != mode)
				designer.Mode = mode;
			return designer.GenerateCode();
		}
	}
}
