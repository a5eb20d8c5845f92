using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using SimpleGrid;
using MapGraphControl;
using DynoLib;

namespace zaldaria
{
    /// <summary>
    /// A grid page which shows the trace of a log on a map
    /// </summary>
    public class LogGridPage:GridPage {
        private ContextMenu contextMenu;
        private MenuItem clear;

        /// <summary>
        /// The base constructor takes the title first and the grid size after it, the reverse of
        /// this constructor's parameter order.
        /// </summary>
        public LogGridPage(int x, int y, string str):base(str, x, y, MODE_NOGRAPH) {
            init();
        }

        public LogGridPage(int x, int y):base("Map Trace", x, y, MODE_NOGRAPH) {
            init();
        }

        /// <summary>
        /// Defaults to a 15 by 17 grid titled "Map Trace".
        /// </summary>
        public LogGridPage():base("Map Trace", 15, 17, MODE_NOGRAPH) {
            init();
        }

        /// <summary>
        /// Pixel width of the whole grid, with every column taken to be as wide as column 0. For
        /// example, 15 columns of 25 px plus a 100 px row header give 475.
        /// </summary>
        public virtual int getWidth() {
            Size size = grid.GridSize;
            return grid.getColumnWidth(0) * size.Width + grid.RowHeaderWidth;
        }

        /// <summary>
        /// Each row is counted one pixel taller than RowHeight, so 17 rows of 17 px give 18 * 17 =
        /// 306.
        /// </summary>
        public virtual int getHeight() {
            Size size = grid.GridSize;
            return (grid.RowHeight + 1) * size.Height;
        }

        /// <summary>
        /// true selects paint mode 0 and false selects mode 1. init starts the page in mode 1.
        /// </summary>
        public virtual void setPaintMode(bool colors) {
            if (colors) {
                grid.PaintMode = 0;
            }
            else {
                grid.PaintMode = 1;
            }
        }

        private void clear_Click(object sender, EventArgs e) {
            clearGrid();
        }

        /// <summary>
        /// The grid is read-only, so the way offered here to empty it is the context menu entry,
        /// also reachable with Ctrl+Del.
        /// </summary>
        private void init() {
            grid.PaintMode = 1;
            grid.ReadOnly = true;
            this.contextMenu = new ContextMenu();
            this.clear = new MenuItem();
            this.clear.Index = 0;
            this.clear.Text = "Clear Grid";
            this.clear.Shortcut = Shortcut.CtrlDel;
            this.clear.Click += new EventHandler(clear_Click);
            this.contextMenu.MenuItems.Add(this.clear);
            this.ContextMenu = this.contextMenu;
        }
    }

    /// <summary>
    /// A LogFileReader is a helper file for a file to easily process it
    /// </summary>
    public partial class LogFileReader
    {
        /// <summary>
        /// The path to a log file
        /// </summary>
        private string filename;


        /// <summary>
        /// The handle for a file
        /// </summary>
        private System.IO.StreamReader file;


        /// <summary>
        /// The number of entries for a file per recording interval
        /// </summary>
        private int x,y;


        /// <summary>
        /// The logging interval
        /// </summary>
        private int interval;


        /// <summary>
        /// The char array to split the log file records
        /// </summary>
        private char[] delimArr;


        /// <summary>
        /// A Hastable, which contains the labels as keys
        /// </summary>
        private Hashtable hash;

        /// <summary>
        /// A String array which contains the labels
        /// </summary>
        private String[] labels;

        /// <summary>
        /// splits the header of the csv file and adds indicies
        /// </summary>
        private void getIndicies(String header){
            // Labels keep their raw spacing and only the hash keys are trimmed. Hashtable.Add
            // throws ArgumentException if two labels are equal after trimming.
            this.labels = findDelim(header);
            this.hash = new Hashtable();
            for(int j=0;j<labels.Length;j++){
                // Every key holds null until the first record is read.
                hash.Add(labels[j].Trim(), null);
            }
        }

        /// <summary>
        /// Fill Hastable with the actual values
        /// </summary>
        private void fillHashtable(String vals){
            // A null line, as at end of file, leaves the table unchanged.
            if(vals!=null){
                string[] valsArr = vals.Split(this.delimArr);
                // Fields beyond the header are dropped. If a record has fewer fields than there
                // are labels, the remaining keys keep the previous record's values, since nothing
                // is cleared.
                int count = Math.Min (valsArr.Length,this.labels.Length);
                for(int j=0;j<count;j++){
                    this.hash[labels[j].Trim()]=valsArr[j];
                }
            }
        }


