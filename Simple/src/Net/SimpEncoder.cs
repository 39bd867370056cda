using System;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;

namespace Simple.Net
{
	/// <summary>
	/// 表示一个编码工具。
	/// </summary>
	public static class SimpEncoder
	{
		#region -----Url编码----
		/// <summary>
		/// 对URL或URI编码。
		/// </summary>
		/// <param name="path">ASCII字符串。</param>
		/// <param name="e">编码格式。</param>
		/// <returns>编码后的字符串。</returns>
		public static string PathEncode(string path, Encoding e)
		{
			StringBuilder sb = new StringBuilder();
			// Group 1 is everything up to the last '/' before any '?'. Group 2 is the remaining
			// name, which may be empty, plus an optional query. A path with no '/' does not match
			// and is returned unchanged.
			Match match = Regex.Match(path,@"^([^?]*/)([\S\s]{0,256}(?:\.\w{1,50})?(?:\?.+)?)$");

			if (!match.Success || match.Groups.Count < 3) return path;
			string[] subs = match.Groups[1].Value.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            
			// Empty segments are dropped, so "//a//b/c" becomes "/a/b/c" with a single leading
			// slash.
			sb.Append("/");
			foreach (string sub in subs)
			{
				// HttpUtility encodes spaces as '+', so they are turned into "%20", which is
				// correct inside a path segment.
				sb.Append(HttpUtility.UrlEncode(sub, e).Replace("+", "%20"));
				sb.Append("/");
			}
			// The query after the first '?' is appended without encoding. Only the last segment is
			// encoded.
			subs = match.Groups[2].Value.Split(new char[] { '?' }, 2, StringSplitOptions.None);
			sb.Append(HttpUtility.UrlEncode(subs[0], e).Replace("+", "%20"));
			if (subs.Length > 1) {
				sb.Append("?" + subs[1]);
			}
			return sb.ToString();
		}
		/// <summary>
		/// 对URL或URI编码。
		/// </summary>
		/// <param name="path">URl字符串</param>
		/// <returns>编码后的字符串。</returns>
		public static string PathEncode(string path)
		{
			return SimpEncoder.PathEncode(path, Encoding.Default);
		}

		/// <summary>
		/// 对URL编码。
		/// </summary>
		/// <param name="url">要编码的URL。</param>
		/// <param name="e">编码格式。</param>
		/// <returns>编码后的URL。</returns>
		public static string UrlEncode(string url, Encoding e)
		{
			return HttpUtility.UrlEncode(url, e);
		}
		#endregion
	}
}
