namespace zaldaria
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	
	/// <summary>
	/// Description of ScriptControl.
	/// </summary>
	public interface ScriptControl
	{
		/// <summary>
		/// Each script-aware control carries a method name, and it is null after a parameterless
		/// constructor until setMethodName.
		/// </summary>
		string getMethodName();
		
		void setMethodName(string str);
	}
	
	public class FireScriptEventArgs
	{
		private string name;
		private EventArgs args;
		
		public FireScriptEventArgs(string eventName, EventArgs e)
		{
			name = eventName;
			args = e;
		}
		
		public string getName()
		{
			return name;
		}
		
		public EventArgs getArgs()
		{
			return args;
		}
	}
	
	/// <summary>
	/// Description of ScriptLabeledText.
	/// </summary>
	public class ScriptLabeledText : LabeledText, ScriptControl
	{
		protected string methodName;
		
		public ScriptLabeledText(string methodName, string caption, string tooltip, int width, int mode) : base(caption, tooltip, width, mode)
		{
			this.methodName = methodName;
			// Leave fires on every exit from the box, so OnTextChanged is raised even when the
			// text is unchanged.
			getBox().Leave += new EventHandler(box_Leave);
		}
		
		// the text is taken when the box is left
		public event TextChangedEventHandler OnTextChanged;
		
		private void box_Leave(object sender, EventArgs e)
		{
			if (OnTextChanged != null)
				OnTextChanged(this, e);
		}
		
		/// <summary>
		/// Leave is not hooked here, so OnTextChanged never fires for a control made this way.
		/// </summary>
		public ScriptLabeledText() : base()
		{
		}
		
		public virtual string getMethodName()
		{
			return methodName;
		}
		
		public virtual void setMethodName(string str)
		{
			methodName = str;
		}
	}
	
	/// <summary>
	/// Description of ScriptButton.
	/// </summary>
	public class ScriptButton : System.Windows.Forms.Button, ScriptControl
	{
		protected string methodName;
		
		public ScriptButton(string methodName)
		{
			this.methodName = methodName;
		}
		
		public ScriptButton() : base()
		{
		}
		
		public virtual string getMethodName()
		{
			return methodName;
		}

		public virtual void setMethodName(string str)
		{
			methodName = str;
		}
	}
	
	/// <summary>
	/// Description of ScriptCheckBox.
	/// </summary>
	public class ScriptCheckBox : System.Windows.Forms.CheckBox, ScriptControl
	{
		protected string methodName;
		
		public ScriptCheckBox(string methodName)
		{
			this.methodName = methodName;
		}
		
		public ScriptCheckBox() : base()
		{
		}
		
		public virtual string getMethodName()
		{
			return methodName;
		}
		
		public virtual void setMethodName(string str)
		{
			methodName = str;
		}
	}
	
	/// <summary>
	/// Description of ScriptMenuItem.
	/// </summary>
	public class ScriptMenuItem : System.Windows.Forms.MenuItem, ScriptControl
	{
		protected string methodName;
		
		// the window's own item, when this is its copy in the main window's merged menu bar
		private ScriptMenuItem source;
		
		public ScriptMenuItem(string methodName)
		{
			this.methodName = methodName;
		}
		
		// the merged menu bar shows a copy of the item: a click on the copy clicks the window's item and
		// shows the caption its handler left there
		public override MenuItem CloneMenu()
		{
			ScriptMenuItem item = new ScriptMenuItem(methodName);
			// The properties are copied first. source is set only on the copy, so the original
			// keeps source null.
			item.CloneMenu(this);
			item.source = this;
			return item;
		}
		
		protected override void OnClick(EventArgs e)
		{
			// A copy never raises its own Click. PerformClick runs the handlers attached to the
			// window's item, and the Text copy has to come after it.
			if (source == null)
			{
				base.OnClick(e);
				return;
			}
			source.PerformClick();
			Text = source.Text;
		}
		
		public ScriptMenuItem() : base()
		{
		}
		
		public virtual string getMethodName()
		{
			return methodName;
		}
		
		public virtual void setMethodName(string str)
		{
			methodName = str;
		}
	}
	
	/// <summary>
	/// A script-aware SimpleGrid.Grid object.
	/// </summary>
	public class ScriptGrid : SimpleGrid.Grid, ScriptControl
	{
		protected string methodName;
		
		public ScriptGrid(string methodName) : base()
		{
			this.methodName = methodName;
		}
		
		public ScriptGrid()
		{
		}
		
		public virtual string getMethodName()
		{
			return methodName;
		}
		
		public virtual void setMethodName(string str)
		{
			methodName = str;
		}
	}
	
	/// <summary>
	/// A script-aware GridPage object.
	/// </summary>
	public class ScriptGridPage : GridPage, ScriptControl
	{
		protected string methodName;
		
		/// <summary>
		/// The trailing 0 is passed to GridPage unchanged.
		/// </summary>
		public ScriptGridPage(string methodName, string tabName, int columns, int rows, int mode) : base(tabName, columns, rows, mode, 0)
		{
			this.methodName = methodName;
		}
		
		public ScriptGridPage() : base()
		{
		}
		
		public virtual string getMethodName()
		{
			return methodName;
		}
		
		public virtual void setMethodName(string str)
		{
			methodName = str;
		}
	}
}
