/*
 * Exposes this child form to scripts. Scripts build check boxes, buttons, text fields, grids,
 * group boxes, menu items and map tabs, each tied by name to a script handler and registered with
 * that script through the parent Form1's ScriptManager. User actions on those controls pass
 * through the script_Call overloads, which raise OnFunctionCalled with the handler's method name.
 * Scripts can also subscribe handler methods to named form events, which fireScriptEvent
 * dispatches when a ROM byte or map cell changes, a control group is added or the log analyzer
 * opens. Every Create and Add method casts MdiParent to Form1, so the form must already be
 * parented.
 */
namespace zaldaria {
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    
    using CSScriptLibrary;
    
    using SerialPorts;
    using SimpleGrid;
    using RomRep;
    
    public partial class child : System.Windows.Forms.Form {
        
        #region events
            
        /// <summary>
        /// Raised by script_Call for every control action and every matched event subscription; it
        /// carries the method name, the originating sender and the original arguments.
        /// </summary>
        public event ScriptFunctionCallHandler OnFunctionCalled;
        
        /// <summary>
        /// Raised with the new options object as sender, so listeners can adjust it.
        /// </summary>
        public event EventHandler OnAutotuneOptionsCreated;
        
        public event EventHandler OnEmulationOptionsCreated;
        
        public event EventHandler OnLoggerCreated;
        
        public event EventHandler OnLoggerOpened;
        
        public event EventHandler OnLogAnalyzerCreated;
        
        public event EventHandler OnLogAnalyzerOpened;
        
        public event EventHandler OnExtraTablesCreated;
            
        #endregion
        
        #region Private Variables
            
        /// <summary>
        /// EventSubscription entries appended by subscribeToEvent and scanned in insertion order by
        /// fireScriptEvent; the same event and handler pair may appear more than once.
        /// </summary>
        private System.Collections.ArrayList eventSubscribe = new System.Collections.ArrayList();
        
        /// <summary>
        /// Created lazily by AddControlToScriptPage with a single "Script Functions" tab, and null
        /// until the first control group is added.
        /// </summary>
        private TabPage[] scriptPages;
        
        /// <summary>
        /// Set by rom_ByteChange and cleared by setRomSaved; read through getWasEdited.
        /// </summary>
        private bool edited;
        
        /// <summary>
        /// Stays null until addLoggerRule is first called, so getLoggerRules returns null when no
        /// script has added a rule.
        /// </summary>
        private System.Collections.ArrayList loggerrules;
        
        /// <summary>
        /// Stays null until addLogAnalyzerRule is first called; getLogAnalyzerRules returns null in
        /// that case.
        /// </summary>
        private System.Collections.ArrayList analyzerules;
        
        /// <summary>
        /// Mode values passed to changeCell; setFuelCell passes FUELMODE (0).
        /// </summary>
        public static int FUELMODE = 0;
        
        public static int IGNMODE = 1;
        
        #endregion
    
        #region Private Methods
            
        /// <summary>
        /// Central dispatch: does nothing when no one listens to OnFunctionCalled, otherwise wraps
        /// the method name, sender and args into one ScriptFunctionCallArgs.
        /// </summary>
        private void script_Call(object sender, String method, EventArgs args) {
            if (OnFunctionCalled != null) {
                OnFunctionCalled(this, new ScriptFunctionCallArgs(method, sender, args));
            }
        }
        
        /// <summary>
        /// Grid and plain-event overloads: the sender must be a ScriptControl, since the cast
        /// throws otherwise, and its stored handler name becomes the method to call.
        /// </summary>
        private void script_Call(object sender, SimpleGrid.CellEvent args) {
            this.script_Call(sender, ((ScriptControl) sender).getMethodName(), args);
        }
        
        private void script_Call(object sender, EventArgs args) {
            this.script_Call(sender, ((ScriptControl) sender).getMethodName(), args);
        }
        
