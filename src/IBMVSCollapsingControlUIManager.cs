/*
 * Stacks content controls as collapsible sections, one per row of a C1Sizer grid that keeps one
 * extra spacer row at the bottom. AddSection wraps the content in a CollapsingControl, stores it
 * and its content size in SortedLists keyed by the section's name, and calls ResetLayout, which
 * rebuilds all rows through Rearrange. Rearrange sizes each row from the stored content height,
 * sets the scroll size, and shrinks the rows of collapsed sections (CheckState "+") to a fixed
 * strip. The Collapsed, Expanded, Resize and SplitterMoved handlers re-apply those row sizes after
 * the user or the sizer changes them. A section's Index is used as its grid row, so it must equal
 * its position in ExpandedControlList.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using C1.Win.C1Sizer;

namespace IBM.Data.Tools.GUI.Designers
{
	//All controls are collapsible in this custom control
	public class IBMVSCollapsingControlUIManager : IBMVSWidgetManager		
	{
		#region Definitions...
		private C1Sizer	c1;

		/// <summary>
		/// Keys of sections that start collapsed; Rearrange turns each entry's CheckState into "+".
		/// </summary>
		SortedList		CollapsedControlList;
		/// <summary>
		/// Every section, collapsed or not, keyed by its name; a section's position in this list is
		/// its grid row.
		/// </summary>
		SortedList		ExpandedControlList;
		/// <summary>
		/// Content height per section key, stored only for sections added with content.
		/// </summary>
		SortedList		ExpandedControlHeight;
		/// <summary>
		/// Sections added with an alignment; their CheckState is emptied, so every "+" check and
		/// AdjustControl pass over them.
		/// </summary>
		SortedList		ctlCollapsedIndention;
		/// <summary>
		/// Content width per key, stored alongside the height; the widest entry sets the scroll
		/// width.
		/// </summary>
		SortedList		ExpandedControlWidth;

		/// <summary>
		/// Row size, in pixels, that every collapsing pass gives to a collapsed section's row.
		/// </summary>
		int				ctlCollapsedHeightToReduce = 22;
		bool			m_bForDialog = false;
		/// <summary>
		/// Feeds the key suffix; ClearSections does not reset it, so keys stay unique for the life
		/// of the manager.
		/// </summary>
		int				sectionsAdded = 0;

		public SortedList CollapsedExpandedButton;
		#endregion

		public IBMVSCollapsingControlUIManager()
		{
			// The section lists start null and are created by the first AddSection; ClearSections,
			// RemoveSection and the key lookups read them without a null check, so they need a
			// section added first.
			this.InitializeComponent();						
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;	

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			global::IBM.Data.Tools.GUI.Designers.Properties.Settings settings = new global::IBM.Data.Tools.GUI.Designers.Properties.Settings();
			this.c1 = new C1Sizer();
			((System.ComponentModel.ISupportInitialize)(this.c1)).BeginInit();
			this.SuspendLayout();
			// 
			// c1
			// 
			this.c1.AllowDrop = true;
			settings.SettingsKey = "";
			this.c1.DataBindings.Add(new System.Windows.Forms.Binding("ImeMode", settings, "DFF", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.c1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.c1.GridDefinition = "94.6666666666667:False:False;" + "\t94.6666666666667:False:False;";
			this.c1.Location = new System.Drawing.Point(0, 0);
			this.c1.Name = "c1";
			this.c1.Size = new System.Drawing.Size(150, 150);
			this.c1.TabIndex = 0;
			this.c1.TabStop = false;
			this.c1.SplitterMoving += new C1.Win.C1Sizer.C1SizerEventHandler(this.C1_SplitterMoving);
			this.c1.SplitterMoved += new C1.Win.C1Sizer.C1SizerEventHandler(this.C1_SplitterMoved);
			this.c1.Resize += new System.EventHandler(this.C1_Resize);
			// 
			// IBMVSCollapsingControlUIManager
			// 
			this.Controls.Add(this.c1);
			this.Name = "IBMVSCollapsingControlUIManager";
			this.SizeChanged += new System.EventHandler(this.IBMVSCollapsingControlUIManager_SizeChanged);
			((System.ComponentModel.ISupportInitialize)(this.c1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shrinks the rows of collapsed sections back to the strip height after the sizer resizes,
		/// since a resize can change their sizes.
		/// </summary>
		private void C1_Resize(object sender, EventArgs e)
		{
			CollapsingControl ctlC;
			int i;

			try
			{
				for (i = 0; i < c1.Controls.Count; i++)
				{
					ctlC = (CollapsingControl)c1.Controls[i];

					// A section's Index can be past the grid's rows while ResetLayout has the grid
					// down to one row; such sections are skipped.
					if (ctlC.Index <= this.c1.Grid.Rows.Count - 1)
					{
						if (ctlC.CheckState == "+")
						{
							this.c1.Grid.Rows[ctlC.Index].Size = ctlCollapsedHeightToReduce;
							this.c1.Grid.Rows[ctlC.Index].IsSplitter = false;
						}
					}
				}
			}
			catch (Exception)
			{
			}

			this.Refresh();

			//A single section fills the whole area...
			if (ExpandedControlList != null)
			{
				// The list holds all sections, so a count of one means a single section exists,
				// and it is sized to the whole manager.
				if (ExpandedControlList.Count == 1)
				{
					CollapsingControl c = ExpandedControlList.GetByIndex(0) as CollapsingControl;
					c.Width = this.Width;
					c.Height = this.Height;
				}
			}
		}

		private void IBMVSCollapsingControlUIManager_SizeChanged(object sender, System.EventArgs e)
		{
		}

		private void C1_SplitterMoved(object sender, C1SizerEventArgs e)
		{
			int i, Index;
			CollapsingControl ctlC, ThisControl;
						
			try
			{									
				//Go thru each control...
				for (i = 0; i < c1.Controls.Count; i++)
				{
					//Get this control
					ctlC = (CollapsingControl)c1.Controls[i];

					// Every section with a collapse button (CheckState not empty) gets
					// SetExpanded(false); sections added with an alignment have an empty
					// CheckState and are skipped by AdjustControl.
					AdjustControl(ctlC.Name, false);
				}

				//Set new split line values..
				for (Index = 0; Index < c1.Controls.Count; Index++)
				{
					ThisControl = (CollapsingControl)c1.Controls[Index];

					if (ThisControl.Index <= this.c1.Grid.Rows.Count - 1)
					{
						if (ThisControl.CheckState == "+")
						{
							this.c1.Grid.Rows[ThisControl.Index].Size = ctlCollapsedHeightToReduce;
						}
						else if (this.c1.Grid.Rows[ThisControl.Index].Size < 25)
						{
							this.c1.Grid.Rows[ThisControl.Index].Size = 25;
						}
					}
				}
			}
			catch (Exception)
			{
			}

			this.c1.Refresh();
		}

		private void C1_SplitterMoving(object sender, C1SizerEventArgs e)
		{
		}

		/// <summary>
		/// Only re-applies the strip height to every row whose section shows "+"; the row of the
		/// section that raised the event is handled by the same loop.
		/// </summary>
		private void CollapsingControl_Collapsed(object sender, CollapsingControl c)
		{
			CollapsingControl	ctlC;
			int					i;

			try
			{
				//Go thru each control...
				for (i = 0; i < c1.Controls.Count; i++)
				{
					//Get this control
					ctlC = (CollapsingControl)c1.Controls[i];

					if (ctlC.Index <= this.c1.Grid.Rows.Count - 1)
					{
						if (ctlC.CheckState == "+")
						{
							this.c1.Grid.Rows[ctlC.Index].Size = ctlCollapsedHeightToReduce;
						}
					}
				}
			}
			catch (Exception)
			{
			}

			this.c1.Refresh();
		}

		private void CollapsingControl_Expanded(object sender, CollapsingControl c)
		{
			int iHeight = 0, i;
			CollapsingControl ctlC;

			// Rows.Count - 2 is the last section's row, because the grid has one row per section
			// plus the spacer row.
			if (c.Index == this.c1.Grid.Rows.Count - 2)
			{
				//Move the splitter to just above the container
				iHeight = this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].Size + 10;
				// The last section takes the spacer's size plus 10 and the spacer drops to 2, so
				// only its splitter line is left; a spacer of 150 gives the section 160.
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 2].Size = this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].Size + 10;
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].Size = 2;
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 2].Size = iHeight;
			}
			else
			{
				// Other sections take HeightExpanded, which AddSection and ReplaceSectionContent
				// set from the content height.
				iHeight = c.HeightExpanded;
				this.c1.Grid.Rows[c.Index].Size = c.HeightExpanded;		//Set to near expanded height
				this.c1.Grid.Rows[c.Index].Size = iHeight;				//Set to expanded height
			}

			//Ensure that splitter is still taken into account after expanding control...
			this.c1.Grid.Rows[c.Index].IsSplitter = true;

			//Collapse rows of the other collapsed controls...
			for (i = 0; i < c1.Controls.Count; i++)
			{
				//Get this control
				ctlC = (CollapsingControl)c1.Controls[i];

				// Collapsing the other rows can change how the sizer spreads space, so the
				// expanded row's size is written again after this loop.
				if (ctlC.CheckState == "+")
				{
					this.c1.Grid.Rows[ctlC.Index].Size = ctlCollapsedHeightToReduce;
					this.c1.Grid.Rows[ctlC.Index].IsSplitter = false;
				}
			}

			if (c.Index == this.c1.Grid.Rows.Count - 2)
			{
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].Size = 2;	//Set to last row so only splitter is showing
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 2].Size = iHeight;	//Expand last row
			}
			else
			{
				this.c1.Grid.Rows[c.Index].Size = iHeight;
			}

			// The last section's row is never a splitter, matching what Rearrange leaves.
			this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 2].IsSplitter = false;
			this.c1.Refresh();
		}

		public void AddSection(string SectionCaption, Control ctlRef, out string sectionKey, bool bCollapsed)
		{
			string key = "";
			
			// This inner call already runs ResetLayout; the second ResetLayout below is needed so
			// Rearrange sees the new CollapsedControlList entry and marks the section "+".
			AddSection(SectionCaption, ctlRef, out key); //Key
			
			if (bCollapsed == true)
			{
				//Put this control into the collapsed list...				
				CollapsingControl c;
				for (int i=0; i< this.ExpandedControlList.Count; i++)
				{
					c = this.ExpandedControlList.GetByIndex(i) as CollapsingControl;
					if(c.Name == key)
					{
						this.CollapsedControlList.Add(key, c);
					}
				}
			}

			sectionKey = key;
			ResetLayout();
		}

		public void AddSection (string SectionCaption, Control ctlRef, out string sectionKey,bool bLocked, object indention )
		{
			string key = "";
			CollapsingControl c = null;
			int i = 0;
			
			
			AddSection(SectionCaption, ctlRef, out key); //Key
			for (i=0; i< this.ExpandedControlList.Count; i++)
			{				
				c = this.ExpandedControlList.GetByIndex(i) as CollapsingControl;
				if(c.Name == key)
				{
					// Emptying CheckState keeps this section expanded in every layout pass, since
					// the collapsing loops only act on "+".
					this.ctlCollapsedIndention.Add(key, c);	
					c.CheckState = ("");
					break;
				}
			}
			try
			{
				if (indention != null)
				{
					if (c != null)
					{
						// The indention value must unbox to ContentAlignment; any other value
						// throws, the exception is caught and the caption alignment stays as it
						// was.
						c.TextAlign = (ContentAlignment)indention;
					}
				}
			}
			catch (Exception ex)
			{
				string m = ex.Message; 
			}
			sectionKey = key;
			ResetLayout();
		}

		/// <summary>
		/// When set, the scroll size is not adjusted on layout.
		/// </summary>
		public bool IsForDialog
		{
			get 
			{
				return (m_bForDialog);
			}
			set
			{
				m_bForDialog = value;
			}
		}

		public void AddSection(string SectionCaption, Control ctlRef, out string sectionKey)
		{
			CollapsingControl ctlC;
			
			if (ExpandedControlList == null)
			{
				ExpandedControlList = new SortedList();
			}

			if (ExpandedControlHeight == null)
			{
				ExpandedControlHeight = new SortedList();
			}

			if (CollapsedControlList == null)
			{
				CollapsedControlList = new SortedList();
			}

			if (ctlCollapsedIndention == null)
			{
				ctlCollapsedIndention = new SortedList();
			}
			
			if (this.ExpandedControlWidth == null)
			{
				this.ExpandedControlWidth = new SortedList();
			}
			
			ctlC = new CollapsingControl();
			// The key is the control's default name plus the number of sections added before it,
			// in ten digits: no key repeats after a removal, and keys sorted as strings keep the
			// order sections were added ("_0000000010" after "_0000000002").
			ctlC.Name += ctlC.Name + "_" + (sectionsAdded++).ToString("D10");

			// Height and width are stored only when content is given; Rearrange reads both lists
			// by the same index, so both always get an entry together.
			if (ctlRef != null)
			{
				ctlC.Height = ctlRef.Height;
				ctlC.HeightExpanded = ctlC.Height;
				ExpandedControlHeight.Add(ctlC.Name, ctlC.Height);
				ExpandedControlWidth.Add(ctlC.Name, ctlRef.Width);
			}

			ExpandedControlList.Add(ctlC.Name, ctlC);
			this.CollapseExpandButton = ctlC.CollapseExpandButton;
			ctlC.Collapsed += new CollapsingControl.CollapsedHandler(this.CollapsingControl_Collapsed);
			ctlC.Expanded += new CollapsingControl.ExpandedHandler(this.CollapsingControl_Expanded);

			// Toolbars go through AddContent; any other content is added straight to the section's
			// Controls.
			if (ctlRef != null && ctlRef.GetType().Name.ToUpper() == "TOOLBAR")
			{
				ctlC.AddContent(ctlRef);
			}
			else
			{
				ctlC.Controls.Add(ctlRef);
			}

			ctlC.Width = this.Width;

			if (ctlRef != null)
			{
				ctlRef.Width = this.Width;
			}

			// Keys sort in the order sections are added, so the new section sorts last and Count -
			// 1 is both its list position and its grid row.
			ctlC.Index = ExpandedControlList.Count-1;

			// Tab order follows the order sections were added.
			ctlC.SetTabIndex(ExpandedControlList.Count - 1);
			this.c1.Controls.Add(ctlC);
			ctlC.Title = SectionCaption;

			// A toolbar keeps the height it sizes itself to at the top of its section; filling
			// the section would fight that size.
			if (ctlRef != null)
			{
				ctlRef.Dock = ctlRef is System.Windows.Forms.ToolBar ? System.Windows.Forms.DockStyle.Top : System.Windows.Forms.DockStyle.Fill;
			}
			
			if (ctlRef != null)
			{
				ctlRef.BringToFront();
			}

			sectionKey = ctlC.Name;
			ResetLayout();
		}

		private void Rearrange()
		{
			int totalHeight = 0, totalWidth = 0, i = 0;
			Control ctlR;
			CollapsingControl ctlC;

			//Ensure that total height and width are accurate...
			for (i = 0; i <= ExpandedControlHeight.Count - 1; i++)
			{
				// Each stored height adds 30 for the caption strip; heights 100 and 200 give 130 +
				// 230, and the 60 below makes 420.
				totalHeight = totalHeight + (int)ExpandedControlHeight.GetByIndex(i) + 30;
				if ((int)this.ExpandedControlWidth.GetByIndex(i) > totalWidth)
				{
					totalWidth = (int)this.ExpandedControlWidth.GetByIndex(i);
				}
			}
			totalHeight += 60;

			//Adjust for scrolling...
			if (IsForDialog == false)
			{
				// For a dialog the scroll size is left as it is.
				this.AutoScrollMinSize = new Size(totalWidth, totalHeight);
			}

			// One row per section plus a trailing spacer row; three sections give four rows.
			this.c1.Grid.Rows.Count = ExpandedControlList.Count + 1;
			this.c1.Grid.Columns.Count = 1;

			try
			{
				// With c1 400 high, border 1, splitter 4 and 3 rows: (400 - 2 - 8) / 3 = 130, so
				// the section in row 1 is placed at y = 1 + 130 + 4 = 135.
				int GridHeight = (this.c1.Height - (this.c1.BorderWidth * 2) - (this.c1.SplitterWidth * (this.c1.Grid.Rows.Count - 1))) / this.c1.Grid.Rows.Count;
				int GridWidth = (this.c1.Width - (this.c1.BorderWidth * 2) - (this.c1.SplitterWidth * (this.c1.Grid.Columns.Count - 1))) / this.c1.Grid.Columns.Count;

				//Place the controls into the C1 collection...
				for (i = 0; i < this.c1.Grid.Rows.Count - 1; i++)
				{
					for (int j = 0; j < this.c1.Grid.Columns.Count; j++)
					{
						ctlR = (Control)ExpandedControlList.GetByIndex(i);
						this.c1.Controls.Add(ctlR);

						//Set the control location
						Point ctlLocation = new Point(this.c1.BorderWidth + (GridWidth * j) + (this.c1.SplitterWidth * j), this.c1.BorderWidth + (GridHeight * i) + (this.c1.SplitterWidth * i));
						this.c1.Grid.Rows[i].IsSplitter = true;
						ctlR.Location = ctlLocation;
					}
				}

				this.c1.Grid.Rows[0].IsSplitter = true;
				if (this.c1.Grid.Rows.Count > 2)
				{
					// With three sections (four rows) this is row 1, the second-to-last section;
					// with one section the spacer row is marked instead.
					this.c1.Grid.Rows[ExpandedControlList.Count - 2].IsSplitter = true;
				}
				else
				{
					this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].IsSplitter = true;
				}

				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].Size = 2;

				//Set the height of each row...
				for (i = 0; i < ExpandedControlList.Count; i++)
				{
					ctlC = null;
					try
					{
						ctlC = ExpandedControlList.GetByIndex(i) as CollapsingControl;
					}
					catch
					{
					}

					// Locked sections and entries that are not a CollapsingControl get a fixed 35.
					if (ctlC == null || ctlC.IsLocked)
					{
						this.c1.Grid.Rows[i].Size = 35;
					}
					else
					{
						// The height is looked up by the section's key; a section added without
						// content has none and gets the caption strip alone.
						object height = ExpandedControlHeight[ExpandedControlList.GetKey(i)];
						// Content 200 high gives a row of 230; a section without content gives 30.
						this.c1.Grid.Rows[i].Size = (height == null ? 0 : (int)height) + 30;
					}
					this.c1.Grid.Rows[i].IsFixedSize = true;
				}

				// Only the last section's row and the spacer are left free to change size; every
				// other row keeps its size.
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].IsFixedSize = false;
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 2].IsFixedSize = false;
				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 1].Size = 2;

				for (i = 0; i <= CollapsedControlList.Count - 1; i++)
				{
					//Find control by index number...
					ctlC = CollapsedControlList.GetByIndex(i) as CollapsingControl;

					//Make the check button show that it is collapsed...
					ctlC.CheckState = ("+");
				}

				//Collapse the rows of the collapsed controls...
				for (i = 0; i < this.c1.Controls.Count; i++)
				{
					ctlC = (CollapsingControl)this.c1.Controls[i];
					if (ctlC.CheckState == "+")
					{
						// A locked collapsed section keeps its 35 row but loses its splitter.
						if (ctlC.IsLocked == false)
						{
							this.c1.Grid.Rows[ctlC.Index].Size = ctlCollapsedHeightToReduce;
						}
						this.c1.Grid.Rows[ctlC.Index].IsSplitter = false;
					}
				}

				this.c1.Grid.Rows[this.c1.Grid.Rows.Count - 2].IsSplitter = false;			
				this.c1.Refresh();				
			}
			catch (Exception)
			{
				// Any failure leaves the rows as far as they were set, with no error raised.
				return;
			}
		}

		/// <summary>
		/// Finds the section whose name equals the key; sections with an empty CheckState are left
		/// untouched.
		/// </summary>
		internal void AdjustControl(string SectionKey, bool bSetACollapsedControl)
		{
			int i;
			CollapsingControl ctlC;

			for (i = 0; i <= this.c1.Controls.Count - 1; i++)
			{
				ctlC = (CollapsingControl)this.c1.Controls[i];
				if (ctlC.Name == SectionKey)
				{
					if (ctlC.CheckState != "")
					{
						ctlC.SetExpanded(bSetACollapsedControl);
					}
					return;
				}
			}
		}

		internal void RefreshSectionLayout(string SectionKey)
		{
			int i;
			CollapsingControl ctlC;

			for (i = 0; i < this.c1.Controls.Count; i++)
			{
				ctlC = (CollapsingControl)this.c1.Controls[i];
				if (ctlC.Name == SectionKey)
				{
					ctlC.RefreshLayout();
					return;
				}
			}
		}

		/// <summary>
		/// Only the section's visibility changes; its grid row keeps its size until the next
		/// layout.
		/// </summary>
		internal void SetSectionVisible(bool bVisible, string SectionKey)
		{
			CollapsingControl section;

			for (int i = 0; i <= ExpandedControlList.Count - 1; i++)
			{
				if ((string)ExpandedControlList.GetKey(i) == SectionKey)
				{
					section = (CollapsingControl)ExpandedControlList.GetByIndex(i);
					section.Visible = bVisible;
					return;
				}
			}
		}

		internal void ReplaceSectionContent(string sectionKey,string caption,Control ctl)
		{
			int j;
			CollapsingControl section;

			//remove current one ...
			for (j = 0; j <= ExpandedControlList.Count - 1; j++)
			{
				if ((string)ExpandedControlList.GetKey(j) == sectionKey)
				{
					section = (CollapsingControl)ExpandedControlList.GetByIndex(j);
					// The section's first child is taken as its content and replaced; no layout is
					// run here.
					section.Controls.Remove(section.Controls[0]);
					section.Controls.Add(ctl);
					section.Title = caption;
					section.HeightExpanded = ctl.Height;
					// The stored height and width, under the section's key, are updated so the next
					// layout uses the new content size for its row and scroll size.
					ExpandedControlHeight[sectionKey] = ctl.Height;
					this.ExpandedControlWidth[sectionKey] = ctl.Width;

					if (ctl == null)
					{
						return;
					}

					ctl.Dock = System.Windows.Forms.DockStyle.Fill;
					ctl.BringToFront();

					return;
				}
			}
		}

		internal void SetSectionCaptionFont(string SectionKey, Font vNewValue)
		{
			for (int i = 0; i <= ExpandedControlList.Count - 1; i++)
			{
				if ((string)ExpandedControlList.GetKey(i) == SectionKey)
				{
					CollapsingControl section = (CollapsingControl)ExpandedControlList.GetByIndex(i);
					if (section == null)
					{
						return;
					}
					section.CaptionFont = vNewValue;
					return;
				}
			}
		}

		internal Font GetSectionCaptionFont(string vKey)
		{
			int i;
			CollapsingControl section = null;

			for (i = 0; i <= ExpandedControlList.Count - 1; i++)
			{
				if ((string)ExpandedControlList.GetKey(i) == vKey)
				{
					section = (CollapsingControl)ExpandedControlList.GetByIndex(i);
					break;
				}
			}

			// This throws when the key is not found, because section is still null.
			return section.CaptionFont;
		}

		internal void ClearSections()
		{
			int i;

			for (i = 0; i <= ExpandedControlList.Count - 1; i++)
			{
				// Removes from the front as many sizer children as there are sections.
				this.c1.Controls.RemoveAt(0);
			}

			this.c1.Grid.Rows.Count = 1;

			// Every list keyed by section is reset, so no entry of a removed section is left.
			ExpandedControlList = new SortedList();
			ExpandedControlHeight = new SortedList();
			CollapsedControlList = new SortedList();
			ctlCollapsedIndention = new SortedList();
			ExpandedControlWidth = new SortedList();

			this.Refresh();
		}

		public void RemoveSection(string SectionKey)
		{
			int i;			
			Control ctlC;

			// An unknown key does nothing.
			if (ExpandedControlList.Contains(SectionKey) == false)
			{
				return;
			}
			ctlC = (Control)ExpandedControlList[SectionKey];
			ExpandedControlList.Remove(SectionKey);

			if (ExpandedControlHeight.Contains(SectionKey) == true)
			{
				ExpandedControlHeight.Remove(SectionKey);
			}

			if (CollapsedControlList.Contains(SectionKey) == true)
			{
				CollapsedControlList.Remove(SectionKey);
			}

			if (this.ExpandedControlWidth.Contains(SectionKey) == true)
			{
				this.ExpandedControlWidth.Remove(SectionKey);
			}

			if (ctlCollapsedIndention.Contains(SectionKey) == true)
			{
				ctlCollapsedIndention.Remove(SectionKey);
			}

			if (ctlC != null)
			{
				this.c1.Controls.Remove(ctlC);
			}

			try
			{
				// Later sections shift up to match their new list positions, e.g. removing the
				// second of three gives the third Index 1.
				for (i = 0; i < ExpandedControlList.Count; i++)
				{
					CollapsingControl cx = ExpandedControlList.GetByIndex(i) as CollapsingControl;
					cx.Index = i;
				}
			}
			catch {}

			ResetLayout();
		}

		internal void ResetLayout()
		{
			// The grid drops to one row before Rearrange grows it back to the section count plus
			// one.
			this.c1.Grid.Rows.Count = 1;
			Rearrange();
		}
	}
}
