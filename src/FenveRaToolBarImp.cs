/*
 * Manages buttons on a shared IDE toolbar and switches the IDE's own Save commands on and off. The
 * static side finds or creates the toolbar once, through EnsureMenuBar calling initializeToolbar,
 * and keeps it in MenuBar. createToolbarButton needs MenuBar before it can add anything, and
 * EnsureMenuBar also builds a fresh show-script item in m_showScript. Each instance owns one
 * button: Create adds it through createToolbarButton and routes its clicks to the OnClick event,
 * and the Set methods and DeleteButton then act on that button. Other static helpers enable or
 * show the show-script item, and walk the IDE's menus and Standard bar by caption to read or set
 * the Save commands' state.
 */
using System; 
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.CommandBars; 
using System.Runtime.InteropServices; 
using Microsoft.VisualStudio.Shell;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Utilities.Common;
using System.Collections.Generic;
 

namespace IBM.Data.Tools.GUI.Designers
{ 
    /// <summary>
    /// The fixed GUID gives the class a stable COM identity.
    /// </summary>
    [GuidAttribute("2B593E55-8D84-454d-AA3D-983EAEA53198")] 
    public class FenveRaToolBarImp
    {
        #region Internal delegates

        /// <summary>
        /// Takes no arguments, so subscribers learn only that the button was clicked, not which
        /// command bar control raised it.
        /// </summary>
        internal delegate void ClickHandler();

        /// <summary>
        /// Holds the combined OnClick subscribers. It stays null until one is added, which is why
        /// OnButtonClick checks it before invoking.
        /// </summary>
        private FenveRaToolBarImp.ClickHandler mMenuClickEventHandler = null;

        internal event ClickHandler OnClick
        {
            add { mMenuClickEventHandler += value; }
            remove { mMenuClickEventHandler -= value; }
        }

        #endregion
       
        #region Internal MemberVariables
        
        /// <summary>
        /// The one IDE button this instance owns. It is null until Create succeeds, and every Set
        /// method and DeleteButton do nothing while it is null.
        /// </summary>
        private CommandBarButton    customButton = null;
        /// <summary>
        /// Core of the item's parent designer, taken in Create; it is left null when the item has
        /// no parent designer.
        /// </summary>
        private FenveRaCore   designer = null;        
        private FenveRaToolBarItem         toolBarItem = null;
        #endregion

        #region Public MemberVariables
        /// <summary>
        /// Replaced by a new item on every EnsureMenuBar call, so a reference taken before a later
        /// call still points at the older item. It is null until the first call, and the enable
        /// helpers ignore it while null.
        /// </summary>
        public static FenveRaToolBarItem m_showScript = null; 
        #endregion

        #region Interal Static MemberVariables
        /// <summary>
        /// Shared by all instances as the toolbar every button is added to. Null means the toolbar
        /// was not yet found or created, or that EnsureMenuBar failed.
        /// </summary>
        internal static CommandBar MenuBar = null;
        internal static CommandBarControl MenuControl = null;
        internal static CommandBarButton   MenuButton = null;
        #endregion




        #region Static Methods

        /// <summary>
        /// Finds the designers' toolbar among the IDE's command bars, adding it when it is not
        /// there, and shows it; the buttons of the toolbar items go on it.
        /// </summary>
        private static void initializeToolbar()
        {
            // Prefers the controller's DTE and falls back on MireRio's; with neither, the toolbar
            // stays unset.
            EnvDTE._DTE dte = DesignerWindowController.Dte;
            if (dte == null && MireRio.Instance != null)
                dte = MireRio.Instance.Dte;
            if (dte == null)
                return;

            CommandBars commandBars = dte.CommandBars as CommandBars;
            // Scans every bar, so if several carry the name, the last one scanned wins.
            foreach (CommandBar bar in commandBars)
            {
                if (bar != null && bar.Name == DesignerToolBarName)
                    MenuBar = bar;
            }
            if (MenuBar == null)
                MenuBar = commandBars.Add(DesignerToolBarName, MsoBarPosition.msoBarTop, false, true);
            if (MenuBar != null)
                MenuBar.Visible = true;
        }

        /// <summary>
        /// Used both to look the toolbar up and to create it. If this is changed, an existing bar
        /// with the old name is not found and a new one is added.
        /// </summary>
        internal const string DesignerToolBarName = "Designer Toolbar";

        #region disableAllBuiltInToolBarItems


