using System;
using System.Runtime.InteropServices;

namespace WL
{
	// Structures échangées entre la VM WinDev et .NET (même disposition que côté VM)

	// Opération en cours : nombre de paramètres et pile de la VM
	[StructLayout(LayoutKind.Sequential)]
	class CWDDotNetOperationInfo
	{
		public int		NbParametre;
		public IntPtr	OperationDotNet;
	}

	// Classe .NET désignée par le code WL (BSTR)
	[StructLayout(LayoutKind.Sequential)]
	class CWDDotNetClasseInfo
	{
		public IntPtr	Assemblage;
		public IntPtr	NameSpace;
		public IntPtr	Classe;
	}

	// Méthode ou constructeur : nom et types .NET des paramètres séparés par des virgules (BSTR)
	[StructLayout(LayoutKind.Sequential)]
	class CWDDotNetMethodeInfo
	{
		public IntPtr	Nom;
		public IntPtr	ParametreNET;
		public int		NbParametre;
		public int		Identifiant;
	}

	// Membre ou propriété désigné par son nom (BSTR)
	[StructLayout(LayoutKind.Sequential)]
	class CXInfoMembreDotNet
	{
		public IntPtr	Nom;
	}

	// Description d'un tableau WL
	[StructLayout(LayoutKind.Sequential)]
	class CWDTableau
	{
		public int NbDimension, NbElement;
		public int Dimension0, Dimension1, Dimension2, Dimension3, Dimension4;
		public int Dimension5, Dimension6, Dimension7, Dimension8, Dimension9;
		public int TypeElement;
	}

	[StructLayout(LayoutKind.Sequential)]
	class CWDDateTime
	{
		public int Annee, Mois, Jour, Heure, Minute, Seconde, Milli;
	}

	[StructLayout(LayoutKind.Sequential)]
	class CWDDuree
	{
		public int Jour, Heure, Minute, Seconde, Milli;
	}

	// Table des fonctions .NET appelées par la VM
	[StructLayout(LayoutKind.Sequential)]
	class CWDDotNetTypeManip
	{
		public IntPtr pDelegateAppelStatique;
		public IntPtr pDelegateGetMembreStatique;
		public IntPtr pDelegateGetMembreStatiqueNom;
		public IntPtr pDelegateSetMembreStatique;
		public IntPtr pDelegateSetMembreStatiqueNom;
		public IntPtr pDelegateGetProprieteStatique;
		public IntPtr pDelegateGetProprieteStatiqueNom;
		public IntPtr pDelegateSetProprieteStatique;
		public IntPtr pDelegateSetProprieteStatiqueNom;
		public IntPtr pDelegateAlloueObjet;
		public IntPtr pDelegateAlloueObjetNom;
		public IntPtr pDelegateAppelInstance;
		public IntPtr pDelegateGetMembreInstance;
		public IntPtr pDelegateGetMembreInstanceNom;
		public IntPtr pDelegateSetMembreInstance;
		public IntPtr pDelegateSetMembreInstanceNom;
		public IntPtr pDelegateGetProprieteInstance;
		public IntPtr pDelegateGetProprieteInstanceNom;
		public IntPtr pDelegateSetProprieteInstance;
		public IntPtr pDelegateSetProprieteInstanceNom;
		public IntPtr pDelegateGetMembreProprieteInstance;
		public IntPtr pDelegateSetMembreProprieteInstance;
		public IntPtr pDelegateLibereObjet;
		public IntPtr pDelegateCopieObjet;
		public IntPtr pDelegateCompareInstance;
		public IntPtr pDelegateOuBinaire;
		public IntPtr pDelegateOuExBinaire;
		public IntPtr pDelegateEtBinaire;
		public IntPtr pDelegateNonBinaire;
		public IntPtr pDelegateObjectToInt;
	}

	// Classe désignée par le code WL, noms lus
	class CWDDotNetClasse
	{
		private CWDDotNetClasseInfo	m_clInfo;

		public CWDDotNetClasse(CWDDotNetClasseInfo clInfo)
		{
			m_clInfo = clInfo;
			Assemblage = Marshal.PtrToStringBSTR(clInfo.Assemblage);
			NameSpace = Marshal.PtrToStringBSTR(clInfo.NameSpace);
			Classe = Marshal.PtrToStringBSTR(clInfo.Classe);
		}

		public string Assemblage { get; private set; }
		public string NameSpace { get; private set; }
		public string Classe { get; private set; }
		public CWDDotNetClasseInfo Info { get { return m_clInfo; } }
	}

	// Méthode désignée par le code WL, noms lus
	class CWDDotNetMethode
	{
		private CWDDotNetMethodeInfo	m_clInfo;

		public CWDDotNetMethode(CWDDotNetMethodeInfo clInfo)
		{
			m_clInfo = clInfo;
			Nom = Marshal.PtrToStringBSTR(clInfo.Nom);
			ParametreNET = Marshal.PtrToStringBSTR(clInfo.ParametreNET);
		}

		public string Nom { get; set; }
		public string ParametreNET { get; set; }
		public int NbParametre
		{
			get { return m_clInfo.NbParametre; }
			set { m_clInfo.NbParametre = value; }
		}
		public int Identifiant
		{
			get { return m_clInfo.Identifiant; }
			set { m_clInfo.Identifiant = value; }
		}
		public CWDDotNetMethodeInfo Info { get { return m_clInfo; } }
	}
}
