/*
 * Builds 32 KB images from ten header bytes, writes them to temp files and opens them with
 * Engine.getRom. It then checks type detection, map reading, cell and multiplier writes, the
 * checksum, column insertion and the AFR table against the bytes that were put in. rom gives a
 * zeroed image with the header. family adds each type's own bytes and fills the rest with a
 * pattern, so the maps hold varied values. Expected values use ignition (raw - 15) * 9 / 25 and
 * fuel (raw + 224 / k) / (208 / k), where k depends on the column's multiplier.
 */
using System;
using System.IO;
using RomRep;
using Xunit;

namespace zaldaria.Tests
{
	public class RomTests
	{
		/// <summary>
		/// Header bytes for the types below. Changing the second byte of JdmPw0Head makes open
		/// return null.
		/// </summary>
		internal static readonly int[] JdmPw0Head = { 0x4c, 0x00, 0x6a, 0x0f, 0x6a, 0x0f, 0x6a, 0x0f, 0x21, 0x10 };
		internal static readonly int[] JdmPr3Head = { 0x4c, 0x00, 0x14, 0x10, 0x14, 0x10, 0x14, 0x10, 0xcb, 0x10 };
		internal static readonly int[] Pm6Head = { 0x38, 0x00, 0x77, 0x0b, 0x77, 0x0b, 0x77, 0x0b, 0x9a, 0x0c };

		// a 32 KB image with the given first bytes, all else 0
		internal static byte[] rom(int[] head)
		{
			byte[] b = new byte[0x8000];
			for (int i = 0; i < head.Length; i++)
				b[i] = (byte)head[i];
			return b;
		}

		// the rom written to a file and opened as Form1 does
		internal static HondaEcu open(byte[] b)
		{
			// The finally block deletes the temp file even if getRom throws. The tests use the
			// returned object after the file is gone.
			string f = Path.GetTempFileName();
			File.WriteAllBytes(f, b);
			try { return Engine.getRom(f, 0x8000); }
			finally { File.Delete(f); }
		}

		internal static byte[] itbRom()
		{
			byte[] b = rom(JdmPr3Head);
			// The bytes written at 0x4e0 make family "itb" open as "PR3 ITB ROM".
			int[] sig = { 0xf5, 0xac, 0x60, 0x2f, 0x64, 0x10, 0xcb, 0x29 };
			for (int i = 0; i < sig.Length; i++)
				b[0x4e0 + i] = (byte)sig[i];
			for (int c = 0; c < 15; c++)
			{
				// The index (15 - c) * 2 goes backwards 2 bytes per column: column 0 is at offset
				// 30 and column 14 at offset 2. MAP values run 20..230 and TPS values 60..200.
				b[0x63d2 + (15 - c) * 2] = (byte)(20 + c * 15);	// MAP scalars rise with the column
				b[0x642f + (15 - c) * 2] = (byte)(60 + c * 10);	// TPS scalars
			}
			b[0x7ff0] = 160;	// xover: the MAP columns end at column 9
			return b;
		}

		static byte[] family(string kind)
		{
			byte[] b;
			if (kind == "stock")
				b = rom(JdmPw0Head);
			else if (kind == "dev")
			{
				b = rom(JdmPr3Head);
				b[0x7ffc] = 6;	// width
				b[0x7ffd] = 5;	// height
			}
			else if (kind == "itb")
				b = itbRom();
			else
				b = rom(Pm6Head);
			// The header bytes 0..9 are never touched. Only a zero byte changes, and only when i
			// is not a multiple of 251; it becomes i % 97 + 15, which lies in 15..111. For
			// example, i = 100 gives 18.
			for (int i = 0; i < 0x8000 - 10; i++)
				if (b[i + 10] == 0 && i % 251 != 0)
					b[i + 10] = (byte)(i % 97 + 15);
			return b;
		}

