namespace zaldaria
{
	/// <summary>
	/// Summary description for ScriptControl.
	/// </summary>
	public interface ScriptControl
	{
		/// <summary>
		/// Implementations expose a method name through this get and set pair.
		/// </summary>
		string getMethodName();
		void setMethodName(string str);
	}
}
