/*
 * Wraps one .NET Type so that calls coming from the WL side can create instances, invoke methods
 * and read or write fields and properties through reflection. Arguments and results pass through a
 * CWDDotNetOperation, which holds an indexed value stack (callers here use index -1 for the return
 * value), builds and reads WL arrays, and records errors. Constructors, fields and properties are
 * found by position in reflection's arrays or by name. Methods are found through an ID cached in
 * CWDDotNetManager.gclManager, and when the declared types fail, a scoring pass ranks each
 * overload by conversion cost. Values cross the boundary as WLType codes: WLTypeForDotNetType
 * picks a code, then paired Set/Get calls on the operation move each value, and arrays are walked
 * element by element in a fixed index order.
 */
using System;
using System.Reflection;

namespace WL
{
	/// <summary>
	/// Holds only the reflected type in m_clType, so one wrapper serves any number of objects of
	/// that type; each object is passed in as clInstance, and clInstance is null for static
	/// members.
	/// </summary>
	internal class CWDDotNetType
	{
		/// <summary>
		/// Covers instance and static members, public and non-public alike, so a position passed to
		/// the index-based lookups counts across all of these kinds together.
		/// </summary>
		public const BindingFlags NET_GET_FLAGS =
			BindingFlags.Instance	|
			BindingFlags.Static		|
			BindingFlags.Public		|
			BindingFlags.NonPublic	;
		
		/// <summary>
		/// These codes travel as plain ints to CreeTableau and ConvertitPile, and GetInfoTableau
		/// and ConvertitPile send ints back that are compared against them, so renumbering a member
		/// changes what the other side sees.
		/// </summary>
		private enum WLType
		{
			WLT_EMPTY		= 0,
			WLT_BOOL		= 1,
			WLT_UI1			= 2,
			WLT_UI2			= 3,
			WLT_UI4			= 4,
			WLT_UI8			= 5,
			WLT_I1			= 6,
			WLT_I2			= 7,
			WLT_I4			= 8,
			WLT_I8			= 9,
			WLT_CY			= 10,
			WLT_R4			= 11,
			WLT_R8			= 12,
			WLT_DECIMAL		= 13,
			WLT_UIX			= 14,
			WLT_HWND		= 15,
			WLT_DSTRW		= 16,
			WLT_CARA		= 17,		// not supported
			WLT_PSTRA		= 18,		// not supported
			WLT_DSTRA		= 19,		// not supported
			WLT_SQLQUERYW	= 20,		// not supported
			WLT_PASCAL		= 21,		// not supported
			WLT_FIXE		= 22,		// not supported
			WLT_ASCIIZ		= 23,		// not supported
			WLT_DATEW		= 24,
			WLT_TIMEW		= 25,
			WLT_DATETIME	= 26,
			WLT_DUREE		= 27,
			WLT_BIN			= 28,		// not supported
			WLT_BUFFER		= 29,		// not supported
			WLT_MEMOIMG		= 30,		// not supported
			WLT_ANY			= 31,		// not supported
			WLT_AUT			= 32,		// not supported
			WLT_OLE			= 33,		// not supported
			WLT_ARR			= 34,
			/// <summary>
			/// This works out to 34 + 38 = 72, which makes WLT_CARW 81 and WLT_PSTRW 110; all three
			/// are derived from WLT_ARR, so they shift together if it changes.
			/// </summary>
			WLT_OBJET_NET	= WLT_ARR + 38,	// WLT_OBJET_NET = WLT_ARR + 38 (cf WDDotNetWL.h)
			WLT_CARW		= WLT_OBJET_NET + 9,
			WLT_PSTRW		= WLT_OBJET_NET + 38,
			/// <summary>
			/// A flag bit rather than a plain code: arrays are described as WLTF_DYN | WLT_ARR,
			/// which is 0x1000 | 34 = 4130, and the switches below match on that combined value.
			/// </summary>
			WLTF_DYN		= 0x1000,
		}
		/// <summary>
		/// Builds the method-cache key with CWDDotNetManager.s_GenerateKey from the type's
		/// ToString() text, the method name and the raw comma-separated parameter type list.
		/// </summary>
		private string __ConstruitCleMethode(CWDDotNetMethode clInfoMethode)
		{
			return CWDDotNetManager.s_GenerateKey(
				m_clType.ToString(),
				clInfoMethode.Nom,
				clInfoMethode.ParametreNET);
		}
		/// <summary>
		/// Picks a constructor by its position in reflection's array of constructors (public and
		/// non-public). An index outside the array, or a private constructor at that position,
		/// reports ErreurAllocation and returns null.
		/// </summary>
		private ConstructorInfo __clGetConstructeur(int nConstructeur, CWDDotNetOperation clOperation)
		{
			// nb: WL ne supporte pas le polymorphisme des constructeurs ;
			// on ne peut donc pas sélectionner un constructeur par nom,
			// comme pour les méthodes : on utilise l'indice.
			ConstructorInfo[] tabConstructeur = m_clType.GetConstructors(NET_GET_FLAGS);
			
			// The bounds test yields null instead of an IndexOutOfRangeException when
			// nConstructeur is negative or too large.
			ConstructorInfo c = (nConstructeur >= 0 && nConstructeur < tabConstructeur.Length) ? tabConstructeur[nConstructeur] : null;

			// Internal and protected constructors pass this test because NET_GET_FLAGS included
			// NonPublic; only private ones are refused.
			if (c != null && c.IsConstructor && !c.IsPrivate)
				return c;

			clOperation.ErreurAllocation(this);
			return null;
		}
		/// <summary>
		/// First tries an exact match on the declared parameter types, then falls back to scoring
		/// the public instance constructors against those same types. ErreurAllocation is reported
		/// only when both attempts fail; a type name that cannot be resolved returns null earlier,
		/// after ErreurTypeInconnu.
		/// </summary>
		private ConstructorInfo __clGetConstructeur(CWDDotNetMethode clInfoConstructeur, CWDDotNetOperation clOperation)
		{
			Type[] tabTypes = __clConstruitTabTypeParametre(clInfoConstructeur,
				clOperation);
			if (tabTypes == null)
				return null;
			
			// This overload of GetConstructor searches public instance constructors only.
			ConstructorInfo constructeurRetour = this.m_clType.GetConstructor(tabTypes);
			
			if ((constructeurRetour != null) && constructeurRetour.IsConstructor &&
				!constructeurRetour.IsPrivate)
			{
				return constructeurRetour;
			}

			// This fallback covers types that are close but not identical: for example, Int32
			// declared where the constructor takes Int64 scores 1 and can still be chosen.
			constructeurRetour = __clGetConstructorByList(clInfoConstructeur, clOperation, tabTypes);

			if ( (null != constructeurRetour) && constructeurRetour.IsConstructor && !constructeurRetour.IsPrivate)
				return constructeurRetour;
			
			clOperation.ErreurAllocation(this);
			return null;
		}
		/// <summary>
		/// Turns ParametreNET, a comma-separated list of names that Type.GetType can resolve, into
		/// a Type array of length NbParametre. With zero parameters the result is an empty array,
		/// not null. Null means one name failed to resolve and ErreurTypeInconnu has been reported.
		/// The list must hold at least NbParametre entries. The method is marked unsafe so that
		/// typeof(char *) can be written.
		/// </summary>
		private static unsafe Type[] __clConstruitTabTypeParametre(CWDDotNetMethode clInfoMethode,
			CWDDotNetOperation clOperation)
		{
			Type[] tabTypes = new Type[clInfoMethode.NbParametre];
			if (clInfoMethode.NbParametre > 0)
			{
				string csParam = clInfoMethode.ParametreNET;
				String[] tabTypeParam;

				tabTypeParam = csParam.Split(new char[]{','});

				for (int i = 0; i < clInfoMethode.NbParametre; i ++)
				{
					Type clType = Type.GetType(tabTypeParam[i]);
					if (clType == null)
					{
						clOperation.ErreurTypeInconnu(tabTypeParam[i]);
						return null;
					}
					// char* becomes char[], which WLTypeForDotNetType maps to the same string code
					// WLT_DSTRW.
					if (clType == typeof(char *))
						clType = typeof(char[]);
					tabTypes[i] = clType;
				}
			}
			return tabTypes;
		}
		/// <summary>
		/// Resolves a method through a cache. An Identifiant of 0 means not yet known: a key is
		/// built and looked up in the manager, and a nonzero ID fetches the MethodInfo directly. On
		/// a miss, the method is searched by exact name and types, then case-insensitively among
		/// all binding kinds. The method found is registered, and its ID is stored back into
		/// clInfoMethode for the next call.
		/// </summary>
		private MethodInfo __clGetMethode(CWDDotNetMethode clInfoMethode,
			CWDDotNetOperation clOperation)
		{
			String csCleMethode;

			if (clInfoMethode.Identifiant == 0)
			{
				// With parameters declared but no type list, neither a key nor a type array can be
				// built; returning null here, without an error, sends bAppelleMethode to its
				// runtime-type fallback.
				if ( (clInfoMethode.NbParametre > 0) && (0 == clInfoMethode.ParametreNET.Length) )
					return null;
				
				csCleMethode = __ConstruitCleMethode(clInfoMethode);
				// A result of 0 from the manager falls into the search branch below, exactly like
				// a fresh clInfoMethode.
				clInfoMethode.Identifiant = CWDDotNetManager.gclManager.nGetIDMethode(csCleMethode);
			}
			
			MethodInfo methodeRetour = null;
			if (clInfoMethode.Identifiant == 0)
			{
				Type[] tabTypes = __clConstruitTabTypeParametre(clInfoMethode,
					clOperation);
				if (tabTypes == null)
					return null;
		
				// This overload of GetMethod looks only at public members and needs the exact name
				// and exact parameter types.
				methodeRetour = m_clType.GetMethod(
						clInfoMethode.Nom,
						tabTypes);
				if (methodeRetour == null)
				{
					// The second try widens the search to non-public members and ignores case, so
					// a call spelled tostring can still reach ToString.
					methodeRetour = m_clType.GetMethod(
						clInfoMethode.Nom,
						BindingFlags.Instance |
						BindingFlags.Static |
						BindingFlags.Public |
						BindingFlags.NonPublic |
						BindingFlags.IgnoreCase,
						null,
						tabTypes,
						null);
					if (methodeRetour == null)
					{
						clOperation.ErreurMethodeInconnue(this, clInfoMethode); 
						return null;
					}
				}

				// Registering makes later calls with the same clInfoMethode take the direct
				// branch, which skips type parsing and the search.
				clInfoMethode.Identifiant = CWDDotNetManager.gclManager.nAjouteMethode(methodeRetour); 
			}
			else
			{
				methodeRetour = CWDDotNetManager.gclManager.clGetMethode(clInfoMethode.Identifiant); 
			}

			return methodeRetour;
		}
		/// <summary>
		/// Returns every method, instance or static, public or non-public, as candidates for
		/// name-and-score matching.
		/// </summary>
		private MethodInfo[] _pGetMethodList()
		{
			return m_clType.GetMethods( NET_GET_FLAGS);
		}
		/// <summary>
		/// Only public instance constructors are scoring candidates, a narrower set than the
		/// index-based lookup, which uses NET_GET_FLAGS.
		/// </summary>
		private ConstructorInfo[] _pGetConstructorList()
		{
			return m_clType.GetConstructors(
				BindingFlags.Public |
				BindingFlags.Instance);
		}
		/// <summary>
		/// Scores every method named clInfoMethode.Nom against the argument types and returns the
		/// best one. Returns null when no candidate can take the arguments.
		/// </summary>
		private MethodInfo __clGetMethodeByList(CWDDotNetMethode clInfoMethode,
										CWDDotNetOperation clOperation, Type[] tabObjectType)
		{	
			MethodInfo[] pTabMethInfo = _pGetMethodList();
			
			if (null == pTabMethInfo)
				return null;
			
			int i = __nGetMethodeByList(pTabMethInfo, clInfoMethode.Nom, clOperation, tabObjectType);
			if (i == -1)
				return null;

			return pTabMethInfo[i];
		}
		/// <summary>
		/// Reflection names every instance constructor .ctor, so matching on that name lets
		/// constructors be scored exactly like methods.
		/// </summary>
		private ConstructorInfo __clGetConstructorByList(CWDDotNetMethode clInfoMethode,
										CWDDotNetOperation clOperation, Type[] tabObjectType)
		{	
			ConstructorInfo[] pTabConstrInfo = this._pGetConstructorList(); 
			
			if (pTabConstrInfo == null) 
				return null;
			
			int i = __nGetMethodeByList(pTabConstrInfo, ".ctor", clOperation, tabObjectType);
			if (i == -1)
				return null; 
			
			return pTabConstrInfo[i];		
		}
		/// <summary>
		/// The score for a System.Object source, whose real type is unknown; it is high enough that
		/// any other possible conversion beats it.
		/// </summary>
		public const int	NOTE_CONVERSION_PIRE_CAS_POSSIBLE	= 1000;
		/// <summary>
		/// The score for a parameter that cannot take the argument. Sums are clamped to this value,
		/// so a single impossible parameter rules out the whole overload.
		/// </summary>
		public const int	NOTE_CONVERSION_IMPOSSIBLE			= int.MaxValue;
		
