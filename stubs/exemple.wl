// Exemple : le code WL de l'application, joué par la VM de remplacement (stubs/wp200vm.c)
AppelStatique mscorlib System Math Max(System.Int32,System.Int32) I4:3 I4:7
sb = AlloueObjetNom mscorlib System.Text StringBuilder (System.String) STR:"Bonjour "
AppelInstance @sb Append(System.String) STR:WinDev
GetProprieteInstanceNom @sb Length
AppelInstance @sb ToString
AppelStatique mscorlib System Int32 TryParse(System.String,System.Int32&) STR:42 I4:0
r = GetMembreStatiqueNom mscorlib System.IO FileAccess Read
w = GetMembreStatiqueNom mscorlib System.IO FileAccess Write
rw = OuBinaire @r @w
ObjectToInt @rw
AppelStatique mscorlib System Convert ToBase64String(System.Byte[]) UI1[3]:1,2,3
AppelStatique mscorlib System Inconnu Rien
LibereObjet @sb
