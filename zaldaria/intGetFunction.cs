namespace zaldaria
{
	/// <summary>
	/// Description of intGetFunction.
	/// </summary>
	public delegate int intGetFunction();
	/// <summary>
	/// Setter counterpart of intGetFunction; it takes the new int value.
	/// </summary>
	public delegate void intSetFunction(int val);
}