        /// <summary>
        /// Hides as well as disables the show-script item; it does nothing until EnsureMenuBar has
        /// created that item.
        /// </summary>
        public static void DisableAllBuiltInToolBarItems()
        {
            enableTooBarItem(false, false, m_showScript, null);
        }


        #endregion

        #region enable save as menu
        public static void EnableSaveAsMenu(bool b)
        {
        }

        /// <summary>
        /// Reports whether the first Save or Save As command found in the IDE menus is enabled. It
        /// returns true when there is no DTE, when no caption matches, or when the search fails
        /// before a match, because isEnabled starts true and every exception is swallowed.
        /// </summary>
        public static bool SaveMenuState()
        {
            bool isEnabled = true;
            int idxSave = 0;

            //ide_save = Save
            //ide_saveas2 = Save objectname As...

            EnvDTE._DTE dte = DesignerWindowController.Dte;
            if (dte == null)
                dte = MireRio.Instance.Dte;

            if (dte == null)
                return isEnabled;

            try
            {
                CommandBars commandBars = dte.CommandBars as CommandBars;
                EnvDTE.Globals IDEGlobals = dte.Globals;

                try
                {
                    // The outer loop only repeats the search: once idxSave reaches 1 in the first
                    // pass, later passes break at once.
                    foreach (CommandBar activeMenuBar in commandBars)
                    {
                        if (activeMenuBar == null)
                        {
                            continue;
                        }

                        CommandBar menuBar = commandBars["Menubar"];
                        CommandBar standardBar = commandBars["Standard"];
                        standardBar.Controls.GetEnumerator();
                        IEnumerator ienumControl = menuBar.Controls.GetEnumerator();

                        while (ienumControl.MoveNext()) //travrse the commandbar for our command
                        {
                            if (idxSave == 1)
                                break;

                            CommandBarControl commandBarControl = (CommandBarControl)ienumControl.Current;
                            // Reads the CommandBar property by late binding, so each top-level
                            // menu entry (File, Edit, View...) yields the bar that holds its
                            // items.
                            CommandBar commandBar = (CommandBar)commandBarControl.GetType().InvokeMember("CommandBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, commandBarControl, null);
                            IEnumerator ienumControl2 = commandBar.Controls.GetEnumerator();

                            while (ienumControl2.MoveNext()) //file, edit, view...
                            {
                                CommandBarControl barControl = (CommandBarControl)ienumControl2.Current;
                                string caption = (string)barControl.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, barControl, null);

                                if (idxSave == 1)
                                    break;

                                // Captions are compared exactly with the localized strings, so a
                                // caption that differs in case or in its mnemonic marker does not
                                // match.
                                if (caption.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("IDE_SAVE")) ||
                                    caption.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("IDE_SAVEAS2")))
                                {
                                    // idxSave is 0 until the first matching caption and 1 after
                                    // it, and both loops test it, so only that first match counts.
                                    // If File lists Save before Save As, Save's state is returned
                                    // and Save As is never read.
                                    idxSave++;
                                    CommandBarButton saveAsButton = barControl as CommandBarButton;
                                    // A matching control that is not a CommandBarButton gives null
                                    // here; the resulting exception is caught and isEnabled, still
                                    // true, is returned.
                                    isEnabled = saveAsButton.Enabled;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                return isEnabled;
            }
            catch (Exception)
            {
                return isEnabled;
            }
        }
        #endregion

        #region disableSave

        /// <summary>
        /// Sets the first Save or Save As menu command, and the Standard bar control captioned
        /// IDE_SAVE_BAR, to enabled b, using the same search as SaveMenuState. Failures are
        /// swallowed, so the menu command may change while the toolbar control does not.
        /// </summary>
        public static void DisableSave(bool b)
        {
            //ide_save = Save
            //ide_saveas2 = Save objectname As...

            int idxSave = 0;

            EnvDTE._DTE dte = DesignerWindowController.Dte;
            if (dte == null)
                dte = MireRio.Instance.Dte;

            if (dte == null)
                return;

            try
            {
                CommandBars commandBars = dte.CommandBars as CommandBars;
                EnvDTE.Globals IDEGlobals = dte.Globals;

                try
                {
                    // After the first pass the menu search is skipped because idxSave is 1, so
                    // each further pass only rescans the Standard bar.
                    foreach (CommandBar activeMenuBar in commandBars)
                    {
                        if (activeMenuBar == null)
                        {
                            continue;
                        }

                        CommandBar menuBar = commandBars["Menubar"];
                        CommandBar standardBar = commandBars["Standard"];
                        standardBar.Controls.GetEnumerator();
                        IEnumerator ienumControl = menuBar.Controls.GetEnumerator();

                        while (ienumControl.MoveNext()) //travrse the commandbar for our command
                        {
                            if (idxSave == 1)
                                break;

                            CommandBarControl commandBarControl = (CommandBarControl)ienumControl.Current;
                            CommandBar commandBar = (CommandBar)commandBarControl.GetType().InvokeMember("CommandBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, commandBarControl, null);
                            IEnumerator ienumControl2 = commandBar.Controls.GetEnumerator();

                            while (ienumControl2.MoveNext()) //file, edit, view...
                            {
                                CommandBarControl barControl = (CommandBarControl)ienumControl2.Current;
                                string caption = (string)barControl.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty, null, barControl, null);

                                if (idxSave == 1)
                                    break;

                                if (caption.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("IDE_SAVE")) ||
                                    caption.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("IDE_SAVEAS2")))
                                {
                                    idxSave++;
                                    CommandBarButton saveAsButton = barControl as CommandBarButton;
                                    saveAsButton.Enabled = b;
                                }
                            }
                        }

                        // Starts at index 1 because Office command bar Controls collections are
                        // 1-based, so the last control is at Count.
                        for (int idxBar = 1; idxBar <= commandBars["Standard"].Controls.Count; idxBar++)
                        {
                            if (commandBars["Standard"].Controls[idxBar].Caption.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("IDE_SAVE_BAR")))
                            {
                                commandBars["Standard"].Controls[idxBar].Enabled = b;
                                // Leaves the whole method, outer foreach included, at the first
                                // matching Standard bar control.
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }


                return;
            }
            catch (Exception)
            {
                return;
            }
        }

        

        #endregion

        #region enableAllBuiltInToolBarItems   


        /// <summary>
        /// Applies b to both enabled and visible state, so true shows an enabled item and false
        /// hides a disabled one.
        /// </summary>
        public static void EnableAllBuiltInToolBarItems(bool b)
        {
            enableTooBarItem(b, b, m_showScript,  null);
        } 


        #endregion


        #region enableTooBarItem

        /// <summary>
        /// With a null item nothing happens, not even attaching the designer. A non-null designer
        /// is attached before the flags are set; with a null designer no attachment is made.
        /// </summary>
        public static void enableTooBarItem(bool enable, bool visible, FenveRaToolBarItem item, FenveRa designer)
        {          
            if (item == null)
                return;                     
            if (designer != null)
            {
                item.AttachToDesigner(designer);
            }

            item.Enabled = enable;
            item.Visible = visible;
        }

        #endregion
       #endregion

        #region tool bar controls   


        internal static void UpdateShowScriptItem(FenveRa designer)
        {
            if (designer == null) return;
            // Enabled state follows IsCommandEnabled and visibility follows IsCommandValid for
            // SHOW_SQL, so a command that is valid but not usable yet shows greyed out.
            enableTooBarItem(designer.IsCommandEnabled(FenveRaManager.FenveRaCommonEnum.SHOW_SQL),
                             designer.IsCommandValid(FenveRaManager.FenveRaCommonEnum.SHOW_SQL), m_showScript, designer);
        }



        /// <summary>
        /// Creates the toolbar only on first use but builds a new show-script item on every call.
        /// On failure the message is shown and MenuBar is cleared, so the next call tries again to
        /// find or create the toolbar; the result is null then, or when no DTE was available.
        /// </summary>
        internal static CommandBar EnsureMenuBar()
        {
            try
            {
                if (MenuBar == null)
                {
                    initializeToolbar();
                }

                m_showScript = new IBMVSShowScriptToolBarItem(); 
            }
            catch (Exception exc)
            {

                System.Windows.Forms.MessageBox.Show(exc.Message);
                MenuBar = null;
            }

            return MenuBar;
        }


        /// <summary>
        /// Returns null when there is no controller DTE, when there is no toolbar yet
        /// (EnsureMenuBar must run first), or when adding fails, so callers must cope with a null
        /// button.
        /// </summary>
        private static CommandBarButton createToolbarButton(string caption, System.Drawing.Image img,
           _CommandBarButtonEvents_ClickEventHandler hookFunc, MsoControlType controlType)
        {
            if (DesignerWindowController.Dte == null)
                return null;

            if (MenuBar == null)
                return null;

            // A null image falls back to the designer view image.
            if (img == null)
                img = DesignerGraphics.GetDesignerViewImage();

            CommandBar tb = MenuBar;
            object missing = System.Reflection.Missing.Value;
            try
            {
                // The optional arguments passed as Missing.Value keep their defaults.
                CommandBarButton button = (CommandBarButton)tb.Controls.Add(controlType, missing, missing, missing, missing);
                button.Caption = caption;


                if (img != null)
                {
                    // PasteFace takes the button face from the clipboard, so the image is copied
                    // there first, replacing what the clipboard held.
                    System.Windows.Forms.Clipboard.SetDataObject(img, true);
                }

                button.PasteFace();
                button.Visible = true;
                button.Enabled = true;
                button.Click += hookFunc;
                return button;
            }
            catch (Exception exc)
            {

                System.Windows.Forms.MessageBox.Show(exc.Message);
                return null;
            }
        }

        #endregion


        #region methods
        private void OnTestClick(CommandBarButton ctrl, ref bool CancelDefault)
        {
            System.Windows.Forms.MessageBox.Show("Test");
        }

        /// <summary>
        /// Invokes every OnClick subscriber; with none, a click does nothing.
        /// </summary>
        private void OnButtonClick(CommandBarButton ctrl, ref bool CancelDefault)
        {
            if (mMenuClickEventHandler != null)
                mMenuClickEventHandler();
        }

        /// <summary>
        /// Puts the item's button on the designers' toolbar, showing the item's label, image,
        /// tooltip and state; a click on it raises OnClick.
        /// </summary>
        internal void Create(FenveRaToolBarItem item)
        {
            toolBarItem = item;
            if (item.ParentDesigner != null)
                designer = item.ParentDesigner.core;
            // If no button is created, the three setters below do nothing and the item stays
            // without a button.
            customButton = createToolbarButton(item.ToolBarItemLabel, item.ToolBarItemImage,
                new _CommandBarButtonEvents_ClickEventHandler(OnButtonClick), MsoControlType.msoControlButton);
            // These run after creation because the setters act only on an existing customButton.
            SetTooltipText(item.ToolBarItemToolTip);
            SetButtonEnabled(item.Enabled);
            SetButtonVisible(item.Visible);
        }

        internal void SetTooltipText(string text)
        {
            try
            {
                if (customButton != null)
                {

                    customButton.TooltipText = text;
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Removes the button from the toolbar. Errors are ignored, and customButton keeps its
        /// reference afterwards.
        /// </summary>
        internal void DeleteButton()
        {
            try
            {
                if (customButton != null)
                {
                    customButton.Delete(null);

                }
            }
            catch (Exception)
            {
            }
            finally { }
        }

        /// <summary>
        /// Finds the first button, across the designer's temporary toolbars, whose linked command
        /// bar caption matches with &amp; markers ignored, and sets it to enabled. It does the same
        /// for that command bar button and any menu button. Each button's Tag must be an object
        /// array holding the toolbar command button at 0 and the menu button at 1, and buttons
        /// without such a Tag are skipped. For example, "&amp;Run" and "Ru&amp;n" both become "Run"
        /// and match.
        /// </summary>
        public static void TempToolbarEnabled(FenveRa des, string caption, bool enabled)
        {
            caption = caption.Replace("&", "");

            foreach (System.Windows.Forms.ToolBar tb in des.ListOfTemporaryToolBars)
            {
                for (int i = 0; i < tb.Buttons.Count; i++)
                {
                    object[] refButtons = tb.Buttons[i].Tag as object[];
                    if (refButtons == null)
                        continue;

                    CommandBarButton toolbarButton = refButtons[0] as CommandBarButton;
                    CommandBarButton menuButton = refButtons[1] as CommandBarButton;
                    System.Windows.Forms.ToolBarButton tbb = tb.Buttons[i];

                    if (toolbarButton.Caption.Replace("&", "").Equals(caption))
                    {
                        tbb.Enabled = enabled;
                        toolbarButton.Enabled = enabled;
                        // A designer without a designer menu has no second button.
                        if (menuButton != null)
                            menuButton.Enabled = enabled;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// COM errors while setting the state are ignored, so the button may keep its old state.
        /// </summary>
        internal void SetButtonEnabled(bool enabled)
        {
            try
            {
                if (customButton != null)
                {

                    customButton.Enabled = enabled;
                }
            }
            catch (Exception)
            {
            }
            finally { }
        }

        /// <summary>
        /// As with SetButtonEnabled, errors are ignored and the button may keep its old visibility.
        /// </summary>
        internal void SetButtonVisible(bool visible)
        {
            try
            {
                if (customButton != null)
                {

                    customButton.Visible = visible;
                }
            }
            catch (Exception)
            {
            }
            finally {}
        }
        #endregion 

    }
}
