using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace zaldaria.Tests
{
	public class WindowTests
	{
		/// <summary>
		/// DeclaredOnly with the BaseType walk reaches private members of base classes, which a
		/// plain lookup on the derived type does not return.
		/// </summary>
		const BindingFlags Own = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;

		// a method (by name and arguments) of the object or of its base classes
		internal static object call(object target, string method, params object[] args)
		{
			// The derived class is searched first, and the first method that fits the argument
			// count and types wins.
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Own))
					if (m.Name == method && fits(m.GetParameters(), args))
						return m.Invoke(target, args);
			throw new MissingMethodException(method);
		}

		static bool fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length)
				return false;
			for (int i = 0; i < ps.Length; i++)
				if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]))
					return false;
			return true;
		}

		// a field of the object or of its base classes
		internal static object field(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
				if (t.GetField(name, Own) != null)
					return t.GetField(name, Own).GetValue(target);
			throw new MissingFieldException(name);
		}

		/// <summary>
		/// Each map is 300 bytes, 20 rows of 15 columns, with cell (col,row) at start + row*15 +
		/// col. MULT0 follows FUEL0's 300 bytes.
		/// </summary>
		internal const int FUEL0 = 0x5100, FUEL1 = 0x5240, IGN0 = 0x5380, IGN1 = 0x54b0, MULT0 = 0x5100 + 300;

		// a JDM PW0 image: columns 9..14 are boost (MAP byte >= 142), fuel multipliers 0
		internal static byte[] craftRom()
		{
			byte[] b = RomTests.rom(RomTests.JdmPw0Head);
			for (int i = 0; i < 15; i++)
				b[0x5000 + i] = (byte)(60 + i * 10);
			for (int i = 0; i < 80; i++)
				b[0x5010 + i] = (byte)(0x30 + (i % 20) * 8);
			for (int j = 0; j < 300; j++)
			{
				// The values repeat every 150 cells, so the largest is 70+149 = 219, which fits a
				// byte.
				b[FUEL0 + j] = (byte)(40 + j % 150);
				b[FUEL1 + j] = (byte)(50 + j % 150);
				b[IGN0 + j] = (byte)(60 + j % 50);
				b[IGN1 + j] = (byte)(70 + j % 50);
			}
			return b;
		}

		/// <summary>
		/// This converts in both directions: fuelRaw(1.5) = 312-224 = 88, and fuelVal(88) = 1.5.
		/// </summary>
		internal static double fuelVal(int raw) { return (raw + 224) / 208.0; }
		internal static int fuelRaw(double val) { return (int)Math.Round(val * 208 - 224); }

		// the image written to a file and opened through Form1.openFiles, as File > Open does
		internal static child openRom(byte[] b, out Form1 main, out string path)
		{
			// This creates the file, and the caller deletes it.
			path = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllBytes(path, b);
			main = new Form1(new string[] { "" });
			// The timer is armed before Show, because Load shows the About box modally and Show
			// does not return until it is closed.
			whenShown<About>(a => call(a, "button1_Click", null, EventArgs.Empty));
			main.Show();
			// The array is cast to object so it is passed as the single argument, not spread as
			// the params array.
			call(main, "openFiles", (object)new string[] { path });
			foreach (Form f in main.MdiChildren)
				if (f is child)
					return (child)f;
			return null;
		}

		internal static GridPage page(child ch, int i) { return ((GridPage[])field(ch, "pages"))[i]; }

		internal static SimpleGrid.Grid grid(GridPage p)
		{
			return (SimpleGrid.Grid)typeof(GridPage).GetField("grid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(p);
		}

		// runs act on the first open form of type T (a modal dialog the handler shows)
		internal static Timer whenShown<T>(Action<T> act) where T : Form
		{
			Timer t = new Timer();
			t.Interval = 100;
			// Ticks still run inside a modal loop. The timer stops at the first match, so act runs
			// once, and it keeps polling every 100 ms while no such form is open.
			t.Tick += delegate {
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible)
					{
						t.Stop();
						act((T)f);
						return;
					}
			};
			t.Start();
			return t;
		}

		// Program.Main with no arguments hands Form1 the split [""]; the About box of Load is closed by its button
		[Fact]
		public void StartOpensMdiWindowWithMenusAndClosesAfterScriptManager()
		{
			Form1 main = new Form1(new string[] { "" });
			Assert.True(main.IsMdiContainer);
			Menu.MenuItemCollection top = main.Menu.MenuItems;
			Assert.Equal(new[] { "&File", "&Tools", "&Window", "&Help" }, new[] { top[0].Text, top[1].Text, top[2].Text, top[3].Text });
			Assert.Equal(new[] { "&Open...", "&Save", "Save &As..." }, new[] { top[0].MenuItems[0].Text, top[0].MenuItems[1].Text, top[0].MenuItems[2].Text });
			Assert.True(top[2].MdiList);
			Assert.Same(main, ((Form)field(main, "scriptManager")).MdiParent);

			whenShown<About>(a => call(a, "button1_Click", null, EventArgs.Empty));
			main.Show();	// Load shows the About box modally
			call(main, "scriptManage_Click", null, EventArgs.Empty);
			Assert.True(((Form)field(main, "scriptManager")).Visible, "script manager shown");
			main.Close();
			Assert.True(main.IsDisposed, "main window closed");
		}

		// File > Open of a crafted ROM: a fuel and an ignition page per map and the parameter page, showing the ROM;
		// File > Save writes the edited ROM with its checksum
		[Fact]
		public void OpenShowsTheMapsAndSaveWritesTheEditWithChecksum()
		{
			Form1 main;
			string path;
			byte[] b = craftRom();
			child ch = openRom(b, out main, out path);
			try
			{
				TabControl tabs = (TabControl)field(ch, "tabControl1");
				Assert.Equal(new[] { "Fuel 1", "Ignition 1", "Fuel 2", "Ignition 2" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text, tabs.TabPages[3].Text });
				Assert.IsAssignableFrom<ParamPage>(tabs.TabPages[4]);
				// 8 is the last column whose byte, 60+8*10 = 140, is below 142.
				Assert.Equal(8, (int)field(ch, "lastnacol"));
				Assert.False(((MenuItem)field(page(ch, 0), "insertCol")).Enabled);	// a stock ROM's maps have a fixed width
				Assert.Equal(fuelVal(b[FUEL0 + 2 * 15 + 3]), page(ch, 0).getValue(3, 2), 6);
				Assert.Equal(fuelVal(b[FUEL1 + 19 * 15 + 14]), page(ch, 2).getValue(14, 19), 6);
				Assert.Equal((b[IGN1 + 5 * 15 + 7] - 15) * 9.0 / 25, page(ch, 3).getValue(7, 5), 6);

				// an entry in the grid (as SimpleGrid raises it)
				grid(page(ch, 0)).setValue(3, 2, 1.5);
				SimpleGrid.CellEvent ce = new SimpleGrid.CellEvent();
				ce.Column = 3;
				ce.Row = 2;
				// The cell-changed handler is called by hand with the event the grid would raise
				// for the edited cell.
				call(page(ch, 0), "grid_CellChanged", grid(page(ch, 0)), ce);

				Assert.Equal(fuelRaw(1.5), ch.getRom().getFile()[FUEL0 + 2 * 15 + 3]);
				Assert.Same(ch, main.ActiveMdiChild);
				// save works on the active child, which the line above checks.
				call(main, "save", path, ch.getFileLength());
				byte[] saved = System.IO.File.ReadAllBytes(path);
				Assert.Equal(0x8000, saved.Length);
				Assert.Equal(fuelRaw(1.5), saved[FUEL0 + 2 * 15 + 3]);
				int sum = 0;
				foreach (byte x in saved)
					sum += x;
				// The checksum rule is that all bytes of the saved image add up to 0 modulo 256.
				Assert.Equal(0, sum % 256);
			}
			finally
			{
				main.Dispose();
				System.IO.File.Delete(path);
			}
		}

		// a file of no known type opens no window; the user is told
		[Fact]
		public void OpenRefusesAFileOfNoKnownType()
		{
			Form1 main;
			string path;
			string told = null;
			openRom(craftRom(), out main, out path);
			try
			{
				// The same path is overwritten with 32 KiB of zeros, so the file matches no known
				// type.
				System.IO.File.WriteAllBytes(path, new byte[0x8000]);
				// The message box is no form type that whenShown could name, so any modal form is
				// taken.
				Timer t = new Timer();
				t.Interval = 100;
				t.Tick += delegate {
					foreach (Form f in Application.OpenForms)
						if (f.Modal)
						{
							t.Stop();
							told = f.Text;
							f.Close();
							return;
						}
				};
				t.Start();
				call(main, "openFiles", (object)new string[] { path });
				Assert.Equal("TALDETEC", told);
				Assert.Single(Array.FindAll(main.MdiChildren, f => f is child));
			}
			finally
			{
				main.Dispose();
				System.IO.File.Delete(path);
			}
		}

		// Insert Column from a map's context menu on a dev ROM (6 x 5 maps): every page gets the new column
		[Fact]
		public void InsertColumnWidensEveryPageFromTheRom()
		{
			Form1 main;
			string path;
			byte[] b = RomTests.rom(RomTests.JdmPr3Head);
			// Filling starts at 10 to leave the header in place.
			for (int i = 10; i < 0x7ff0; i++)
				b[i] = (byte)(i % 97 + 15);
			// These two bytes are what this test uses for the map width and height (6 x 5).
			b[0x7ffc] = 6;
			b[0x7ffd] = 5;
			child ch = openRom(b, out main, out path);
			try
			{
				double[] before = new double[5];
				for (int r = 0; r < 5; r++)
					before[r] = page(ch, 1).getValue(2, r);
				GridPage p = page(ch, 1);
				Assert.True(((MenuItem)field(p, "insertCol")).Enabled);
				// The pointer is placed over the middle of column 2 in the first data row,
				// assuming 40 px columns. The new column is inserted there, so the old column 2
				// moves to 3.
				call(grid(p), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, grid(p).RowHeaderWidth + 2 * 40 + 20, 30, 0));
				call(p, "insertCol_Click", null, EventArgs.Empty);
				for (int i = 0; i < 4; i++)
					Assert.Equal(7, page(ch, i).getColumns());
				for (int r = 0; r < 5; r++)
				{
					Assert.Equal(before[r], page(ch, 1).getValue(3, r), 6);
					Assert.Equal(ch.getRom().getIgnitionMap(0).getVal(6, r), page(ch, 1).getValue(6, r), 6);
				}
			}
			finally
			{
				main.Dispose();
				System.IO.File.Delete(path);
			}
		}
	}
}
