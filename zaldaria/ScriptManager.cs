/*
 * Compiles C# script files through CSScript, lists them, and keeps their paths in scripts.txt
 * beside the assembly, loading that list when constructed. Windows registered through AddChild are
 * kept with their ROM type in parallel lists. Each script whose AppliesTo matches a window's type
 * gets an instance for that window, both when the window is added and when the script is loaded
 * later. Control events from ROM windows are routed to the named script method, and OnOpenRom lets
 * scripts take files of unknown type.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using CSScriptLibrary;

namespace zaldaria
{
	public partial class ScriptManager : System.Windows.Forms.Form
	{
		protected CSScript scripting;
		protected ArrayList parents; 	//elements that accept child objects
		/// <summary>
		/// Full script paths, in the same order as the list box items, so selected index i maps to
		/// paths[i].
		/// </summary>
		protected ArrayList paths;
		protected ArrayList types;	//rom type of each parent
		protected string listFile;	//the loaded scripts' paths, kept for the next start
		private System.Windows.Forms.ListBox scripts;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem load;
		private System.Windows.Forms.MenuItem reload;
		private System.Windows.Forms.MenuItem selectAll;
		private System.Windows.Forms.MenuItem unload;
		private System.Windows.Forms.Button loadBtn;
		private System.Windows.Forms.Button close;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.ComponentModel.Container components = null;

		public ScriptManager()
		{
			InitializeComponent();
			scripting = new CSScript();
			parents = new ArrayList(10);
			paths = new ArrayList(10);
			types = new ArrayList(10);
			// Each line of the list file is a path to load. AddScript leaves out of the list any
			// path that fails to compile or is already listed.
			listFile = Path.Combine(Path.GetDirectoryName(typeof(ScriptManager).Assembly.Location), "scripts.txt");
			if(File.Exists(listFile))
			{
				foreach(string path in File.ReadAllLines(listFile))
				{
					AddScript(path);
				}
			}
		}

		public CSScript CSScript
		{
			get { return scripting; }
		}

		public void AddChild(child ch)
		{
			ch.OnFunctionCalled += new ScriptFunctionCallHandler(this.child_FunctionCalled);
			AddChild(ch, ch.getRomType());
		}

		public void AddChild(Form host, string romType)
		{
			// The window and its type are stored before InstantiateObjects runs, because it finds
			// the type through the window's index in parents.
			parents.Add(host);
			types.Add(romType);
			host.Closed += new EventHandler(this.host_Closed);
			InstantiateObjects(host);
		}

		private void host_Closed(object sender, EventArgs e)
		{
			int i = parents.IndexOf(sender);
			// Removing the same index from both lists keeps each type paired with its window.
			parents.RemoveAt(i);
			types.RemoveAt(i);
		}

		//a script control's handler runs on the script's instance for that window
		private void child_FunctionCalled(object sender, ScriptFunctionCallArgs args)
		{
			string method = args.getMethod();
			if(scripting.hasMethod(method))
			{
				// The script method receives the main window, the sending ROM window, the control
				// and that control's event args.
				scripting.getScript(method).ExecuteMethod(sender, CSScript.getMethod(method), new object[] {this.MdiParent, sender, args.getComponent(), args.getEventArgs()});
			}
		}

		//asks the scripts that have OnOpenRom to open a file of no known type
		public RomRep.HondaEcu OnOpenRom(OnOpenRomArgs ra)
		{
			foreach(Script script in scripting.Scripts)
			{
				if(script.ScriptType.GetMethod("OnOpenRom") != null)
				{
					// Every script with OnOpenRom runs, even after one has marked the file
					// openable. The result is read from the shared args only once, at the end.
					script.ExecuteMethod(null, "OnOpenRom", new object[] {ra});
				}
			}
			return ra.isOpenable() ? ra.getRom() : null;
		}

		public child GetChild(int index)
		{
			return (child)(parents[index]);
		}

		public child[] GetChildArray()
		{
			// Throws if any window added through the Form overload is not a child.
			return (child[])parents.ToArray(typeof(child));
		}

		public void InstantiateObjects(Form ch)
		{
			ArrayList list = null;
			Script script = null;
			object[] args = null;

			list = scripting.Scripts;

			for(int i=0; i<list.Count; i++)
			{
				script = (Script)list[i];
				// Only scripts whose AppliesTo pattern matches this window's ROM type get an
				// instance.
				if(!Common.isMatch(script.AppliesTo, (string)types[parents.IndexOf(ch)], false))
					continue;
				args = new object[2];
				args[0] = this.MdiParent;
				args[1] = ch;
					
				script.CreateInstance(ch, args);		
			}
		}

		public string CompileAndLoadScript(string path)
		{
			Exception exc = null;
			Script s = null;

			try 
			{
				// A null result or an exception gives null, which AddScript treats as not loaded.
				// Exceptions are shown in a message box.
				s = scripting.CompileAndLoad(path);
				if (s != null)
				{ 
					LoadScript(s);
					return s.ScriptTitle;
				}
			}
			catch(Exception e)
			{
				exc = e;
				MessageBox.Show(exc.Message+"\n\n"+exc.Source+"\n\n"+exc.StackTrace);
			}				
			return null;
		}

		//a new script reaches the windows already open
		protected void LoadScript(Script s)
		{
			for(int i=0; i<parents.Count; i++)
			{
				if(Common.isMatch(s.AppliesTo, (string)types[i], false))
				{
					s.CreateInstance(parents[i], new object[] {this.MdiParent, parents[i]});
				}
			}
		}

		public void AddScript(string path)
		{
			// The full path lets the same file given two ways count as a duplicate. A duplicate is
			// still compiled and loaded again, but it is listed only once.
			path = Path.GetFullPath(path);
			string title = CompileAndLoadScript(path);
			if(title != null && !paths.Contains(path))
			{
				scripts.Items.Add(title);
				paths.Add(path);
			}
		}

		protected void SaveScriptsToFile()
		{
			File.WriteAllLines(listFile, (string[])paths.ToArray(typeof(string)));
		}

		private void load_Click(object sender, System.EventArgs e)
		{
			openFileDialog1.Filter = "C# scripts (*.cs)|*.cs|All files (*.*)|*.*";
			if(openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				AddScript(openFileDialog1.FileName);
				SaveScriptsToFile();
			}
		}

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
		private void InitializeComponent()
		{
			this.scripts = new System.Windows.Forms.ListBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.load = new System.Windows.Forms.MenuItem();
			this.reload = new System.Windows.Forms.MenuItem();
			this.selectAll = new System.Windows.Forms.MenuItem();
			this.unload = new System.Windows.Forms.MenuItem();
			this.loadBtn = new System.Windows.Forms.Button();
			this.close = new System.Windows.Forms.Button();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// scripts
			// 
			this.scripts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.scripts.ContextMenu = this.contextMenu1;
			this.scripts.Location = new System.Drawing.Point(8, 8);
			this.scripts.Name = "scripts";
			this.scripts.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.scripts.Size = new System.Drawing.Size(336, 212);
			this.scripts.TabIndex = 0;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.load,
																						 this.reload,
																						 this.selectAll,
																						 this.unload});
			// 
			// load
			// 
			this.load.Index = 0;
			this.load.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			this.load.Text = "Load";
			this.load.Click += new System.EventHandler(this.load_Click);
			// 
			// reload
			// 
			this.reload.Index = 1;
			this.reload.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.reload.Text = "Reload";
			this.reload.Click += new System.EventHandler(this.reload_Click);
			// 
			// selectAll
			// 
			this.selectAll.Index = 2;
			this.selectAll.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.selectAll.Text = "Select all";
			this.selectAll.Click += new System.EventHandler(this.selectAll_Click);
			// 
			// unload
			// 
			this.unload.Index = 3;
			this.unload.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.unload.Text = "Unload";
			this.unload.Click += new System.EventHandler(this.unload_Click);
			// 
			// loadBtn
			// 
			this.loadBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.loadBtn.Location = new System.Drawing.Point(176, 248);
			this.loadBtn.Name = "loadBtn";
			this.loadBtn.Size = new System.Drawing.Size(80, 32);
			this.loadBtn.TabIndex = 1;
			this.loadBtn.Text = "Load";
			this.loadBtn.Click += new System.EventHandler(this.loadBtn_Click);
			// 
			// close
			// 
			this.close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.close.Location = new System.Drawing.Point(264, 248);
			this.close.Name = "close";
			this.close.Size = new System.Drawing.Size(80, 32);
			this.close.TabIndex = 2;
			this.close.Text = "Close";
			this.close.Click += new System.EventHandler(this.close_Click);
			// 
			// ScriptManager
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(352, 286);
			this.Controls.Add(this.close);
			this.Controls.Add(this.loadBtn);
			this.Controls.Add(this.scripts);
			this.MaximizeBox = false;
			this.Name = "ScriptManager";
			this.ShowInTaskbar = false;
			this.Text = "Script Manager";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScriptManager_Closing);
			this.ResumeLayout(false);
		}
		private void reload_Click(object sender, System.EventArgs e)
		{
			for(int i=0; i<scripts.Items.Count; i++)
			{
				if(scripts.GetSelected(i))
				{
					// Recompiles from the stored path and instantiates the script again for
					// matching windows. The list entry and its title stay as they were.
					CompileAndLoadScript((string)paths[i]);
				}
			}
		}

		private void selectAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0; i<scripts.Items.Count; i++)
			{
				scripts.SetSelected(i, true);
			}
		}

		private void unload_Click(object sender, System.EventArgs e)
		{
			//from the end, so removing an item leaves the selection of those before it as it was (mono)
			for(int i=scripts.Items.Count-1; i>=0; i--)
			{
				if(scripts.GetSelected(i))
				{
					scripting.Unload((string)paths[i]);
					scripts.Items.RemoveAt(i);
					paths.RemoveAt(i);
				}
			}
			// The saved list is rewritten once, after all removals.
			SaveScriptsToFile();	
		}

		private void close_Click(object sender, System.EventArgs e)
		{
			this.Visible = false;
		}

		private void loadBtn_Click(object sender, System.EventArgs e)
		{
			load_Click(null,null);
		}

		private void ScriptManager_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(e.CloseReason == CloseReason.UserClosing)
			{
				// A user close only hides the form, so the instance and its loaded scripts
				// survive. Other close reasons, such as the main window closing, proceed.
				e.Cancel = true;
				this.Visible = false;
			}
		}
	}
}
