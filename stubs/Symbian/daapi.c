/* Stand-in for DAAPI.dll, the data-access library of the phone maker's PC connectivity API that
 * 025_A's store layer (A/LON.cs, A/QON.cs) calls through DevicesUtilities.WQN. Built by
 * DAAPI.targets into libDAAPI.so beside the program, where Mono finds it for "DAAPI.dll".
 *
 * Its input: the folder that the environment variable SYMBIAN_STORES names holds a folder for each
 * phone, named by its serial number, with one file for each of its stores, named by the store's
 * kind (1.txt contacts, 4.txt text messages, 5.txt MMS). A file holds a line for each folder and
 * each message, its fields apart by tabs:
 *   folder   ID  PARENT-ID  NAME                  (the root folder, id 0, is not written)
 *   message  FOLDER-ID  ID  FLAGS  YYYY-MM-DD hh:mm:ss  NUMBERS  TEXT
 * FLAGS as the message record carries them (0x0501: a text, read), the time as the record carries
 * it (UTC), NUMBERS apart by ';' (empty for none), TEXT the text of a text message (a tab, a line
 * break, a carriage return and a backslash written \t, \n, \r and \\) and the bytes of an MMS in
 * hexadecimal; a line may be of any length. A store answers its folder tree, the ids of a
 * folder's items, and reads, writes and deletes its messages; what is committed is written back to
 * its file. Items of other stores (contacts) are not kept: reading or writing one fails with
 * E_NOTIMPL.
 *
 * It checks what the twins pass (AliasNetworkAdapter, MessageStore): version 1 to open a store,
 * the id list asked on the store's handle, items read and written on an operation in record
 * format 1, and freed on the store's handle with 1; anything else fails with E_INVALIDARG or
 * E_HANDLE. Layouts: those of stubs/Symbian/NativeRecords.cs. Strings are UTF-16, as the API's. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define E_NOTIMPL ((int)0x80004001)
#define E_HANDLE ((int)0x80070006)
#define E_INVALIDARG ((int)0x80070057)
#define E_NOTFOUND ((int)0x80070490)
#define E_FILE ((int)0x80070002)

typedef uint16_t wchar;
typedef struct { int32_t I; uint16_t o; uint8_t p, Z, DL, LL, WL; int32_t q, r; } TWN;
typedef struct { int32_t I, Z; wchar *s; } HWN;
typedef struct { int32_t I, Z, DL, LL; uint8_t *bo; } OQN;
typedef struct { int32_t I, Z; OQN *DL; } PQN;
typedef struct VQN { int32_t I, Z; wchar *DL; int32_t LL; struct VQN *WL; } VQN;
typedef struct { int32_t I, Z; uint8_t am; HWN *an; TWN ao; int32_t DL; wchar *al; } FWN;
typedef struct { int32_t I, Z, DL; uint8_t *au; uint8_t aq; HWN *ar; TWN at; } UWN;

typedef struct { int id, parent; char *name; } Folder;
typedef struct { int folder, id, flags, time[6]; char *numbers; uint8_t *data; int length; } Message;
enum { STORE = 0x53544f52, OPERATION = 0x4f504552 };
typedef struct { int magic, kind; char *path; Folder *folders; int nfolders; Message *messages; int nmessages; } Store;
typedef struct { int magic; Store *store; } Operation;

static Store *AsStore(void *handle) { return handle && ((Store *)handle)->magic == STORE ? handle : NULL; }
static Store *OfOperation(void *handle) { return handle && ((Operation *)handle)->magic == OPERATION ? ((Operation *)handle)->store : NULL; }

/* UTF-16 to UTF-8 and back; the UTF-16 result ends in a zero and *units tells its length. */
static char *Utf8(const wchar *text, int units)
{
	char *result = malloc(units * 3 + 1), *out = result;
	for (int i = 0; i < units; i++) {
		uint32_t c = text[i];
		if (c >= 0xD800 && c < 0xDC00 && i + 1 < units) c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
		if (c < 0x80) *out++ = c;
		else if (c < 0x800) { *out++ = 0xC0 | c >> 6; *out++ = 0x80 | (c & 63); }
		else if (c < 0x10000) { *out++ = 0xE0 | c >> 12; *out++ = 0x80 | (c >> 6 & 63); *out++ = 0x80 | (c & 63); }
		else { *out++ = 0xF0 | c >> 18; *out++ = 0x80 | (c >> 12 & 63); *out++ = 0x80 | (c >> 6 & 63); *out++ = 0x80 | (c & 63); }
	}
	*out = 0;
	return result;
}

