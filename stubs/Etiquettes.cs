// STAND-IN helper shared by the scanner stand-ins (part of no device SDK): the labels under the
// scanner, read from the environment variable CAB_ETIQUETTES, separated by ';'.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Appareils
{
    internal class Etiquettes
    {
        private readonly Queue<string> m_clFile = new Queue<string>(
            (Environment.GetEnvironmentVariable("CAB_ETIQUETTES") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

        // Donne la prochaine étiquette à sActionLecture après une courte pause, sur un fil d'arrière-plan
        public void LivreSuivante(Func<bool> bToujoursActif, Action<string> sActionLecture)
        {
            new Thread(() =>
            {
                Thread.Sleep(100);
                string sEtiquette;
                lock (m_clFile)
                {
                    if (m_clFile.Count == 0 || !bToujoursActif())
                        return;
                    sEtiquette = m_clFile.Dequeue();
                }
                sActionLecture(sEtiquette);
            }) { IsBackground = true }.Start();
        }

        public static void Trace(string sMessage)
        {
            Console.Error.WriteLine(sMessage);
        }
    }
}
