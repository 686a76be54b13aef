using System.IO;
using Xunit;
using static Tests.Programme;

namespace Tests
{
    // Les bibliothèques BT60 (L1-L6) et Motorola2 (M1-M4), appelées par le code WL, puis leurs branches
    public class TestsAppareils
    {
        const string LYNX = "lynx = AlloueObjetNom BT60.dll LorsaLix CABLYNX\n";
        const string MOTO = "m = AlloueObjetNom Motorola2.dll Motorola2 Motorola2\n";
        const string ETIQUETTES = "CAB_ETIQUETTES";

        // Une copie de bin/ dans un dossier à elle, avec son LYNX.xml (aucun si null)
        internal static string CopieBin(string sLynx)
        {
            // A fresh random folder per test, so tests that write LYNX.xml or ErrorLog.txt share
            // no files.
            string sDossier = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(sDossier);
            foreach (string sFichier in Directory.GetFiles(Bin))
                File.Copy(sFichier, Path.Combine(sDossier, Path.GetFileName(sFichier)));
            // File.Delete does nothing when the file is absent, so null gives a copy with no
            // LYNX.xml.
            File.Delete(Path.Combine(sDossier, "LYNX.xml"));
            if (sLynx != null)
                File.WriteAllText(Path.Combine(sDossier, "LYNX.xml"), "<Configuration>" + sLynx + "</Configuration>");
            return sDossier;
        }

        static string Parametre(string sLibelle, string sValeur)
        {
            return "<Parametre><libelle>" + sLibelle + "</libelle><valeur>" + sValeur + "</valeur></Parametre>";
        }

        [Fact]
        public void L1_Demarrage_du_lecteur_Lynx()
        {
            // Two labels are queued, and Cab ends with the last one read, 222.
            var r = Lance(LYNX + "AppelInstance @lynx InitCAB\nTemporisation 60\nGetProprieteStatiqueNom BT60.dll LorsaLix CAB Cab\n",
                null, null, ETIQUETTES, "111;222");
            Assert.EndsWith("= STR:CAB ON\n= STR:222\n", r.Sortie);
            // The expected trace shows every parameter set before the decoder opens.
            Assert.Contains("Datalogic : paramètre 0x0010 = 1\nDatalogic : paramètre 0x0012 = 0\nDatalogic : paramètre 0x0408 = 1\nDatalogic : paramètre 0x0510 = 1\nDatalogic : IMAGER ouvert\n", r.Erreurs);
            Assert.Contains("étiquette lue 111\nDatalogic : étiquette lue 222\n", r.Erreurs);
        }

        [Fact]
        public void L2_Arret_du_lecteur_Lynx()
        {
            // StopCAB comes before the stub's 100 ms delivery pause ends, so label 111 is never
            // read and Cab stays empty.
            var r = Lance(LYNX + "AppelInstance @lynx InitCAB\nAppelInstance @lynx StopCAB\nTemporisation 30\nGetProprieteStatiqueNom BT60.dll LorsaLix CAB Cab\n",
                null, null, ETIQUETTES, "111");
            Assert.EndsWith("= STR:CAB ON\n= NULL\n= STR:\n", r.Sortie);
            Assert.EndsWith("Datalogic : écoute arrêtée\nDatalogic : décodeur libéré\n", r.Erreurs);
        }

        [Fact]
        public void L3_Etat_du_clavier_Lynx()
        {
            // The last GetKeybState still gives 6, because the stub reads the keyboard state only
            // from CAB_CLAVIER.
            Assert.Equal(new[] { "= OBJET_NET", "= I4:6", "= NULL", "= NULL", "= NULL", "= I4:6" }, Lignes(LYNX +
                "AppelInstance @lynx GetKeybState\nAppelInstance @lynx SetKeybState I4:5\nAppelInstance @lynx ScanOn\n" +
                "AppelInstance @lynx ScanOff\nAppelInstance @lynx GetKeybState", "CAB_CLAVIER", "6"));
        }

        [Fact]
        public void L4_Bluetooth_du_D6000()
        {
            var r = Lance("d = AlloueObjetNom BT60.dll LorsaLix BTD6000\nAppelInstance @d BTOn\nAppelInstance @d BTOff\n");
            Assert.EndsWith("= STR:OK\n= STR:OK\n", r.Sortie);
            // The stub radio starts Off, so both calls change the state and return OK.
            Assert.Equal("D6000 : radio Bluetooth On\nD6000 : radio Bluetooth Off\n", r.Erreurs);
        }

        [Fact]
        public void L5_Bluetooth_du_MC45()
        {
            var r = Lance("m = AlloueObjetNom BT60.dll LorsaLix BTMC45\nAppelInstance @m BTOn\nAppelInstance @m BTOff\n");
            Assert.EndsWith("= STR:OK\n= STR:OK\n", r.Sortie);
            Assert.Equal("MC45 : Bluetooth allumé\nMC45 : Bluetooth éteint\n", r.Erreurs);
        }

