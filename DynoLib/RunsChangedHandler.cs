/*
 * Declares a delegate type taking a sender object and RunsChangedArgs.
 */
namespace DynoLib
{
	public delegate void RunsChangedHandler(object sender, RunsChangedArgs args);
}
