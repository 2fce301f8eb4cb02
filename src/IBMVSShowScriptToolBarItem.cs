/*
 * Defines the toolbar button that shows the active designer's script. Its parameterless
 * constructor takes the image from DesignerGraphics and the label and tooltip from CNLS resource
 * strings, through the overridden initializer. A click calls ShowScript on
 * FenveRaManager.CurrentActiveDesigner when that designer is an IBMVSScriptDesigner.
 */
using System;
							using System.Runtime.InteropServices;
							using IBM.Data.Tools.Utilities.Common;

							namespace IBM.Data.Tools.GUI.Designers
							{
								[Guid("7362FF68-6DC7-4667-8022-5F046541FB0E")]
								public class IBMVSShowScriptToolBarItem: FenveRaToolBarItem
								{
									public IBMVSShowScriptToolBarItem():base()
									{
									}

									public IBMVSShowScriptToolBarItem(System.Drawing.Image toolbarItemImage, string toolBarItemLabel, string itemToolTip, FenveRa parentDesigner)
										: base(toolbarItemImage, toolBarItemLabel, itemToolTip, parentDesigner)
									{
									}

									protected override void InitializeToolBarItemCosmeticProperties()
									{
										this.ToolBarItemImage = DesignerGraphics.GetScriptShowImage();
										this.ToolBarItemLabel = CNLS.loadString("TOOLBAR_SHOW_SCRIPT_CMD");
										this.ToolBarItemToolTip = CNLS.loadString("TOOLBAR_SHOW_TOOL_TIP");
									}
									protected override void OnClick(IBMVSToolBarItemEventArgs args)
									{
										// The designer is read when the click happens, not taken
										// from args.ParentDesigner. If the active designer is any
										// other type, or null, the click does nothing.
										IBMVSScriptDesigner designer = FenveRaManager.CurrentActiveDesigner as IBMVSScriptDesigner;

										if (designer != null)
										{
											designer.ShowScript();
										}
									}
								}
							}
