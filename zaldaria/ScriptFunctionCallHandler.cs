namespace zaldaria
{
	/// <summary>
	/// Description of ScriptFunctionCallHandler.
	/// </summary>
	public delegate void ScriptFunctionCallHandler(object sender, ScriptFunctionCallArgs args);
}