static wchar *Utf16(const char *text, int *units)
{
	const uint8_t *in = (const uint8_t *)text;
	wchar *result = malloc((strlen(text) + 1) * sizeof(wchar)), *out = result;
	while (*in) {
		uint32_t c = *in++;
		int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
		c &= more ? 0x3F >> more : 0x7F;
		while (more-- && *in) c = c << 6 | (*in++ & 63);
		if (c >= 0x10000) { c -= 0x10000; *out++ = 0xD800 + (c >> 10); c = 0xDC00 + (c & 0x3FF); }
		*out++ = c;
	}
	*out = 0;
	if (units) *units = out - result;
	return result;
}

static int WLength(const wchar *text) { int n = 0; while (text && text[n]) n++; return n; }

static Store *Load(const char *path, int kind)
{
	FILE *file = fopen(path, "r");
	if (!file) return NULL;
	Store *store = calloc(1, sizeof(Store));
	store->magic = STORE;
	store->kind = kind;
	store->path = strdup(path);
	char *line = NULL;
	size_t size = 0;
	while (getline(&line, &size, file) != -1) {
		line[strcspn(line, "\r\n")] = 0;
		char *field[8] = { 0 };
		int n = 0;
		for (char *rest = line; n < 8 && rest; n++) {
			field[n] = rest;
			rest = strchr(rest, '\t');
			if (rest) *rest++ = 0;
		}
		if (n >= 4 && !strcmp(field[0], "folder")) {
			store->folders = realloc(store->folders, (store->nfolders + 1) * sizeof(Folder));
			store->folders[store->nfolders++] = (Folder) { atoi(field[1]), atoi(field[2]), strdup(field[3]) };
		} else if (n >= 7 && !strcmp(field[0], "message")) {
			Message m = { atoi(field[1]), atoi(field[2]), (int)strtol(field[3], NULL, 0) };
			sscanf(field[4], "%d-%d-%d %d:%d:%d", &m.time[0], &m.time[1], &m.time[2], &m.time[3], &m.time[4], &m.time[5]);
			m.numbers = strdup(field[5]);
			const char *text = n > 6 ? field[6] : "";
			if (kind == 5) {
				m.length = strlen(text) / 2;
				m.data = malloc(m.length + 1);
				for (int i = 0; i < m.length; i++) sscanf(text + 2 * i, "%2hhx", &m.data[i]);
			} else {
				char *out = (char *)(m.data = malloc(strlen(text) + 1));
				for (; *text; text++)
					*out++ = *text != '\\' || !text[1] ? *text : *++text == 't' ? '\t' : *text == 'n' ? '\n' : *text == 'r' ? '\r' : *text;
				*out = 0;
				m.length = out - (char *)m.data;
			}
			store->messages = realloc(store->messages, (store->nmessages + 1) * sizeof(Message));
			store->messages[store->nmessages++] = m;
		}
	}
	free(line);
	fclose(file);
	return store;
}

static int Save(Store *store)
{
	FILE *file = fopen(store->path, "w");
	if (!file) return E_FILE;
	for (int i = 0; i < store->nfolders; i++)
		fprintf(file, "folder\t%d\t%d\t%s\n", store->folders[i].id, store->folders[i].parent, store->folders[i].name);
	for (int i = 0; i < store->nmessages; i++) {
		Message *m = &store->messages[i];
		fprintf(file, "message\t%d\t%d\t0x%04x\t%04d-%02d-%02d %02d:%02d:%02d\t%s\t", m->folder, m->id, m->flags,
			m->time[0], m->time[1], m->time[2], m->time[3], m->time[4], m->time[5], m->numbers);
		for (int j = 0; j < m->length; j++) {
			uint8_t c = m->data[j];
			if (store->kind == 5) fprintf(file, "%02x", c);
			else fputs(c == '\t' ? "\\t" : c == '\n' ? "\\n" : c == '\r' ? "\\r" : c == '\\' ? "\\\\" : (char[]) { c, 0 }, file);
		}
		fputc('\n', file);
	}
	return fclose(file) ? E_FILE : 0;
}

static void FreeMessage(Message *m) { free(m->numbers); free(m->data); }

static int HasFolder(Store *store, int id)
{
	for (int i = 0; i < store->nfolders; i++) if (store->folders[i].id == id) return 1;
	return id == 0;
}

static Message *Find(Store *store, int folder, int id)
{
	for (int i = 0; i < store->nmessages; i++)
		if (store->messages[i].folder == folder && store->messages[i].id == id) return &store->messages[i];
	return NULL;
}

int DAOpenCA(const wchar *serialNumber, int *version, int kind, void **handle)
{
	*handle = NULL;
	if (!version || *version != 1) return E_INVALIDARG;
	const char *root = getenv("SYMBIAN_STORES");
	if (!root || !serialNumber) return E_NOTFOUND;
	char *serial = Utf8(serialNumber, WLength(serialNumber)), path[4096];
	snprintf(path, sizeof path, "%s/%s/%d.txt", root, serial, kind);
	free(serial);
	*handle = Load(path, kind);
	return *handle ? 0 : E_NOTFOUND;
}

