using System.IO;
using System.Linq;
using Xunit;
using static Tests.Programme;

namespace Tests
{
    // La passerelle TALSALIA : un test par job (T1-T11), puis les règles sur lesquelles ils reposent
    public class TestsPasserelle
    {
        /// <summary>
        /// Quoted so that the full assembly name, with its spaces and commas, reaches the gateway
        /// as one token, like "b c" in T2.
        /// </summary>
        const string SYSTEM = "\"System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\"";

        [Fact]
        public void T1_Demarrage_trouve_la_VM_a_cote_du_programme()
        {
            // Run from the temp folder, so the VM is found next to the program and not in the
            // working directory. A comment line and a blank line give no output, and the exit code
            // is 0.
            var r = Lance("// rien\n\nTemporisation 1\n", null, Path.GetTempPath());
            Assert.Equal(0, r.Code);
            Assert.Equal("", r.Sortie);
            Assert.Equal(new[] { "= I4:7" }, Lignes("AppelStatique mscorlib System Math Max(System.Int32,System.Int32) I4:3 I4:7"));
        }

        [Fact]
        public void T2_Appel_statique()
        {
            // Array arguments come back after the call as "[index] = ...", with a zero-based
            // index; here [1] is the second argument.
            Assert.Equal(new[] { "= STR:a-b c", "[1] = STR[2]:a,b c" },
                Lignes("AppelStatique mscorlib System String Join(System.String,System.String[]) STR:- STR[2]:a,\"b c\""));
            // Un assemblage au nom fait de plusieurs mots, chargé par son nom depuis le dossier du programme
            string sBin = TestsAppareils.CopieBin(null);
            // Copied into the bin folder so the assembly loads by its file name from there.
            // Assert.True returns void, which is reported as "= NULL".
            File.Copy(typeof(Assert).Assembly.Location, Path.Combine(sBin, "xunit.assert.dll"));
            Assert.Equal("= NULL\n", Lance("AppelStatique xunit.assert.dll Xunit Assert True(System.Boolean) BOOL:1\n", sBin).Sortie);
        }

        [Fact]
        public void T3_Creation_par_indice_par_signature_et_par_defaut()
        {
            // FILETIME is created without a constructor, so its fields hold the default 0.
            Assert.Equal(new[] { "= OBJET_NET", "= OBJET_NET", "= STR:abc", "= OBJET_NET", "= I4:0" }, Lignes(
                "a = AlloueObjet mscorlib System.Text StringBuilder 0\n" +
                "b = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:abc\n" +
                "AppelInstance @b ToString\n" +
                "ft = AlloueObjetNom mscorlib System.Runtime.InteropServices.ComTypes FILETIME\n" +
                "GetMembreInstanceNom @ft dwLowDateTime"));
        }

        [Fact]
        public void T4_Appel_d_instance()
        {
            Assert.Equal(new[] { "= OBJET_NET", "= OBJET_NET", "= STR:ab cdéf" }, Lignes(
                "sb = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:\"ab c\"\n" +
                "AppelInstance @sb Append(System.String) STR:déf\n" +
                "AppelInstance @sb ToString"));
        }

        [Fact]
        public void T5_Membres_statiques_et_d_instance_par_indice_et_par_nom()
        {
            // Static field index 12 must reach the same field as DefaultFileMappingSize: 1234
            // written by name is read back by index, and 4321 written by index is read back by
            // name.
            Assert.Equal(new[] { "= OBJET_NET", "= OK", "= I4:5", "= OK", "= I4:6", "= OK", "= I4:1234", "= OK", "= I4:4321" }, Lignes(
                "ft = AlloueObjetNom mscorlib System.Runtime.InteropServices.ComTypes FILETIME\n" +
                "SetMembreInstanceNom @ft dwLowDateTime I4:5\n" +
                "GetMembreInstanceNom @ft dwLowDateTime\n" +
                "SetMembreInstance @ft 1 I4:6\n" +
                "GetMembreInstance @ft 1\n" +
                "SetMembreStatiqueNom " + SYSTEM + " System.Diagnostics PerformanceCounter DefaultFileMappingSize I4:1234\n" +
                "GetMembreStatique " + SYSTEM + " System.Diagnostics PerformanceCounter 12\n" +
                "SetMembreStatique " + SYSTEM + " System.Diagnostics PerformanceCounter 12 I4:4321\n" +
                "GetMembreStatiqueNom " + SYSTEM + " System.Diagnostics PerformanceCounter DefaultFileMappingSize"));
        }

