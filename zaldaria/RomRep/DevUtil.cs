/*
 * Fixed-offset helpers that read and rewrite the MAP sensor part of a rom byte image: the column
 * count, the sensor type byte, and one 3-byte scalar per load column whose first byte is the raw
 * sensor reading for that column. recalcPressureHeaders and setPressureVal write those bytes
 * through Engine's conversions and keep the HondaEcu's header strings in step, so the headers show
 * what the bytes now decode to.
 */
namespace RomRep {
public class DevUtil {
    public const int mapscalarloc = 25554;
    public const int natoboost = 153;
    public const int igmap = 26112;
    public const int igmapvtec = 27012;
    public const int fmap = 27912;
    public const int fmapvtec = 28842;
    public const int revscalar_ig = 25740;
    public const int revscalar_igv = 25833;
    public const int revscalar_fu = 25926;
    public const int revscalar_fuv = 26019;
    
    
    /// <summary>
    /// Example with sensor 0 and 10 inHg: inHgToRaw gives 94, which reads back as 1.843 V, and
    /// (1.843 - 2.8) / -0.094 = 10.18, so the header becomes 10. The header and the return value
    /// are the value the stored byte decodes to, not the number typed.
    /// </summary>
    public static int setPressureVal(int col, int inhg, HondaEcu file) {

	byte[] thefile = null;
	string[,] colheads = null;
	colheads = file.getColHeaders();

	thefile = file.getFile();
	
	int raw;
	double volts;
	int newval;
	int idx;
	int romWidth = getRomWidth(thefile);
	// Scalars are stored last column first, 3 bytes apart: with 20 columns, column 0 is at 25560 +
	// 54 and column 18 at 25560.
	idx =  (romWidth - 2 - col)*3 + 25560;
	raw = Engine.inHgToRaw(inhg, getMapSensor(thefile));
	thefile[idx] = (byte)raw;
	volts = Engine.rawToVolts(raw);
	newval = Engine.voltsToInHg(volts, getMapSensor(thefile));
	colheads[0,col] = newval.ToString();
	colheads[1,col] = newval.ToString();
	return newval;
    }
    
    
    /* Widens the rom by one column: a copy of column col goes in at col in the four maps
       (the fuel multipliers too) and in the MAP scalars (3 bytes each, the last column's at maxmapadd) */
    public static void insertColumn(byte[] file, int col, int maxmapadd) {
	int w = getRomWidth(file);
	int h = getRomHeight(file);
	int[] maps = new int[] { igmap, igmapvtec, fmap, fmapvtec };
	for(int m = 0; m < maps.Length; m++) {
	    int rows = (m < 2) ? h : h + 1;
	    byte[] old = new byte[w * rows];
	    // The copy is needed because each row is rewritten with stride w+1, which moves bytes onto
	    // positions not yet read.
	    System.Array.Copy(file, maps[m], old, 0, w * rows);
	    for(int r = 0; r < rows; r++) {
		for(int c = 0; c <= w; c++) {
		    file[maps[m] + r * (w + 1) + c] = old[r * w + ((c <= col) ? c : c - 1)];
		}
	    }
	}
	byte[] sc = new byte[3 * w];
	for(int i = 0; i < w; i++) {
	    int from = (i <= col) ? i : i - 1;
	    int idx = (w - 2 - System.Math.Min(from, w - 2)) * 3 + 25560;
	    sc[3 * i] = (from < w - 1) ? file[idx] : file[maxmapadd];
	    sc[3 * i + 1] = file[idx + 1];
	    sc[3 * i + 2] = file[idx + 2];
	}
	for(int i = 0; i < w; i++) {
	    int idx = (w - 1 - i) * 3 + 25560;
	    file[idx] = sc[3 * i];
	    file[idx + 1] = sc[3 * i + 1];
	    file[idx + 2] = sc[3 * i + 2];
	}
	// The width byte is raised last, because every index above is computed from the old width read
	// at the start.
	file[32764] = (byte)(w + 1);
    }

    public static int getRomWidth(byte[] file) {
	byte ret = file[32764];
	return ret;
    }
    
