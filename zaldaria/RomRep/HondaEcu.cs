/*
 * Abstract base for a loaded ECU rom: it owns the byte image, one fuel and one ignition map object
 * per map set, the load and rpm header strings, and offsets that subclasses fill in. Edits go
 * through setByte or setByteEx, which write the image; the Ex forms also return a ByteChange
 * holding the offset and new value. Cell setters compute the byte from the map object, write it,
 * and then store the value in the object, so the image and the objects stay in step. Subclasses
 * supply setupHeaders, the target AFR offsets and the checksum range.
 */
using System; 

namespace RomRep {
public abstract class HondaEcu {
    protected byte[] thefile;
    protected int flen;
    protected int x;
    protected int y;
    protected FuelMap[] fuelmaps;
    protected Map[] ignmaps;
    /// <summary>
    /// Unmanaged array of nummaps ints, allocated by the full constructor and freed by the
    /// finalizer, holding the start offset of each target AFR map.
    /// </summary>
    protected unsafe int *target_afr_loc;
    protected string type;
    protected int obd;
    protected int nummaps;
    protected bool hasVtec;
    protected int checksumaddy;
    protected int checksumlen;

    /// <summary>
    /// Indexed [map, column]; setupPressureColumns fills both rows with the same text.
    /// </summary>
    protected string[,] colheaders;
    protected string[,] rowheaders;
    protected int maxmapadd;
    /// <summary>
    /// Index of the last column counted as NA, as set by setupPressureColumns; -1 when there is
    /// none.
    /// </summary>
    protected int lastNACol;
    public static int headlen = 10;
    public event TargetAfrChangeHandler OnTargetAfrChanged;
    
    protected void setArray(byte[] array, int loc, int len) {
	for(int i = 0; i < len; i++) {
	    setByte(loc+i, array[i]);
	}
    }

    /* subclases should override if needed */
    protected virtual int Checksum(){
	int sum = 0;

	for(int x = 0; x < checksumlen; x++){
	    sum += thefile[x];
	}

	int  a = sum % 256;
	return a;

    }
	
    public unsafe HondaEcu(byte[] rom, int length, int obd, bool vtec, int nummaps, string type) {
	
	fuelmaps = new FuelMap[nummaps];
	ignmaps = new Map[nummaps];
	flen = length;
	for(int i = 0; i < nummaps; i++) {
	    fuelmaps[i] = null;
	    ignmaps[i] = null;
	}
	thefile = rom;
	this.type = type;
	this.obd = obd;
	hasVtec = vtec;
	this.nummaps = nummaps;
	colheaders = null;
	rowheaders = null;
	target_afr_loc = (int*)System.Runtime.InteropServices.Marshal.AllocHGlobal(nummaps * sizeof(Int32)).ToPointer();
    }

