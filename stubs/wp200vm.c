#define _GNU_SOURCE
/*
 * STAND-IN for the WinDev virtual machine (wp200vm.dll by PC SOFT), which cannot be had here.
 * It is not the VM: it exports RunDotNet and the functions that CWDAccesVM imports, and its
 * RunDotNet plays the application's WL code. It reads a WL program from standard input, one
 * instruction a line, carries each one out through the table of callbacks that .NET handed it,
 * and prints what came back (UTF-8, one line flushed at a time). See README.md for the syntax.
 * Each value is kept as text with its WL type (the numbers of CWDDotNetType.WLType).
 */
#include <ctype.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

enum { T_EMPTY = 0, T_BOOL, T_UI1, T_UI2, T_UI4, T_UI8, T_I1, T_I2, T_I4, T_I8, T_CY, T_R4, T_R8,
	T_DECIMAL, T_UIX, T_HWND, T_STR, T_DATEW = 24, T_TIMEW, T_DATETIME, T_DUREE, T_ARR = 34,
	T_OBJET = 72, T_CAR = 81, T_PSTR = 110, T_TAB = 0x1000 | T_ARR };

typedef struct Tableau Tableau;
typedef struct { int nType; char *s; Tableau *t; void *p; } Valeur;
struct Tableau { int nNbDim, anDim[10], nType, nNb; Valeur *av; };
typedef struct { int nNb; Valeur *av; int *abEcrit; Valeur ret; int bRet; } Pile;

/* Structures de CWDDotNetInfo.cs, même disposition */
typedef struct { int NbParametre; Pile *pPile; } OperationInfo;
typedef struct { uint16_t *Assemblage, *NameSpace, *Classe; } ClasseInfo;
typedef struct { uint16_t *Nom, *ParametreNET; int NbParametre, Identifiant; } MethodeInfo;
typedef struct { uint16_t *Nom; } MembreInfo;
typedef struct { int NbDimension, NbElement, Dimension[10], TypeElement; } TableauInfo;
typedef struct { int Annee, Mois, Jour, Heure, Minute, Seconde, Milli; } DateInfo;
typedef struct { int Jour, Heure, Minute, Seconde, Milli; } DureeInfo;

static const struct { int n; const char *s; } g_aTypes[] = {
	{T_BOOL, "BOOL"}, {T_UI1, "UI1"}, {T_UI2, "UI2"}, {T_UI4, "UI4"}, {T_UI8, "UI8"}, {T_I1, "I1"},
	{T_I2, "I2"}, {T_I4, "I4"}, {T_I8, "I8"}, {T_R4, "R4"}, {T_R8, "R8"}, {T_DECIMAL, "DECIMAL"},
	{T_UIX, "UIX"}, {T_STR, "STR"}, {T_CAR, "CAR"}, {T_DATETIME, "DATETIME"}, {T_DUREE, "DUREE"},
	{T_OBJET, "OBJET_NET"}, {T_TAB, "ARR"}, {T_CY, "CY"}, {T_PSTR, "STR"}, {T_EMPTY, "EMPTY"}};

static char *fmt(const char *f, ...)
{
	va_list a;
	char *s;
	va_start(a, f);
	if (vasprintf(&s, f, a) < 0)
		s = NULL;
	va_end(a);
	return s;
}

static const char *nom_type(int n)
{
	for (size_t i = 0; i < sizeof g_aTypes / sizeof g_aTypes[0]; i++)
		if (g_aTypes[i].n == n)
			return g_aTypes[i].s;
	return "?";
}

/* ---- BSTR : longueur en octets sur 4 octets, puis le texte UTF-16 ; le pointeur est sur le texte */
static uint16_t *bstr(const char *s)
{
	size_t n = 0, l = s ? strlen(s) : 0;
	uint32_t *b = malloc(4 + 2 * l + 2);
	uint16_t *w = (uint16_t *)(b + 1);
	for (size_t i = 0; i < l;) {
		unsigned c = (unsigned char)s[i++];
		int k = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= k ? 0x3F >> k : 0x7F;
		while (k-- && i < l)
			c = (c << 6) | (s[i++] & 0x3F);
		if (c >= 0x10000) {
			w[n++] = 0xD800 + ((c - 0x10000) >> 10);
			c = 0xDC00 + (c & 0x3FF);
		}
		w[n++] = c;
	}
	w[n] = 0;
	b[0] = 2 * n;
	return w;
}

