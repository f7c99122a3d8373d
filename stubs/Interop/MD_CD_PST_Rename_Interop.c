/*
 * Stand-in for the add-in's native helper MD_CD_PST_Rename_Interop.dll, which is built on the
 * host's native SDK (not here). It exports only what CHookInterop calls and works on the
 * stand-in layout of machine (MD) and control (CD) definition files:
 *   both: int32 major version at 0, int32 minor version at 4 (little-endian);
 *   MD:   CD path slot at 8, active post path slot at 528;
 *   CD:   int32 count N at 8, then N records of 524 bytes: int32 control type, post path slot.
 * A path slot is 520 bytes of zero-padded UTF-16LE text, "%MCAMDIR%/..." or absolute.
 * Host settings: MCAM_SHARED_DIR (the shared folder, default ~/mcam-shared), MCAM_VERSION
 * (default 2300), MCAM_PART (an existing file means a part is open).
 * Strings arrive from Mono as UTF-8; bool is a 4-byte int.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define SLOT_BYTES 520
#define MD_CD_SLOT 8
#define MD_POST_SLOT 528
#define CD_COUNT 8
#define CD_RECORDS 12
#define CD_RECORD_BYTES 524
#define TOKEN "%MCAMDIR%"
#define PATH_MAX_BYTES 1040

/* GeneralConstants.McamPostAssessorExecRetVal */
enum { InitSuccess = 0, ErrorDocNotFound = 1, ErrorDocNotRead = 2 };

static const char *type_names[] = { "MILL", "ROUTER", "LATHE", "WIRE", "MILL-TURN" };

static void copy_out(char *buf, int size, const char *text)
{
    if (size <= 0)
        return;
    snprintf(buf, (size_t)size, "%s", text);
}

static void shared_dir(char *out, size_t size)
{
    const char *dir = getenv("MCAM_SHARED_DIR");
    if (dir && *dir)
        snprintf(out, size, "%s", dir);
    else
        snprintf(out, size, "%s/mcam-shared", getenv("HOME") ? getenv("HOME") : "");
    size_t len = strlen(out);
    while (len > 1 && out[len - 1] == '/')
        out[--len] = '\0';
}

static int file_exists(const char *path)
{
    return path && *path && access(path, F_OK) == 0;
}

/* Reads the whole file; NULL when it can't be read. */
static unsigned char *read_file(const char *path, long *length)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *data = malloc((size_t)n + 1);
    if (data && fread(data, 1, (size_t)n, f) != (size_t)n) {
        free(data);
        data = NULL;
    }
    fclose(f);
    if (data) {
        data[n] = 0;
        *length = n;
    }
    return data;
}

static int32_t read_int(const unsigned char *p)
{
    return (int32_t)((uint32_t)p[0] | (uint32_t)p[1] << 8 | (uint32_t)p[2] << 16 | (uint32_t)p[3] << 24);
}

/* Decodes a UTF-16LE path slot to UTF-8, up to its first zero character. */
static void read_slot(const unsigned char *slot, char *out, size_t size)
{
    size_t o = 0;
    for (int i = 0; i + 1 < SLOT_BYTES; i += 2) {
        unsigned c = slot[i] | slot[i + 1] << 8;
        if (c == 0)
            break;
        if (c >= 0xD800 && c <= 0xDBFF && i + 3 < SLOT_BYTES) {
            unsigned lo = slot[i + 2] | slot[i + 3] << 8;
            c = 0x10000 + ((c - 0xD800) << 10) + (lo - 0xDC00);
            i += 2;
        }
        char enc[4];
        size_t n;
        if (c < 0x80) { enc[0] = (char)c; n = 1; }
        else if (c < 0x800) { enc[0] = (char)(0xC0 | c >> 6); enc[1] = (char)(0x80 | (c & 0x3F)); n = 2; }
        else if (c < 0x10000) { enc[0] = (char)(0xE0 | c >> 12); enc[1] = (char)(0x80 | (c >> 6 & 0x3F)); enc[2] = (char)(0x80 | (c & 0x3F)); n = 3; }
        else { enc[0] = (char)(0xF0 | c >> 18); enc[1] = (char)(0x80 | (c >> 12 & 0x3F)); enc[2] = (char)(0x80 | (c >> 6 & 0x3F)); enc[3] = (char)(0x80 | (c & 0x3F)); n = 4; }
        if (o + n >= size)
            break;
        memcpy(out + o, enc, n);
        o += n;
    }
    out[o] = '\0';
}

