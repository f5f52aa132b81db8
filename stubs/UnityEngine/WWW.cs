// Stand-in for the Unity engine: WWW (a real HTTP GET/POST on a background task).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			m_Url = url;
			Task.Run(delegate { Fetch(postData); });
		}

		void Fetch(byte[] postData)
		{
			try
			{
				HttpResponseMessage response;
				if (postData != null)
					response = s_Client.PostAsync(m_Url, new ByteArrayContent(postData)).GetAwaiter().GetResult();
				else
					response = s_Client.GetAsync(m_Url).GetAwaiter().GetResult();
				m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode)
					m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }

		/// <summary>
		/// Unlike Unity, which decodes the downloaded image, this gives a blank 2x2 texture named
		/// after the URL, and LoadImageIntoTexture leaves its texture unchanged.
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D(2, 2);
					m_Texture.name = m_Url;
				}
				return m_Texture;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		public void Dispose()
		{
		}
	}
}
