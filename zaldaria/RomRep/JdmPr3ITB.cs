/*
 * Extends the PR3 layout for images that also carry an eight-byte pattern at 0x4e0 and a stored
 * TPS crossover byte. The crossover can be set as a raw byte or by column through ITBMapHelper,
 * and each change reruns setupHeaders so the column labels and lastNACol follow it.
 */
namespace RomRep
{
    public class JdmPr3ITB : JdmPr3
    {
        protected int scalarloc;
        protected int xoverloc;

        public JdmPr3ITB() : base()
        {
            scalarloc = ITBMapHelper.TPS_SCALAR_LOC;
            xoverloc = ITBMapHelper.TPS_XOVER_LOC;
        }

        /// <summary>
        /// Calls setupStock itself because the protected parent constructor it chains to does not.
        /// </summary>
        public JdmPr3ITB(byte[] rom, int size) : base(rom, size, "PR3 ITB ROM")
        {
            scalarloc = ITBMapHelper.TPS_SCALAR_LOC;
            xoverloc = ITBMapHelper.TPS_XOVER_LOC;
            setupStock(20, 0x5010);
        }

        public static new bool validate(byte[] h)
        {
            return JdmPr3.validate(h) && isHeader(h, 0x4e0, new int[] { 0xf5, 0xac, 0x60, 0x2f, 0x64, 0x10, 0xcb, 0x29 });
        }

        public int getTPSXOver()
        {
            return thefile[xoverloc];
        }

        public void setTPSXOver(int xover)
        {
            this.setByte(xoverloc, (byte)xover);
            this.setupHeaders();
        }

        public int getTPSXOverColumn()
        {
            return ITBMapHelper.getXoverCol(thefile, x);
        }

        public void setTPSXOverColumn(int col)
        {
            // calcXoverCol may return null, and in that case nothing is written and the headers
            // stay as they are.
            ByteChange bc = ITBMapHelper.calcXoverCol(thefile, col, x);
            if (bc != null)
            {
                setTPSXOver(bc.getByte());
            }
        }

        //columns before the xover column: MAP in inHg, from it on: TPS in %
        protected override void setupHeaders()
        {
            // The base headers are built first, and then both header rows are overwritten with the
            // helper's labels. lastNACol ends up one column left of the crossover column.
            base.setupHeaders();
            string[] headers = new string[x];
            ITBMapHelper.setColumnHeaders(thefile, headers);
            for (int col = 0; col < x; col++)
            {
                colheaders[0, col] = headers[col];
                colheaders[1, col] = headers[col];
            }
            lastNACol = getTPSXOverColumn() - 1;
        }
    }
}
