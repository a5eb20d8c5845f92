/*
 * Module: the module-level constants and helpers the code calls (Module.pow, and the sizes of
 * the O2 sensor key point tables in Common.getAfr and of Child's csv delimiter array).
 */
public class Module
{
	public const int jc = 30; //narrow band (LAMBDA) volts
	public const int jd = 30; //narrow band (LAMBDA) afr
	public const int je = 24; //HELLA volts
	public const int jf = 24; //HELLA afr
	public const int jg = 17; //LC2 volts
	public const int jh = 17; //LC2 afr
	public const int db = 6;  //csv delimiters

	public static double pow(double x, double y)
	{
		return System.Math.Pow(x, y);
	}
}
