# make test : construit tout (la VM de remplacement, TALSALIA.exe, les bibliothèques) puis lance les tests.
all: bin/wp200vm.dll
	dotnet build 002_TALSALIA/TALSALIA.csproj
	dotnet build 001_BT60/BT60.csproj
	dotnet build 003_Motorola2/Motorola2.csproj
	dotnet build tests/Tests.csproj

bin/wp200vm.dll: stubs/wp200vm.c
	mkdir -p bin
	gcc -shared -fPIC -O2 -o $@ $<

test: all
	mono tests/bin/xunit.console.exe tests/bin/Tests.dll -noshadow

.PHONY: all test