int DACloseCA(void *handle)
{
	Store *store = AsStore(handle);
	if (!store) return E_HANDLE;
	for (int i = 0; i < store->nfolders; i++) free(store->folders[i].name);
	for (int i = 0; i < store->nmessages; i++) FreeMessage(&store->messages[i]);
	free(store->folders);
	free(store->messages);
	free(store->path);
	store->magic = 0;
	free(store);
	return 0;
}

static void FillFolder(Store *store, VQN *folder, int id)
{
	folder->I = sizeof(VQN);
	folder->Z = id;
	folder->LL = 0;
	folder->WL = NULL;
	for (int i = 0; i < store->nfolders; i++) {
		if (store->folders[i].parent != id || store->folders[i].id == id) continue;
		folder->WL = realloc(folder->WL, (folder->LL + 1) * sizeof(VQN));
		VQN *child = &folder->WL[folder->LL++];
		child->DL = Utf16(store->folders[i].name, NULL);
		FillFolder(store, child, store->folders[i].id);
	}
}

/* The root's name stays unset: the caller's marshaller owns what it reads back from the root. */
int CAGetFolderInfo(void *handle, VQN *info)
{
	Store *store = AsStore(handle);
	if (!store) return E_HANDLE;
	if (!info || info->I != sizeof(VQN)) return E_INVALIDARG;
	FillFolder(store, info, 0);
	info->DL = NULL;
	return 0;
}

static void FreeChildren(VQN *folder)
{
	for (int i = 0; i < folder->LL; i++) {
		free(folder->WL[i].DL);
		FreeChildren(&folder->WL[i]);
	}
	free(folder->WL);
	folder->WL = NULL;
	folder->LL = 0;
}

int CAFreeFolderInfoStructure(VQN *info)
{
	if (!info) return E_INVALIDARG;
	FreeChildren(info);
	return 0;
}

int CABeginOperation(void *handle, int mode, void **operation)
{
	Store *store = AsStore(handle);
	*operation = NULL;
	if (!store) return E_HANDLE;
	Operation *result = malloc(sizeof(Operation));
	*result = (Operation) { OPERATION, store };
	*operation = result;
	return 0;
}

int CAEndOperation(void *operation)
{
	if (!OfOperation(operation)) return E_HANDLE;
	((Operation *)operation)->magic = 0;
	free(operation);
	return 0;
}

int CACommitOperations(void *operation, void *handle)
{
	Store *store = OfOperation(operation);
	return store ? Save(store) : E_HANDLE;
}

/* The ids of one folder's items, asked on the store's handle with the folder's id. */
int CAGetIDList(void *handle, int folder, int sorter, PQN *list)
{
	Store *store = AsStore(handle);
	if (!store) return E_HANDLE;
	if (!list || list->I != sizeof(PQN)) return E_INVALIDARG;
	if (!HasFolder(store, folder)) return E_NOTFOUND;
	list->Z = 0;
	list->DL = malloc((store->nmessages + 1) * sizeof(OQN));
	for (int i = 0; i < store->nmessages; i++) {
		if (store->messages[i].folder != folder) continue;
		OQN *id = &list->DL[list->Z++];
		*id = (OQN) { sizeof(OQN), folder, store->messages[i].id, 4, malloc(4) };
		memcpy(id->bo, &store->messages[i].id, 4);
	}
	return 0;
}

int CAFreeIdListStructure(PQN *list)
{
	if (!list) return E_INVALIDARG;
	for (int i = 0; i < list->Z; i++) free(list->DL[i].bo);
	free(list->DL);
	list->DL = NULL;
	list->Z = 0;
	return 0;
}

static void ToTime(const Message *m, TWN *time)
{
	*time = (TWN) { sizeof(TWN), m->time[0], m->time[1], m->time[2], m->time[3], m->time[4], m->time[5], 0, 0 };
}

static void FromTime(Message *m, const TWN *time)
{
	int fields[6] = { time->o, time->p, time->Z, time->DL, time->LL, time->WL };
	memcpy(m->time, fields, sizeof fields);
}

static HWN *ToNames(const char *numbers, uint8_t *count)
{
	*count = 0;
	if (!*numbers) return NULL;
	char *copy = strdup(numbers), *rest = copy;
	HWN *names = NULL;
	for (char *number; (number = strsep(&rest, ";"));) {
		names = realloc(names, (*count + 1) * sizeof(HWN));
		names[(*count)++] = (HWN) { sizeof(HWN), 2, Utf16(number, NULL) };
	}
	free(copy);
	return names;
}

