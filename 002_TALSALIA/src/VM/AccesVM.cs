using System;
using System.Runtime.InteropServices;

using nint = System.IntPtr;

namespace WL {

	/// <summary>
	/// Managed side of the calls into the VM library. It holds the imported entry points, stages
	/// arguments and runs VM delegates on behalf of .NET code.
	/// </summary>
	internal class CWDAccesVM {
		/// <summary>
		/// Shared instance; it also carries the parameter list used by ExecuteDelegate.
		/// </summary>
		public static CWDAccesVM s_clAccesVM = new CWDAccesVM();

		/// <summary>
		/// Every import in this class binds to this one library. The loader resolves it on the
		/// first call to any of them.
		/// </summary>
		private const string sNOM_VM = "wp200vm.dll";

		// Prototype (externe) des fonctions EXPORT de VM.DLL

		[DllImport(sNOM_VM)]
		public static extern int ConvertitPileDotNet(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, int nTypeWL);

		// Gestion des Tableaux
		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetTab(CWDDotNetOperationInfo clInfoOperationDotNet, CWDTableau clInfoTableau);

		/// <summary>
		/// Takes a native array pointer, such as one from TabDotNet_GetTab or PileDotNet_GetARR.
		/// Returns nothing; the description comes back through clInfoTableau.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern void TabDotNet_GetInfo(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, CWDTableau clInfoTableau);

		/// <summary>
		/// Writes an int directly at a native address, with no operation info involved.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern void SetValeur_I4(nint pAdresse, int Valeur);