		/// <summary>
		/// Returns the cost of passing a pTypeSrc value to a pTypeDst parameter; lower is better.
		/// The checks run in order and the first match wins: 0 for the same type, 1 for a subclass,
		/// graded costs between integer widths, 50 between floating-point and integer types or into
		/// bool, 1000 from object, and int.MaxValue otherwise. Example: an int source for a uint
		/// parameter matches nothing and reaches the last line.
		/// </summary>
		private static int s_nEfficaciteConversionDotNetObjects(Type pTypeDst, Type pTypeSrc)
		{
			if (pTypeSrc.Equals(pTypeDst))
				return 0;

			// IsSubclassOf is false for the type itself and for interfaces, hence the separate
			// equality test above. Any other class or value type passed to an object parameter
			// scores 1 here.
			if (pTypeSrc.IsSubclassOf(pTypeDst))
				return 1;
			
			// Each signed destination has its own block. For example, for an int destination a
			// long source scores 10 and a ulong scores 20, while a short or ushort scores 1; for a
			// long destination a uint scores 1.
			if (pTypeDst.Equals(typeof(long)))
			{
				if (pTypeSrc.Equals(typeof(int))) return 1;
				if (pTypeSrc.Equals(typeof(short))) return 2;
				if (pTypeSrc.Equals(typeof(sbyte))) return 3;
			
				if (pTypeSrc.Equals(typeof(ulong))) return 10;
				if (pTypeSrc.Equals(typeof(uint))) return 1;
				if (pTypeSrc.Equals(typeof(ushort))) return 2;
				if (pTypeSrc.Equals(typeof(byte))) return 3;
			
				if (pTypeSrc.Equals(typeof(float)))  return 50;
				if (pTypeSrc.Equals(typeof(double)))  return 50;
			}
			
			if (pTypeDst.Equals(typeof(int)))
			{
				if (pTypeSrc.Equals(typeof(long))) return 10;
				if (pTypeSrc.Equals(typeof(short))) return 1;
				if (pTypeSrc.Equals(typeof(sbyte))) return 2;
			
				if (pTypeSrc.Equals(typeof(ulong))) return 20;
				if (pTypeSrc.Equals(typeof(uint))) return 10;
				if (pTypeSrc.Equals(typeof(ushort))) return 1;
				if (pTypeSrc.Equals(typeof(byte))) return 2;
			
				if (pTypeSrc.Equals(typeof(float))) return 50;
				if (pTypeSrc.Equals(typeof(double))) return 50;
			}
			
			if (pTypeDst.Equals(typeof(short)))
			{
				if (pTypeSrc.Equals(typeof(long))) return 20;
				if (pTypeSrc.Equals(typeof(int))) return 10;
				if (pTypeSrc.Equals(typeof(sbyte))) return 1;
			
				if (pTypeSrc.Equals(typeof(ulong))) return 30;
				if (pTypeSrc.Equals(typeof(uint))) return 20;
				if (pTypeSrc.Equals(typeof(ushort))) return 10;
				if (pTypeSrc.Equals(typeof(byte))) return 1;

				if (pTypeSrc.Equals(typeof(float))) return 50;
				if (pTypeSrc.Equals(typeof(double))) return 50;
			}

			if (pTypeDst.Equals(typeof(sbyte)))
			{	
				if (pTypeSrc.Equals(typeof(long))) return 30;
				if (pTypeSrc.Equals(typeof(int))) return 20;
				if (pTypeSrc.Equals(typeof(short))) return 10;
			
				if (pTypeSrc.Equals(typeof(ulong))) return 40;
				if (pTypeSrc.Equals(typeof(uint))) return 30;
				if (pTypeSrc.Equals(typeof(ushort))) return 20;
				if (pTypeSrc.Equals(typeof(byte))) return 10;

				if (pTypeSrc.Equals(typeof(float))) return 50;
				if (pTypeSrc.Equals(typeof(double))) return 50;
			}

			// The four signed destinations already returned 50 for floating sources in their
			// blocks, so in practice this test decides the unsigned destinations.
			if ( pTypeSrc.Equals(typeof(float)) || pTypeSrc.Equals(typeof(double)) )
			{
				if ( pTypeDst.Equals(typeof(long)) || pTypeDst.Equals(typeof(int)) ||
					pTypeDst.Equals(typeof(short)) || (pTypeDst.Equals(typeof(sbyte)) ||
					pTypeDst.Equals(typeof(ulong)) || pTypeDst.Equals(typeof(uint))
					|| pTypeDst.Equals(typeof(ushort)) || pTypeDst.Equals(typeof(byte)) ) )
				{
					return 50;

				}
			}
			
			// float into double widens and scores 1; double into float, below, scores 10. An int
			// source for a double parameter matches neither test and is impossible.
			if ( pTypeDst.Equals(typeof(double)) && pTypeSrc.Equals(typeof(float)) )
				return 1;

			if ( pTypeDst.Equals(typeof(float)) && pTypeSrc.Equals(typeof(double)) )
				return 10;

			// Any source into bool scores 50, and bool into any destination not matched above
			// scores 5, for example bool passed for a string parameter.
			if ( pTypeDst.Equals(typeof(bool)) )
				return 50;
			else if (pTypeSrc.Equals(typeof(bool)))
				return 5; 
			
			// Null arguments reach the scoring as System.Object (see bAppelleMethode). They score
			// 0 against object, 50 against bool, and this value against everything else.
			if ( pTypeSrc.Equals(typeof(System.Object))  )
				return NOTE_CONVERSION_PIRE_CAS_POSSIBLE; 
			
			return NOTE_CONVERSION_IMPOSSIBLE;
		}

				
		/// <summary>
		/// Scores each candidate. A wrong name or a wrong parameter count stays at int.MaxValue;
		/// otherwise the score is the sum of the per-parameter costs. A total of 0 returns at once.
		/// Otherwise the lowest score wins, and a tie goes to the earliest index because the
		/// comparison is strict. Returns -1 when every score is int.MaxValue, which includes an
		/// empty candidate list.
		/// </summary>
		private int __nGetMethodeByList(
			System.Reflection.MethodBase[] pTabMethodInfo,
			string csNomMethod, 
			CWDDotNetOperation clOperation, Type[] tabObjectType
			)
		{
			int		i;
			int		nNbPrm = tabObjectType.Length;
			int		nNbMeth = pTabMethodInfo.Length;
			// Scores share the indexing of pTabMethodInfo, so the returned index is valid in the
			// caller's array.
			int[]	Note = new int[nNbMeth];
			
			for ( i = 0; i < nNbMeth; i++)
			{
				System.Reflection.MethodBase mb = pTabMethodInfo[i];
				System.Reflection.ParameterInfo[]	tabParametre;
				int		nLongeur;
				int		j;
				
				Note[i] = NOTE_CONVERSION_IMPOSSIBLE;
				
				if (mb.Name.Equals(csNomMethod))
				{
					tabParametre = mb.GetParameters();
					nLongeur = tabParametre.Length;
					if (nLongeur == nNbPrm)
					{
						Note[i] = 0;
						for (j = 0;j < nLongeur; j++)
						{
							Type pTypeSrc = tabObjectType[j];
							ParameterInfo clParametre = tabParametre[j];
							Type pTypeDst = clParametre.ParameterType;
							
							// The sum is computed in long and clamped, so adding int.MaxValue to a
							// nonzero score cannot overflow into a negative value. For example,
							// arguments (Int32, String) against Foo(long, string) score 1 + 0 = 1.
							Note[i] = (int) Math.Min((long) Note[i] + s_nEfficaciteConversionDotNetObjects(pTypeDst, pTypeSrc), NOTE_CONVERSION_IMPOSSIBLE);
						}
						// An exact match cannot be beaten, so the search stops here. With no
						// arguments, the first same-named candidate without parameters scores 0
						// and wins.
						if ( 0 == Note[i] )
							return i; 
					}
				}
			}
			
			int nIndMeilleure = 0;
			int nMeilleureNote = NOTE_CONVERSION_IMPOSSIBLE;
			
			for (int k = 0; k < nNbMeth; k++)
			{
				if (Note[k] < nMeilleureNote)
				{
					nIndMeilleure = k;
					nMeilleureNote = Note[nIndMeilleure];
				}
			}
				
			// The lowest score may still be the 1000 object score; it counts as a match because
			// only int.MaxValue rules a candidate out.
			if (nMeilleureNote < NOTE_CONVERSION_IMPOSSIBLE)
			{
				return nIndMeilleure;
			}
			
			return -1;
		}
		
