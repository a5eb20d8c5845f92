/*
 * A form holding a tab control of ExtraTableGrid pages over one HondaEcu. The caller adds each
 * table through createNewTable, which builds the grid against the stored ecu and adds it to the
 * tab control. The mode constants use the same values as ExtraTableGrid's private ones, so callers
 * can pass ExtraTables.MODE_WORD and the like.
 */
using System.ComponentModel;
using System.Windows.Forms;
using RomRep;

namespace zaldaria
{
    /// <summary>
    /// Window for hacked extra stuff... this is SUPPOSED to be hacked on since we dont know what some of the
    /// tables refer to
    /// </summary>
    public partial class ExtraTables : System.Windows.Forms.Form
    {
        public const int MODE_BYTE = 0;
        public const int MODE_WORD = 1;
        public const int MODE_RAW = 2;
        public const int MODE_RPM = 3;
        public const int MODE_TEMP = 4;
        
        protected HondaEcu ecu;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.StatusBar statusBar;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.StatusBarPanel statPanel1;

        /// <summary>
        /// ecu must be stored before any createNewTable call, because each grid reads the ROM
        /// through it.
        /// </summary>
        public ExtraTables(HondaEcu ecu)
        {
            InitializeComponent();
            this.ecu = ecu;
        }
        
        /// <summary>
        /// Returns the new grid so the caller can keep setting it up, for example with
        /// setPaintMode.
        /// </summary>
        public ExtraTableGrid createNewTable(int columns, string str, int address, int addressMode, int keyMode, int valMode, bool vcal, bool haskeys, int colwidth, string[] headernames) 
        {
            ExtraTableGrid etg = new ExtraTableGrid(this.ecu, columns, str, address, addressMode, keyMode, valMode, vcal, haskeys, colwidth, headernames);
            tabControl1.Controls.Add(etg);
            return etg;
        }      
        
        public ExtraTableGrid createNewTable(int columns, string str, int address, int addressMode, int keyMode, int valMode, bool vcal, bool haskeys) 
        {
            ExtraTableGrid etg = new ExtraTableGrid(this.ecu, columns, str, address, addressMode, keyMode, valMode, vcal, haskeys);
            tabControl1.Controls.Add(etg);
            return etg;
        }      
        
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
    }
}