        [Fact]
        public void T6_Proprietes_statiques_et_d_instance_par_indice_et_par_nom()
        {
            string sDossier = Path.GetTempPath().TrimEnd('/');
            // The current directory is set to "/" and then restored to the temp folder. The
            // trailing '/' is trimmed so the expected text matches what is read back. Index 2 is
            // Length on StringBuilder and CurrentDirectory on Environment.
            Assert.Equal(new[] { "= OBJET_NET", "= OK", "= I4:2", "= OK", "= STR:a", "= OK", "= STR:/", "= OK", "= STR:" + sDossier }, Lignes(
                "sb = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:abc\n" +
                "SetProprieteInstance @sb 2 I4:2\n" +
                "GetProprieteInstanceNom @sb Length\n" +
                "SetProprieteInstanceNom @sb Length I4:1\n" +
                "AppelInstance @sb ToString\n" +
                "SetProprieteStatiqueNom mscorlib System Environment CurrentDirectory STR:/\n" +
                "GetProprieteStatique mscorlib System Environment 2\n" +
                "SetProprieteStatique mscorlib System Environment 2 STR:" + sDossier + "\n" +
                "GetProprieteStatiqueNom mscorlib System Environment CurrentDirectory"));
        }

        [Fact]
        public void T7_Membre_ou_propriete_par_nom()
        {
            // The same command handles a field (FILETIME) and a property (StringBuilder.Length).
            Assert.Equal(new[] { "= OBJET_NET", "= OK", "= I4:8", "= OBJET_NET", "= OK", "= I4:1" }, Lignes(
                "ft = AlloueObjetNom mscorlib System.Runtime.InteropServices.ComTypes FILETIME\n" +
                "SetMembreProprieteInstance @ft dwHighDateTime I4:8\n" +
                "GetMembreProprieteInstance @ft dwHighDateTime\n" +
                "sb = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:abc\n" +
                "SetMembreProprieteInstance @sb Length I4:1\n" +
                "GetMembreProprieteInstance @sb Length"));
        }

        [Fact]
        public void T8_Liberer_copier_comparer()
        {
            // CopieObjet gives a second handle to the same object, so a and c compare as 1. Two
            // builders with equal text compare as 0. After LibereObjet only @a fails; @c still
            // reaches the object.
            Assert.Equal(new[] { "= OBJET_NET", "= OBJET_NET", "= OBJET_NET", "= I4:1", "= I4:0", "= OK",
                "Erreur InstancePasAlloue StringBuilder", "= échec", "= STR:x" }, Lignes(
                "a = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:x\n" +
                "b = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:x\n" +
                "c = CopieObjet @a\n" +
                "CompareInstance @a @c\n" +
                "CompareInstance @a @b\n" +
                "LibereObjet @a\n" +
                "AppelInstance @a ToString\n" +
                "AppelInstance @c ToString"));
        }

        [Fact]
        public void T9_Drapeaux_d_enumeration()
        {
            // Worked values: Read|Write = 3, 3^Read = 2, 3&Read = 1, ~Read = -2.
            Assert.Equal(new[] { "= OBJET_NET", "= OBJET_NET", "= OBJET_NET", "= I4:3", "= OBJET_NET", "= I4:2",
                "= OBJET_NET", "= I4:1", "= OBJET_NET", "= I4:-2" }, Lignes(
                "r = GetMembreStatiqueNom mscorlib System.IO FileAccess Read\n" +
                "w = GetMembreStatiqueNom mscorlib System.IO FileAccess Write\n" +
                "rw = OuBinaire @r @w\n" +
                "ObjectToInt @rw\n" +
                "x = OuExBinaire @rw @r\n" +
                "ObjectToInt @x\n" +
                "e = EtBinaire @rw @r\n" +
                "ObjectToInt @e\n" +
                "n = NonBinaire @r\n" +
                "ObjectToInt @n"));
        }

