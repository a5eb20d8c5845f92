/*
 * Reads and writes engine settings in a ROM image held by the HondaEcu base (thefile, getByte,
 * setByte, setByteEx). Rpm settings are stored as a two-byte raw divisor, raw = revconst / rpm,
 * split into high and low bytes; the getters divide revconst by the stored value to get rpm back.
 * Launch, O2 mode, VTEC and OBD-code settings sit at fixed addresses, and each getter and setter
 * works on the image directly. Choosing a MAP sensor hands one of the 256-entry remap tables to
 * NGRemap.remapColumns. The AFR, TPS, temperature and rpm converters turn display units into raw
 * bytes and back.
 */
using System;
using System.Collections;
namespace RomRep
{
	/// <summary>
	/// Pm6Ng is a raw implementation which maps out some of the PM6 features.
	/// </summary>
	[Serializable()]
	public class Pm6Ng : HondaEcu
	{

		/// <summary>
		/// Used in both directions: raw = 1920000 / rpm and rpm = 1920000 / raw. For example, 1000
		/// rpm gives raw 1920, stored as high byte 7 and low byte 128, and raw 240 reads back as
		/// 8000 rpm. Integer division truncates, so a round trip can move the rpm slightly.
		/// </summary>
		protected static int		revconst = 1920000;	//constant for converting raw values to rpm: revconst / value
		/// <summary>
		/// Each RpmTwoByteValue holds the raw bytes of one limit and, optionally, their ROM
		/// locations. setRpmValue writes to the image only when location 1 is non-zero; otherwise
		/// it updates just this object.
		/// </summary>
		protected RpmTwoByteValue	revlimit;
		protected RpmTwoByteValue	coldrevlimit;
		protected RpmTwoByteValue	launchlimit;
		/// <summary>
		/// Address of a single byte that getLaunchSpeed and setLaunchSpeed read and write as-is,
		/// with no conversion.
		/// </summary>
		protected int				launchspeedloc;				//single byte

		/// <summary>
		/// Values written to address 0x7EC0 by setO2Mode. getO2Mode returns the raw byte, which is
		/// not checked against these three values.
		/// </summary>
		public const int O2OFF = 0x00;		//o2 off by default
		public const int O2OFFBOOST = 0x01; //o2 off on boost
		public const int O2ON = 0x02;		//o2 on by default

		/// <summary>
		/// Integer division by 256 gives the high byte of a two-byte raw value: 1920 gives 7.
		/// </summary>
		protected virtual int getHighByte(int bytes)
		{
			 return bytes / 256;
		}

		/// <summary>
		/// The remainder after division by 256 gives the low byte: 1920 gives 128.
		/// </summary>
		protected virtual int getLowByte(int bytes)
		{
			return bytes % 256;
		}

		/// <summary>
		/// The body is empty. The method is virtual so a subclass can override it.
		/// </summary>
		protected virtual void setupHeaders()
		{

		}

		/// <summary>
		/// Sets an rpm value in the object model and, when it has a location, in the binary.
		/// </summary>
		protected virtual void setRpmValue(RpmTwoByteValue limit, int rpm)
		{
			int rawval;
			// When rpm is zero or negative, neither the object nor the image changes, and the
			// division by zero is never reached.
			if (rpm > 0)
			{
				rawval = revconst / rpm;
				// The object is updated first, so its bytes change even when no ROM location is
				// set.
				limit.setByte1(getHighByte(rawval));
				limit.setByte2(getLowByte(rawval));
				// A location of 0 marks a limit that exists only in the object model; only then is
				// the binary left untouched.
				if (limit.getLocation1() != 0)
				{
					setByte((int)limit.getLocation1(), getHighByte(rawval));
					setByte((int)limit.getLocation2(), getLowByte(rawval));
				}
			}
		}

		/// <summary>
		/// Gets rpm back from the limit's stored bytes. It returns -1 when the raw value is zero or
		/// negative, whereas getTwoByteRpm returns revconst for a zero raw value.
		/// </summary>
		protected virtual int getRpmValue(RpmTwoByteValue limit)
		{
			int rawval;
			rawval = limit.getTwoByte();
			if (rawval > 0)
			{
				return revconst / rawval;
			}
			//default
			return -1;
		}

		/// <summary>
		/// Row headers of a map come from NGRowHeaderCalculator, built with the map and this ECU.
		/// </summary>
		protected override HeaderCalculator GetRowHeaderCalculator(Map map)
		{
			return new NGRowHeaderCalculator(map, this);
		}

		/// <summary>
		/// Column headers of a map come from NGHeaderCalculator.
		/// </summary>
		protected override HeaderCalculator GetColumnHeaderCalculator(Map map)
		{
			return new NGHeaderCalculator(map, this);
		}

		/// <summary>
		/// Computes raw = (afr - 10) * 25, truncated and masked to its low 8 bits. For example, AFR
		/// 14.7 gives 117.5, stored as 117.
		/// </summary>
		protected override byte calculateAfr(float afr)
		{
			return (byte)((int)((afr - 10f) * 25f) & 0xFF);
		}

		protected override float calculateAfr(byte raw)
		{
			// The inverse of the float-to-byte overload: each raw step is 0.04, which is 1/25. Raw
			// 117 reads back as 14.68, and raw 255 as 20.2.
			return (raw * 0.04f) + 10f; //AFR is  10 - 20
		}

