// %W%  %G%
// ----------------------------------------------------------------------------
using System;
using System.Runtime.InteropServices;
// ----------------------------------------------------------------------------
namespace WL
{
// ----------------------------------------------------------------------------
// Gère les objets liés à une opération .NET
// ----------------------------------------------------------------------------
    class CWDDotNetOperation
    {
// Attributs
        private CWDDotNetOperationInfo m_clInfoOperationDotNet;
// Accesseurs
        public int nNbParametre
        {
            // Read through the stored operation info on every access, so it reports whatever that
            // object holds at the time; with a null info object this getter throws
            // NullReferenceException.
            get {return m_clInfoOperationDotNet.NbParametre;}
        }
// Constructeur
        public CWDDotNetOperation(CWDDotNetOperationInfo clInfoOperationDotNet)
        {
            // Every method below passes this same reference to CWDAccesVM, so one instance serves
            // one operation; the constructor keeps the reference without checking it.
            m_clInfoOperationDotNet = clInfoOperationDotNet;
        }
// Méthodes publiques
        // PileDotNet
        public int ConvertitPile(int nIndice, int nTypeWL)
        {
            // The index and the WL type code go to the VM unchanged, and its integer result is
            // returned as is, with no interpretation here.
            return CWDAccesVM.ConvertitPileDotNet(m_clInfoOperationDotNet, nIndice, nTypeWL);
        }
        // TableauDotNet
        public IntPtr CreeTableau(Array clTableau, int nTypeWL)
        {
            // The descriptor carries only shape and element type; no element value is sent, and
            // the returned pointer is what the GetTab_ and SetTab_ accessors take to reach single
            // elements.
            CWDTableau clTabDotNet = new CWDTableau();
            clTabDotNet.NbDimension = clTableau.Rank;
            // Length is the total element count across all dimensions, e.g. 6 for a 2 by 3 array.
            clTabDotNet.NbElement = clTableau.Length;
            // Each size is upper bound minus lower bound plus one, so arrays with non-zero lower
            // bounds still report their count: bounds 1 to 5 give 5 - 1 + 1 = 5. The descriptor
            // has slots Dimension0 to Dimension9, so only the first ten ranks get a size.
            if (clTableau.Rank > 0)
                clTabDotNet.Dimension0 = clTableau.GetUpperBound(0) - clTableau.GetLowerBound(0) + 1;
            if (clTableau.Rank > 1)
                clTabDotNet.Dimension1 = clTableau.GetUpperBound(1) - clTableau.GetLowerBound(1) + 1;
            if (clTableau.Rank > 2)
                clTabDotNet.Dimension2 = clTableau.GetUpperBound(2) - clTableau.GetLowerBound(2) + 1;
            if (clTableau.Rank > 3)
                clTabDotNet.Dimension3 = clTableau.GetUpperBound(3) - clTableau.GetLowerBound(3) + 1;
            if (clTableau.Rank > 4)
                clTabDotNet.Dimension4 = clTableau.GetUpperBound(4) - clTableau.GetLowerBound(4) + 1;
            if (clTableau.Rank > 5)
                clTabDotNet.Dimension5 = clTableau.GetUpperBound(5) - clTableau.GetLowerBound(5) + 1;
            if (clTableau.Rank > 6)
                clTabDotNet.Dimension6 = clTableau.GetUpperBound(6) - clTableau.GetLowerBound(6) + 1;
            if (clTableau.Rank > 7)
                clTabDotNet.Dimension7 = clTableau.GetUpperBound(7) - clTableau.GetLowerBound(7) + 1;
            if (clTableau.Rank > 8)
                clTabDotNet.Dimension8 = clTableau.GetUpperBound(8) - clTableau.GetLowerBound(8) + 1;
            if (clTableau.Rank > 9)
                clTabDotNet.Dimension9 = clTableau.GetUpperBound(9) - clTableau.GetLowerBound(9) + 1;
            // The element type is the WL type code supplied by the caller, not one derived from
            // clTableau's own element type; nothing here checks that the two agree.
            clTabDotNet.TypeElement = nTypeWL;
            // The VM builds its array from the descriptor and the pointer it returns is passed
            // back unchanged, including a zero value.
            return CWDAccesVM.TabDotNet_GetTab(m_clInfoOperationDotNet, clTabDotNet);
        }
        public int[] GetInfoTableau(IntPtr pTableau, out int nTypeWL)
        {
            // A blank descriptor is handed to the VM for pTableau, and every field read below
            // comes from that call.
            CWDTableau clTabDotNet = new CWDTableau();
            CWDAccesVM.TabDotNet_GetInfo(m_clInfoOperationDotNet, pTableau, clTabDotNet);
            // The result has one entry per dimension, so NbDimension 0 gives an empty array;
            // entries are copied in order from Dimension0, at most ten are filled because only ten
            // slots exist, and any further entries stay 0.
            int[] tabTaille = new int[clTabDotNet.NbDimension];
            if (clTabDotNet.NbDimension > 0)
                tabTaille[0] = clTabDotNet.Dimension0;
            if (clTabDotNet.NbDimension > 1)
                tabTaille[1] = clTabDotNet.Dimension1;
            if (clTabDotNet.NbDimension > 2)
                tabTaille[2] = clTabDotNet.Dimension2;
            if (clTabDotNet.NbDimension > 3)
                tabTaille[3] = clTabDotNet.Dimension3;
            if (clTabDotNet.NbDimension > 4)
                tabTaille[4] = clTabDotNet.Dimension4;
            if (clTabDotNet.NbDimension > 5)
                tabTaille[5] = clTabDotNet.Dimension5;
            if (clTabDotNet.NbDimension > 6)
                tabTaille[6] = clTabDotNet.Dimension6;
            if (clTabDotNet.NbDimension > 7)
                tabTaille[7] = clTabDotNet.Dimension7;
            if (clTabDotNet.NbDimension > 8)
                tabTaille[8] = clTabDotNet.Dimension8;
            if (clTabDotNet.NbDimension > 9)
                tabTaille[9] = clTabDotNet.Dimension9;
            // The element WL type code comes back through the out parameter so the caller can pick
            // the matching GetTab_ accessor.
            nTypeWL = clTabDotNet.TypeElement;
            return tabTaille;
        }
        // PileDotNet
        public IntPtr GetPile_ARR(int nIndice)
        {
            // Returns the raw pointer of the array held at that stack index, the form taken by
            // GetInfoTableau and the GetTab_ and SetTab_ methods.
            return CWDAccesVM.PileDotNet_GetARR(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_ARR(int nIndice, IntPtr pTableau)
        {
            // Every setter follows this pattern: the VM's integer status becomes true when nonzero
            // and false when zero.
            return (CWDAccesVM.PileDotNet_SetARR(m_clInfoOperationDotNet, nIndice, pTableau) != 0);
        }
        public bool GetPile_BOOL(int nIndice)
        {
            // The VM reports booleans as integers; any nonzero value reads as true.
            return (CWDAccesVM.PileDotNet_GetBOOL(m_clInfoOperationDotNet, nIndice) != 0);
        }
        public bool SetPile_BOOL(int nIndice, bool Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetBOOL(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public bool GetTab_BOOL(IntPtr pTableau, int AccesTableauWL)
        {
            // AccesTableauWL is passed through untouched as the element selector; this class never
            // computes or checks it.
            return (CWDAccesVM.TabDotNet_GetBOOL(m_clInfoOperationDotNet, pTableau, AccesTableauWL) != 0);
        }
        public bool SetTab_BOOL(IntPtr pTableau, int AccesTableauWL, bool Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetBOOL(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public byte GetPile_UI1(int nIndice)
        {
            return CWDAccesVM.PileDotNet_GetUI1(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_UI1(int nIndice, byte Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetUI1(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public byte GetTab_UI1(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetUI1(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_UI1(IntPtr pTableau, int AccesTableauWL, byte Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetUI1(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public ushort GetPile_UI2(int nIndice)
        {
            return CWDAccesVM.PileDotNet_GetUI2(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_UI2(int nIndice, ushort Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetUI2(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public ushort GetTab_UI2(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetUI2(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_UI2(IntPtr pTableau, int AccesTableauWL, ushort Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetUI2(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public uint GetPile_UI4(int nIndice)
        {
            return CWDAccesVM.PileDotNet_GetUI4(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_UI4(int nIndice, uint Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetUI4(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public uint GetTab_UI4(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetUI4(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_UI4(IntPtr pTableau, int AccesTableauWL, uint Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetUI4(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public ulong GetPile_UI8(int nIndice)
        {
            // 64-bit integers cross the boundary as BSTR text in decimal rather than as numbers;
            // the pointer is read as a BSTR and then parsed.
            IntPtr pString = CWDAccesVM.PileDotNet_GetUI8(m_clInfoOperationDotNet, nIndice);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            // UInt64.Parse uses the current culture, and unlike the floating-point readers nothing
            // catches its errors, so malformed or out-of-range text raises FormatException or
            // OverflowException to the caller.
            return UInt64.Parse(sTmp);
        }
        public bool SetPile_UI8(int nIndice, ulong Valeur)
        {
            // ToString gives plain digits for a ulong, e.g. 18446744073709551615 stays the same 20
            // characters, and that text is copied into a new BSTR for the VM.
            string sTmp = Valeur.ToString();
            return (CWDAccesVM.PileDotNet_SetUI8(m_clInfoOperationDotNet, nIndice, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public ulong GetTab_UI8(IntPtr pTableau, int AccesTableauWL)
        {
            // Same text transport as GetPile_UI8, applied to one array element.
            IntPtr pString = CWDAccesVM.TabDotNet_GetUI8(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return UInt64.Parse(sTmp);
        }
        public bool SetTab_UI8(IntPtr pTableau, int AccesTableauWL, ulong Valeur)
        {
            string sTmp = Valeur.ToString();
            return (CWDAccesVM.TabDotNet_SetUI8(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public sbyte GetPile_I1(int nIndice)
        {
            return CWDAccesVM.PileDotNet_GetI1(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_I1(int nIndice, sbyte Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetI1(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public sbyte GetTab_I1(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetI1(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_I1(IntPtr pTableau, int AccesTableauWL, sbyte Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetI1(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public short GetPile_I2(int nIndice)
        {
            return CWDAccesVM.PileDotNet_GetI2(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_I2(int nIndice, short Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetI2(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public short GetTab_I2(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetI2(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_I2(IntPtr pTableau, int AccesTableauWL, short Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetI2(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public int GetPile_I4(int nIndice)
        {
            return CWDAccesVM.PileDotNet_GetI4(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_I4(int nIndice, int Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetI4(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public int GetTab_I4(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetI4(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_I4(IntPtr pTableau, int AccesTableauWL, int Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetI4(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public long GetPile_I8(int nIndice)
        {
            // Signed 64-bit values use the same BSTR text exchange; Int64.Parse accepts a leading
            // minus sign, e.g. "-42" gives -42, and its exceptions are not caught.
            IntPtr pString = CWDAccesVM.PileDotNet_GetI8(m_clInfoOperationDotNet, nIndice);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return Int64.Parse(sTmp);
        }
        public bool SetPile_I8(int nIndice, long Valeur)
        {
            // The value is written as decimal text, the reverse of GetPile_I8.
            string sTmp = Valeur.ToString();
            return (CWDAccesVM.PileDotNet_SetI8(m_clInfoOperationDotNet, nIndice, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public long GetTab_I8(IntPtr pTableau, int AccesTableauWL)
        {
            // Same text transport as GetPile_I8 for an array element, with parse errors
            // propagating.
            IntPtr pString = CWDAccesVM.TabDotNet_GetI8(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return Int64.Parse(sTmp);
        }
        public bool SetTab_I8(IntPtr pTableau, int AccesTableauWL, long Valeur)
        {
            string sTmp = Valeur.ToString();
            return (CWDAccesVM.TabDotNet_SetI8(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Marshal.StringToBSTR(sTmp)) != 0);
        }
        private static float __s_STR_R4(string s)
        {
            // The result defaults to 0 and stays 0 when parsing fails, so a malformed string and a
            // real zero look the same to the caller.
            float fResultat = 0;
            // The code treats '.' as the decimal point of the VM text; swapping it for the current
            // culture's separator lets float.Parse accept it, e.g. "3.5" becomes "3,5" where the
            // separator is a comma and parses to 3.5.
            string sSepD = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            // Any exception, including NullReferenceException from Replace on a null string, is
            // swallowed, so the method always returns a float.
            try
            {
                fResultat = float.Parse(s.Replace(".", sSepD));
            }
            catch (Exception)
            {
            }
            return fResultat;
        }
        private static string __s_R4_STR(float Valeur)
        {
            // ToString uses the current culture, so its separator is swapped back to '.' before
            // the text goes out: 3.5 formats as "3,5" under a comma culture and leaves as "3.5";
            // exponent forms such as "1E+20" pass through unchanged.
            string sResultat = Valeur.ToString();
            string sSepD = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return sResultat.Replace(sSepD, ".");
        }
        public float GetPile_R4(int nIndice)
        {
            // Single-precision values travel as BSTR text too; conversion goes through __s_STR_R4,
            // so a bad value yields 0 instead of an exception.
            IntPtr pString = CWDAccesVM.PileDotNet_GetR4(m_clInfoOperationDotNet, nIndice);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return __s_STR_R4(sTmp);
        }
        public bool SetPile_R4(int nIndice, float Valeur)
        {
            // Converted with __s_R4_STR so the VM receives '.' as the decimal point whatever the
            // thread culture.
            string sTmp = __s_R4_STR(Valeur);
            return (CWDAccesVM.PileDotNet_SetR4(m_clInfoOperationDotNet, nIndice, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public float GetTab_R4(IntPtr pTableau, int AccesTableauWL)
        {
            // Same text transport and silent fallback to 0 as GetPile_R4, for an array element.
            IntPtr pString = CWDAccesVM.TabDotNet_GetR4(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return __s_STR_R4(sTmp);
        }
        public bool SetTab_R4(IntPtr pTableau, int AccesTableauWL, float Valeur)
        {
            string sTmp = __s_R4_STR(Valeur);
            return (CWDAccesVM.TabDotNet_SetR4(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Marshal.StringToBSTR(sTmp)) != 0);
        }
        private static double __s_STR_R8(string s)
        {
            // Defaults to 0 and stays 0 on any parse failure, as in __s_STR_R4.
            double dResultat = 0;
            string sSepD = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            try
            {
                // The '.' from the VM text is replaced by the culture separator before
                // Double.Parse, e.g. "2.25" becomes "2,25" under a comma culture and parses to
                // 2.25.
                dResultat = Double.Parse(s.Replace(".",sSepD));
            }
            catch (Exception)
            {
            }
            return dResultat;
        }
        private static string __s_R8_STR(double Valeur)
        {
            // Formatted in the current culture, then the culture separator is turned into '.',
            // mirroring __s_STR_R8.
            string sResultat = Valeur.ToString();
            string sSepD = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return sResultat.Replace(sSepD, ".");
        }
        public double GetPile_R8(int nIndice)
        {
            // Double values are read as BSTR text and converted by __s_STR_R8, so unparsable text
            // gives 0.
            IntPtr pString = CWDAccesVM.PileDotNet_GetR8(m_clInfoOperationDotNet, nIndice);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return __s_STR_R8(sTmp);
        }
        public bool SetPile_R8(int nIndice, double Valeur)
        {
            // Sent as text built by __s_R8_STR, with '.' as the decimal point.
            string sTmp = __s_R8_STR(Valeur);
            return (CWDAccesVM.PileDotNet_SetR8(m_clInfoOperationDotNet, nIndice, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public double GetTab_R8(IntPtr pTableau, int AccesTableauWL)
        {
            IntPtr pString = CWDAccesVM.TabDotNet_GetR8(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return __s_STR_R8(sTmp);
        }
        public bool SetTab_R8(IntPtr pTableau, int AccesTableauWL, double Valeur)
        {
            string sTmp = __s_R8_STR(Valeur);
            return (CWDAccesVM.TabDotNet_SetR8(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Marshal.StringToBSTR(sTmp)) != 0);
        }
        private static Decimal __s_STR_DECIMAL(string s)
        {
            // Defaults to zero; parse failures are swallowed as in the float helpers, so
            // unparsable text gives 0m.
            Decimal dResultat = new Decimal(0);
            string sSepD = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            try
            {
                dResultat = Decimal.Parse(s.Replace(".",sSepD));
            }
            catch (Exception)
            {
            }
            return dResultat;
        }
        private static string __s_DECIMAL_STR(Decimal Valeur)
        {
            // Decimal ToString keeps the value's scale, so trailing zeros survive: 1.50m becomes
            // "1,50" under a comma culture and "1.50" after the swap.
            string sResultat = Valeur.ToString();
            string sSepD = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            return sResultat.Replace(sSepD, ".");
        }
        public Decimal GetPile_DECIMAL(int nIndice)
        {
            // Decimal values travel as BSTR text, converted by __s_STR_DECIMAL.
            IntPtr pString = CWDAccesVM.PileDotNet_GetDECIMAL(m_clInfoOperationDotNet, nIndice);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return __s_STR_DECIMAL(sTmp);
        }
        public bool SetPile_DECIMAL(int nIndice, Decimal Valeur)
        {
            string sTmp = __s_DECIMAL_STR(Valeur);
            return (CWDAccesVM.PileDotNet_SetDECIMAL(m_clInfoOperationDotNet, nIndice, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public Decimal GetTab_DECIMAL(IntPtr pTableau, int AccesTableauWL)
        {
            IntPtr pString = CWDAccesVM.TabDotNet_GetDECIMAL(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            string sTmp = Marshal.PtrToStringBSTR(pString);
            return __s_STR_DECIMAL(sTmp);
        }
        public bool SetTab_DECIMAL(IntPtr pTableau, int AccesTableauWL, Decimal Valeur)
        {
            string sTmp = __s_DECIMAL_STR(Valeur);
            return (CWDAccesVM.TabDotNet_SetDECIMAL(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Marshal.StringToBSTR(sTmp)) != 0);
        }
        public IntPtr GetPile_UIX(int nIndice)
        {
            // Pointer-sized values pass directly as IntPtr with no text conversion.
            return CWDAccesVM.PileDotNet_GetUIX(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_UIX(int nIndice, IntPtr Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetUIX(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public IntPtr GetTab_UIX(IntPtr pTableau, int AccesTableauWL)
        {
            return CWDAccesVM.TabDotNet_GetUIX(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_UIX(IntPtr pTableau, int AccesTableauWL, IntPtr Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetUIX(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public string GetPile_STR(int nIndice)
        {
            // Strings arrive as a BSTR pointer and are copied into a managed string.
            IntPtr pString = CWDAccesVM.PileDotNet_GetSTR(m_clInfoOperationDotNet, nIndice);
            return Marshal.PtrToStringBSTR(pString);
        }
        public bool SetPile_STR(int nIndice, string Valeur)
        {
            // The managed string is copied into a newly allocated BSTR whose pointer is handed to
            // the VM.
            return (CWDAccesVM.PileDotNet_SetSTR(m_clInfoOperationDotNet, nIndice, Marshal.StringToBSTR(Valeur)) != 0);
        }
        public string GetTab_STR(IntPtr pTableau, int AccesTableauWL)
        {
            IntPtr pString = CWDAccesVM.TabDotNet_GetSTR(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            return Marshal.PtrToStringBSTR(pString);
        }
        public bool SetTab_STR(IntPtr pTableau, int AccesTableauWL, string Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetSTR(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Marshal.StringToBSTR(Valeur)) != 0);
        }
        public char GetPile_CAR(int nIndice)
        {
            // The VM's numeric result is cast to a UTF-16 char.
            return (char)CWDAccesVM.PileDotNet_GetCAR(m_clInfoOperationDotNet, nIndice);
        }
        public bool SetPile_CAR(int nIndice, char Valeur)
        {
            return (CWDAccesVM.PileDotNet_SetCAR(m_clInfoOperationDotNet, nIndice, Valeur) != 0);
        }
        public char GetTab_CAR(IntPtr pTableau, int AccesTableauWL)
        {
            return (char)CWDAccesVM.TabDotNet_GetCAR(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
        }
        public bool SetTab_CAR(IntPtr pTableau, int AccesTableauWL, char Valeur)
        {
            return (CWDAccesVM.TabDotNet_SetCAR(m_clInfoOperationDotNet, pTableau, AccesTableauWL, Valeur) != 0);
        }
        public DateTime GetPile_DATETIME(int nIndice)
        {
            // An empty CWDDateTime is filled by the VM and its fields go to the DateTime
            // constructor, which throws ArgumentOutOfRangeException for invalid components such as
            // month 0 or April 31; the result has Kind Unspecified.
            CWDDateTime clDateTime = new CWDDateTime();
            CWDAccesVM.PileDotNet_GetDATETIME(m_clInfoOperationDotNet, nIndice, clDateTime);
            return new DateTime(clDateTime.Annee, clDateTime.Mois, clDateTime.Jour, clDateTime.Heure, clDateTime.Minute, clDateTime.Seconde, clDateTime.Milli);
        }
        public bool SetPile_DATETIME(int nIndice, DateTime Valeur)
        {
            CWDDateTime clDateTime = new CWDDateTime();
            // Only components down to the millisecond are sent, so finer ticks are dropped:
            // 12:30:45.1239 goes out with Milli 123. The DateTimeKind is not sent either.
            clDateTime.Annee = Valeur.Year;
            clDateTime.Mois = Valeur.Month;
            clDateTime.Jour = Valeur.Day;
            clDateTime.Heure = Valeur.Hour;
            clDateTime.Minute = Valeur.Minute;
            clDateTime.Seconde = Valeur.Second;
            clDateTime.Milli = Valeur.Millisecond;
            return (CWDAccesVM.PileDotNet_SetDATETIME(m_clInfoOperationDotNet, nIndice, clDateTime) != 0);
        }
        public DateTime GetTab_DATETIME(IntPtr pTableau, int AccesTableauWL)
        {
            // Same descriptor exchange as GetPile_DATETIME, for an array element.
            CWDDateTime clDateTime = new CWDDateTime();
            CWDAccesVM.TabDotNet_GetDATETIME(m_clInfoOperationDotNet, pTableau, AccesTableauWL, clDateTime);
            return new DateTime(clDateTime.Annee, clDateTime.Mois, clDateTime.Jour, clDateTime.Heure, clDateTime.Minute, clDateTime.Seconde, clDateTime.Milli);
        }
        public bool SetTab_DATETIME(IntPtr pTableau, int AccesTableauWL, DateTime Valeur)
        {
            CWDDateTime clDateTime = new CWDDateTime();
            // Same millisecond truncation as SetPile_DATETIME.
            clDateTime.Annee = Valeur.Year;
            clDateTime.Mois = Valeur.Month;
            clDateTime.Jour = Valeur.Day;
            clDateTime.Heure = Valeur.Hour;
            clDateTime.Minute = Valeur.Minute;
            clDateTime.Seconde = Valeur.Second;
            clDateTime.Milli = Valeur.Millisecond;
            return (CWDAccesVM.TabDotNet_SetDATETIME(m_clInfoOperationDotNet, pTableau, AccesTableauWL, clDateTime) != 0);
        }
        public TimeSpan GetPile_DUREE(int nIndice)
        {
            // The VM fills CWDDuree, and the TimeSpan constructor normalises out-of-range parts,
            // e.g. Heure 25 yields 1 day 1 hour; a total beyond TimeSpan's range throws
            // ArgumentOutOfRangeException.
            CWDDuree clDuree = new CWDDuree();
            CWDAccesVM.PileDotNet_GetDUREE(m_clInfoOperationDotNet, nIndice, clDuree);
            return new TimeSpan(clDuree.Jour, clDuree.Heure, clDuree.Minute, clDuree.Seconde, clDuree.Milli);
        }
        public bool SetPile_DUREE(int nIndice, TimeSpan Valeur)
        {
            CWDDuree clDuree = new CWDDuree();
            // These are the span's components, each carrying the sign of a negative span: -1.5
            // hours sends Heure -1 and Minute -30. Ticks below a millisecond are dropped.
            clDuree.Jour = Valeur.Days;
            clDuree.Heure = Valeur.Hours;
            clDuree.Minute = Valeur.Minutes;
            clDuree.Seconde = Valeur.Seconds;
            clDuree.Milli = Valeur.Milliseconds;
            return (CWDAccesVM.PileDotNet_SetDUREE(m_clInfoOperationDotNet, nIndice, clDuree) != 0);
        }
        public TimeSpan GetTab_DUREE(IntPtr pTableau, int AccesTableauWL)
        {
            // Same normalisation as GetPile_DUREE, for an array element.
            CWDDuree clDuree = new CWDDuree();
            CWDAccesVM.TabDotNet_GetDUREE(m_clInfoOperationDotNet, pTableau, AccesTableauWL, clDuree);
            return new TimeSpan(clDuree.Jour, clDuree.Heure, clDuree.Minute, clDuree.Seconde, clDuree.Milli);
        }
        public bool SetTab_DUREE(IntPtr pTableau, int AccesTableauWL, TimeSpan Valeur)
        {
            CWDDuree clDuree = new CWDDuree();
            clDuree.Jour = Valeur.Days;
            clDuree.Heure = Valeur.Hours;
            clDuree.Minute = Valeur.Minutes;
            clDuree.Seconde = Valeur.Seconds;
            clDuree.Milli = Valeur.Milliseconds;
            return (CWDAccesVM.TabDotNet_SetDUREE(m_clInfoOperationDotNet, pTableau, AccesTableauWL, clDuree) != 0);
        }
        public object GetPile_OBJET_NET(int nIndice)
        {
            // The VM returns an opaque pointer that clGetInstanceForPointer maps back to its
            // wrapper object.
            IntPtr pObjetDotNet = CWDAccesVM.PileDotNet_GetOBJET_NET(m_clInfoOperationDotNet, nIndice);
            CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pObjetDotNet);
            // When the lookup yields no wrapper the .NET value is null; otherwise the wrapped
            // object is returned.
            if (clInstance == null)
                return null;
            return clInstance.clObjet;
        }
        public bool SetPile_OBJET_NET(int nIndice, object clObjet)
        {
            // A null object is not wrapped; it is written as a zero pointer through SetPile_NULL.
            if (clObjet == null)
                return SetPile_NULL(nIndice);
            // Each call wraps the object in a new CWDDotNetInstance, even if the same object was
            // stored before, and the VM receives that wrapper's pointer.
            CWDDotNetInstance clInstance = new CWDDotNetInstance(clObjet);
            return (CWDAccesVM.PileDotNet_SetOBJET_NET(m_clInfoOperationDotNet, nIndice, clInstance.pGetPointerForThis()) != 0);
        }
        public bool SetPile_NULL(int nIndice)
        {
            // A zero pointer stands for a null .NET object in the stack slot.
            return (CWDAccesVM.PileDotNet_SetOBJET_NET(m_clInfoOperationDotNet, nIndice, IntPtr.Zero) != 0);
        }
        // TableauDotNet
        public object GetTab_OBJET_NET(IntPtr pTableau, int AccesTableauWL)
        {
            // Same pointer-to-wrapper lookup as GetPile_OBJET_NET, for an array element.
            IntPtr pObjetDotNet = CWDAccesVM.TabDotNet_GetOBJET_NET(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pObjetDotNet);
            if (clInstance == null)
                return null;
            return clInstance.clObjet;
        }
        public bool SetTab_OBJET_NET(IntPtr pTableau, int AccesTableauWL, object clObjet)
        {
            // Unlike SetPile_OBJET_NET there is no null test here, so a null clObjet is wrapped
            // like any other value; SetTab_NULL is the method that writes a zero pointer.
            CWDDotNetInstance clInstance = new CWDDotNetInstance(clObjet);
            return (CWDAccesVM.TabDotNet_SetOBJET_NET(m_clInfoOperationDotNet, pTableau, AccesTableauWL, clInstance.pGetPointerForThis()) != 0);
        }
        public bool SetTab_NULL(IntPtr pTableau, int AccesTableauWL)
        {
            return (CWDAccesVM.TabDotNet_SetOBJET_NET(m_clInfoOperationDotNet, pTableau, AccesTableauWL, IntPtr.Zero) != 0);
        }
        public object GetTab_ARR(IntPtr pTableau, int AccesTableauWL, Type clTypeElement)
        {
            // A zero sub-array pointer yields null without any conversion attempt.
            IntPtr pSousTableau = CWDAccesVM.TabDotNet_GetARR(m_clInfoOperationDotNet, pTableau, AccesTableauWL);
            if (pSousTableau != IntPtr.Zero)
            {
                object clSTableau = null;
                // The conversion is given this instance as its operation and the expected element
                // type; when it returns false the method returns null, the same as for a missing
                // sub-array.
                if (CWDDotNetType.bWLArray2NetArray(pSousTableau, ref clSTableau, clTypeElement, this))
                {
                    return clSTableau;
                }
            }
            return null;
        }
        public bool SetTab_ARR(IntPtr pTableau, int AccesTableauWL, IntPtr pSousTableau)
        {
            // Stores a sub-array pointer, such as one returned by CreeTableau, into an element; no
            // conversion happens here.
            return (CWDAccesVM.TabDotNet_SetARR(m_clInfoOperationDotNet, pTableau, AccesTableauWL, pSousTableau) != 0);
        }
        // DotNet
        public void ErreurTypeInconnu(CWDDotNetClasse clClasse)
        {
            // Each error method reports to the VM against the stored operation; this overload
            // passes the class's Info rather than a name.
            CWDAccesVM.ErreurDotNet_TypeInconnu(m_clInfoOperationDotNet, clClasse.Info);
        }
        public void ErreurTypeInconnu(string sType)
        {
            CWDAccesVM.ErreurDotNet_TypeInconnu_Nom(m_clInfoOperationDotNet, sType);
        }
        public void ErreurAccesMembre(int nMembre)
        {
            // Errors identified by a member or property index use their own VM entry points,
            // unlike the name-based overloads further down.
            CWDAccesVM.ErreurDotNet_AccesMembre(m_clInfoOperationDotNet, nMembre);
        }
        public void ErreurAccesPropriete(int nPropriete)
        {
            CWDAccesVM.ErreurDotNet_AccesPropriete(m_clInfoOperationDotNet, nPropriete);
        }
        public void ErreurAllocation(CWDDotNetType clType)
        {
            // Type names are sent as newly allocated BSTRs built from CWDDotNetType.TypeName.
            CWDAccesVM.ErreurDotNet_Allocation(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName));
        }
        public void ErreurInstancePasAlloue(CWDDotNetType clType)
        {
            CWDAccesVM.ErreurDotNet_InstancePasAlloue(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName));
        }
        public void ErreurLectureMembrePropriete(CWDDotNetType clType, string sMembrePropriete)
        {
            CWDAccesVM.ErreurDotNet_LectureMembrePropriete(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), Marshal.StringToBSTR(sMembrePropriete));
        }
        public void ErreurEcritureMembrePropriete(CWDDotNetType clType, string sMembrePropriete)
        {
            CWDAccesVM.ErreurDotNet_EcritureMembrePropriete(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), Marshal.StringToBSTR(sMembrePropriete));
        }
        public void ErreurException(Exception E)
        {
            // E.ToString() carries the exception type, message and stack trace, not just the
            // message.
            CWDAccesVM.ErreurDotNet_Exception(m_clInfoOperationDotNet, Marshal.StringToBSTR(E.ToString()));
        }
        public void ErreurMethodeInconnue(CWDDotNetType clType, CWDDotNetMethode clInfoMethode)
        {
            // The type goes as a name, while the method goes as its Info object.
            CWDAccesVM.ErreurDotNet_MethodeInconnue(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), clInfoMethode.Info);
        }
        public void ErreurConversionVersWL(Type clTypeDotNet, int nTypeWL)
        {
            // This uses Type.Name, the short name without namespace, unlike the reporters taking a
            // CWDDotNetType, which send its TypeName.
            CWDAccesVM.ErreurDotNet_ConversionVersWL(m_clInfoOperationDotNet, Marshal.StringToBSTR(clTypeDotNet.Name), nTypeWL);
        }
        public void ErreurConversionDepuisWL(int nTypeWL, Type clTypeDotNet)
        {
            CWDAccesVM.ErreurDotNet_ConversionDepuisWL(m_clInfoOperationDotNet, nTypeWL, Marshal.StringToBSTR(clTypeDotNet.Name));
        }
        public void ErreurAccesMembre(CWDDotNetType clType, string NomMembre, bool bLecture)
        {
            // bLecture chooses between the read and write reporters, so this overload makes the
            // same calls as ErreurLectureMembrePropriete and ErreurEcritureMembrePropriete.
            if (bLecture)
            {
                CWDAccesVM.ErreurDotNet_LectureMembrePropriete(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), Marshal.StringToBSTR(NomMembre));
            }
            else
            {
                CWDAccesVM.ErreurDotNet_EcritureMembrePropriete(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), Marshal.StringToBSTR(NomMembre));
            }
        }
        public void ErreurAccesPropriete(CWDDotNetType clType, string NomPropriete, bool bLecture)
        {
            // Properties reach the same VM entry points as members here, whereas
            // ErreurAccesPropriete(int) uses a dedicated one.
            if (bLecture)
            {
                CWDAccesVM.ErreurDotNet_LectureMembrePropriete(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), Marshal.StringToBSTR(NomPropriete));
            }
            else
            {
                CWDAccesVM.ErreurDotNet_EcritureMembrePropriete(m_clInfoOperationDotNet, Marshal.StringToBSTR(clType.TypeName), Marshal.StringToBSTR(NomPropriete));
            }
        }
    }
// ----------------------------------------------------------------------------
} // namespace WL
// ----------------------------------------------------------------------------
