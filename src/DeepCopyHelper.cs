/*
 * Clones a value by serialising it to JSON and reading it back.
 */
using System.Text.Json;

/// <summary>
/// 公開フィールドを持つデータの複製（JSONを経由するので要素まで別物になる）
/// </summary>
public static class DeepCopyHelper
{
	/// <summary>
	/// IncludeFields makes System.Text.Json write public fields, which it skips by default.
	/// </summary>
	static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// 深いコピーを返す
	/// </summary>
	public static T DeepCopy<T>(T _src)
	{
		return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(_src, OPTIONS), OPTIONS);
	}
}
