// SKELETON: to be written (issue 3).
public class ftp
{
    public ftp(string hostIP, string userName, string password) { }
    public void upload(string remoteFile, string localFile) { }
}
