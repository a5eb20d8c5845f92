namespace RomRep
{
    public class JdmPw0Dev : JdmPw0
    {
        /* BEGIN Fuel defines DO NOT TOUCH! */
        protected int mapscalarloc;
        protected int widthloc;
        protected int heightloc;
        protected int tablesizeloc;

        public JdmPw0Dev() : base()
        {
            mapscalarloc = 32119;
            tablesizeloc = 32312;
            widthloc = 32413;
            heightloc = 32414;

            aFuelMapTable = 0x92cb;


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
                thefile[32415 + i] = thefile[32415 + i + 1];
                thefile[32431 + i] = thefile[32431 + i + 1];
            }

            thefile[32447] = thefile[32447 + 1];
            thefile[32448] = thefile[32448 + 1];
            mnWidth--;
            for (int i = 0; i < 256; i++)
            {

                int j = 0;
                while (j < 15)
                {

                    int index = 32449 + (mnWidth + 1) * i + j;
                    thefile[index] = thefile[index + 1];
                    j++;
                }
                thefile[32449 + (mnWidth + 1) * (i + 1) - 1] = thefile[32449+1];
            }

        }
    }
}
