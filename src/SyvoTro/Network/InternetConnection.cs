using System.Net;

namespace SyvoTro.Network
{
	/// <summary>
	/// Provides methods for checking the Internet connection
	/// </summary>
	public static class InternetConnection
	{
		private const string URL = "http://www.google.com";

		/// <summary>
		/// Check whenever a connection is available
		/// </summary>
		/// <returns>true if the connection is active</returns>
		public static bool IsPresent()
		{
			HttpWebRequest objWebRequest = null;
			HttpWebResponse objWebResponse = null;
			bool bIsPresent = false;
			
			try
			{
				objWebRequest = (HttpWebRequest) HttpWebRequest.Create(URL);
				objWebResponse = (HttpWebResponse) objWebRequest.GetResponse();
				if( objWebResponse.StatusCode == HttpStatusCode.OK )
				{
					bIsPresent = true;
				}
				else
				{
					bIsPresent = false;
				}
				objWebRequest = null;
				objWebResponse.Close();
				objWebResponse = null;
			}
			catch
			{
				bIsPresent = false;
			}
			return bIsPresent;
		}
	}
}