		/// <summary>
		/// Computes raw = percent * 2 + 50 with no clamping, so 50% gives 150 and 110% gives 270.
		/// The calcTPS override clamps its input to 0..100 first.
		/// </summary>
		public static int calcTps(float tps)
		{
			return (int)((tps * 2f) + 50f);
		}

		public static float calcTps(int raw)
		{
			// Subtracts the offset of 50 and treats anything below it as 0% before halving. Raw
			// 150 gives 50%, and raw 40 gives 0%.
			raw -= 50;
			if (raw < 0)
				raw = 0;
			return raw * 0.5f;
		}

		/// <param name="rpm">Rev Limiter threshold in RPM</param>
		public virtual void setRevlimit(int rpm)
		{
			setRpmValue(revlimit, rpm);
		}

		/// <param name="rpm">Launch threshold in RPM</param>
		public virtual void setLaunch(int rpm)
		{
			setRpmValue(launchlimit, rpm);
		}

		/// <summary>
		/// The speed is stored directly as one byte at launchspeedloc.
		/// </summary>
		public virtual void setLaunchSpeed(int speed)
		{
			setByte(launchspeedloc, speed);
		}

		public virtual void setColdRevlimit(int rpm)
		{
			setRpmValue(coldrevlimit, rpm);
		}

		public virtual int getRevlimit()
		{
			return getRpmValue(revlimit);
		}

		public virtual int getColdRevlimit()
		{
			return getRpmValue(coldrevlimit);
		}

		public virtual int getLaunch()
		{
			return getRpmValue(launchlimit);
		}

		public virtual int getLaunchSpeed()
		{
			return thefile[launchspeedloc];
		}

		public virtual bool isLaunchEnabled()
		{
			// Only the exact value 0x01 counts as enabled; any other byte reads as disabled.
			return thefile[0x7FF8] == 0x01;
		}

		public virtual int getO2Mode()
		{
			return thefile[0x7EC0];
		}

		public virtual void setLaunchEnabled(bool enabled)
		{
			// Writes 0x01 or 0x00, which are the only values isLaunchEnabled tells apart.
			if(enabled)
				setByte(0x7FF8, 0x01);
			else	
				setByte(0x7FF8, 0x00);
		}

		public virtual void setO2Mode(int mode)
		{
			setByte(0x7EC0, mode);
		}

		/// <summary>
		/// Uses the same raw = revconst / rpm encoding as setRpmValue, but works on two explicit
		/// addresses and writes the low byte before the high byte. No model object is involved. An
		/// rpm of zero or less returns before any write.
		/// </summary>
		public override void setTwoByteRpm(int highloc, int lowloc, int rpm) 
		{ 
			int rawval;
			if(rpm <= 0)
				return;
			rawval = revconst / rpm;
			setByte(lowloc, rawval % 256);
			setByte(highloc, rawval / 256);
		}

		public override int getTwoByteRpm(int highloc, int lowloc) 
		{
			int	rawval;

			// Joins high * 256 + low. A zero raw value returns revconst, as if the rpm were 1,
			// rather than dividing by zero.
			rawval = thefile[highloc] * 256 + thefile[lowloc];
			
			if (rawval != 0) 
			{ 
				return revconst / rawval;
			}

			return revconst;
		}

		/// <summary>
		/// Return a list of disabled obd codes.
		/// </summary>
		public virtual ArrayList getDisabledCodes()
		{
			int		i;
			int		j;
			byte	cur;
			ArrayList	disabled = new ArrayList();

			for(i = 0; i < 3; i++)
			{
				cur = getByte(0x7FEC + i);
				// j counts down from 8 while cur shifts right, so bit 0 of byte i is code i*8+8
				// and bit 7 is code i*8+1. For example, if the first byte is 0xFE, only its bit 0
				// is clear, so "8" is added.
				j = 8;

				do
				{
					if((cur & 0x01) == 0)
						disabled.Add(((i * 8) + j).ToString());
					cur = (byte)(cur >> 1);
				}while(--j > 0);
			}

			return disabled;
		}

		public virtual bool toggleCodeDisable(int code, bool disable)
		{
			byte	cur;
			byte	mask;
			int		addr;

			// Codes are 1-based, so the code number is shifted to a 0-based bit index before the
			// byte address and mask are computed.
			code -= 1;
			addr = (code / 8) + 0x7FEC;
			// Subtraction binds tighter than the shift, so this is 1 << (7 - code % 8). Code 1
			// maps to mask 0x80 of 0x7FEC and code 8 to mask 0x01, matching the bit order in
			// getDisabledCodes.
			mask = (byte)(1 << 7 - (code % 8));
			cur = getByte(addr);

			// Disabling clears the bit and enabling sets it. The other seven codes in the byte are
			// kept.
			if(disable)
				cur &= (byte)~mask;
			else
				cur |= mask;
			// Returns true when setByteEx returns a non-null value.
			return setByteEx(addr, cur) != null;
		}

		/// <summary>
		/// Fixed rpm breakpoints for 17 columns, in ascending order from 500 to 7400. They are not
		/// read from the ROM.
		/// </summary>
		public static float[] getRpmHeaders()
		{
			float[]	rpms	= new float[17];
			rpms.Initialize();

			rpms[0]		= 500f;
			rpms[1]		= 600f;
			rpms[2]		= 700f;
			rpms[3]		= 800f;
			rpms[4]		= 900f;
			rpms[5]		= 1100f;
			rpms[6]		= 1300f;
			rpms[7]		= 1600f;
			rpms[8]		= 1900f;
			rpms[9]		= 2200f;
			rpms[10]	= 2600f;
			rpms[11]	= 3100f;
			rpms[12]	= 3700f;
			rpms[13]	= 4400f;
			rpms[14]	= 5300f;
			rpms[15]	= 6300f;
			rpms[16]	= 7400f;

			return rpms;
		}

