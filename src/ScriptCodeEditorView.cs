using System;
using System.Collections; 
using System.Runtime.InteropServices;
 
namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// This class is used for SQL Editor, it will have a set of code editor which can pop up
	/// when needed, the method to access the code editors are GetCodeEditor(string name).  
	/// </summary> 
	//	Do not change this guid!!!
	[GuidAttribute("5B6EA8D8-0F8B-4550-827B-80CDBF422990")]
	public class ScriptCodeEditorView: FenveRaView
	{
		/// <summary>
		/// This variable keeps track of all the code editor inside the an SQL editor
		/// </summary>
		public Hashtable ListOfTextCodeEditor = new Hashtable();

		public ScriptCodeEditorView()
		{
		}

		/// <summary>
		/// This method is used for showing the code editors on the SQL Editor. 
		/// </summary>
		/// <param name="name"></param>
		public CodeView GetCodeEditor(string name)
		{
			// An unknown name returns null rather than throwing; a stored entry that is not a
			// CodeView also comes back as null.
			if(this.ListOfTextCodeEditor.Contains(name))
				return this.ListOfTextCodeEditor[name] as CodeView;
			return null;
		}

		protected override void ParentDesignerNotify()
		{
			// Script views mark the designer as initialized only after AttachToDesigner has run
			// Initialize on them.
			this.ParentDesigner.isInitialized = true;
		}
		public override String F1HelpKeyword
		{
			get
			{
				return base.F1HelpKeyword;
			}
			set
			{
				// The base value is stored first, so the getter returns the new keyword even if an
				// editor throws below.
				base.F1HelpKeyword = value;
				foreach (object obj in ListOfTextCodeEditor.Values)
				{
					if (obj == null)
						continue;

					try
					{
						CodeView cv = obj as CodeView;
						if (cv != null)
						{
							cv.SetF1HelpKeyword(value);
						}
					}
					catch
					{
						// a failing editor must not keep the others from getting the keyword
					}
				}
			}
		}

	}	
}
