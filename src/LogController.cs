/*
 * Replaces launcher.log in the working directory with each call's text, so only the latest entry
 * remains.
 */
using System.Text;
using UnityEngine;
using System.IO;

public class LogController
{
    private string logFile = "./launcher.log";

    public void Write(string text)
    {
        File.WriteAllText(logFile, text, Encoding.Default);
    }
}
