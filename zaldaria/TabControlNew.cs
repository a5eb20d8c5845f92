namespace zaldaria
{
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using SimpleGrid;
	
	/// <summary>
	/// Description of TabControlNew.
	/// </summary>
	public class TabControlNew : TabControl
	{

		public TabControlNew() : base()
		{

		}
		
		/// <summary>
		/// Keys.  What else do I need to say here?  This allows me to determine what gets key focus
		/// in a form.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool IsInputKey(Keys keyData)
		{
			bool ret = true;
			bool isInput = false;
			
			//Check if this is an input key.
			switch (keyData)
			{
				// Matches exact values only, so modified keys such as Shift+Tab skip these cases
				// and go to the base check.
				case Keys.Tab:
				case Keys.Return:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
				{
					isInput = true;
					break;
				}
			}
			
			// Listed keys return true without consulting the base class.
			if (!isInput)
			{
				ret = base.IsInputKey(keyData);
			}
			
			return ret;
		}
	}
}