static char *utf8_car(char *d, unsigned c)
{
	if (c < 0x80) *d++ = c;
	else if (c < 0x800) { *d++ = 0xC0 | c >> 6; *d++ = 0x80 | (c & 0x3F); }
	else if (c < 0x10000) { *d++ = 0xE0 | c >> 12; *d++ = 0x80 | ((c >> 6) & 0x3F); *d++ = 0x80 | (c & 0x3F); }
	else { *d++ = 0xF0 | c >> 18; *d++ = 0x80 | ((c >> 12) & 0x3F); *d++ = 0x80 | ((c >> 6) & 0x3F); *d++ = 0x80 | (c & 0x3F); }
	return d;
}

static char *utf8(const uint16_t *w)
{
	if (!w)
		return strdup("");
	size_t n = ((const uint32_t *)w)[-1] / 2;
	char *s = malloc(4 * n + 1), *d = s;
	for (size_t i = 0; i < n; i++) {
		unsigned c = w[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
			c = 0x10000 + ((c - 0xD800) << 10) + (w[++i] - 0xDC00);
		d = utf8_car(d, c);
	}
	*d = 0;
	return s;
}

/* ---- Valeurs */
static int pose(Valeur *v, int nType, char *s)
{
	if (!v)
		return 0;
	v->nType = nType;
	v->s = s;
	v->t = NULL;
	v->p = NULL;
	return 1;
}

static const char *texte(Valeur *v) { return v && v->s ? v->s : ""; }
static long long ent(Valeur *v) { return strtoll(texte(v), NULL, 10); }

static int entier(const char *s, int bSigne, long long nMin, unsigned long long nMax)
{
	char *f;
	if (!*s || (!bSigne && strchr(s, '-')))
		return 0;
	if (bSigne) {
		long long n = strtoll(s, &f, 10);
		return !*f && n >= nMin && (n < 0 || (unsigned long long)n <= nMax);
	}
	return strtoull(s, &f, 10) <= nMax && !*f;
}

/* Le texte de v se lit-il comme le type n ? */
static int se_lit(Valeur *v, int n)
{
	const char *s = v->s;
	char *f;
	if (!s || v->t || v->nType == T_OBJET)
		return 0;
	switch (n) {
	case T_BOOL: case T_I8: case T_DUREE: return entier(s, 1, INT64_MIN, INT64_MAX);
	case T_UI1: return entier(s, 0, 0, 255);
	case T_UI2: return entier(s, 0, 0, 65535);
	case T_UI4: return entier(s, 0, 0, 4294967295u);
	case T_UI8: case T_UIX: case T_HWND: return entier(s, 0, 0, UINT64_MAX);
	case T_I1: return entier(s, 1, -128, 127);
	case T_I2: return entier(s, 1, -32768, 32767);
	case T_I4: return entier(s, 1, INT32_MIN, INT32_MAX);
	case T_R4: case T_R8: case T_DECIMAL: case T_CY: strtod(s, &f); return *s && !*f;
	case T_STR: case T_PSTR: return 1;
	case T_CAR: return *s && !s[1 + (((unsigned char)*s >= 0xC0) + ((unsigned char)*s >= 0xE0) + ((unsigned char)*s >= 0xF0))];
	case T_DATETIME: case T_DATEW: case T_TIMEW: {
		size_t l = strspn(s, "0123456789");
		return !s[l] && l >= 8 && l <= 17;
	}
	}
	return 0;
}

static int car(Valeur *v)
{
	uint16_t *w = bstr(texte(v));
	return w[0];
}

static void date(Valeur *v, DateInfo *d)
{
	char a[18] = "00000000000000000";
	memcpy(a, texte(v), strlen(texte(v)) < 17 ? strlen(texte(v)) : 17);
	sscanf(a, "%4d%2d%2d%2d%2d%2d%3d", &d->Annee, &d->Mois, &d->Jour, &d->Heure, &d->Minute, &d->Seconde, &d->Milli);
}

static void duree(Valeur *v, DureeInfo *d)
{
	long long n = ent(v);
	d->Milli = n % 1000; n /= 1000;
	d->Seconde = n % 60; n /= 60;
	d->Minute = n % 60; n /= 60;
	d->Heure = n % 24;
	d->Jour = n / 24;
}

static Valeur *pile(OperationInfo *op, int i, int bEcrit)
{
	Pile *p = op->pPile;
	if (i < 0) {
		p->bRet |= bEcrit;
		return &p->ret;
	}
	if (i >= p->nNb)
		return NULL;
	p->abEcrit[i] |= bEcrit;
	return &p->av[i];
}

static Valeur *elem(Tableau *t, int i) { return t && i >= 0 && i < t->nNb ? &t->av[i] : NULL; }

static Tableau *nouveau_tableau(int nNbDim, const int *anDim, int nType)
{
	Tableau *t = calloc(1, sizeof *t);
	t->nNbDim = nNbDim;
	t->nType = nType;
	t->nNb = 1;
	for (int i = 0; i < nNbDim && i < 10; i++)
		t->nNb *= t->anDim[i] = anDim[i];
	t->av = calloc(t->nNb ? t->nNb : 1, sizeof(Valeur));
	return t;
}

/* ---- Fonctions exportées vers .NET (CWDAccesVM) */
int ConvertitPileDotNet(OperationInfo *op, int i, int nType)
{
	Valeur *v = pile(op, i, 0);
	if (!v)
		return T_EMPTY;
	if (nType && nType != v->nType && se_lit(v, nType))
		v->nType = nType;
	return v->nType;
}

void *TabDotNet_GetTab(OperationInfo *op, TableauInfo *ti)
{
	return nouveau_tableau(ti->NbDimension, ti->Dimension, ti->TypeElement);
}

void TabDotNet_GetInfo(OperationInfo *op, Tableau *t, TableauInfo *ti)
{
	ti->NbDimension = t->nNbDim;
	ti->NbElement = t->nNb;
	memcpy(ti->Dimension, t->anDim, sizeof t->anDim);
	ti->TypeElement = t->nType;
}

void SetValeur_I4(int *p, int n) { *p = n; }

static int pose_car(Valeur *v, int c)
{
	char *s = calloc(5, 1);
	utf8_car(s, c & 0xFFFF);
	return pose(v, T_CAR, s);
}

static int pose_ptr(Valeur *v, int nType, void *p)
{
	if (!pose(v, nType, NULL))
		return 0;
	if (nType == T_TAB)
		v->t = p;
	else
		v->p = p;
	return 1;
}

#define ACCES(NOM, TR, GET, TP, SET) \
	static TR g_##NOM(Valeur *v) { return v ? (TR)(GET) : 0; } \
	static int s_##NOM(Valeur *v, TP x) { return SET; } \
	TR PileDotNet_Get##NOM(OperationInfo *op, int i) { return g_##NOM(pile(op, i, 0)); } \
	int PileDotNet_Set##NOM(OperationInfo *op, int i, TP x) { return s_##NOM(pile(op, i, 1), x); } \
	TR TabDotNet_Get##NOM(OperationInfo *op, Tableau *t, int i) { return g_##NOM(elem(t, i)); } \
	int TabDotNet_Set##NOM(OperationInfo *op, Tableau *t, int i, TP x) { return s_##NOM(elem(t, i), x); }

ACCES(BOOL, int, ent(v) != 0, int, pose(v, T_BOOL, fmt("%d", x != 0)))
ACCES(UI1, uint8_t, ent(v), uint8_t, pose(v, T_UI1, fmt("%u", x)))
ACCES(UI2, uint16_t, ent(v), uint16_t, pose(v, T_UI2, fmt("%u", x)))
ACCES(UI4, uint32_t, ent(v), uint32_t, pose(v, T_UI4, fmt("%u", x)))
ACCES(I1, int8_t, ent(v), int8_t, pose(v, T_I1, fmt("%d", x)))
ACCES(I2, int16_t, ent(v), int16_t, pose(v, T_I2, fmt("%d", x)))
ACCES(I4, int32_t, ent(v), int32_t, pose(v, T_I4, fmt("%d", x)))
ACCES(UI8, uint16_t *, bstr(texte(v)), uint16_t *, pose(v, T_UI8, utf8(x)))
ACCES(I8, uint16_t *, bstr(texte(v)), uint16_t *, pose(v, T_I8, utf8(x)))
ACCES(R4, uint16_t *, bstr(texte(v)), uint16_t *, pose(v, T_R4, utf8(x)))
ACCES(R8, uint16_t *, bstr(texte(v)), uint16_t *, pose(v, T_R8, utf8(x)))
ACCES(DECIMAL, uint16_t *, bstr(texte(v)), uint16_t *, pose(v, T_DECIMAL, utf8(x)))
ACCES(STR, uint16_t *, bstr(texte(v)), uint16_t *, pose(v, T_STR, utf8(x)))
ACCES(UIX, void *, (intptr_t)strtoull(texte(v), NULL, 10), void *, pose(v, T_UIX, fmt("%llu", (unsigned long long)(uintptr_t)x)))
ACCES(CAR, int, car(v), int, pose_car(v, x))
ACCES(OBJET_NET, void *, v->p, void *, pose_ptr(v, T_OBJET, x))
ACCES(ARR, Tableau *, v->t, Tableau *, pose_ptr(v, T_TAB, x))

static int s_date(Valeur *v, DateInfo *d)
{
	return pose(v, T_DATETIME, fmt("%04d%02d%02d%02d%02d%02d%03d", d->Annee, d->Mois, d->Jour, d->Heure, d->Minute, d->Seconde, d->Milli));
}

static int s_duree(Valeur *v, DureeInfo *d)
{
	return pose(v, T_DUREE, fmt("%lld", ((((long long)d->Jour * 24 + d->Heure) * 60 + d->Minute) * 60 + d->Seconde) * 1000 + d->Milli));
}

void PileDotNet_GetDATETIME(OperationInfo *op, int i, DateInfo *d) { date(pile(op, i, 0), d); }
int PileDotNet_SetDATETIME(OperationInfo *op, int i, DateInfo *d) { return s_date(pile(op, i, 1), d); }
void TabDotNet_GetDATETIME(OperationInfo *op, Tableau *t, int i, DateInfo *d) { date(elem(t, i), d); }
int TabDotNet_SetDATETIME(OperationInfo *op, Tableau *t, int i, DateInfo *d) { return s_date(elem(t, i), d); }
void PileDotNet_GetDUREE(OperationInfo *op, int i, DureeInfo *d) { duree(pile(op, i, 0), d); }
int PileDotNet_SetDUREE(OperationInfo *op, int i, DureeInfo *d) { return s_duree(pile(op, i, 1), d); }
void TabDotNet_GetDUREE(OperationInfo *op, Tableau *t, int i, DureeInfo *d) { duree(elem(t, i), d); }
int TabDotNet_SetDUREE(OperationInfo *op, Tableau *t, int i, DureeInfo *d) { return s_duree(elem(t, i), d); }

/* ---- Erreurs signalées par .NET : une ligne chacune */
static void erreur(const char *f, ...)
{
	va_list a;
	va_start(a, f);
	printf("Erreur ");
	vprintf(f, a);
	printf("\n");
	fflush(stdout);
	va_end(a);
}

void ErreurDotNet_TypeInconnu(OperationInfo *op, ClasseInfo *c)
{
	erreur("TypeInconnu %s %s %s", utf8(c->Assemblage), utf8(c->NameSpace), utf8(c->Classe));
}
void ErreurDotNet_TypeInconnu_Nom(OperationInfo *op, const char *s) { erreur("TypeInconnu_Nom %s", s); }
void ErreurDotNet_Allocation(OperationInfo *op, uint16_t *t) { erreur("Allocation %s", utf8(t)); }
void ErreurDotNet_InstancePasAlloue(OperationInfo *op, uint16_t *t) { erreur("InstancePasAlloue %s", utf8(t)); }
void ErreurDotNet_LectureMembrePropriete(OperationInfo *op, uint16_t *t, uint16_t *m)
{
	erreur("LectureMembrePropriete %s %s", utf8(t), utf8(m));
}
void ErreurDotNet_EcritureMembrePropriete(OperationInfo *op, uint16_t *t, uint16_t *m)
{
	erreur("EcritureMembrePropriete %s %s", utf8(t), utf8(m));
}
void ErreurDotNet_Exception(OperationInfo *op, uint16_t *t)
{
	char *s = utf8(t);
	s[strcspn(s, "\r\n")] = 0; /* la première ligne : le type et le message */
	erreur("Exception %s", s);
}
void ErreurDotNet_MethodeInconnue(OperationInfo *op, uint16_t *t, MethodeInfo *m)
{
	erreur("MethodeInconnue %s %s(%s)", utf8(t), utf8(m->Nom), utf8(m->ParametreNET));
}
void ErreurDotNet_ConversionVersWL(OperationInfo *op, uint16_t *t, int n) { erreur("ConversionVersWL %s %d", utf8(t), n); }
void ErreurDotNet_ConversionDepuisWL(OperationInfo *op, int n, uint16_t *t) { erreur("ConversionDepuisWL %d %s", n, utf8(t)); }
void ErreurDotNet_AccesMembre(OperationInfo *op, int n) { erreur("AccesMembre %d", n); }
void ErreurDotNet_AccesPropriete(OperationInfo *op, int n) { erreur("AccesPropriete %d", n); }

/* ---- Le programme WL */
typedef struct { char sNom[64]; Valeur v; } Variable;
static Variable g_aVar[512];
static int g_nVar;

static Valeur *variable(const char *sNom, int bCree)
{
	for (int i = 0; i < g_nVar; i++)
		if (!strcmp(g_aVar[i].sNom, sNom))
			return &g_aVar[i].v;
	if (!bCree || g_nVar == 512)
		return NULL;
	snprintf(g_aVar[g_nVar].sNom, sizeof g_aVar[0].sNom, "%s", sNom);
	return &g_aVar[g_nVar++].v;
}

static void espaces(char **pp) { while (isspace((unsigned char)**pp)) (*pp)++; }

/* Un mot : jusqu'à un blanc ou un des caractères de sFin ; "..." garde les blancs */
static char *mot(char **pp, const char *sFin)
{
	char *p = *pp, *s = malloc(strlen(p) + 1), *d = s;
	if (*p == '"') {
		for (p++; *p && *p != '"'; )
			*d++ = *p++;
		if (*p)
			p++;
	} else
		while (*p && !isspace((unsigned char)*p) && !strchr(sFin, *p))
			*d++ = *p++;
	*d = 0;
	*pp = p;
	return s;
}

static int lit_valeur(char **pp, Valeur *v, int nTypeElement)
{
	char *p = *pp;
	int bOk = 1;
	memset(v, 0, sizeof *v);
	if (*p == '@') {
		p++;
		char *s = mot(&p, ",}");
		Valeur *w = variable(s, 0);
		if (w)
			*v = *w;
		else {
			printf("Erreur variable inconnue %s\n", s);
			bOk = 0;
		}
	} else if (*p == '{') {
		p++;
		bOk = lit_valeur(&p, v, 0);
		if (*p == '}')
			p++;
	} else if (!strncmp(p, "NULL", 4) && (!p[4] || isspace((unsigned char)p[4]) || strchr(",}", p[4]))) {
		p += 4;
		v->nType = T_OBJET;
	} else if (nTypeElement) {
		pose(v, nTypeElement, mot(&p, ",}"));
	} else {
		int nType = -1, nNbDim = 0, anDim[10];
		char *s = p;
		while (isalnum((unsigned char)*p) || *p == '_')
			p++;
		for (size_t i = 0; i < sizeof g_aTypes / sizeof g_aTypes[0]; i++)
			if (strlen(g_aTypes[i].s) == (size_t)(p - s) && !strncmp(g_aTypes[i].s, s, p - s))
				nType = g_aTypes[i].n;
		if (*p == '[')
			do
				anDim[nNbDim] = strtol(p + 1, &p, 10);
			while (nNbDim++ < 9 && *p == ',');
		if (nNbDim && *p == ']')
			p++;
		if (nType < 0 || *p++ != ':') {
			printf("Erreur valeur illisible %s\n", s);
			bOk = 0;
		} else if (nNbDim) {
			Tableau *t = nouveau_tableau(nNbDim, anDim, nType);
			for (int i = 0; i < t->nNb && bOk && *p && !isspace((unsigned char)*p); i++) {
				if (i && *p++ != ',')
					break;
				bOk = lit_valeur(&p, &t->av[i], nType);
			}
			pose_ptr(v, T_TAB, t);
		} else
			pose(v, nType, mot(&p, ""));
	}
	*pp = p;
	return bOk;
}

static void ecrit_valeur(Valeur *v, int bType)
{
	if (v->nType == T_TAB && v->t) {
		Tableau *t = v->t;
		printf("%s[", nom_type(t->nType));
		for (int i = 0; i < t->nNbDim; i++)
			printf(i ? ",%d" : "%d", t->anDim[i]);
		printf("]:");
		for (int i = 0; i < t->nNb; i++) {
			printf(i ? "," : "");
			if (t->av[i].nType == T_TAB)
				printf("{"), ecrit_valeur(&t->av[i], 1), printf("}");
			else
				ecrit_valeur(&t->av[i], 0);
		}
	} else if (v->nType == T_OBJET || v->nType == T_TAB)
		printf(v->p ? (bType ? "OBJET_NET:%p" : "%p") : "NULL", v->p);
	else
		printf(bType ? "%s:%s" : "%.0s%s", nom_type(v->nType), texte(v));
}

static void resultat(Valeur *v)
{
	printf("= ");
	ecrit_valeur(v, 1);
	printf("\n");
}

enum { K_STAT_METH, K_STAT_IDX, K_STAT_NOM, K_ALLOUE, K_ALLOUE_NOM, K_INST_METH, K_INST_IDX, K_INST_NOM,
	K_LIBERE, K_COPIE, K_COMPARE, K_BINAIRE, K_UNAIRE, K_TOINT };

/* Les instructions, dans l'ordre de la table CWDDotNetTypeManip */
static const struct { const char *s; int k; } g_aInstr[30] = {
	{"AppelStatique", K_STAT_METH}, {"GetMembreStatique", K_STAT_IDX}, {"GetMembreStatiqueNom", K_STAT_NOM},
	{"SetMembreStatique", K_STAT_IDX}, {"SetMembreStatiqueNom", K_STAT_NOM}, {"GetProprieteStatique", K_STAT_IDX},
	{"GetProprieteStatiqueNom", K_STAT_NOM}, {"SetProprieteStatique", K_STAT_IDX}, {"SetProprieteStatiqueNom", K_STAT_NOM},
	{"AlloueObjet", K_ALLOUE}, {"AlloueObjetNom", K_ALLOUE_NOM}, {"AppelInstance", K_INST_METH},
	{"GetMembreInstance", K_INST_IDX}, {"GetMembreInstanceNom", K_INST_NOM}, {"SetMembreInstance", K_INST_IDX},
	{"SetMembreInstanceNom", K_INST_NOM}, {"GetProprieteInstance", K_INST_IDX}, {"GetProprieteInstanceNom", K_INST_NOM},
	{"SetProprieteInstance", K_INST_IDX}, {"SetProprieteInstanceNom", K_INST_NOM}, {"GetMembreProprieteInstance", K_INST_NOM},
	{"SetMembreProprieteInstance", K_INST_NOM}, {"LibereObjet", K_LIBERE}, {"CopieObjet", K_COPIE},
	{"CompareInstance", K_COMPARE}, {"OuBinaire", K_BINAIRE}, {"OuExBinaire", K_BINAIRE}, {"EtBinaire", K_BINAIRE},
	{"NonBinaire", K_UNAIRE}, {"ObjectToInt", K_TOINT}};

typedef int (*FClasse)(ClasseInfo *, void *, OperationInfo *);
typedef void *(*FAlloue)(ClasseInfo *, void *, OperationInfo *);
typedef int (*FInstance)(void *, void *, OperationInfo *);
typedef int (*FLibere)(void *, OperationInfo *);
typedef void *(*FCopie)(void *);
typedef int (*FCompare)(void *, void *);
typedef void *(*FBinaire)(void *, void *, OperationInfo *);
typedef void *(*FUnaire)(void *, OperationInfo *);
typedef int (*FToInt)(void *, int *, OperationInfo *);

static void *objet(char **pp)
{
	Valeur v;
	espaces(pp);
	lit_valeur(pp, &v, 0);
	return v.p;
}

static void execute(void **aFonction, char *p)
{
	char *sNom = NULL, *s;
	espaces(&p);
	if (!*p || !strncmp(p, "//", 2))
		return;
	s = p;
	char *m = mot(&p, "=");
	espaces(&p);
	if (*p == '=') {
		sNom = m;
		p++;
		espaces(&p);
		m = mot(&p, "");
	} else
		p = s + strlen(m);
	if (!strcmp(m, "Temporisation")) {
		usleep(10000 * strtol(p, NULL, 10));
		return;
	}
	int n = 0;
	while (n < 30 && strcmp(g_aInstr[n].s, m))
		n++;
	if (n == 30) {
		printf("Erreur instruction inconnue %s\n", m);
		fflush(stdout);
		return;
	}
	int k = g_aInstr[n].k;
	void *f = aFonction[n], *pInstance = NULL, *pInstance2 = NULL, *pArg = NULL;
	ClasseInfo c;
	MethodeInfo mi = {bstr(""), bstr(""), 0, 0};
	MembreInfo me;
	long nIndice = 0;
	if (k <= K_ALLOUE_NOM) {
		espaces(&p); c.Assemblage = bstr(mot(&p, ""));
		espaces(&p); s = mot(&p, ""); c.NameSpace = bstr(strcmp(s, "-") ? s : "");
		espaces(&p); c.Classe = bstr(mot(&p, ""));
	} else
		pInstance = objet(&p);
	if (k == K_BINAIRE || k == K_COMPARE)
		pInstance2 = objet(&p);
	espaces(&p);
	if (k == K_STAT_METH || k == K_INST_METH || (k == K_ALLOUE_NOM && *p == '(')) {
		s = mot(&p, "");
		char *sSig = strchr(s, '(');
		if (sSig) {
			*sSig++ = 0;
			sSig[strcspn(sSig, ")")] = 0;
			mi.ParametreNET = bstr(sSig);
		}
		mi.Nom = bstr(s);
		pArg = &mi;
	} else if (k == K_STAT_NOM || k == K_INST_NOM) {
		me.Nom = bstr(mot(&p, ""));
		pArg = &me;
	} else if (k == K_STAT_IDX || k == K_INST_IDX || k == K_ALLOUE) {
		nIndice = strtol(p, &p, 10);
		pArg = (void *)nIndice;
	}
	if (k == K_ALLOUE_NOM)
		pArg = &mi;

	/* Les valeurs : la pile de l'opération */
	Pile pile = {0};
	pile.av = calloc(64, sizeof(Valeur));
	pile.abEcrit = calloc(64, sizeof(int));
	for (espaces(&p); *p && pile.nNb < 64; espaces(&p))
		if (!lit_valeur(&p, &pile.av[pile.nNb++], 0))
			return (void)fflush(stdout);
	mi.NbParametre = pile.nNb;
	OperationInfo op = {pile.nNb, &pile};
	Valeur r = {0};
	int bOk = 1, bPtr = 0, nEntier = 0;
	void *pResultat = NULL;

	switch (k) {
	case K_STAT_METH: case K_STAT_IDX: case K_STAT_NOM: bOk = ((FClasse)f)(&c, pArg, &op); break;
	case K_ALLOUE: case K_ALLOUE_NOM: pResultat = ((FAlloue)f)(&c, pArg, &op); bPtr = 1; break;
	case K_INST_METH: case K_INST_IDX: case K_INST_NOM: bOk = ((FInstance)f)(pInstance, pArg, &op); break;
	case K_LIBERE: bOk = ((FLibere)f)(pInstance, &op); break;
	case K_COPIE: pResultat = ((FCopie)f)(pInstance); bPtr = 1; break;
	case K_COMPARE: nEntier = ((FCompare)f)(pInstance, pInstance2); bOk = 2; break;
	case K_BINAIRE: pResultat = ((FBinaire)f)(pInstance, pInstance2, &op); bPtr = 1; break;
	case K_UNAIRE: pResultat = ((FUnaire)f)(pInstance, &op); bPtr = 1; break;
	case K_TOINT: bOk = ((FToInt)f)(pInstance, &nEntier, &op); if (bOk) bOk = 2; break;
	}
	if (bPtr) {
		bOk = pResultat != NULL;
		pose_ptr(&r, T_OBJET, pResultat);
	} else if (bOk == 2)
		pose(&r, T_I4, fmt("%d", nEntier));
	else if (pile.bRet)
		r = pile.ret;
	if (!bOk)
		printf("= échec\n");
	else if (bPtr || bOk == 2 || pile.bRet)
		resultat(&r);
	else
		printf("= OK\n");
	for (int i = 0; i < pile.nNb; i++)
		if (pile.abEcrit[i]) {
			printf("[%d] ", i);
			resultat(&pile.av[i]);
		}
	if (sNom && bOk) {
		Valeur *v = variable(sNom, 1);
		if (v)
			*v = r;
	}
	fflush(stdout);
}

/* Point d'entrée : .NET (CWDDotNetExecution.Run) passe la table de ses fonctions */
int RunDotNet(void **aFonction)
{
	static char sLigne[1 << 16];
	while (fgets(sLigne, sizeof sLigne, stdin)) {
		sLigne[strcspn(sLigne, "\r\n")] = 0;
		execute(aFonction, sLigne);
	}
	return 0;
}
