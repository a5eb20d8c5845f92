/*
 * Models a table stored in a binary file as a grid of raw bytes at a file offset, with text
 * headers for its rows and columns. Map converts between raw bytes and real values through the
 * abstract calculate overloads. Edits flow outward: setVal returns ByteChange objects, and the
 * header setters raise them through OnByteChangeRequest. Edits come back in through
 * byteChangeNotify, which updates the grid, raises the change events and lets the HeaderCalculator
 * pair recompute the headers. Both calculators must be set before byteChangeNotify, canEditHeader,
 * the header setters or mapHeaderChanged run, since those methods call them directly.
 */
using System;

namespace RomRep
{
    public class CellChangeArgs : EventArgs 
    {
        /// <summary>
        /// ARGS_SPECIAL marks a header edit that HeaderCalculator.mapHeaderChanged turns into byte
        /// changes; any other marker value is ignored there.
        /// </summary>
        public enum Marker { ARGS_NORMAL = 0, ARGS_SPECIAL = 1 };
        protected int x;
        protected int y;
        protected int marker;

        public CellChangeArgs(int xx, int yy)
        {
            x = xx;
            y = yy;
            // New arguments start as ARGS_NORMAL; only setMarker switches them to ARGS_SPECIAL.
            marker = 0;
        }

        public virtual int getX()
        {
            return x;
        }

        public virtual int getY()
        {
            return y;
        }

        public virtual int getMarker()
        {
            return marker; 
        }

        public virtual void setMarker(int m)
        {
            marker = m;
        }
    }

    /// <summary>
    /// Adds a float value and an index to the cell coordinates.
    /// </summary>
    public class AfrChangeArgs : CellChangeArgs
    {
        protected int index;
        protected float afr;

        public AfrChangeArgs(int xx, int yy, float afrr, int ind) : base(xx, yy)
        {
            afr = afrr;
            index = ind;
        }

        public float getAfr()
        {
            return afr;
        }

        public int getIndex()
        {
            return index;
        }
    }

    public class ByteChangeArgs : EventArgs
    {
        protected ByteChange bc;

        public ByteChangeArgs(ByteChange b)
        {
            this.bc = b;
        }

        public ByteChange getByteChange()
        {
            return bc;
        }
    }

    /// <summary>
    /// Reports that the header at the given coordinates was enabled or disabled.
    /// </summary>
    public class MapEnableChangeArgs : CellChangeArgs
    {
        protected bool enabled;

        public MapEnableChangeArgs(int xx, int yy, bool enable)
            : base(xx, yy)
        {
            enabled = enable;
        }

        public bool isEnabled()
        {
            return enabled;
        }
    }

    /// <summary>
    /// Carries new header text. Its x and y follow Map's HEADER_EVENT convention: each is a column
    /// index, a row index, HEADER_EVENT_ALL when the array covers every header on that axis, or
    /// HEADER_EVENT_NONE when that axis is not addressed.
    /// </summary>
    public class MapHeaderChangeArgs : CellChangeArgs
    {
        protected string[] newval;

        public MapHeaderChangeArgs(int xx, int yy, String[] newvalues)
            : base(xx, yy)
        {
            newval = newvalues;
        }

        public String[] getValue()
        {
            return newval;
        }
    }

    /// <summary>
    /// Carries a cell's real value, converted from the raw byte by Map.calculate.
    /// </summary>
    public class RealMapChangeArgs : CellChangeArgs
    {
        protected float newval;

        public RealMapChangeArgs(int xx, int yy, float newvalue)
            : base(xx, yy)
        {
            newval = newvalue;
        }

        public float getValue()
        {
            return newval;
        }
    }

    /// <summary>
    /// Carries a cell's raw byte together with its absolute file offset.
    /// </summary>
    public class MapChangeArgs : CellChangeArgs
    {
        protected int loc;
        protected int theByte;

        public MapChangeArgs(int loc, int xx, int yy, int b)
            : base(xx, yy)
        {
            this.loc = loc;
            theByte = b;
        }

        public int getLocation()
        {
            return loc;
        }

        public int getByte()
        {
            return theByte;
        }
    }

    /// <summary>
    /// Computes and encodes the text of one header axis of a map. By default it allows no editing,
    /// ignores byte changes and produces no byte changes, so a subclass overrides whatever it
    /// supports.
    /// </summary>
    public abstract class HeaderCalculator
    {
        /// <summary>
        /// Must hold a Map, because mapHeaderChanged casts it to one; m_hondaecu is only stored
        /// here.
        /// </summary>
        protected object m_map;
        protected object m_hondaecu;
       
