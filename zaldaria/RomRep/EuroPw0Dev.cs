/*
 * Adapts the parent layout to development images. validate adds isDevRom on top of the parent
 * header check. The ROM constructor chains to the parent's protected constructor, so setupStock is
 * skipped and setupDev runs instead. Header setup and column insertion go to their dev variants.
 */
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
        }

        public EuroPw0Dev(byte[] rom, int size) : base(rom, size, "Euro Pw0 dev")
        {
            setupDev(0x4d5);
        }

        public static new bool validate(byte[] h)
        {
            return EuroPw0.validate(h) && isDevRom(h);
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
