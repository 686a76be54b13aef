// STAND-IN for Datalogic.API, the decoder SDK of the Datalogic Lynx (not Datalogic's code):
// only the members that 001_BT60 calls. Each order carried out writes one line to standard error.
using System.Collections.Generic;
using Appareils;

namespace Datalogic.API
{
    public enum DecodeDeviceCap { IMAGER = 1 }
    public enum DecodeInputType { SOFTWARE_PULSE = 1 }
    public enum CodeId { NONE = 0 }
    [System.Flags]
    public enum DecodeRequest { DECODE = 0x1, PRIORITY1 = 0x100 }

    public class DecodeEventArgs : System.EventArgs
    {
        public DecodeEventArgs(int nRequestID) { RequestID = nRequestID; }
        public int RequestID { get; private set; }
    }

    public delegate void DecodeScanPress(object sender, DecodeEventArgs e);
    public delegate void DecodeScanStart(object sender, DecodeEventArgs e);
    public delegate void DecodeScanned(object sender, DecodeEventArgs e);
    public delegate void DecodeTimeOut(object sender, DecodeEventArgs e);
    public delegate void DecodeScanStop(object sender, DecodeEventArgs e);
    public delegate void DecodeScanRelease(object sender, DecodeEventArgs e);

    // Les paramètres du décodeur
    public static class Decode
    {
        // Une valeur de paramètre est un entier non signé : le décodeur refuse les autres
        public static bool SetParam(int nParametre, int nValeur)
        {
            if (nValeur < 0)
                return false;
            Etiquettes.Trace("Datalogic : paramètre 0x" + nParametre.ToString("X4") + " = " + nValeur);
            return true;
        }
    }

    public static class Device
    {
        // L'état du clavier, donné par la variable d'environnement CAB_CLAVIER (0 sans elle)
        private static readonly int s_nEtatClavier = int.Parse(System.Environment.GetEnvironmentVariable("CAB_CLAVIER") ?? "0");

        public static int KeybdGetKeyInputState() { return s_nEtatClavier; }
    }

    // Le décodeur ouvert
    public class DecodeHandle : System.IDisposable
    {
        internal static readonly Etiquettes s_clEtiquettes = new Etiquettes();
        private readonly Dictionary<int, string> m_clLectures = new Dictionary<int, string>();
        private int m_nRequete;

        public DecodeHandle(DecodeDeviceCap eCapacite)
        {
            Etiquettes.Trace("Datalogic : " + eCapacite + " ouvert");
        }

        internal int nAjouteLecture(string sEtiquette)
        {
            lock (m_clLectures)
            {
                m_clLectures[++m_nRequete] = sEtiquette;
                return m_nRequete;
            }
        }

        public string ReadString(int nRequestID, ref CodeId eId)
        {
            lock (m_clLectures)
                return m_clLectures[nRequestID];
        }

        // Gâchette logicielle
        public void SoftTrigger(DecodeInputType eType, int nDuree)
        {
            Etiquettes.Trace("Datalogic : gâchette " + eType);
        }

        public void Dispose()
        {
            Etiquettes.Trace("Datalogic : décodeur libéré");
        }
    }

    // Écoute du décodeur : chaque étiquette lue passe par les six événements de lecture
    public class DecodeEvent
    {
        private readonly DecodeHandle m_clDecodeur;
        private volatile bool m_bEcoute = true;

        public event DecodeScanPress ScanPress;
        public event DecodeScanStart ScanStart;
        public event DecodeScanned Scanned;
        public event DecodeTimeOut TimeOut;
        public event DecodeScanStop ScanStop;
        public event DecodeScanRelease ScanRelease;

        public DecodeEvent(DecodeHandle clDecodeur, DecodeRequest eRequete)
        {
            m_clDecodeur = clDecodeur;
            Etiquettes.Trace("Datalogic : écoute " + eRequete);
            LitSuivante();
        }

        public bool IsListening { get { return m_bEcoute; } }

        public void StopScanListener()
        {
            m_bEcoute = false;
            Etiquettes.Trace("Datalogic : écoute arrêtée");
        }

        private void LitSuivante()
        {
            DecodeHandle.s_clEtiquettes.LivreSuivante(() => m_bEcoute, sEtiquette =>
            {
                Etiquettes.Trace("Datalogic : étiquette lue " + sEtiquette);
                var e = new DecodeEventArgs(m_clDecodeur.nAjouteLecture(sEtiquette));
                ScanPress?.Invoke(this, e);
                ScanStart?.Invoke(this, e);
                Scanned?.Invoke(this, e);
                ScanStop?.Invoke(this, e);
                ScanRelease?.Invoke(this, e);
                LitSuivante();
            });
        }
    }
}
