using System.Collections;
using System.Text;

namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// One signature of a routine of the catalog, for the parameter tip.
	/// </summary>
	public class OverloadMethod
	{
		private string name;
		private string comment;
		private ArrayList parameters = new ArrayList();

		public OverloadMethod(string name, string comment)
		{
			this.name = name;
			this.comment = comment;
		}

		public string Name
		{
			get { return name; }
		}

		public string Comment
		{
			get { return comment; }
		}

		/// <summary>
		/// Adds a parameter in catalog order; mode is IN, OUT, INOUT or empty for function parameters.
		/// </summary>
		public void AddParameter(string mode, string parameterName, string typeName)
		{
			StringBuilder text = new StringBuilder();
			if (mode != null && mode.Length > 0)
				text.Append(mode).Append(' ');
			if (parameterName != null && parameterName.Length > 0)
				text.Append(parameterName).Append(' ');
			text.Append(typeName);
			parameters.Add(text.ToString());
		}

		/// <summary>
		/// The parameters as written in the routine's definition, e.g. "IN ID INTEGER, OUT NAME VARCHAR".
		/// </summary>
		public string GetFormalParmList()
		{
			return string.Join(", ", (string[])parameters.ToArray(typeof(string)));
		}
	}
}