        /// <summary>
        /// Calls script_Call once for every subscription whose event name matches exactly
        /// (case-sensitive Equals), so a handler subscribed twice runs twice. With no subscriptions
        /// the guard skips the loop entirely.
        /// </summary>
        private void fireScriptEvent(object sender, String eventname, EventArgs args) {
            int cnt = 0;
            if ((cnt < this.eventSubscribe.Count)) {
                do  {
                    EventSubscription es = ((EventSubscription)(this.eventSubscribe[cnt]));
                    if (es.getEventName().Equals(eventname)) {
                        this.script_Call(sender, es.getMethodName(), args);
                    }
                    cnt = (cnt + 1);
                }
                while ((cnt < this.eventSubscribe.Count));
            }
        }
        
        /// <summary>
        /// The first call creates the single script tab and forces index to 0. Because the array
        /// holds only one page, later callers must also pass 0, as AddControlGroup does.
        /// </summary>
        private bool AddControlToScriptPage(Control con, int index) {
            if (this.scriptPages == null) {
                this.scriptPages = new TabPage[1];
                this.scriptPages[0] = new TabPage("Script Functions");
                index = 0;
                this.tabControl1.TabPages.Add(this.scriptPages[0]);
            }
            this.scriptPages[index].Controls.Add(con);
            return true;
        }
        #endregion
    