        public HeaderCalculator(object map, object hondaecu)
        {
            m_map = map;
            m_hondaecu = hondaecu;
        }

        public virtual bool canEditHeader(bool column, int columnOrRow)
        {
            return false;
        }

        public virtual MapHeaderChangeArgs byteChangeNotify(ByteChange bc)
        {
            return null;
        }

        public virtual ByteChange[] setRowHeader(int row, string val)
        {
            return null;
        }

        public virtual ByteChange[] setColumnHeader(int col, String val)
        {
            return null;
        }

        public virtual void mapHeaderChanged(MapHeaderChangeArgs args)
        {            
            // Only ARGS_SPECIAL headers are encoded. Each targeted text goes through
            // setColumnHeader or setRowHeader, and the resulting byte changes are sent out through
            // the map. For HEADER_EVENT_ALL, value i is used for header i, so the array needs at
            // least as many entries as the map axis; a single header uses value 0.
            if (args.getMarker() == (int)CellChangeArgs.Marker.ARGS_SPECIAL)
            {
                Map map = (Map)m_map;

                int x = args.getX();
                int y = args.getY();

                if(x == Map.HEADER_EVENT_ALL)
                {
                    for(int i =0; i < map.getX(); i++)
                    {
                        map.SendByteChangeRequest(setColumnHeader(i, args.getValue()[i]));
                    }
                }
                else if(y == Map.HEADER_EVENT_ALL)
                {
                    for (int i = 0; i < map.getY(); i++)
                    {
                        map.SendByteChangeRequest(setRowHeader(i, args.getValue()[i]));
                    }
                }
                else if(x == Map.HEADER_EVENT_NONE)
                {
                    map.SendByteChangeRequest(setRowHeader(y, args.getValue()[0]));
                }
                else
                {
                    map.SendByteChangeRequest(setColumnHeader(x, args.getValue()[0]));       
                }
            }
        }

        /// <summary>
        /// Returns the headers for one axis (col true means columns), or null; Map.setHeaders
        /// applies the result.
        /// </summary>
        public abstract MapHeaderChangeArgs calculateHeaders(bool col, int columnOrRow);
        public abstract float[] getReferenceArray();
    }

    /// <summary>
    /// Holds the row and column calculators of one map; both are null until set.
    /// </summary>
    public class HeaderCalculatorPair
    {
        private HeaderCalculator rowCalculator;
        private HeaderCalculator columnCalculator;

        public HeaderCalculatorPair()
        {

        }

        public HeaderCalculator GetRowCalculator()
        {
            return rowCalculator;
        }

        public HeaderCalculator GetColumnCalculator()
        {
            return columnCalculator;
        }

        public void SetRowCalculator(HeaderCalculator calculator)
        {
            rowCalculator = calculator;
        }

        public void SetColumnCalculator(HeaderCalculator calculator)
        {
            columnCalculator = calculator;
        }
    }

    /**
    This is the backend representation of a map. It is UI-agnostic, it 
    contains the x and y sizes, and the location in 
    memory where it's data is stored in the file. 
    Subclass this for a specific ECU.
    */

    public abstract class Map : ByteChangeNotify
    {
        /// <summary>
        /// Values for the mode field returned by getMode.
        /// </summary>
        public const int MODE_FUEL = 0;
        public const int MODE_IGNITION = 1;

        /// <summary>
        /// Header-event coordinates: NONE marks an axis that is not addressed and ALL marks every
        /// header on an axis. Both are negative, so neither can clash with a real index.
        /// </summary>
        public const int HEADER_EVENT_NONE = -1;
        public const int HEADER_EVENT_ALL = -2;

        protected byte[] thefile; //full filebinary
        /// <summary>
        /// Indexed as [column, row], x columns wide and y rows tall, matching the row-major layout
        /// used by getCellLocation.
        /// </summary>
        protected byte[,] map; //raw data from file.
        protected String[] vac; //the vac header
        protected String[] rpm; //the rpm header
        /// <summary>
        /// File offsets of the row and column scalar data; they are only stored and returned here.
        /// </summary>
        protected int revscalarloc;
        protected int pressscalarloc;

        protected int x, y; //sizes
        /// <summary>
        /// File offset of cell (0,0).
        /// </summary>
        protected uint location;
        protected int index;
        protected int mode;
        protected bool vtec;
        protected String name;

