// Stand-in for the Unity engine's web requests: a real HTTP request, finished before the constructor returns.
// Where the environment variable WWW_BASE_URL is set, every request goes to that address instead, with the
// URL's own path and query.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine {
	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW {
		private static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text;
		public string error;

		public WWW(string url) : this(url, null) {}
		public WWW(string url, WWWForm form) {
			string target = url;
			string redirect = Environment.GetEnvironmentVariable("WWW_BASE_URL");
			if (!string.IsNullOrEmpty(redirect)) target = redirect.TrimEnd('/') + new Uri(url).PathAndQuery;
			try {
				HttpResponseMessage answer = form == null ? client.GetAsync(target).Result : client.PostAsync(target, new FormUrlEncodedContent(form.fields)).Result;
				text = answer.Content.ReadAsStringAsync().Result;
				if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			} catch (Exception e) {
				error = e.GetBaseException().Message;
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