		// per family: type, size, first fuel map and multipliers, first ignition map
		[Theory]
		[InlineData("stock", "JDM PW0", 15, 20, 0x5100, 0x5380)]
		[InlineData("dev", "Jdm Pr3 dev", 6, 5, 0x6d08, 0x6600)]
		[InlineData("itb", "PR3 ITB ROM", 15, 20, 0x5100, 0x5380)]
		[InlineData("pm6", "90-91 Pm6", 15, 20, 0x7100, 0x7240)]
		public void OpensEachTypeFamilyAndReadsItsMapsFromTheirBytes(string kind, string type, int x, int y, int fuel, int ign)
		{
			byte[] b = family(kind);
			// The multiplier row follows the map at fuel + x * y, for example 0x5100 + 300 on the
			// stock type.
			for (int c = 0; c < x; c++)
				b[fuel + x * y + c] = (byte)(c % 3);	// multipliers 0..2
			HondaEcu ecu = open(b);

			Assert.Equal(type, ecu.getType());
			Assert.Equal(x, ecu.getWidth());
			Assert.Equal(y, ecu.getHeight());
			for (int c = 0; c < x; c++)
				for (int r = 0; r < y; r++)
				{
					int raw = b[ign + r * x + c];
					Assert.Equal((raw - 15) * 9.0 / 25, ecu.getIgnitionMap(0).getVal(c, r), 6);
					// Multiplier 0 gives k = 1, 1 gives 1.9 and 2 gives 3.9. For example, raw 40
					// with k = 1 reads as (40 + 224) / 208 = 1.269.
					double k = c % 3 == 0 ? 1 : Math.Pow(2, c % 3) - 0.1;
					Assert.Equal((b[fuel + r * x + c] + 224 / k) / (208 / k), ecu.getFuelMap(0).getVal(c, r), 6);
				}
			Assert.Equal((byte)2, ecu.getFuelMap(0).getIntMultipliers()[2]);
		}

		[Fact]
		public void GetRomTellsTheTypesApartAndRefusesAnUnknownFile()
		{
			byte[] b = rom(JdmPr3Head);
			Assert.Equal("JDM PR3-58", open(b).getType());
			// With 0xff as the width the type stays JDM PR3-58, unlike family "dev" with width 6.
			b[0x7ffc] = 0xff;	// no dev width: still the base type
			b[0x7ffd] = 4;
			Assert.Equal("JDM PR3-58", open(b).getType());
			b = rom(Pm6Head);
			b[9] = 0x3f;
			Assert.Equal("Ghd Pm6", open(b).getType());
			Assert.Equal("PR3-93", open(rom(new[] { 0x4c, 0x00, 0x8b, 0x10, 0x8b, 0x10, 0x8b, 0x10, 0x42, 0x11 })).getType());

			b = rom(JdmPw0Head);
			// One changed header byte, or an all-zero image, gives null instead of an ECU.
			b[1] = 0x01;
			Assert.Null(open(b));
			Assert.Null(open(new byte[0x8000]));
		}

		[Fact]
		public void SetChecksumMakesTheFileSumToZeroAtTheTypesAddress()
		{
			HondaEcu ecu = open(family("stock"));
			// A cell is edited first. Afterwards only byte 0x7fff may differ, and all bytes must
			// add up to 0 modulo 256.
			ecu.setIgnitionCellEx(3, 4, 20.0, 1);
			byte[] before = (byte[])ecu.getFile().Clone();
			ecu.setChecksum();
			byte[] after = ecu.getFile();
			int sum = 0;
			for (int i = 0; i < 0x8000; i++)
			{
				sum += after[i];
				if (i != 0x7fff)
					Assert.Equal(before[i], after[i]);
			}
			Assert.Equal(0, sum % 256);
		}

		// a value the cell byte can't hold is refused (so Child raises the multiplier); the multiplier row ends at x
		[Fact]
		public void FuelCellOutOfRangeIsRefusedAndInRangeIsWritten()
		{
			byte[] b = family("stock");
			b[0x5100 + 300 + 4] = 0;	// multiplier 0: values (raw+224)/208 up to 2.30
			HondaEcu ecu = open(b);
			int loc = 0x5100 + 2 * 15 + 4;
			byte old = b[loc];

			// 2.5 is above 2.30, so the call returns null and the byte is kept.
			Assert.Null(ecu.setFuelCellEx(4, 2, 2.5, 0));
			Assert.Equal(old, ecu.getFile()[loc]);

			ByteChange bc = ecu.setFuelCellEx(4, 2, 1.5, 0);
			Assert.Equal(loc, bc.getLocation());
			// 1.5 * 208 - 224 = 88.
			Assert.Equal((byte)(1.5 * 208 - 224), ecu.getFile()[loc]);
			Assert.Equal((1.5 * 208 - 224 + 224) / 208.0, ecu.getFuelMap(0).getVal(4, 2), 6);

			// Column 15 is one past the last of the 15 columns, so it is refused and the byte
			// after the row keeps its value.
			Assert.Null(ecu.setMultiplierEx(0, 15, 1));
			Assert.Equal(b[0x5100 + 315], ecu.getFile()[0x5100 + 315]);
			Assert.NotNull(ecu.setMultiplierEx(0, 14, 1));
			Assert.Equal(1, ecu.getFile()[0x5100 + 314]);
		}

