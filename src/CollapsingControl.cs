using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// This control contains the title sqlbar "CollapsingControl", with the action button represented by the sign "-+".
	/// This control can contain the caption of other components like: toolbar, comboboxes, checkbox, etc.
	/// These components can be visible or invisible at the time of clicking on the action button.
	/// </summary>
	[Guid("68614152-70D6-493f-8A94-80A323956472")] 
	[Designer(typeof(System.Windows.Forms.Design.ParentControlDesigner),typeof(IDesigner))]	
	public class CollapsingControl : System.Windows.Forms.UserControl
	{

		#region Eventos delegados
		// definicion de los delagados
		internal delegate void ExpandedHandler(Object sender, CollapsingControl c);
		internal delegate void CollapsedHandler(Object sender, CollapsingControl c);
   
		// definicion de los eventos
		internal event ExpandedHandler Expanded;
   
		internal event CollapsedHandler Collapsed;
		#endregion
		#region Atributos

		// propiedades del control
		internal bool isControlDocked = false;
		private System.Windows.Forms.Panel panelHeader;
		int xheight = 0;
		private System.Windows.Forms.Panel panelBody;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Button collapseExpandButton;
		private System.Windows.Forms.ImageList imageSymbolList;

		int paddingbtleft=5;

		private System.ComponentModel.IContainer components;
		int xheightExpanded = 0;
		int xIndex=0;
		bool xFOpened=false;
		bool xFAutoclose=false;
		#endregion
		#region Metodos


		public CollapsingControl()
		{
			// Inicialización
			InitializeComponent();		
			this.AllowDrop = false;
			db2vcxml.FontSettings.a(this);
		}
		public Button CollapseExpandButton
		{
			get
			{
				return this.collapseExpandButton;
			}
		}
		#region Metodos de configuracion


		// metodo de inicializacion
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CollapsingControl));
			this.panelHeader = new System.Windows.Forms.Panel();
            this.titleLabel = new System.Windows.Forms.Label();
			this.collapseExpandButton = new System.Windows.Forms.Button();
			this.imageSymbolList = new System.Windows.Forms.ImageList(this.components);
			this.panelBody = new System.Windows.Forms.Panel();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();

			// panelHeader
			this.panelHeader.Controls.Add(this.titleLabel);
			this.panelHeader.Controls.Add(this.collapseExpandButton);
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(0, 0);
			this.panelHeader.Name = "panel1";
			this.panelHeader.Size = new System.Drawing.Size(150, 25);
			this.panelHeader.TabIndex = 0;
			this.panelHeader.Paint  += new System.Windows.Forms.PaintEventHandler(this.panelHeader_Paint);
			
			// label
			this.titleLabel.AutoSize = true;
			this.titleLabel.BackColor = System.Drawing.SystemColors.Control;
			this.titleLabel.ForeColor = System.Drawing.SystemColors.WindowText;
			this.titleLabel.Location = new System.Drawing.Point(22, 4);
			this.titleLabel.Name = "label1";
			this.titleLabel.Size = new System.Drawing.Size(88, 13);
			this.titleLabel.TabIndex = 5;
			this.titleLabel.Text = "CollapsingControl";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			this.collapseExpandButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.collapseExpandButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.collapseExpandButton.ForeColor = System.Drawing.SystemColors.Control;
			this.collapseExpandButton.ImageKey = "Minus.gif";
			this.collapseExpandButton.ImageList = imageSymbolList;
			this.collapseExpandButton.Location = new System.Drawing.Point(0,2);
			this.collapseExpandButton.Name = "btn1";
			this.collapseExpandButton.Size = new System.Drawing.Size(16, 16);
			this.collapseExpandButton.TabIndex = 0;
			this.collapseExpandButton.Click += new System.EventHandler(this.collapseExpandButton_Click);

			// imageList
			this.imageSymbolList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageSymbolList.Images.SetKeyName(0, "Minus.gif");
			this.imageSymbolList.Images.SetKeyName(1, "Plus.gif");
			
			// panelBody
			this.panelBody.BackColor = System.Drawing.SystemColors.Control;
			this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBody.Location = new System.Drawing.Point(0, 25);
			this.panelBody.Name = "panel2";
			this.panelBody.Size = new System.Drawing.Size(150, 125);
			this.panelBody.TabIndex = 1;
			
			// Control
			this.AllowDrop = true;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(panelBody);
			this.Controls.Add(panelHeader);
			this.Name = "CollapsingControl";
			this.Load += new System.EventHandler(this.CollapsingControl_Load);
			this.Resize += new EventHandler(CollapsingControl_Resize);
			this.Paint+=new PaintEventHandler(CollapsingControl_Paint);
		

			this.panelHeader.ResumeLayout(false);
			this.panelHeader.PerformLayout();
			this.ResumeLayout(false);

		}


		#endregion
		#region Manejo del estado del control
				// metodo para implementar el evento de expandir y contraer el collapse
		internal void SetExpanded(bool collapse)
		{
			// Acts only when the state actually changes, so repeated calls raise no duplicate
			// events.
			string checkStateOut = CheckState;
			if (collapse)
			{
				if (checkStateOut != "+")
				{
					collapseExpandButton.Tag = "+";
					collapseExpandButton.Image = imageSymbolList.Images[1];
					// Keeps the height from before collapsing, for whoever handles Collapsed.
					HeightEx = this.Height;
					RaiseCollapsed();
				}
			}
			else
			{
				if (checkStateOut != "-")
				{
					collapseExpandButton.Tag = "-";
					collapseExpandButton.Image = imageSymbolList.Images[0];
					RaiseExpanded();
				}
			}
		}	
		#endregion
		#region Accesso al control hijo
		// metodo que agrega controles hijos al panel
		internal void AddContent 
			(System.Windows.Forms.Control cntChild)
		{
			// Agregando el control
			// fija las propiedades del control
			panelHeader.Controls.Add (cntChild);
			// The child fills the header and the button is hidden, so after this the section can't
			// be toggled from the header.
			cntChild.Dock = System.Windows.Forms.DockStyle.Fill;			
			collapseExpandButton.Visible = false;			
			panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.None;			
			this.Height = cntChild.Height;
			// Tells panelHeader_Paint to skip the separator lines, for this control and for the
			// one after it.
			isControlDocked = true;		
			System.Windows.Forms.ToolBar toolbar=(cntChild as System.Windows.Forms.ToolBar);
			if (toolbar != null)
			{
				toolbar.BorderStyle = System.Windows.Forms.BorderStyle.None;
			}
			this.BorderStyle=System.Windows.Forms.BorderStyle.None;
			panelBody.BorderStyle = System.Windows.Forms.BorderStyle.None;
		}
		#endregion
		internal void ToggleExpanded()
		{
			// A Tag other than "+" or "-" changes nothing here, but the control is still
			// repainted.
			string checkStateOut = CheckState;
			if (checkStateOut == "+")
			{
				collapseExpandButton.Tag = "-";
				collapseExpandButton.Image = imageSymbolList.Images[0];
				RaiseExpanded();
			}
			else if (checkStateOut == "-")
			{
				collapseExpandButton.Tag = "+";
				collapseExpandButton.Image = imageSymbolList.Images[1];
				HeightEx = this.Height;
				RaiseCollapsed();
			}
			// Repaints now so the header lines match the new state.
			this.Refresh();
		}
		

		// metodo que expande el control
		internal void RaiseExpanded()
		{
			// se traslada al delagado expandido
			if (Expanded != null){Expanded(this,this);}
		}

		internal void SetTabIndex(int tabIndex)
		{
			collapseExpandButton.TabIndex = tabIndex;
			titleLabel.TabIndex = tabIndex;
		}

		// metodo que contrae el control
		internal void RaiseCollapsed()
		{
			// se traslada al delagado contraido
			if (Collapsed != null){Collapsed(this,this);}
		}


		#endregion

		#region Propiedades del control
		// propiedad de cambio de estado previo del control		
		internal string CheckState
		{			
			// Reading normalizes a null or empty Tag to "-", so a control nobody has toggled
			// counts as expanded, and the read itself stores that value.
			get{
				if (collapseExpandButton.Tag==null)
				{
					collapseExpandButton.Tag = "-";
				}
				else
				{
					if ((string)collapseExpandButton.Tag=="")
					{
						collapseExpandButton.Tag = "-";						
					}
				}
			return (string)collapseExpandButton.Tag;}	
			// The button shows the symbol of the state ("-" expanded, else collapsed). An empty
			// value also hides the button, so the section can no longer be toggled from the header.
			set{
				collapseExpandButton.Tag=value;			
				collapseExpandButton.Image = imageSymbolList.Images[value == "-" ? 0 : 1];
				if (value == "")
				{
					collapseExpandButton.Visible = false;
				}
			}
					
		}


		// evento del click sobre el button			
		private void collapseExpandButton_Click(object sender, System.EventArgs e)
		{	
			ToggleExpanded();			
					
		}
		#region Programacion visual del objeto
				#region Propiedades para el property panel visual


		private void headerLinkLabelClick(object sender , System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{	
			ToggleExpanded();			
		}
		
		#endregion
		#region Pintado del headerbar
		private void CollapsingControl_Paint (object sender, System.Windows.Forms.PaintEventArgs e)
		{			
			e.Graphics.Clear(System.Drawing.SystemColors.ControlLightLight);		
			e.Graphics.Flush();
			short CuadroTop=(short)this.Top;
			short CuadroBottom=(short)this.Bottom;
			short CuadroAlto = (short)this.Height;	
			short CuadroLeft=(short)this.Left;
			short CuadroRight=(short)this.Right;
			short CuadroAncho= (short)this.Width;
			// Width-1 and Height-1 keep the right and bottom edges inside the client area; a width
			// of 150 draws x from 0 to 149.
			e.Graphics.DrawRectangle(System.Drawing.Pens.Black,0,0,CuadroAncho-1,CuadroAlto-1);
		}
		private void CollapsingControl_Resize(object sender, System.EventArgs e)
		{			
			// The border depends on the size, so it has to be redrawn after every resize.
			this.Invalidate();
		}
 		#endregion
	
				#region Miembros de loforheader
		[Browsable(true)]
		internal string Text
		{
			get { return titleLabel.Text; }
			set { base.Text = value;titleLabel.Text = value; }
		}

		[Browsable(true)]
		internal string Title
		{
			get {return titleLabel.Text;}
			set 
			{
				base.Text = value;
				titleLabel.Text = value;
				// The button gets the same accessible name, so both are announced with the section
				// title.
				titleLabel.AccessibleName = value;
				titleLabel.AccessibleDescription = value;
				collapseExpandButton.AccessibleName = value;
				collapseExpandButton.AccessibleDescription = value;
				}
		}

		[Browsable(true)]
		internal Font CaptionFont
		{
			get { return titleLabel.Font; }
			set { base.Font = value; titleLabel.Font = value; }
		}
		[Browsable(true)]
		internal ContentAlignment TextAlign
		{
			get { return titleLabel.TextAlign; }
			set { titleLabel.TextAlign = value; }
		}
		[Browsable(true)]
		// definicion de la altura
		internal int HeightExpanded
		{
			get { return xheight; }
			set { xheight = value; }
		}
		/// <summary>
		/// Shares xheight with HeightExpanded; HeightExpaned keeps a separate field.
		/// </summary>
		internal int HeightEx
		{
			get { return xheight; }
			set { xheight = value; }
		}
		internal int HeightExpaned
		{
			get{return xheightExpanded;}
			set{xheightExpanded = value;}
		}
		// definicion del index
		[Browsable(true)]
		internal int Index
		{
			get { return xIndex; }
			set { xIndex = value; }
		}
		// si esta expandido
		[Browsable(true)]
		internal bool Opened
		{
			// Every assignment raises an event, even when the value is unchanged, and the button
			// image stays as it is.
			get { return xFOpened; }
			set 
			{
				xFOpened = value;
				if (value)
				{
					RaiseExpanded();
				}
				else
				{
					RaiseCollapsed();
				}
			}
		}
		[Browsable(true)]
		internal bool AutoClose 
		{
			get { return xFAutoclose; }
			set { xFAutoclose = value; }
		}
		/// <summary>
		/// A section whose content is docked in its header (a toolbar) keeps the toolbar's row.
		/// </summary>
		internal bool IsLocked
		{
			get { return isControlDocked; }
		}
		/// <summary>
		/// Lays the header and content out again and repaints the section.
		/// </summary>
		internal void RefreshLayout()
		{
			panelHeader.PerformLayout();
			this.PerformLayout();
			this.Refresh();
		}
		#endregion
		#endregion
		#endregion
		#region Metodos para el manejo de eventos
		private void CollapsingControl_Load(object sender, System.EventArgs e)
		{
		}

		private void panelHeader_Click(object sender, System.EventArgs e)
		{
			ToggleExpanded();
		}
		#endregion

		[Browsable(true)]
		internal int TextPadding
		{
			set{paddingbtleft=value;}
			get{return paddingbtleft;}			
		}

		private void panelHeader_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			CollapsingControl previousSibling;	//Object Container
			int i;				//Iterator
			CollapsingControl sibling;	//Object Container
			Graphics g=e.Graphics;
			// The pens are released when the painting ends, also on the early returns.
			using (Pen blue = new Pen(panelHeader.BackColor,1), white = new Pen(Color.WhiteSmoke,1), gray = new Pen(Color.Gray,1))
			{
				// Index 0 never gets separator lines.
				if (Index==0)
				{
					return;
				}
				if (isControlDocked)
				{
					return;
				}
				// A section removed from its sizer has no siblings and is not shown.
				if (this.Parent == null)
				{
					return;
				}
				// When expanded, the lines are skipped if the sibling just before the one with the
				// same Index holds docked content. CheckState counts a section never read or toggled
				// as expanded.
				if (string.Compare(CheckState, "-") == 0)
				{
					previousSibling=null;
					for (i=0; i < this.Parent.Controls.Count; i++)
					{
						sibling=this.Parent.Controls[i] as CollapsingControl;
						if(sibling.Index!=Index)
						{
							continue;
						}
						//Obtenemos el control anterior
						try
						{
							// For the first child, index -1 throws; the catch leaves previousSibling at its
							// previous value.
							previousSibling=this.Parent.Controls[i-1] as CollapsingControl;
						}
						catch
						{
						}
						if(previousSibling==null)
						{
							continue;
						}
						if(previousSibling.isControlDocked)
						{
							return;
						}
					}
				}
			
				// All three lines cover the same row, so the last pen drawn is the color that shows.
				g.DrawLine(blue,panelHeader.Left,panelHeader.Top,panelHeader.Width,panelHeader.Top);
				g.DrawLine(gray,panelHeader.Left,panelHeader.Top,panelHeader.Width,panelHeader.Top);
				g.DrawLine(white,panelHeader.Left,panelHeader.Top,panelHeader.Width,panelHeader.Top);
			}
		}
	}
}
