// Stand-in for the Unity 4 engine (UnityEngine.WWW): a download over HttpClient (http and https) or a
// local file read (file://), done in the background and polled by coroutines. For https it trusts one
// certificate alone: the one the host hands to EngineHost.TrustedCertificate (the game-server
// stand-in's).
using System;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low = 0,
		Normal = 2,
		High = 4
	}

	public sealed class WWW : YieldInstruction, IDisposable
	{
		static HttpClient s_Client;
		static X509Certificate2 s_ClientTrust;

		readonly Task<byte[]> m_Task;
		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		readonly int m_StartFrame = Time.frameCount;

		public WWW(string url) : this(url, (byte[])null) { }

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			m_Task = Fetch(url, postData);
		}

		public string url { get; private set; }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		/// <summary>As in the engine, a download is never done in the frame that started it.</summary>
		public bool isDone { get { return m_Task.IsCompleted && Time.frameCount > m_StartFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error
		{
			get
			{
				if (!isDone)
				{
					return null;
				}
				if (m_Task.IsFaulted)
				{
					Exception e = m_Task.Exception.GetBaseException();
					return e is HttpRequestException h && h.StatusCode.HasValue ? (int)h.StatusCode + " " + h.StatusCode : e.Message;
				}
				return m_Task.IsCanceled ? "aborted" : null;
			}
		}

		public byte[] bytes
		{
			get { return isDone && m_Task.Status == TaskStatus.RanToCompletion ? m_Task.Result : new byte[0]; }
		}

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public AssetBundle assetBundle { get { return isDone ? AssetBundle.Read(bytes) : null; } }

		internal override bool KeepWaiting { get { return !isDone; } }

		public void Dispose()
		{
			if (!isDone)
			{
				m_Cancel.Cancel();
			}
		}

		async Task<byte[]> Fetch(string address, byte[] postData)
		{
			await Task.Yield();
			Uri uri = new Uri(address);
			if (uri.IsFile)
			{
				return await File.ReadAllBytesAsync(uri.LocalPath, m_Cancel.Token);
			}
			if (uri.Scheme != "http" && uri.Scheme != "https")
			{
				throw new IOException("Couldn't open " + address + ": unsupported protocol");
			}
			HttpResponseMessage response = postData == null
				? await Client.GetAsync(uri, m_Cancel.Token)
				: await Client.PostAsync(uri, new ByteArrayContent(postData), m_Cancel.Token);
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
		}

		static HttpClient Client
		{
			get
			{
				if (s_Client == null || s_ClientTrust != EngineHost.TrustedCertificate)
				{
					X509Certificate2 trusted = EngineHost.TrustedCertificate;
					SocketsHttpHandler handler = new SocketsHttpHandler();
					handler.SslOptions.RemoteCertificateValidationCallback = (sender, cert, chain, errors) =>
						trusted != null && cert != null && cert.GetCertHashString() == trusted.GetCertHashString();
					s_Client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
					s_ClientTrust = trusted;
				}
				return s_Client;
			}
		}
	}

	public static partial class EngineHost
	{
		/// <summary>The one certificate that WWW trusts for https (the game-server stand-in's).</summary>
		public static X509Certificate2 TrustedCertificate;
	}
}
