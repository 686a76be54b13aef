/*
 * Wraps a .NET object together with its CWDDotNetType and lets it travel as a COM IUnknown
 * pointer: pGetPointerForThis creates and caches the pointer, clGetInstanceForPointer turns a
 * pointer back into the instance, and bLibere releases the pointer and drops the object. Static
 * helpers compare two instances and apply bitwise OR, XOR, AND and NOT to enum values, returning
 * new instances of the same enum type.
 */
using System;
using System.Runtime.InteropServices;

namespace WL
{
	/// <summary>
	/// Un objet Instance contient un objet dot net
	/// </summary>
	class CWDDotNetInstance
	{
		private		object				m_clObjet;		// Objet .net de l'instance
		public		object				clObjet
		{
			get	{return	m_clObjet;}
			set	{m_clObjet = value;}
		}
		private		CWDDotNetType		m_clType;		// Type de l'objet .net
		public		CWDDotNetType		clType
		{ get { return m_clType; } }

		/// <summary>
		/// Cached IUnknown pointer for this wrapper; it stays zero until pGetPointerForThis runs
		/// and is released by bLibere.
		/// </summary>
		private		IntPtr				m_pThis = IntPtr.Zero;

		public CWDDotNetInstance(CWDDotNetType clType)
		{
			m_clType = clType;
		}

		/// <summary>
		/// The copy shares the wrapped object reference and type but starts with no pointer, so it
		/// gets its own pointer if asked.
		/// </summary>
		public CWDDotNetInstance(CWDDotNetInstance clSource)
		{
			this.m_clObjet	= clSource.m_clObjet;
			m_clType	= clSource.m_clType;
		}

		/// <summary>
		/// The type is taken from the object's runtime type, so clObjet cannot be null here.
		/// </summary>
		public CWDDotNetInstance(Object clObjet)
		{
			m_clObjet = clObjet;
			m_clType = new CWDDotNetType(clObjet.GetType());
		}

		public IntPtr pGetPointerForThis()
		{
			// GetIUnknownForObject adds a COM reference; caching the pointer means repeated calls
			// add no more references, and bLibere releases that single one.
			if (m_pThis == IntPtr.Zero)
				m_pThis = Marshal.GetIUnknownForObject(this);
			return m_pThis;
		}
		
		public static CWDDotNetInstance clGetInstanceForPointer(IntPtr pInstance)
		{
			if (pInstance == IntPtr.Zero)
				return null;
			// The cast throws if the pointer does not refer to a CWDDotNetInstance.
			return (CWDDotNetInstance) Marshal.GetObjectForIUnknown(pInstance);
		}

		public static bool bCompareInstance(CWDDotNetInstance clInstance1, CWDDotNetInstance clInstance2)
		{
			// Any exception raised during the comparison makes the result false.
			try
			{
				// Cas des deux null
				if (clInstance1 == null && clInstance2 == null)
					return true;
				// Un seul null
				if (clInstance1 == null || clInstance2 == null)
					return false;

				// Extrait les objets
				Object clObjet1 = clInstance1.clObjet;
				Object clObjet2 = clInstance2.clObjet;
				// Cas des deux null
				if (clObjet1 == null && clObjet2 == null)
					return true;
				// Un seul null
				if (clObjet1 == null || clObjet2 == null)
					return false;

				// Si les deux objets sont des classes
				Type clType1 = clObjet1.GetType();
				Type clType2 = clObjet2.GetType();
				// Class objects match only by identity, so two distinct strings with the same text
				// are unequal; value types use Equals, so two boxed ints holding 5 are equal.
				if (clType1.IsClass && clType2.IsClass)
				{
					// Comparaison des pointeurs
					if (Object.ReferenceEquals(clObjet1, clObjet2))
						return true;
				}
				else
				{
					// Comparaison des valeurs
					if (Object.Equals(clObjet1, clObjet2))
						return true;
				}
			}
			catch (Exception)
			{
			}

			return false;
		}