		/// <summary>
		/// Extracts the raw pressures from the rom
		/// </summary>
		/// <param name="loc">Location in the rom of the map matrix</param>
		public static int[] rawPressureHeaders(int loc, byte[] file, bool boost)
		{
			int[]	pressures	= new int[15];
			int		i			= 0;
			int		j;
			pressures.Initialize();
			int		start = 0;

			// For boost, the scan begins at the index held in the byte at
			// NGMapGlobal.getMaxXOverLocEd(), the same byte getMapSensor classifies.
			if(boost)
				start = file[NGMapGlobal.getMaxXOverLocEd()];
			j = 0;
			for(i = start; i < 256; i++)
			{
				// A match is accepted only for the nibble currently sought. The nibbles must
				// therefore appear in ascending order without gaps, and any entry never matched
				// stays 0. For example, bytes 0x00, 0x05, 0x10, 0x12, 0x20 give pressures 0, 2 and
				// 4 for nibbles 0, 1 and 2.
				if((file[i + loc] >> 4) == j)
				{
					pressures[j] = i;
					j++;
				}
			}
			return pressures;
		}

		public virtual int getMapSensor()
		{
			return getMapSensor(thefile);
		}

		/// <summary>
		/// Classifies the sensor from one byte at NGMapGlobal.getMaxXOverLocEd(). Above 138 gives
		/// NONE, 123..138 gives TURBO2_75, 96..122 gives TURBO2_5, and 95 or below gives TURBO3_0.
		/// TURBOACR is never returned here.
		/// </summary>
		public static int getMapSensor(byte[] file)
		{
			int	val;

			val = file[NGMapGlobal.getMaxXOverLocEd()];

			if(val > 138)
				return NONE;
			else if(val > 122)
				return TURBO2_75;
			else if(val <= 95)
				return TURBO3_0;
			else	
				return TURBO2_5;
		}

		public virtual bool setMapSensor(int senosor)
		{
			// NONE, TURBO2_5 and TURBO3_0 each remap the columns with their own table and fixed
			// pair of numbers, and TURBOACR shares the 2.5 table. TURBO2_75 and any unknown value
			// change nothing and return false.
			switch(senosor)
			{
				case NONE:
					NGRemap.remapColumns(this, getStockRemap(), 29, 144);
					return true;
				case TURBO2_75:
					break;
				case TURBO2_5:
				case TURBOACR:
					NGRemap.remapColumns(this, get2_5BarRemap(), 40, 103);
					return true;
				case TURBO3_0:
					NGRemap.remapColumns(this, get3BarRemap(), 48, 86);
					return true;
			}
			return false;
		}

