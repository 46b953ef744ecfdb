// Stand-in for the phone's share sheet plugin (not the plugin): Share prints the files and texts it was given.
using System;
using System.Collections.Generic;

public class NativeShare
{
    private readonly List<string> mFiles = new List<string>();
    private string mSubject = string.Empty;
    private string mTitle = string.Empty;
    private string mText = string.Empty;

    public NativeShare AddFile(string filePath)
    {
        mFiles.Add(filePath);
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        mSubject = subject;
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        mTitle = title;
        return this;
    }

    public NativeShare SetText(string text)
    {
        mText = text;
        return this;
    }

    public void Share()
    {
        Console.WriteLine("Share: files=" + string.Join(", ", mFiles) + " title=" + mTitle + " subject=" + mSubject
            + " text=" + mText);
    }
}
