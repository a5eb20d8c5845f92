/*
 * Event signatures for byte, map, map header and related changes, each pairing the sender with its
 * own argument type.
 */
namespace RomRep {
	/// <summary>
	/// Summary description for ByteChangeHandler.
	/// </summary>
	public delegate void MapByteChangeRequest    (object sender, ByteChangeArgs e);
	/// <summary>
	/// This has the same signature as MapByteChangeRequest, so one method can handle either event.
	/// </summary>
	public delegate void ByteChangeHandler       (object sender, ByteChangeArgs e);
	public delegate void TargetAfrChangeHandler  (object sender, AfrChangeArgs e);
	public delegate void MapChangeHandler        (object sender, MapChangeArgs e);
	public delegate void MapHeaderChangeHandler  (object sender, MapHeaderChangeArgs e);
	public delegate void MapHeaderEnableChangeHandler(object sender, MapEnableChangeArgs e);
	public delegate void RealMapChangeHandler    (object sender, RealMapChangeArgs e);
}
