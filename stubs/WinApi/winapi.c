/*
 * Stand-in for the Windows DLLs that X.CommLib calls through P/Invoke: Shlwapi.dll
 * (StrFormatByteSize), kernel32.dll (CreateSymbolicLink, LocalFree), shell32.dll
 * (CommandLineToArgvW), User32.dll (SetForegroundWindow, ShowWindowAsync, SendMessage) and gdi32.dll
 * (AddFontResource). X.CommLib.dll.config maps those DLL names to this library (libwinapi.so).
 */
#include <ft2build.h>
#include FT_FREETYPE_H
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* Shlwapi: the size as text with three significant digits (cut, not rounded), e.g. "1.50 KB". */
long StrFormatByteSize(long long size, char *buffer, int bufferSize)
{
    static const char *units[] = { "KB", "MB", "GB", "TB", "PB", "EB" };
    if (size < 1024) {
        snprintf(buffer, bufferSize, "%lld bytes", size);
        return (long)buffer;
    }
    double value = size / 1024.0;
    int unit = 0;
    while (value >= 1000 && unit < 5) {
        value /= 1024;
        unit++;
    }
    int decimals = value < 10 ? 2 : value < 100 ? 1 : 0;
    double scale = decimals == 2 ? 100 : decimals == 1 ? 10 : 1;
    snprintf(buffer, bufferSize, "%.*f %s", decimals, (long long)(value * scale) / scale, units[unit]);
    return (long)buffer;
}

/* kernel32: a symbolic link to a file or directory (the flag only matters on Windows).
 * Returns 0 on failure with the Windows error code in errno, which Marshal.GetLastWin32Error reports. */
char CreateSymbolicLink(const char *symlinkFileName, const char *targetFileName, int flags)
{
    char *link = strdup(symlinkFileName), *target = strdup(targetFileName), *p;
    for (p = link; *p; p++) if (*p == '\\') *p = '/';
    for (p = target; *p; p++) if (*p == '\\') *p = '/';
    int result = symlink(target, link);
    free(link);
    free(target);
    if (result != 0)
        errno = errno == EEXIST ? 183 /* ERROR_ALREADY_EXISTS */
            : errno == ENOENT || errno == ENOTDIR ? 3 /* ERROR_PATH_NOT_FOUND */
            : errno == EACCES || errno == EPERM || errno == EROFS ? 5 /* ERROR_ACCESS_DENIED */
            : errno;
    return result == 0;
}

/* kernel32: frees memory handed out by CommandLineToArgvW. */
void *LocalFree(void *mem)
{
    free(mem);
    return NULL;
}

static int is_blank(uint16_t c)
{
    return c == ' ' || c == '\t';
}

/* shell32: splits a command line by the Windows rules. The first word (the program) ends at the
 * next blank or, when quoted, at the next quote; in the others 2n backslashes before a quote give n
 * and the quote toggles quoting, 2n+1 give n and a literal quote, other backslashes stay, and
 * blanks outside quotes separate words. One block holds the pointers and the words. */
uint16_t **CommandLineToArgvW(const uint16_t *cmdLine, int *numArgs)
{
    size_t len = 0;
    while (cmdLine[len]) len++;
    if (len == 0) {
        /* An empty line gives the path of the running program. */
        char path[4096];
        ssize_t n = readlink("/proc/self/exe", path, sizeof(path) - 1);
        if (n < 0) return NULL;
        uint16_t **argv = malloc(2 * sizeof(uint16_t *) + (n + 1) * sizeof(uint16_t));
        uint16_t *out = (uint16_t *)(argv + 2);
        for (ssize_t i = 0; i < n; i++) out[i] = (unsigned char)path[i];
        out[n] = 0;
        argv[0] = out;
        argv[1] = NULL;
        *numArgs = 1;
        return argv;
    }

    /* At most len / 2 + 1 words; each word is no longer than the line. */
    size_t maxArgs = len / 2 + 2;
    uint16_t **argv = malloc((maxArgs + 1) * sizeof(uint16_t *) + (len + maxArgs + 1) * sizeof(uint16_t));
    uint16_t *out = (uint16_t *)(argv + maxArgs + 1);
    const uint16_t *p = cmdLine;
    int count = 0;

    /* The program name. */
    argv[count++] = out;
    if (*p == '"') {
        for (p++; *p && *p != '"'; p++) *out++ = *p;
        if (*p == '"') p++;
    } else {
        for (; *p && !is_blank(*p); p++) *out++ = *p;
    }
    *out++ = 0;

    for (;;) {
        while (is_blank(*p)) p++;
        if (!*p) break;
        argv[count++] = out;
        int quoted = 0;
        while (*p && (quoted || !is_blank(*p))) {
            if (*p == '\\') {
                size_t slashes = 0;
                while (*p == '\\') { slashes++; p++; }
                if (*p == '"') {
                    for (size_t i = 0; i < slashes / 2; i++) *out++ = '\\';
                    if (slashes % 2) { *out++ = '"'; p++; }
                } else {
                    for (size_t i = 0; i < slashes; i++) *out++ = '\\';
                }
            } else if (*p == '"') {
                /* Inside quotes, "" gives one literal quote. */
                if (quoted && p[1] == '"') { *out++ = '"'; p += 2; }
                else { quoted = !quoted; p++; }
            } else {
                *out++ = *p++;
            }
        }
        *out++ = 0;
    }
    argv[count] = NULL;
    *numArgs = count;
    return argv;
}

/* User32: no windows here to bring forward; both answer as on success. */
int SetForegroundWindow(void *hWnd)
{
    return 1;
}

int ShowWindowAsync(void *hWnd, int cmdShow)
{
    return 1;
}

/* User32: no windows here to reach (FontHelper broadcasts WM_FONTCHANGE); answers as on success. */
intptr_t SendMessage(void *hWnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

/* gdi32: a bare file name is looked up in %windir%\Fonts, as Windows does. Returns the number of
 * fonts the file holds, as FreeType reads it, and 0 when it is not a font file. There is no GDI
 * here to add them to. */
int AddFontResource(const char *fileName)
{
    char path[4096];
    const char *windir = getenv("windir");
    if (windir && !strpbrk(fileName, "/\\"))
        snprintf(path, sizeof(path), "%s/Fonts/%s", windir, fileName);
    else
        snprintf(path, sizeof(path), "%s", fileName);
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    FT_Library library;
    FT_Face face;
    int count = 0;
    if (FT_Init_FreeType(&library)) return 0;
    if (!FT_New_Face(library, path, -1, &face)) {
        count = (int)face->num_faces;
        FT_Done_Face(face);
    }
    FT_Done_FreeType(library);
    return count;
}
