using System;
using System.IO;
using System.Text;
using System.Net;

namespace SyvoTro.Network
{
	/// <summary>
	/// This class performs a HttpWebRequest and retrieves the result of the request itself
	/// </summary>
	public class CHttpForm
	{
		private string _strUrl;

		/// <summary>
		/// A new instance of the object, if no url is specified 
		/// will be used the one which you have to specify calling SendPostRequest method.
		/// </summary>
		public CHttpForm()
		{
			_strUrl = string.Empty;
		}

		/// <summary>
		/// A new istance of th object, if an url is specified 
		/// it will be used whenever you call SendPostRequest method without specifying any url
		/// </summary>
		/// <param name="strUrl"></param>
		public CHttpForm(string strUrl)
		{
			_strUrl = strUrl;
		}

		/// <summary>
		/// Performs an HTTP POST request
		/// </summary>
		/// <param name="strParams">The parameters string</param>
		/// <remarks>
		/// The url will be the one you specified in a previous instance definition
		/// </remarks>
		/// <returns>A sting wich contains the output of the process or an exception message, if fails</returns>
		public string SendPostRequest(string strParams)
		{
			return SendPostRequest(_strUrl, strParams);
		}

		/// <summary>
		/// Performs an HTTP POST request
		/// </summary>
		/// <param name="strUrl">The url where to send the request</param>
		/// <param name="strParams">The parameters string</param>
		/// <returns>A sting wich contains the output of the process or an exception message, if fails</returns>
		public string SendPostRequest(string strUrl, string strParams)
		{
			return SendPostRequest(strUrl, "application/x-www-form-urlencoded", System.Text.Encoding.ASCII.GetBytes(strParams));
		}

		/// <summary>
		/// Performs an HTTP POST request
		/// </summary>
		/// <param name="strUrl">The url where to send the request</param>
		/// <param name="strContentType">The content type of the data</param>
		/// <param name="bytes">The data to send</param>
		/// <returns>A sting wich contains the output of the process or an exception message, if fails</returns>
		private string SendPostRequest(string strUrl, string strContentType, byte[] bytes)
		{
			StreamReader objResponse = null;

			HttpWebRequest objRequest = null;
			HttpWebResponse objResp = null;
			string strOutput = string.Empty;
			try
			{
				objRequest = (HttpWebRequest) HttpWebRequest.Create(strUrl);
				objRequest.Method = "POST";
				objRequest.ContentType = strContentType;
				objRequest.ContentLength = bytes.Length;
				objRequest.Timeout = 10000;
				Stream objStream = objRequest.GetRequestStream();	
				objStream.Write(bytes, 0, bytes.Length);
				objStream.Close();
				
	            objResp = (HttpWebResponse) objRequest.GetResponse();

				// Get the Output.
				objResponse = new StreamReader(objResp.GetResponseStream());
				strOutput = objResponse.ReadToEnd();
				objResp.Close();
			}
			catch (WebException ex)
			{
				throw new WebException(ex.Message, ex, ex.Status, ex.Response);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex.InnerException);
			}
			finally
			{
				if(objResp != null) objResp.Close();
			}
			return strOutput;
		}

		/// <summary>
		/// Send a file via Http Post
		/// </summary>
		/// <param name="strFileName">File name</param>
		/// <returns>An output string wich contains server side result's</returns>
		public string SendPostFile(string strFileName)
		{
			FileStream objFileStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read);
			try
			{
				return SendPostStream(_strUrl, objFileStream, strFileName);
			}
			finally
			{
				objFileStream.Close();
			}
		}

		/// <summary>
		/// Send a FileStream via Http Post
		/// </summary>
		/// <param name="strUrl"></param>
		/// <param name="objStream"></param>
		/// <param name="strFileName"></param>
		/// <returns>An output string wich contains server side result's</returns>
		public string SendPostStream(string strUrl, Stream objStream, string strFileName)
		{
			const string BOUNDARY = "------------ThIs_Is_tHe_bouNdaRY_$";
			const string RETURN = "\r\n";

			MemoryStream objMemStream = new MemoryStream();
			byte[] bHeader = Encoding.ASCII.GetBytes(BOUNDARY + RETURN + "Content-Disposition: form-data; name=\"file\"; filename=\"" + Path.GetFileName(strFileName) + "\"" + RETURN + RETURN);
			objMemStream.Write(bHeader, 0, bHeader.Length);
			objStream.CopyTo(objMemStream);
			byte[] bEnding = Encoding.ASCII.GetBytes(RETURN + BOUNDARY + "--");
			objMemStream.Write(bEnding, 0, bEnding.Length);
			return SendPostRequest(strUrl, "multipart/form-data; boundary=" + BOUNDARY.Substring(2), objMemStream.ToArray());
		}

		/// <summary>
		/// Sends a file via http POST method
		/// </summary>
		/// <param name="strUniqueCode">Unique user code</param>
		/// <param name="strFileName">File to send</param>
		/// <returns>A string containing the output result or an error message</returns>
		public string strSendWebcam(string strUniqueCode, string strFileName)
		{
			const string BOUNDARY = "------------ThIs_Is_tHe_bouNdaRY_$";
			const string RETURN = "\r\n";

			StreamReader objResponse = null;
			HttpWebRequest objRequest = null;
			HttpWebResponse objResp = null;
			string strOutput = string.Empty;

			try
			{
				// Set-up our data to send
                MemoryStream objMemStream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(objMemStream);
				
				//Open the file stream
				FileStream objFileStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read);
				byte[] bData = new byte[objFileStream.Length];
				objFileStream.Read(bData, 0, bData.Length);
				objFileStream.Close();
				// Write the first bounday
				writer.Write(Encoding.ASCII.GetBytes(BOUNDARY + RETURN));

				// Write the file content disposition information
				//ISAPI requires that filename field be specified even if filename not really used by script.
				writer.Write(Encoding.ASCII.GetBytes("Content-Disposition: form-data; name=\"webcamfile\"; filename=\"webcam.xml\"\r" + RETURN + RETURN));

				// Write the file data
				writer.Write(bData);
				
				// Write the boundary ending
				writer.Write(Encoding.ASCII.GetBytes(RETURN + BOUNDARY + RETURN));

				// Write the posted variable
				writer.Write(Encoding.ASCII.GetBytes("Content-Disposition: form-data; name=\"unique\"" + RETURN + RETURN));

				// Write the posted variable value
				writer.Write(Encoding.ASCII.GetBytes(strUniqueCode));
				
				// Write the boundary ending
				writer.Write(Encoding.ASCII.GetBytes(RETURN + BOUNDARY + "--"));

				// Create the request info to tell the server what 
				// Content-Type we are using and how much data we are sending.
				objRequest = (HttpWebRequest) HttpWebRequest.Create("http://www.webcamhost.example/devel/receivewebcam.php");
				objRequest.Method = "POST";
				objRequest.ContentType = "multipart/form-data; boundary=" + BOUNDARY.Substring(2);
				objRequest.ContentLength = objMemStream.Length;
				objRequest.Timeout = 10000;
				Stream objStream = objRequest.GetRequestStream();
				objMemStream.WriteTo(objStream);
				objMemStream.Close();
				objMemStream = null;
				writer.Close();
				writer = null;
				objStream.Close();

				// Receive our response.
				objResp = (HttpWebResponse) objRequest.GetResponse();

				// Get the Output.
				objResponse = new StreamReader(objResp.GetResponseStream());
				strOutput = objResponse.ReadToEnd();
				objResp.Close();
				return strOutput;
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			finally
			{
				if(objResp != null) objResp.Close();
			}
		}
	}
}
