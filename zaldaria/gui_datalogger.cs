/*
 * A tab page titled "Text Logging" that shows logged values as plain text: rpm, map, speed, tps
 * and the current table cell, each in a box under its label. The constructor builds and places
 * every control. Each set method only replaces one box's text, so callers pass values already
 * formatted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zaldaria
{
	public class DataLogger : TabPage
	{
		private System.Windows.Forms.TextBox rpm;
		private System.Windows.Forms.TextBox map;
		private System.Windows.Forms.TextBox speed;
		private System.Windows.Forms.TextBox tps;
		private System.Windows.Forms.TextBox cell;
		private System.Windows.Forms.Label celllabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		
	
	public DataLogger()
	{
		// Each label sits 16 pixels above its box, for example the rpm label at y 24 over the rpm
		// box at y 40. Moving a box means moving its label by the same amount.
		rpm = new TextBox();
		map = new TextBox();
		speed = new TextBox();
		tps = new TextBox();
		cell = new TextBox();
		celllabel = new Label();
		
		label1 = new Label();
		label2 = new Label();
		label3 = new Label();
		label5 = new Label();
			
		this.Controls.Add(label5);
		this.Controls.Add(label3);
		this.Controls.Add(label2);
		this.Controls.Add(label1);
		this.Controls.Add(cell);
		this.Controls.Add(celllabel);
		this.Controls.Add(tps);
		this.Controls.Add(speed);
		this.Controls.Add(map);
		this.Controls.Add(rpm);
		this.Location = new System.Drawing.Point(4, 22);
		this.Text = "Text Logging";

		rpm.Location = new System.Drawing.Point(40,40);
		rpm.Name = "rpm";
		rpm.Size = new System.Drawing.Size(72,20);
		rpm.TabIndex = 0;
		rpm.Text = "";

		map.Location = new System.Drawing.Point(40,88);
		map.Name = "map";
		map.Size = new System.Drawing.Size(72,20);
		map.TabIndex = 1;
		map.Text = "";

		speed.Location = new System.Drawing.Point(130,40);
		speed.Name = "speed";
		speed.Size = new System.Drawing.Size(72,20);
		speed.TabIndex = 2;
		speed.Text = "";
		
		tps.Location = new System.Drawing.Point(40,136);
		tps.Name = "tps";
		tps.Size = new System.Drawing.Size(72,20);
		tps.TabIndex = 2;
		tps.Text = "";
		
		cell.Location = new System.Drawing.Point(220,136);
		cell.Name = "cell";
		cell.Size = new System.Drawing.Size(72,20);
		cell.TabIndex = 2;
		cell.Text = "";
		
		celllabel.Location = new System.Drawing.Point(220,120);
		celllabel.Name = "celllabel";
		celllabel.Size = new System.Drawing.Size(72,16);
		celllabel.TabIndex = 5;
		celllabel.Text = "Cell:";
		
		label1.Location = new System.Drawing.Point(40,24);
		label1.Name = "label1";
		label1.Size = new System.Drawing.Size(64,16);
		label1.TabIndex = 4;
		label1.Text = "Rpm:";
		
		label2.Location = new System.Drawing.Point(40,72);
		label2.Name = "label2";
		label2.Size = new System.Drawing.Size(72,16);
		label2.TabIndex = 5;
		label2.Text = "Map:";

		label3.Location = new System.Drawing.Point(130,24);
		label3.Name = "label3";
		label3.Size = new System.Drawing.Size(72,16);
		label3.TabIndex = 6;
		label3.Text = "Speed:";
		
		label5.Location = new System.Drawing.Point(40,120);
		label5.Name = "label5";
		label5.Size = new System.Drawing.Size(72,16);
		label5.TabIndex = 5;
		label5.Text = "Tps:";
	}
	
	/// <summary>
	/// The set methods are virtual, so a derived page can override how a value is shown while
	/// callers keep using this class.
	/// </summary>
	public virtual void setSpeed(String str)
	{
		speed.Text = str;
	}
	
	public virtual void setMap(String str)
	{
		map.Text = str;
	}
	
	public virtual void setRpm(String str)
	{
		rpm.Text = str;
	}
	
	public virtual void setTps(String str)
	{
		tps.Text = str;
	}
	
	/// <summary>
	/// Writes the column, then the row, with a comma between, so x 3 and y 5 show as "3, 5".
	/// </summary>
	public virtual void setCell(int x, int y)
	{
		cell.Text = x.ToString() + ", " + y.ToString();
	}	
	
	/// <summary>
	/// Takes any text for the cell box, for callers that format the cell themselves.
	/// </summary>
	public virtual void setCell(String str)
	{
		cell.Text = str;
	}
	}
}
