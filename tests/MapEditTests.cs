/*
 * Opens a ROM window on a crafted image for each test, works its map tools by calling their
 * handlers by name, and checks each changed byte in the window's ROM against the copy b taken
 * before any edit. The constructor opens the window and a temp file, and Dispose closes the main
 * form and deletes the file, so no edit carries over to another test. select and edit take the
 * place of mouse selection and typed entry. Expected values are worked out again from the
 * conversions the tests assume: ignition degrees (raw - 15) * 9 / 25, and fuel values through
 * fuelVal and fuelRaw.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static zaldaria.Tests.WindowTests;

namespace zaldaria.Tests
{
	// the ROM window's map tools on a crafted JDM PW0, checked in the ROM bytes
	public class MapEditTests : IDisposable
	{
		/// <summary>
		/// The tests treat b as the image before any edit; rom(loc) reads the window's current
		/// bytes, so every assertion compares the two.
		/// </summary>
		readonly byte[] b = craftRom();
		readonly Form1 main;
		readonly string path;
		readonly child ch;

		public MapEditTests()
		{
			ch = openRom(b, out main, out path);
		}

		public void Dispose()
		{
			main.Dispose();
			File.Delete(path);
		}

		byte rom(int loc) { return ch.getRom().getFile()[loc]; }

		/// <summary>
		/// Ignition byte to degrees. For example, raw 15 gives 0 and raw 40 gives 9; deg * 25 / 9 +
		/// 15 is the way back.
		/// </summary>
		static double ignDeg(int raw) { return ((double)raw - 15) * 9.0 / 25; }

		/// <summary>
		/// Sets the anchor cell (c1, r1) and the last cell (c2, r2). They need not be in ascending
		/// order, because the tools use the block between them.
		/// </summary>
		void select(GridPage p, int c1, int r1, int c2, int r2)
		{
			SimpleGrid.Grid g = grid(p);
			g.SelectedColumn = c1;
			g.SelectedRow = r1;
			g.LastSelectedColumn = c2;
			g.LastSelectedRow = r2;
		}

		/// <summary>
		/// setValue only changes the grid, so the page's grid_CellChanged handler is raised by hand
		/// with a CellEvent that names the cell, as a typed entry would.
		/// </summary>
		void edit(GridPage p, int col, int row, double val)
		{
			grid(p).setValue(col, row, val);
			SimpleGrid.CellEvent ce = new SimpleGrid.CellEvent();
			ce.Column = col;
			ce.Row = row;
			call(p, "grid_CellChanged", grid(p), ce);
		}

		[Theory]
		[InlineData("plus1_Click", 1.01)]
		[InlineData("plus5_Click", 1.05)]
		[InlineData("minus1_Click", 1 / 1.01)]
		[InlineData("minus5_Click", 1 / 1.05)]
		public void PercentToolsChangeTheSelectedFuelCells(string tool, double factor)
		{
			select(page(ch, 0), 3, 5, 2, 4);	// dragged backwards: cells 2..3 x 4..5
			call(page(ch, 0), tool, null, EventArgs.Empty);
			// Cells 2..3 of rows 4..5 must change and every other cell must keep its byte.
			assertFuelBlock(2, 3, 4, 5, factor);
		}

		// the first fuel map: the cells of the block scaled by factor, the others as they were
		void assertFuelBlock(int c1, int c2, int r1, int r2, double factor)
		{
			// Walks the whole 15 x 20 map. It is stored row by row with 15 columns, so c 2, r 4 is
			// FUEL0 + 62.
			for (int c = 0; c < 15; c++)
				for (int r = 0; r < 20; r++)
				{
					int loc = FUEL0 + r * 15 + c;
					bool sel = c >= c1 && c <= c2 && r >= r1 && r <= r2;
					// A scaled cell goes through fuelVal and back through fuelRaw, so the expected
					// byte is rounded the same way the window writes it.
					Assert.Equal(sel ? fuelRaw(fuelVal(b[loc]) * factor) : b[loc], rom(loc));
				}
		}

		// a block dragged with the mouse, then a right-click inside it: the block stays for the context menu's + 5%
		[Fact]
		public void RightClickInsideTheSelectionKeepsItForTheContextMenu()
		{
			GridPage p = page(ch, 0);
			SimpleGrid.Grid g = grid(p);
			// Turns a cell into the pixel at its centre, assuming 40 px columns, 17 px rows and a
			// header row on top. For example, col 1, row 1 gives x = RowHeaderWidth + 60 and y =
			// 42.
			Func<MouseButtons, int, int, MouseEventArgs> at = (button, col, row) => new MouseEventArgs(button, 1, g.RowHeaderWidth + col * 40 + 20, (row + 1) * 17 + 8, 0);
			call(g, "OnMouseDown", at(MouseButtons.Left, 1, 1));
			call(g, "OnMouseMove", at(MouseButtons.Left, 3, 4));
			call(g, "OnMouseUp", at(MouseButtons.Left, 3, 4));
			// (2, 3) lies inside the dragged block 1..3 x 1..4, so the block is expected to
			// survive the right-click.
			call(g, "OnMouseDown", at(MouseButtons.Right, 2, 3));
			((MenuItem)field(p, "plusFive")).PerformClick();
			assertFuelBlock(1, 3, 1, 4, 1.05);
		}

		[Fact]
		public void MultiplyAndAddAskTheNumberAndANonNumberChangesNothing()
		{
			GridPage ign = page(ch, 1);
			select(ign, 0, 0, 1, 0);
			// whenShown is set before each call that opens the dialog. The multiply by 2 acts on
			// cells 0..1 of row 0.
			whenShown<ArithDialog>(d => { ((TextBox)field(d, "numbox")).Text = "2"; ((Button)field(d, "okbutton")).PerformClick(); });
			call(ign, "multiply_Click", null, EventArgs.Empty);
			whenShown<ArithDialog>(d => { ((TextBox)field(d, "numbox")).Text = "-1.8"; ((Button)field(d, "okbutton")).PerformClick(); });
			call(ign, "add_Click", null, EventArgs.Empty);
			whenShown<ArithDialog>(d => { ((TextBox)field(d, "numbox")).Text = "x"; ((Button)field(d, "okbutton")).PerformClick(); });
			call(ign, "multiply_Click", null, EventArgs.Empty);
			// Column 2 is outside the selection and must keep its original byte.
			for (int c = 0; c < 3; c++)
			{
				// For example, raw 40 is 9 deg, times 2 is 18 deg, which gives raw 65. Adding -1.8
				// then works from 18 deg: 16.2 * 25 / 9 + 15 = 60. The last multiply, typed as
				// "x", must leave that value.
				int raw = (int)Math.Round(ignDeg(b[IGN0 + c]) * 2 * 25.0 / 9 + 15);	// the grid then shows the ROM's value
				int want = c < 2 ? (int)Math.Round((ignDeg(raw) + -1.8) * 25.0 / 9 + 15) : b[IGN0 + c];
				Assert.Equal(want, rom(IGN0 + c));
			}
		}

		[Fact]
		public void CopyAndPasteThroughTheEditMenuLeaveOutANonNumber()
		{
			// Copies the 2 x 2 block at the top left through the Edit menu and pastes it at (10,
			// 10). The pasted cells must hold the copied bytes.
			select(page(ch, 0), 0, 0, 1, 1);
			call(ch, "menuItem2_Click", null, EventArgs.Empty);
			select(page(ch, 0), 10, 10, 10, 10);
			call(ch, "pasteItem_Click", null, EventArgs.Empty);
			for (int r = 0; r < 2; r++)
				for (int c = 0; c < 2; c++)
					Assert.Equal(b[FUEL0 + r * 15 + c], rom(FUEL0 + (10 + r) * 15 + 10 + c));

			// The clipboard text is tab-separated. 1.5 goes into column 4 of the second fuel map,
			// and "abc" is skipped, so column 5 keeps its byte.
			Clipboard.SetDataObject("1.5\tabc");
			select(page(ch, 2), 4, 0, 4, 0);
			call(page(ch, 2), "paste_Click", null, EventArgs.Empty);
			Assert.Equal(fuelRaw(1.5), rom(FUEL1 + 4));
			Assert.Equal(b[FUEL1 + 5], rom(FUEL1 + 5));

			TabControl tabs = (TabControl)field(ch, "tabControl1");	// the parameter tab: nothing to copy or paste
			tabs.SelectedIndex = tabs.TabCount - 1;
			call(ch, "menuItem2_Click", null, EventArgs.Empty);
			// The test only needs these two calls to return without an exception.
			call(ch, "pasteItem_Click", null, EventArgs.Empty);
		}

		// a value the multiplier can't hold raises the column's multiplier and writes the column again;
		// one below the range is not written
		[Fact]
		public void FuelEntryBeyondTheMultiplierRaisesIt()
		{
			// 1.0 is below the range, so neither the cell nor the column's multiplier changes.
			edit(page(ch, 0), 6, 3, 1.0);
			Assert.Equal(b[FUEL0 + 3 * 15 + 6], rom(FUEL0 + 3 * 15 + 6));
			Assert.Equal(0, rom(MULT0 + 6));

			// 2.5 is beyond what multiplier 0 holds, so the multiplier becomes 1 and the whole
			// column 6 is written again.
			edit(page(ch, 0), 6, 3, 2.5);
			Assert.Equal(1, rom(MULT0 + 6));
			// With multiplier m, k = 2^m - 0.1, here 1.9. raw = v * 208 / k - 224 / k, so 2.51
			// gives 274.78 - 117.89, which rounds to 157.
			double k = Math.Pow(2, 1) - .1;
			for (int r = 0; r < 20; r++)
			{
				// Both the typed cell and the cells written again are expected with .01 added to
				// their value.
				double v = r == 3 ? 2.5 + .01 : fuelVal(b[FUEL0 + r * 15 + 6]) + .01;
				Assert.Equal((int)Math.Round(v * 208 / k - 224 / k), rom(FUEL0 + r * 15 + 6));
			}
			// Column 7, next to the edited column, must be left alone.
			Assert.Equal(b[FUEL0 + 3 * 15 + 7], rom(FUEL0 + 3 * 15 + 7));
		}

		// columns 9..14 are boost (lastnacol 8); the retard is degrees per header unit
		[Fact]
		public void IgnitionRetardWritesTheBoostColumnsAndTakesALoneFirstBoostColumn()
		{
			GridPage ign = page(ch, 3);
			// 8 is passed as the last NA column, so columns 9..14 count as boost.
			IgnRetardDialog d = new IgnRetardDialog(ign, 8);
			((TextBox)field(d, "retardBox")).Text = "0.5";
			((RadioButton)field(d, "allBoostCol")).Checked = false;
			((RadioButton)field(d, "selCells")).Checked = true;
			select(ign, 7, 2, 9, 2);	// ends at the first boost column
			call(d, "okButton_Click", null, EventArgs.Empty);
			// Only column 9 changes, by header * 0.5 degrees. Columns 7..8 are not boost and
			// column 10 lies outside the selection.
			for (int c = 7; c < 11; c++)
			{
				int loc = IGN1 + 2 * 15 + c;
				double deg = (b[loc] - 15) * 9.0 / 25 - ign.getColumnHeaderDbl(c) * 0.5;
				Assert.Equal(c == 9 ? (int)Math.Round(deg * 25 / 9 + 15) : b[loc], rom(loc));
			}

			((RadioButton)field(d, "allBoostCol")).Checked = true;
			call(d, "okButton_Click", null, EventArgs.Empty);
			// With all boost columns chosen, row 0 column 14 moves by its header times 0.5 while
			// column 8 stays the same.
			Assert.Equal((int)Math.Round(((b[IGN1 + 14] - 15) * 9.0 / 25 - ign.getColumnHeaderDbl(14) * 0.5) * 25 / 9 + 15), rom(IGN1 + 14));
			Assert.Equal(b[IGN1 + 8], rom(IGN1 + 8));
			d.Dispose();
		}

		// File > Import CSV's reader, on the ignition page
		void importCsv(string text)
		{
			// Feeds the text as an ASCII stream to the window's CSV reader, which writes into page
			// 3, the second ignition map (IGN1).
			using (StreamReader sr = new StreamReader(new MemoryStream(System.Text.Encoding.ASCII.GetBytes(text))))
				call(ch, "inputCsv", sr, page(ch, 3));
		}

		[Fact]
		public void ImportCsvWritesTheShownMap()
		{
			// Lines become rows and commas separate columns, so "-3" lands in row 1, column 0
			// (IGN1 + 15).
			importCsv("10,20.5\n-3\n");
			// Each value is expected as 1.0001 times the typed number: 10.001, 20.50205 and
			// -3.0003.
			Assert.Equal((int)Math.Round(10.001 * 25 / 9 + 15), rom(IGN1));
			Assert.Equal((int)Math.Round(20.50205 * 25 / 9 + 15), rom(IGN1 + 1));
			Assert.Equal((int)Math.Round(-3.0003 * 25 / 9 + 15), rom(IGN1 + 15));
			// The first ignition map stays untouched.
			Assert.Equal(b[IGN0], rom(IGN0));
			Assert.Equal(b[IGN0 + 1], rom(IGN0 + 1));
		}

		// a token that is no number (an empty one too) is left out, the others are written
		[Fact]
		public void ImportCsvLeavesOutANonNumber()
		{
			// Skipped tokens still take up a column, so 20.5 lands in column 3.
			importCsv("10,abc,,20.5\n");
			Assert.Equal((int)Math.Round(10.001 * 25 / 9 + 15), rom(IGN1));
			Assert.Equal(b[IGN1 + 1], rom(IGN1 + 1));
			Assert.Equal(b[IGN1 + 2], rom(IGN1 + 2));
			Assert.Equal((int)Math.Round(20.50205 * 25 / 9 + 15), rom(IGN1 + 3));
		}

		[Fact]
		public void BoostEfficiencyFillsTheBoostColumnsFromTheLastNaColumn()
		{
			whenShown<BoostEff>(d => { ((LabeledText)field(d, "lt")).setText("1"); ((Button)field(d, "ok")).PerformClick(); });
			call(ch, "boostEff_Click", null, EventArgs.Empty);
			// Checks row 5, columns 8..14, of both fuel maps (pages 0 and 2). Column 8 is the base
			// and stays as it was; every boost column becomes base + .565 * .01 * its header.
			for (int m = 0; m < 2; m++)
				for (int c = 8; c < 15; c++)
				{
					int fuel = m == 0 ? FUEL0 : FUEL1;
					double v = fuelVal(b[fuel + 5 * 15 + 8]) + .565 * .01 * page(ch, m * 2).getColumnHeaderDbl(c);
					Assert.Equal(c == 8 ? b[fuel + 5 * 15 + 8] : fuelRaw(v), rom(fuel + 5 * 15 + c));
				}
		}

		[Fact]
		public void AdjustFuelScalesBothFuelMapsByTheDisplacement()
		{
			// 1700 is typed as the new displacement. Every seventh cell of each 300-cell map must
			// be scaled by 1700 / 1595 * 240 / 240.
			whenShown<AdjustFuel>(d => { ((LabeledText)field(d, "newEngine")).setText("1700"); ((Button)field(d, "ok")).PerformClick(); });
			call(ch, "adjustFuelMain_Click", null, EventArgs.Empty);
			foreach (int fuel in new[] { FUEL0, FUEL1 })
				for (int j = 0; j < 300; j += 7)
					Assert.Equal(fuelRaw(fuelVal(b[fuel + j]) * (1700.0 / 1595 * 240 / 240)), rom(fuel + j));
		}

		// OK with a box left empty changes nothing
		[Fact]
		public void BoostEfficiencyAndAdjustFuelWithAnEmptyBoxChangeNothing()
		{
			whenShown<BoostEff>(d => { ((LabeledText)field(d, "lt")).setText(""); ((Button)field(d, "ok")).PerformClick(); });
			call(ch, "boostEff_Click", null, EventArgs.Empty);
			whenShown<AdjustFuel>(d => { ((LabeledText)field(d, "newEngine")).setText(""); ((Button)field(d, "ok")).PerformClick(); });
			call(ch, "adjustFuelMain_Click", null, EventArgs.Empty);
			// With empty boxes, the whole image must equal the original byte for byte.
			Assert.Equal(b, ch.getRom().getFile());
		}

		[Fact]
		public void ANonNumberTypedIntoAMapIsRefused()
		{
			SimpleGrid.Grid g = grid(page(ch, 1));
			// "abc" is typed into cell (2, 2) of the first ignition map, which is offset 2 * 15 +
			// 2 = 32.
			call(g, "startEdit", 2, 2, "abc");
			call(g, "endEdit");
			Assert.Equal(b[IGN0 + 32], rom(IGN0 + 32));
			// The grid must show the original value again, to 6 places.
			Assert.Equal(ignDeg(b[IGN0 + 32]), page(ch, 1).getValue(2, 2), 6);
		}

		[Fact]
		public void DraggingAGraphNodeWritesTheCell()
		{
			GridPage p = page(ch, 2);
			((TabControl)field(ch, "tabControl1")).SelectedTab = p;
			call(ch, "viewGraph_Click", null, EventArgs.Empty);
			// While the graph is shown, the grid is hidden.
			Assert.False(grid(p).Visible);
			// A node is dragged to column 4, row 6 at 1.6. The cell is expected at 1.61, and the
			// page must show the value of that byte.
			call(p, "mapPlot_NodeMoved", null, new BGraphLib.GraphNodeDragEventArgs(4, 6, 1.6));
			Assert.Equal(fuelRaw(1.61), rom(FUEL1 + 6 * 15 + 4));
			Assert.Equal(fuelVal(fuelRaw(1.61)), p.getValue(4, 6), 6);
			call(ch, "viewTable_Click", null, EventArgs.Empty);
			Assert.True(grid(p).Visible);
		}
	}
}
