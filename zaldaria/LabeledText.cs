/*
 * A panel with a text box, an optional caption label above it and an optional tooltip; keystrokes
 * into the box are filtered by mode. setup builds the controls and sizes the panel. With an empty
 * caption, the box moves to the top and the panel shrinks to the box's height. Integer mode
 * accepts only digits and backspace, and double mode also accepts one decimal point.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace zaldaria {
	public class LabeledText : System.Windows.Forms.Panel {
		public const int LTMODEINT = 0;
		public const int LTMODEDOUBLE = 1;
		public const int LTMODETEXT = 2;

		protected int mode;
		protected System.Windows.Forms.TextBox box;
		protected System.Windows.Forms.Label label;
		protected System.Windows.Forms.ToolTip tt;

	public LabeledText(String caption, String tooltip, int width, int mode) {
	  this.mode = mode;
		setup(caption, tooltip, width);
	}

	public LabeledText(String caption, String tooltip, int mode) {
	  this.mode = mode;
		setup(caption, tooltip, 80);
	}

	public LabeledText() {
	   mode = LTMODEINT;
		 setup("", "", 80);
	}

	public void setWidth(int width) {
		Size size = Size;
		// The panel is one pixel wider than the requested width, as in setup, and the box is 8
		// narrower when there is a label because it is offset 8 to the right.
		size.Width = width + 1;
		Size = size;
		if (label != null) {
			size = box.Size;
			size.Width = width - 8;
			box.Size = size;

			size = label.Size;
			size.Width = width;
			label.Size = size;
		} else {
			size = box.Size;
			size.Width = width;
			box.Size = size;
		}


	}

	public void setText(String txt) {
		box.Text = txt;
	}

	public void setCaption(String str) {
		if (label != null) {
			label.Text = str;
		} else {
			String txt = box.Text;
			box.Dispose();
			// A box built without a caption has no label, so the box is disposed and rebuilt by
			// setup, with Size.Width - 1 giving back the original width. The text is restored
			// afterwards, but the tooltip is not carried over.
			setup(str, "", Size.Width - 1);
			box.Text = txt;
		}
	}

	public void setToolTip(String str) {
		if (tt == null) {
			tt = new ToolTip();
		}
		tt.SetToolTip(box, str);
	}

  public void setMode(int m) {
	  mode = m;
	}

  public int getMode() { return mode; }
	public TextBox getBox() { return box; }
	public Label getLabel() { return label; }
	/// <summary>
	/// Convert throws on text that does not parse, such as an empty box or a lone point, which the
	/// key filter allows.
	/// </summary>
	public double getDblValue() { return Convert.ToDouble(box.Text); }
	public int getIntValue() { return Convert.ToInt32(box.Text); }

	protected void setup(String str, String tooltip, int width) {
		// this panel
		Size = new Size(width + 1, 40);

		// textbox at the bottom of the panel
		box = new TextBox();
		box.Name = "box";
		box.Text = "";
		box.Location = new Point(8, 16);
		box.TabIndex = 0;
		box.Size = new Size(width - 8, 20);
		box.KeyPress += new KeyPressEventHandler(box_KeyPress);
		Controls.Add(box);

		if (str.Equals("")) {			
			box.Location = new Point(0, 0);
			Size = new Size(width+1, box.Size.Height+1);
		} else {
			// if the label has a name, create it and add it here
			label = new Label();
			label.Location = new Point(0, 0);
			label.Name = "label";
			label.Size = new Size(width, 16);
			label.TabIndex = 1;
			label.Text = str;
			Controls.Add(label);
		}

		if (!tooltip.Equals("")) {
			tt = new ToolTip();
			tt.AutoPopDelay = 5000;
			tt.InitialDelay = 1000;
			tt.ReshowDelay = 500;
			tt.ShowAlways = true;
			tt.SetToolTip(box, tooltip);
		}
	}

	private void box_KeyPress(Object sender, KeyPressEventArgs e) {
		Regex r = null;


		if (mode == LTMODEINT) {
            // 0x30 to 0x39 are the digits; backspace passes so text can still be deleted.
            if (e.KeyChar < 0x30 || e.KeyChar > 0x39) {
                // Stop the character from being entered into the control since it is non-numerical.
                if (e.KeyChar != (char)0x8) {
                    e.Handled = true;
                }
            }
		}

		if (mode == LTMODEDOUBLE) {
			// Both digit runs may be empty, so this matches whenever the current text, before the
			// key is added, already holds a point.
			r = new Regex("[0-9]*\\.[0-9]*");
			bool ismatch = r.IsMatch(box.Text);
            if (e.KeyChar < 0x30 || e.KeyChar > 0x39) {
                // Stop the character from being entered into the control since it is non-numerical.
			  if (e.KeyChar != (char)0x8) {
                // A non-digit is blocked unless it is a point and no point is present yet, so 12
                // accepts a point but 1.5 rejects a second one.
                if (ismatch || e.KeyChar != (char)0x2E) {
                    e.Handled = true;
                }
			  }
            }
		}
	}

	}
}
