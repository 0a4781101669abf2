/*
 * Appends each message as a line to Nimbatus.log in Unity's persistent data path, opening and
 * closing the file on every call.
 */
using System.IO;
using UnityEngine;

namespace Assets.Nimbatus.Scripts.Logging
{
    public static class NimbatusLogging
    {
        private static readonly string LogFileName;

        static NimbatusLogging()
        {
            LogFileName = Path.Combine(Application.persistentDataPath, "Nimbatus.log");
        }

        public static void Log(string strMessage)
        {
            using (var w = new StreamWriter(new FileStream(LogFileName, FileMode.Append)))
            {
                w.WriteLine(strMessage);
            }
        }
    }
}