        [Fact]
        public void T10_Valeurs_dans_les_deux_sens()
        {
            // DATETIME is yyyyMMddHHmmssfff and DUREE is in milliseconds. For example, 1 March +
            // 129600000 ms (36 h) = 2 March 12:00. 1 March minus 28 Feb 12:00:00.500 = 129599500.
            // UI8 keeps its full maximum, and STR:xyz is passed as a char array and echoed at [0].
            // NULL to Concat gives an empty string.
            Assert.Equal(new[] { "= BOOL:1", "= UI1:200", "= UI2:65535", "= UI4:4000000000", "= UI8:18446744073709551615",
                "= I1:-5", "= I2:-300", "= I8:5000000000", "= R4:2.5", "= R8:0.5", "= DECIMAL:3.25", "= CAR:É",
                "= DATETIME:20240302120000000", "= DUREE:129599500", "= OBJET_NET", "[0] = CAR[3]:x,y,z", "= I4:2", "[0] = CAR[2]:z,q",
                "= NULL", "= STR:" }, Lignes(
                "AppelStatique mscorlib System Convert ToBoolean(System.Byte) UI1:3\n" +
                "AppelStatique mscorlib System Math Max(System.Byte,System.Byte) UI1:200 UI1:7\n" +
                "AppelStatique mscorlib System Math Max(System.UInt16,System.UInt16) UI2:65535 UI2:7\n" +
                "AppelStatique mscorlib System Math Max(System.UInt32,System.UInt32) UI4:4000000000 UI4:7\n" +
                "AppelStatique mscorlib System Math Max(System.UInt64,System.UInt64) UI8:18446744073709551615 UI8:1\n" +
                "AppelStatique mscorlib System Convert ToSByte(System.Int16) I2:-5\n" +
                "AppelStatique mscorlib System Math Min(System.Int16,System.Int16) I2:-300 I2:7\n" +
                "AppelStatique mscorlib System Math Max(System.Int64,System.Int64) I8:5000000000 I8:1\n" +
                "AppelStatique mscorlib System Convert ToSingle(System.Double) R8:2.5\n" +
                "AppelStatique mscorlib System Math Abs(System.Double) R8:-0.5\n" +
                "AppelStatique mscorlib System Decimal Add(System.Decimal,System.Decimal) DECIMAL:1.25 DECIMAL:2\n" +
                "AppelStatique mscorlib System Char ToUpper(System.Char) CAR:é\n" +
                "AppelStatique mscorlib System DateTime op_Addition(System.DateTime,System.TimeSpan) DATETIME:20240301000000000 DUREE:129600000\n" +
                "AppelStatique mscorlib System DateTime op_Subtraction(System.DateTime,System.DateTime) DATETIME:20240301000000000 DATETIME:20240228120000500\n" +
                "s = AlloueObjetNom mscorlib System String (System.Char[]) STR:xyz\n" +
                "AppelInstance @s IndexOfAny(System.Char[]) STR:zq\n" +
                "AppelStatique mscorlib System Convert ChangeType(System.Object,System.TypeCode) NULL I4:0\n" +
                "AppelStatique mscorlib System String Concat(System.String,System.String) NULL NULL"));
        }

        [Fact]
        public void T11_Type_inconnu_signale()
        {
            // An unknown type gives an error line followed by "= échec".
            Assert.Equal(new[] { "Erreur TypeInconnu mscorlib System Inconnu", "= échec" },
                Lignes("AppelStatique mscorlib System Inconnu Rien"));
        }

        // ---- Les règles

        [Fact]
        public void Surcharge_choisie_par_le_cout_de_conversion_ou_le_nom_sans_casse()
        {
            // Without a signature the overload with the lowest conversion cost wins. I4,I4 picks
            // Int32 Max, and I4,I8 widens to Int64. Method names ignore case. I4:16 widens to
            // Double, so Sqrt gives 4. For R8:65 the integer overload is picked, and the call then
            // fails because the double is not converted.
            Assert.Equal(new[] { "= I4:7", "= I8:7", "= I4:9", "= R8:4", "= BOOL:1", "= STR:a-b", "[1] = OBJET_NET[2]:a,b",
                "Erreur Exception System.ArgumentException: Object of type 'System.Double' cannot be converted to type 'System.Int32'.", "= échec" }, Lignes(
                "AppelStatique mscorlib System Math Max I4:3 I4:7\n" +
                "AppelStatique mscorlib System Math Max I4:3 I8:7\n" +
                "AppelStatique mscorlib System Math max(System.Int32,System.Int32) I4:3 I4:9\n" +
                "AppelStatique mscorlib System Math Sqrt(System.Double) I4:16\n" +
                "AppelStatique mscorlib System String IsNullOrEmpty NULL\n" +
                "AppelStatique mscorlib System String Join STR:- STR[2]:a,b\n" +
                // Un réel n'est pas converti en caractère : la surcharge entière est choisie
                "AppelStatique mscorlib System.Globalization CharUnicodeInfo GetUnicodeCategory R8:65"));
        }

        [Fact]
        public void Parametres_ref_et_tableaux_reecrits()
        {
            // A ref parameter's new value is reported like an array, at index [1]. GetBytes writes
            // "AB" at offset 1 of the buffer, and the buffer is reported at [3].
            Assert.Equal(new[] { "= BOOL:1", "[1] = I4:42", "= OBJET_NET", "= I4:2", "[3] = UI1[3]:0,65,66" }, Lignes(
                "AppelStatique mscorlib System Int32 TryParse(System.String,System.Int32&) STR:42 I4:0\n" +
                "enc = GetProprieteStatiqueNom mscorlib System.Text Encoding ASCII\n" +
                "AppelInstance @enc GetBytes(System.String,System.Int32,System.Int32,System.Byte[],System.Int32) STR:AB I4:0 I4:2 UI1[3]:0,0,0 I4:1"));
        }

