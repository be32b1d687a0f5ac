// Stand-in for the Twitter share plug-in: a post is printed as one line.
using UnityEngine;

public static class Twitter
{
	public static void Post(string text, string url, string imagePath)
	{
		Debug.Log("Twitter.Post: " + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + " | url: " + url + " | image: " + imagePath);
	}
}
