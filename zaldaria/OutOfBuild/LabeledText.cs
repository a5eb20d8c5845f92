/*
 * A Windows Forms panel that pairs a text box with an optional caption label above it and an
 * optional tooltip. The constructors and setCaption build the child controls through setup, whose
 * layout depends on whether the caption is empty. The mode decides whether key presses go to the
 * integer or the decimal input handler. Both Enter and leaving the box raise OnTextChanged, and
 * getIntValue and getDblValue parse the box text on demand.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zaldaria
{
    public class LabeledText : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Values for mode; LTMODETEXT matches neither branch in box_KeyPress, so its keys reach
		/// the box without going through either handler.
		/// </summary>
		public const int LTMODEINT = 0,LTMODEDOUBLE = 1,LTMODETEXT = 2;

		protected int mode;
		protected System.Windows.Forms.TextBox box;
		protected System.Windows.Forms.Label label;
		protected System.Windows.Forms.ToolTip tt;

		public LabeledText(String caption, String tooltip, int width, int mode)
		{
			this.mode = mode;
			setup(caption,tooltip,width);
		}
		public LabeledText(String caption, String tooltip, int mode)
		{
			this.mode = mode;
			setup(caption,tooltip,80);
		}
		/// <summary>
		/// Integer mode, no caption and no tooltip at a width of 80, so the panel holds only the
		/// box.
		/// </summary>
		public LabeledText()
		{
			this.mode = LabeledText.LTMODEINT;
			setup("","",80);
		}
		/// <summary>
		/// The panel is one pixel wider than width, and with a label the box is 8 pixels narrower
		/// to allow for its x=8 indent from setup; for example, width 100 gives a panel of 101 and
		/// a box of 92.
		/// </summary>
		public void setWidth(int width) 
		{
			this.Size = new Size(width+1,this.Size.Height);
			if(label != null)
			{
				box.Size = new Size(width-8,box.Size.Height);
				label.Size = new Size(width,label.Size.Height);
			}
			else
			{
				box.Size = new Size(width,box.Size.Height);
			}
		}
		public void setText(String txt) 
		{
			box.Text = txt;
		}
		public void setCaption(String str) 
		{
			if(label != null) 
			{
				label.Text = str;
			}
			else
			{
				// With no label the layout has to be rebuilt: the old box is removed, setup
				// recreates the box and the label at the current width (panel width minus the
				// extra pixel), and then the text and any tooltip are copied over.
				TextBox old = box;
				this.Controls.Remove(old);
				setup(str,"",this.Size.Width-1);
				box.Text = old.Text;
				if(tt != null)
					tt.SetToolTip(box,tt.GetToolTip(old));
			}
		}
		public String getCaption() 
		{
			return label != null ? label.Text : "";
		}
		public void setToolTip(String str) 
		{
			if(tt == null)
				tt = new ToolTip();
			tt.SetToolTip(this.box,str);
		}
		public void setMode(int m) 
		{
			this.mode = m;
		}
		public int getMode() 
		{
			return this.mode;
		}
		public TextBox getBox() 
		{
			return this.box;
		}
		public Label getLabel() 
		{
			return this.label;
		}
		/// <summary>
		/// Parses the box text with Convert.ToSingle and returns a float, so text that is not a
		/// number throws FormatException.
		/// </summary>
		public float getDblValue() 
		{
			return Convert.ToSingle(this.box.Text);
		}
		public int getIntValue()
		{
			return Convert.ToInt32(this.box.Text);
		}

		/// <summary>
		/// A non-empty caption gets a 16-pixel label at the top with the box below it at (8,16). An
		/// empty caption puts the box at the origin and shrinks the panel to the box height plus
		/// one. A ToolTip is created only for a non-empty tooltip string, and neither string may be
		/// null because Equals is called on both.
		/// </summary>
		protected void setup(String str, String tooltip, int width)
		{
			this.Size = new Size(width+1,40);
			box = new TextBox();
			box.Name = "box";
			box.Text = "";
			box.Location = new Point(8,16);
			box.TabIndex = 0;
			box.Size = new Size(width-8,20);
			// The handlers are attached to every new box, so a box rebuilt by setCaption still
			// filters keys and raises OnTextChanged.
			box.KeyPress +=new KeyPressEventHandler(box_KeyPress);
			box.Leave +=new EventHandler(box_Leave);
			this.Controls.Add(this.box);
			if(str.Equals("")) 
			{
				box.Location = new Point(0,0);
				this.Size = new Size(width+1,box.Size.Height+1);
			}
			else
			{
				label = new Label();
				label.Location = new Point(0,0);
				label.Name = "label";
				label.Size = new Size(width,16);
				label.TabIndex = 1;
				label.Text = str;
				this.Controls.Add(this.label);
			}
			if(!tooltip.Equals("")) 
			{
				tt = new ToolTip();
				tt.AutoPopDelay = 5000;
				tt.InitialDelay = 1000;
				tt.ReshowDelay = 500;
				tt.ShowAlways = true;
				tt.SetToolTip(box,tooltip);
			}
		}

		/// <summary>
		/// Ignores its arguments and passes the panel itself as the sender.
		/// </summary>
		private void box_Leave(Object sender, EventArgs e) 
		{
			if(OnTextChanged != null) 
			{
				raise_OnTextChanged(this,new EventArgs());
			}
		}

		private void box_KeyPress(Object sender, KeyPressEventArgs e) 
		{
			if(mode == LabeledText.LTMODEINT)
				Common.handleIntKeyPress(box,e,false);
			if(mode == LabeledText.LTMODEDOUBLE)
				Common.handleDoubleKeyPress(box,e,false);
			// Enter reuses the leave path, so it raises OnTextChanged without moving focus.
			if(e.KeyChar == '\r')
				this.box_Leave(null,null);
		}
		public event TextChangedEventHandler OnTextChanged;

		protected void raise_OnTextChanged(Object sender, EventArgs e) { if (OnTextChanged != null) OnTextChanged(sender, e); }
	}
}
