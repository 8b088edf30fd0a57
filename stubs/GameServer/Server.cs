// Stand-in for the game's server: a small HTTPS server on loopback (127.0.0.1, a free port) with a
// self-signed certificate made at start. It answers the client's GET requests
// (/<live|test|dev>/<any path>?action=...) from its records and its data folder; see
// Service.cs for the actions. The engine's WWW trusts this certificate alone through
// EngineHost.TrustedCertificate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public sealed class Server : IDisposable
	{
		/// <summary>The path segment the client puts after /live/ (ConnectionMgr's `Request`); any path is answered.</summary>
		public const string RequestPath = "request.php";

		readonly TcpListener m_Listener;
		readonly CancellationTokenSource m_Stop = new CancellationTokenSource();
		readonly Task m_AcceptLoop;
		readonly Service m_Service;

		Server(Service service, X509Certificate2 certificate)
		{
			m_Service = service;
			Certificate = certificate;
			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			m_AcceptLoop = Task.Run(AcceptLoop);
		}

		/// <summary>The certificate the server presents (self-signed, made at start).</summary>
		public X509Certificate2 Certificate { get; }
		public int Port { get; }
		/// <summary>"127.0.0.1:PORT", the value for ConnectionMgr's `host`.</summary>
		public string Host { get { return "127.0.0.1:" + Port; } }
		/// <summary>The base the client builds: https://HOST/live/request.php</summary>
		public string BaseUrl { get { return "https://" + Host + "/live/" + RequestPath; } }
		/// <summary>Number of requests answered so far.</summary>
		public int RequestCount { get { return m_Service.RequestCount; } }

		/// <summary>Starts a server with the songs of the data folder (default: GameServer/Data beside the program) and
		/// the records of the records file (none when it is null or absent; kept there when not null).</summary>
		public static Server Start(string dataFolder = null, string recordsFile = null)
		{
			Catalog catalog = Catalog.Load(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "GameServer", "Data"));
			return new Server(new Service(catalog, recordsFile), MakeCertificate());
		}

		public void Stop()
		{
			if (m_Stop.IsCancellationRequested)
			{
				return;
			}
			m_Stop.Cancel();
			m_Listener.Stop();
			try
			{
				m_AcceptLoop.Wait(2000);
			}
			catch (AggregateException)
			{
			}
		}

		public void Dispose()
		{
			Stop();
		}

		static X509Certificate2 MakeCertificate()
		{
			using (ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256))
			{
				CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddIpAddress(IPAddress.Loopback);
				request.CertificateExtensions.Add(names.Build());
				DateTimeOffset now = DateTimeOffset.UtcNow;
				using (X509Certificate2 made = request.CreateSelfSigned(now.AddMinutes(-5), now.AddDays(7)))
				{
					return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
				}
			}
		}

		async Task AcceptLoop()
		{
			while (!m_Stop.IsCancellationRequested)
			{
				TcpClient client;
				try
				{
					client = await m_Listener.AcceptTcpClientAsync(m_Stop.Token);
				}
				catch (Exception) when (m_Stop.IsCancellationRequested)
				{
					return;
				}
				catch (SocketException)
				{
					continue;
				}
				_ = Task.Run(() => Serve(client));
			}
		}

		async Task Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					using (SslStream ssl = new SslStream(client.GetStream(), false))
					using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(m_Stop.Token))
					{
						timeout.CancelAfter(TimeSpan.FromSeconds(30));
						await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions { ServerCertificate = Certificate }, timeout.Token);
						string target = await ReadRequest(ssl, timeout.Token);
						Response response = target == null ? null : m_Service.Handle(target);
						await Write(ssl, response, timeout.Token);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>Reads the request line and headers (and skips a body); returns the request target, or null.</summary>
		static async Task<string> ReadRequest(Stream stream, CancellationToken token)
		{
			List<byte> head = new List<byte>();
			byte[] one = new byte[1];
			while (head.Count < 65536)
			{
				if (await stream.ReadAsync(one, 0, 1, token) == 0)
				{
					return null;
				}
				head.Add(one[0]);
				int n = head.Count;
				if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n')
				{
					break;
				}
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
			string[] parts = lines[0].Split(' ');
			if (parts.Length != 3 || (parts[0] != "GET" && parts[0] != "POST"))
			{
				return null;
			}
			foreach (string line in lines)
			{
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)
					&& int.TryParse(line.Substring(15).Trim(), out int length) && length > 0)
				{
					byte[] body = new byte[Math.Min(length, 1 << 20)];
					int read = 0;
					while (read < body.Length)
					{
						int got = await stream.ReadAsync(body, read, body.Length - read, token);
						if (got == 0)
						{
							break;
						}
						read += got;
					}
				}
			}
			return parts[1];
		}

		static async Task Write(Stream stream, Response response, CancellationToken token)
		{
			string status = response == null ? "400 Bad Request" : "200 OK";
			byte[] body = response == null ? new byte[0] : response.Body;
			string type = response == null ? "text/plain" : response.ContentType;
			string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length
				+ "\r\nConnection: close\r\n\r\n";
			await stream.WriteAsync(Encoding.ASCII.GetBytes(head), token);
			await stream.WriteAsync(body, token);
			await stream.FlushAsync(token);
		}
	}

	/// <summary>One answer: its bytes and content type.</summary>
	sealed class Response
	{
		public byte[] Body;
		public string ContentType;

		public static Response Xml(string text)
		{
			return new Response { Body = Encoding.UTF8.GetBytes(text), ContentType = "text/xml; charset=utf-8" };
		}

		public static Response Text(string text)
		{
			return new Response { Body = Encoding.UTF8.GetBytes(text), ContentType = "text/plain; charset=utf-8" };
		}

		public static Response Bytes(byte[] data)
		{
			return new Response { Body = data, ContentType = "application/octet-stream" };
		}
	}
}