        /// <summary>
        /// Returns the next log entry
        /// </summary>
        public string readLine()
        {
            // Returns null when no file is open or the end is reached. Otherwise the hashtable is
            // updated with the new record before the line is returned.
            string line = null;
            if(this.file!=null){
                line = this.file.ReadLine();
                fillHashtable(line);
            }
            return line;
        }


        /// <summary>
        /// Getter for the filename
        /// </summary>
        public string getFileName()
        {
            return this.filename;
        }


        /// <summary>
        /// Getter for the interval
        /// </summary>
        public int getInterval()
        {
            return this.interval;
        }

        /// <summary>
        /// Getter for the keys of the hashtable
        /// </summary>
        public string[] getLabels()
        {
            // Returns the stored array itself, the same one getKeys returns, so changes made by a
            // caller show up in this reader.
            return this.labels;
        }

        /// <summary>
        /// Closes the file
        /// </summary>
        public void closeFile()
        {
            if(this.file!=null){
                this.file.Close();
            }
        }

        /// <summary>
        /// Returns all column Labels as string array.
        /// </summary>
        public string[] getKeys()
        {
            return this.labels;
        }

    }


    public class DynoPage:TabPage {
        protected DynoGraph graph;
        public DynoGraph getGraph() {
            return this.graph;
        }
    }

    /// <summary>
    /// A data point is a six-slot float array: 0 the current rpm, 1 horsepower, 2 torque, 3 and 4
    /// copied from the second and third input values, and 5 the previous rpm. DynoRule compares
    /// slot 4 against mintps.
    /// </summary>
    public class DynoCalculation {
        private double interval;
        private int mintps;
        private bool sae;
        private float weight;
        private float gear;
        private float fdr;
        private float tireh;
        private float cd;
        private float frontArea;


        /// <summary>
        /// Torque from the rpm change over one interval, using fixed constant factors. An interval
        /// of zero divides by zero, which gives infinity, or NaN if the rpm did not change.
        /// </summary>
        private float calcTq(float newrpm, float oldrpm) {
            return (float)((((double)(newrpm - oldrpm) / gear / fdr * tireh * 0.004363323251406351 / (interval*0.001)) * (weight*0.0310559f) * (tireh*0.041666668f)) / (fdr*gear));
        }

        /// <summary>
        /// Horsepower is torque times rpm times a fixed factor, so it is zero whenever either of
        /// them is zero.
        /// </summary>
        private float calcHp(float tq, float rpm) {
            return tq*rpm*1.904036583173556E-4f;
        }

        /// <summary>
        /// Uses whatever interval was set last, so setInterval must be called first. Points with
        /// fewer than six slots are left unchanged.
        /// </summary>
        public void recalculate(DynoRun run) {
            ArrayList runData = run.RunData;
            for (int i = 0; i < runData.Count; i++) {
                GraphItem item = (GraphItem)runData[i];
                float[] newData = this.calculate(item.Data);
                if(newData!=null)
                    item.Data=newData;
            }
        }

        public GraphItem calculate(long lasttime,float[] lastVals, long curtime, float[] curvals) {
            if (lastVals != null && curvals != null && lastVals.Length >= 3 && curvals.Length >= 3) {
                // The timestamp difference times 0.0001, so a difference of 10000 gives an
                // interval of 1.
                this.interval = ((int)curtime - (int)lasttime) * 0.0001;
                float[] newitem = new float[]{0,0,0,0,0,0};
                newitem[0] = curvals[0];
                // Torque must be filled in before horsepower, which reads it from slot 2.
                newitem[2] = calcTq(curvals[0], lastVals[0]);
                newitem[1] = calcHp(newitem[2], curvals[0]);
                newitem[3] = curvals[1];
                newitem[4] = curvals[2];
                // Keeping the previous rpm in slot 5 lets the point be recalculated later without
                // its neighbour.
                newitem[5] = lastVals[0];
                GraphItem point = new GraphItem(newitem);
                return point;
            }
            // Returns null when either reading is missing or has fewer than three values.
            return null;
        }

