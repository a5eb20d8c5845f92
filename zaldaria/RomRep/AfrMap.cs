/*
 * Converts between a floating-point map value and its stored integer at 25 steps per unit, offset
 * by 10. The class keeps no multiplier.
 */
namespace RomRep
{
	public class AfrMap : RomRep.Map
	{
		//implementations of abstract functions defined in base class
	    public override int calculate(int x, int y, double mapval)
	    {
            // Math.Round rounds halves to even, so 10.5 gives (0.5*25)=12.5, which becomes 12;
            // reading 12 back gives 10.48, so round trips can shift by up to one step of 0.04.
            int val =(int)System.Math.Round((mapval-10)*25);
            return val;
        }
            
	    public override double calculate(int x, int y, int intval)
	    {
            // Dividing by 25.0 keeps the division in floating point, so fractional steps survive.
            double val =(intval/25.0)+10;
            return val;
        }

        public override void setMultiplier(int column, int val)
        {
        }
        public override int getMultiplierLocation(int column)
        {
            int retval =0;
            return retval;
        }

    }
}
