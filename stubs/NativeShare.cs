// Stand-in for the phone's share sheet plug-in: prints what would be shared and keeps it for tests.
using System;

public class NativeShare
{
    public static string lastBody;
    public static string lastFilePath;

    public void Share(string body, string filePath, string url, string subject)
    {
        lastBody = body;
        lastFilePath = filePath;
        Console.WriteLine("Share: \"" + body + "\" file: " + filePath);
    }
}