		public static byte[] getStockRemap()
		{
			// Each remap table has 256 entries, one for every possible byte value. setMapSensor
			// passes it to NGRemap.remapColumns.
			byte[]	remap	= new byte[256];
			remap.Initialize();

			remap[0]		= 0;
			remap[1]		= 0;
			remap[2]		= 1;
			remap[3]		= 2;
			remap[4]		= 3;
			remap[5]		= 3;
			remap[6]		= 4;
			remap[7]		= 5;
			remap[8]		= 6;
			remap[9]		= 7;
			remap[10]		= 7;
			remap[11]		= 8;
			remap[12]		= 9;
			remap[13]		= 10;
			remap[14]		= 11;
			remap[15]		= 11;
			remap[16]		= 12;
			remap[17]		= 13;
			remap[18]		= 14;
			remap[19]		= 15;
			remap[20]		= 16;
			remap[21]		= 17;
			remap[22]		= 18;
			remap[23]		= 19;
			remap[24]		= 20;
			remap[25]		= 21;
			remap[26]		= 22;
			remap[27]		= 24;
			remap[28]		= 25;
			remap[29]		= 26;
			remap[30]		= 27;
			remap[31]		= 28;
			remap[32]		= 29;
			remap[33]		= 31;
			remap[34]		= 32;
			remap[35]		= 33;
			remap[36]		= 34;
			remap[37]		= 35;
			remap[38]		= 36;
			remap[39]		= 37;
			remap[40]		= 38;
			remap[41]		= 40;
			remap[42]		= 41;
			remap[43]		= 42;
			remap[44]		= 43;
			remap[45]		= 44;
			remap[46]		= 45;
			remap[47]		= 47;
			remap[48]		= 48;
			remap[49]		= 49;
			remap[50]		= 50;
			remap[51]		= 51;
			remap[52]		= 53;
			remap[53]		= 54;
			remap[54]		= 55;
			remap[55]		= 56;
			remap[56]		= 58;
			remap[57]		= 59;
			remap[58]		= 60;
			remap[59]		= 61;
			remap[60]		= 63;
			remap[61]		= 64;
			remap[62]		= 65;
			remap[63]		= 67;
			remap[64]		= 69;
			remap[65]		= 71;
			remap[66]		= 73;
			remap[67]		= 75;
			remap[68]		= 77;
			remap[69]		= 79;
			remap[70]		= 80;
			remap[71]		= 81;
			remap[72]		= 83;
			remap[73]		= 85;
			remap[74]		= 86;
			remap[75]		= 88;
			remap[76]		= 90;
			remap[77]		= 91;
			remap[78]		= 93;
			remap[79]		= 95;
			remap[80]		= 96;
			remap[81]		= 98;
			remap[82]		= 101;
			remap[83]		= 103;
			remap[84]		= 106;
			remap[85]		= 108;
			remap[86]		= 111;
			remap[87]		= 112;
			remap[88]		= 114;
			remap[89]		= 117;
			remap[90]		= 119;
			remap[91]		= 122;
			remap[92]		= 124;
			remap[93]		= 127;
			remap[94]		= 128;
			remap[95]		= 130;
			remap[96]		= 133;
			remap[97]		= 135;
			remap[98]		= 138;
			remap[99]		= 140;
			remap[100]		= 143;
			remap[101]		= 144;
			remap[102]		= 146;
			remap[103]		= 148;
			remap[104]		= 150;
			remap[105]		= 152;
			remap[106]		= 154;
			remap[107]		= 156;
			remap[108]		= 159;
			remap[109]		= 160;
			remap[110]		= 162;
			remap[111]		= 165;
			remap[112]		= 167;
			remap[113]		= 170;
			remap[114]		= 172;
			remap[115]		= 175;
			remap[116]		= 176;
			remap[117]		= 178;
			remap[118]		= 181;
			remap[119]		= 183;
			remap[120]		= 186;
			remap[121]		= 188;
			remap[122]		= 191;
			remap[123]		= 192;
			remap[124]		= 194;
			remap[125]		= 197;
			remap[126]		= 199;
			remap[127]		= 202;
			remap[128]		= 204;
			remap[129]		= 207;
			remap[130]		= 208;
			remap[131]		= 210;
			remap[132]		= 213;
			remap[133]		= 215;
			remap[134]		= 218;
			remap[135]		= 220;
			remap[136]		= 223;
			remap[137]		= 224;
			remap[138]		= 226;
			remap[139]		= 228;
			remap[140]		= 230;
			remap[141]		= 232;
			remap[142]		= 234;
			remap[143]		= 236;
			remap[144]		= 239;
			remap[145]		= 0;
			remap[146]		= 3;
			remap[147]		= 7;
			remap[148]		= 11;
			remap[149]		= 15;
			remap[150]		= 16;
			remap[151]		= 18;
			remap[152]		= 20;
			remap[153]		= 22;
			remap[154]		= 24;
			remap[155]		= 26;
			remap[156]		= 28;
			remap[157]		= 31;
			remap[158]		= 32;
			remap[159]		= 34;
			remap[160]		= 36;
			remap[161]		= 38;
			remap[162]		= 40;
			remap[163]		= 42;
			remap[164]		= 44;
			remap[165]		= 47;
			remap[166]		= 48;
			remap[167]		= 50;
			remap[168]		= 52;
			remap[169]		= 54;
			remap[170]		= 56;
			remap[171]		= 58;
			remap[172]		= 60;
			remap[173]		= 63;
			remap[174]		= 64;
			remap[175]		= 66;
			remap[176]		= 69;
			remap[177]		= 71;
			remap[178]		= 74;
			remap[179]		= 76;
			remap[180]		= 79;
			remap[181]		= 80;
			remap[182]		= 82;
			remap[183]		= 84;
			remap[184]		= 86;
			remap[185]		= 88;
			remap[186]		= 90;
			remap[187]		= 92;
			remap[188]		= 95;
			remap[189]		= 96;
			remap[190]		= 98;
			remap[191]		= 100;
			remap[192]		= 102;
			remap[193]		= 104;
			remap[194]		= 106;
			remap[195]		= 108;
			remap[196]		= 111;
			remap[197]		= 112;
			remap[198]		= 114;
			remap[199]		= 116;
			remap[200]		= 118;
			remap[201]		= 120;
			remap[202]		= 122;
			remap[203]		= 124;
			remap[204]		= 127;
			remap[205]		= 128;
			remap[206]		= 130;
			remap[207]		= 132;
			remap[208]		= 134;
			remap[209]		= 136;
			remap[210]		= 138;
			remap[211]		= 140;
			remap[212]		= 143;
			remap[213]		= 144;
			remap[214]		= 146;
			remap[215]		= 148;
			remap[216]		= 150;
			remap[217]		= 152;
			remap[218]		= 154;
			remap[219]		= 156;
			remap[220]		= 159;
			remap[221]		= 160;
			remap[222]		= 162;
			remap[223]		= 164;
			remap[224]		= 166;
			remap[225]		= 168;
			remap[226]		= 170;
			remap[227]		= 172;
			remap[228]		= 175;
			remap[229]		= 176;
			remap[230]		= 178;
			remap[231]		= 180;
			remap[232]		= 182;
			remap[233]		= 184;
			remap[234]		= 186;
			remap[235]		= 188;
			remap[236]		= 191;
			remap[237]		= 192;
			remap[238]		= 194;
			remap[239]		= 197;
			remap[240]		= 199;
			remap[241]		= 202;
			remap[242]		= 204;
			remap[243]		= 207;
			remap[244]		= 208;
			remap[245]		= 209;
			remap[246]		= 211;
			remap[247]		= 213;
			remap[248]		= 214;
			remap[249]		= 216;
			remap[250]		= 218;
			remap[251]		= 219;
			remap[252]		= 221;
			remap[253]		= 223;
			remap[254]		= 224;
			remap[255]		= 239;

			return remap;
		}

