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
    using MapGraphControl;
    using MapGraphControl.GraphForms;
    
    public partial class child : System.Windows.Forms.Form {
        
        #region events
            
        public event ScriptFunctionCallHandler OnFunctionCalled;
        
        public event EventHandler OnAutotuneOptionsCreated;
        
        public event EventHandler OnEmulationOptionsCreated;
        
        public event EventHandler OnLoggerCreated;
        
        public event EventHandler OnLoggerOpened;
        
        public event EventHandler OnLogAnalyzerCreated;
        
        public event EventHandler OnLogAnalyzerOpened;
        
        public event EventHandler OnExtraTablesCreated;
            
        #endregion
        
        #region Private Variables
            
        private GridPageArray pages;
        
        private System.Collections.ArrayList eventSubscribe;
        
        private int tabs;
        
        private int x;
        
        private int y;
        
        private string fname;
        
        private int flen;
        
        private System.Collections.Queue childforms;
        
        private bool edited;
        
        private System.Collections.Queue emuqueue;
        
        private EmulatorUtil emulator;
        
        private int[] counter;
        
        private string emulationLabel;
        
        private bool senddone;
        
        private bool emulating;
        
        private bool emusending;
        
        private bool findcon;
        
        private System.Windows.Forms.MenuItem emuOptions;
        
        private bool liveedit;
        
        private System.Collections.ArrayList loggerrules;
        
        private System.Collections.ArrayList analyzerules;
        
        private AutoEdit autotune;
        
        public static int FUELMODE = 0;
        
        public static int IGNMODE = 1;
        
        private HondaEcu vtrom;
        
        #endregion
    
        #region Private Methods
            
        private void ScriptFunctionCall(object sender, String method, EventArgs args) {
            if (OnFunctionCalled != null) {
                OnFunctionCalled(this, new ScriptFunctionCallArgs(method, sender, args));
            }
        }
        
        private void script_Call(object sender, SimpleGrid.CellEvent args) {
            this.script_Call(sender, ((ScriptControl) sender).getMethodName(), args);
        }
        
        private void script_Call(object sender, EventArgs args) {
            this.script_Call(sender, ((ScriptControl) sender).getMethodName(), args);
        }
        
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
        #endregion
    
        #region Public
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
                        retGrid.Mode = 1;

                        int width = ((retGrid.RowHeaderWidth + (retGrid.getColumnWidth(0) * columns)) + 2);
                        int height = ((retGrid.RowHeight * (rows + 1)) + 5);
                        retGrid.Size = new Size(width, height);
                        
                        retGrid.CellChanged += new GridChangedHandler(this.script_Call);
                        
                        man.CSScript.getScript(handler).addControl(retGrid);
                        return retGrid;
                    }
                }
            }
            return null;
        }
    
        public bool AddControlGroup(System.Windows.Forms.GroupBox con) {
            if (this.pages.AddControlToScriptPage(con, 0)) {
                fireScriptEvent(con, "OnAddControl", new System.EventArgs());
                return true;
            }
            return false;
        }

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
            return this.pages.getScriptTabPages();
        }
        
        public AutoEdit getAutoEdit() {
            if(this.autotune == null) {
                this.autotune = new AutoEdit(this);
            }
            return this.autotune;
        }
        
        public void openAutoTuneOptions() {
            this.autoTuneOp_Click(null, null);   
        }
        
        public void addLogAnalyzerRule(Rule r) {
            if(this.analyzerules == null) {
                this.analyzerules = new ArrayList();
            }
            this.analyzerules.Add(r);
        }
        
        public TabControl getTabConrol() {
            return this.tabControl1;
        }

        public int  AddMapPair(string  fuelTabName, MapLocs  flocs, string  ignTabName, MapLocs  ignlocs, int  x, int  y, int  copyIndex, bool  copyContents) {
            return this.pages.AddMapPair(fuelTabName, flocs,  ignTabName, ignlocs, x, y, copyIndex, copyContents);
        }

	public GridPage AddMap(string  tabName, int columns, int rows, String handler) { 
            ScriptManager man = ((Form1)(this.MdiParent)).getScriptManager();

            if (ManagedUtil.checkHandlerType(man, handler)) {
                if (tabName != null) {
                    ScriptGridPage temppage = new ScriptGridPage(handler, tabName, columns, rows, 0);
                    this.pages.AddExtraMap(temppage);
                    temppage.CellChanged += new System.EventHandler(this.script_Call);
                    
                    man.CSScript.getScript(handler).addControl(temppage);
                    return temppage;
                }
            }

            return null;
        } 
        
        public bool parseByteChanges(string  fname, bool  makeChangeOnRight) {
            return ManagedUtil.parseByteChanges(this.vtrom, fname, makeChangeOnRight) != null ? true : false;
        }       
        
        public void changeColHeader(bool  vtec, int  col, string  header) {
            this.pages.changeColHeader(vtec, col, header);
        }
        
        public void scaleFuelMaps(float  multiplier) {
            this.pages.scaleFuelMaps(multiplier);
        }
        
        public void setAllColHeaders() {
            this.pages.setAllColHeaders();
        }
        
        public int setChecksum() {
            return this.vtrom.setChecksum();
        }
        
        public string getFileName() {
            return this.fname;
        }
        
        public string  getRomType() {
            return  this.vtrom.getType();
        }
        
        public byte[] getFile() {
            this.vtrom.setChecksum();
            byte[] ret = this.vtrom.getArray(this.vtrom.getFile(), 0, this.flen);
            return ret;
        }
        
        public int getFileLength() {
            return this.flen;
        }
        
        public void setFileName(string filename) {
            this.fname = filename;
            this.Text = this.fname;
        }
        
        public HondaEcu getRom() {
            return this.vtrom;
        }

        public void setRom(HondaEcu romm) {
            this.vtrom = romm;
        }

        public void setFuelCell(int  x, int  y, float  value, int  index) {
            this.pages.setFuelCell(x, y, value, index);
        }
        
        public float getFuelCell(int  x, int  y, int  index) {
            return this.pages.getFuelCell(x, y, index);
        }

        public void addByteChange(ByteChange bc) {

            if (this.emulating) {
                byte[] temp = new byte[1];
                temp.Initialize();
                if(bc != null) {
                    if (this.emulator != null) {
                        temp[0] = bc.getByte();
                        CharWrapArray ba = new CharWrapArray(temp, bc.getLocation());
                        this.emuqueue.Enqueue(ba);
                    }
                }
            }
            
            if (this.emulating && this.liveedit) {
                if (this.emulator != null) {
                    this.dwnldChangesItm_Click(null, null);
                }
            }
        }

        public void setRomSaved() {
            this.setRomEdited(false);
        }
        
        public bool getWasEdited() {
            return this.edited;
        }

        public void setCellColor(GridPage page, int  x, int  y, float  val, int  mode) {
            this.pages.setCellColor(page, x, y, val,  mode);
        }
        
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        private void displayEmulationStatus() {
            ProgressDialog temp = new ProgressDialog(this.emulationLabel, this.counter[1]);
            temp.Visible = true;
            if (!this.senddone) {
                do  {
                    
                    if (this.counter[1] > 1) {
                        temp.setMax(this.counter[1]);
                    }
                    else {
                        this.counter[1] = 2;
                    }
                    
                    temp.setValue(this.counter[0]);
                    
                    if (temp.getPercent() >= 100) {
                        break;
                    }

                    System.Threading.Thread.Sleep(20);
                }
                while (!this.senddone);
            }
            temp.Visible = false;
        }
        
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

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem copyItem;
        private System.Windows.Forms.MenuItem pasteItem;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem viewGraph;
        private System.Windows.Forms.MenuItem viewTable;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem logItem;
        private System.Windows.Forms.MenuItem analyzeItem;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem verifyItm;
        private System.Windows.Forms.MenuItem putItm;
        private System.Windows.Forms.MenuItem dwnldChangesItm;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.StatusBar status;
        private System.Windows.Forms.StatusBarPanel ostrichStatus;
        private System.Windows.Forms.StatusBarPanel extraStatus;
        private System.Windows.Forms.MenuItem autoTuneOp;
        private System.Windows.Forms.MenuItem adjustFuelMain;
        private System.Windows.Forms.TabControl tabControl1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuItem extraTables;
        
        private void textBox1_Leave(object sender, System.EventArgs e) {}
        
        private void menuItem2_Click(object sender, System.EventArgs e) {
            this.pages.copy();
        }
        
        private void pasteItem_Click(object sender, System.EventArgs e) {
            this.pages.paste();
        }        
                
        private void rom_ByteChange(object  sender, ByteChangeArgs bce) {
            this.setRomEdited(true);
            this.addByteChange(bce.getByteChange());
            this.fireScriptEvent(sender, "OnChangeByte", bce);
        }
        
        private void resetOstrichLabel() {
            this.Text = this.Text.Replace("LIVE EDITING - ", "").Replace("EMULATOR - ", "");
            this.ostrichStatus.Text = "Emulator session ended";
            if (this.liveedit && this.emulating) {
                this.Text = "LIVE EDITING - " + this.Text;
                this.ostrichStatus.Text = "Emulator connected: Live Editing";
            }
            else if(!this.liveedit && this.emulating) {
                this.Text = "EMULATOR - " + this.Text;
                this.ostrichStatus.Text = "Emulator connected: Manual Download";
            }
        }
        
        private bool putRom(string lbl) {
            bool temp;
            byte[] b = this.vtrom.getFile();
            this.vtrom.getLength();
            if((this.counter != null) && (this.counter.Length >= 2)) {
                this.counter[0] = 0;
            }
            else {
                this.counter = new int[2];
                this.counter.Initialize();
            }
            
            this.counter[1] = this.emulator.getNumIterations(b);
            this.emulationLabel = lbl;
            this.senddone = false;
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.displayEmulationStatus));
            t.Start();

            temp = this.emulator.writeInitialBlock(b, 0, this.counter);
            this.senddone = true;
            if (temp) {
                // flush any changes already popped into q
                this.emuqueue.Clear();
            }
            else {
                MessageBox.Show("An error occured while writing data to the emulator", "TALDETEC");
            }

            return temp;
        }
        
        private void viewGraph_Click(object sender, System.EventArgs e) {
            this.viewTable.Checked = !this.viewTable.Checked;
            this.viewGraph.Checked = this.viewTable.Checked;
            this.pages.setViewMode(this.viewTable.Checked);
        }
        
        private void viewTable_Click(object sender, System.EventArgs e) {
            this.viewGraph_Click(null, null);
        }
        
        private void child_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (this.emulator != null) {
                this.emulator.closeAll();
            }
            this.emulator = null;
            
            if (this.childforms.Count > 0) {
                do  {
                    Form temp = ((Form)(this.childforms.Dequeue()));
                    temp.Close();
                }
                while (this.childforms.Count > 0);
            }

            this.fireScriptEvent(sender, "OnChildClosing", new EventArgs());
            System.GC.Collect();
        }
        
        private void emu_disconnect(object sender, System.EventArgs e) {
            if (this.emulating) {
                this.menuItem3.Text = "end";
                this.menuItem3_Click(null, null);
                this.ostrichStatus.Text = "Emulator Disconnected: Searching...";
                this.findcon = true;
            }
        }
        
        private void emu_reconnect(object sender, System.EventArgs e) {
            if (this.findcon) {
                this.ostrichStatus.Text = "Emulator Found!";
                this.menuItem3.Text = "";
                this.menuItem3_Click(null, null);
                this.findcon = false;
            }
        }
        
        private void showLogger(object logger) {
            this.logItem.Enabled = false;
            this.childforms.Enqueue(logger);
            ((Form) logger).MdiParent = this.MdiParent;
            ((Form) logger).Closed += new EventHandler(this.logger_Close);
            ((Form) logger).Show();
        }
        
        private void logger_Close(object sender, System.EventArgs e) {
            this.loggerrules = null;
            this.logItem.Enabled = true;
        }
        
        private void analyzeItem_Click(object sender, System.EventArgs e) {
            this.openLogAnalyzer(null);
        }
        
        private void verifyItm_Click(object sender, System.EventArgs e) {
            if (this.emulating) {
                int i = 0;

                byte[] rom = this.vtrom.getFile();
                int length = this.vtrom.getLength();
                
                if (this.counter != null) {
                    this.counter[0] = 0;
                    this.counter[1] = (length / 255);
                }
                this.senddone = false;
                this.emulationLabel = "Reading from Emulator...";
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.displayEmulationStatus));
                t.Start();
                
                byte[] br = this.emulator.readBlock(0, length, this.counter);
                this.senddone = true;
                
                bool notsame = false;
                int hrmmm = 0;
                if (i < length) {
                    do {
                        if (rom[i] != br[i]) {
                            hrmmm = i;
                            notsame = true;
                        }
                        i = (i + 1);
                    }
                    while (i < length);
                }
                
                t.Abort();
                if (notsame) {
                    MessageBox.Show("The Emulator ROM is NOT the same.", hrmmm.ToString());
                }
                else {
                    MessageBox.Show("The ROMs are the same", "TALDETEC");
                }
            }
        }
        
        private void putItm_Click(object sender, System.EventArgs e) {
            this.putRom("Writing ROM to Emulator...");
        }
        
        private void dwnldChangesItm_Click(object sender, System.EventArgs e) {
            if (!this.emusending) {
                this.emusending = true;
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(this.writeEmuQueue));
                t.Start();
            }
        }

        private void emuOptions_Click(object sender, System.EventArgs e) {
            RtpOptions temp = new RtpOptions();
            
            this.EmulationOptionsCreated(temp);
            
            temp.ShowDialog();
            this.liveedit = temp.isLiveEdit();
            this.resetOstrichLabel();
        }
        
        private void timer1_Tick(object sender, System.EventArgs e) {
        }

        private void pages_CellChanged(object sender, CellEvent e) {
            this.fireScriptEvent(sender, "OnChangeMapCell", e);
        }
        
        private void pages_fireScript(object sender, FireScriptEventArgs e) {
            this.fireScriptEvent(sender, e.getName(), e.getArgs());
        }
        
        private void child_Resize(object sender, System.EventArgs e) {
            int sz;
            System.Drawing.Size temp = this.Size;
            sz = temp.Width - 30;
            this.ostrichStatus.Width = (sz << 1) / 3;
            this.extraStatus.Width = (sz - this.ostrichStatus.Width);
        }
        
        private void autoTuneOp_Click(object sender, System.EventArgs e) {
            AutotuneOptions ato = new AutotuneOptions(this.getAutoEdit(), this);
            this.AutotuneOptionsCreated(ato);
            ato.ShowDialog();
        }
        
        private void adjustFuelMain_Click(object sender, System.EventArgs e) {
            this.pages.doFuelAdjust();
        }
        
        private void boostEff_Click(object sender, System.EventArgs e) {
            this.pages.doBoostEfficiency();
        }
        
        private void extraTables_Click(object sender, System.EventArgs e) {
            ExtraTables efuelc = new ExtraTables(this.getRom());
            this.childforms.Enqueue(efuelc);
            this.ExtraTablesCreated(efuelc);
            efuelc.MdiParent = this.MdiParent;
            efuelc.Show();
        }
        #endregion
    }
}
