using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

namespace WL
{
	// Gère l'ensemble des assemblages .NET et la correspndance entre les noms et les objets.
	class CWDDotNetManager
	{
		#region Chargement des objets .net

		// Charge un assemblage
		private Assembly clChargeAssemblage(string sAssemblage)
		{
			// Tries four loads in order and keeps the first that succeeds: LoadFrom then Load of
			// the file name, then of that name without its last extension. Failures are swallowed
			// and null comes back if all fail. Example: "C:\lib\BT60.dll" tries "BT60.dll", then
			// "BT60".
			Assembly clAssemblage = null;
			// Retire les noms de chemins
			string[] atsPath = sAssemblage.Split('\\');
			// Only the part after the last backslash is kept, so LoadFrom resolves it against the
			// current directory.
			String sNomSansPath = atsPath[atsPath.Length - 1];
			// Charge l'assemblage depuis un fichier
			try
			{
				clAssemblage = Assembly.LoadFrom(sNomSansPath);
			}
			catch (Exception)
			{
			}
			if (clAssemblage == null)
			{
				// Charge l'assemblage par son nom
				try
				{
					clAssemblage = Assembly.Load(sNomSansPath);
				}
				catch (Exception)
				{
				}
				if (clAssemblage == null)
				{
					// Retire le .dll
					String[] atsNom = sNomSansPath.Split('.');
					// Math.Max keeps at least one part: "BT60" stays "BT60" and "a.b.dll" becomes
					// "a.b".
					String sNomSansExt = String.Join(".", atsNom, 0, Math.Max(atsNom.Length - 1, 1));
					try
					{
						clAssemblage = Assembly.LoadFrom(sNomSansExt);
					}
					catch (Exception)
					{
					}
					if (clAssemblage == null)
					{
						try
						{
							clAssemblage = Assembly.Load(sNomSansExt);
						}
						catch (Exception)
						{
						}
					}
				}
			}
			if (clAssemblage != null)
			{
				// Kept so that later lookups find types in it without loading it again.
				clTabAssemblage.Add(clAssemblage);
				return clAssemblage;
			}
			return null;
		}

		// Extrait le type d'une classe .NET
		private Type __clGetTypeDotNet(string sAssemblage, string sNomCompletClasse)
		{
			// Charge le type
			Type clType = Type.GetType(sNomCompletClasse);
			// Type.GetType without an assembly name searches only the calling assembly and
			// mscorlib. The loaded list is tried next, and sAssemblage is loaded only after that.
			if (clType != null)
				return clType;
			// Parcourt les assemblages déjà chargés
			foreach (Assembly clAssemblage in clTabAssemblage)
			{
				clType = clAssemblage.GetType(sNomCompletClasse);
				if (clType != null)
					return clType;
			}
			// Charge l'assemblage
			Assembly clAssemblageLu = clChargeAssemblage(sAssemblage);
			if (clAssemblageLu == null)
				return null;
			return clAssemblageLu.GetType(sNomCompletClasse);
		}

		public CWDDotNetType clGetType(CWDDotNetClasse clClasse)
		{
			// Extrait les champs
			String sAssemblage = clClasse.Assemblage;
			String sNomCompletClasse;
			String sNomClasse = clClasse.Classe;
			// Classe imbriquée cherche +
			sNomClasse = sNomClasse.Replace(".", "+");
			// Reflection names nested classes with '+', e.g. class "A.B" in namespace "N" gives
			// "N.A+B".
			if (clClasse.NameSpace != null && clClasse.NameSpace.Length > 0)
				sNomCompletClasse = clClasse.NameSpace + "." + sNomClasse;
			else
				sNomCompletClasse = sNomClasse;
			// Cherche le type
			Type clType = __clGetTypeDotNet(sAssemblage, sNomCompletClasse);
			if (clType != null)
				return new CWDDotNetType(clType);
			return null;
		}

		#endregion
		#region Gestion de la liste des membres

		public	int							nGetIDMethode(string csMethode)
		{
			int nMethode = 0;
			try
			{
				// An unknown key gives null, and the cast throws and is caught, so 0 means not
				// found. Keys have the s_GenerateKey format.
				nMethode = (int) m_clMethodsHashtable[csMethode];
			}
			catch {}
			return nMethode;
		}

		public MethodInfo clGetMethode(int nIdentifiant)
		{
			// IDs start at 1 so that 0 can mean none; ID 1 is list index 0. An index past the end
			// throws and gives null.
			int nIndexTableau = nIdentifiant - 1;
			if (nIndexTableau < 0)
				return null;
			try
			{
	#pragma warning disable 168
				return (MethodInfo) m_clMethodsList[nIndexTableau];
	#pragma warning restore 168
			}
			catch
			{
				return null;
			}
		}

		public	int							nAjouteMethode
		(
			MethodInfo						clMethode
		)
		{
			String sKey = s_GenerateKey(clMethode);
			int nIDMethode = 0;
			// The same key always gives the same ID, so a method added twice keeps a single list
			// entry.
			if (!m_clMethodsHashtable.ContainsKey(sKey))
			{
				// Ajoute le membre à la fin de la liste
				nIDMethode = m_clMethodsList.Add(clMethode);
				// Retourne l'ID du membre qui commence à 1
				int nID = nIDMethode + 1;
				m_clMethodsHashtable.Add(sKey, nID);
				nIDMethode = nID;
			}
			else
			{
				// Cette méthode existe déjà
				nIDMethode = (int) m_clMethodsHashtable[sKey];
			}
			return nIDMethode;
		}

		// Génère une clé d'accès unique pour ce type de méthode.
		static public string s_GenerateKey(MethodInfo clMethode)
		{
			// Extract classname, method name and all parameter types
			String className = clMethode.DeclaringType.FullName;
			String methodName = clMethode.Name;
			String parameters = "";
			ParameterInfo[] clParameters = clMethode.GetParameters();
			foreach (ParameterInfo param in clParameters)
			{
				if (parameters.Length > 0)
					parameters += ',';
				// Parameter types enter by short Name, without their namespace.
				parameters += param.ParameterType.Name;
			}

			return s_GenerateKey(className, methodName, parameters);
		}

		// Sous routine pour générer la clé
		static public string s_GenerateKey(
			String sClassName,
			String sMethodName,
			String sParameters)
		{
			// Example key: "WL.CWDParamList::AddParam(Object". No closing parenthesis is appended.
			String sKey = sClassName;
			sKey += "::";
			sKey += sMethodName;
			sKey += "(";
			sKey += sParameters;
			return sKey;
		}

		#endregion

		// Liste des assemblages chargés
		private List<Assembly>			clTabAssemblage		= new List<Assembly>();

		// Pour optimiser la recherche de méthodes
		public	Hashtable				m_clMethodsHashtable	= new Hashtable();
		public  ArrayList				m_clMethodsList			= new ArrayList();

		public CWDDotNetManager()
		{
		}

		/// <summary>
		/// Single process-wide manager, holding one method table and one assembly list.
		/// </summary>
		static public CWDDotNetManager gclManager = new CWDDotNetManager();

	}
}