		public static byte[] get2BarRemap()
		{
			return null;
		}

		public static byte[] get2_5BarRemap()
		{
			// The table used by setMapSensor for both TURBO2_5 and TURBOACR, together with the
			// numbers 40 and 103.
			byte[]	remap	= new byte[256];
			remap.Initialize();

			remap[0]		= 0;
			remap[1]		= 1;
			remap[2]		= 2;
			remap[3]		= 3;
			remap[4]		= 4;
			remap[5]		= 5;
			remap[6]		= 6;
			remap[7]		= 8;
			remap[8]		= 9;
			remap[9]		= 10;
			remap[10]		= 11;
			remap[11]		= 12;
			remap[12]		= 13;
			remap[13]		= 15;
			remap[14]		= 16;
			remap[15]		= 17;
			remap[16]		= 19;
			remap[17]		= 20;
			remap[18]		= 22;
			remap[19]		= 23;
			remap[20]		= 25;
			remap[21]		= 26;
			remap[22]		= 28;
			remap[23]		= 29;
			remap[24]		= 31;
			remap[25]		= 33;
			remap[26]		= 35;
			remap[27]		= 37;
			remap[28]		= 38;
			remap[29]		= 40;
			remap[30]		= 42;
			remap[31]		= 43;
			remap[32]		= 45;
			remap[33]		= 47;
			remap[34]		= 48;
			remap[35]		= 51;
			remap[36]		= 53;
			remap[37]		= 55;
			remap[38]		= 57;
			remap[39]		= 59;
			remap[40]		= 61;
			remap[41]		= 63;
			remap[42]		= 64;
			remap[43]		= 66;
			remap[44]		= 69;
			remap[45]		= 71;
			remap[46]		= 74;
			remap[47]		= 76;
			remap[48]		= 79;
			remap[49]		= 80;
			remap[50]		= 82;
			remap[51]		= 85;
			remap[52]		= 87;
			remap[53]		= 90;
			remap[54]		= 92;
			remap[55]		= 95;
			remap[56]		= 96;
			remap[57]		= 99;
			remap[58]		= 103;
			remap[59]		= 107;
			remap[60]		= 111;
			remap[61]		= 112;
			remap[62]		= 115;
			remap[63]		= 119;
			remap[64]		= 123;
			remap[65]		= 127;
			remap[66]		= 128;
			remap[67]		= 131;
			remap[68]		= 135;
			remap[69]		= 139;
			remap[70]		= 143;
			remap[71]		= 144;
			remap[72]		= 147;
			remap[73]		= 151;
			remap[74]		= 155;
			remap[75]		= 159;
			remap[76]		= 160;
			remap[77]		= 163;
			remap[78]		= 166;
			remap[79]		= 169;
			remap[80]		= 172;
			remap[81]		= 175;
			remap[82]		= 176;
			remap[83]		= 179;
			remap[84]		= 183;
			remap[85]		= 187;
			remap[86]		= 191;
			remap[87]		= 192;
			remap[88]		= 195;
			remap[89]		= 199;
			remap[90]		= 207;
			remap[91]		= 208;
			remap[92]		= 210;
			remap[93]		= 213;
			remap[94]		= 215;
			remap[95]		= 217;
			remap[96]		= 219;
			remap[97]		= 223;
			remap[98]		= 224;
			remap[99]		= 227;
			remap[100]		= 231;
			remap[101]		= 235;
			remap[102]		= 239;
			remap[103]		= 0;
			remap[104]		= 1;
			remap[105]		= 3;
			remap[106]		= 5;
			remap[107]		= 7;
			remap[108]		= 9;
			remap[109]		= 11;
			remap[110]		= 13;
			remap[111]		= 15;
			remap[112]		= 16;
			remap[113]		= 17;
			remap[114]		= 19;
			remap[115]		= 20;
			remap[116]		= 22;
			remap[117]		= 23;
			remap[118]		= 25;
			remap[119]		= 26;
			remap[120]		= 28;
			remap[121]		= 29;
			remap[122]		= 31;
			remap[123]		= 32;
			remap[124]		= 33;
			remap[125]		= 35;
			remap[126]		= 37;
			remap[127]		= 38;
			remap[128]		= 40;
			remap[129]		= 42;
			remap[130]		= 43;
			remap[131]		= 45;
			remap[132]		= 47;
			remap[133]		= 48;
			remap[134]		= 49;
			remap[135]		= 51;
			remap[136]		= 52;
			remap[137]		= 54;
			remap[138]		= 55;
			remap[139]		= 57;
			remap[140]		= 58;
			remap[141]		= 60;
			remap[142]		= 61;
			remap[143]		= 63;
			remap[144]		= 64;
			remap[145]		= 65;
			remap[146]		= 67;
			remap[147]		= 69;
			remap[148]		= 70;
			remap[149]		= 72;
			remap[150]		= 74;
			remap[151]		= 75;
			remap[152]		= 77;
			remap[153]		= 79;
			remap[154]		= 80;
			remap[155]		= 81;
			remap[156]		= 83;
			remap[157]		= 84;
			remap[158]		= 86;
			remap[159]		= 87;
			remap[160]		= 89;
			remap[161]		= 90;
			remap[162]		= 92;
			remap[163]		= 93;
			remap[164]		= 95;
			remap[165]		= 96;
			remap[166]		= 97;
			remap[167]		= 98;
			remap[168]		= 99;
			remap[169]		= 101;
			remap[170]		= 102;
			remap[171]		= 104;
			remap[172]		= 106;
			remap[173]		= 107;
			remap[174]		= 109;
			remap[175]		= 111;
			remap[176]		= 112;
			remap[177]		= 113;
			remap[178]		= 115;
			remap[179]		= 116;
			remap[180]		= 118;
			remap[181]		= 119;
			remap[182]		= 121;
			remap[183]		= 122;
			remap[184]		= 124;
			remap[185]		= 125;
			remap[186]		= 127;
			remap[187]		= 128;
			remap[188]		= 129;
			remap[189]		= 131;
			remap[190]		= 133;
			remap[191]		= 134;
			remap[192]		= 136;
			remap[193]		= 138;
			remap[194]		= 139;
			remap[195]		= 141;
			remap[196]		= 143;
			remap[197]		= 144;
			remap[198]		= 145;
			remap[199]		= 147;
			remap[200]		= 148;
			remap[201]		= 150;
			remap[202]		= 151;
			remap[203]		= 153;
			remap[204]		= 154;
			remap[205]		= 156;
			remap[206]		= 157;
			remap[207]		= 159;
			remap[208]		= 160;
			remap[209]		= 161;
			remap[210]		= 163;
			remap[211]		= 164;
			remap[212]		= 166;
			remap[213]		= 167;
			remap[214]		= 169;
			remap[215]		= 170;
			remap[216]		= 172;
			remap[217]		= 173;
			remap[218]		= 175;
			remap[219]		= 176;
			remap[220]		= 177;
			remap[221]		= 179;
			remap[222]		= 181;
			remap[223]		= 182;
			remap[224]		= 184;
			remap[225]		= 186;
			remap[226]		= 187;
			remap[227]		= 189;
			remap[228]		= 191;
			remap[229]		= 192;
			remap[230]		= 193;
			remap[231]		= 195;
			remap[232]		= 196;
			remap[233]		= 198;
			remap[234]		= 199;
			remap[235]		= 201;
			remap[236]		= 202;
			remap[237]		= 204;
			remap[238]		= 205;
			remap[239]		= 207;
			remap[240]		= 208;
			remap[241]		= 209;
			remap[242]		= 210;
			remap[243]		= 211;
			remap[244]		= 212;
			remap[245]		= 213;
			remap[246]		= 214;
			remap[247]		= 216;
			remap[248]		= 217;
			remap[249]		= 218;
			remap[250]		= 219;
			remap[251]		= 220;
			remap[252]		= 221;
			remap[253]		= 223;
			remap[254]		= 224;
			remap[255]		= 239;

			return remap;
		}

