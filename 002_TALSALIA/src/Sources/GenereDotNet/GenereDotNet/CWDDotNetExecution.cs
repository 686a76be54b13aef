/*
 * Lets native code drive .NET objects. The constructor wraps each private callback in a delegate,
 * turns each delegate into a function pointer and stores the pointers in a CWDDotNetTypeManip
 * table, and Run then hands that table to a native RunDotNet entry point. From then on the native
 * side calls back through those pointers to call static or instance methods, read and write fields
 * and properties, allocate, copy, release and compare objects, apply bitwise operators and convert
 * an object to an integer. Each callback wraps the native operation record in a
 * CWDDotNetOperation, resolves the class through CWDDotNetManager.gclManager or the object through
 * CWDDotNetInstance.clGetInstanceForPointer, hands the work to the resolved type or instance, and
 * records failures on the operation record. Results go back as 1 or 0, or as an instance pointer
 * or IntPtr.Zero.
 */
using System;
using System.Runtime.InteropServices;

namespace WL
{
	/// <summary>
	/// Owns the callback table and the delegates behind it. RunWL builds one per call, and the
	/// constructor also publishes it through ms_clDotNetExecution.
	/// </summary>
	internal class CWDDotNetExecution
	{
		/// <summary>
		/// The table that native code receives. The constructor fills every p-field before Run
		/// passes the table out, so a new callback must be assigned in the constructor to reach the
		/// native side.
		/// </summary>
		private CWDDotNetTypeManip	 m_clManipDotNet = new CWDDotNetTypeManip ();

