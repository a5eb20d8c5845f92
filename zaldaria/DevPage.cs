/*
 * A tab page for editing a rom's MAP sensor setup: a radio group picks the sensor type, and a
 * one-row grid shows and edits the pressure header of each load column. Picking a sensor calls
 * DevUtil.recalcPressureHeaders, which rewrites the rom's scalar bytes and the HondaEcu's header
 * strings. Editing a vacuum cell calls DevUtil.setPressureVal for that column. Either way
 * updateColHeaders then copies the ecu's headers back into the grid and into the enclosing child
 * window, so the HondaEcu header array holds the state and the grid only mirrors it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Grid = SimpleGrid.Grid;
using RomRep;
namespace zaldaria {
    public partial class DevPage : TabPage {
	protected Grid grid;
	protected TextBox maxpressbox;
	protected Label maxpresslab;
	protected GroupBox maxgroup;
	protected GroupBox mapgroup;
	protected RadioButton stock;
	protected RadioButton map2bar;
	protected RadioButton map25bar;
	protected RadioButton motorola25bar;
	protected RadioButton map3bar;

	/// <summary>
	/// Column count read from the rom when the page is built; the grid is sized from it once and
	/// not resized afterwards.
	/// </summary>
	protected int x;
	protected HondaEcu honecu;
	protected string type;

	public DevPage(HondaEcu ecu) {
	    honecu = ecu;
	    setupPage();
	}

	private void setupPage() {

	    // Must run before the grid is configured, because GridSize and the grid's pixel width
	    // below both use x.
	    x  = RomRep.DevUtil.getRomWidth(honecu.getFile());


	    grid = new Grid();
	    maxpresslab = new Label();
	    maxpressbox = new TextBox();
	    maxgroup = new GroupBox();
	    mapgroup = new GroupBox();
	    stock = new RadioButton();
	    map2bar = new RadioButton();
	    map25bar = new RadioButton();
	    motorola25bar = new RadioButton();
	    map3bar = new RadioButton();
	    this.Controls.Add(maxgroup);
	    this.Controls.Add(mapgroup);
	    this.Controls.Add(grid);
	    
	    mapgroup.Controls.Add(stock);
	    mapgroup.Controls.Add(map2bar);
	    mapgroup.Controls.Add(map25bar);
	    mapgroup.Controls.Add(motorola25bar);
	    mapgroup.Controls.Add(map3bar);
	    
	    mapgroup.Location = new Point(140, 24);
	    mapgroup.Name = "mapgroup";
	    mapgroup.Size = new System.Drawing.Size(116, 112);
	    mapgroup.TabIndex = 6;
	    mapgroup.TabStop = false;
	    mapgroup.Text = "Map Sensor";
	    stock.Location = new Point(10, 16);
	    stock.Name = "stock";
	    stock.Size = new System.Drawing.Size(72, 16);
	    stock.TabIndex = 0;
	    stock.Text = "Stock";

	    map2bar.Location = new Point(10, 34);
	    map2bar.Name = "map2bar";
	    map2bar.Size = new System.Drawing.Size(72, 16);
	    map2bar.TabIndex = 1;
	    map2bar.Text = "2 Bar";
	    
	    
	    motorola25bar.Location =  new Point(10, 52);
	    motorola25bar.Name = "motorola25bar";
	    motorola25bar.Size = new System.Drawing.Size(104, 16);
	    motorola25bar.TabIndex = 2;
	    motorola25bar.Text = "Motorola 2.5 bar";
	    
	    map25bar.Location =  new Point(10, 70);
	    map25bar.Name = "map25bar";
	    map25bar.Size = new System.Drawing.Size(72, 16);
	    map25bar.TabIndex = 2;
	    map25bar.Text = "2.5 Bar";

	    
	    map3bar.Location =  new Point(10, 88);
	    map3bar.Name = "map3bar";
	    map3bar.Size = new System.Drawing.Size(72, 20);
	    map3bar.TabIndex = 3;
	    map3bar.Text = "3 Bar";
	    // CheckedChanged fires both for the button being selected and for the one being cleared,
	    // so each handler tests Checked and only the newly selected sensor triggers a
	    // recalculation.
	    stock.CheckedChanged += new System.EventHandler(this.stock_CheckedChanged);
	    map2bar.CheckedChanged += new System.EventHandler(this.map2bar_CheckedChanged);
	    map25bar.CheckedChanged += new System.EventHandler(this.map25bar_CheckedChanged);
	    motorola25bar.CheckedChanged += new System.EventHandler(this.motorola25bar_CheckedChanged);
	    map3bar.CheckedChanged += new System.EventHandler(this.map3bar_CheckedChanged);


	    
	    maxgroup.Controls.Add(maxpressbox);
	    maxgroup.Controls.Add(maxpresslab);
	    maxgroup.Location = new Point(16, 24);
	    maxgroup.Name = "maxgroup";
	    maxgroup.Size = new System.Drawing.Size(104, 112);
	    maxgroup.TabIndex = 5;
	    maxgroup.TabStop = false;
	    maxgroup.Text = "";
	    // The max-pressure group starts disabled, so its text box cannot take focus or input from
	    // the user.
	    maxgroup.Enabled = false;
	    maxpresslab.Location = new Point(16, 24);
	    maxpresslab.Name = "maxpresslab";
	    maxpresslab.Size = new System.Drawing.Size(72, 16);
	    maxpresslab.TabIndex = 5;
	    maxpresslab.Text = "Max Press:";
	    maxpressbox.Location = new Point(16, 40);
	    maxpressbox.Name = "maxpressbox";
	    maxpressbox.Size = new System.Drawing.Size(72, 20);
	    maxpressbox.TabIndex = 2;
	    maxpressbox.Text = "";
	    maxpressbox.Leave += new System.EventHandler(this.maxpressbox_Leave);
	    maxpressbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.rev_KeyPress);

	    grid.GridSize = new Size(x,1);
	    grid.LastSelectedColumn = -1;
	    grid.LastSelectedRow = -1;
	    grid.Location = new Point(16, 224);
	    grid.Name = "grid";
	    grid.RowHeaderWidth = 64;
	    grid.RowHeight = 17;
	    grid.SelectedColumn = -1;
	    grid.SelectedForeColor = System.Drawing.Color.White;
	    grid.SelectedRow = -1;
	    grid.SelectedRowColor = System.Drawing.Color.Blue;
	    grid.TabIndex = 4;
	    grid.TabStop = false;
	    grid.setAllColumnWidths(38);
	    grid.Mode = 1;
	    // Grid width is the row header plus one 38-pixel column per rom column plus one pixel; for
	    // x = 20 that is 64 + 760 + 1 = 825.
	    int w = grid.RowHeaderWidth + (grid.getColumnWidth(0) * x) + 1;
	    grid.Size = new System.Drawing.Size(w, 35);
	    grid.CellChanged += new System.EventHandler(this.grid_CellChanged);
	    
	}

	// updates SimpleGrid widget and changes in RomData class
	private void updateColHeaders() {
	    int i;
	    // The child window is looked up two parents above this page; if the page is not hosted
	    // there, the whole update is skipped.
	    child parent = this.Parent.Parent as child;
	    string s1, s2;
	    string val = null;
	    s2 = null;
	    s1 = null;
	    if(parent != null && grid != null) {
		// plus one for the first zero column header
		for(i =  0; i <= honecu.getLastNaCol(); i++) {	
		    val = honecu.getColHeader(0, i);
		    // has side effect of changing child's RomData obj
		    parent.changeColHeader(true, i, val);
		    grid.setValue(i, 0, Convert.ToInt32(val));
		}
		// After this loop i equals the rom width minus one, so the three statements after it
		// handle the last column at that index.
		for(i = honecu.getLastNaCol()+1; 
		    i < RomRep.DevUtil.getRomWidth(honecu.getFile()) - 1; i++) {			
		    s2 = honecu.getColHeader(0, i);
		    parent.changeColHeader(true, i, s2);
		    grid.setValue(i, 0, Convert.ToDouble(s2));
		}
		s1 = honecu.getColHeader(0, i);
		parent.changeColHeader(true, i, s1);
		grid.setValue(i, 0, Convert.ToDouble(s1));
		// set by default, in practice sometimes it is not visabile
		grid.Refresh();
	    }
	    
	}

	// a vacuum column header typed in the grid goes into the rom's MAP scalars
	private void grid_CellChanged(object sender, EventArgs e) {
	    int col = ((SimpleGrid.CellEvent)e).Column;
	    // Only columns up to the last NA column are written to the rom; an edit in a boost column
	    // changes nothing there, and updateColHeaders then puts the stored header back into the
	    // cell.
	    if(col <= honecu.getLastNaCol()) {
		RomRep.DevUtil.setPressureVal(col, grid.getIntValue(col, 0), honecu);
	    }
	    updateColHeaders();
	}

	private void maxpressbox_Leave(object sender, EventArgs e) {
	    int val;
	    int old = 0;
	    val = ParamPage.getBoxVal(maxpressbox);
	    if(old == val) {
	    }
	    else if(val < 1000) {
		maxpressbox.Text = old.ToString();
	    }
	    else {
		maxpressbox.Text = old.ToString();
	    }
	}
	private void stock_CheckedChanged(object sender, System.EventArgs e) {
	    bool on  = true;
	    if(stock.Checked == on) {
		// Sensor codes passed here: Stock 0, 2 Bar 1, 2.5 Bar 2, 3 Bar 3, Motorola 2.5 bar 4; the
		// same codes select the crossover voltage and conversion formulas in DevUtil and Engine.
		RomRep.DevUtil.recalcPressureHeaders(0, honecu);
		updateColHeaders();		
	    }	    
	}
	private void map2bar_CheckedChanged(object sender, System.EventArgs e) {
	    bool on = true;
	    if(map2bar.Checked == on) {
		RomRep.DevUtil.recalcPressureHeaders(1, honecu);
		updateColHeaders();
	    }
	}
	private void map25bar_CheckedChanged(object sender, System.EventArgs e) {
	    bool on = true;
	    if(map25bar.Checked == on) {
		RomRep.DevUtil.recalcPressureHeaders(2, honecu);
		updateColHeaders();
	    }
	}
	private void motorola25bar_CheckedChanged(object sender, System.EventArgs e) {
	    bool on  = true;
	    if(motorola25bar.Checked == on) {
		RomRep.DevUtil.recalcPressureHeaders(4, honecu); 
		updateColHeaders();
	    }
	}
	private void map3bar_CheckedChanged(object sender, System.EventArgs e) {
	    bool on = true;
	    if(map3bar.Checked == on) {
		RomRep.DevUtil.recalcPressureHeaders(3, honecu);
		updateColHeaders();
	    }
	}

	private void rev_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e) {
	    
	    // Enter in the box commits the value the same way leaving the box does.
	    if(e.KeyChar == '\r') {
		maxpressbox_Leave(null, null);
	    }
	}
    }
}