        #region Public
        /// <summary>
        /// Returns null unless the handler name passes ManagedUtil.checkHandlerName and a caption
        /// is given. The box gets a fixed 80x16 size and routes CheckedChanged through script_Call
        /// under the handler's name.
        /// </summary>
        public System.Windows.Forms.CheckBox CreateCheckBox(int x, int y, String caption, String handler) {
            
            ScriptCheckBox retBox;
            
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();
            
            if (ManagedUtil.checkHandlerName(man, handler)) {
                if (caption != null) {
                    retBox = new ScriptCheckBox(handler);
                    
                    retBox.Text = caption;
                    Point pnt = new Point(x, y);
                    retBox.Location = pnt;
                    Size s = new Size(80, 16);
                    retBox.Size = s;

                    retBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    man.CSScript.getScript(handler).addControl(retBox);
                    
                    retBox.CheckedChanged += new System.EventHandler(this.script_Call);
                    
                    man.CSScript.getScript(handler).addControl(retBox);
                    return retBox;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Same checks as CreateCheckBox, with a caller-chosen size; a click reaches the script
        /// through script_Call.
        /// </summary>
        public System.Windows.Forms.Button CreateButton(int x, int y, int width, int height, String caption, String handler) {
            
            ScriptButton retBtn;
            
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();
            
            if (ManagedUtil.checkHandlerName(man, handler)) {
                if (caption != null) {
                    retBtn = new ScriptButton(handler);
                    
                    retBtn.Text = caption;
                    Point pnt = new Point(x, y);
                    retBtn.Location = pnt;
                    Size s = new Size(width, height);
                    retBtn.Size = s;

                    retBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    man.CSScript.getScript(handler).addControl(retBtn);
                    
                    retBtn.Click += new System.EventHandler(this.script_Call);
                    
                    man.CSScript.getScript(handler).addControl(retBtn);
                    return retBtn;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Needs both a caption and a tooltip; if either is null, or the handler name fails the
        /// check, no control is created and null is returned.
        /// </summary>
        public LabeledText CreateText(int x, int y, String caption, String handler, String tooltip, int width, int mode) {
            
            ScriptLabeledText retLab;
            
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();
            
            if (ManagedUtil.checkHandlerName(man, handler)) {
                if (caption != null) {
                    if (tooltip != null) {
                        retLab = new ScriptLabeledText(handler, caption, tooltip, width, mode);
                        
                        Point pnt = new Point(x, y);
                        retLab.Location = pnt;
                        
                        retLab.OnTextChanged += new TextChangedEventHandler(this.script_Call);

                        man.CSScript.getScript(handler).addControl(retLab);
                        return retLab;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Validated with checkHandlerType against a class name rather than a handler method, and
        /// not wired to any event. The listed controls are added in array order, and a null array
        /// gives an empty box. The box is only registered with the script; AddControlGroup puts it
        /// on the form.
        /// </summary>
        public System.Windows.Forms.GroupBox CreateGroupBox(int x, int y, String caption, String fullyQualClass, int width, int height, System.Windows.Forms.Control[] controls) {
            
            System.Windows.Forms.GroupBox retBox;
            
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();
            
            if (ManagedUtil.checkHandlerType(man, fullyQualClass)) {
                if (caption != null) {
                    retBox = new System.Windows.Forms.GroupBox();
                    
                    Point pnt = new Point(x, y);
                    retBox.Location = pnt;
                    retBox.Text = caption;
                    Size s = new Size(width, height);
                    retBox.Size = s;

                    retBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
                    
                    if (controls != null) {
                        int cnt = 0;
                        if ((cnt < controls.Length)) {
                            do  {
                                retBox.Controls.Add(controls[cnt]);
                                cnt = (cnt + 1);
                            }
                            while ((cnt < controls.Length));
                        }
                    }
                    
                    man.CSScript.getScript(fullyQualClass).addControl(retBox);
                    return retBox;
                }
            }
            return null;
        }
    
        /// <summary>
        /// Returns null unless both columns and rows are at least 1. The selection fields are set
        /// to -1 so nothing starts selected.
        /// </summary>
        public Grid CreateGrid(int x, int y, String handler, int columns, int rows) {
            
            ScriptGrid retGrid;

            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();
            
            if (ManagedUtil.checkHandlerName(man, handler)) {
                if (columns > 0) {
                    if (rows > 0) {
                        retGrid = new ScriptGrid(handler);

                        retGrid.GridSize = new Size(columns, rows);
                        retGrid.LastSelectedColumn = -1;
                        retGrid.LastSelectedRow = -1;
                        retGrid.Location = new Point(x, y);
                        retGrid.RowHeaderWidth = 100;
                        retGrid.RowHeight = 17;
                        retGrid.SelectedColumn = -1;
                        retGrid.SelectedForeColor = Color.White;
                        retGrid.SelectedRow = -1;
                        retGrid.SelectedRowColor = Color.Blue;
                        retGrid.TabStop = false;

                        retGrid.setAllColumnWidths(25);
                        retGrid.Mode = Grid.MODE_DOUBLE;

                        // The size is fitted to the content. For example, 10 columns of 25 give
                        // 100 + 250 + 2 = 352 wide, and 8 rows give 17 * 9 + 5 = 158 high, with
                        // one extra row height beyond the data rows.
                        int width = ((retGrid.RowHeaderWidth + (retGrid.getColumnWidth(0) * columns)) + 2);
                        int height = ((retGrid.RowHeight * (rows + 1)) + 5);
                        retGrid.Size = new Size(width, height);
                        
                        retGrid.CellChanged += new System.EventHandler(this.script_Call);
                        
                        man.CSScript.getScript(handler).addControl(retGrid);
                        return retGrid;
                    }
                }
            }
            return null;
        }
    
        /// <summary>
        /// Places the group on the shared script tab, then fires "OnAddControl" to subscribers with
        /// the group as sender.
        /// </summary>
        public bool AddControlGroup(System.Windows.Forms.GroupBox con) {
            if (this.AddControlToScriptPage(con, 0)) {
                fireScriptEvent(con, "OnAddControl", new System.EventArgs());
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the handler name and requires a non-null event name; the subscription only
        /// takes effect when fireScriptEvent later raises an event of that name.
        /// </summary>
        public bool subscribeToEvent(String @event, String handler) {
            if (ManagedUtil.checkHandlerName(((Form1)(this.MdiParent)).getScriptManager(), handler)) {
                if (@event != null) {
                    this.eventSubscribe.Add(new EventSubscription(@event, handler));
                    return true;
                }
            }
            return false;
        }
        
        public void addLoggerRule(Rule r) {
            if(loggerrules == null) {
                loggerrules = new ArrayList();
            }
            loggerrules.Add(r); 
        }
        
        public TabPage[] getScriptTabPages() {
            return this.scriptPages;
        }
        
        /// <summary>
        /// Reuses the menu click handler with null sender and arguments, so that handler must not
        /// depend on them.
        /// </summary>
        public void openAutoTuneOptions() {
            this.autoTuneOp_Click(null, null);   
        }
        
        public void addLogAnalyzerRule(Rule r) {
            if(this.analyzerules == null) {
                this.analyzerules = new ArrayList();
            }
            this.analyzerules.Add(r);
        }
        
        // the rules the scripts added for the logger (analyzer) opened; that window takes them
        public ArrayList getLoggerRules() {
            return this.loggerrules;
        }
        
        public ArrayList getLogAnalyzerRules() {
            return this.analyzerules;
        }
        
        public TabControl getTabConrol() {
            return this.tabControl1;
        }

        /// <summary>
        /// Validation uses checkHandlerType, but Click is wired only if the handler also passes
        /// checkHandlerName, so an item can be added that does nothing when clicked. If parentText
        /// is null or not found by findMenuItem, the item goes on the top-level menu.
        /// </summary>
        public MenuItem AddMenuItem(string parentText, string caption, string handler) {
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();

            if (ManagedUtil.checkHandlerType(man, handler)) {
                if (caption != null) {
                    ScriptMenuItem retItem = new ScriptMenuItem(handler);
                    retItem.Text = caption;
                    MenuItem parent = null;
                    if (parentText != null) {
                        parent = ManagedUtil.findMenuItem(parentText, this.mainMenu1);
                    }
                    if (parent != null) {
                        parent.MenuItems.Add(retItem);
                    }
                    else {
                        this.mainMenu1.MenuItems.Add(retItem);
                    }
                    if (ManagedUtil.checkHandlerName(man, handler)) {
                        retItem.Click += new System.EventHandler(this.script_Call);
                    }
                    man.CSScript.getScript(handler).addControl(retItem);
                    return retItem;
                }
            }
            return null;
        }

	/// <summary>
	/// Adds a new tab of a columns by rows map grid; its cell changes reach the script through
	/// script_Call under the handler's name.
	/// </summary>
	public GridPage AddMap(string  tabName, int columns, int rows, String handler) { 
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();

            if (ManagedUtil.checkHandlerType(man, handler)) {
                if (tabName != null) {
                    ScriptGridPage temppage = new ScriptGridPage(handler, tabName, columns, rows, 0);
                    this.tabControl1.TabPages.Add(temppage);
                    temppage.CellChanged += new System.EventHandler(this.script_Call);
                    
                    man.CSScript.getScript(handler).addControl(temppage);
                    return temppage;
                }
            }

            return null;
        } 
        
        /// <summary>
        /// True when ManagedUtil.parseByteChanges returns a non-null result for the current ROM and
        /// file.
        /// </summary>
        public bool parseByteChanges(string  fname, bool  makeChangeOnRight) {
            return ManagedUtil.parseByteChanges(this.vtrom, fname, makeChangeOnRight) != null ? true : false;
        }       
        
        /// <summary>
        /// Also uses the file name as the window caption.
        /// </summary>
        public void setFileName(string filename) {
            this.fname = filename;
            this.Text = this.fname;
        }
        
        public void setRom(HondaEcu romm) {
            this.vtrom = romm;
        }

        /// <summary>
        /// Fuel maps sit at even positions in pages (index 1 uses pages[2]). The value is written
        /// first, and then changeCell is run for that cell in FUELMODE with a CellEvent that
        /// carries only the column and row.
        /// </summary>
        public void setFuelCell(int  x, int  y, double  value, int  index) {
            CellEvent ce = new CellEvent();
            ce.Column = x;
            ce.Row = y;
            this.pages[index*2].setValue(x, y, value);
            this.changeCell(this.pages[index*2], index, ce, FUELMODE);
        }
        
        /// <summary>
        /// Reads from the same even-numbered page as setFuelCell and narrows the value to float.
        /// </summary>
        public float getFuelCell(int  x, int  y, int  index) {
            return (float)this.pages[index*2].getValue(x, y);
        }

        public void setRomEdited(bool edit) {
            this.edited = edit;
        }
        
        public void setRomSaved() {
            this.setRomEdited(false);
        }
        
        public bool getWasEdited() {
            return this.edited;
        }

        /// <summary>
        /// The helpers below each raise their event only when it has listeners, passing the created
        /// or opened object as sender and empty EventArgs.
        /// </summary>
        private void AutotuneOptionsCreated(object sender) {
            if (this.OnAutotuneOptionsCreated != null) {
                this.OnAutotuneOptionsCreated(sender, new EventArgs());
            }
        }
        
        private void EmulationOptionsCreated(object sender) {
            if (this.OnEmulationOptionsCreated != null) {
                this.OnEmulationOptionsCreated(sender, new EventArgs());
            }
        }
        
        private void LoggerOpened(object sender) {
            if (this.OnLoggerOpened != null) {
                this.OnLoggerOpened(sender, new System.EventArgs());
            }
        }
        
        private void LoggerCreated(object sender) {
            if (this.OnLoggerCreated != null) {
                this.OnLoggerCreated(sender, new System.EventArgs());
            }
        }
        
        private void LogAnalyzerOpened(object sender) {
            if (this.OnLogAnalyzerOpened != null) {
                this.OnLogAnalyzerOpened(sender, new System.EventArgs());
            }
        }
        
        private void LogAnalyzerCreated(object sender) {
            if (this.OnLogAnalyzerCreated != null) {
                this.OnLogAnalyzerCreated(sender, new System.EventArgs());
            }
        }
        
        private void ExtraTablesCreated(object sender) {
            if (this.OnExtraTablesCreated != null) {
                this.OnExtraTablesCreated(sender, new System.EventArgs());
            }
        }

        /// <summary>
        /// The edited flag is set and the change recorded before scripts run, so "OnChangeByte"
        /// subscribers already see the ROM as edited; the ByteChangeArgs are passed to them
        /// unchanged.
        /// </summary>
        private void rom_ByteChange(object  sender, ByteChangeArgs bce) {
            this.setRomEdited(true);
            this.addByteChange(bce.getByteChange());
            this.fireScriptEvent(sender, "OnChangeByte", bce);
        }
        
        private void analyzeItem_Click(object sender, System.EventArgs e) {
            this.openLogAnalyzer(null);
        }
        
        // opens the log file (asks for one when null) in the log analyzer
        public void openLogAnalyzer(object logfile) {
            // The cast throws if a non-string is passed. When the file dialog is cancelled, the
            // method returns without creating an analyzer.
            string fname = (string)logfile;
            if (fname == null) {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Log files (*.csv)|*.csv|All files (*.*)|*.*";
                if (ofd.ShowDialog() != DialogResult.OK) {
                    ofd.Dispose();
                    return;
                }
                fname = ofd.FileName;
                ofd.Dispose();
            }
            // OnLogAnalyzerCreated fires before the analyzer is parented and shown, so listeners
            // can set it up first. OnLogAnalyzerOpened and the "OnLogAnalyzerOpened" script event
            // follow Show.
            LogAnalyzer analyzer = new LogAnalyzer(this, fname);
            this.childforms.Enqueue(analyzer);
            this.LogAnalyzerCreated(analyzer);
            analyzer.MdiParent = this.MdiParent;
            analyzer.Show();
            this.LogAnalyzerOpened(analyzer);
            this.fireScriptEvent(analyzer, "OnLogAnalyzerOpened", new EventArgs());
        }
        
        private void pages_CellChanged(object sender, CellEvent e) {
            this.fireScriptEvent(sender, "OnChangeMapCell", e);
        }
        
        /// <summary>
        /// Passes the event name and arguments supplied by the page straight to the subscription
        /// dispatch.
        /// </summary>
        private void pages_fireScript(object sender, FireScriptEventArgs e) {
            this.fireScriptEvent(sender, e.getName(), e.getArgs());
        }

        #endregion
    }
}