static char *FromNames(const HWN *names, int count)
{
	char *result = strdup("");
	for (int i = 0; names && i < count; i++) {
		char *number = Utf8(names[i].s, WLength(names[i].s));
		result = realloc(result, strlen(result) + strlen(number) + 2);
		if (i) strcat(result, ";");
		strcat(result, number);
		free(number);
	}
	return result;
}

static void FreeNames(HWN *names, int count)
{
	for (int i = 0; names && i < count; i++) free(names[i].s);
	free(names);
}

int CAReadItem(void *operation, OQN *id, int options, int format, void *data)
{
	Store *store = OfOperation(operation);
	if (!store) return E_HANDLE;
	if (format != 1 || !id || !data) return E_INVALIDARG;
	if (store->kind != 4 && store->kind != 5) return E_NOTIMPL;
	Message *m = Find(store, id->Z, id->DL);
	if (!m) return E_NOTFOUND;
	if (store->kind == 4) {
		FWN *record = data;
		if (record->I != sizeof(FWN)) return E_INVALIDARG;
		record->Z = m->flags;
		record->an = ToNames(m->numbers, &record->am);
		ToTime(m, &record->ao);
		int units = 0;
		record->al = m->length ? Utf16((const char *)m->data, &units) : NULL;
		record->DL = units * 2;
	} else {
		UWN *record = data;
		if (record->I != sizeof(UWN)) return E_INVALIDARG;
		record->Z = m->flags;
		record->ar = ToNames(m->numbers, &record->aq);
		ToTime(m, &record->at);
		record->DL = m->length;
		record->au = malloc(m->length + 1);
		memcpy(record->au, m->data, m->length);
	}
	return 0;
}

/* What a read gave, freed on the store's handle with record type 1. */
int CAFreeItemData(void *handle, int type, void *data)
{
	Store *store = AsStore(handle);
	if (!store) return E_HANDLE;
	if (type != 1 || !data) return E_INVALIDARG;
	if (store->kind == 4) {
		FWN *record = data;
		FreeNames(record->an, record->am);
		free(record->al);
		record->an = NULL;
		record->al = NULL;
	} else if (store->kind == 5) {
		UWN *record = data;
		FreeNames(record->ar, record->aq);
		free(record->au);
		record->ar = NULL;
		record->au = NULL;
	} else {
		return E_NOTIMPL;
	}
	return 0;
}

/* Writes the item that id names, or a new one with the next free id when its folder holds no
 * item of that id (id 0 among them); id is given back with the item's id. */
int CAWriteItem(void *operation, OQN *id, int options, int format, void *data)
{
	Store *store = OfOperation(operation);
	if (!store) return E_HANDLE;
	if (format != 1 || !id || !data) return E_INVALIDARG;
	if (store->kind != 4 && store->kind != 5) return E_NOTIMPL;
	if (!HasFolder(store, id->Z)) return E_NOTFOUND;
	Message written = { id->Z, id->DL };
	if (store->kind == 4) {
		FWN *record = data;
		if (record->I != sizeof(FWN)) return E_INVALIDARG;
		written.flags = record->Z;
		written.numbers = FromNames(record->an, record->am);
		FromTime(&written, &record->ao);
		written.data = (uint8_t *)Utf8(record->al, record->al ? record->DL / 2 : 0);
		written.length = strlen((char *)written.data);
	} else {
		UWN *record = data;
		if (record->I != sizeof(UWN)) return E_INVALIDARG;
		written.flags = record->Z;
		written.numbers = FromNames(record->ar, record->aq);
		FromTime(&written, &record->at);
		written.length = record->au ? record->DL : 0;
		written.data = malloc(written.length + 1);
		if (written.length) memcpy(written.data, record->au, written.length);
	}
	Message *m = Find(store, id->Z, id->DL);
	if (m) {
		FreeMessage(m);
	} else {
		written.id = 1;
		for (int i = 0; i < store->nmessages; i++)
			if (store->messages[i].id >= written.id) written.id = store->messages[i].id + 1;
		store->messages = realloc(store->messages, (store->nmessages + 1) * sizeof(Message));
		m = &store->messages[store->nmessages++];
	}
	*m = written;
	id->DL = written.id;
	return 0;
}

int CADeleteItem(void *operation, OQN *id, int options)
{
	Store *store = OfOperation(operation);
	if (!store) return E_HANDLE;
	Message *m = id ? Find(store, id->Z, id->DL) : NULL;
	if (!m) return E_NOTFOUND;
	FreeMessage(m);
	*m = store->messages[--store->nmessages];
	return 0;
}