    unsafe ~HondaEcu() {
	System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)target_afr_loc);
    }

    public HondaEcu() {
    }

    /* subclasses should say which type of ecu they are */
    public HondaEcu(string type) {
	fuelmaps = new FuelMap[1];
	fuelmaps[0] = null;
	ignmaps = new Map[1];
	ignmaps[0] = null;
	this.type = type;
	obd = 0;
	hasVtec = false;
	nummaps = 1;
    }
    /* Subclasses should override these if necessary */

    public virtual void setByte(int loc, byte val) {
	if(val >= 0 && val < 256) {
	    thefile[loc] = val;
	}
    }

    public virtual ByteChange setByteEx(int loc, int val) {
	ByteChange ret = null;
	if(val >= 0 && val < 256) {
	    thefile[loc] = (byte)val;
	    ret = new ByteChange(loc, (byte)val);
	}
	else {
	    ret = null;
	}
	return ret;
		
    }

    public virtual byte getByte(int loc) {
	byte ret = thefile[loc];
	return ret;
    }

    public virtual int setChecksum() {
	thefile[checksumaddy] = 0;

	// The checksum byte is zeroed before summing so its old value does not count. Storing 256 - x
	// then makes the total a multiple of 256 when the byte lies inside the summed range. Example:
	// a sum of 55 stores 201, and the recomputed Checksum returns 0; a sum of 0 stores 256, which
	// the byte cast turns into 0.
	int x = Checksum();
	thefile[checksumaddy] = (byte)(256 - x);

	int i = Checksum();
	return i;
    }

    public virtual int getWidth() {
	int ret = x;
	return ret;
    }
    public virtual int getHeight() {
	int ret = y;
	return ret;
    }
    public virtual int getNumMaps() {
	int ret = nummaps;
	return ret;
    }
    public virtual FuelMap getFuelMap(int index) {
	FuelMap ret = null;
	if(index >= 0 && index < nummaps) {
	    ret = fuelmaps[index];
	}
	else {
	    ret = null;
	}
	return ret;
    }
    public virtual Map getIgnitionMap(int index) {
	Map ret = null;
	if(index >= 0 && index < nummaps) {
	    ret = ignmaps[index];
	}
	else {
	    ret = null;
	}
	return ret;
    }
    public virtual double[,] getLambdaMap(int index) {
	double[,] ret = null;
	return ret;
    }
    /// <summary>
    /// Needs every fuel and ignition map object to exist; it widens each one and then the width x,
    /// which the multiplier and AFR setters use for range checks and stride.
    /// </summary>
    public virtual void insertColumn(int column) {
	for(int i = 0; i < nummaps; i++) {
	    fuelmaps[i].insertColumn(column);
	    ignmaps[i].insertColumn(column);
	}
	x++;
    }
    public virtual void insertRow(int row) {
	for(int i = 0; i < nummaps; i++) {
	    fuelmaps[i].insertRow(row);
	    ignmaps[i].insertRow(row);
	}
	y++;
    }
    public virtual ByteChange setFuelCellEx(int x, int y, double val, int index) {
	ByteChange ret = null;
	if(index >= 0 && index < nummaps) {
	    // The byte comes from the map object's calculate before setVal stores the new value in the
	    // object. setByteEx writes nothing and returns null when the calculated value is outside
	    // 0..255, but setVal still runs.
	    ret = setByteEx((int)(fuelmaps[index].getCellLocation(x, y)), 
			       fuelmaps[index].calculate(x, y, val));
	    fuelmaps[index].setVal(x, y, val);
	    return ret;
	}
	else {
	    ret = null;
	}
	return ret;

    }

    public virtual void setFuelCell(int x, int y, double val, int index) {
	if(index >= 0 && index < nummaps) {
	    setByte((int)(fuelmaps[index].getCellLocation(x, y)), 
		    (byte)fuelmaps[index].calculate(x, y, val));
	    fuelmaps[index].setVal(x, y, val);
	}
    }


    public virtual ByteChange setIgnitionCellEx(int x, int y, double val, int index) {
	ByteChange ret = null;
	if(index >= 0 && index < nummaps) {
	    ret = setByteEx((int)(ignmaps[index].getCellLocation(x, y)), 
			       ignmaps[index].calculate(x, y, val));
	    ignmaps[index].setVal(x, y, val);
	    return ret;
	}
	else {
	    ret = null;
	}
	return ret;

    }

    public virtual void setIgnitionCell(int x, int y, double val, int index) {
	if(index >= 0 && index < nummaps) {
	    setByte((int)(ignmaps[index].getCellLocation(x, y)), 
		    (byte)ignmaps[index].calculate(x, y, val));
	    ignmaps[index].setVal(x, y, val);
	}
    }

    public virtual unsafe ByteChange setAfrCellEx(int x, int y, int val, int index) {
	ByteChange ret = null;
	if(index >= 0 && index < nummaps) {
	    // The AFR cell offset comes from the stored target AFR base and the width x. The event
	    // fires only after a write succeeds and only when there are subscribers, and its value is
	    // read back through getLambdaMap, which returns null in this base class.
	    ret = setByteEx((int)Map.getCellLocation(x, y, this.x, target_afr_loc[index]), (byte)val);
	    if(ret != null && OnTargetAfrChanged != null)
		OnTargetAfrChanged(this, new AfrChangeArgs(x, y, (float)getLambdaMap(index)[x, y], index));
	    return ret;
	}
	else {
	    ret = null;
	}
	return ret;

    }

    public virtual unsafe void setAfrCell(int x, int y, int val, int index) {
	if(index >= 0 && index < nummaps) {
	    setByte((int)Map.getCellLocation(x, y, this.x, target_afr_loc[index]), 
		    (byte)val);
	}
    }

    public virtual ByteChange setMultiplierEx(int mapnum, int column, int val) {
	ByteChange ret = null;
	// Only the column is range-checked against the width; mapnum indexes fuelmaps as given.
	if(column >= 0 && column < x) {
		ret = setByteEx(fuelmaps[mapnum].getMultiplierLocation(column), 
				(byte)val);
		fuelmaps[mapnum].setMultiplier(column, val);
		return ret;
	}
	else {
	     ret = null;
	}
	
	return ret;
    }
    public virtual void setMultiplier(int mapnum, int column, int val) {
	if(column >= 0 && column < x) {
	    setByteEx(fuelmaps[mapnum].getMultiplierLocation(column), 
		    (byte)val);
	    fuelmaps[mapnum].setMultiplier(column, val);
	}
    }

    public virtual string getRowHeader(int map, int index) {
	string ret = rowheaders[map,index];
	return ret;
    }

    public virtual string getColHeader(int map, int index) {
	string ret = colheaders[map,index];
	return ret;
    }

    public virtual int getChecksumAddy() {
    	int ret = checksumaddy;
	return ret;
    }
    public virtual int getChecksumLen() {
	int ret = checksumlen;
	return ret;
    }
    /// <summary>
    /// Reads y rows of x bytes in order and stores them as [column, row]: with x = 3, bytes loc to
    /// loc+2 become row 0, columns 0 to 2.
    /// </summary>
    public byte[,] get2DArray(byte[] array, int loc, int x, int y) {

    	int j, l;
	byte[,] ret = new byte[x, y];
	ret.Initialize();

	l = loc;
	for(int i = 0; i < y; i++) {
	    for(j = 0; j < x; j++) {
		ret[j,i] = array[l++];
	    }
	}
	return ret;
    }
    
    public byte[] getArray(byte[] array, int loc, int len) {
	byte[] ret = new byte[len];
	ret.Initialize();
	for(int i = 0; i < len; i++) {
	    ret[i] = array[loc+i];	    
	}
	return ret;
    }

    public virtual int getRpmScalarValue(int row, bool fuel, bool vtec) {
	
	int ret = -1;
	return ret;
    }
    public virtual string getType() {
	string ret = type;
	return ret;
    }
    public virtual byte[] getFile() {
	byte[] ret = thefile;
	return ret;
    }
    public virtual int getLength() {
	int ret = flen;
	return ret;
    }
    public virtual int getLastNaCol() {
	int ret = lastNACol;
	return ret;
    }
    
    public virtual byte getMaxMapValue() {
	byte ret = thefile[maxmapadd];
	return ret;
    }

    public virtual string[,] getColHeaders() {
	string[,] ret = colheaders;
	return ret;
    }
    public virtual string[,] getRowHeaders() {
	string[,] ret = rowheaders;
	return ret;
    }
    public unsafe int getAfrMapLoc(int index) {
	int ret;
	// Only the upper bound is checked; an index at or above nummaps gives -1.
	if(index < nummaps) {
	    ret = target_afr_loc[index];
	}
	else {
	    ret = -1;
	}
	return ret;
    }
    /* true when the bytes at loc are head */
    protected static bool isHeader(byte[] h, int loc, int[] head) {
	bool ret = true;
	// Compares every byte without stopping early; an empty head matches at any loc.
	for(int i = 0; i < head.Length; i++) {
	    if(head[i] != h[loc + i]) {
		ret = false;
	    }
	}
	return ret;
    }

    /* the header of a load column from its MAP sensor byte: inHg below the sensor's crossover, psi above */
    protected string getPressureHeader(int raw, int sensor) {
	string ret;
	// Example with sensor 0, whose crossover byte is 142: raw 100 is 1.961 V and gives (1.961 -
	// 2.8) / -0.094 = 8.93, shown as "8"; raw 200 is 3.922 V and gives 6.00 psi, shown as "6.0".
	double volts = Engine.rawToVolts(raw);
	if(raw < (int)((DevUtil.getXOver(sensor) * 255) / 5.0)) {
	    ret = Engine.voltsToInHg(volts, sensor).ToString();
	}
	else {
	    ret = Engine.voltsToPsi(volts, sensor).ToString("0.0");
	}
	return ret;
    }

    /* both maps' column headers from the MAP sensor bytes at loc; the last column under 142 is the last NA one */
    protected void setupPressureColumns(int loc) {
	// x must already hold the column count; the x bytes are read one after another from loc and
	// are always converted as sensor 0.
	colheaders = new string[2, x];
	lastNACol = -1;
	for(int i = 0; i < x; i++) {
	    colheaders[0, i] = getPressureHeader(thefile[loc + i], 0);
	    colheaders[1, i] = colheaders[0, i];
	    if(thefile[loc + i] < 142)
		lastNACol = i;
	}
    }

    protected abstract void setupHeaders();
    public abstract ByteChange setAfrCellEx(int x, int y, double val, int index);
}
}