		/// <summary>
		/// Returns the field at position nMembre among all fields from GetFields(NET_GET_FLAGS). An
		/// out-of-range index reports ErreurAccesMembre(nMembre) and returns null.
		/// </summary>
		private System.Reflection.FieldInfo __clGetMembre(int nMembre, CWDDotNetOperation clOperation)
		{
			FieldInfo[] tabMembre = m_clType.GetFields(NET_GET_FLAGS);
			
			if (nMembre < 0 || nMembre >= tabMembre.Length)
			{	
				clOperation.ErreurAccesMembre(nMembre);
				return null;
			}
			
			return tabMembre[nMembre];
		}
		
		/// <summary>
		/// Case-sensitive field lookup by name. The callers pass bLecture true for a read and false
		/// for a write, so the error reported can tell the two apart.
		/// </summary>
		private System.Reflection.FieldInfo __clGetMembre(string csNomMembre, bool bLecture,
			CWDDotNetOperation clOperation)
		{
			FieldInfo membreRetour = m_clType.GetField(
				csNomMembre,
				NET_GET_FLAGS);

			if (membreRetour != null)
				return membreRetour;
			
			clOperation.ErreurAccesMembre(this, csNomMembre, bLecture);
			return null;
		}
		
		/// <summary>
		/// Quiet variant for the combined member/property accessors: exact case first, then
		/// ignoring case. No error is reported, so the caller can go on to try a property.
		/// </summary>
		private System.Reflection.FieldInfo __clGetMembre(string csNomMembre)
		{
			FieldInfo membreRetour = m_clType.GetField(
				csNomMembre,
				NET_GET_FLAGS);

			if (membreRetour == null)
			{
				membreRetour = m_clType.GetField(
					csNomMembre,
					System.Reflection.BindingFlags.IgnoreCase |
					NET_GET_FLAGS);
			}
			
			return membreRetour;
		}
		