		// a cell written back with the value it shows keeps its byte (the byte is rounded, not truncated)
		[Fact]
		public void CellWrittenBackWithItsShownValueKeepsItsByte()
		{
			byte[] b = family("stock");
			// Puts bytes 0..255 in the first 256 cells of both maps, which covers rows 0..17.
			// Multipliers run 0..3, so k goes up to 7.9.
			for (int r = 0; r < 256; r++)
				b[0x5380 + r] = b[0x5100 + r] = (byte)r;
			for (int c = 0; c < 15; c++)
				b[0x5100 + 300 + c] = (byte)(c % 4);	// multipliers 0..3
			HondaEcu ecu = open(b);
			for (int i = 0; i < 256; i++)
			{
				int c = i % 15, r = i / 15;
				// Each value is rounded to 3 places before it is written back.
				ecu.setIgnitionCellEx(c, r, Math.Round(ecu.getIgnitionMap(0).getVal(c, r), 3), 0);
				ecu.setFuelCellEx(c, r, Math.Round(ecu.getFuelMap(0).getVal(c, r), 3), 0);
			}
			for (int i = 0; i < 256; i++)
			{
				Assert.Equal(b[0x5380 + i], ecu.getFile()[0x5380 + i]);
				Assert.Equal(b[0x5100 + i], ecu.getFile()[0x5100 + i]);
			}
		}

		[Fact]
		public void DevInsertColumnCopiesTheColumnInsideTheRom()
		{
			byte[] b = family("dev");
			HondaEcu ecu = open(b);
			// Inserting at column 2 widens the map from 6 to 7, so the row stride goes from 6 to
			// 7.
			ecu.insertColumn(2);

			byte[] f = ecu.getFile();
			Assert.Equal(7, f[0x7ffc]);
			Assert.Equal(7, ecu.getWidth());
			for (int r = 0; r < 5; r++)
				for (int c = 0; c < 7; c++)
				{
					// Columns 0..2 come from the same old column and 3..6 from c - 1, so old
					// column 2 appears at both 2 and 3.
					int from = c <= 2 ? c : c - 1;
					Assert.Equal(b[0x6600 + r * 6 + from], f[0x6600 + r * 7 + c]);
					Assert.Equal((b[0x6600 + r * 6 + from] - 15) * 9.0 / 25, ecu.getIgnitionMap(0).getVal(c, r), 6);
				}
			// The multipliers follow the map at 0x6d08 + 6 * 5. The new column 3 must carry old
			// column 2's multiplier.
			Assert.Equal(b[0x6d08 + 30 + 2], ecu.getFuelMap(0).getIntMultipliers()[3]);
		}

		// a PM6 has no rev restart byte: none to read, none to write
		[Fact]
		public void Pm6HasNoRevRestart()
		{
			Pm6 ecu = (Pm6)open(rom(Pm6Head));
			// -1 is the answer for no byte. The write must leave the image equal to a fresh Pm6
			// image.
			Assert.Equal(-1, ecu.getRevRestart());
			ecu.setRevRestart(7000);
			Assert.Equal(rom(Pm6Head), ecu.getFile());
		}

		// narrow band table: AFR rises as the volts fall
		[Fact]
		public void RawToAfrInterpolatesARisingTable()
		{
			double[] volts = { 5.1, 0.718, 0.683, 0 };
			double[] afr = { 0, 13.82, 14.10, 3000 };
			// 13.92 lies between 13.82 and 14.10, so the result is expected between the 0.718 and
			// 0.683 entries.
			Assert.Equal(13.92, Engine.rawToAfr(36, volts, afr), 2);
		}
	}
}
