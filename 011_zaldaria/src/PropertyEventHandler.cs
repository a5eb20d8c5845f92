namespace zaldaria
{
	/// <summary>
	/// Description of PropertyEventHandler.
	/// </summary>
	public delegate void PropertyEventHandler(object sender, PropertyEventArgs args);
}