		public static byte[] get3BarRemap()
		{
			// The table used by setMapSensor for TURBO3_0, together with the numbers 48 and 86.
			byte[]	remap	= new byte[256];
			remap.Initialize();

			remap[0]		= 0;
			remap[1]		= 1;
			remap[2]		= 2;
			remap[3]		= 4;
			remap[4]		= 5;
			remap[5]		= 6;
			remap[6]		= 8;
			remap[7]		= 9;
			remap[8]		= 10;
			remap[9]		= 12;
			remap[10]		= 13;
			remap[11]		= 15;
			remap[12]		= 16;
			remap[13]		= 17;
			remap[14]		= 19;
			remap[15]		= 21;
			remap[16]		= 23;
			remap[17]		= 25;
			remap[18]		= 27;
			remap[19]		= 29;
			remap[20]		= 31;
			remap[21]		= 32;
			remap[22]		= 34;
			remap[23]		= 36;
			remap[24]		= 38;
			remap[25]		= 40;
			remap[26]		= 42;
			remap[27]		= 44;
			remap[28]		= 47;
			remap[29]		= 48;
			remap[30]		= 50;
			remap[31]		= 52;
			remap[32]		= 54;
			remap[33]		= 56;
			remap[34]		= 58;
			remap[35]		= 60;
			remap[36]		= 63;
			remap[37]		= 64;
			remap[38]		= 67;
			remap[39]		= 71;
			remap[40]		= 75;
			remap[41]		= 79;
			remap[42]		= 80;
			remap[43]		= 83;
			remap[44]		= 86;
			remap[45]		= 89;
			remap[46]		= 92;
			remap[47]		= 95;
			remap[48]		= 96;
			remap[49]		= 101;
			remap[50]		= 106;
			remap[51]		= 111;
			remap[52]		= 112;
			remap[53]		= 115;
			remap[54]		= 119;
			remap[55]		= 123;
			remap[56]		= 127;
			remap[57]		= 128;
			remap[58]		= 133;
			remap[59]		= 138;
			remap[60]		= 143;
			remap[61]		= 144;
			remap[62]		= 149;
			remap[63]		= 154;
			remap[64]		= 159;
			remap[65]		= 160;
			remap[66]		= 163;
			remap[67]		= 167;
			remap[68]		= 171;
			remap[69]		= 175;
			remap[70]		= 176;
			remap[71]		= 181;
			remap[72]		= 186;
			remap[73]		= 191;
			remap[74]		= 192;
			remap[75]		= 197;
			remap[76]		= 202;
			remap[77]		= 207;
			remap[78]		= 208;
			remap[79]		= 211;
			remap[80]		= 215;
			remap[81]		= 219;
			remap[82]		= 223;
			remap[83]		= 224;
			remap[84]		= 229;
			remap[85]		= 234;
			remap[86]		= 239;
			remap[87]		= 0;
			remap[88]		= 1;
			remap[89]		= 3;
			remap[90]		= 5;
			remap[91]		= 6;
			remap[92]		= 8;
			remap[93]		= 10;
			remap[94]		= 11;
			remap[95]		= 13;
			remap[96]		= 15;
			remap[97]		= 16;
			remap[98]		= 17;
			remap[99]		= 18;
			remap[100]		= 20;
			remap[101]		= 21;
			remap[102]		= 22;
			remap[103]		= 24;
			remap[104]		= 25;
			remap[105]		= 26;
			remap[106]		= 28;
			remap[107]		= 29;
			remap[108]		= 31;
			remap[109]		= 32;
			remap[110]		= 33;
			remap[111]		= 34;
			remap[112]		= 36;
			remap[113]		= 37;
			remap[114]		= 38;
			remap[115]		= 40;
			remap[116]		= 41;
			remap[117]		= 42;
			remap[118]		= 44;
			remap[119]		= 45;
			remap[120]		= 47;
			remap[121]		= 48;
			remap[122]		= 49;
			remap[123]		= 50;
			remap[124]		= 52;
			remap[125]		= 53;
			remap[126]		= 54;
			remap[127]		= 56;
			remap[128]		= 57;
			remap[129]		= 58;
			remap[130]		= 60;
			remap[131]		= 61;
			remap[132]		= 63;
			remap[133]		= 64;
			remap[134]		= 65;
			remap[135]		= 66;
			remap[136]		= 68;
			remap[137]		= 69;
			remap[138]		= 70;
			remap[139]		= 72;
			remap[140]		= 73;
			remap[141]		= 74;
			remap[142]		= 76;
			remap[143]		= 77;
			remap[144]		= 79;
			remap[145]		= 80;
			remap[146]		= 81;
			remap[147]		= 82;
			remap[148]		= 84;
			remap[149]		= 85;
			remap[150]		= 86;
			remap[151]		= 88;
			remap[152]		= 89;
			remap[153]		= 90;
			remap[154]		= 92;
			remap[155]		= 93;
			remap[156]		= 95;
			remap[157]		= 96;
			remap[158]		= 97;
			remap[159]		= 98;
			remap[160]		= 100;
			remap[161]		= 101;
			remap[162]		= 102;
			remap[163]		= 104;
			remap[164]		= 105;
			remap[165]		= 106;
			remap[166]		= 108;
			remap[167]		= 109;
			remap[168]		= 111;
			remap[169]		= 112;
			remap[170]		= 113;
			remap[171]		= 114;
			remap[172]		= 116;
			remap[173]		= 117;
			remap[174]		= 118;
			remap[175]		= 120;
			remap[176]		= 121;
			remap[177]		= 122;
			remap[178]		= 124;
			remap[179]		= 125;
			remap[180]		= 127;
			remap[181]		= 128;
			remap[182]		= 129;
			remap[183]		= 130;
			remap[184]		= 132;
			remap[185]		= 133;
			remap[186]		= 134;
			remap[187]		= 136;
			remap[188]		= 137;
			remap[189]		= 138;
			remap[190]		= 140;
			remap[191]		= 141;
			remap[192]		= 143;
			remap[193]		= 144;
			remap[194]		= 145;
			remap[195]		= 146;
			remap[196]		= 148;
			remap[197]		= 149;
			remap[198]		= 150;
			remap[199]		= 152;
			remap[200]		= 153;
			remap[201]		= 154;
			remap[202]		= 156;
			remap[203]		= 157;
			remap[204]		= 159;
			remap[205]		= 160;
			remap[206]		= 161;
			remap[207]		= 162;
			remap[208]		= 164;
			remap[209]		= 165;
			remap[210]		= 166;
			remap[211]		= 168;
			remap[212]		= 169;
			remap[213]		= 170;
			remap[214]		= 172;
			remap[215]		= 173;
			remap[216]		= 175;
			remap[217]		= 176;
			remap[218]		= 177;
			remap[219]		= 178;
			remap[220]		= 180;
			remap[221]		= 181;
			remap[222]		= 182;
			remap[223]		= 184;
			remap[224]		= 185;
			remap[225]		= 186;
			remap[226]		= 188;
			remap[227]		= 189;
			remap[228]		= 191;
			remap[229]		= 192;
			remap[230]		= 193;
			remap[231]		= 194;
			remap[232]		= 196;
			remap[233]		= 197;
			remap[234]		= 198;
			remap[235]		= 200;
			remap[236]		= 201;
			remap[237]		= 202;
			remap[238]		= 204;
			remap[239]		= 205;
			remap[240]		= 207;
			remap[241]		= 208;
			remap[242]		= 209;
			remap[243]		= 210;
			remap[244]		= 211;
			remap[245]		= 213;
			remap[246]		= 214;
			remap[247]		= 215;
			remap[248]		= 216;
			remap[249]		= 218;
			remap[250]		= 219;
			remap[251]		= 220;
			remap[252]		= 221;
			remap[253]		= 223;
			remap[254]		= 224;
			remap[255]		= 239;

			return remap;
		}