        /// <summary>
        /// Recomputes torque and horsepower in place from slots 0 and 5 and returns the same array.
        /// Returns null if the array has fewer than six slots.
        /// </summary>
        public float[] calculate(float[] lastVals) {
            if (lastVals != null && lastVals.Length >= 6) {
                lastVals[2] = calcTq(lastVals[0], lastVals[5]);
                lastVals[1] = calcHp(lastVals[2], lastVals[0]);
                return lastVals;
            }
            return null;
        }

        public void setInterval(int inter) {
            this.interval = inter;
        }

        public int getMinTps() {
            return this.mintps;
        }

    }


    public partial class DynoRule:Rule {
        protected long lasttime;
        protected float[] lastitem;
        protected Form ana;
        protected DynoPage graph;
        protected bool isSetup;
        protected bool fromAnalyzer;
        protected IgnoreRule mintps;
        protected DynoCalculation calcs;
        protected System.Collections.ArrayList curData;
        protected DynoRun curRun;

        private void assembleAllRunData() {
            for (int i = 0; i < this.graph.getGraph().Runs.Count; i++) {
                this.assembleRunData((DynoRun)this.graph.getGraph().Runs[i]);
            }
        }

        /// <summary>
        /// Rebuilds the run's displayed data from its full data: it keeps only points whose slot 4
        /// is at least mintps.Value and sorts them by GraphItem's own ordering. AllData itself
        /// stays unfiltered, so the threshold can be applied again later. curData is left pointing
        /// at this run's full list.
        /// </summary>
        private void assembleRunData(DynoRun run) {
            if (run != null) {
                ArrayList runData = new ArrayList();
                this.curData = run.AllData;
                for (int j = 0; j < this.curData.Count; j++) {
                    GraphItem item = (GraphItem)curData[j];
                    if (item.Data[4] >= this.mintps.Value) {
                        runData.Add(item);
                    }
                }
                runData.Sort();
                run.RunData = runData;
            }
        }

        private string getRunName(string path) {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// Recalculates a single run
        /// </summary>
        public virtual void RecalculateRun(int runIndex) {
            ArrayList runs = this.graph.getGraph().Runs;
            // An index at or beyond the run count is ignored. A negative index makes the ArrayList
            // throw.
            if (runIndex < runs.Count) {
                this.curRun = (DynoRun)runs[runIndex];
                // Each run gets a fresh calculator, so it is recalculated with its own logging
                // interval.
                this.calcs = new DynoCalculation();
                this.calcs.setInterval(this.curRun.Interval);
                this.calcs.recalculate(this.curRun);
            }
        }

        /// <summary>
        /// Recalculates all the runs
        /// </summary>
        public virtual void RecalculateAllRuns() {
            for (int i = 0; i < this.graph.getGraph().Runs.Count; i++) {
                this.RecalculateRun(i);
            }
            // Limits are reset once, after every run has been recalculated.
            this.graph.getGraph().ResetGraphLimits();
        }

        /// <summary>
        /// Adds a file to the dyno analysis
        /// </summary>
        public virtual void addFile(string fname) {
            // A file that cannot be opened returns a null reader, and then nothing is added.
            LogFileReader rd = LogFileReader.openLogFile(fname);
            if (rd != null) {
                this.setupRule(rd);
                while (rd.readLine() != null) {
                    this.executeRule(rd);
                }
                // No form is involved here, and finishRule does not read its argument.
                this.finishRule(null);
                rd.closeFile();
            }
        }

        /// <summary>
        /// Runs the setup function for the log file of the analyzer.
        /// </summary>
        /// <param name="frm"> A Form containing Rules and a LogFile. </param>
        public override void setupRule(Form frm) {
            this.ana = frm;
            // This flag stays set until finishRule, which uses it to decide how the run is added.
            this.fromAnalyzer = true;
            setupRule(((LogAnalyzer)this.ana).getFileReader());
        }

        /// <summary>
        /// Starts an empty run, named after the log file without its directory, using the reader's
        /// interval.
        /// </summary>
        public virtual void setupRule(LogFileReader rd) {
            this.lastitem = null;
            this.curData = new ArrayList();
            Color color = Color.Empty;
            this.curRun = new DynoRun(this.getRunName(rd.getFileName()), color);
            this.curRun.Interval = rd.getInterval();
            this.calcs = new DynoCalculation();
            this.calcs.setInterval(rd.getInterval());
        }

        /// <summary>
        /// Runs the execute function for the log file of the analyzer.
        /// </summary>
        /// <param name="frm"> A Form containing Rules and a LogFile. </param>
        /// <returns> A flag to stop collecting Data. </returns>
        public override bool executeRule(Form frm) {
            // Ignores frm and reads from the analyzer stored by setupRule(Form), so that method
            // must have run first.
            return this.executeRule(((LogAnalyzer)this.ana).getFileReader());
        }

        /// <summary>
        /// Finishes the Rule for a given file and updates the dyno graph.
        /// </summary>
        /// <param name="frm"> A Form containing Rules and a LogFile. </param>
        public override void finishRule(Form frm) {
            if (curRun != null) {
                curRun.AllData = this.curData;
                this.assembleRunData(curRun);
                // Once other runs exist, a run from the analyzer's own log is added with the
                // overload taking 0 and true. Runs from addFile, and the first run, use the plain
                // overload.
                if (this.fromAnalyzer && this.graph.getGraph().Runs.Count > 0) {
                    this.graph.getGraph().addDynoRun(this.curRun,0,true);
                }
                else {
                    this.graph.getGraph().addDynoRun(this.curRun);
                }
                this.graph.getGraph().Refresh();
            }
            this.fromAnalyzer = false;
            // The page is added to the analyzer's tabs only once. This casts ana, so
            // setupRule(Form) must have run before the first finishRule.
            if (!this.isSetup) {
                ((LogAnalyzer)this.ana).getTabControl().TabPages.Add(this.graph);
                this.isSetup = true;
            }
        }

        /// <summary>
        /// Runs the update function.
        /// </summary>
        /// <param name="frm"> A Form containing Rules and a LogFile. </param>
        /// <returns> Always true.</returns>
        public override bool updateRule(Form frm) {
            return true;
        }

        /// <summary>
        /// Gets called by the Analyzer after a replay change.
        /// </summary>
        /// <param name="keys"> The keys for changed values or null. </param>
        /// <param name="values"> A hashtable containing the current values. </param>
        /// <returns> Always true.</returns>
        public override bool executeReplay(string[] keys, Hashtable values) {
            return true;
        }

        public virtual DynoPage getDynoPage() {
            return this.graph;
        }
    }