    public static int getRomHeight(byte[] file) {
	byte ret = file[32765];
	return ret;
    }
    public static int getMapSensor(byte[] file) {
	int ret = file[32752];
	// Codes above 4 read as 0, the code that getXOver and Engine's formulas use as their default.
	if(ret > 4) {
	    ret = 0;
	}	
	return ret;
    }
    
    /* @param file has hard coded memory offset */
    public static void setMapSensor(byte[] file, int num) {
	if(num >= 0 && num < 256) {
	    file[32752] = (byte)num;
	}
	
    }
    
    public static void recalcPressureHeaders(int mapsensor, HondaEcu file) {
	int i, k;
	byte[] thefile;
	string[,] colheads = null;
	thefile = null;
        int lastNaCol = file.getLastNaCol();
	colheads = file.getColHeaders();
	thefile = file.getFile();
	
	double oldx = getXOver(mapsensor);
	int xbyte = (int)((oldx * 255)/5.0);
	int romWidth = getRomWidth(thefile);

	// Storing the sensor first lets later readers of getMapSensor, such as setPressureVal and
	// findLastNACol, use the new type.
	setMapSensor(thefile, mapsensor);
	for(i = 0; i <= lastNaCol; i++) {
	    int index =  (romWidth - 2 - i)*3 + 25560;
	    // Vacuum bytes rise linearly from 0 toward the crossover byte: sensor 0 gives xbyte
	    // (int)(2.8*255/5) = 142, and with lastNaCol 10, column 5 gets 71 while column 10 would
	    // reach 142 and is pulled down to 139.
	    k = (i * xbyte) / System.Math.Max(lastNaCol, 1);
	    if(k >= xbyte) {
		k = xbyte - 3;
	    }
	    thefile[index] = (byte)k;
	    double volts = Engine.rawToVolts(k);
	    int newval =  Engine.voltsToInHg(volts, mapsensor);
	    colheads[0,i] = newval.ToString();
	    colheads[1,i] = newval.ToString();
	}
	for(i = lastNaCol+1; i < getRomWidth(thefile); i++) {
	    int pclass = 255 - xbyte;
	    int x = i - (lastNaCol+1);
	    int y = getRomWidth(thefile) - (lastNaCol + 2);
	   
	    int index =  (romWidth - 2 - i)*3 + 25560;
	    // Boost bytes run from just above the crossover up to 255: with width 20 and lastNaCol 10,
	    // pclass is 113 and y is 8, so column 11 computes 142 and is lifted to 143, and column 19
	    // gets 255.
	    k = (pclass * x) / System.Math.Max(y, 1) + xbyte;
	    if(k <= xbyte) {
		k = xbyte+1;
	    }
	    else if(k > 255) {
		k = 255;
	    }
	    thefile[index] = (byte)k;
	    double volts = Engine.rawToVolts(k);
	    double newval = Engine.voltsToPsi(volts, mapsensor);
	    colheads[0,i] = newval.ToString();
	    colheads[1,i] = newval.ToString();
	}
    }
    
    public static int findLastNACol(byte[] file) {
	int i;
	int romWidth = getRomWidth(file);
	int scalar, idx;
	int xbyte = (int)((getXOver(getMapSensor(file))*255)/5.0);
		
	// Scans from column w-2 downward and returns the highest column whose scalar is below the
	// crossover byte, or -1 if there is none.
	for(i = romWidth - 2; i >= 0; i--) {
	    idx = (romWidth - 2 -i)*3 + 25560;
	    scalar = file[idx];
	    if(scalar < xbyte) {		
		break;
	    }
	    
	}
	return i;
    }

    /// <summary>
    /// Crossover voltage for each sensor code, where headers switch from inHg to psi; any other
    /// code gets 2.8, matching Engine's fallback branch.
    /// </summary>
    public static double getXOver(int mapsensor) {
	double ret;
	if(mapsensor == 1) {
	    ret = 2.5;
	}
	else if(mapsensor == 2) {
	    ret = 2.0;
	}
	else if(mapsensor == 3) {
	    ret = 1.6;
	}
	else if(mapsensor == 4) {
	    ret = 1.864;
	}
	else {
	    ret = 2.8;
	}

	return ret;
    }
}
}
