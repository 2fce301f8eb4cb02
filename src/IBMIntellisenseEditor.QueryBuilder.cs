namespace IBM.Data.Tools.GUI.Designers
{
	public partial class IBMIntellisenseEditor
	{
		/// <summary>
		/// Ends the query builder step: the query handed back replaces the selection it was started
		/// from, the active designer's view is repainted and the editor takes the focus again.
		/// </summary>
		private void PaintCurrentActiveDesignnerViewAndAddFocus(string queryText)
		{
			if (queryText != null && queryText.Length > 0)
				db2IntellisenseEditorWidget.Document.Selection.View.SelectedText = queryText;
			FenveRa designer = FenveRaManager.CurrentActiveDesigner;
			if (designer != null && designer.CurrentActiveView != null)
				designer.CurrentActiveView.Refresh();
			db2IntellisenseEditorWidget.Focus();
		}
	}
}
