// Calls each job of SyvoTro.Network once and prints what came back.
// Arguments: the web server's address (the stand-in's, http://127.0.0.1:8080/) and a file to send.
using System;
using System.IO;
using SyvoTro.Network;

string strServer = args[0];
string strFileName = args[1];

Console.WriteLine("Connection present: " + InternetConnection.IsPresent());
Console.WriteLine("Latest version: " + CheckSwVersion.GetLatestVersion(strServer + "version.php", "SyvoTro"));
Console.WriteLine("Form POST: " + new CHttpForm(strServer + "version.php").SendPostRequest("swname=SyvoTro"));
Console.Write("File upload: " + new CHttpForm(strServer + "upload.php").SendPostFile(strFileName));
Console.Write("Webcam upload: " + new CHttpForm().strSendWebcam("000000", strFileName));
string strPageFile = Path.GetTempFileName();
DownloadManager.DownloadPage(strServer, strPageFile);
Console.WriteLine("Downloaded page:");
Console.WriteLine(File.ReadAllText(strPageFile));
File.Delete(strPageFile);