		/// <summary>
		/// Callback signatures as native code invokes them, each matching one private method below.
		/// Their parameter and return layouts must agree with what the native caller pushes and
		/// reads. The int-returning callbacks yield 1 for success and 0 for failure.
		/// </summary>
		private delegate int			AppelStatique (CWDDotNetClasseInfo clClasse, CWDDotNetMethodeInfo clInfoMethode, CWDDotNetOperationInfo clInfoOperationDotNet);
		/// <summary>
		/// Plain variants address a field or property by index. The ...Nom variants address it by
		/// the name carried in a CXInfoMembreDotNet.
		/// </summary>
		private delegate int			GetMembreStatique (CWDDotNetClasseInfo clClasse, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetMembreStatiqueNom(CWDDotNetClasseInfo clClasse, CXInfoMembreDotNet clMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetMembreStatique (CWDDotNetClasseInfo clClasse, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetMembreStatiqueNom(CWDDotNetClasseInfo clClasse, CXInfoMembreDotNet clMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetProprieteStatique (CWDDotNetClasseInfo clClasse, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetProprieteStatiqueNom (CWDDotNetClasseInfo clClasse, CXInfoMembreDotNet clPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetProprieteStatique (CWDDotNetClasseInfo clClasse, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetProprieteStatiqueNom (CWDDotNetClasseInfo clClasse, CXInfoMembreDotNet clPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);

		/// <summary>
		/// Allocation by constructor index or by a described constructor. Both return the new
		/// instance's pointer, or IntPtr.Zero on failure.
		/// </summary>
		private delegate IntPtr		AlloueObjet (CWDDotNetClasseInfo clClasse, int nConstructeur, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate IntPtr		AlloueObjetNom (CWDDotNetClasseInfo clClasse, CWDDotNetMethodeInfo clInfoConstructeur, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			AppelInstance (IntPtr pInstance, CWDDotNetMethodeInfo clInfoMethode, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetMembreInstance (IntPtr pInstance, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetMembreInstanceNom(IntPtr pInstance, CXInfoMembreDotNet clMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetMembreInstance (IntPtr pInstance, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetMembreInstanceNom(IntPtr pInstance, CXInfoMembreDotNet clMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetProprieteInstance (IntPtr pInstance, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			GetProprieteInstanceNom (IntPtr pInstance, CXInfoMembreDotNet clPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetProprieteInstance (IntPtr pInstance, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetProprieteInstanceNom (IntPtr pInstance, CXInfoMembreDotNet clPropriete, CWDDotNetOperationInfo clInfoOperationDotNet);
		/// <summary>
		/// Access by name that goes through bGetMembrePropriete and bSetMembrePropriete on the
		/// instance's type, rather than through the field-only or property-only paths.
		/// </summary>
		private delegate int			GetMembreProprieteInstance (IntPtr pInstance, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate int			SetMembreProprieteInstance (IntPtr pInstance, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet);

		private delegate int			LibereObjet (IntPtr pInstance, CWDDotNetOperationInfo clInfoOperationDotNet);
		/// <summary>
		/// Copy and compare take no operation record, so these two callbacks have no channel for
		/// reporting an error.
		/// </summary>
		private delegate IntPtr		CopieObjet (IntPtr pInstance);

		private delegate int			CompareInstance (IntPtr pInstance1, IntPtr pInstance2);
		/// <summary>
		/// One binary shape serves OR, XOR and AND, and the unary shape serves NOT. Each returns a
		/// pointer to a result instance.
		/// </summary>
		private delegate IntPtr		OperationBinaire (IntPtr pInstance1, IntPtr pInstance2, CWDDotNetOperationInfo clInfoOperationDotNet);
		private delegate IntPtr		OperationUnaire (IntPtr pInstance, CWDDotNetOperationInfo clInfoOperationDotNet);

		/// <summary>
		/// pResultat is the native slot that receives the converted integer.
		/// </summary>
		private delegate int			ObjectToInt (IntPtr pInstance, IntPtr pResultat, CWDDotNetOperationInfo clInfoOperationDotNet);


		/// <summary>
		/// The same native RunDotNet is bound three times: by bare library name, which the loader
		/// resolves through its search order, and by two fixed absolute paths. Run tries the
		/// bindings in that order.
		/// </summary>
		[DllImport("wp200vm.dll", EntryPoint = "RunDotNet")]
		private static extern int RunDotNet_Relatif(CWDDotNetTypeManip pclManipDotNet);
		[DllImport("\\Windows\\GARRIRO\\WD20.0\\wp200vm.dll", EntryPoint = "RunDotNet")]
		private static extern int RunDotNet_FrameworkDefaut(CWDDotNetTypeManip pclManipDotNet);
		[DllImport("\\Storage Card\\GARRIRO\\WD20.0\\wp200vm.dll", EntryPoint = "RunDotNet")]
		private static extern int RunDotNet_FrameworkStorage(CWDDotNetTypeManip pclManipDotNet);

		/// <summary>
		/// Set by the constructor, so it always refers to the most recently built instance.
		/// Building a second one replaces it.
		/// </summary>
		public static CWDDotNetExecution ms_clDotNetExecution;

		/// <summary>
		/// These delegates live in fields because a pointer from
		/// Marshal.GetFunctionPointerForDelegate does not keep its delegate alive. As locals they
		/// could be collected while native code still holds the pointers, and the next callback
		/// would jump into freed code.
		/// </summary>
		private AppelStatique				m_DelegateAppelStatique;
		private GetMembreStatique			m_DelegateGetMembreStatique;
		private GetMembreStatiqueNom		m_DelegateGetMembreStatiqueNom;
		private SetMembreStatique			m_DelegateSetMembreStatique;
		private SetMembreStatiqueNom		m_DelegateSetMembreStatiqueNom;
		private GetProprieteStatique		m_DelegateGetProprieteStatique;
		private GetProprieteStatiqueNom		m_DelegateGetProprieteStatiqueNom;
		private SetProprieteStatique		m_DelegateSetProprieteStatique;
		private SetProprieteStatiqueNom		m_DelegateSetProprieteStatiqueNom;

		private AlloueObjet					m_DelegateAlloueObjet;
		private AlloueObjetNom				m_DelegateAlloueObjetNom;
		private	AppelInstance				m_DelegateAppelInstance;
		private	GetMembreInstance			m_DelegateGetMembreInstance;
		private	GetMembreInstanceNom		m_DelegateGetMembreInstanceNom;
		private	SetMembreInstance			m_DelegateSetMembreInstance;
		private	SetMembreInstanceNom		m_DelegateSetMembreInstanceNom;
		private	GetProprieteInstance		m_DelegateGetProprieteInstance;
		private	GetProprieteInstanceNom		m_DelegateGetProprieteInstanceNom;
		private	SetProprieteInstance		m_DelegateSetProprieteInstance;
		private	SetProprieteInstanceNom		m_DelegateSetProprieteInstanceNom;
		private GetMembreProprieteInstance	m_DelegateGetMembreProprieteInstance;
		private SetMembreProprieteInstance	m_DelegateSetMembreProprieteInstance;

		private LibereObjet					m_DelegateLibereObjet;
		private CopieObjet					m_DelegateCopieObjet;

		private CompareInstance						m_DelegateCompareInstance;
		private OperationBinaire					m_DelegateOuBinaire;
		private OperationBinaire					m_DelegateOuExBinaire;
		private OperationBinaire					m_DelegateEtBinaire;
		private OperationUnaire						m_DelegateNonBinaire;

		/// <summary>
		/// Last delegate field. Together with the ones above, there is one field per pointer slot
		/// assigned in the constructor.
		/// </summary>
		private ObjectToInt							m_DelegateObjectToInt;


		/// <summary>
		/// Works in two phases: it first builds every delegate, then takes each delegate's
		/// unmanaged pointer into m_clManipDotNet. The order matters because a pointer can only be
		/// taken from a delegate that already exists.
		/// </summary>
		public CWDDotNetExecution()
		{
			// Publishing the instance first also keeps it, and so its delegate fields, reachable
			// while the static refers to it.
			ms_clDotNetExecution = this;

			m_DelegateAppelStatique = new AppelStatique(nAppelStatique);
			m_DelegateGetMembreStatique = new GetMembreStatique(nGetMembreStatique);
			m_DelegateGetMembreStatiqueNom = new GetMembreStatiqueNom(nGetMembreStatiqueNom);
			m_DelegateSetMembreStatique = new SetMembreStatique(nSetMembreStatique);
			m_DelegateSetMembreStatiqueNom = new SetMembreStatiqueNom(nSetMembreStatiqueNom);
			m_DelegateGetProprieteStatique = new GetProprieteStatique(nGetProprieteStatique);
			m_DelegateGetProprieteStatiqueNom = new GetProprieteStatiqueNom(nGetProprieteStatiqueNom);
			m_DelegateSetProprieteStatique = new SetProprieteStatique(nSetProprieteStatique);
			m_DelegateSetProprieteStatiqueNom = new SetProprieteStatiqueNom(nSetProprieteStatiqueNom);

			m_DelegateAlloueObjet = new AlloueObjet(nAlloueObjet);
			m_DelegateAlloueObjetNom = new AlloueObjetNom(nAlloueObjetNom);
			m_DelegateAppelInstance = new AppelInstance (nAppelInstance);
			m_DelegateGetMembreInstance = new GetMembreInstance(nGetMembreInstance);
			m_DelegateGetMembreInstanceNom = new GetMembreInstanceNom(nGetMembreInstanceNom);
			m_DelegateSetMembreInstance = new SetMembreInstance(nSetMembreInstance);
			m_DelegateSetMembreInstanceNom = new SetMembreInstanceNom(nSetMembreInstanceNom);
			m_DelegateGetProprieteInstance = new GetProprieteInstance(nGetProprieteInstance);
			m_DelegateGetProprieteInstanceNom = new GetProprieteInstanceNom(nGetProprieteInstanceNom);
			m_DelegateSetProprieteInstance = new SetProprieteInstance(nSetProprieteInstance);
			m_DelegateSetProprieteInstanceNom = new SetProprieteInstanceNom(nSetProprieteInstanceNom);
			m_DelegateGetMembreProprieteInstance = new GetMembreProprieteInstance(nGetMembreProprieteInstance);
			m_DelegateSetMembreProprieteInstance = new SetMembreProprieteInstance(nSetMembreProprieteInstance);

			m_DelegateLibereObjet = new LibereObjet (nLibereObjet);
			m_DelegateCopieObjet = new CopieObjet (nCopieObjet);

			m_DelegateCompareInstance = new CompareInstance (nCompareInstance);
			// Three fields share the OperationBinaire type but bind different methods. They are
			// kept apart so that each yields its own function pointer.
			m_DelegateOuBinaire = new OperationBinaire(nOuBinaire);
			m_DelegateOuExBinaire = new OperationBinaire(nOuExBinaire);
			m_DelegateEtBinaire = new OperationBinaire(nEtBinaire);
			m_DelegateNonBinaire = new OperationUnaire(nNonBinaire);

			m_DelegateObjectToInt = new ObjectToInt (nObjectToInt);

			// Each slot gets the entry point of its matching delegate. Native code calls these
			// pointers directly, so swapping two slots of the same signature would silently run
			// the wrong operation.
			m_clManipDotNet.pDelegateAppelStatique = Marshal.GetFunctionPointerForDelegate(m_DelegateAppelStatique);
			m_clManipDotNet.pDelegateGetMembreStatique = Marshal.GetFunctionPointerForDelegate(m_DelegateGetMembreStatique);
			m_clManipDotNet.pDelegateGetMembreStatiqueNom = Marshal.GetFunctionPointerForDelegate(m_DelegateGetMembreStatiqueNom);
			m_clManipDotNet.pDelegateSetMembreStatique = Marshal.GetFunctionPointerForDelegate(m_DelegateSetMembreStatique);
			m_clManipDotNet.pDelegateSetMembreStatiqueNom = Marshal.GetFunctionPointerForDelegate(m_DelegateSetMembreStatiqueNom);
			m_clManipDotNet.pDelegateGetProprieteStatique = Marshal.GetFunctionPointerForDelegate(m_DelegateGetProprieteStatique);
			m_clManipDotNet.pDelegateGetProprieteStatiqueNom = Marshal.GetFunctionPointerForDelegate(m_DelegateGetProprieteStatiqueNom);
			m_clManipDotNet.pDelegateSetProprieteStatique = Marshal.GetFunctionPointerForDelegate(m_DelegateSetProprieteStatique);
			m_clManipDotNet.pDelegateSetProprieteStatiqueNom = Marshal.GetFunctionPointerForDelegate(m_DelegateSetProprieteStatiqueNom);

			m_clManipDotNet.pDelegateAlloueObjet = Marshal.GetFunctionPointerForDelegate(m_DelegateAlloueObjet);
			m_clManipDotNet.pDelegateAlloueObjetNom = Marshal.GetFunctionPointerForDelegate(m_DelegateAlloueObjetNom);
			m_clManipDotNet.pDelegateAppelInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateAppelInstance);
			m_clManipDotNet.pDelegateGetMembreInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateGetMembreInstance);
			m_clManipDotNet.pDelegateGetMembreInstanceNom = Marshal.GetFunctionPointerForDelegate(m_DelegateGetMembreInstanceNom);
			m_clManipDotNet.pDelegateSetMembreInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateSetMembreInstance);
			m_clManipDotNet.pDelegateSetMembreInstanceNom = Marshal.GetFunctionPointerForDelegate(m_DelegateSetMembreInstanceNom);
			m_clManipDotNet.pDelegateGetProprieteInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateGetProprieteInstance);
			m_clManipDotNet.pDelegateGetProprieteInstanceNom = Marshal.GetFunctionPointerForDelegate(m_DelegateGetProprieteInstanceNom);
			m_clManipDotNet.pDelegateSetProprieteInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateSetProprieteInstance);
			m_clManipDotNet.pDelegateSetProprieteInstanceNom = Marshal.GetFunctionPointerForDelegate(m_DelegateSetProprieteInstanceNom);
			m_clManipDotNet.pDelegateGetMembreProprieteInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateGetMembreProprieteInstance);
			m_clManipDotNet.pDelegateSetMembreProprieteInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateSetMembreProprieteInstance);

			m_clManipDotNet.pDelegateLibereObjet = Marshal.GetFunctionPointerForDelegate(m_DelegateLibereObjet);
			m_clManipDotNet.pDelegateCopieObjet = Marshal.GetFunctionPointerForDelegate(m_DelegateCopieObjet);

			m_clManipDotNet.pDelegateCompareInstance = Marshal.GetFunctionPointerForDelegate(m_DelegateCompareInstance);
			// OR, XOR and AND use the same signature. Only the slot name tells the native side
			// which operator it is calling.
			m_clManipDotNet.pDelegateOuBinaire = Marshal.GetFunctionPointerForDelegate(m_DelegateOuBinaire);
			m_clManipDotNet.pDelegateOuExBinaire = Marshal.GetFunctionPointerForDelegate(m_DelegateOuExBinaire);
			m_clManipDotNet.pDelegateEtBinaire = Marshal.GetFunctionPointerForDelegate(m_DelegateEtBinaire);
			m_clManipDotNet.pDelegateNonBinaire = Marshal.GetFunctionPointerForDelegate(m_DelegateNonBinaire);

			m_clManipDotNet.pDelegateObjectToInt = Marshal.GetFunctionPointerForDelegate (m_DelegateObjectToInt);
		}

		/// <summary>
		/// Read-only access to the same table object that Run passes to native code.
		/// </summary>
		public CWDDotNetTypeManip 	clInfoManipDotNet 
		{
			get { return m_clManipDotNet; }
		}

		/// <summary>
		/// The native side works with integers, so a boolean becomes 1 for true and 0 for false.
		/// For example, a bAppelleMethode result of true reaches native code as 1.
		/// </summary>
		private static int __s_ToInt (bool b)
		{
			return b ? 1 : 0; 
		}

		/// <summary>
		/// Calls a static method. The class info is wrapped and resolved to a CWDDotNetType, and
		/// bAppelleMethode runs with a null target, which is what marks the call as static. An
		/// unknown class records ErreurTypeInconnu and returns 0; any exception records
		/// ErreurException and returns 0.
		/// </summary>
		private int  nAppelStatique (CWDDotNetClasseInfo clInfoClasse, CWDDotNetMethodeInfo clInfoMethode, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			// Built before the try so the catch block can record the exception on the same
			// operation.
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation (clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse		clClasse = new CWDDotNetClasse (clInfoClasse);
				CWDDotNetMethode	clMethode = new CWDDotNetMethode (clInfoMethode);
				// A null result means the manager has no type for this class. It leads to the
				// ErreurTypeInconnu path below.
				CWDDotNetType	clType = CWDDotNetManager.gclManager.clGetType (clClasse);

				if (clType != null)
					return __s_ToInt (clType.bAppelleMethode (null, clMethode, clOperationDotNet));

				// Reached only when the lookup failed. The method then falls through to the final
				// return 0.
				clOperationDotNet.ErreurTypeInconnu (clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads a static field chosen by index, through bGetMembre with a null target. Unknown
		/// class and exception handling follow nAppelStatique.
		/// </summary>
		private int nGetMembreStatique (CWDDotNetClasseInfo clInfoClasse, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
					return __s_ToInt(clType.bGetMembre(null, nMembre, clOperationDotNet));

				clOperationDotNet.ErreurTypeInconnu(clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads a static field by name. The BSTR name is decoded only after the type resolves, so
		/// an unknown class never reads the name pointer.
		/// </summary>
		private int nGetMembreStatiqueNom(CWDDotNetClasseInfo clInfoClasse, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
				{
					string sMembre = __s_sGetNomMembre(clInfoMembre);

					return __s_ToInt(clType.bGetMembre(null, sMembre, clOperationDotNet));
				}

				clOperationDotNet.ErreurTypeInconnu(clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes a static field chosen by index, through bSetMembre with a null target. It returns
		/// 1 only when bSetMembre reports success.
		/// </summary>
		private int nSetMembreStatique (CWDDotNetClasseInfo clInfoClasse, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
					return __s_ToInt(clType.bSetMembre(null, nMembre, clOperationDotNet));

				clOperationDotNet.ErreurTypeInconnu(clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes a static field by name, again decoding the name only once the type is known.
		/// </summary>
		private int nSetMembreStatiqueNom(CWDDotNetClasseInfo clInfoClasse, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
				{
					string sMembre = __s_sGetNomMembre(clInfoMembre);

					return __s_ToInt(clType.bSetMembre(null, sMembre, clOperationDotNet));
				}

				clOperationDotNet.ErreurTypeInconnu(clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads a static property by index. It uses bGetPropriete rather than bGetMembre, so
		/// properties and fields are reached through separate paths on the type.
		/// </summary>
		private int nGetProprieteStatique (CWDDotNetClasseInfo clInfoClasse, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
					return __s_ToInt(clType.bGetPropriete(null, nPropriete, clOperationDotNet));

				clOperationDotNet.ErreurTypeInconnu(clClasse);

			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads a static property by name. The name comes from the same CXInfoMembreDotNet layout
		/// used for fields.
		/// </summary>
		private int nGetProprieteStatiqueNom (CWDDotNetClasseInfo clInfoClasse, CXInfoMembreDotNet clInfoPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
				{
					string sPropriete = __s_sGetNomMembre(clInfoPropriete);

					return __s_ToInt(clType.bGetPropriete(null, sPropriete, clOperationDotNet));
				}

				clOperationDotNet.ErreurTypeInconnu(clClasse);

			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes a static property by index through bSetPropriete with a null target.
		/// </summary>
		private int nSetProprieteStatique (CWDDotNetClasseInfo clInfoClasse, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
					return __s_ToInt(clType.bSetPropriete(null, nPropriete, clOperationDotNet));

				clOperationDotNet.ErreurTypeInconnu(clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes a static property by name. Returns 0 both when the class is unknown and when
		/// bSetPropriete reports failure.
		/// </summary>
		private int nSetProprieteStatiqueNom(CWDDotNetClasseInfo clInfoClasse, CXInfoMembreDotNet clInfoPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
				{
					string sPropriete = __s_sGetNomMembre(clInfoPropriete);

					return __s_ToInt(clType.bSetPropriete(null, sPropriete, clOperationDotNet));
				}

				clOperationDotNet.ErreurTypeInconnu(clClasse);
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Allocates an object through the constructor at index nConstructeur. On success it
		/// returns the pointer from pGetPointerForThis, which native code later passes back to the
		/// instance callbacks.
		/// </summary>
		private IntPtr nAlloueObjet(CWDDotNetClasseInfo clInfoClasse, int nConstructeur, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				// The unknown-type error sits in an else branch here because the success branch
				// can also fall through, when clAlloue yields null.
				if (clType != null)
				{
					CWDDotNetInstance clInstance = clType.clAlloue(nConstructeur, clOperationDotNet);

					// A null instance records no error in this method and ends at IntPtr.Zero.
					if (clInstance != null)
						return clInstance.pGetPointerForThis();
				}
				else
				{ 
					clOperationDotNet.ErreurTypeInconnu(clClasse);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Same as nAlloueObjet, but the constructor is described by a CWDDotNetMethode instead of
		/// an index.
		/// </summary>
		private IntPtr nAlloueObjetNom(CWDDotNetClasseInfo clInfoClasse, CWDDotNetMethodeInfo clInfoConstructeur, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetClasse clClasse = new CWDDotNetClasse(clInfoClasse);
				CWDDotNetType clType = CWDDotNetManager.gclManager.clGetType(clClasse);

				if (clType != null)
				{
					CWDDotNetMethode	clConstructeur = new CWDDotNetMethode(clInfoConstructeur);
					CWDDotNetInstance	clInstance = clType.clAlloue(clConstructeur, clOperationDotNet);

					if (clInstance != null)
						return clInstance.pGetPointerForThis();
				}
				else
				{ 
					clOperationDotNet.ErreurTypeInconnu(clClasse);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Calls an instance method. The native pointer is turned back into its CWDDotNetInstance,
		/// and bAppelleMethode gets the instance's clObjet as target instead of null.
		/// </summary>
		private int nAppelInstance(IntPtr pInstance, CWDDotNetMethodeInfo clInfoMethode, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetMethode	clMethode = new CWDDotNetMethode(clInfoMethode);
				// A pointer that maps to no instance skips both branches and returns 0 with
				// nothing recorded on the operation.
				CWDDotNetInstance	clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					// An instance wrapper can exist while holding no object. That case is told
					// apart and reported instead of calling with a null target, which would be
					// treated as a static call.
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bAppelleMethode(clInstance.clObjet, clMethode, clOperationDotNet));

					// Records that the instance is not allocated, naming its type, and then
					// returns 0.
					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads an instance field by index on clObjet. Resolution, the unallocated check and error
		/// handling match nAppelInstance.
		/// </summary>
		private int nGetMembreInstance (IntPtr pInstance, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bGetMembre(clInstance.clObjet, nMembre, clOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads an instance field by name. The name is decoded only after the object is known to
		/// exist.
		/// </summary>
		private int nGetMembreInstanceNom(IntPtr pInstance, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
					{
						string sMembre = __s_sGetNomMembre(clInfoMembre);

						return __s_ToInt(clInstance.clType.bGetMembre(clInstance.clObjet, sMembre, clOperationDotNet));
					}

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes an instance field by index on clObjet.
		/// </summary>
		private int nSetMembreInstance (IntPtr pInstance, int nMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bSetMembre(clInstance.clObjet, nMembre, clOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes an instance field by name. It returns 1 only when bSetMembre reports success.
		/// </summary>
		private int nSetMembreInstanceNom(IntPtr pInstance, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
					{
						string sMembre = __s_sGetNomMembre(clInfoMembre);

						return __s_ToInt(clInstance.clType.bSetMembre(clInstance.clObjet, sMembre, clOperationDotNet));
					}

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads an instance property by index through bGetPropriete on the instance's type.
		/// </summary>
		private int nGetProprieteInstance (IntPtr pInstance, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bGetPropriete(clInstance.clObjet, nPropriete, clOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads an instance property by name.
		/// </summary>
		private int nGetProprieteInstanceNom (IntPtr pInstance, CXInfoMembreDotNet clInfoPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
					{
						string sPropriete = __s_sGetNomMembre(clInfoPropriete);

						return __s_ToInt(clInstance.clType.bGetPropriete(clInstance.clObjet, sPropriete, clOperationDotNet));
					}

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes an instance property by index.
		/// </summary>
		private int nSetProprieteInstance (IntPtr pInstance, int nPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bSetPropriete(clInstance.clObjet, nPropriete, clOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Writes an instance property by name. Like the other instance callbacks, it returns 0
		/// with no recorded error when the pointer maps to no instance.
		/// </summary>
		private int nSetProprieteInstanceNom(IntPtr pInstance, CXInfoMembreDotNet clInfoPropriete, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
					{
						string sPropriete = __s_sGetNomMembre(clInfoPropriete);

						return __s_ToInt(clInstance.clType.bSetPropriete(clInstance.clObjet, sPropriete,clOperationDotNet));
					}

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Reads the member name from the BSTR pointer in Nom. Marshal.PtrToStringBSTR builds a new
		/// managed string and does not free the native BSTR, so that string stays owned by the
		/// caller.
		/// </summary>
		private static string __s_sGetNomMembre (CXInfoMembreDotNet clInfoMembre)
		{
			return Marshal.PtrToStringBSTR(clInfoMembre.Nom);
		}

		/// <summary>
		/// Reads a field or property by name through bGetMembrePropriete. Unlike the other by-name
		/// callbacks, it decodes the name before the instance checks, so the name pointer is read
		/// even when the instance is missing.
		/// </summary>
		private int nGetMembreProprieteInstance (IntPtr pInstance, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);
				string sMembre = __s_sGetNomMembre(clInfoMembre);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bGetMembrePropriete(clInstance.clObjet, sMembre, clOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Write counterpart of nGetMembreProprieteInstance, going through bSetMembrePropriete. It
		/// follows the same order: decode the name first, then check the instance.
		/// </summary>
		private int nSetMembreProprieteInstance (IntPtr pInstance, CXInfoMembreDotNet clInfoMembre, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);
				string sMembre = __s_sGetNomMembre(clInfoMembre);

				if (clInstance != null)
				{
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.clType.bSetMembrePropriete(clInstance.clObjet, sMembre, clOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Releases the object behind an instance pointer through bLibere. The raw
		/// CWDDotNetOperationInfo is passed on, not the wrapper built above.
		/// </summary>
		private int nLibereObjet (IntPtr pInstance, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				if (clInstance != null)
				{
					// Release is attempted only when the wrapper still holds an object. Otherwise
					// ErreurInstancePasAlloue is recorded.
					if (clInstance.clObjet != null)
						return __s_ToInt(clInstance.bLibere (clInfoOperationDotNet));

					clOperationDotNet.ErreurInstancePasAlloue(clInstance.clType);
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Builds a new CWDDotNetInstance from the existing one and returns the new wrapper's
		/// pointer. There is no try block and no operation record here, so an exception goes
		/// straight back to the native caller.
		/// </summary>
		private IntPtr nCopieObjet (IntPtr pInstance)
		{
			CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);
			CWDDotNetInstance clCopie = new CWDDotNetInstance(clInstance);

			return clCopie.pGetPointerForThis();
		}

		/// <summary>
		/// Resolves both pointers and returns 1 when bCompareInstance reports true, otherwise 0.
		/// Like nCopieObjet, it has no exception handling.
		/// </summary>
		private int nCompareInstance (IntPtr pInstance1, IntPtr pInstance2)
		{
			CWDDotNetInstance clInstance1 = CWDDotNetInstance.clGetInstanceForPointer(pInstance1);
			CWDDotNetInstance clInstance2 = CWDDotNetInstance.clGetInstanceForPointer(pInstance2);

			return __s_ToInt(CWDDotNetInstance.bCompareInstance(clInstance1, clInstance2));
		}



		/// <summary>
		/// Bitwise OR. Both pointers are resolved, OuBinaire produces a result instance, and that
		/// instance's pointer is returned. Any exception records ErreurException and yields
		/// IntPtr.Zero.
		/// </summary>
		private IntPtr nOuBinaire(IntPtr pInstance1, IntPtr pInstance2, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance1 = CWDDotNetInstance.clGetInstanceForPointer(pInstance1);
				CWDDotNetInstance clInstance2 = CWDDotNetInstance.clGetInstanceForPointer(pInstance2);
				CWDDotNetInstance clResultat = CWDDotNetInstance.OuBinaire(clInstance1, clInstance2, clOperationDotNet);

				// The returned pointer is what native code later hands back to other callbacks,
				// such as nLibereObjet.
				return clResultat.pGetPointerForThis();
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Bitwise XOR, with the same resolve, compute and return-pointer pattern as nOuBinaire.
		/// </summary>
		private IntPtr nOuExBinaire(IntPtr pInstance1, IntPtr pInstance2, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance1 = CWDDotNetInstance.clGetInstanceForPointer(pInstance1);
				CWDDotNetInstance clInstance2 = CWDDotNetInstance.clGetInstanceForPointer(pInstance2);
				CWDDotNetInstance clResultat = CWDDotNetInstance.OuExBinaire(clInstance1, clInstance2, clOperationDotNet);

				return clResultat.pGetPointerForThis();
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Bitwise AND, through CWDDotNetInstance.EtBinaire.
		/// </summary>
		private IntPtr nEtBinaire(IntPtr pInstance1, IntPtr pInstance2, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance1 = CWDDotNetInstance.clGetInstanceForPointer(pInstance1);
				CWDDotNetInstance clInstance2 = CWDDotNetInstance.clGetInstanceForPointer(pInstance2);
				CWDDotNetInstance clResultat = CWDDotNetInstance.EtBinaire(clInstance1, clInstance2, clOperationDotNet);

				return clResultat.pGetPointerForThis();
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return IntPtr.Zero;
		}

		/// <summary>
		/// Bitwise NOT on a single instance, through NonBinaire. It returns the result instance's
		/// pointer, or IntPtr.Zero after an exception.
		/// </summary>
		private IntPtr nNonBinaire(IntPtr pInstance, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);
				CWDDotNetInstance clResultat = CWDDotNetInstance.NonBinaire(clInstance, clOperationDotNet);

				return clResultat.pGetPointerForThis();
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return IntPtr.Zero;
		}


		/// <summary>
		/// Converts an object to a 32-bit integer. On success the value goes into the native slot
		/// through CWDAccesVM.SetValeur_I4 and the method returns 1. For example, a conversion
		/// yielding 42 leaves 42 in pResultat and returns 1. On failure the slot is not written and
		/// the method returns 0.
		/// </summary>
		private int nObjectToInt(IntPtr pInstance, IntPtr pResultat, CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			CWDDotNetOperation clOperationDotNet = new CWDDotNetOperation(clInfoOperationDotNet);

			try
			{
				CWDDotNetInstance clInstance = CWDDotNetInstance.clGetInstanceForPointer(pInstance);

				// v is used only when bObjectToInt returns true.
				int v;
				if (CWDDotNetInstance.bObjectToInt(clInstance, out v, clOperationDotNet))
				{
					// The write happens before returning 1, so native code can read pResultat as
					// soon as it sees success.
					CWDAccesVM.SetValeur_I4(pResultat, v);
					return 1;
				}
			}
			catch (Exception e)
			{
				clOperationDotNet.ErreurException(e);
			}

			return 0;
		}

		/// <summary>
		/// Static entry point. It builds the execution object, whose constructor fills the callback
		/// table, then runs it. It returns 0 whenever Run returns normally, whatever the native
		/// side did.
		/// </summary>
		public static int RunWL()
		{
			// Despite its name, this local holds the execution object, not the CWDDotNetTypeManip
			// table. It stays referenced, and so do its delegates, for the whole of Run.
			CWDDotNetExecution clManipDotNet = new CWDDotNetExecution();

			clManipDotNet.Run();

			return 0;
		}

		/// <summary>
		/// Tries the three bindings of RunDotNet in order and stops at the first call that returns
		/// normally. Any exception moves on to the next location, whether the library or entry
		/// point could not be loaded (DllNotFoundException, EntryPointNotFoundException) or the
		/// native run itself raised. The native return value is ignored.
		/// </summary>
		public void Run()
		{
			try
			{
				// First attempt: the bare library name, resolved by the loader's search order.
				RunDotNet_Relatif(m_clManipDotNet);
				return;
			}
			catch(Exception)
			{}

			try
			{
				// Second attempt: the first fixed absolute path.
				RunDotNet_FrameworkDefaut(m_clManipDotNet);
				return;
			}
			catch(Exception)
			{}

			try
			{
				// Third attempt: the second fixed absolute path.
				RunDotNet_FrameworkStorage(m_clManipDotNet);
				return;
			}
			catch (Exception)
			{}

			// Final retry of the bare-name binding outside any try. If every location failed, this
			// call's exception reaches the caller of Run instead of being swallowed.
			RunDotNet_Relatif(m_clManipDotNet);
		}
	}
}