        [Fact]
        public void Tableaux_a_plusieurs_dimensions_et_imbriques()
        {
            // A multi-dimensional array is printed with its bounds and its elements flattened in
            // order. A zero-length dimension prints nothing after the colon. A jagged Int32[][]
            // prints ARR with NULL for each inner array.
            Assert.Equal(new[] { "= OBJET_NET", "= I4[2,3]:0,0,0,0,0,0", "= I4[2,0]:", "= OBJET_NET", "= ARR[2]:NULL,NULL", "= STR:AQID", "[0] = UI1[3]:1,2,3" }, Lignes(
                "t = AppelStatique mscorlib System Type GetType(System.String) STR:System.Int32\n" +
                "AppelStatique mscorlib System Array CreateInstance(System.Type,System.Int32,System.Int32) @t I4:2 I4:3\n" +
                "AppelStatique mscorlib System Array CreateInstance(System.Type,System.Int32,System.Int32) @t I4:2 I4:0\n" +
                "tt = AppelStatique mscorlib System Type GetType(System.String) STR:System.Int32[]\n" +
                "AppelStatique mscorlib System Array CreateInstance(System.Type,System.Int32) @tt I4:2\n" +
                "AppelStatique mscorlib System Convert ToBase64String(System.Byte[]) UI1[3]:1,2,3"));
        }

        [Fact]
        public void Reels_et_decimaux_en_texte_avec_le_point_quelle_que_soit_la_culture()
        {
            // LANG is set to a culture that uses a decimal comma, yet reals and decimals still use
            // the point. For example, Round(2.345, 1) = 2.3.
            Assert.Equal(new[] { "= R8:2.3", "= DECIMAL:3.75", "= R4:0.25" }, Lignes(
                "AppelStatique mscorlib System Math Round(System.Double,System.Int32) R8:2.345 I4:1\n" +
                "AppelStatique mscorlib System Decimal Add(System.Decimal,System.Decimal) DECIMAL:1.5 DECIMAL:2.25\n" +
                "AppelStatique mscorlib System Math Abs(System.Single) R4:-0.25", "LANG", "fr_FR.UTF-8"));
        }

        [Fact]
        public void Drapeaux_de_types_differents_refuses()
        {
            // Only the failure of OR-ing FileAccess with SpecialFolder is asserted; the exception
            // line itself is dropped. An enum created without arguments holds 0.
            Assert.Equal(new[] { "= OBJET_NET", "= OBJET_NET", "= échec", "= OBJET_NET", "= I4:0" }, Lignes(
                "r = GetMembreStatiqueNom mscorlib System.IO FileAccess Read\n" +
                "d = GetMembreStatiqueNom mscorlib System Environment.SpecialFolder Desktop\n" +
                "OuBinaire @r @d\n" +
                "e = AlloueObjetNom mscorlib System.IO FileAccess\n" +
                "ObjectToInt @e").Where(l => !l.StartsWith("Erreur Exception")).ToArray());
        }

        [Fact]
        public void Chaque_erreur_signalee_a_la_VM()
        {
            // Every error line is followed by "= échec", except an unknown parameter type. That
            // case is reported, but the call still runs and returns 1. An exception thrown inside
            // the target is printed with its inner exception on one line.
            Assert.Equal(new[] {
                "Erreur MethodeInconnue Math Rien(System.Int32)", "= échec",
                "Erreur LectureMembrePropriete Math Rien", "= échec",
                "Erreur EcritureMembrePropriete Math Rien", "= échec",
                "Erreur AccesMembre 999", "= échec",
                "Erreur AccesPropriete 999", "= échec",
                "Erreur LectureMembrePropriete StringBuilder Rien", "= échec",
                "Erreur TypeInconnu_Nom System.Inconnu", "= I4:1",
                "Erreur Exception System.Reflection.TargetInvocationException: Exception has been thrown by the target of an invocation. ---> System.FormatException: Input string was not in a correct format.", "= échec" },
                Lignes(
                "AppelStatique mscorlib System Math Rien(System.Int32) I4:1\n" +
                "GetMembreStatiqueNom mscorlib System Math Rien\n" +
                "SetProprieteStatiqueNom mscorlib System Math Rien I4:1\n" +
                "GetMembreStatique mscorlib System Math 999\n" +
                "GetProprieteStatique mscorlib System Math 999\n" +
                "sb = AlloueObjetNom mscorlib System.Text StringBuilder\n" +
                "GetMembreProprieteInstance @sb Rien\n" +
                "AppelStatique mscorlib System Math Abs(System.Inconnu) I4:1\n" +
                "AppelStatique mscorlib System Int32 Parse(System.String) STR:abc").Where(l => l != "= OBJET_NET").ToArray());
        }
    }
}
