/*
 * Keeps a list box of loaded scripts, with each one's file path in a parallel list at the same
 * index. CompileAndLoadScript compiles and loads a file through the scripting engine, and AddChild
 * records a child window and has every loaded script create an instance for it. Selected rows can
 * be reloaded or unloaded by their stored paths. Closing only hides the window, so its lists and
 * scripts stay alive.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using zaldaria.Csv;
using zaldaria.Consolas;

namespace zaldaria
{
	/// <summary>
	/// Summary description for ScriptManager.
	/// </summary>
	public partial class ScriptManager : System.Windows.Forms.Form
    {
        protected CSScriptLibrary.CSScript	scripting;
        /// <summary>
        /// Child windows registered through AddChild, in the order they were added.
        /// </summary>
        protected ArrayList                 parents;
        /// <summary>
        /// File path of each script, at the same index as its row in the scripts list box;
        /// unloading removes both together.
        /// </summary>
        protected ArrayList                 paths;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox scripts;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem load;
		private System.Windows.Forms.MenuItem reload;
		private System.Windows.Forms.MenuItem selectAll;
		private System.Windows.Forms.MenuItem unload;
		private System.Windows.Forms.Button loadBtn;
		private System.Windows.Forms.Button close;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        public ScriptManager()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            scripting = new CSScriptLibrary.CSScript();
            parents   = new ArrayList(10);
            paths     = new ArrayList(10);
        }

        public void AddChild(child ch)
        {
            parents.Add(ch);
            // Scripts loaded earlier are instantiated for the new child at once.
            InstantiateObjects(ch);
        }

        public child GetChild(int index)
        {
            return (child)parents[index];
        }

        public child[] GetChildArray()
        {
            return (child[])parents.ToArray(typeof(child));
        }

        public void InstantiateObjects(child ch)
        {
            ArrayList als = scripting.Scripts;
            for(int x = 0; x < als.Count; x++)
            {
                object o = als[x];
                // Every script gets the same two arguments: the MDI parent and the child.
                object[] oarr = { MdiParent, ch };
                ((CSScriptLibrary.Script)o).CreateInstance(ch, oarr);
            }
        }

        public string CompileAndLoadScript(string path)
        {
            try
            {
                CSScriptLibrary.Script script = scripting.CompileAndLoad(path);
                if(script != null)
                {
                    LoadScript(script);
                    // The caller gets the script's title; null means no script was produced.
                    return script.ScriptTitle;
                }
                else
                    return null;
            }
            catch(Exception e)
            {
                // Any compile or load error is shown to the user with its source and stack trace,
                // and reported as null instead of thrown.
                MessageBox.Show(e.Message + "\n\n" +
                    e.Source  + "\n\n" +
                    e.StackTrace);
				return null;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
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
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // scripts
            // 
            this.scripts.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.scripts.ContextMenu = this.contextMenu1;
            this.scripts.Location = new System.Drawing.Point(8, 24);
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
            this.loadBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.loadBtn.Location = new System.Drawing.Point(176, 248);
            this.loadBtn.Name = "loadBtn";
            this.loadBtn.Size = new System.Drawing.Size(80, 32);
            this.loadBtn.TabIndex = 1;
            this.loadBtn.Text = "Load";
            this.loadBtn.Click += new System.EventHandler(this.loadBtn_Click);
            // 
            // close
            // 
            this.close.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.close.Location = new System.Drawing.Point(264, 248);
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(80, 32);
            this.close.TabIndex = 2;
            this.close.Text = "Close";
            this.close.Click += new System.EventHandler(this.close_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "Loaded Scripts:";
            // 
            // ScriptManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(352, 286);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.close);
            this.Controls.Add(this.loadBtn);
            this.Controls.Add(this.scripts);
            this.MaximizeBox = false;
            this.Name = "ScriptManager";
            this.ShowInTaskbar = false;
            this.Text = "Script Manager";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ScriptManager_Closing);
            this.ResumeLayout(false);

        }
		#endregion

        private void reload_Click(object sender, System.EventArgs e)
        {
            // Recompiles each selected row from the path stored at its index.
            for(int i = 0; i < scripts.Items.Count; i++)
                if(scripts.GetSelected(i))
                    CompileAndLoadScript((string)paths[i]);
        }

        private void selectAll_Click(object sender, System.EventArgs e)
        {
            for(int i = 0; i < scripts.Items.Count; i++)
                scripts.SetSelected(i, true);
        }

        private void unload_Click(object sender, System.EventArgs e)
        {
            for(int i = 0; i < scripts.Items.Count; i++)
			{
				if(scripts.GetSelected(i))
				{
					scripting.Unload((string)paths[i]);
					scripts.Items.RemoveAt(i);
					paths.RemoveAt(i);
					// RemoveAt shifts later rows up, so i steps back. With rows 1 and 2 selected,
					// row 1 goes, old row 2 becomes row 1, and it is checked again.
					i--;
				}
			}
			SaveScriptsToFile();
        }

        private void close_Click(object sender, System.EventArgs e)
        {
            Visible = false;
        }

        private void loadBtn_Click(object sender, System.EventArgs e)
        {
            load_Click(null, null);
        }

        private void ScriptManager_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close and hiding instead keeps the form, its lists and the loaded
            // scripts for the next time it is shown.
            e.Cancel = true;
            Visible = false;
        }
	}
}