    /// <summary>contains data of an afr estimation</summary>
    public class AfrEstimation:MarshalByRefObject {
        /// <summary>contains the afr estimation</summary>
        protected float afr;

        /// <summary>direction of the map the estimation comes from</summary>
        protected int fromdirection;

        /// <summary>number of grid steps the datafield was away</summary>
        protected int steps;

        /// <summary> constructor</summary>
        public AfrEstimation(float eafr,int step, int fromdir) {
            // Parameters come in the order afr, steps, direction, which differs from the field
            // order.
            this.afr=eafr;
            this.fromdirection=fromdir;
            this.steps=step;
        }

        /// <summary>returns the estimated afr </summary>
        public float getAfr() {
            return this.afr;
        }

        /// <summary> returns the direction from where the afr was taken</summary>
        public int getDirection() {
            return this.fromdirection;
        }

        /// <summary>returns the distance between datafield and grid datafield</summary>
        public int getSteps() {
            return steps;
        }
    }

    /// <summary>supports rule based forms</summary>
    public partial class FormWithRules:Form {
        /// <summary>rule control sequence desribes the rules to apply to form's controls </summary>
        protected ArrayList rules=null;

        /// <summary>for to return function that rplaced one rule of form</summary>
        public const int ERR_NOT_FOUND=-1;
        /// <summary>for to return function that rplaced one rule of form</summary>
        public const int ERR_ERROR=-2;
        /// <summary>for to return function that rplaced one rule of form</summary>
        public const int REPLACED=1;

        private System.ComponentModel.Container components;

        /// <summary> constructor</summary>
        public FormWithRules(ArrayList rulearray) {
            // Keeps the caller's list itself rather than a copy, so later changes to that list
            // apply to this form.
            this.rules=rulearray;
        }
        /// <summary>no argument constructor </summary>
        public FormWithRules():base() {
            this.rules=new ArrayList(5);
        }

        /// <summary> test if a rule with name changed exists</summary>
        public virtual bool hasRule(string modified,bool all) {
            // Any non-negative result from findRule counts as found. The negative codes do not.
            return this.findRule(modified,all)>=0;
        }

        private void InitializeComponent() {
        }

    }

}
