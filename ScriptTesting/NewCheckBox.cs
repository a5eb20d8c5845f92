/*
 * A check box that stores the method string its toggle handler resolves.
 */
namespace ScriptTesting
{
	using System.Windows.Forms;
	public class NewCheckBox : CheckBox
	{
		private string method;
		public NewCheckBox():base()
		{
		}
		public string Method
		{
			get
			{
				return method;
			}
			set 
			{ 
				method = value;
			}
		}
	}

}
