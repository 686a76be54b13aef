// Exemple : le code WL de l'application, joué par la VM de remplacement (stubs/wp200vm.c).
// À lancer avec CAB_ETIQUETTES="3760001;3760002" (les étiquettes sous le lecteur) et CAB_CLAVIER=2
// (l'état du clavier du Lynx).

// Lecteur du Datalogic Lynx
lynx = AlloueObjetNom BT60.dll LorsaLix CABLYNX
AppelInstance @lynx InitCAB
Temporisation 50
GetProprieteStatiqueNom BT60.dll LorsaLix CAB Cab
AppelInstance @lynx GetKeybState
AppelInstance @lynx StopCAB

// Quel terminal ?
AppelInstance @lynx QuiSuisJe
d6000 = AlloueObjetNom BT60.dll LorsaLix BTD6000
AppelInstance @d6000 QuiSuisJe
mc45 = AlloueObjetNom BT60.dll LorsaLix BTMC45
AppelInstance @mc45 QuiSuisJe

// Bluetooth du Honeywell D6000 et du Motorola MC45
AppelInstance @d6000 BTOn
AppelInstance @d6000 BTOn
AppelInstance @d6000 BTOff
AppelInstance @mc45 BTOn
AppelInstance @mc45 BTOff

// Lecteur et clavier du Motorola (Motorola2)
moto = AlloueObjetNom Motorola2.dll Motorola2 Motorola2
AppelInstance @moto InitCAB
Temporisation 50
GetProprieteInstanceNom @moto Cab
AppelInstance @moto SetKeybState I4:3
AppelInstance @moto GetKeybState
AppelInstance @moto StopCAB
