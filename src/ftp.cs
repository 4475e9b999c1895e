using System.IO;
using System.Net;

/// <summary>
/// Uploads files to the robot controller's FTP server.
/// </summary>
public class ftp
{
    private string host;
    private string user;
    private string pass;

    /// <summary>
    /// The host may be given as "ftp://address/" or as a bare typed address, with or without a
    /// port; both are turned into "ftp://address/".
    /// </summary>
    public ftp(string hostIP, string userName, string password)
    {
        host = hostIP.StartsWith("ftp://") ? hostIP : "ftp://" + hostIP;
        if (!host.EndsWith("/"))
        {
            host += "/";
        }
        user = userName;
        pass = password;
    }

    /// <summary>
    /// Sends the local file's bytes to remoteFile on the host. Failures are thrown to the caller.
    /// </summary>
    public void upload(string remoteFile, string localFile)
    {
        FtpWebRequest request = (FtpWebRequest) WebRequest.Create(host + remoteFile);
        request.Method = WebRequestMethods.Ftp.UploadFile;
        request.Credentials = new NetworkCredential(user, pass);
        request.UseBinary = true;
        request.UsePassive = true;
        request.KeepAlive = false;

        byte[] bytes = File.ReadAllBytes(localFile);
        request.ContentLength = bytes.Length;
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(bytes, 0, bytes.Length);
        }

        using (FtpWebResponse response = (FtpWebResponse) request.GetResponse())
        {
        }
    }
}
