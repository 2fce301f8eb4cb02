/*
 * Models one designer toolbar button. It keeps the button's image, label, tooltip, enabled and
 * visible state in fields, and pushes each change to a FenveRaToolBarImp once one exists.
 * AttachToDesigner creates that implementation on its first call and routes its click to
 * toolBarItem_Click, which raises OnToolBarItemClick and then the virtual OnClick. Subclasses set
 * their look by overriding InitializeToolBarItemCosmeticProperties, which only the parameterless
 * constructor calls.
 */
using System;
							using System.Drawing;
							using System.Runtime.InteropServices;
							using Microsoft.VisualStudio.Shell;
							using Microsoft.VisualStudio.CommandBars;

							namespace IBM.Data.Tools.GUI.Designers
							{
								[Guid("7F10875C-B2D3-44a6-99AF-53DD730A5488")]
								public class FenveRaToolBarItem
								{
								#region EventHandlerDelegates
								public delegate void ToolBarClickEventHandler(object sender, EventArgs args);
								#endregion

								#region Events

								public event ToolBarClickEventHandler OnToolBarItemClick;

								#endregion Events

								#region Fields
								public Image ToolBarItemImage;
								public string ToolBarItemLabel;
								private string _toolTip;
								public Array ToolBarItemChildren;
								/// <summary>
								/// Stays null until the first AttachToDesigner call. Until then
								/// each property setter only stores its value in the matching
								/// field.
								/// </summary>
								private FenveRaToolBarImp _toolBarItemImp;
								public FenveRa ParentDesigner;

								private bool _isVisible = true;
								private bool _enabled = true;
								#endregion Fields
								public FenveRaToolBarItem()
								{
									InitializeToolBarItemCosmeticProperties();
								}

								/// <summary>
								/// This constructor does not call
								/// InitializeToolBarItemCosmeticProperties, so a subclass's default
								/// image, label and tooltip never overwrite the values passed in
								/// here.
								/// </summary>
								public FenveRaToolBarItem (Image toolbarItemImage, string toolBarItemLabel, string itemToolTip, FenveRa parentDesigner)
								{
									ToolBarItemImage = toolbarItemImage;
									ToolBarItemLabel = toolBarItemLabel;
									ToolBarItemToolTip = itemToolTip;
									ParentDesigner = parentDesigner;
								}

								/// <summary>
								/// Called from the parameterless base constructor, so an override
								/// runs before the derived class's constructor body.
								/// </summary>
								protected virtual void InitializeToolBarItemCosmeticProperties()
								{
									ToolBarItemImage = null; // not specifying the image will tell vs to show the ToolBarText Label
									ToolBarItemLabel = null;
									ToolBarItemToolTip = null;
								}

								/// <summary>
								/// The tool tip to display for the tool bar button.
								/// </summary>
								public string ToolBarItemToolTip
								{
									get {return _toolTip;}
									set
									{
										_toolTip = value;

										if (_toolBarItemImp != null)
										{
											_toolBarItemImp.SetTooltipText(value);
										}
									}
								}

								internal void AttachToDesigner(FenveRa f_parentDesigner)
								{
									// A null designer is ignored: ParentDesigner, the label and
									// the implementation all stay as they were.
									if (f_parentDesigner == null)
									{
										return;
									}
									ParentDesigner = f_parentDesigner;

									// Trim is used only to test for blank text, so a label such as
									// " Run " keeps its spaces, while null, "" or "   " is
									// replaced.
									if (ToolBarItemLabel == null || ToolBarItemLabel.Trim().Length == 0)
									{
										ToolBarItemLabel = " "; // minimun width
									}

									// Only the first attach builds the implementation. A later
									// attach re-shows the existing button through Visible, which
									// also updates its state.
									if (_toolBarItemImp == null)
									{
										_toolBarItemImp = new FenveRaToolBarImp();
										// Wires the implementation's click to toolBarItem_Click,
										// which turns it into this item's event and OnClick call.
										_toolBarItemImp.OnClick += new FenveRaToolBarImp.ClickHandler(toolBarItem_Click);

										_toolBarItemImp.Create(this);
									}
									else
									{
										Visible = true;
									}
								}

								/// <summary>
								/// Finds the command bar named by toolBarName in the DTE's
								/// CommandBars. The DTE comes from DesignerWindowController, or
								/// from MireRio.Instance when that is null. Returns null when there
								/// is no DTE or no bar matches.
								/// </summary>
								private CommandBar GetCommandBar()
								{
									CommandBar localCommandBar = null;
									CommandBar cb = null;
									string toolBarName = "IBM Table Designer";

									EnvDTE._DTE dte = DesignerWindowController.Dte;

									if (dte == null)
									{
										dte = MireRio.Instance.Dte;
									}

									if (dte != null)
									{
										try
										{
											// Get a reference to the Command Bars from the main DTE object
											CommandBars oCommandBars = dte.CommandBars as CommandBars;

											try
											{
												// find the toolbar by name
												foreach (CommandBar localCB in oCommandBars)
												{
													if (localCB != null && localCB.Name == toolBarName)
													{
														localCommandBar = localCB;
														break;
													}
												}
											}
											catch
											{
												// An exception during enumeration is swallowed. The
												// next line then sets cb to any match found before
												// the exception, or null.
												cb = null;
											}
											cb = localCommandBar;
										}
										catch (Exception ex)
										{
											// Any other failure, such as one reading
											// dte.CommandBars, is shown in a message box, and cb
											// stays null.
											System.Windows.Forms.MessageBox.Show("Error creating IBM Designer Tool Bar:" + ex.Message);
										}
									}
									return cb;
								}

								public void Delete()
								{
									_toolBarItemImp.DeleteButton();
								}

								public void toolBarItem_Click()
								{
									// The same args object, carrying both the owning designer and
									// this item, goes to the event subscribers and to OnClick.
									IBMVSToolBarItemEventArgs eventArgs = new IBMVSToolBarItemEventArgs(ParentDesigner, this);

									if (OnToolBarItemClick != null)
									{
										OnToolBarItemClick(this, eventArgs);
									}

									// Event subscribers run first, then the subclass's OnClick
									// override.
									OnClick(eventArgs);
								}

								public bool Enabled
								{
									get {return _enabled;}
									set
									{
										_enabled = value;

										if (_toolBarItemImp != null)
										{
											_toolBarItemImp.SetButtonEnabled(value);
										}
									}
								}

								public bool Visible
								{
									get{return _isVisible;}
									set 
									{
										_isVisible = value;
										if (_toolBarItemImp != null)
										{
											_toolBarItemImp.SetButtonVisible(value);
										}
									}
								}

								public int AddToolBarItemChild(FenveRaToolBarItem childItem)
								{
									return 0;
								}

								public FenveRaToolBarItem RemoveToolBarItemChild(int id)
								{
									return null;
								}

								public FenveRaToolBarItem GetToolBarItem(int id)
								{
									FenveRaToolBarItem childItem = null;
									return childItem;
								}

								/// <summary>
								/// Does nothing here. Subclasses override it to give the button its
								/// action.
								/// </summary>
								protected virtual void OnClick (IBMVSToolBarItemEventArgs args)
								{
								}
							}
							}
