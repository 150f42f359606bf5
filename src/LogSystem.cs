/*
 * Forwards messages to Unity's Debug log at three levels. The Format variants build the text with
 * string.Format first, so a bad format string throws here rather than being logged.
 */
using System;
using UnityEngine;

public class LogSystem
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogWarningFormat(string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args));
    }

    public static void LogError(object message)
    {
        // An Exception passed in goes to Debug.LogException, which keeps its stack trace; anything
        // else is logged as plain text.
        Exception e = message as Exception;
        if (e != null)
        {
            Debug.LogException(e);
        }
        else
        {
            Debug.LogError(message);
        }
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        Debug.LogError(string.Format(format, args));
    }
}