        protected HeaderCalculatorPair headerCalculators;

        /// <summary>
        /// Converts a real value to the raw integer for cell (x,y); setVal stores only results in
        /// 0..255.
        /// </summary>
        public abstract int calculate(int x, int y, double mapval);
        /// <summary>
        /// Converts a raw integer of cell (x,y) to its real value; getMap, getVal and
        /// RealMapChanged all use it.
        /// </summary>
        public abstract double calculate(int x, int y, int intval);
        public abstract void setMultiplier(int column, int val);
        public abstract int getMultiplierLocation(int column);

        public Map()
        {
            headerCalculators = new HeaderCalculatorPair();
        }

        /// <summary>
        /// The grid starts all zero until populate or byteChangeNotify fills it.
        /// </summary>
        public Map(int x, int y, uint loc) : this()
        {
            this.x = x;
            this.y = y;
            this.location = loc;
            this.map = new byte[x, y];
        }

        /// <summary>
        /// Applies a calculator result to the header arrays and raises OnMapHeaderChanged; a null
        /// result is ignored. For HEADER_EVENT_ALL only as many entries as both the axis and the
        /// array hold are copied, so 16 columns with 12 values leaves columns 12 to 15 untouched.
        /// vac must hold x entries and rpm must hold y entries.
        /// </summary>
        private void setHeaders(MapHeaderChangeArgs change)
        {
            if (change != null)
            {
                int x = change.getX();
                int y = change.getY();

                if (x == HEADER_EVENT_ALL)
                {
                    for (int i = 0; i < this.x; i++)
                    {
                        if (i < change.getValue().Length)
                            vac[i] = change.getValue()[i];
                    }
                }
                else if(y == HEADER_EVENT_ALL)
                {
                    for (int i = 0; i < this.y; i++)
                    {
                        if (i < change.getValue().Length)
                            rpm[i] = change.getValue()[i];
                    }
                }
                else if (x > HEADER_EVENT_NONE)
                {
                    vac[x] = change.getValue()[0];
                }
                else
                {
                    rpm[y] = change.getValue()[0];
                }

                this.MapHeaderChanged(change);
            }
        }

        /// <summary>
        /// Subscribers are kept out of serialization, so the event has none after deserializing.
        /// </summary>
        [field: NonSerialized]
        public event MapByteChangeRequest OnByteChangeRequest;

        protected void raise_OnByteChangeRequest(Object sender, ByteChangeArgs e) { if (OnByteChangeRequest != null) OnByteChangeRequest(sender, e); }
         
        [field: NonSerialized]
        public event MapChangeHandler OnMapChanged;

        protected void raise_OnMapChanged(Object sender, MapChangeArgs e) { if (OnMapChanged != null) OnMapChanged(sender, e); }
      
        [field: NonSerialized]
        public event RealMapChangeHandler OnRealMapChanged;
 
        protected void raise_OnRealMapChanged(Object sender, RealMapChangeArgs e) { if (OnRealMapChanged != null) OnRealMapChanged(sender, e); }

        [field: NonSerialized]
        public event MapHeaderChangeHandler OnMapHeaderChanged;

        protected void raise_OnMapHeaderChanged(Object sender, MapHeaderChangeArgs e) { if (OnMapHeaderChanged != null) OnMapHeaderChanged(sender, e); }

        [field: NonSerialized]
        public event MapHeaderEnableChangeHandler OnMapHeaderEnableChanged;

        protected void raise_OnMapHeaderEnableChanged(Object sender, MapEnableChangeArgs e) { if (OnMapHeaderEnableChanged != null) OnMapHeaderEnableChanged(sender, e); }
      

        protected void MapHeaderChanged(MapHeaderChangeArgs args)
        {
            if (OnMapHeaderChanged != null)
            {
                OnMapHeaderChanged(this, args);
            }
        }

        protected void MapHeaderChanged(int xx, int yy, string[] realval)
        {
            MapHeaderChanged(new MapHeaderChangeArgs(xx, yy, realval));
        }

        protected void MapHeaderEnableChanged(int xx, int yy, bool enabled)
        {
            if (OnMapHeaderEnableChanged != null)
            {
                OnMapHeaderEnableChanged(this, new MapEnableChangeArgs(xx, yy, enabled));
            }
        }

