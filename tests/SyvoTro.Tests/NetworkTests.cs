using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SyvoTro.Network;
using SyvoTro.Stubs;
using Xunit;

namespace SyvoTro.Tests
{
	/// <summary>
	/// Each job of SyvoTro.Network against the stand-in web server, reached as the proxy.
	/// One class, so that no two tests change the proxy at once.
	/// </summary>
	public class NetworkTests
	{
		private static readonly string strServer = StartServer();

		private static int FreePort()
		{
			TcpListener objListener = new TcpListener(IPAddress.Loopback, 0);
			objListener.Start();
			int intPort = ((IPEndPoint) objListener.LocalEndpoint).Port;
			objListener.Stop();
			return intPort;
		}

		private static string StartServer()
		{
			int intPort = FreePort();
			WebServer.Start(intPort);
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + intPort);
			return "http://127.0.0.1:" + intPort + "/";
		}

		[Fact]
		public void SendPostRequestAnswersWithTheScriptOutput()
		{
			Assert.Equal("12", new CHttpForm().SendPostRequest(strServer + "version.php", "swname=WebcamSender"));
			Assert.Equal("12", new CHttpForm(strServer + "version.php").SendPostRequest("swname=WebcamSender"));
			Assert.Throws<WebException>(() => new CHttpForm().SendPostRequest(strServer + "missing.php", "swname=WebcamSender"));
		}

		[Fact]
		public void SendPostFileArrivesByteForByte()
		{
			string strFileName = Path.Combine(Path.GetTempPath(), "syvotro-upload.bin");
			byte[] bData = new byte[70000];
			new Random(1).NextBytes(bData);
			File.WriteAllBytes(strFileName, bData);

			Assert.Equal("syvotro-upload.bin 70000\n", new CHttpForm(strServer + "upload.php").SendPostFile(strFileName));
			Assert.Equal(bData, File.ReadAllBytes(Path.Combine(WebServer.strUploadsDir, "syvotro-upload.bin")));
		}

		[Fact]
		public void SendWebcamPostsTheFileToTheWebcamScript()
		{
			string strFileName = Path.Combine(Path.GetTempPath(), "syvotro-webcam.xml");
			File.WriteAllText(strFileName, "<webcam>1</webcam>");

			Assert.Equal("webcam.xml 18\n", new CHttpForm().strSendWebcam("000000", strFileName));
			Assert.Equal("<webcam>1</webcam>", File.ReadAllText(Path.Combine(WebServer.strUploadsDir, "webcam.xml")));
			Assert.Contains("syvotro-missing.xml", new CHttpForm().strSendWebcam("000000", "syvotro-missing.xml"));
		}

		[Fact]
		public void GetLatestVersionAnswersTheLatestListed()
		{
			Assert.Equal(4, CheckSwVersion.GetLatestVersion(strServer + "version.php", "SyvoTro"));
			Assert.Equal(4, CheckSwVersion.GetLatestVersion(strServer + "version.php", "000000", "SyvoTro", 3));
		}

		[Fact]
		public void DownloadPageSavesThePage()
		{
			string strFileName = Path.GetTempFileName();
			DownloadManager.DownloadPage(strServer, strFileName);

			Assert.Equal(File.ReadAllText(Path.Combine(WebServer.strWwwDir, "index.html")), File.ReadAllText(strFileName));
			Assert.ThrowsAny<Exception>(() => DownloadManager.DownloadPage(strServer + "missing.html", strFileName));
		}

		[Fact]
		public void IsPresentTellsWhetherTheConnectionIsUp()
		{
			Assert.True(InternetConnection.IsPresent());

			IWebProxy objProxy = WebRequest.DefaultWebProxy;
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
			try
			{
				Assert.False(InternetConnection.IsPresent());
				Assert.Equal(0, CheckSwVersion.GetLatestVersion(strServer + "version.php", "SyvoTro"));
			}
			finally
			{
				WebRequest.DefaultWebProxy = objProxy;
			}
		}
	}
}
