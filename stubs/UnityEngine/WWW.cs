// Stand-in for UnityEngine's WWW and WWWForm: a real HTTP GET/POST (form fields url-encoded).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		/// <summary>
		/// This stub gives up after 30 seconds and reports "Request timeout" as the error; Unity's
		/// WWW sets no timeout of its own.
		/// </summary>
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null) { }
		public WWW(string url, WWWForm form) : this(url, form.data) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			m_Task = Fetch(url, postData);
		}

		async Task Fetch(string address, byte[] postData)
		{
			try
			{
				HttpResponseMessage r;
				if (postData == null) r = await s_Client.GetAsync(address).ConfigureAwait(false);
				else
				{
					ByteArrayContent body = new ByteArrayContent(postData);
					body.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					r = await s_Client.PostAsync(address, body).ConfigureAwait(false);
				}
				m_Bytes = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e is TaskCanceledException ? "Request timeout" : e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		internal void Wait() { try { m_Task.Wait(); } catch (AggregateException) { } }

		public bool isDone { get { return m_Task.IsCompleted; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public sealed class WWWForm
	{
		readonly List<string> m_Fields = new List<string>();

		public void AddField(string fieldName, string value) { m_Fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", m_Fields)); } }
	}
}
