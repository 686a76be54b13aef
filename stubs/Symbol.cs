// STAND-IN for Symbol's SDK of the Motorola MC45 (Symbol.WPAN.Bluetooth, Symbol.Keyboard, Symbol.Barcode2),
// not Symbol's code: only the members that 001_BT60 and 003_Motorola2 call. A device's state lasts for
// the process. Each order carried out writes one line to standard error.
using System;
using Appareils;

namespace Symbol.WPAN.Bluetooth
{
    public class Bluetooth
    {
        public void Enable()
        {
            Etiquettes.Trace("MC45 : Bluetooth allumé");
        }

        public void Disable()
        {
            Etiquettes.Trace("MC45 : Bluetooth éteint");
        }
    }
}

namespace Symbol.Keyboard
{
    public class KeyPad
    {
        private static int s_nEtat;

        public int GetKeyStateEx() { return s_nEtat; }

        public void SetKeyState(int nEtat, int nMasque, bool bNotifie)
        {
            s_nEtat = nEtat;
            Etiquettes.Trace("Symbol : état du clavier " + nEtat);
        }
    }
}

namespace Symbol.Barcode2
{
    public enum DEVICETYPES { FIRSTAVAILABLE, CAMERA }
    public enum TRIGGERMODES { HARD, AUTOCAPTURE }
    public enum Results { SUCCESS, FAILURE }

    public class StatusData
    {
    }

    public class ScanData
    {
        public string Text { get; internal set; }
        public Results Result { get; internal set; }
    }

    public class ScanDataCollection
    {
        public ScanData GetFirst { get; internal set; }
    }

    public class Config
    {
        public TRIGGERMODES TriggerMode { get; set; }
        public int ScanDataSize { get; set; }

        public void GetAllParameters()
        {
            Etiquettes.Trace("Symbol : paramètres lus");
        }
    }

    // Le lecteur : chaque lecture armée par Scan donne l'étiquette suivante par OnScan
    public class Barcode2
    {
        public delegate void OnScanHandler(ScanDataCollection clLectures);
        public delegate void OnStatusHandler(StatusData clEtat);

        private static readonly Etiquettes s_clEtiquettes = new Etiquettes();
        private volatile bool m_bActif;
        private readonly DEVICETYPES m_eType;

        public event OnScanHandler OnScan;
        public event OnStatusHandler OnStatus;

        public Barcode2(DEVICETYPES eType)
        {
            m_eType = eType;
            Config = new Config();
        }

        public Config Config { get; private set; }

        public void Enable()
        {
            m_bActif = true;
            Etiquettes.Trace("Symbol : lecteur " + m_eType + " activé");
        }

        public void Disable()
        {
            m_bActif = false;
            Etiquettes.Trace("Symbol : lecteur " + m_eType + " désactivé");
        }

        public Results Scan(int nDelai)
        {
            if (!m_bActif)
                return Results.FAILURE;
            Etiquettes.Trace("Symbol : lecture armée (" + Config.TriggerMode + ")");
            s_clEtiquettes.LivreSuivante(() => m_bActif, sEtiquette =>
            {
                Etiquettes.Trace("Symbol : étiquette lue " + sEtiquette);
                OnScan?.Invoke(new ScanDataCollection { GetFirst = new ScanData { Text = sEtiquette, Result = Results.SUCCESS } });
            });
            return Results.SUCCESS;
        }

        public Results Scan()
        {
            return Scan(0);
        }
    }
}
