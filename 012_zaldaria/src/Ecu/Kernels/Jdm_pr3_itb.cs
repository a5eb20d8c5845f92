namespace RomRep
{
    public class JdmPr3ITB : JdmPr3
    {
        protected int scalarloc;
        protected int xoverloc;

        public JdmPr3ITB() : base()
        {
            scalarloc = 16463;
            xoverloc = 9422;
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

    }
}
