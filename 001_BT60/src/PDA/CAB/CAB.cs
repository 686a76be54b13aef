using System;
using System.IO;

namespace LorsaLix
{
    /// <summary>
    /// Lecteur de codes-barres d'un terminal
    /// </summary>
    abstract class CAB
    {
        /// <summary>
        /// dossier de BT60.dll, où sont lus les paramètres et écrit le journal des erreurs
        /// </summary>
        public static string AppDir
        {
            get { return Path.GetDirectoryName(typeof(CAB).Assembly.Location); }
        }

        /// <summary>
        /// dernier code lu
        /// </summary>
        public static string Cab { get; set; }

        /// <summary>
        /// ajoute une ligne datée au journal des erreurs
        /// </summary>
        public static void ErrorLog(string message, Exception ex)
        {
            File.AppendAllText(AppDir + "\\ErrorLog.txt", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message
                + (ex != null ? " : " + ex.Message : "") + Environment.NewLine);
        }

        public abstract string InitCAB();

        public abstract void ScanOn();

        public abstract void ScanOff();

        public abstract int GetKeybState();

        public abstract void SetKeybState(int keyState);

        public abstract void StopCAB();

        public abstract string QuiSuisJe();
    }
}