/* A leading %MCAMDIR% becomes the shared folder, in place, within size bytes. */
static int expand_token(char *path, size_t size)
{
    size_t tlen = strlen(TOKEN);
    if (strncmp(path, TOKEN, tlen) != 0)
        return 0;
    char dir[PATH_MAX_BYTES], result[PATH_MAX_BYTES];
    shared_dir(dir, sizeof dir);
    snprintf(result, sizeof result, "%s%s", dir, path + tlen);
    if (strlen(result) + 1 > size)
        return 0;
    strcpy(path, result);
    return 1;
}

static void xml_text(FILE *f, const char *text)
{
    for (; *text; text++) {
        switch (*text) {
        case '&': fputs("&amp;", f); break;
        case '<': fputs("&lt;", f); break;
        case '>': fputs("&gt;", f); break;
        default: fputc(*text, f);
        }
    }
}

/* A FileData element for the path slot at pos. */
static void xml_file_data(FILE *f, const char *element, const unsigned char *data, long pos)
{
    char path[PATH_MAX_BYTES];
    read_slot(data + pos, path, sizeof path);
    expand_token(path, sizeof path);
    fprintf(f, "<%s><FilePos>%ld</FilePos><EntryLength>%d</EntryLength><Exists>%s</Exists><File>",
            element, pos, SLOT_BYTES, file_exists(path) ? "true" : "false");
    xml_text(f, path);
    fprintf(f, "</File></%s>", element);
}

static const char *base_name(const char *path)
{
    const char *slash = strrchr(path, '/');
    return slash ? slash + 1 : path;
}

int GetMastercamMajorVersion(void)
{
    const char *v = getenv("MCAM_VERSION");
    int version = (v && *v) ? atoi(v) : 2300;
    return version / 100;
}

int IsEmptyDB(void)
{
    return !file_exists(getenv("MCAM_PART"));
}

int GetFileMajorVersion(const char *filename)
{
    unsigned char header[4];
    FILE *f = fopen(filename, "rb");
    if (!f)
        return 0;
    size_t n = fread(header, 1, sizeof header, f);
    fclose(f);
    return n == sizeof header ? read_int(header) : 0;
}

int GetCHookDir(char *dir, int bufLength)
{
    Dl_info info;
    char path[PATH_MAX_BYTES] = "";
    if (dladdr((void *)GetCHookDir, &info) && info.dli_fname) {
        if (!realpath(info.dli_fname, path))
            snprintf(path, sizeof path, "%s", info.dli_fname);
        char *slash = strrchr(path, '/');
        if (slash)
            *slash = '\0';
    }
    copy_out(dir, bufLength, path);
    return (int)strlen(path);
}

int GetCurrentMCDir(char *dir)
{
    char path[PATH_MAX_BYTES];
    shared_dir(path, sizeof path);
    /* The caller passes no size; CHookInterop's callers hand 260 characters. */
    copy_out(dir, 260, path);
    return (int)strlen(dir);
}

void GetDialogHelp(const char *helpFileName, int hlpID)
{
    printf("Help: %s, topic %d\n", helpFileName, hlpID);
    fflush(stdout);
}

int TokenToPath(char *path, int bufSize)
{
    return expand_token(path, (size_t)bufSize);
}

