/*
 * Answers the shell's status queries for the multi-view editor's commands, and upper-cases SQL
 * text outside its literals and comments. QueryStatus tries a series of answerers and stops at the
 * first that claims the command. The answerers are clipboard commands sent to the focused control,
 * F1 help, the focus-code-view commands, the package's designer commands, a focused code view and,
 * last, the design view. SetState writes the flags of the first queried command only.
 */
using System;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.GUI.Designers
{
  public sealed partial class MultiViewEditor
  {
    #region IOleCommandTarget Members

    /// <summary>
    /// Answers the state of the commands Exec takes, in the same order Exec routes them. The
    /// package's designer commands are enabled and shown while this designer has the toolbar item
    /// they click, and then answered by the package, which runs them.
    /// </summary>
    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
      Control focus;
      CodeView codeView;
      bool visible;
      bool enabled;
      IOleCommandTarget designViewCommandTarget;

      if (pguidCmdGroup.Equals(Microsoft.VisualStudio.VSConstants.GUID_VSStandardCommandSet97))
      {
        switch (prgCmds[0].cmdID)
        {
          case (uint)VSConstants.VSStd97CmdID.Copy:
          case (uint)VSConstants.VSStd97CmdID.Cut:
          case (uint)VSConstants.VSStd97CmdID.Paste:
            // User32.GetFocus searches the open forms for a focused control and returns zero when
            // none has the focus.
            IntPtr focused = User32.GetFocus();
            focus = Control.FromChildHandle(focused);
            if (focus is IOleCommandTarget)
              return ((IOleCommandTarget)focus).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
            // The command stays visible and is enabled only while some control has the focus.
            return SetState(prgCmds, focused != IntPtr.Zero, true);
          case (uint)VSConstants.VSStd97CmdID.F1Help:
            // Without a non-empty keyword, F1 Help falls through to the later checks.
            if (this.m_currentView != null && this.m_currentView.F1HelpKeyword != null && this.m_currentView.F1HelpKeyword != "")
              return SetState(prgCmds, true, true);
            break;
          default:
            break;
        }
      }
      else if (guidCmdGroup2K(pguidCmdGroup) && (prgCmds[0].cmdID == cmdidFocusCodeView || prgCmds[0].cmdID == cmdidFocusCodeViewAlt))
      {
        // Both 2K focus commands are always shown, and enabled only when a code view exists.
        return SetState(prgCmds, GetCodeView() != null, true);
      }

      // This runs before the code view and design view are asked, so neither can answer a designer
      // command first.
      if (QueryDesignerCommand(pguidCmdGroup, prgCmds[0].cmdID))
        return (int)Constants.OLECMDERR_E_NOTSUPPORTED;

      codeView = m_codeView;
      // A hidden or unfocused code view leaves the query to the design view.
      if (codeView != null && codeView.Visible && codeView.HasFocus)
      {
        if (pguidCmdGroup == GUID_VSStandardCommandSet97)
        {
          switch (prgCmds[0].cmdID)
          {
            case cmdidConvertSelection:
            case cmdidCheckSyntax:
              return SetState(prgCmds, true, true);
            case cmdidStepInto:
              // SetState takes enabled before visible, the reverse of the order of the out
              // parameters.
              CanStepInto(out visible, out enabled);
              return SetState(prgCmds, enabled, visible);
            case cmdidExecute:
              CanExecute(out visible, out enabled);
              return SetState(prgCmds, enabled, visible);
            default:
              break;
          }
        }
        // Every other command goes to the code view itself as a command target.
        return ((IOleCommandTarget)codeView).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
      }

      // When the design view is not a command target, nothing here supports the command.
      designViewCommandTarget = this.designView as IOleCommandTarget;
      if (designViewCommandTarget == null)
        return (int)Constants.OLECMDERR_E_NOTSUPPORTED;
      return designViewCommandTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
    }

    private static bool guidCmdGroup2K(Guid group)
    {
      return group.Equals(Microsoft.VisualStudio.VSConstants.VSStd2K);
    }

    /// <summary>
    /// Only prgCmds[0] is written. For example, enabled=false and visible=false yield
    /// SUPPORTED|INVISIBLE.
    /// </summary>
    private static int SetState(OLECMD[] prgCmds, bool enabled, bool visible)
    {
      // Plain assignment drops whatever flags the caller had set in the entry.
      prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
      if (enabled)
        prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
      if (!visible)
        prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// A designer command is one the package registered with a label (OnMenuCommandClick reads it):
    /// "generated script" follows the designer's SHOW_SQL state, any other label the toolbar item
    /// whose tooltip it equals. The state is set on the package's command; false for any other
    /// command.
    /// </summary>
    private bool QueryDesignerCommand(Guid group, uint cmdID)
    {
      IMenuCommandService mcs;
      OleMenuCommand command;
      string label;
      bool visible = false;
      bool enabled = false;

      if (MireRio.Instance == null || this.designer == null)
        return false;
      mcs = MireRio.Instance.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
      if (mcs == null)
        return false;
      // Commands the package did not register, or registered without a label, are not designer
      // commands.
      command = mcs.FindCommand(new CommandID(group, (int)cmdID)) as OleMenuCommand;
      if (command == null || command.ParametersDescription == null)
        return false;

      // Ampersands are removed from both the label and the tooltip, so "&Run" matches the tooltip
      // "Ru&n".
      label = command.ParametersDescription.Replace("&", "");
      if (label == CNLS.loadString("DES_GENERATED_SCRIPT"))
      {
        visible = this.designer.IsCommandValid(FenveRaManager.FenveRaCommonEnum.SHOW_SQL);
        // Enabling also needs the toolbar's show-script item to exist.
        enabled = visible && FenveRaToolBarImp.m_showScript != null && this.designer.IsCommandEnabled(FenveRaManager.FenveRaCommonEnum.SHOW_SQL);
      }
      else if (this.designer.ListOfToolBarItems != null)
      {
        // The first matching tooltip decides the state. With no match, both values stay false.
        foreach (FenveRaToolBarItem item in this.designer.ListOfToolBarItems)
        {
          if (item.ToolBarItemToolTip != null && item.ToolBarItemToolTip.Replace("&", "") == label)
          {
            visible = item.Visible;
            enabled = item.Visible && item.Enabled;
            break;
          }
        }
      }
      // True is returned even when nothing matched, so the command is still claimed here, hidden
      // and disabled.
      command.Visible = visible;
      command.Enabled = enabled;
      return true;
    }

    #endregion

    /// <summary>
    /// Converts SQL to upper case the way the server folds ordinary identifiers, leaving quoted
    /// strings, delimited identifiers and -- comments as they are.
    /// </summary>
    private string TransformText(string text)
    {
      if (text == null)
        return null;
      StringBuilder converted = new StringBuilder(text.Length);
      // '\0' means outside any quotes; otherwise this holds the opening quote, so a ' inside "..."
      // does not end it.
      char quote = '\0';
      bool comment = false;
      for (int i = 0; i < text.Length; i++)
      {
        char c = text[i];
        // The newline is copied unchanged and ends the comment.
        if (comment)
          comment = c != '\n';
        else if (quote != '\0')
        {
          // A doubled quote, as in 'it''s', closes and reopens the string, so its content still
          // stays unchanged.
          if (c == quote)
            quote = '\0';
        }
        else if (c == '\'' || c == '"')
          quote = c;
        else if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
          comment = true;
        else
          c = char.ToUpperInvariant(c);
        // Every character is appended, so the result is as long as the input.
        converted.Append(c);
      }
      return converted.ToString();
    }
  }
}
