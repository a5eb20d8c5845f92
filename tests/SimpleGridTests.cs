/*
 * Builds a 5 by 4 grid on a shown form, drives it through its non-public mouse, key and edit-box
 * handlers by reflection, and checks stored values, raised events and rendered pixels. Each test
 * gets a fresh form from the constructor, and Dispose releases it. The layout fixed there (50 px
 * row header, 45 px columns, 20 px rows) is what click and the pixel checks use to compute their
 * coordinates. Events are caught into fields, so a test can tell whether one fired at all.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SimpleGrid;
using Xunit;

namespace zaldaria.Tests
{
	/// <summary>The SimpleGrid control, set up and driven as SimpleGridDemo and GridPage do.</summary>
	public class SimpleGridTests : IDisposable
	{
		private Form form;
		private Grid grid;
		/// <summary>
		/// Stays null until CellChanged fires, which lets a test assert that no change was raised.
		/// </summary>
		private CellEvent cellEvent;
		/// <summary>
		/// Shared by column and row header changes; Column or Row of -1 tells them apart.
		/// </summary>
		private CellEvent headerEvent;

		public SimpleGridTests()
		{
			form = new Form();
			form.ClientSize = new Size(700, 500);
			grid = new Grid();
			grid.Location = new Point(0, 0);
			grid.Size = new Size(700, 500);
			grid.BackColor = Color.White;
			grid.RowHeaderWidth = 50;
			grid.GridSize = new Size(5, 4);
			grid.setAllColumnWidths(45);
			grid.RowHeight = 20;
			for (int i = 0; i < 5; i++)
			{
				grid.setHeader(i, "# " + i);
				for (int j = 0; j < 4; j++)
					grid.setValue(i, j, i * 10 + j + 0.5);
			}
			grid.CellChanged += new EventHandler(delegate(object s, EventArgs e) { cellEvent = (CellEvent)e; });
			grid.ColumnHeaderChanged += new GridChangedHandler(delegate(object s, CellEvent e) { headerEvent = e; });
			grid.RowHeaderChanged += new GridChangedHandler(delegate(object s, CellEvent e) { headerEvent = e; });
			form.Controls.Add(grid);
			// Showing the form and pumping messages once lets the grid create its handle before
			// the tests drive or render it.
			form.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		private void call(string name, params object[] args)
		{
			// Only non-public instance methods are found; an unknown name leaves GetMethod null
			// and the call throws.
			typeof(Grid).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, args);
		}

		private TextBox editBox()
		{
			return (TextBox)typeof(Grid).GetField("editBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid);
		}

		// col or row -1 clicks the header
		private void click(int col, int row)
		{
			// Aims at the cell centre. For example, click(2,1) gives x = 50+90+22 = 162 and y =
			// 2*20+10 = 50, because pixel row 0 is the header; row -1 gives y = 10, and column -1
			// gives x = 27 inside the row header.
			call("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50 + col * 45 + 22, (row + 1) * 20 + 10, 0));
			call("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50 + col * 45 + 22, (row + 1) * 20 + 10, 0));
		}

		// types into the grid: the first key opens the edit box, the rest go to the box, then Enter
		private void type(string s)
		{
			call("OnKeyPress", new KeyPressEventArgs(s[0]));
			// When the box didn't open, as in read-only mode, the rest of the text is dropped but
			// Enter is still sent.
			if (editBox().Visible)
				editBox().AppendText(s.Substring(1));
			call("editBox_KeyDown", editBox(), new KeyEventArgs(Keys.Enter));
		}

		private Bitmap render()
		{
			Bitmap bmp = new Bitmap(grid.Width, grid.Height);
			grid.DrawToBitmap(bmp, new Rectangle(0, 0, grid.Width, grid.Height));
			return bmp;
		}

		[Fact]
		public void PaintsValuesUnderHeadersWithCellColours()
		{
			grid.setCellColor(1, 2, Color.FromArgb(20, 200, 240));
			grid.setValue(3, 3, "");
			Bitmap bmp = render();
			// cell (1,2): its colour at the corner, text in the middle
			Assert.Equal(Color.FromArgb(20, 200, 240).ToArgb(), bmp.GetPixel(50 + 45 + 3, 3 * 20 + 3).ToArgb());
			// Looks inside the cell whose top-left corner is (x,y), leaving margins to skip grid
			// lines, for any pixel dark enough to be text.
			Func<int, int, bool> hasText = delegate(int x, int y) {
				for (int i = x + 5; i < x + 40; i++)
					for (int j = y + 4; j < y + 16; j++)
						if (bmp.GetPixel(i, j).GetBrightness() < 0.3)
							return true;
				return false;
			};
			Assert.True(hasText(50 + 45, 3 * 20));
			Assert.True(hasText(50 + 45, 0));       // its column header
			Assert.False(hasText(50 + 3 * 45, 4 * 20)); // the emptied cell
		}

		[Fact]
		public void TypedValueIsStoredAndRaisesCellChanged()
		{
			click(2, 1);
			type("42.5");
			Assert.Equal(42.5, grid.getValue(2, 1));
			// The stored 42.5 reads back as 42 through getIntValue.
			Assert.Equal(42, grid.getIntValue(2, 1));
			Assert.Equal(2, cellEvent.Column);
			Assert.Equal(1, cellEvent.Row);
			// arrow keys move the selection, the next value goes one row down
			call("OnKeyDown", new KeyEventArgs(Keys.Down));
			type("7");
			Assert.Equal(7.0, grid.getValue(2, 2));
			Assert.Equal(2, cellEvent.Row);
		}

		[Fact]
		public void ModeDoubleRefusesNonNumber()
		{
			grid.Mode = Grid.MODE_DOUBLE;
			click(0, 0);
			type("abc");
			// The refused text leaves the starting value 0.5 and raises nothing.
			Assert.Equal(0.5, grid.getValue(0, 0));
			Assert.Null(cellEvent);
			grid.Mode = 0;
			// Cell (0,0) is still selected, so the same text is now taken.
			type("abc");
			Assert.Equal(0, cellEvent.Column);
		}

		[Fact]
		public void ReadOnlyTakesNoEdit()
		{
			grid.ReadOnly = true;
			grid.setHeaderEditable(1, true);
			click(1, 1);
			call("OnKeyPress", new KeyPressEventArgs('9'));
			Assert.False(editBox().Visible);
			click(1, -1);
			Assert.False(editBox().Visible);
			// Still the initial 1*10+1+0.5.
			Assert.Equal(11.5, grid.getValue(1, 1));
		}

		[Fact]
		public void EditedHeaderRaisesHeaderChanged()
		{
			grid.setHeaderEditable(3, true);
			click(3, -1);
			// The edit box opens holding the current header text.
			Assert.Equal("# 3", editBox().Text);
			editBox().Text = "3000";
			call("editBox_KeyDown", editBox(), new KeyEventArgs(Keys.Enter));
			Assert.Equal("3000", grid.getHeader(3));
			Assert.Equal(3, headerEvent.Column);
			Assert.Equal(-1, headerEvent.Row);

			grid.setRowHeader(2, "500");
			click(-1, 2);
			Assert.False(editBox().Visible); // not editable
			grid.setRowHeaderEditable(2, true);
			click(-1, 2);
			editBox().Text = "600";
			call("editBox_KeyDown", editBox(), new KeyEventArgs(Keys.Enter));
			Assert.Equal("600", grid.getRowHeader(2));
			Assert.Equal(-1, headerEvent.Column);
			Assert.Equal(2, headerEvent.Row);
		}

		[Fact]
		public void CrosshairsDrawAtInterpolationPoint()
		{
			Crosshairs xhairs = grid.Crosshairs;
			xhairs.CrossHairColor = Color.Red;
			// 2x2 selection from (1,0); all the weight on column 1, none on row 0
			grid.SelectedColumn = 1;
			grid.SelectedRow = 0;
			grid.LastSelectedColumn = 2;
			grid.LastSelectedRow = 1;
			xhairs.Interpolation = new PointF(1F, 0F);
			int x = 50 + 45 + 22; // centre of column 1
			int y = 2 * 20 + 10; // centre of row 1
			Bitmap bmp = render();
			// x = 117 is the centre of column 1, and row 2 lies below the selection, so the
			// vertical line runs past it.
			Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(x, 3 * 20 + 10).ToArgb());  // vertical line, row 2
			Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(50 + 4 * 45 + 20, y).ToArgb()); // horizontal line, column 4
			// Twenty-three pixels to the right is x = 140, the boundary into column 2, where the
			// line doesn't reach.
			Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(x + 23, 3 * 20 + 10).ToArgb());
			xhairs.Enabled = false;
			bmp = render();
			Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(x, 3 * 20 + 10).ToArgb());
		}
	}
}