		/// <summary>
		/// Returns the property at position nPropriete among all properties from
		/// GetProperties(NET_GET_FLAGS). An out-of-range index reports ErreurAccesPropriete and
		/// returns null.
		/// </summary>
		private System.Reflection.PropertyInfo __clGetPropriete(int nPropriete, CWDDotNetOperation clOperation)
		{
			PropertyInfo[] tabPropriete = m_clType.GetProperties(NET_GET_FLAGS);
			
			if (nPropriete < 0 || nPropriete >= tabPropriete.Length)
			{	
				clOperation.ErreurAccesPropriete(nPropriete);
				return null;
			}
			
			return tabPropriete[nPropriete];
		}
		
		/// <summary>
		/// Case-sensitive property lookup by name; bLecture passes read or write on to the error
		/// report.
		/// </summary>
		private System.Reflection.PropertyInfo __clGetPropriete(string csNomPropriete,
			bool bLecture, CWDDotNetOperation clOperation)
		{
			PropertyInfo proprieteRetour = m_clType.GetProperty(
				csNomPropriete,
				NET_GET_FLAGS);

			if (proprieteRetour != null)
				return proprieteRetour;
			
			clOperation.ErreurAccesPropriete(this, csNomPropriete, bLecture);
			return null;
		}

		/// <summary>
		/// Quiet property lookup: exact case first, then ignoring case, with no error reported.
		/// </summary>
		private System.Reflection.PropertyInfo __clGetPropriete(string csNomPropriete)
		{
			PropertyInfo proprieteRetour = m_clType.GetProperty(
				csNomPropriete,
				NET_GET_FLAGS);

			if (proprieteRetour == null)
			{
				proprieteRetour = m_clType.GetProperty(
					csNomPropriete,
					NET_GET_FLAGS |
					BindingFlags.IgnoreCase);
			}
			
			return proprieteRetour;
		}

		/// <summary>
		/// Maps a .NET type to the WL code used to convert it. By-ref types are unwrapped first, so
		/// ref and out parameters map like their element type. char[] maps to the string code;
		/// every other array, whatever its rank or element type, maps to WLTF_DYN | WLT_ARR.
		/// Anything else unmatched, including enums and nullable types, becomes WLT_OBJET_NET.
		/// </summary>
		private static WLType WLTypeForDotNetType(Type clType)
		{
			// nb : Passage par référence
			// on teste juste le basetype ( cela peut être utilise en IN, IN OUT et OUT )
			if (clType.IsByRef)
			{
				clType = clType.GetElementType();
			}

			if (clType == typeof(Boolean))
				return WLType.WLT_BOOL;
			else if (clType == typeof(Byte))
				return WLType.WLT_UI1;
			else if (clType == typeof(UInt16))
				return WLType.WLT_UI2;
			else if (clType == typeof(UInt32))
				return WLType.WLT_UI4;
			else if (clType == typeof(UInt64))
				return WLType.WLT_UI8;
			else if (clType == typeof(SByte))
				return WLType.WLT_I1;
			else if (clType == typeof(Int16))
				return WLType.WLT_I2;
			else if (clType == typeof(Int32))
				return WLType.WLT_I4;
			else if (clType == typeof(Int64))
				return WLType.WLT_I8;
			else if (clType == typeof(float))
				return WLType.WLT_R4;
			else if (clType == typeof(double))
				return WLType.WLT_R8;
			else if (clType == typeof(decimal))
				return WLType.WLT_DECIMAL;
			else if (clType == typeof(IntPtr))
				return WLType.WLT_UIX;
			else if (clType == typeof(Char))
				return WLType.WLT_CARW;
			else if (clType == typeof(String))
				return WLType.WLT_DSTRW;
			else if (clType == typeof(DateTime))
				return WLType.WLT_DATETIME;
			else if (clType == typeof(TimeSpan))
				return WLType.WLT_DUREE;
			
			else if (clType.IsArray)
			{
				// A char[] is exchanged as a WL string, matching the char* to char[] substitution
				// made when parameter types are parsed.
				if (clType.GetElementType() == typeof (char))
					return WLType.WLT_DSTRW;
				else
					return WLType.WLTF_DYN | WLType.WLT_ARR;
			}
			else
				return WLType.WLT_OBJET_NET;
		}

		/// <summary>
		/// clType must not be null, because every member dereferences m_clType.
		/// </summary>
		public CWDDotNetType(Type clType)
		{
			m_clType = clType;
		}
		
		/// <summary>
		/// Advances a multi-dimensional index like an odometer, with dimension 0 changing fastest;
		/// passing an upper bound resets that dimension to its lower bound and carries into the
		/// next one. Returns false only when the last dimension wraps, which leaves every index
		/// back at its start. For a 2x3 array the order is [0,0],[1,0],[0,1],[1,1],[0,2],[1,2], and
		/// the flat WL index follows this order in both conversion directions.
		/// </summary>
		private static bool __bElementSuivant(System.Array clTableau, int[] AccesTableauDotNet)
		{
			for (int i = 0; i < clTableau.Rank; i ++)
			{
				AccesTableauDotNet[i]++;
				if (AccesTableauDotNet[i] > clTableau.GetUpperBound(i))
				{
					AccesTableauDotNet[i] = clTableau.GetLowerBound(i);
				}
				else
				{
					// on a pas bouclé plein : on retourne true pour signaler qu'on en a encore a faire
					return true;
				}
			}
			
			// on est « bouclé »
			return false;
		}

		/// <summary>
		/// Creates a WL array shaped from clTableau, with an element code taken from the .NET
		/// element type (clType is the array type), then copies each element with a running flat
		/// index. Returns IntPtr.Zero when creation fails or when any element fails to convert.
		/// </summary>
		public static IntPtr NetArray2WLArray(System.Array clTableau, Type clType,
			CWDDotNetOperation clOperation)
		{
			// nb : suivant le type .net du tableau, le type wl correspondant peut etre different
			// on recupere les valeurs de conversion :
			IntPtr pTableau = clOperation.CreeTableau(clTableau,(int) WLTypeForDotNetType(clType.GetElementType()));

			if (IntPtr.Zero != pTableau)
			{
				// Starting each dimension at its own lower bound keeps arrays whose bounds do not
				// start at 0 working.
				int[] AccesTableauDotNet = new int[clTableau.Rank];

				for (int i = 0 ; i < clTableau.Rank ; i ++)
				{
					AccesTableauDotNet[i] = clTableau.GetLowerBound(i);
				}
				int nAccesTableauWL = 0;
				// An array with a zero-length dimension skips the loop, since GetValue at the
				// starting index would throw.
				bool bContinue = clTableau.Length > 0;
				while (bContinue)
				{
					object Valeur = clTableau.GetValue(AccesTableauDotNet);
					if (!__bNetObject2ArrayElement(pTableau, nAccesTableauWL,
								Valeur, clType.GetElementType(), clOperation))
						return IntPtr.Zero;
					nAccesTableauWL ++;
					bContinue = __bElementSuivant(clTableau, AccesTableauDotNet);
				}
			}
			
			return pTableau;
		}

