using System;

namespace SyvoTro.Network
{
	/// <summary>
	/// Static class with utility methods for checking a latest software release
	/// </summary>
	public static class CheckSwVersion
	{
		/// <summary>
		/// Returns the latest software version
		/// </summary>
		/// <param name="strScriptURL">The url of the script wich contains output of the latest software version</param>
		/// <param name="strSwName">Name of the software to check</param>
		/// <returns>The latest software version</returns>
		public static int GetLatestVersion(string strScriptURL, string strSwName)
		{
			try
			{
				return GetLatestVersion(strScriptURL, "000000", strSwName, 0);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex.InnerException);
			}
		}
		/// <summary>
		/// Returns the latest software version
		/// </summary>
		/// <param name="strScriptURL">The url of the script wich contains output of the latest software version</param>
		/// <param name="strSwUniqueID">Unique ID of the software</param>
		/// <param name="strSwName">Name of the software to check</param>
		/// <param name="intActualVersion">Actual version</param>
		/// <returns>The latest software version, or 0 if no connection is avaliable</returns>
		public static int GetLatestVersion(string strScriptURL, string strSwUniqueID, string strSwName, int intActualVersion)
		{
			int intLatestVersion = 0;
			//Check wheter the Internet connection is active
			if(InternetConnection.IsPresent())
			{
				//Send the POST request
				CHttpForm objForm = new CHttpForm(strScriptURL);
				try
				{
					intLatestVersion = int.Parse(objForm.SendPostRequest("unique=" + strSwUniqueID + "&swname=" + strSwName + "&ver=" + intActualVersion));
				}
				catch (Exception ex)
				{
					throw new Exception(ex.Message, ex.InnerException);
				}
			}

			return intLatestVersion;
		}
	}
}