		// Acces aux Arrays
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetARR(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		/// <summary>
		/// Pile functions address an argument by its stack position nIndice. The matching Tab
		/// functions instead take a native array pointer plus an element access value in
		/// AccesTableauWL.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetARR(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint pTableau);

		// Acces a la Pile DotNet ( remplir les arguments en entree et recupere les args en sortie)
		// -------------------------

		// Booleen
		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_GetBOOL(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetBOOL(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, bool bValeur);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_GetBOOL(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetBOOL(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, bool bValeur);

		// Entier byte ( char )
		[DllImport(sNOM_VM)]
		public static extern byte PileDotNet_GetUI1(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetUI1(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, byte Valeur);

		[DllImport(sNOM_VM)]
		public static extern byte TabDotNet_GetUI1(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetUI1(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, byte Valeur);

		// Entier ushort
		[DllImport(sNOM_VM)]
		public static extern ushort PileDotNet_GetUI2(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetUI2(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, ushort Valeur);

		[DllImport(sNOM_VM)]
		public static extern ushort TabDotNet_GetUI2(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetUI2(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, ushort Valeur);

		// Entier uint
		[DllImport(sNOM_VM)]
		public static extern uint PileDotNet_GetUI4(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetUI4(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, uint Valeur);

		[DllImport(sNOM_VM)]
		public static extern uint TabDotNet_GetUI4(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetUI4(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, uint Valeur);

		// Entier ulong
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetUI8(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		/// <summary>
		/// 64-bit integers, floating values, decimals and strings all cross this boundary typed as
		/// nint rather than as their .NET type.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetUI8(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetUI8(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetUI8(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// Entier sbyte
		[DllImport(sNOM_VM)]
		public static extern sbyte PileDotNet_GetI1(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetI1(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, sbyte Valeur);

		[DllImport(sNOM_VM)]
		public static extern sbyte TabDotNet_GetI1(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetI1(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, sbyte Valeur);

		// Entier short
		[DllImport(sNOM_VM)]
		public static extern short PileDotNet_GetI2(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetI2(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, short Valeur);

		[DllImport(sNOM_VM)]
		public static extern short TabDotNet_GetI2(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetI2(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, short Valeur);

		// Entier int
		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_GetI4(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetI4(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, int Valeur);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_GetI4(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetI4(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, int Valeur);

		// Entier long
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetI8(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetI8(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetI8(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetI8(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// Float
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetR4(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetR4(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetR4(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetR4(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// Double
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetR8(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetR8(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetR8(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetR8(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// Decimal
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetDECIMAL(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetDECIMAL(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetDECIMAL(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetDECIMAL(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// Entier nint
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetUIX(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetUIX(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetUIX(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetUIX(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// string
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetSTR(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetSTR(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint Valeur);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetSTR(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetSTR(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint Valeur);

		// Char
		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_GetCAR(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetCAR(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, int Valeur);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_GetCAR(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetCAR(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, int Valeur);

		// DATETIME
		[DllImport(sNOM_VM)]
		public static extern void PileDotNet_GetDATETIME(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, CWDDateTime clDateTime);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetDATETIME(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, CWDDateTime Valeur);

		/// <summary>
		/// The DATETIME and DUREE getters return nothing; the value comes back through the object
		/// passed in.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern void TabDotNet_GetDATETIME(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, CWDDateTime clDateTime);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetDATETIME(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, CWDDateTime Valeur);

		// DUREE
		[DllImport(sNOM_VM)]
		public static extern void PileDotNet_GetDUREE(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, CWDDuree clDuree);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetDUREE(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, CWDDuree Valeur);

		[DllImport(sNOM_VM)]
		public static extern void TabDotNet_GetDUREE(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, CWDDuree clDuree);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetDUREE(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, CWDDuree Valeur);

		// Objet .NET
		[DllImport(sNOM_VM)]
		public static extern nint PileDotNet_GetOBJET_NET(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice);

		[DllImport(sNOM_VM)]
		public static extern int PileDotNet_SetOBJET_NET(CWDDotNetOperationInfo clInfoOperationDotNet, int nIndice, nint pInstance);

		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetOBJET_NET(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetOBJET_NET(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint pInstance);

		/// <summary>
		/// Reads a nested array out of an array element, for arrays of arrays.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern nint TabDotNet_GetARR(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL);

		[DllImport(sNOM_VM)]
		public static extern int TabDotNet_SetARR(CWDDotNetOperationInfo clInfoOperationDotNet, nint pTableau, int AccesTableauWL, nint pSousTableau);

		// Gestion des Exceptions

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_TypeInconnu(CWDDotNetOperationInfo clInfoOperationDotNet, CWDDotNetClasseInfo clInfoClasse);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_TypeInconnu_Nom(CWDDotNetOperationInfo clInfoOperationDotNet, string sType);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_Allocation(CWDDotNetOperationInfo clInfoOperationDotNet, nint NomType);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_InstancePasAlloue(CWDDotNetOperationInfo clInfoOperationDotNet, nint NomType);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_LectureMembrePropriete(CWDDotNetOperationInfo clInfoOperationDotNet, nint NomType, nint NomMembrePropriete);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_EcritureMembrePropriete(CWDDotNetOperationInfo clInfoOperationDotNet, nint NomType, nint NomMembrePropriete);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_Exception(CWDDotNetOperationInfo clInfoOperationDotNet, nint TexteException);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_MethodeInconnue(CWDDotNetOperationInfo clInfoOperationDotNet, nint NomType, CWDDotNetMethodeInfo clMethode);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_ConversionVersWL(CWDDotNetOperationInfo clInfoOperationDotNet, nint NomTypeDotNet, int nTypeWL);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_ConversionDepuisWL(CWDDotNetOperationInfo clInfoOperationDotNet, int nTypeWL, nint NomTypeDotNet);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_AccesMembre(CWDDotNetOperationInfo clInfoOperationDotNet, int nMembre);

		[DllImport(sNOM_VM)]
		public static extern void ErreurDotNet_AccesPropriete(CWDDotNetOperationInfo clInfoOperationDotNet, int nPropriete);
		//----------
		// Delegue
		//----------

		[DllImport(sNOM_VM)]
		public static extern nint AvantAppelDelegueDotNet(nint nObjectID, int nNbParametre);

		/// <summary>
		/// pObjet and pProcedure receive the object ID and method ID given to ExecuteDelegate.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern int AppelDelegueDotNet(CWDDotNetOperationInfo clInfoOperation, nint pObjet, nint pProcedure);

		/// <summary>
		/// Called here only after AppelDelegueDotNet returned 0, with the same operation and object
		/// ID.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern nint GetErreurAppelDelegueDotNet(CWDDotNetOperationInfo clInfoOperation, nint nObjectID);

		/// <summary>
		/// Closes the operation opened by AvantAppelDelegueDotNet for the same object ID.
		/// </summary>
		[DllImport(sNOM_VM)]
		public static extern void ApresAppelDelegueDotNet(CWDDotNetOperationInfo clInfoOperation, nint nObjectID);

		/// <summary>
		/// Arguments for ExecuteDelegate are staged here through ResetParamList, PrepareAddParams
		/// and AddParam. This list belongs to the instance, so a caller using the shared instance
		/// must finish staging and calling before another caller resets it.
		/// </summary>
		private CWDParamList m_clVMParamList = new CWDParamList();

		public void ResetParamList() {
			m_clVMParamList.Reset();
		}

		public void PrepareAddParams(int nNbrParam) {
			m_clVMParamList.PrepareAddParams(nNbrParam);
		}

		public void AddParam(object o) {
			m_clVMParamList.AddParam(o);
		}

		public object GetParam(int nIndice) {
			return m_clVMParamList.GetParam(nIndice);
		}

		public int nGetParamNbr() {
			return m_clVMParamList.nGetParamNbr();
		}

		/// <summary>
		/// Argument count is read once from the shared parameter list, and slot i on the stack
		/// holds GetParam(i). The list is not cleared here, so it keeps its contents until
		/// ResetParamList is called.
		/// </summary>
		public object ExecuteDelegate(nint nObjectID, nint nMethodID, Type clTypeRetour) {
			int nNbParam = nGetParamNbr();

			CWDDotNetOperationInfo clInfoOperation = new CWDDotNetOperationInfo();
			clInfoOperation.NbParametre = nNbParam;
			// The native side creates the operation handle from the object ID and argument count.
			// It must exist before any value is pushed, since every push goes through
			// clInfoOperation.
			clInfoOperation.OperationDotNet = AvantAppelDelegueDotNet(nObjectID, nNbParam);
			CWDDotNetOperation clNetOperation = new CWDDotNetOperation(clInfoOperation);

			try {
				// Empile les parametres
				for (int i = 0; i < nNbParam; i++)
					_bEmpileParametre(clNetOperation, i, GetParam(i));

				// The VM reports failure as 0. The message is then fetched and thrown before any
				// return value is read.
				int nRetourVM = AppelDelegueDotNet(clInfoOperation, nObjectID, nMethodID);
				if (nRetourVM == 0)
					_xThrowVMErrorDelegueDotNet(clInfoOperation, nObjectID);

				object oRetour = null;
				if (clTypeRetour != null)
					CWDDotNetType.bStackLevel2NetObject(-1, ref oRetour, clTypeRetour, clNetOperation);

				return oRetour;
			} finally {
				// Runs on every exit, including a throw while pushing or from the error path, so
				// each AvantAppelDelegueDotNet is always matched by this call.
				ApresAppelDelegueDotNet(clInfoOperation, nObjectID);
			}
		}

		/// <summary>
		/// Event form with a fixed signature of two arguments, sender at 0 and EventArgs at 1, both
		/// pushed as .NET objects. No return value is read.
		/// </summary>
		public void ExecuteDelegateEvents(nint nObjectID, nint nMethodID, object src, System.EventArgs args) {
			CWDDotNetOperationInfo clInfoOperation = new CWDDotNetOperationInfo();
			clInfoOperation.NbParametre = 2;
			clInfoOperation.OperationDotNet = AvantAppelDelegueDotNet(nObjectID, clInfoOperation.NbParametre);
			CWDDotNetOperation clNetOperation = new CWDDotNetOperation(clInfoOperation);
			try {
				clNetOperation.SetPile_OBJET_NET(0, src);
				clNetOperation.SetPile_OBJET_NET(1, args);

				int nRetourVM = AppelDelegueDotNet(clInfoOperation, nObjectID, nMethodID);
				if (nRetourVM == 0)
					_xThrowVMErrorDelegueDotNet(clInfoOperation, nObjectID);
			} finally {
				ApresAppelDelegueDotNet(clInfoOperation, nObjectID);
			}
		}

		public static string _sGetErrorMessageDelegueDotNet(CWDDotNetOperationInfo clInfoOperation, nint nObjectID) {
			nint xsVMMessage = GetErreurAppelDelegueDotNet(clInfoOperation, nObjectID);
			// The VM hands the message back as a BSTR, so it is read with the BSTR reader rather
			// than as a null-terminated string.
			return Marshal.PtrToStringBSTR(xsVMMessage);
		}

		public static void _xThrowVMErrorDelegueDotNet(CWDDotNetOperationInfo clInfoOperation, nint nObjectID) {
			// Recupere le message d'erreur
			string sErreur = _sGetErrorMessageDelegueDotNet(clInfoOperation, nObjectID);

			// The VM text becomes the message of a plain System.Exception, so callers cannot catch
			// this by a narrower type.
			throw new System.Exception(sErreur);
		}

		/// <summary>
		/// Pushes one argument by matching its exact runtime type, so derived types and enums never
		/// hit a scalar branch. A boxed enum reports its enum type, not Int32, so it falls through
		/// to the .NET object push. A boxed Nullable&lt;int&gt; with a value reports Int32 and goes
		/// to SetPile_I4.
		/// </summary>
		protected bool _bEmpileParametre(CWDDotNetOperation clNetOperation, int nIndice, object oVal) {
			// Null is handled first because GetType() on a null reference would throw.
			if (oVal == null)
				return clNetOperation.SetPile_NULL(nIndice);
			Type vType = oVal.GetType();

			if (vType.Equals(typeof(bool)))
				return clNetOperation.SetPile_BOOL(nIndice, (bool)oVal);

			if (vType.Equals(typeof(Byte)))
				return clNetOperation.SetPile_UI1(nIndice, (byte)oVal);

			if (vType.Equals(typeof(System.UInt16)))
				return clNetOperation.SetPile_UI2(nIndice, (System.UInt16)oVal);

			if (vType.Equals(typeof(System.UInt32)))
				return clNetOperation.SetPile_UI4(nIndice, (System.UInt32)oVal);

			if (vType.Equals(typeof(System.UInt64)))
				return clNetOperation.SetPile_UI8(nIndice, (System.UInt64)oVal);

			if (vType.Equals(typeof(SByte)))
				return clNetOperation.SetPile_I1(nIndice, (SByte)oVal);

			if (vType.Equals(typeof(System.Int16)))
				return clNetOperation.SetPile_I2(nIndice, (System.Int16)oVal);

			if (vType.Equals(typeof(System.Int32)))
				return clNetOperation.SetPile_I4(nIndice, (System.Int32)oVal);

			if (vType.Equals(typeof(System.Int64)))
				return clNetOperation.SetPile_I8(nIndice, (System.Int64)oVal);

			if (vType.Equals(typeof(System.Single)))
				return clNetOperation.SetPile_R4(nIndice, (System.Single)oVal);

			if (vType.Equals(typeof(System.Double)))
				return clNetOperation.SetPile_R8(nIndice, (System.Double)oVal);

			if (vType.Equals(typeof(decimal)))
				return clNetOperation.SetPile_DECIMAL(nIndice, (decimal)oVal);

			// nint is the IntPtr alias declared at the top of the file, so only IntPtr goes to
			// UIX. UIntPtr is not matched and is pushed as a .NET object.
			if (vType.Equals(typeof(nint)))
				return clNetOperation.SetPile_UIX(nIndice, (nint)oVal);

			if (vType.Equals(typeof(string)))
				return clNetOperation.SetPile_STR(nIndice, (String)oVal);

			if (vType.Equals(typeof(char)))
				return clNetOperation.SetPile_CAR(nIndice, (Char)oVal);

			if (vType.Equals(typeof(System.DateTime)))
				return clNetOperation.SetPile_DATETIME(nIndice, (System.DateTime)oVal);

			if (vType.Equals(typeof(System.TimeSpan)))
				return clNetOperation.SetPile_DUREE(nIndice, (System.TimeSpan)oVal);

			// objet .Net				
			return clNetOperation.SetPile_OBJET_NET(nIndice, oVal);
		}
	}
}