        /// <summary>
        /// Reports the raw byte together with the absolute file offset of its cell.
        /// </summary>
        protected void MapChanged(int xx, int yy, int b)
        {
            if (OnMapChanged != null)
            {
                OnMapChanged(this, new MapChangeArgs(
                    (int)getCellLocation(xx, yy), xx, yy, b));
            }
        }

        /// <summary>
        /// Reports the real value of a cell, converted from the raw byte b by calculate.
        /// </summary>
        protected void RealMapChanged(int xx, int yy, int b)
        {
            double val = calculate(xx, yy, b);
            if (OnRealMapChanged != null)
            {
                OnRealMapChanged(this, new RealMapChangeArgs(xx, yy, (float)val));
            }
        }

        /// <summary>
        /// Skips a null array and null entries, and raises each remaining change separately in
        /// array order.
        /// </summary>
        public void SendByteChangeRequest(ByteChange[] changes)
        {
            if (changes != null)
            {
                for (int i = 0; i < changes.Length; i++)
                {
                    if (changes[i] != null)
                    {
                        SendByteChangeRequest(changes[i]);
                    }
                }
            }
        }

        public void SendByteChangeRequest(ByteChange ch)
        {
            // With no subscribers the change is dropped.
            if (OnByteChangeRequest != null)
            {
                OnByteChangeRequest(this, new ByteChangeArgs(ch));
            }
        }

        public void SendByteChangeRequest(int loc, byte b)
        {
            SendByteChangeRequest(new ByteChange(loc, b));
        }