int PathToToken(char *path, int bufSize)
{
    char dir[PATH_MAX_BYTES], result[PATH_MAX_BYTES];
    shared_dir(dir, sizeof dir);
    size_t dlen = strlen(dir);
    if (strncmp(path, dir, dlen) != 0 || (path[dlen] != '/' && path[dlen] != '\0'))
        return 0;
    snprintf(result, sizeof result, "%s%s", TOKEN, path + dlen);
    if ((int)strlen(result) + 1 > bufSize)
        return 0;
    strcpy(path, result);
    return 1;
}

int GetMachineAndControlFileData(const char *machFileName, const char *xmlFileName, char *path, int bufSize)
{
    long mdLength = 0, cdLength = 0;
    char cdPath[PATH_MAX_BYTES];

    copy_out(path, bufSize, "");
    unsigned char *md = read_file(machFileName, &mdLength);
    if (!md || mdLength < MD_POST_SLOT + SLOT_BYTES) {
        free(md);
        return ErrorDocNotRead;
    }

    read_slot(md + MD_CD_SLOT, cdPath, sizeof cdPath);
    expand_token(cdPath, sizeof cdPath);
    copy_out(path, bufSize, cdPath);

    unsigned char *cd = read_file(cdPath, &cdLength);
    if (!cd) {
        free(md);
        return file_exists(cdPath) ? ErrorDocNotRead : ErrorDocNotFound;
    }
    int32_t count = cdLength >= CD_RECORDS ? read_int(cd + CD_COUNT) : -1;
    if (count < 0 || CD_RECORDS + (long)count * CD_RECORD_BYTES > cdLength) {
        free(md);
        free(cd);
        return ErrorDocNotRead;
    }

    FILE *f = fopen(xmlFileName, "w");
    if (!f) {
        free(md);
        free(cd);
        return ErrorDocNotRead;
    }
    fputs("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<MD_CD_PST><MD><Name>", f);
    xml_text(f, base_name(machFileName));
    fputs("</Name><MachineFile>", f);
    xml_text(f, machFileName);
    fputs("</MachineFile>", f);
    xml_file_data(f, "ControlFile", md, MD_CD_SLOT);
    xml_file_data(f, "PostFile", md, MD_POST_SLOT);
    fputs("<CDs>", f);
    for (int32_t i = 0; i < count; i++) {
        long pos = CD_RECORDS + (long)i * CD_RECORD_BYTES;
        int32_t type = read_int(cd + pos);
        fprintf(f, "<CD><EntityFilePos>%ld</EntityFilePos><EntId>%d</EntId><EntCount>%d</EntCount>"
                   "<CtrlType Name=\"%s\">%d</CtrlType>",
                pos, i, count, (type >= 0 && type <= 4) ? type_names[type] : "?UNKNOWN?", type);
        xml_file_data(f, "PST", cd, pos + 4);
        fputs("</CD>", f);
    }
    fputs("</CDs></MD></MD_CD_PST>\n", f);
    fclose(f);
    free(md);
    free(cd);
    return InitSuccess;
}

int RenameControlTagForMDCDPSTRename(char *path, char *oldTag, char *newTag)
{
    long length = 0;
    size_t oldLen = strlen(oldTag), newLen = strlen(newTag);
    unsigned char *text = read_file(path, &length);
    if (!text || oldLen == 0) {
        free(text);
        return 0;
    }

    /* Every match, case ignored, is replaced; the result is at most this long. */
    size_t room = (size_t)length + 1 + (newLen > oldLen ? ((size_t)length / oldLen + 1) * (newLen - oldLen) : 0);
    char *result = malloc(room);
    size_t o = 0;
    int replaced = 0;
    for (long i = 0; i < length;) {
        if ((size_t)(length - i) >= oldLen && strncasecmp((char *)text + i, oldTag, oldLen) == 0) {
            memcpy(result + o, newTag, newLen);
            o += newLen;
            i += (long)oldLen;
            replaced++;
        } else {
            result[o++] = (char)text[i++];
        }
    }
    free(text);

    if (replaced) {
        FILE *f = fopen(path, "wb");
        if (!f || fwrite(result, 1, o, f) != o)
            replaced = 0;
        if (f)
            fclose(f);
    }
    free(result);
    return replaced > 0;
}
