/*
 * Shows one ROM table as a grid page, with an optional key row above a value row and one column
 * per entry, read from HondaEcu starting at a base address. Entries lie back to back: with keys,
 * each entry is a key byte followed by the value (one byte, or low then high for words); without
 * keys, there are only values. calcKey, calcVal and calcAddys turn a column index into these
 * addresses. grid_Click writes an edited value cell back to the ROM and rereads it. byte_Changed
 * refreshes the matching cell when a ROM byte changes and vcal is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SimpleGrid;
using RomRep;

namespace zaldaria
{
    /// <summary>
    /// Container class for address-address pair
    /// </summary>
    public class Addys { public int highAddy, lowAddy; }
    
    /// <summary>
    /// Grid for tables that can contain both keys, bytes, words, rpms and/or temps
    /// </summary>
    public partial class ExtraTableGrid : GridPage
    {
        /// <summary>
        /// Mode codes matching those in ExtraTables: BYTE and WORD set the address layout, RPM
        /// changes how words are decoded, and TEMP changes how keys are decoded.
        /// </summary>
        const int MODE_BYTE = 0;
        const int MODE_WORD = 1;
        const int MODE_RAW = 2;
        const int MODE_RPM = 3;
        const int MODE_TEMP = 4;
        
        private int addmode;
        private int keymode;
        private int valmode;
        /// <summary>
        /// ROM address of the first entry; every column address is an offset from it.
        /// </summary>
        private int addy;
        private HondaEcu rom;
        private bool sae;
        /// <summary>
        /// When false, byte_Changed ignores ROM changes.
        /// </summary>
        private bool vcal;
        private bool haskey;
        private string[] headers;
        
        /// <summary>
        /// Both constructors store every setting before calling init, since filling the grid reads
        /// them; this one also passes a column width and header names.
        /// </summary>
        public ExtraTableGrid(HondaEcu rom, int x, string str, int address, int addressMode, int keyMode, int valMode, bool vcal, bool hasakey, int colwidth, string[] headernames) : base(str, x, 2, 2) 
        {
            haskey = hasakey;
            this.rom = rom;
            this.vcal = vcal;
            this.addy = address;
            this.addmode = addressMode;
            this.keymode = keyMode;
            this.valmode= valMode;
            this.headers = headernames;
            this.init(colwidth, headernames);
        }

        /// <summary>
        /// Same settings without width or headers, so init gets -1 and null.
        /// </summary>
        public ExtraTableGrid(HondaEcu rom, int x, string str, int address, int addressMode, int keyMode, int valMode, bool vcal, bool hasakey) : base(str, x, 2, 2) 
        {
            haskey = hasakey;
            this.rom = rom;
            this.vcal = vcal;
            this.addy = address;
            this.addmode = addressMode;
            this.keymode = keyMode;
            this.valmode= valMode;
            this.headers = null;
            this.init(-1,null);
        }
        
        /// <summary>
        /// Takes every column to be as wide as column 0, e.g. 8 columns of 40 plus a 30-pixel row
        /// header gives 350.
        /// </summary>
        public virtual int getWidth() 
        {
            Size gridsize = this.grid.GridSize;
            return grid.getColumnWidth(0) * gridsize.Width + grid.RowHeaderWidth;
        }
        
        /// <summary>
        /// Adds one pixel per row, e.g. two rows of height 20 give 42.
        /// </summary>
        public virtual int getHeight() 
        {
            Size gridsize = this.grid.GridSize;
            return (grid.RowHeight + 1) * gridsize.Height;
        }
        
        public virtual void setPaintMode(bool colors) 
        {
            if (colors)
                grid.PaintMode = 0;
            else
                grid.PaintMode = 1;
        }

        /// <summary>
        /// Without a key row the grid shrinks to one row and offset becomes 0, so the -1 that
        /// calcKey writes to row 0 is overwritten by the value. Null titles give headers 0, 1, 2…;
        /// a short or null title entry leaves that header as it is.
        /// </summary>
        private void fillGrid(string[] titles) 
        {
            int width;
            int offset;
            
            Size gridsize = this.grid.GridSize;
            width = gridsize.Width;
            offset = 1;
            if (!haskey) {
                grid.GridSize = new Size(width,1);
                offset = 0;
            }
            
            for (int x = 0; x < width; x++) 
            {
                grid.setValue(x, 0, calcKey(x));
                grid.setValue(x, offset, calcVal(x));
                if (titles == null)
                    grid.setHeader(x, x.ToString());
                else if ((x < titles.Length) && (titles[x] != null))
                    grid.setHeader(x, titles[x]);
            }
            // When offset is 0, the value units replace the key units on the single row.
            grid.setRowHeader(0, getUnits(keymode));
            grid.setRowHeader(offset, getUnits(valmode));
        }
        
        /// <summary>
        /// The key is the first byte of each entry, with a stride of 2 for byte tables and 3 for
        /// word tables, e.g. a word table at 0x100 reads column 2's key at 0x106.
        /// </summary>
        private int calcKey(int col) 
        {
            if (!haskey)
                return -1;
            
            int retVal;
            int multVal = 2;
            if (addmode == MODE_WORD)
                multVal = 3;
                
            retVal = rom.getByte(multVal * col + this.addy);
            if (keymode == MODE_TEMP)
                retVal = (int)rom.calcTemp(retVal, sae);
            
            return retVal;
        }
        
        /// <summary>
        /// Byte modes return the low byte alone. Words combine as high*256 + low, e.g. 0x12 and
        /// 0x34 give 4660, unless valmode is RPM, where getTwoByteRpm decodes them.
        /// </summary>
        private int calcVal(int col) 
        {
            int retVal;
            int lowAddy, hiAddy;
            
            Addys addys = calcAddys(col);
            lowAddy = addys.lowAddy;
            hiAddy = addys.highAddy;
            
            retVal = rom.getByte(lowAddy);
            if (addmode == MODE_WORD) 
            {
                if (valmode == MODE_RPM)
                    retVal = rom.getTwoByteRpm(hiAddy, lowAddy);
                else
                    retVal = rom.getByte(hiAddy) * 0x100 + retVal;
            }
            return retVal;
        }
        
        /// <summary>
        /// Stride is 3 for keyed words, 1 for unkeyed bytes, otherwise 2. With keys, the value
        /// starts one byte after the key, e.g. a keyed word table at 0x200, column 1, gives low
        /// 0x204 and high 0x205. Without keys, both addresses shift back one, so low = base + col
        /// for bytes and base + 2*col for words.
        /// </summary>
        private Addys calcAddys(int col) 
        {
            Addys ret = new Addys();
            int multVal = 2;
            if (addmode == MODE_WORD && haskey)
                multVal = 3;
            else if (addmode == MODE_BYTE && !haskey)
                multVal = 1;
            int colOffset = multVal * col;
            ret.highAddy = colOffset + addy + 2;
            ret.lowAddy = colOffset + addy + 1;
            if (!haskey) {
                ret.lowAddy--;
                ret.highAddy--;
            }
            return ret;
        }
        
        /// <summary>
        /// A click on the key row only rereads the key from the ROM. On the value row, the cell is
        /// written to the ROM by mode and then read back through calcVal, so the cell shows what
        /// the ROM now holds. Without keys keyindex is -1, so only row 0 matches, as the value row.
        /// </summary>
        private void grid_Click(object sender, EventArgs e)
        {
            int word;
            Addys addys = calcAddys(((CellEvent)e).Column);
            int keyindex = 0;
            int valindex;
            
            valindex = 1;
            if (!haskey) {
                keyindex = -1;
                valindex = 0;
            }
            
            if (((CellEvent)e).Row == keyindex) 
            {
                grid.setValue(((CellEvent)e).Column, 0, calcKey(((CellEvent)e).Column));
            }
            else if (((CellEvent)e).Row == valindex) 
            {
                if (this.addmode == MODE_BYTE)
                    rom.setByte(addys.lowAddy, (int)grid.getValue(((CellEvent)e).Column, valindex));
                else if ((this.addmode == MODE_WORD) && (this.valmode == MODE_RPM))
                    rom.setTwoByteRpm(addys.highAddy, addys.lowAddy, (int)grid.getValue(((CellEvent)e).Column, valindex));
                else 
                {
                    // Splits into bytes, e.g. 4660 gives high 18 (0x12) and low 52 (0x34); the low
                    // byte is written first.
                    word = (int)grid.getValue(((CellEvent)e).Column, valindex);
                    int hibyte = word / 0x100;
                    int lobyte = word % 0x100;
                    rom.setByte(addys.lowAddy, lobyte);
                    rom.setByte(addys.highAddy, hibyte);
                }
                grid.setValue(((CellEvent)e).Column, valindex, calcVal(((CellEvent)e).Column));
            }
        }
        
        /// <summary>
        /// Maps a changed ROM address back to a cell within width*stride bytes of addy. E.g. a
        /// keyed word table at 0x100 with a change at 0x107 gives column 7/3 = 2 and remainder 1,
        /// so the value cell is refreshed; a remainder of 0 would refresh the key cell.
        /// </summary>
        private void byte_Changed(object sender, ByteChangeArgs e)
        {
            if (vcal) 
            {
                int multVal = 2;
                if (addmode == MODE_WORD && haskey)
                    multVal = 3;
                else if (addmode == MODE_BYTE && !haskey)
                    multVal = 1;
                
                int range,change, col, offset;
                Size gridSize = this.grid.GridSize;
                range = gridSize.Width * multVal;
                change = e.getByteChange().getLocation();
                if (change >= addy && change <= (range + addy - 1)) 
                {
                    col = (change - addy) / multVal;
                    offset = 1;
                    if (!haskey)
                        offset = 0;
                    if (haskey && (change - addy) % multVal == 0)
                        grid.setValue(col, 0, calcKey(col));
                    else
                        grid.setValue(col, offset, calcVal(col));
                    
                }
            }
        }
    }
}
