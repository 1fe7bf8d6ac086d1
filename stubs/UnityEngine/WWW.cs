// Stand-in for Unity's WWW: a real HTTP GET, the URL's host mapped through Engine.HostMap.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum AudioType { MPEG }

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		byte[] data;
		string err;
		internal bool waited;

		public WWW(string url)
		{
			task = Fetch(url);
		}

		async Task Fetch(string address)
		{
			try
			{
				var uri = new Uri(address);
				string authority = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
				if (Engine.HostMap.TryGetValue(authority, out var to) || Engine.HostMap.TryGetValue(uri.Host, out to))
					uri = new Uri(uri.Scheme + "://" + to + uri.PathAndQuery);
				using var resp = await client.GetAsync(uri).ConfigureAwait(false);
				data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; data = new byte[0]; }
		}

		internal void Wait(int ms) { try { task.Wait(ms); } catch { } }

		public bool isDone => task.IsCompleted;
		public string error => isDone ? err : null;
		public string text => isDone && data != null ? System.Text.Encoding.UTF8.GetString(data) : "";
		public Texture2D texture => new Texture2D(2, 2);
		/// <summary>
		/// texture and GetAudioClip ignore the downloaded bytes and return a blank 2x2 texture or
		/// an empty clip, where Unity decodes the data.
		/// </summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => new AudioClip();

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
	}
}
