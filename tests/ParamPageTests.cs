using System;
using System.Reflection;
using System.Windows.Forms;
using RomRep;
using Xunit;

namespace zaldaria.Tests
{
	public class ParamPageTests
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		/// <summary>
		/// The field is looked up on the declaring type, because reflection does not return a base
		/// class's private fields through a derived type.
		/// </summary>
		static T get<T>(object page, Type declaring, string name)
		{
			return (T)declaring.GetField(name, Any).GetValue(page);
		}

		static void leave(object page, Type declaring, string handler)
		{
			declaring.GetMethod(handler, Any).Invoke(page, new object[] { null, EventArgs.Empty });
		}

		// JdmPw0 with every option byte 0: each check box would write its bytes if its handler ran on opening
		[Fact]
		public void Vt0PageShowsTheRomWritesChangesAndOpeningWritesNothing()
		{
			byte[] b = RomTests.rom(RomTests.JdmPw0Head);
			b[0x5060] = 231;	// rev limit 1852000/231
			b[0x5062] = 0xf6;	// rev restart 1852000/246
			b[0x5065] = 128 + 96;	// vtec engage (byte 1) 96*56.56
			HondaEcu ecu = RomTests.open(b);
			// A copy of the file is kept to show that building the page writes nothing.
			byte[] before = (byte[])ecu.getFile().Clone();

			Pw0Param page = new Pw0Param(ecu);
			Assert.Equal(before, ecu.getFile());
			Type t = typeof(VT0Param);
			Assert.Equal("8017", get<TextBox>(page, t, "revbox").Text);
			Assert.Equal("7528", get<TextBox>(page, t, "restartbox").Text);
			Assert.Equal("5429", get<TextBox>(page, t, "vtecenbox").Text);
			Assert.True(get<CheckBox>(page, t, "o2sensors").Checked);

			get<TextBox>(page, t, "revbox").Text = "7500";
			leave(page, t, "revbox_Leave");
			// 1852000 / 7500 = 246.9, stored as 246. The box then shows the ROM again: 1852000 /
			// 246 = 7528.
			Assert.Equal(new byte[] { 246, 0 }, new[] { ecu.getFile()[0x5060], ecu.getFile()[0x5061] });
			Assert.Equal("7528", get<TextBox>(page, t, "revbox").Text);

			get<TextBox>(page, t, "revbox").Text = "abc";	// not a number: refused, the box shows the rom again
			leave(page, t, "revbox_Leave");
			Assert.Equal("7528", get<TextBox>(page, t, "revbox").Text);
			Assert.Equal(246, ecu.getFile()[0x5060]);

			get<CheckBox>(page, t, "o2sensors").CheckState = CheckState.Unchecked;	// as a click does (mono raises CheckStateChanged from CheckState only)
			Assert.Equal(new byte[] { 0xcb, 0x1d }, new[] { ecu.getFile()[12146], ecu.getFile()[12147] });

			get<CheckBox>(page, t, "launchEnable").CheckState = CheckState.Checked;
			Assert.Equal(new byte[] { 0x32, 0xfb, 0x32, 0xc5 }, new[] { ecu.getFile()[3172], ecu.getFile()[3173], ecu.getFile()[3174], ecu.getFile()[13051] });
			Assert.True(get<TextBox>(page, t, "launchRpmBox").Enabled);
		}

