/*
 * Named colours kept as static readonly fields. All are fully opaque, because the three-argument
 * Color constructor sets alpha to 1.
 */
using UnityEngine;

/// <summary>
/// よく使う色
/// </summary>
public static class ColorPalet
{
	public static readonly Color white = new Color(1f, 1f, 1f);
	public static readonly Color black = new Color(0f, 0f, 0f);
	public static readonly Color gray = new Color(0.5f, 0.5f, 0.5f);
	public static readonly Color red = new Color(1f, 0f, 0f);
	public static readonly Color green = new Color(0f, 1f, 0f);
	public static readonly Color blue = new Color(0f, 0f, 1f);
	/// <summary>
	/// Same values as Unity's built-in Color.yellow.
	/// </summary>
	public static readonly Color yellow = new Color(1f, 0.92f, 0.016f);
	public static readonly Color cyan = new Color(0f, 1f, 1f);
	public static readonly Color magenta = new Color(1f, 0f, 1f);
	public static readonly Color orange = new Color(1f, 0.5f, 0f);
	public static readonly Color pink = new Color(1f, 0.6f, 0.8f);
	public static readonly Color purple = new Color(0.6f, 0.2f, 0.8f);
	public static readonly Color lightblue = new Color(0.5f, 0.8f, 1f);
	public static readonly Color lightgreen = new Color(0.5f, 1f, 0.5f);
}