		/// <summary>
		/// The reverse of NetArray2WLArray. GetInfoTableau gives the per-dimension sizes and the WL
		/// element code, a .NET array of clTypeElement (object when null) is created with those
		/// sizes, and elements are read in the same odometer order. clValeur is replaced only on
		/// success; when an element fails, the method returns false and clValeur is unchanged.
		/// </summary>
		public static bool bWLArray2NetArray(IntPtr pTableau, ref object clValeur,
			Type clTypeElement, CWDDotNetOperation clOperation)
		{
			// nb : suivant le type .net du tableau, le type wl correspondant peut etre different
			// on recupere les valeurs de conversion :
			int nTypeWL;
			int[] tabSize = clOperation.GetInfoTableau(pTableau, out nTypeWL);

			// Array.CreateInstance with a length array gives zero lower bounds, so every index
			// below starts at 0.
			Array clTableau = Array.CreateInstance((clTypeElement != null) ? clTypeElement : typeof(object), tabSize);

			// The product of the sizes, for example {2,3} gives 6; if any size is 0, nothing is
			// read.
			int nNbElemTotal = 1;
			int[] AccesTableauDotNet = new int[clTableau.Rank];
			for (int i = 0 ; i < clTableau.Rank ; i ++)
			{
				AccesTableauDotNet[i] = clTableau.GetLowerBound(i);
				nNbElemTotal *= tabSize[i];
			}
			
			if (nNbElemTotal > 0)
			{
				int nAccesTableauWL = 0;
				bool bContinue = true;
				while (bContinue)
				{
					object Valeur = null;
					// When clTypeElement is known, its code overrides nTypeWL inside the element
					// reader.
					if (!__bArrayElement2NetObject(pTableau, nAccesTableauWL,
						ref Valeur, clTypeElement, nTypeWL, clOperation))
						return false;
					clTableau.SetValue(Valeur, AccesTableauDotNet);
					nAccesTableauWL ++;
					bContinue = __bElementSuivant(clTableau, AccesTableauDotNet);
				}
			}

			clValeur = clTableau;
			return true;
		}
		
		/// <summary>
		/// Writes one .NET value into slot AccesTableauWL of a WL array, choosing the setter from
		/// the runtime type of the value. clType matters only for null: a string type gives a null
		/// string, anything else a null entry. Arrays other than char[] are converted recursively
		/// and stored as sub-arrays.
		/// </summary>
		private static bool __bNetObject2ArrayElement(IntPtr pTableau, int AccesTableauWL,
			object clValeur, Type clType, CWDDotNetOperation clOperation)
		{
			// nb : on ignore clType, qui peut être null
			if (clValeur == null)
			{
				if ( (clType != null) && clType == typeof(String) )
					return clOperation.SetTab_STR(pTableau, AccesTableauWL, null);
				else
					return clOperation.SetTab_NULL(pTableau, AccesTableauWL);
			}
			else
				clType = clValeur.GetType();

			if (clType.IsByRef)
				clType = clType.GetElementType();

			if (clType == typeof(Boolean))
				return clOperation.SetTab_BOOL(pTableau, AccesTableauWL, (Boolean) clValeur);
			else if (clType == typeof(Byte))
				return clOperation.SetTab_UI1(pTableau, AccesTableauWL, (Byte) clValeur);
			else if (clType == typeof(UInt16))
				return clOperation.SetTab_UI2(pTableau, AccesTableauWL, (UInt16) clValeur);
			else if (clType == typeof(UInt32))
				return clOperation.SetTab_UI4(pTableau, AccesTableauWL, (UInt32) clValeur);
			else if (clType == typeof(UInt64))
				return clOperation.SetTab_UI8(pTableau, AccesTableauWL, (UInt64) clValeur);
			else if (clType == typeof(SByte))
				return clOperation.SetTab_I1(pTableau, AccesTableauWL, (SByte) clValeur);
			else if (clType == typeof(Int16))
				return clOperation.SetTab_I2(pTableau, AccesTableauWL, (Int16) clValeur);
			else if (clType == typeof(Int32))
				return clOperation.SetTab_I4(pTableau, AccesTableauWL, (Int32) clValeur);
			else if (clType == typeof(Int64))
				return clOperation.SetTab_I8(pTableau, AccesTableauWL, (Int64) clValeur);
			else if (clType == typeof(float))
				return clOperation.SetTab_R4(pTableau, AccesTableauWL, (float) clValeur);
			else if (clType == typeof(double))
				return clOperation.SetTab_R8(pTableau, AccesTableauWL, (double) clValeur);
			else if (clType == typeof(decimal))
				return clOperation.SetTab_DECIMAL(pTableau, AccesTableauWL, (decimal) clValeur);
			else if (clType == typeof(IntPtr))
				return clOperation.SetTab_UIX(pTableau, AccesTableauWL, (IntPtr) clValeur);
			else if (clType == typeof(Char))
				return clOperation.SetTab_CAR(pTableau, AccesTableauWL, (Char) clValeur);
			else if (clType == typeof(String))
				return clOperation.SetTab_STR(pTableau, AccesTableauWL, (String) clValeur);
			else if (clType == typeof(DateTime))
				return clOperation.SetTab_DATETIME(pTableau, AccesTableauWL, (DateTime) clValeur);
			else if (clType == typeof(TimeSpan))
				return clOperation.SetTab_DUREE(pTableau, AccesTableauWL, (TimeSpan) clValeur);
			// Types not matched above arrive here, including enums and other value types; arrays
			// become strings or nested WL arrays, and anything else is stored as an opaque .NET
			// object.
			if (clType.IsArray)
			{
				// Pour mettre un tablea d'objet en tableau de caracteres
				if (clType.GetElementType() == typeof (char))
					return clOperation.SetTab_STR(pTableau, AccesTableauWL, new string((char[]) clValeur));
				else
				{
					// The recursion handles jagged arrays: each inner array becomes its own WL
					// array, stored in the outer slot.
					IntPtr pTableauFils =
						NetArray2WLArray((Array) clValeur, clType, clOperation);
					// Short-circuit evaluation keeps SetTab_ARR from being called when the inner
					// conversion returned IntPtr.Zero.
					return (pTableauFils != IntPtr.Zero) && (clOperation.SetTab_ARR(pTableau,
						AccesTableauWL, pTableauFils) == true);
				}
				
			}
			
			else
			{
				return clOperation.SetTab_OBJET_NET(pTableau, AccesTableauWL, clValeur);
			}
		}
		
		/// <summary>
		/// Same dispatch as __bNetObject2ArrayElement, but the target is stack slot nIndice. Unlike
		/// the array-element version, a char[] is not special-cased here; it becomes a WL array of
		/// WLT_CARW elements through NetArray2WLArray.
		/// </summary>
		private static bool bNetObject2StackLevel(int nIndice, object clValeur, Type clType,
			CWDDotNetOperation clOperation)
		{
			// nb : on ignore clType, qui peut être null
			if (clValeur == null)
			{
				// A null string keeps the string setter rather than SetPile_NULL, so the slot
				// stays string-typed.
				if ( (clType != null) && clType == typeof(string) )
					return clOperation.SetPile_STR(nIndice, null);
				else
					return clOperation.SetPile_NULL(nIndice);
			}
			else
				clType = clValeur.GetType();

			if (clType.IsByRef)
				clType = clType.GetElementType();

			if (clType == typeof(Boolean))
				return clOperation.SetPile_BOOL(nIndice, (Boolean) clValeur);
			else if (clType == typeof(Byte))
				return clOperation.SetPile_UI1(nIndice, (Byte) clValeur);
			else if (clType == typeof(UInt16))
				return clOperation.SetPile_UI2(nIndice, (UInt16) clValeur);
			else if (clType == typeof(UInt32))
				return clOperation.SetPile_UI4(nIndice, (UInt32) clValeur);
			else if (clType == typeof(UInt64))
				return clOperation.SetPile_UI8(nIndice, (UInt64) clValeur);
			else if (clType == typeof(SByte))
				return clOperation.SetPile_I1(nIndice, (SByte) clValeur);
			else if (clType == typeof(Int16))
				return clOperation.SetPile_I2(nIndice, (Int16) clValeur);
			else if (clType == typeof(Int32))
				return clOperation.SetPile_I4(nIndice, (Int32) clValeur);
			else if (clType == typeof(Int64))
				return clOperation.SetPile_I8(nIndice, (Int64) clValeur);
			else if (clType == typeof(float))
				return clOperation.SetPile_R4(nIndice, (float) clValeur);
			else if (clType == typeof(double))
				return clOperation.SetPile_R8(nIndice, (double) clValeur);
			else if (clType == typeof(decimal))
				return clOperation.SetPile_DECIMAL(nIndice, (decimal) clValeur);
			else if (clType == typeof(IntPtr))
				return clOperation.SetPile_UIX(nIndice, (IntPtr) clValeur);
			else if (clType == typeof(Char))
				return clOperation.SetPile_CAR(nIndice, (Char) clValeur);
			else if (clType == typeof(String))
				return clOperation.SetPile_STR(nIndice, (String) clValeur);
			else if (clType == typeof(DateTime))
				return clOperation.SetPile_DATETIME(nIndice, (DateTime) clValeur);
			else if (clType == typeof(TimeSpan))
				return clOperation.SetPile_DUREE(nIndice, (TimeSpan) clValeur);
		
			// Any array reaching this point, including a multi-dimensional one, is pushed as a
			// single WL array pointer.
			if (clType.IsArray)
			{
				IntPtr pTableau = NetArray2WLArray((Array) clValeur, clType, clOperation);
				return (pTableau != IntPtr.Zero) && (clOperation.SetPile_ARR(nIndice, pTableau) == true);
			}
			else
			{
				// Enums, structs and class instances that match no primitive go to the stack as
				// opaque .NET objects.
				return clOperation.SetPile_OBJET_NET(nIndice, clValeur);
			}
		}
		
