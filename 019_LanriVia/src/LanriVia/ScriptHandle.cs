namespace LanriVia
{
	/// <summary>A JavaScript action (JavaScriptAction)</summary>
	internal interface ScriptHandle : ISourceProvider
	{
		string GetScript();

		void SetScript(string value);
	}
}
