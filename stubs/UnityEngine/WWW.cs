// Stand-in for the game engine's WWW: posts the form with HttpClient, which takes http_proxy from the environment.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		/// <summary>
		/// A request still unfinished after ten seconds ends here with its exception message as
		/// error; Unity's WWW sets no such limit.
		/// </summary>
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task post;
		public string text { get; private set; } = string.Empty;
		public string error { get; private set; }
		public bool isDone { get { return post.IsCompleted; } }

		public WWW(string url, WWWForm form) { post = Post(url, form); }

		async Task Post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage response = await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
				text = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
	}
}
