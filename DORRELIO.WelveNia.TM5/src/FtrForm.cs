/*
 * Builds and shows a modal dialog for one map feature. ShowFtr stores the feature, its layer and
 * the viewer, then calls setupStdForm, then runs auto-execute links unless disableAutoLinks is set,
 * then opens the dialog.
 * setupStdForm stacks command links at the top of ScrollArea, adds one text box per supported
 * field below them, then applies the layer's "[Form]" rule text, which can move fields, add text
 * and links, and change size or colour. Every created item goes into m_formItems. That list is
 * what LinkClick uses to find the clicked control, and what insertFieldVariables uses to fill
 * "<field>" placeholders. Each line of a link's command goes to the viewer's command processor.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DORRELIO.WelveNia.TM4;

namespace DORRELIO.WelveNia.TM5
{
	public class FtrForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Widest a field text box may be, in pixels. A field needing more becomes a fixed-width
		/// multiline box.
		/// </summary>
		public const int MAXFIELDWIDTH=320;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private Panel ScrollArea;
		/// <summary>
		/// Every FormItem created for this form, in creation order: links first, then fields, then
		/// rule-added items. Name lookups return the first match, so duplicate field names resolve
		/// to the earliest item.
		/// </summary>
		private ArrayList m_formItems;
		internal TMFtr m_F;
		internal TMLayer m_layer;
		internal TM5Viewer m_viewer;
		private System.ComponentModel.Container components = null;

		public FtrForm()
		{
			InitializeComponent();

			m_formItems=new ArrayList();
		}


		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.ScrollArea = new Panel();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(6, 6);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(88, 6);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// ScrollArea
			// 
			this.ScrollArea.AutoScroll = true;
			this.ScrollArea.Location = new Point(0, 35);
			this.ScrollArea.Name = "ScrollArea";
			this.ScrollArea.Size = new Size(424, 168);
			this.ScrollArea.TabIndex = 4;
			// 
			// FtrForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(432, 221);
			this.ControlBox = false;
			this.Controls.Add(this.ScrollArea);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FtrForm";
			this.Opacity = 0.99;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Feature Form";
			this.Load += new EventHandler(FtrForm_Load);
			this.ResumeLayout(false);
		}

		private void FtrForm_Load(object sender, EventArgs e)
		{
		}	

		/// <summary>
		/// Returns true only when the dialog closes with DialogResult.OK. Auto-execute links, unless
		/// disableAutoLinks is set, run before the dialog is shown, after fields are filled, so their
		/// placeholders already see the field values. F is only read, never reassigned.
		/// </summary>
		static public bool ShowFtr(ref TMFtr F,bool readOnly, bool disableAutoLinks, TM5Viewer viewer)
		{
			// Create a new Features Form
			FtrForm layoutForm = new FtrForm();
			layoutForm.m_F=F;
			layoutForm.m_layer=F.ParentLayer;
			layoutForm.m_viewer=viewer;

			layoutForm.setupStdForm(readOnly);

			// Auto execute the autoexec links
			if(!disableAutoLinks) layoutForm.runAutoExecuteLinks();
			
			// Show the Features Form
			DialogResult dr=layoutForm.ShowDialog((IWin32Window) viewer.FindForm());
			layoutForm.Dispose();
			if(dr==DialogResult.OK) {
				return true; }
			else
				return false;
		}

		private void setupStdForm(bool readOnly) {
			// Any false value is turned into true, so the dialog is always read-only: OK is hidden
			// and Cancel reads "Close".
			if(!readOnly) readOnly=true;

			if(readOnly) {
				btnOk.Visible=false;
				btnCancel.Text="Close"; }

			// Setup the items on the form
			int y=0;
				
			// Links must be added before fields: addLinks returns the y below the link rows, and
			// that y is where the first field starts.
			y=addLinks(y);
			addFields(ref y,readOnly);

			//Style the form
			ScrollArea.Width=461;
			// Caps the scroll area at 400 pixels high; taller content scrolls. Layout rules
			// applied next may still set another width or height.
			if(y>400) y=400;
			ScrollArea.Height=y;

			// Customize the layout - resize, replace Buttons, etc.  That is, apply formatting rules
			customizeLayout(m_layer.GetProperty("[Form]"));
			// Runs last so the form fits whatever size the rules left on ScrollArea.
			conformFormToScrollArea();
		}

		/// <summary>
		/// Adds the non-client size (borders and title) to the scroll area's size. Example: Width
		/// 438 with ClientSize.Width 432 gives delta 6, so a 461-wide area makes the form 467 wide.
		/// The height also includes ScrollArea.Top (35, the button strip) plus 2 pixels.
		/// </summary>
		private void conformFormToScrollArea() {
			int delta;
			delta=this.Width-this.ClientSize.Width;
			this.Width=ScrollArea.Width+delta;
			delta=this.Height-this.ClientSize.Height;
			this.Height=delta+ScrollArea.Top+ScrollArea.Height+2;
		}

		private void runAutoExecuteLinks()
		{
			foreach(FormItem fi in m_formItems)
			{
				if(fi.autoRun)
					this.LinkClick(fi.control,new EventArgs());
			}
		}

		/// <summary>
		/// Places links two per row. The first sits at x=8 and the next 10 pixels right of it;
		/// after the second, x resets and y moves down one link height plus 6. The layer's global
		/// link, if enabled, comes first, then links attached to the feature.
		/// </summary>
		private int addLinks(int yStart)
		{
			int xStart=8;
			int type;
			TMEntSet entSet;
			FormItem newLink;
			bool autoExec;
			bool autoClose;

			if(m_viewer.Map!=null) {
				TMLayerAttributes m_LayerAttributes=m_viewer.Map.Attributes[m_layer];;
				if(m_LayerAttributes!=null && m_LayerAttributes.globalLink.enabled) {
					newLink=FormItem.NewLink(xStart,yStart,0,0,m_LayerAttributes.globalLink.name,
						m_LayerAttributes.globalLink.cmd,m_LayerAttributes.globalLink.cmd,
						m_LayerAttributes.globalLink.autoExec,m_LayerAttributes.globalLink.autoClose,this);
					m_formItems.Add(newLink);
					if(xStart==8)
						xStart+=newLink.control.Width+10;
					else {
						xStart=8;
						yStart+=6+newLink.control.Height;
					}
				}
			}

			// Get links attached to this particular feature
			if(m_F!=null) {
				// Attached links are entities of type Other whose Geometry is an object array of
				// at least three items: [0] an int of flags, [1] the link text, [2] the command.
				entSet=m_F.ParentLayer.SelectEnts(m_F);
				foreach(TMEnt ent in entSet) {
					if(ent.EntType!=EntTypes.Link || ent.Geometry==null ||
						((object[]) ent.Geometry).Length<3)
						continue;

					type=(int) ((object[]) ent.Geometry)[0];

					autoExec=false;
					autoClose=false;
					// Bit 1 runs the link when the dialog opens and bit 2 closes the dialog after
					// it runs. Example: flags 3 sets both, flags 2 only auto-close.
					if((type&0x1)==0x1)
						autoExec=true;
					if((type&0x2)==0x2)
						autoClose=true;

					newLink=FormItem.NewLink(xStart,yStart,0,0,
						(string) ((object[]) ent.Geometry)[1],
						(string) ((object[]) ent.Geometry)[2],
						(string) ((object[]) ent.Geometry)[2],
						autoExec,autoClose,this);
					m_formItems.Add(newLink);
					if(xStart==8)
						xStart+=newLink.control.Width+10;
					else {
						xStart=8;
						yStart+=6+newLink.control.Height;
					}
				}
			}
			return yStart;
		}

		/// <summary>
		/// Creates a labelled text box for each String, int, DateTime, TimeSpan, Double or bool
		/// field, in field order. Fields of any other type get no item. Text boxes sit at x=125, so
		/// their left-placed labels fit in the margin.
		/// </summary>
		private void addFields(ref int yStart, bool readOnly) {
			int startMargin=4;
			int y=yStart+startMargin;
			int labelWidth=125;

			int i;
			TMFieldDef[] fieldDefs=m_layer.GetFieldDefs();
			TMFieldDef fd;
			FormItem fi;

			bool init=false;
			// With no feature the text boxes stay empty. The field index i must match the
			// feature's value order for ToString(i).
			if(m_F!=null) init=true;

			for(i=0;i<fieldDefs.Length;i++) {
				fd=fieldDefs[i];

				if(fd.DataType==typeof(String)) {
					int len=fd.MaxLength;
					// A string field with MaxLength 0 is sized as 32 characters.
					if(len==0) len=32;
					fi=FormItem.NewTBField(fd.Name,len,labelWidth,ref y,readOnly,this);
					if(init) fi.control.Text=m_F.ToString(i);
					m_formItems.Add(fi);
				}

				if(fd.DataType==typeof(int)) {
					fi=FormItem.NewTBField(fd.Name,12,labelWidth,ref y,readOnly,this);
					if(init) fi.control.Text=m_F.ToString(i);
					m_formItems.Add(fi);
				}
				
				if(fd.DataType==typeof(System.DateTime)) {
					fi=FormItem.NewTBField(fd.Name,12,labelWidth,ref y,readOnly,this);
					if(init) fi.control.Text=m_F.ToString(i);
					m_formItems.Add(fi);
				}

				if(fd.DataType==typeof(System.TimeSpan)) {
					fi=FormItem.NewTBField(fd.Name,12,labelWidth,ref y,readOnly,this);
					if(init) fi.control.Text=m_F.ToString(i);
					m_formItems.Add(fi);
				}

				if(fd.DataType==typeof(System.Double)) {
					fi=FormItem.NewTBField(fd.Name,16,labelWidth,ref y,readOnly,this);
					if(init) fi.control.Text=m_F.ToString(i);
					m_formItems.Add(fi);
				}

				if(fd.DataType==typeof(bool)) {
					fi=FormItem.NewTBField(fd.Name,8,labelWidth,ref y,readOnly,this);
					if(init) fi.control.Text=m_F.ToString(i);
					m_formItems.Add(fi);
				}
			}
			yStart=y;
		}

		public void addControl(Control ctrl)
		{
			ScrollArea.Controls.Add(ctrl);
		}

		struct formRuleStruct {
			public string type;
			public int x;
			public int y;
			public int w;
			public int h;
			public string text;
			public int style;
			public string cmd;
			public string hint;
			public Color color;

			/// <summary>
			/// Parses one rule line "type=x,y,w,h,text,style[,cmd,hint]". Only the first character
			/// of type matters, in either case. A line without "=", or starting with it, keeps type
			/// " " and is ignored by customizeLayout. W, H and B rules instead read "w=value",
			/// "h=value" and "b=r,g,b" from the first items.
			/// </summary>
			public formRuleStruct(string rule) {
				type=" ";
				x=0; y=0; w=0; h=0; text=""; style=0; cmd=""; hint=""; color=Color.Gray;

				int i=rule.IndexOf("=");
				if(i<1)
					return;
				type=rule.Substring(0,i).ToLower();

				rule=rule.Substring(i+1); // Now we deal with the string after the =

				string[] items=Tools.parseCsv(rule);

				if(items.Length>=6) {
					x=Tools.atoi(items[0]);
					y=Tools.atoi(items[1]);
					w=Tools.atoi(items[2]);
					h=Tools.atoi(items[3]);
					text=items[4];
					style=Tools.atoi(items[5]);
				}
		
				// Text gets 9 extra pixels of width and links get 8.
				if(type[0]=='t') // Text 
					w+=9;
		
				if(type[0]=='l' && items.Length>=8) {
					w+=8;
					cmd=items[6];
					hint=items[7];
				}

				if(type[0]=='w' && items.Length>=1)
					w=Tools.atoi(items[0]);
				
				if(type[0]=='h' && items.Length>=1)
					h=Tools.atoi(items[0]);

				if(type[0]=='b' && items.Length>=3) {
					int r,g,b;
					r=Tools.atoi(items[0]);
					g=Tools.atoi(items[1]);
					b=Tools.atoi(items[2]);
					color=Color.FromArgb(r,g,b);
				}
			}
		}

		/// <summary>
		/// Applies one rule per line, after normalising CR-LF and lone CR to LF. Example:
		/// "f=130,10,200,20,Name,2" moves the item named Name to (130,10), sizes it 200×20, and
		/// sets its label position from the value 2.
		/// </summary>
		private void customizeLayout(string rules) {

			if(rules==null) return;
		
			rules=rules.Replace("\r\n","\n");
			rules=rules.Replace("\r","\n");
			string[] styles=rules.Split('\n');

			formRuleStruct frs;

			foreach(string s in styles) {
				frs=new formRuleStruct(s);
				switch(frs.type[0]) {
					case 'F':
					case 'f': // field
					{
						FormItem itemToMove=this[frs.text];
						if(itemToMove==null) continue;
					
						// Replace the XY
						itemToMove.labelPos=(FieldLabelPositions) frs.style;
						itemToMove.setPosition(frs.x,frs.y,frs.w,frs.h);
					}
						break;
			
					case 'G':
					case 'g': {
						// I don't have to do anything since the datastructure is already set
					}
						break;
					
					case 'W':
					case 'w': 
						ScrollArea.Width=frs.w;
						break;

					case 'H':
					case 'h':
						ScrollArea.Height=frs.h;
						break;

					case 'B':
					case 'b': 
						this.BackColor=frs.color;
						break;

					case 'T':
					case 't': // Text
						// Text added here has its placeholders filled immediately from the fields
						// already created.
						m_formItems.Add(FormItem.NewText(frs.x,frs.y,frs.w,frs.h,frs.text,frs.style,this));
						break;
			
					case 'L':
					case 'l': // Hyperlink
						// Style 1 makes an underlined link label, style 2 a button; any other
						// style adds nothing. Rule-added links never auto-run or auto-close.
						if(frs.style==1) // Hyperlink
							m_formItems.Add(FormItem.NewLink(frs.x,frs.y,frs.w,frs.h,frs.text,frs.cmd,frs.hint,false,false,this));
						else if(frs.style==2) // Command Button
							m_formItems.Add(FormItem.NewButton(frs.x,frs.y,frs.w,frs.h,frs.text,frs.cmd,frs.hint,this));

						break;

					default:
						break;
				}
			}
		}

		private FormItem this[string name] 
		{
			get {
			foreach(FormItem fi in m_formItems) {
					if(fi.fieldName==name)
						return fi;
				}
				return null;
			}
		}

		private FormItem this[Control ctrl]
		{
			get {
				foreach(FormItem fi in m_formItems) {
					if(fi.control==ctrl)
						return fi;
				}
				return null;
			}
		}

		/// <summary>
		/// Finds the item owning the clicked control and fills its placeholders. It then sends each
		/// non-empty line of the command to the viewer's command processor in order. Auto-close
		/// sets DialogResult to Cancel after all lines have run.
		/// </summary>
		public void LinkClick(object sender, EventArgs e) {
			// The item that fired this event can be found simply by a linear search through the array
			string cmd;
			string[] cmds;

			FormItem fi=this[(Control)sender];

			cmd=fi.linkCmd;

			insertFieldVariables(ref cmd);

			cmd=cmd.Replace("\r\n","\n");
			cmd=cmd.Replace("\r","\n");
			cmds=cmd.Split('\n');

			foreach(string s in cmds) {
				if(s==null || s.Length<1) continue;
				if(!m_viewer.CmdProcessor.Do(s)) {
					if(!runFormCommand(s)) {
						MessageBox.Show("'"+s+"' is not a recognized command","Error executing command");
					}
				}
			}

			if(fi.autoClose)
				DialogResult= DialogResult.Cancel;
		}

		private bool runFormCommand(string cmd) {
			return false;
		}

		/// <summary>
		/// Replaces each "&lt;fieldname&gt;" case-insensitively with that text field's current
		/// text. Example: with field Name holding "Elm", "Zoom &lt;name&gt;" becomes "Zoom Elm".
		/// The lowercase copy is rebuilt after each replacement so search offsets stay aligned with
		/// cmd.
		/// </summary>
		public void insertFieldVariables(ref string cmd) {

			if(cmd.IndexOf('<')<0) return;

			string field;
			string replacement;
			string lcCmd=cmd.ToLower();

			foreach(FormItem fi in m_formItems) {
				if(fi.type==FormItemTypes.CBField || fi.type==FormItemTypes.TBField) {
					field="<"+fi.fieldName+">";
					field=field.ToLower();
					int start, from=0;
					while((start=lcCmd.IndexOf(field,from))>=0) {
						replacement=fi.getText();
						cmd=cmd.Remove(start,field.Length);
						cmd=cmd.Insert(start,replacement);
						lcCmd=cmd.ToLower();
						from=start+replacement.Length;
					}
				}
			}
		}
	}

	/// <summary>
	/// One control placed in the scroll area, plus what the form needs to act on it: its kind,
	/// field name, command, auto flags and an optional label for field boxes.
	/// </summary>
	public class FormItem
	{
		public FormItemTypes type;
		public Control control;
		public string fieldName;
		public string linkCmd;
		public bool autoRun;
		public bool autoClose;
		public FieldLabelPositions labelPos;
		private Label label;

		public static FormItem NewButton(int x, int y, int w, int h,
			string text, string cmd, string hint, FtrForm form)
		{
			Button newButton=new Button();
			newButton.Text=text;
			newButton.Left=x;
			newButton.Top=y;
			newButton.Width=w;
			newButton.Height=h;
			FormItem fi=new FormItem();
			newButton.Click += new EventHandler(form.LinkClick);
			fi.control=newButton;
			fi.type=FormItemTypes.Button;
			fi.linkCmd=cmd;

			// Add the control to the form
			form.addControl(fi.control);
			return fi;
		}

		public static FormItem NewLink(int x, int y, int w, int h,
			string text, string cmd, string hint, 
			bool autoExec, bool autoClose, FtrForm form)
		{
			Label newLinkLabel=new Label();
			newLinkLabel.Left=x;
			newLinkLabel.Top=y;
			// A width of 0 lets the label size itself to its text; otherwise the given width and
			// height are used.
			if(w==0)
				newLinkLabel.AutoSize=true;
			else {
				newLinkLabel.AutoSize=false;
				newLinkLabel.Width=w;
				newLinkLabel.Height=h;
			}
			newLinkLabel.Text=text;
			newLinkLabel.ForeColor=Color.Blue;
			newLinkLabel.Cursor=Cursors.Hand;
			newLinkLabel.Font=new Font(newLinkLabel.Font,FontStyle.Underline);
			FormItem fi=new FormItem();

			newLinkLabel.Click += new EventHandler(form.LinkClick);
			fi.control=newLinkLabel;
			fi.type=FormItemTypes.HyperLink;
			fi.linkCmd=cmd;
			fi.autoRun=autoExec;
			fi.autoClose=autoClose;
			// Add to form
			form.addControl(fi.control);
			return fi;
		}

		public static FormItem NewText(int x, int y, int w, int h,
			string text, int size, FtrForm form)
		{
			Label newTextLabel=new Label();
			newTextLabel.AutoSize=false;
			form.insertFieldVariables(ref text);
			newTextLabel.Text=text;
			newTextLabel.Left=x;
			newTextLabel.Top=y;
			newTextLabel.Width=w;
			newTextLabel.Height=h;
			switch(size) {
				case 1:
					newTextLabel.Font=new Font(newTextLabel.Font.FontFamily,14,FontStyle.Bold,GraphicsUnit.Point);
					break;
				case 2:
					newTextLabel.Font=new Font(newTextLabel.Font.FontFamily,24,FontStyle.Bold,GraphicsUnit.Point);
					break;
			}

			FormItem fi=new FormItem();

			fi.control=newTextLabel;
			fi.type=FormItemTypes.Text;

			// Add to form
			form.addControl(fi.control);
			return fi;
		}

		/// <summary>
		/// Width is 8 pixels per character. Example: len 100 gives 800, which exceeds 320. That
		/// makes a multiline box 320 wide and 22+800/320*16 = 22+2*16 = 54 high, using integer
		/// division. Advances y to 4 pixels below the box for the next field.
		/// </summary>
		public static FormItem NewTBField(string name, int len,
			int x, ref int y, bool readOnly,
			FtrForm form)
		{
			// Do some characterwise measurement
			int width;
			FormItem fi;
			fi=new FormItem();
			fi.type=FormItemTypes.TBField;

			TextBox tb=new TextBox();
			width=len*8;

			if(width>FtrForm.MAXFIELDWIDTH) {
				tb.Multiline=true;
				tb.Height=22+width/FtrForm.MAXFIELDWIDTH*16;
				tb.Width=FtrForm.MAXFIELDWIDTH;
				tb.ScrollBars=ScrollBars.Vertical;
			} else 
				tb.Width=width;

			tb.Left=x;
			tb.Top=y;

			tb.ReadOnly=readOnly;

			fi.control=tb;
			fi.fieldName=name;
			fi.labelPos=FieldLabelPositions.Left;

			// Add label
			Label label;
			label=new Label();
			label.Text=name;
			label.AutoSize=true;
	
			fi.label=label;
			// The label is positioned relative to the box, so the box's location must be set
			// first.
			fi.setLabelPosition();

			form.addControl(fi.control);
			form.addControl(fi.label);
			y=tb.Bottom+4;
			
			return fi;
		}

		/// <summary>
		/// Places the label against the control's current bounds; Hide leaves it where it was. It
		/// must be called again after the control moves, as setPosition does.
		/// </summary>
		private void setLabelPosition() {
			if(label==null) return;
			switch(labelPos) {
				case FieldLabelPositions.Hide:
					break;

				case FieldLabelPositions.Left:
					label.Left=control.Left-label.Width-4;
					label.Top=control.Top+2;
					break;
				case FieldLabelPositions.Top:
					label.Left=control.Left;
					label.Top=control.Top-label.Height;
					break;

				case FieldLabelPositions.Right:
					label.Left=control.Right+4;
					label.Top=control.Top+2;
					break;
				case FieldLabelPositions.Bottom:
					label.Left=control.Left;
					label.Top=control.Bottom;
					break;
				default:
					break;
			}
		}

		public void setPosition(int x, int y, int w, int h) {
			control.Left=x;
			control.Top=y;
			control.Width=w;
			control.Height=h;
			setLabelPosition();
		}

		/// <summary>
		/// Only text-box fields yield a value for placeholders; every other item gives an empty
		/// string.
		/// </summary>
		public string getText() {
			if(type==FormItemTypes.TBField)
				return control.Text;
			return "";
		}
	}
}
