/*
 * An empty class with only a parameterless constructor and no state or behaviour.
 */
using System.Windows.Forms;
using CSScriptLibrary;

namespace zaldaria
{
	public class ManagedUtil
	{
		
		public ManagedUtil()
		{
		}
		 
	}
}