		// the list holds the cel vector's codes, then the codes switched off one by one
		[Fact]
		public void Vt0PageRemovesADisabledCodeFromTheVectorOrSwitchesItBackOn()
		{
			byte[] b = RomTests.rom(RomTests.JdmPw0Head);
			b[12222] = 7;
			b[12223] = 9;
			HondaEcu ecu = RomTests.open(b);
			Pw0Param page = new Pw0Param(ecu);
			ComboBox box = get<ComboBox>(page, typeof(VT0Param), "discodesbox");
			Assert.Equal("7", (string)box.Items[0]);
			Assert.Equal("5", (string)box.Items[2]);

			// With nothing chosen, the first code, 7, is removed. The vector closes up to 9
			// followed by 0.
			leave(page, typeof(VT0Param), "discoderemove_Click");
			Assert.Equal(new byte[] { 9, 0 }, new[] { ecu.getFile()[12222], ecu.getFile()[12223] });

			box.SelectedItem = "5";
			leave(page, typeof(VT0Param), "discoderemove_Click");
			Assert.Equal(new byte[] { 0xc4, 0x2c, 0x3b }, new[] { ecu.getFile()[8763], ecu.getFile()[8764], ecu.getFile()[8765] });
			Assert.DoesNotContain("5", new[] { box.Items[0], box.Items[1] });

			ecu.getFile()[12223] = 0xFF;	// the list is full: adding a code is refused, the end marker stays
			// A full list is refused with -1 and leaves the bytes as they were.
			Assert.Equal(-1, ((VT0Ecu)ecu).addCelDisable(12));
			Assert.Equal(new byte[] { 9, 0xFF, 0 }, new[] { ecu.getFile()[12222], ecu.getFile()[12223], ecu.getFile()[12224] });
		}

		// the ITB ROM window's parameter page moves the crossover; the open window's map headers follow
		[Fact]
		public void ItbPageShowsAndMovesTheTpsCrossover()
		{
			byte[] b = RomTests.itbRom();
			Form1 main;
			string path;
			child ch = WindowTests.openRom(b, out main, out path);
			try
			{
				HondaEcu ecu = ch.getRom();
				Assert.Equal(b, ecu.getFile());
				Pr3ITBParam page = (Pr3ITBParam)WindowTests.field(ch, "paramPage");
				TextBox xover = get<TextBox>(page, typeof(Pr3ITBParam), "xover");
				Assert.Equal("9", xover.Text);

				xover.Text = "5";
				leave(page, typeof(Pr3ITBParam), "xover_Leave");
				// Column 5 is stored as 20 + 5 * 15 = 95.
				Assert.Equal(20 + 5 * 15, ecu.getFile()[0x7ff0]);
				Assert.Equal(5, ((JdmPr3ITB)ecu).getTPSXOverColumn());
				Assert.Equal("35%", ecu.getColHeader(0, 6));
				// The grid's header of the open window follows the ROM's header without reopening.
				Assert.Equal("35%", WindowTests.grid(WindowTests.page(ch, 3)).getHeader(6));
			}
			finally
			{
				main.Dispose();
				System.IO.File.Delete(path);
			}
		}

		// a fuel multiplier typed on the parameter page is saved, and the map's fuel page shows the cells with it
		// (the PM6 page writes the byte itself)
		[Theory]
		[InlineData(false, 0x5100 + 300)]
		[InlineData(true, 0x722c)]
		public void TypedMultiplierIsSavedAndShownOnTheFuelPage(bool ghdPm6, int mult)
		{
			byte[] b = WindowTests.craftRom();
			if (ghdPm6)
			{
				b = RomTests.rom(RomTests.Pm6Head);
				b[9] = 0x3f;
				for (int j = 0; j < 300; j++)
					b[0x7100 + j] = (byte)(40 + j % 150);
			}
			Form1 main;
			string path;
			child ch = WindowTests.openRom(b, out main, out path);
			try
			{
				SimpleGrid.Grid g = (SimpleGrid.Grid)WindowTests.field(WindowTests.field(ch, "paramPage"), "grid");
				double before = WindowTests.page(ch, 0).getValue(3, 2);
				// Cell (3, 0) of the parameter grid is column 3's fuel multiplier. The save then
				// holds 2 at mult + 3.
				WindowTests.call(g, "startEdit", 3, 0, "2");
				WindowTests.call(g, "endEdit");
				// The fuel map is read with the new multiplier, so its value differs from the one
				// shown before.
				Assert.NotEqual(before, ch.getRom().getFuelMap(0).getVal(3, 2), 3);
				Assert.Equal(ch.getRom().getFuelMap(0).getVal(3, 2), WindowTests.page(ch, 0).getValue(3, 2), 6);
				WindowTests.call(main, "save", path, ch.getFileLength());
				Assert.Equal(2, System.IO.File.ReadAllBytes(path)[mult + 3]);
			}
			finally
			{
				main.Dispose();
				System.IO.File.Delete(path);
			}
		}

