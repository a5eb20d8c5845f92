namespace RomRep
{
    public class EuroPw0Dev : EuroPw0
    {
        /* BEGIN Fuel defines DO NOT TOUCH! */
        protected int mapscalarloc;
        protected int widthloc;
        protected int heightloc;
        protected int tablesizeloc;

        public EuroPw0Dev()
            : base()
        {
            mapscalarloc = 30837;
            tablesizeloc = 31030;
            widthloc = 31131;
            heightloc = 31132;

            aFuelMapTable = 0x9051;


            mnWidth = 16;
            mnHeight = 16;

            // 0 is SAF
            aDeadTimeTable = 0x9ed;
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
                thefile[31133 + i] = thefile[31133 + i + 1];
                thefile[31149 + i] = thefile[31149 + i + 1];
            }

            thefile[31165] = thefile[31165 + 1];
            thefile[31166] = thefile[31166 + 1];
            mnWidth--;
            for (int i = 0; i < 256; i++)
            {

                int j = 0;
                while (j < 15)
                {

                    int index = 31167 + (mnWidth + 1) * i + j;
                    thefile[index] = thefile[index + 1];
                    j++;
                }
                thefile[31167 + (mnWidth + 1) * (i + 1) - 1] = thefile[31167+1];
            }

        }
    }
}