        /// <summary>
        /// Returns a new grid of real values converted cell by cell, leaving the raw grid
        /// unchanged.
        /// </summary>
        public double[,] getMap()
        {
            double[,] map = new double[x, y];
            map.Initialize();
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    map[i, j] = calculate(i, j, this.map[i, j]);
                }
            }
            return map;
        }

        /// <summary>
        /// Coordinates outside the grid return -1 instead of throwing.
        /// </summary>
        public virtual double getVal(int x, int y)
        {
            if (x < this.x && x > -1 && y < this.y && y > -1)
            {
                return calculate(x, y, this.map[x, y]);
            }
            return -1;
        }

        /** Returns the byteChange info if this wa a valid change. */
        public virtual ByteChange setVal(int x, int y, double val)
        {
            // The conversion runs first, and the result is stored only if the cell lies inside the
            // grid and the value fits in a byte. On success the cached byte changes and
            // OnMapChanged reports the file offset and the raw byte. The ByteChange is returned
            // for the caller to send; nothing is sent from here.
            int intval = calculate(x, y, val);
            
            if(x < this.x && x > -1 && y < this.y && y > -1)
            {
                if(intval >= 0 && intval < 256)
                {
                    byte theByte = (byte) intval;
                    this.map[x,y] = theByte;                  
                    MapChanged(x, y, intval); //raise_OnMapChanged
                    return new ByteChange((int)getCellLocation(x, y), theByte);
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the top-left x by y block of mapp, so mapp must be at least that large.
        /// </summary>
        public virtual void populate(byte[,] mapp)
        {
            for (int i = 0; i < x; i++)
            {
                for (int j = 0; j < y; j++)
                {
                    map[i, j] = mapp[i, j];
                }
            }
        }

        /** Inserts a column at column, a copy of the column that stood there (or of the last one). */
        public virtual void insertColumn(int column)
        {
            byte[,] newmap = new byte[x + 1, y];
            for (int i = 0; i <= x; i++)
            {
                // Columns before the insert point keep their index and later columns shift right
                // by one; for example, x = 3 with column = 1 reads from source columns 0, 1, 1, 2.
                int from = (i < column) ? i : ((i == column) ? Math.Min(column, x - 1) : i - 1);
                for (int j = 0; j < y; j++)
                {
                    newmap[i, j] = map[from, j];
                }
            }
            // Only the cached grid grows; location and the header arrays stay as they are, and
            // getCellLocation now uses the new width.
            map = newmap;
            x++;
        }

        /** Inserts a row at row, a copy of the row that stood there (or of the last one). */
        public virtual void insertRow(int row)
        {
            byte[,] newmap = new byte[x, y + 1];
            for (int j = 0; j <= y; j++)
            {
                // Uses the same mapping as insertColumn, applied to rows; for example, y = 2 with
                // row = 2 reads from source rows 0, 1, 1.
                int from = (j < row) ? j : ((j == row) ? Math.Min(row, y - 1) : j - 1);
                for (int i = 0; i < x; i++)
                {
                    newmap[i, j] = map[i, from];
                }
            }
            map = newmap;
            y++;
        }

        public virtual int getX()
        {
            return x;
        }

        public virtual int getY()
        {
            return y;
        }

        public virtual int getIndex()
        {
            return index;
        }

        public virtual int getMode()
        {
            return this.mode;
        }

        public virtual bool isVtec()
        {
            return this.vtec;
        }

        public virtual uint getMapLocation()
        {
            return this.location;
        }

        public virtual void setMapLocation(uint loc)
        {
            this.location = loc;
            return;
        }

        public static uint getCellLocation(int x, int y, int cols, int loc)
        {
            // Row-major address: y full rows of cols bytes, plus x, plus loc. For example, cols
            // 16, loc 256 and cell (3,2) give 256 + 32 + 3 = 291.
            return (uint)(y * (cols) + x + loc);
        }      
        
        public virtual uint getCellLocation(int x, int y)
        {
            // The same layout, using this map's width and location.
            return (uint)(this.x * y) + this.location + (uint)x;
        }

        public virtual int getRowScalarLoc()
        {
            return revscalarloc;
        }

        public virtual int getColumnScalarLoc()
        {
            return pressscalarloc;
        }

        public virtual void setRowScalarLoc(int val)
        {
            revscalarloc = val;
        }

        public virtual void setColumnScalarLoc(int val)
        {
            pressscalarloc = val;
        }

        /** Returns the specific row header, specified by row. */
        public virtual string getRowHeader(int row)
        {
            return rpm[row];
        }

        /** Returns the specific column header, specified by col. */
        public virtual string getColumnHeader(int col)
        {
            return vac[col];
        }

        public virtual String getName()
        {
            return this.name;
        }

        public virtual void setName(String n)
        {
            this.name = n;
        }

        public override void byteChangeNotify(ByteChange bc)
        {           
            // Only offsets inside this map's x*y bytes update the grid. The offset is split back
            // into column and row; for example, location 256, width 16 and offset 291 give 35,
            // which is column 3 and row 2, matching getCellLocation. OnRealMapChanged then reports
            // the converted value.
            if (bc.getLocation() >= location &&
                bc.getLocation() < ((y * x) + location)) //must only look at this map.
            {
                int loc = bc.getLocation() - (int)location;
                int xx = 0, yy;
                xx = loc % x; //the column it's in.
                yy = loc / x; //the row it's in.
                map[xx, yy] = bc.getByte();
                RealMapChanged(xx, yy, bc.getByte());
            }
            // Every change, inside the grid or not, is offered to both header calculators, and a
            // null result leaves the headers alone.
            setHeaders(headerCalculators.GetRowCalculator().byteChangeNotify(bc));
            setHeaders(headerCalculators.GetColumnCalculator().byteChangeNotify(bc));
        }

        /// <summary>
        /// Installing a calculator recomputes all of its headers at once; a null calculator is
        /// ignored.
        /// </summary>
        public virtual void setRowHeaderCalculator(HeaderCalculator he)
        {
            if (he != null)
            {
                headerCalculators.SetRowCalculator(he);


                setHeaders(he.calculateHeaders(false, HEADER_EVENT_ALL));
                // Raised with the whole rpm array, so subscribers get the row headers even when
                // calculateHeaders returned null and setHeaders raised nothing.
                this.MapHeaderChanged(this.x, HEADER_EVENT_ALL, rpm);
            }
        }

        public virtual void setColumnHeaderCalculator(HeaderCalculator he)
        {
            if (he != null)
            {
                this.headerCalculators.SetColumnCalculator(he);

                setHeaders(he.calculateHeaders(true, HEADER_EVENT_ALL));
                this.MapHeaderChanged(HEADER_EVENT_ALL, this.y, vac);
            }
        }

        public virtual HeaderCalculator getRowHeaderCalculator()
        {
            return this.headerCalculators.GetRowCalculator();
        }

        public virtual HeaderCalculator getColumnHeaderCalculator()
        {
            return this.headerCalculators.GetColumnCalculator();
        }

        /// <summary>
        /// Asks the calculator of the chosen axis; column true selects the column calculator.
        /// </summary>
        public virtual bool canEditHeader(bool column, int columnOrRow)
        {
            HeaderCalculator he;
            if (column)
            {
                he = headerCalculators.GetColumnCalculator();
            }
            else
            {
                he = headerCalculators.GetRowCalculator();
            }

            return he.canEditHeader(column, columnOrRow);
        }

        /** Here, we want to intercept the value of the header that we wish to
         * have changed, and send a request to have this value turned into byte-
         * code. We then need to allow the bytechange to be read in, and the
         * row headers to recalc. Once the recalc callback is ready, the new
         * row header is pushed up to the GUI elements and displayed properly.
         * Recalculation is needed to ensure that the rows are properly scaled,
         * which, again, is reference based. Without this
         * set of callback events, we cannot 
         * properly byte-ify scaled outputs
         **/

        public virtual void setRowHeader(int row, string val)
        {
            this.SendByteChangeRequest(this.headerCalculators.GetRowCalculator().setRowHeader(row, val));
        }

        public virtual void setColumnHeader(int col, string val)
        {
            this.SendByteChangeRequest(this.headerCalculators.GetColumnCalculator().setColumnHeader(col, val));
        }

        /// <summary>
        /// Routes a header edit to the calculator of each addressed axis, so an event that names
        /// both a column and a row reaches both calculators.
        /// </summary>
        public virtual void mapHeaderChanged(object sender, MapHeaderChangeArgs args)
        {
            if (args.getX() != HEADER_EVENT_NONE)
            {
                this.headerCalculators.GetColumnCalculator().mapHeaderChanged(args);
            }

            if (args.getY() != HEADER_EVENT_NONE)
            {
                this.headerCalculators.GetRowCalculator().mapHeaderChanged(args);
            }
        }

        /// <summary>
        /// A non-virtual entry point with the (sender, args) handler shape that forwards to the
        /// overridable mapHeaderChanged.
        /// </summary>
        public void notifyHeaderChanged(object sender, MapHeaderChangeArgs args)
        {
            this.mapHeaderChanged(sender, args);
        }
    }

    /**
    A map with one multiplier byte per column (the fuel maps). The multipliers
    lie at mltloc, one per column.
    */
    public abstract class FuelMap : Map
    {
        /// <summary>
        /// One raw multiplier byte per column, stored contiguously in the file starting at mltloc.
        /// </summary>
        protected byte[] mult;
        protected uint mltloc;

        /// <summary>
        /// Copies at most x multipliers, so a shorter mlt leaves the remaining ones zero.
        /// </summary>
        public FuelMap(int x, int y, uint loc, uint mltloc, byte[] mlt) : this(x, y, loc, mltloc)
        {
            for (int i = 0; i < x && i < mlt.Length; i++)
            {
                mult[i] = mlt[i];
            }
        }

        public FuelMap(int x, int y, uint loc, uint mltloc) : base(x, y, loc)
        {
            this.mltloc = mltloc;
            this.mult = new byte[x];
        }

        /// <summary>
        /// Sets nothing: the sizes stay zero and mult and the grid stay unassigned.
        /// </summary>
        public FuelMap(int crap)
        {
        }

        public abstract void getMultipliers(int x, double[] mlts);

        /// <summary>
        /// The cast keeps only the low 8 bits, so 300 becomes 44; no event is raised and no
        /// ByteChange is made.
        /// </summary>
        public override void setMultiplier(int column, int val)
        {
            mult[column] = (byte)val;
        }

        public override int getMultiplierLocation(int column)
        {
            // For example, mltloc 512 and column 3 give offset 515.
            return (int)mltloc + column;
        }

        public virtual byte[] getIntMultipliers()
        {
            return mult;
        }

        public virtual void populate(byte[,] map, byte[] mlt)
        {
            // mlt must hold at least x entries.
            populate(map);
            for (int i = 0; i < x; i++)
            {
                mult[i] = mlt[i];
            }
        }

        /** Sets the raw byte of a cell. */
        public virtual void setVal(int x, int y, int val)
        {
            // Writes the raw byte directly, with no conversion, range check, event or ByteChange,
            // unlike setVal(int, int, double).
            map[x, y] = (byte)val;
        }

        public override void insertColumn(int column)
        {
            // The multipliers are widened before base.insertColumn increments x, because the
            // source mapping needs the old x.
            byte[] newmult = new byte[x + 1];
            for (int i = 0; i <= x; i++)
            {
                newmult[i] = mult[(i < column) ? i : ((i == column) ? Math.Min(column, x - 1) : i - 1)];
            }
            mult = newmult;
            base.insertColumn(column);
        }
    }
}
