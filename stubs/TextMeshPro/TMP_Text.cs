// Stand-in for TextMesh Pro (TMP_Text, TextMeshPro, TextMeshProUGUI): components holding their text; sizes estimated from the text.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
		public float fontSize = 36;

		// No font here: a full-width (CJK) character counts one em, any other half an em; rich-text tags take no room.
		public float preferredWidth
		{
			get
			{
				float max = 0;
				foreach (string line in Lines())
				{
					float w = 0;
					foreach (char c in line) w += c >= 0x2E80 ? 1f : 0.5f;
					max = Math.Max(max, w);
				}
				return max * fontSize;
			}
		}

		public float preferredHeight { get { return Lines().Length * fontSize * 1.2f; } }

		string[] Lines() { return Regex.Replace(text ?? "", "<[^>]*>", "").Replace("\r", "").Split('\n'); }
	}

	public class TextMeshPro : TMP_Text { }

	public class TextMeshProUGUI : TMP_Text { }
}