        [Fact]
        public void L6_Quel_terminal_avec_l_assemblage_charge_depuis_son_fichier()
        {
            // Run from bin itself so that LoadFrom finds BT60.dll by file name in the working
            // directory.
            var r = Lance(LYNX + "AppelInstance @lynx QuiSuisJe\nd = AlloueObjetNom BT60.dll LorsaLix BTD6000\nAppelInstance @d QuiSuisJe\n" +
                "m = AlloueObjetNom BT60.dll LorsaLix BTMC45\nAppelInstance @m QuiSuisJe\n", null, Bin);
            Assert.Equal(new[] { "= STR:LYNX", "= STR:D6000", "= STR:MC45" },
                System.Array.FindAll(r.Sortie.Split('\n'), s => s.StartsWith("= STR")));
        }

        [Fact]
        public void M1_Demarrage_du_lecteur_Motorola()
        {
            var r = Lance(MOTO + "AppelInstance @m InitCAB\nTemporisation 30\n", null, null, ETIQUETTES, "111");
            Assert.EndsWith("= STR:CAB ON\n", r.Sortie);
            // Equal, not EndsWith: after label 111 the OnScan handler arms one more read, and the
            // empty queue ends the trace there.
            Assert.Equal("Symbol : paramètres lus\nSymbol : lecteur CAMERA activé\nSymbol : lecture armée (AUTOCAPTURE)\n" +
                "Symbol : étiquette lue 111\nSymbol : lecture armée (AUTOCAPTURE)\n", r.Erreurs);
        }

        [Fact]
        public void M2_Arret_du_lecteur_Motorola()
        {
            var r = Lance(MOTO + "AppelInstance @m InitCAB\nAppelInstance @m StopCAB\nTemporisation 30\nGetProprieteInstanceNom @m Cab\n",
                null, null, ETIQUETTES, "111");
            Assert.EndsWith("= STR:CAB ON\n= NULL\n= STR:\n", r.Sortie);
            Assert.EndsWith("Symbol : lecteur CAMERA désactivé\n", r.Erreurs);
        }

        [Fact]
        public void M3_Etat_du_clavier_Motorola_lu_et_restaure()
        {
            // The Symbol keypad stub starts at 0 and keeps what SetKeybState gives, so the value
            // changes here, unlike the Lynx case.
            Assert.Equal(new[] { "= OBJET_NET", "= I4:0", "= NULL", "= I4:3" }, Lignes(MOTO +
                "AppelInstance @m GetKeybState\nAppelInstance @m SetKeybState I4:3\nAppelInstance @m GetKeybState"));
        }

        [Fact]
        public void M4_Dernier_code_lu_par_le_lecteur_Motorola()
        {
            Assert.Equal(new[] { "= OBJET_NET", "= STR:CAB ON", "= STR:222" }, Lignes(MOTO +
                "AppelInstance @m InitCAB\nTemporisation 60\nGetProprieteInstanceNom @m Cab", ETIQUETTES, "111;222"));
        }

        // ---- Les branches

        [Fact]
        public void ReadProps_valeur_vide_sautee_valeur_refusee_et_libelle_inconnu_journalises()
        {
            // TARGET_MODE is empty and skipped without a log entry. BEEPER_VOLUME -1 is refused
            // and INCONNU is unknown, so both are logged.
            string sDossier = CopieBin(Parametre("GOOD_READ_ENABLE", "1") + Parametre("TARGET_MODE", "") +
                Parametre("BEEPER_VOLUME", "-1") + Parametre("CODE39_ENABLE", "1") + Parametre("INCONNU", "3") + Parametre("EAN13_ENABLE", "1"));
            var r = Lance(LYNX + "AppelInstance @lynx InitCAB\n", sDossier);
            Assert.EndsWith("= STR:CAB ON\n", r.Sortie);
            Assert.StartsWith("Datalogic : paramètre 0x0010 = 1\nDatalogic : paramètre 0x0100 = 1\nDatalogic : paramètre 0x0510 = 1\nDatalogic : IMAGER ouvert\n", r.Erreurs);
            string sJournal = File.ReadAllText(Path.Combine(sDossier, "ErrorLog.txt"));
            // Each log line starts with a yyyy-MM-dd HH:mm:ss timestamp, so the pattern matches
            // digits rather than a fixed time.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d Impossible d'assigner le paramètre : BEEPER_VOLUME avec la valeur : -1\n" +
                @"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d Impossible d'assigner le paramètre : INCONNU avec la valeur : 3\n$", sJournal);
        }

        [Fact]
        public void ReadProps_sans_LYNX_xml_ne_pose_rien()
        {
            // Without LYNX.xml no parameter is set, so the first trace is the decoder opening.
            var r = Lance(LYNX + "AppelInstance @lynx InitCAB\n", CopieBin(null));
            Assert.EndsWith("= STR:CAB ON\n", r.Sortie);
            Assert.StartsWith("Datalogic : IMAGER ouvert\n", r.Erreurs);
        }

        [Fact]
        public void BTOn_et_BTOff_deja_allume_et_deja_eteint()
        {
            // The second BTOn and the second BTOff find the radio already in that state.
            Assert.Equal(new[] { "= OBJET_NET", "= STR:OK", "= STR:BlueTooth déjà allumé.", "= STR:OK", "= STR:BlueTooth déjà éteint." },
                Lignes("d = AlloueObjetNom BT60.dll LorsaLix BTD6000\nAppelInstance @d BTOn\nAppelInstance @d BTOn\n" +
                "AppelInstance @d BTOff\nAppelInstance @d BTOff"));
        }
    }
}
