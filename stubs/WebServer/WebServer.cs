// Stand-in for the web servers that SyvoTro.Network calls, which can't be reached from this machine.
// It is the proxy too: it answers each request by its path, whatever host it names.
// GET serves the www/ folder, a form POST to /version.php answers the latest version that
// www/versions.txt lists, and a multipart POST to any other path saves its files under uploads/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace SyvoTro.Stubs
{
	/// <summary>
	/// Stand-in web server, started with the port to listen on
	/// </summary>
	public static class WebServer
	{
		public static readonly string strWwwDir = Path.Combine(AppContext.BaseDirectory, "www");
		public static readonly string strUploadsDir = Path.Combine(AppContext.BaseDirectory, "uploads");

		public static void Main(string[] args)
		{
			Start(int.Parse(args[0]));
			Console.WriteLine("Listening on port " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		/// <summary>
		/// Listens on intPort and answers the requests in the background
		/// </summary>
		/// <param name="intPort">The port to listen on</param>
		public static void Start(int intPort)
		{
			Directory.CreateDirectory(strUploadsDir);
			HttpListener objListener = new HttpListener();
			objListener.Prefixes.Add("http://*:" + intPort + "/");
			objListener.Start();
			new Thread(() => { while (true) Answer(objListener.GetContext()); }) { IsBackground = true }.Start();
		}

		private static void Answer(HttpListenerContext objContext)
		{
			HttpListenerRequest objRequest = objContext.Request;
			HttpListenerResponse objResponse = objContext.Response;
			string strPath = objRequest.Url.AbsolutePath;
			string strOutput = null;
			try
			{
				// Latin1 keeps every byte of the body as one char
				string strBody = new StreamReader(objRequest.InputStream, Encoding.Latin1).ReadToEnd();
				string strContentType = objRequest.ContentType ?? string.Empty;
				if(objRequest.HttpMethod == "GET")
				{
					string strFile = Path.Combine(strWwwDir, strPath == "/" ? "index.html" : strPath.TrimStart('/'));
					if(File.Exists(strFile)) strOutput = File.ReadAllText(strFile, Encoding.Latin1);
				}
				else if(strPath == "/version.php" && strContentType.StartsWith("application/x-www-form-urlencoded"))
				{
					string strSwName = HttpUtility.ParseQueryString(strBody)["swname"];
					int[] arrVersions = File.ReadLines(Path.Combine(strWwwDir, "versions.txt"))
						.Select(strLine => strLine.Split('='))
						.Where(arrPair => arrPair[0] == strSwName)
						.Select(arrPair => int.Parse(arrPair[1])).ToArray();
					if(arrVersions.Length > 0) strOutput = arrVersions.Max().ToString();
				}
				else if(strPath != "/version.php" && strContentType.StartsWith("multipart/form-data"))
				{
					strOutput = SaveFiles(strBody, "--" + strContentType.Split("boundary=")[1]);
				}
				objResponse.StatusCode = strOutput == null ? 404 : 200;
			}
			catch (Exception ex)
			{
				objResponse.StatusCode = 500;
				strOutput = ex.Message;
			}
			byte[] bOutput = Encoding.Latin1.GetBytes(strOutput ?? "Not found");
			objResponse.OutputStream.Write(bOutput, 0, bOutput.Length);
			objResponse.Close();
		}

		/// <summary>
		/// Saves each file part of a multipart body under uploads/
		/// </summary>
		/// <returns>A line for each saved file, with its name and size</returns>
		private static string SaveFiles(string strBody, string strBoundary)
		{
			StringBuilder objOutput = new StringBuilder();
			foreach(string strPart in strBody.Split(strBoundary))
			{
				int intHeadersEnd = strPart.IndexOf("\r\n\r\n");
				if(intHeadersEnd < 0) continue;
				Match objFileName = Regex.Match(strPart.Substring(0, intHeadersEnd), "filename=\"([^\"]*)\"");
				if(!objFileName.Success) continue;
				// The part's data ends with the line break before the next boundary
				string strData = strPart.Substring(intHeadersEnd + 4, strPart.Length - intHeadersEnd - 6);
				string strFileName = Path.GetFileName(objFileName.Groups[1].Value);
				File.WriteAllBytes(Path.Combine(strUploadsDir, strFileName), Encoding.Latin1.GetBytes(strData));
				objOutput.Append(strFileName + " " + strData.Length + "\n");
			}
			return objOutput.ToString();
		}
	}
}
