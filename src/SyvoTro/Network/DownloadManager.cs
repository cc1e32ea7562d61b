using System;
using System.IO;
using System.Net;

namespace SyvoTro.Network
{
	/// <summary>
	/// Implements a download manager
	/// </summary>
	public static class DownloadManager
	{
		/// <summary>
		/// Downloads a webpage and saves it in strDestFileName
		/// </summary>
		/// <param name="strFileURL">source page</param>
		/// <param name="strDestFileName">destination file</param>
		public static void DownloadPage(string strFileURL, string strDestFileName)
		{
			try
			{
				HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(strFileURL);
				objRequest.UserAgent = "MSIE 6.0";
				HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
				Stream objResponseStream = objResponse.GetResponseStream();

				byte[] Buffer = new byte[4096];
				FileStream objFilestream = new FileStream(strDestFileName, FileMode.Create, FileAccess.Write);					

				int bytesSize = 0;
				while ((bytesSize = objResponse.GetResponseStream().Read(Buffer,0,Buffer.Length)) > 0)
				{
					objFilestream.Write(Buffer, 0, bytesSize);
				}
				objResponseStream.Close();
				objFilestream.Close();
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex.InnerException);
			}
		}
	}
}