		/// <summary>
		/// The VTEC settings share the block from 0x7FF9 to 0x7FFF: the enable flag at 0x7FF9, the
		/// output at 0x7FFA, the TPS at 0x7FFB, the engage rpm at 0x7FFC/0x7FFD and the disengage
		/// rpm at 0x7FFE/0x7FFF. As with launch, only 0x01 reads as enabled.
		/// </summary>
		public virtual bool isVtecEnabled()
		{
			return getByte(0x7FF9) == 0x01;
		}

		public virtual int getVtecTps()
		{
			// The raw byte passes through the static int overload of calcTps, and the result is
			// truncated to whole percent: raw 151 gives 50.5, returned as 50.
			return (int)calcTps((int)getByte(0x7FFB));
		}

		public virtual int getVtecEngageRpm()
		{
			// Engage and disengage rpm are stored as high/low byte pairs in the revconst encoding,
			// so a zero pair reads as revconst.
			return getTwoByteRpm(0x7FFC, 0x7FFD);
		}

		public virtual int getVtecDisengageRpm()
		{
			return getTwoByteRpm(0x7FFE, 0x7FFF);
		}

		public virtual int getVtecOutput()
		{
			return getByte(0x7FFA);
		}

		public virtual void setVtecEnabled(bool enabled)
		{
			int val	= 0;
			if(enabled)
				val = 0x01;
			setByte(0x7FF9, val);
		}

