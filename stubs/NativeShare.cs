// Stand-in for the NativeShare plug-in: prints what it would hand the system's share sheet.
using System;
using System.IO;

public class NativeShare
{
    string file, subject, text;
    public NativeShare AddFile(string path) { file = path; return this; }
    public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }
    public void Share() => Console.WriteLine("[share] " + subject + " | " + text + " | " + file + " (" + new FileInfo(file).Length + " bytes)");
}