		// the dev page's MAP sensor buttons set the sensor and work the headers out again (every column but the last
		// is vacuum here); the ROM window's maps show them
		[Fact]
		public void DevPageMapSensorRecalculatesTheHeaders()
		{
			byte[] b = RomTests.rom(RomTests.JdmPr3Head);
			b[0x7ffc] = 6;
			b[0x7ffd] = 5;
			Form1 main;
			string path;
			child ch = WindowTests.openRom(b, out main, out path);
			try
			{
				HondaEcu ecu = ch.getRom();
				Assert.Equal(4, ecu.getLastNaCol());
				DevPage page = new DevPage(ecu);
				((TabControl)WindowTests.field(ch, "tabControl1")).Controls.Add(page);
				get<RadioButton>(page, typeof(DevPage), "map2bar").Checked = true;
				Assert.Equal(1, ecu.getFile()[32752]);
				// 2.5 * 255 / 5.0 = 127.5, truncated to 127.
				int xbyte = (int)(2.5 * 255 / 5.0);
				Assert.Equal(Engine.voltsToPsi(Engine.rawToVolts(xbyte + 1), 1).ToString(), ecu.getColHeader(0, 5));
				Assert.Equal(Engine.voltsToInHg(Engine.rawToVolts(xbyte / 4), 1).ToString(), ecu.getColHeader(0, 1));
				Assert.Equal(ecu.getColHeader(0, 5), WindowTests.grid(WindowTests.page(ch, 0)).getHeader(5));
			}
			finally
			{
				main.Dispose();
				System.IO.File.Delete(path);
			}
		}

		[Fact]
		public void Pm6PagesShowTheRomAndWriteRevIdleAndLaunch()
		{
			byte[] b = RomTests.rom(RomTests.Pm6Head);
			b[9] = 0x3f;	// GHD
			b[0x7041] = 0xf0;	// rev limit 1920000/240
			b[0x7044] = 0x02;	// idle 1920000/0x0280
			b[0x7045] = 0x80;
			b[0x7046] = 0x01;	// launch 1920000/0x01e0
			b[0x7047] = 0xe0;
			HondaEcu ecu = RomTests.open(b);
			byte[] before = (byte[])ecu.getFile().Clone();

			GhdPM6Param page = new GhdPM6Param(ecu);
			Assert.Equal(before, ecu.getFile());
			Type t = typeof(PM6Param);
			// 1920000 / 240 = 8000; 0x0280 = 640 gives 3000; 0x01e0 = 480 gives 4000.
			Assert.Equal("8000", get<TextBox>(page, t, "revbox").Text);
			Assert.Equal("3000", get<TextBox>(page, t, "idlebox").Text);
			TextBox launch = get<TextBox>(page, typeof(GhdPM6Param), "launchbox");
			Assert.Equal("4000", launch.Text);

			get<TextBox>(page, t, "revbox").Text = "7000";
			leave(page, t, "revbox_Leave");
			// 1920000 / 7000 = 274.3, stored as 274 = 0x0112. Launch 5000 gives 384 = 0x0180.
			Assert.Equal(new byte[] { 0x01, 0x12 }, new[] { ecu.getFile()[0x7040], ecu.getFile()[0x7041] });
			launch.Text = "5000";
			leave(page, typeof(GhdPM6Param), "launchbox_Leave");
			Assert.Equal(new byte[] { 0x01, 0x80 }, new[] { ecu.getFile()[0x7046], ecu.getFile()[0x7047] });
		}
	}
}