		public virtual void setVtecTps(int tps)
		{
			// Uses the unclamped static calcTps. 50% writes 150, but inputs above 102 give values
			// over 255 before setByte.
			setByte(0x7FFB, calcTps((float)tps));
		}

		public virtual void setVtecEngageRpm(int rpm)
		{
			setTwoByteRpm(0x7FFC, 0x7FFD, rpm);
		}

		public virtual void setVtecDisengageRpm(int rpm)
		{
			setTwoByteRpm(0x7FFE, 0x7FFF, rpm);
		}

		public virtual void setVtecOutput(int output)
		{
			setByte(0x7FFA, output);
		}

		public static int getRevConstant()
		{
			return revconst;
		}

		public virtual string getColHeader(int map, int column)
		{
			// fuelmaps holds objects that are cast to Map here. The header text comes from that
			// map's getColumnHeader.
			return ((Map)fuelmaps[map]).getColumnHeader(column);
		}

		public virtual string[,] getColHeaders()
		{
			int			i;
			int			j;
			// The result is indexed by map, then column, with columns running from 0 up to x.
			string[,]	headers = new string[nummaps, x];

			for(i = 0; i < nummaps; i++)
			{
				for(j = 0; j < x; j++)
					headers[i, j] = ((Map)fuelmaps[i]).getColumnHeader(j);
			}
			return headers;
		}

		/// <summary>
		/// Clamps the percentage to 0..100 before encoding, so raw values run from 50 to 250. For
		/// example, 150% is treated as 100% and gives 250.
		/// </summary>
		public override int calcTPS(float percentage)
		{
			if(percentage < 0)
				percentage = 0;
			else if(percentage > 100)
				percentage = 100;
			return (int)((percentage * 2) + 50);
		}

		public override float calcTPS(int raw)
		{
			// Removes the offset of 50 and clamps the result to 0..205 before halving, so the
			// output runs from 0 to 102.5. Raw 255 gives 102.5.
			float percentage = (((float)raw) - 50);

			if(percentage < 0)
				percentage = 0;
			else if(percentage > 205)
				percentage = 205;
			return(percentage / 2);
		}

		/// <summary>
		/// Inverts calcTemp(int, sae) with two straight lines per unit system. In the sae branch
		/// the two conditions cover every temperature, so the final return is reached only for
		/// non-sae temperatures of 95.1 or more.
		/// </summary>
		public override int calcTemp(float temp, bool sae)
		{
			if(sae)
			{
				// The sae breakpoint of 156.8 falls between raw 45 (157.12) and raw 46 (155.91).
				// For example, 157.12 gives (157.12 - 263) / -2.3529 = 45.
				if(temp < 156.8f)
					return (int)((temp - 194.25f) / (-0.8334f));
				if(temp >= 156.8f)
					return (int)((temp - 263f) / (-2.3529f));
			}
			else
			{
				// The non-sae breakpoint of 95.1 falls between raw 66 (95.446) and raw 67
				// (94.672).
				if(temp < 95.1f)
					return (int)((temp - 125.693f) / (-0.463f));
			}
			return (int)((temp - 163.888f) / (-1.037f));
		}

		public override float calcTemp(int raw, bool sae)
		{
			// Converts a raw byte to temperature with two straight lines for each unit system. In
			// sae, raw values up to 45 use the steeper line from 263. Otherwise, raw values up to
			// 66 use the line from 163.888.
			if(sae)
			{
				if(raw <= 45)
					return(263 - (((float)raw) * 2.3529f));
				return (194.25f - (((float)raw) * 0.8334f));
			}
			else
			{
				if(raw <= 66)
					return(163.888f - (((float)raw) * 1.037f));
				return (125.693f - (((float)raw) * 0.463f));			
			}
		}

		/// <summary>
		/// The rpm is truncated to an integer before the division, so 6000 gives 320. An rpm of
		/// zero or less returns revconst, which reads back as 1 rpm.
		/// </summary>
		public override int calcRpm(float rpm)
		{
			if(rpm > 0)
				return revconst / ((int)rpm);
			return revconst;
		}

		/// <summary>
		/// Float division keeps the fraction: raw 320 gives 6000.0, and raw 7 gives about 274285.7.
		/// A raw value of zero or less returns revconst.
		/// </summary>
		public override float calcRpm(int raw)
		{
			if(raw > 0)
				return (((float)revconst) / ((float)raw));
			return revconst;
		}
	}
}
