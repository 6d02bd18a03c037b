// Stand-in for the SocialWorker and SocialConnector sharing plug-ins: each post prints
// "[share] <where>: <message>"; SocialWorker calls back on a later frame, Twitter with
// NotAvailable (no Twitter app here), the others with Success.
using System;
using UnityEngine;

namespace SWorker
{
    public enum SocialWorkerResult
    {
        Success,
        NotAvailable,
        Error,
    }

    public static class SocialWorker
    {
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult = null)
        {
            Post("Twitter", message, onResult, SocialWorkerResult.NotAvailable);
        }

        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult = null)
        {
            Post("Line", message, onResult, SocialWorkerResult.Success);
        }

        private static void Post(string where, string message, Action<SocialWorkerResult> onResult, SocialWorkerResult result)
        {
            Player.Print("share", where + ": " + message.Replace("\n", "\\n"));
            if (onResult != null)
            {
                Player.Schedule(0f, () => onResult(result));
            }
        }
    }
}

public static class SocialConnector
{
    public enum ServiceType
    {
        Facebook,
    }

    public static void PostMessage(ServiceType type, string message)
    {
        Player.Print("share", type + ": " + message.Replace("\n", "\\n"));
    }
}
