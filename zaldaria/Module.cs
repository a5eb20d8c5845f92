/*
 * Module: the module-level constants and helpers the code calls (Module.pow, and the sizes of
 * the O2 sensor key point tables in Common.getAfr and of Child's csv delimiter array).
 */
public class Module
{
	public const int LAMBDA_VOLTS = 30; //narrow band (LAMBDA) volts
	public const int LAMBDA_AFR = 30; //narrow band (LAMBDA) afr
	public const int HELLA_VOLTS = 24; //HELLA volts
	public const int HELLA_AFR = 24; //HELLA afr
	public const int LC2_VOLTS = 17; //LC2 volts
	public const int LC2_AFR = 17; //LC2 afr
	public const int CSV_DELIMS = 6; //csv delimiters

	/// <summary>
	/// Gives the same result as Math.Pow, including NaN for a negative base with a fractional
	/// exponent.
	/// </summary>
	public static double pow(double x, double y)
	{
		return System.Math.Pow(x, y);
	}
}
