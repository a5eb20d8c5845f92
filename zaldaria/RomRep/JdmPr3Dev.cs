/*
 * Adapts the PR3 layout to development images. validate also requires isDevRom. The ROM
 * constructor uses the parent's protected constructor, so setupDev replaces setupStock. Header
 * setup and column insertion use the dev versions.
 */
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
        }

        public JdmPr3Dev(byte[] rom, int size) : base(rom, size, "Jdm Pr3 dev")
        {
            setupDev(0x4f9);
        }

        public static new bool validate(byte[] h)
        {
            return JdmPr3.validate(h) && isDevRom(h);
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