		/// <summary>
		/// Reads one WL array slot into a .NET object. When the target element type is known, its
		/// code replaces nTypeWL; otherwise the code reported for the whole array is used. A code
		/// with no case here reports ErreurConversionDepuisWL and returns false. Some codes share a
		/// reader: WLT_CY and WLT_DECIMAL both give decimal, the three date and time codes give
		/// DateTime, and WLT_HWND reads like WLT_UIX.
		/// </summary>
		private static bool __bArrayElement2NetObject(IntPtr pTableau, int AccesTableauWL,
			ref object clValeur, Type clType, int nTypeWL, CWDDotNetOperation clOperation)
		{
			// nb : on ignore nTypeWL, au profit du type .NET qui est plus précis
			
			// parfois, on a nTypeWL WLT_EMPTY, mais clType est connu
			if (clType != null)
				nTypeWL = (int) WLTypeForDotNetType(clType);

			switch ((WLType) nTypeWL)
			{
				case WLType.WLT_BOOL :
					clValeur = clOperation.GetTab_BOOL(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_UI1 :
					clValeur = clOperation.GetTab_UI1(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_UI2 :
					clValeur = clOperation.GetTab_UI2(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_UI4 :
					clValeur = clOperation.GetTab_UI4(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_UI8 :
					clValeur = clOperation.GetTab_UI8(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_I1 :
					clValeur = clOperation.GetTab_I1(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_I2 :
					clValeur = clOperation.GetTab_I2(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_I4 :
					clValeur = clOperation.GetTab_I4(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_I8 :
					clValeur = clOperation.GetTab_I8(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_CY :
					clValeur = clOperation.GetTab_DECIMAL(pTableau, AccesTableauWL);
					break;

				case WLType.WLT_R4 :
					clValeur = clOperation.GetTab_R4(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_R8 :
					clValeur = clOperation.GetTab_R8(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_DECIMAL :
					clValeur = clOperation.GetTab_DECIMAL(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_UIX :
					clValeur = clOperation.GetTab_UIX(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_HWND :
					clValeur= clOperation.GetTab_UIX(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_CARW :
					clValeur = clOperation.GetTab_CAR(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_PSTRW :
					clValeur = clOperation.GetTab_STR(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_DSTRW :
					// When the target is char[], the string that was read is split into
					// characters, the reverse of how a char[] element is stored.
					clValeur = clOperation.GetTab_STR(pTableau, AccesTableauWL);
					// nb Pour les tableaux de caracteres
					if ((clType != null) && clType.IsArray)
						if (clType.GetElementType() == typeof (char))
							clValeur =((string)clValeur).ToCharArray();
					break;
					
				case WLType.WLT_DATEW :
					clValeur = clOperation.GetTab_DATETIME(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_TIMEW :
					clValeur = clOperation.GetTab_DATETIME(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_DATETIME :
					clValeur = clOperation.GetTab_DATETIME(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_DUREE :
					clValeur = clOperation.GetTab_DUREE(pTableau, AccesTableauWL);
					break;
					
				case WLType.WLT_OBJET_NET :
					clValeur = clOperation.GetTab_OBJET_NET(pTableau, AccesTableauWL);
					break;
					
				// Nested arrays are read with the element type one level below clType, or null
				// when that type is unknown.
				case WLType.WLTF_DYN | WLType.WLT_ARR :
					clValeur = clOperation.GetTab_ARR(pTableau, AccesTableauWL,
						(clType != null) ? clType.GetElementType() : null);
					break;

				default :
					clOperation.ErreurConversionDepuisWL(nTypeWL, clType);
					return false;
			}
			
			return true;
		}

		/// <summary>
		/// Reads stack slot nIndice into clValeur. The expected code (WLT_EMPTY when clType is
		/// null) is sent to ConvertitPile, and the code it returns, not the expected one, picks the
		/// getter. With no target type, the stack value's own type therefore decides the .NET type
		/// produced. Returns false for an unknown code or a null array pointer.
		/// </summary>
		public static bool bStackLevel2NetObject(int nIndice, ref object clValeur, Type clType,
			CWDDotNetOperation clOperation)
		{
			int nTypeWL;
			if (clType != null)
				nTypeWL = (int) WLTypeForDotNetType(clType);
			else
				nTypeWL = (int) WLType.WLT_EMPTY;

			nTypeWL = clOperation.ConvertitPile(nIndice, nTypeWL);

			switch ((WLType) nTypeWL)
			{
				case WLType.WLT_BOOL:
					clValeur = clOperation.GetPile_BOOL(nIndice);
					break;
					
				case WLType.WLT_UI1:
					clValeur = clOperation.GetPile_UI1(nIndice);
					break;

				case WLType.WLT_UI2:
					clValeur = clOperation.GetPile_UI2(nIndice);
					break;

				case WLType.WLT_UI4:
					clValeur = clOperation.GetPile_UI4(nIndice);
					break;
					
				case WLType.WLT_UI8:
					clValeur = clOperation.GetPile_UI8(nIndice);
					break;
					
				case WLType.WLT_I1:
					clValeur = clOperation.GetPile_I1(nIndice);
					break;
					
				case WLType.WLT_I2:
					clValeur = clOperation.GetPile_I2(nIndice);
					break;
					
				case WLType.WLT_I4:
					clValeur = clOperation.GetPile_I4(nIndice);
					break;
					
				case WLType.WLT_I8:
					clValeur = clOperation.GetPile_I8(nIndice);
					break;
					
				case WLType.WLT_CY:
					clValeur = clOperation.GetPile_DECIMAL(nIndice);
					break;
					
				case WLType.WLT_R4:
					clValeur = clOperation.GetPile_R4(nIndice);
					break;
					
				case WLType.WLT_R8:
					clValeur = clOperation.GetPile_R8(nIndice);
					break;
					
				case WLType.WLT_DECIMAL:
					clValeur = clOperation.GetPile_DECIMAL(nIndice);
					break;
					
				case WLType.WLT_UIX:
					clValeur = clOperation.GetPile_UIX(nIndice);
					break;
					
				case WLType.WLT_HWND:
					clValeur= clOperation.GetPile_UIX(nIndice);
					break;
					
				case WLType.WLT_CARW:
					clValeur = clOperation.GetPile_CAR(nIndice);
					break;
					
				case WLType.WLT_PSTRW:
					clValeur = clOperation.GetPile_STR(nIndice);
					break;
					
				case WLType.WLT_DSTRW:
					clValeur = clOperation.GetPile_STR(nIndice);
					// nb pour les tableaux de caractères
					if ((clType != null) && clType.IsArray)
						if (clType.GetElementType() == typeof (char))
							clValeur =((string)clValeur).ToCharArray();
					break;
					
				case WLType.WLT_DATEW:
					clValeur = clOperation.GetPile_DATETIME(nIndice);
					break;
					
				case WLType.WLT_TIMEW:
					clValeur = clOperation.GetPile_DATETIME(nIndice);
					break;
					
				case WLType.WLT_DATETIME:
					clValeur = clOperation.GetPile_DATETIME(nIndice);
					break;
					
				case WLType.WLT_DUREE:
					clValeur = clOperation.GetPile_DUREE(nIndice);
					break;
					
				case WLType.WLT_OBJET_NET:
					clValeur = clOperation.GetPile_OBJET_NET(nIndice);
					break;
					
				case WLType.WLTF_DYN | WLType.WLT_ARR :
					IntPtr pTableau = clOperation.GetPile_ARR(nIndice);				
					if (pTableau == IntPtr.Zero)
						return false;
					// A ref or out array parameter arrives as a by-ref type. Unwrapping it first
					// makes GetElementType below yield the array's element type: for example,
					// int[]& becomes int[] and then int.
					if ((clType != null) && clType.IsByRef)
						clType = clType.GetElementType();
					// Returns the array conversion result directly; the value goes into clValeur
					// only when that conversion succeeds.
					return bWLArray2NetArray(pTableau, ref clValeur, (clType != null) ? clType.GetElementType() : null, clOperation);

				default :
					clOperation.ErreurConversionDepuisWL(nTypeWL, clType);
					return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Builds the argument array from stack slots 0 to nNbParametre-1, converting each to its
		/// declared parameter type when one is given. Returns null as soon as one argument fails.
		/// The length comes from the stack count, so the parameter list must have at least that
		/// many entries.
		/// </summary>
		private static object[] WLPile2TabObject(System.Reflection.ParameterInfo[] clTabTypeParametre,
			CWDDotNetOperation clOperation)
		{
			int nNbParametre = clOperation.nNbParametre;
			object[] tabValeur = new object[nNbParametre];
			
			// on ne tient pas compte de nTypeParam si clTypeParam != null
			if (clTabTypeParametre != null)
			{
				for (int i = 0; i < nNbParametre; i ++)
					if (!bStackLevel2NetObject(i, ref tabValeur[i],
						clTabTypeParametre[i].ParameterType, clOperation))
						return null;
			}			
			else
			{
				for (int i = 0; i < nNbParametre; i ++)
					if (!bStackLevel2NetObject(i, ref tabValeur[i],
						null, clOperation))
						return null;
			}

			return tabValeur;
		}
		
		/// <summary>
		/// Success means every stack argument converted. The resulting array is what Invoke
		/// receives, and it is read back afterwards for by-ref results.
		/// </summary>
		private static bool __s_bPrepareParametreEntree(MethodBase clMethode,
			ref object[] clTabParametre, CWDDotNetOperation clOperation)
		{
			ParameterInfo[] clTabInfo = clMethode.GetParameters();
			
			clTabParametre = WLPile2TabObject(clTabInfo, clOperation);
			return ((0 == clOperation.nNbParametre) || (clTabParametre != null));
		}
		
		
		/// <summary>
		/// After Invoke, copies back to the stack each argument whose parameter is by-ref or an
		/// array. Invoke writes ref and out results into the argument array, and array contents may
		/// have changed. The return value then goes to slot -1; void methods and constructors push
		/// a null there. Any failure stops the copy and returns false.
		/// </summary>
		private static bool __s_bTraiteParametreSortie(MethodBase clMethode, object clRetour,
			Type clTypeRetour, object[] clTabParametre, CWDDotNetOperation clOperation)
		{
			ParameterInfo[] clTabInfo = clMethode.GetParameters();
			int nNbParametre = clOperation.nNbParametre;
			
			for (int i = 0; i < nNbParametre; i ++)
			{
				if ( (clTabInfo == null) || clTabInfo[i].ParameterType.IsByRef ||
					clTabInfo[i].ParameterType.IsArray)
				
				{
					if (!bNetObject2StackLevel(i, clTabParametre[i], clTabInfo[i].ParameterType,
						clOperation))
						return false;
				}
			}
						
			return bNetObject2StackLevel(-1, clRetour, clTypeRetour, clOperation);
		}
		
		private static bool __s_bTraiteValeurRetour(object clValeur, Type clType,
			CWDDotNetOperation clOperation)
		{
			return bNetObject2StackLevel(-1, clValeur, clType, clOperation);
		}
		
		/// <summary>
		/// A field or property write takes its single incoming value from stack slot 0.
		/// </summary>
		private static bool __s_bPrepareValeur(ref object clValeur, Type clTypeAttendu,
			CWDDotNetOperation clOperation)
		{
			return bStackLevel2NetObject(0, ref clValeur, clTypeAttendu, clOperation);
		}
		
		/// <summary>
		/// Creates an object with the constructor at position nConstructeur, converting stack
		/// arguments to its parameter types and writing by-ref arguments back. A failed lookup
		/// reports its error inside the lookup. A failed argument conversion returns null without
		/// ErreurAllocation. A null result or a failed write-back reports ErreurAllocation.
		/// Exceptions thrown by the constructor itself surface through Invoke as
		/// TargetInvocationException.
		/// </summary>
		public CWDDotNetInstance clAlloue(int nConstructeur, CWDDotNetOperation clOperation)
		{
			CWDDotNetInstance cInstance = new CWDDotNetInstance(this);
			
			ConstructorInfo constructeur = __clGetConstructeur(nConstructeur, clOperation);
			if (constructeur != null)
			{
				object[] tabParametre = null;
				if (__s_bPrepareParametreEntree(constructeur, ref tabParametre, clOperation))
				{
					cInstance.clObjet = constructeur.Invoke(tabParametre);
					if ( (cInstance.clObjet != null) && 
						__s_bTraiteParametreSortie(constructeur, null, null, tabParametre,
						clOperation))
						return cInstance;
					else clOperation.ErreurAllocation(this);
				}
			}
			
			return null;
		}

		/// <summary>
		/// Same as the index-based overload, but the constructor is chosen by signature, with the
		/// scoring fallback when the declared types do not match exactly.
		/// </summary>
		public CWDDotNetInstance clAlloue(CWDDotNetMethode clInfoConstructeur,
			CWDDotNetOperation clOperation)
		{
			CWDDotNetInstance cInstance = new CWDDotNetInstance(this);
		
			// A type reporting no constructors, for example a value type with none declared, is
			// created by Activator with default field values; any stack arguments are ignored.
			if (m_clType.GetConstructors(NET_GET_FLAGS).Length == 0)
			{
				// no constructor => create default for the object
				cInstance.clObjet = System.Activator.CreateInstance(m_clType);
				return cInstance;
			}
			ConstructorInfo constructeur = __clGetConstructeur(clInfoConstructeur, clOperation);
			if (constructeur != null)
			{
				object[] tabParametre = null;
				if (__s_bPrepareParametreEntree(constructeur, ref tabParametre, clOperation))
				{
					cInstance.clObjet = constructeur.Invoke(tabParametre);
					if ( (cInstance.clObjet != null) &&
						__s_bTraiteParametreSortie(constructeur, null, null, tabParametre,
						clOperation))
						return cInstance;
					else clOperation.ErreurAllocation(this);
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Calls a method on clInstance, which is null for static methods. The normal path resolves
		/// the method by declared signature. Whenever that yields null, including after
		/// ErreurMethodeInconnue has been reported, arguments are converted using their own WL
		/// types, and their runtime types drive the overload scoring. Both paths write back by-ref
		/// and array arguments and the return value. Returns false when nothing matches or a
		/// conversion fails.
		/// </summary>
		public bool bAppelleMethode(object clInstance, CWDDotNetMethode clInfoMethode,
			CWDDotNetOperation clOperation)
		{
			MethodInfo clMethode = __clGetMethode(clInfoMethode, clOperation);
			if (clMethode != null)
			{
				Object[] clTabParametre = null;
				if (__s_bPrepareParametreEntree(clMethode, ref clTabParametre, clOperation))
				{
					Object clRetour = clMethode.Invoke(clInstance, clTabParametre);
					
					return __s_bTraiteParametreSortie(clMethode, clRetour, clMethode.ReturnType,
						clTabParametre, clOperation);
				}
			}
			else
			{
				
                Object[] tabObject = WLPile2TabObject(null, clOperation);
				if ( (0 == clOperation.nNbParametre) || (null != tabObject) )
				{		
					Type[] tabType = new Type[clOperation.nNbParametre];
					
					for (int i = 0; i < clOperation.nNbParametre; i ++)
						tabType[i] = (tabObject[i] != null) ? tabObject[i].GetType() : typeof(object);
					
					clMethode = this.__clGetMethodeByList(clInfoMethode, clOperation, tabType);
					
					if ( (null != clMethode))
					{
						// The values converted before scoring are passed as they are; they are not
						// re-converted to the chosen overload's parameter types.
						Object clRetour = clMethode.Invoke(clInstance, tabObject);
						
						return __s_bTraiteParametreSortie(clMethode, clRetour, clMethode.ReturnType,
							tabObject, clOperation);
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Reads the field at position nMembre and pushes its value to slot -1, with the field's
		/// declared type deciding how a null value is written.
		/// </summary>
		public bool bGetMembre(object clInstance, int nMembre, CWDDotNetOperation clOperation)
		{
			FieldInfo clMembre = __clGetMembre(nMembre, clOperation);
			if (clMembre != null)
			{	
				object clValeur = clMembre.GetValue(clInstance);
				return __s_bTraiteValeurRetour(clValeur, clMembre.FieldType, clOperation);
			}
			
			return false;
		}
		
		/// <summary>
		/// Same as the index-based read, but the field is found by exact name; a missing name
		/// reports the error as a read.
		/// </summary>
		public bool bGetMembre(object clInstance, string sNomMembre, CWDDotNetOperation clOperation)
		{
			FieldInfo clMembre = __clGetMembre(sNomMembre, true, clOperation);
			if (clMembre != null)
			{	
				object clValeur = clMembre.GetValue(clInstance);
				return __s_bTraiteValeurRetour(clValeur, clMembre.FieldType, clOperation);
			}
			
			return false;
		}
		
		/// <summary>
		/// Converts stack slot 0 to the field's type before storing it; a failed conversion leaves
		/// the field untouched.
		/// </summary>
		public bool bSetMembre(object clInstance, int nMembre, CWDDotNetOperation clOperation)
		{
			FieldInfo clMembre = __clGetMembre(nMembre, clOperation);
			if (clMembre != null)
			{	
				object clValeur = null;
				
				if (__s_bPrepareValeur(ref clValeur, clMembre.FieldType, clOperation))
				{
					clMembre.SetValue(clInstance, clValeur);		
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Same as the index-based write, but the field is found by exact name; a missing name
		/// reports the error as a write.
		/// </summary>
		public bool bSetMembre(object clInstance, string sNomMembre, CWDDotNetOperation clOperation)
		{
			FieldInfo clMembre = __clGetMembre(sNomMembre, false, clOperation);
			if (clMembre != null)
			{	
				object clValeur = null;
				
				if (__s_bPrepareValeur(ref clValeur, clMembre.FieldType, clOperation))
				{
					clMembre.SetValue(clInstance, clValeur);		
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Property counterparts of the field accessors; the null index argument reads a property
		/// without indexer parameters.
		/// </summary>
		public bool bGetPropriete(object clInstance, int nPropriete, CWDDotNetOperation clOperation)
		{
			PropertyInfo clPropriete = __clGetPropriete(nPropriete, clOperation);
			if (clPropriete != null)
			{	
				object clValeur = clPropriete.GetValue(clInstance, null);
				return __s_bTraiteValeurRetour(clValeur, clPropriete.PropertyType, clOperation);
			}
			
			return false;
		}
		
		public bool bGetPropriete(object clInstance, string sNomPropriete, CWDDotNetOperation clOperation)
		{
			PropertyInfo clPropriete = __clGetPropriete(sNomPropriete, true, clOperation);
			if (clPropriete != null)
			{	
				object clValeur = clPropriete.GetValue(clInstance, null);
				return __s_bTraiteValeurRetour(clValeur, clPropriete.PropertyType, clOperation);
			}
			
			return false;
		}
		
		public bool bSetPropriete(object clInstance, int nPropriete, CWDDotNetOperation clOperation)
		{
			PropertyInfo clPropriete = __clGetPropriete(nPropriete, clOperation);
			if (clPropriete != null)
			{	
				object clValeur = null;
				
				if (__s_bPrepareValeur(ref clValeur, clPropriete.PropertyType, clOperation))
				{
					clPropriete.SetValue(clInstance, clValeur, null);		
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Converts slot 0 to the property type and then calls the setter; a failed conversion
		/// skips the setter.
		/// </summary>
		public bool bSetPropriete(object clInstance, string sNomPropriete, CWDDotNetOperation clOperation)
		{
			PropertyInfo clPropriete = __clGetPropriete(sNomPropriete, false, clOperation);
			if (clPropriete != null)
			{	
				object clValeur = null;
				
				if (__s_bPrepareValeur(ref clValeur, clPropriete.PropertyType, clOperation))
				{
					clPropriete.SetValue(clInstance, clValeur, null);		
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// When a field and a property both match the name, the field wins, because it is looked up
		/// first. ErreurLectureMembrePropriete is reported only when neither exists.
		/// </summary>
		public bool bGetMembrePropriete(object clInstance, string sMembrePropriete, CWDDotNetOperation clOperation)
		{
			// ce cas est utilisé lorsqu'on lit un membre ou une propriété par son nom sans
			// connaître le contexte (Membre.Nom)
			object clValeur;
			Type clType;

			FieldInfo clMembre = __clGetMembre(sMembrePropriete);
			if (clMembre != null)
			{
				clValeur = clMembre.GetValue(clInstance);
				clType = clMembre.FieldType;
			}
			else
			{
				PropertyInfo clPropriete = __clGetPropriete(sMembrePropriete);
				if (clPropriete != null)
				{
					clValeur = clPropriete.GetValue(clInstance, null);
					clType = clPropriete.PropertyType;
				}
				else
				{
					clOperation.ErreurLectureMembrePropriete(this, sMembrePropriete);
					return false;
				}
			}
				
			return __s_bTraiteValeurRetour(clValeur, clType, clOperation);
		}
		
		/// <summary>
		/// A field is tried first, then a property, each with a case-insensitive retry.
		/// ErreurEcritureMembrePropriete is reported only when neither exists; a failed value
		/// conversion returns false without that error.
		/// </summary>
		public bool bSetMembrePropriete(object clInstance, string sMembrePropriete, CWDDotNetOperation clOperation)
		{
			// ce cas est utilisé lorsqu'on lit un membre ou une propriété par son nom sans
			// connaître le contexte (Membre.Nom)
			FieldInfo clMembre = __clGetMembre(sMembrePropriete);
			if (clMembre != null)
			{
				object clValeur = null;
				
				if (__s_bPrepareValeur(ref clValeur, clMembre.FieldType, clOperation))
				{
					clMembre.SetValue(clInstance, clValeur);		
					return true;
				}
				
				return false;
			}
			else
			{
				PropertyInfo clPropriete = __clGetPropriete(sMembrePropriete);
				if (clPropriete != null)
				{
					object clValeur = null;

					if (__s_bPrepareValeur(ref clValeur, clPropriete.PropertyType, clOperation))
					{
						clPropriete.SetValue(clInstance, clValeur, null);
						return true;
					}

					return false;
				}
			}				
			
			clOperation.ErreurEcritureMembrePropriete(this, sMembrePropriete);
			return false;
		}

		#region Données membres (private)
		/// <summary>
		/// The wrapped type, assigned only in the constructor.
		/// </summary>
		private Type	m_clType;
		#endregion
		
		#region Propriétés
		/// <summary>
		/// The short name without namespace, unlike the ToString() text used in method cache keys.
		/// </summary>
		public string TypeName
		{
			get { return m_clType.Name; }
		}
		#endregion
	}
}