		// Extrait int d'un objet de type enum
		private static bool __s_bExtraitValeurEnum
			(
				Object								clObjet1,
				Object								clObjet2,
				out	int								nValeur1,
				out	int								nValeur2,
				out Type							clType,
				CWDDotNetOperation					clOperation
			)
		{
			nValeur1 = 0;
			nValeur2 = 0;
			clType = clObjet1.GetType();
			Enum clEnum1;
			Enum clEnum2;
			Type clTypeEnum2;
			clTypeEnum2 = clObjet2.GetType();
			// Both objects must have exactly the same runtime type, so values from two different
			// enum types are refused.
			if (clType != clTypeEnum2)
				return false;
			clEnum1 = clObjet1 as Enum;
			if (clEnum1 == null)
				return false;
			clEnum2 = clObjet2 as Enum;
			if (clEnum2 == null)
				return false;
			// Convert.ToInt32 throws OverflowException when the enum's value does not fit in an
			// int, such as a uint-based value above int.MaxValue.
			nValeur1 = Convert.ToInt32(clEnum1);
			nValeur2 = Convert.ToInt32(clEnum2);
			return true;
		}

		private static bool __s_bExtraitValeurEnum
			(
				Object								clObjet,
				out	int								nValeur,
				out Type							clType,
				CWDDotNetOperation					clOperation
			)
		{
			nValeur = 0;
			clType = clObjet.GetType();
			Enum clEnum;
			clEnum = clObjet as Enum;
			if (clEnum == null)
				return false;
			nValeur = Convert.ToInt32(clEnum);
			return true;
		}

		public static CWDDotNetInstance OuBinaire(CWDDotNetInstance  clInstance1, CWDDotNetInstance    clInstance2, CWDDotNetOperation clOperation)
		{
			int nValeur1;
			int nValeur2;
			Type clType;
			if (!__s_bExtraitValeurEnum(clInstance1.clObjet, clInstance2.clObjet, out nValeur1, out nValeur2, out clType, clOperation))
				return null;
			// Enum.ToObject rebuilds the enum type, so flags 1 | 4 give 5 even when no member is
			// named 5.
			return new CWDDotNetInstance(Enum.ToObject(clType, nValeur1 | nValeur2));
		}

		public static CWDDotNetInstance OuExBinaire(CWDDotNetInstance  clInstance1, CWDDotNetInstance    clInstance2, CWDDotNetOperation clOperation)
		{
			int nValeur1;
			int nValeur2;
			Type clType;
			if (!__s_bExtraitValeurEnum(clInstance1.clObjet, clInstance2.clObjet, out nValeur1, out nValeur2, out clType, clOperation))
				return null;
			return new CWDDotNetInstance(Enum.ToObject(clType, nValeur1 ^ nValeur2));
		}

		public static CWDDotNetInstance EtBinaire(CWDDotNetInstance  clInstance1, CWDDotNetInstance    clInstance2, CWDDotNetOperation clOperation)
		{
			int nValeur1;
			int nValeur2;
			Type clType;
			if (!__s_bExtraitValeurEnum(clInstance1.clObjet, clInstance2.clObjet, out nValeur1, out nValeur2, out clType, clOperation))
				return null;
			return new CWDDotNetInstance(Enum.ToObject(clType, nValeur1 & nValeur2));
		}

		public static CWDDotNetInstance NonBinaire(CWDDotNetInstance  clInstance, CWDDotNetOperation clOperation)
		{
			int nValeur;
			Type clType;
			if (!__s_bExtraitValeurEnum(clInstance.clObjet, out nValeur, out clType, clOperation))
				return null;
			// Inverting an int flips every bit, so a value of 1 becomes -2.
			return new CWDDotNetInstance(Enum.ToObject(clType, ~nValeur));
		}

		/// <summary>
		/// Succeeds only when the wrapped object is an enum, giving its int value.
		/// </summary>
		public static bool bObjectToInt(CWDDotNetInstance clInstance, out int nValeur, CWDDotNetOperation clOperation)
		{
			Type clType;
			return __s_bExtraitValeurEnum(clInstance.clObjet, out nValeur, out clType, clOperation);
		}

		public bool bLibere(CWDDotNetOperationInfo clInfoOperationDotNet)
		{
			if (m_pThis != IntPtr.Zero)
				Marshal.Release(m_pThis);
			// The pointer is cleared so a later pGetPointerForThis creates a new one instead of
			// returning the released pointer.
			m_pThis = IntPtr.Zero;
			m_clObjet = null;
			return true;
		}
	}
}
