using System;

namespace zaldaria
{
	/// <summary>
	/// Description of TextChangedEventHandler.
	/// </summary>
	public delegate void TextChangedEventHandler(object sender, EventArgs e);
}
