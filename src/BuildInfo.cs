/// <summary>
/// Both values are const, so any assembly using them copies the value in when it compiles.
/// </summary>
public static class BuildInfo{
	/// <summary>
	/// ビルド日時
	/// </summary>
	public const string BuildTime = "20260328140957";
	
	/// <summary>
	/// バージョン情報
	/// </summary>
	public const string Version = "1.0";

}
