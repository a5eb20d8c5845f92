namespace RomRep
{
    public class JdmPr3Dev : JdmPr3
    {
        /* BEGIN Fuel defines DO NOT TOUCH! */
        protected int mapscalarloc;
        protected int widthloc;
        protected int heightloc;
        protected int tablesizeloc;

        public JdmPr3Dev() : base()
        {
            mapscalarloc = 31949;
            tablesizeloc = 32140;
            widthloc = 32241;
            heightloc = 32242;

            aFuelMapTable = 0x8e7a;


            mnWidth = 16;
            mnHeight = 16;

            // 0 is SAF
            aDeadTimeTable = 0x9b8;
            aFuelTableType = 0;
            aAfrMapType = 0;
            aCylinderType = 1;
            aMapScale = 1;
            aIatAdvance = 0xff;
        }

        public override void insertColumn(int column)
        {
            for (int i = 0; i < 16; i++)
            {
                thefile[32243 + i] = thefile[32243 + i + 1];
                thefile[32259 + i] = thefile[32259 + i + 1];
            }

            thefile[32275] = thefile[32275 + 1];
            thefile[32276] = thefile[32276 + 1];
            mnWidth--;
            for (int i = 0; i < 256; i++)
            {

                int j = 0;
                while (j < 15)
                {

                    int index = 32277 + (mnWidth + 1) * i + j;
                    thefile[index] = thefile[index + 1];
                    j++;
                }
                thefile[32277 + (mnWidth + 1) * (i + 1) - 1] = thefile[32277+1];
            }

        }
    }
}
