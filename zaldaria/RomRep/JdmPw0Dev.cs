/*
 * Adapts the Pw0 layout to development images. validate also requires isDevRom. The ROM
 * constructor chains to the parent's three-argument constructor and then runs setupDev. Header
 * setup and column insertion use the dev versions.
 */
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
        }

        public JdmPw0Dev(byte[] rom, int size) : base(rom, size, "Jdm Pw0 dev")
        {
            setupDev(0x4e9);
        }

        public static new bool validate(byte[] h)
        {
            return JdmPw0.validate(h) && isDevRom(h);
        }

        protected override void setupHeaders()
        {
            setupDevHeaders();
        }

        public override void insertColumn(int column)
        {
            insertDevColumn(column);
        }
    }
}
