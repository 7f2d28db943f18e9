// A plain stand-in for the Unity engine: a real HTTP GET. A host name can be pointed at another
// address (this machine) with EngineHost.WwwHostMap or UNITY_WWW_HOSTS="name=127.0.0.1:port,...".
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (30) };
		private readonly Task fetch;
		private string body = "";
		private string failure;

		public WWW (string url)
		{
			fetch = Fetch (MapUrl (url));
		}

		internal bool isDone { get { return fetch.IsCompleted; } }

		/// <summary>The answer's text (waits for it).</summary>
		public string text {
			get {
				fetch.Wait ();
				return body;
			}
		}

		/// <summary>Null, or what went wrong (waits for the answer).</summary>
		public string error {
			get {
				fetch.Wait ();
				return failure;
			}
		}

		private async Task Fetch (string url)
		{
			try {
				using (HttpResponseMessage r = await client.GetAsync (url).ConfigureAwait (false)) {
					body = Encoding.UTF8.GetString (await r.Content.ReadAsByteArrayAsync ().ConfigureAwait (false));
					if (!r.IsSuccessStatusCode) {
						failure = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		internal static string MapUrl (string url)
		{
			Uri uri;
			string target;
			if (!Uri.TryCreate (url, UriKind.Absolute, out uri) || !EngineHost.WwwHostMap.TryGetValue (uri.Host, out target)) {
				return url;
			}
			if (!target.Contains ("://")) {
				target = uri.Scheme + "://" + target;
			}
			Uri to = new Uri (target);
			UriBuilder b = new UriBuilder (uri) { Scheme = to.Scheme, Host = to.Host, Port = to.IsDefaultPort && !target.EndsWith (":" + to.Port) ? uri.Port : to.Port };
			return b.Uri.ToString ();
		}
	}
}
