/*
 * Stand-in for the INI profile functions of the Windows kernel32 library (GetPrivateProfileInt,
 * GetPrivateProfileString, WritePrivateProfileString, WritePrivateProfileSection,
 * GetPrivateProfileSection), which DaldeVex.IniFile calls through DllImport("kernel32").
 * Mono looks for it as libkernel32.so beside the program. It reads and writes real INI files:
 * sections and keys match without regard to case, a missing key gives the default, and the first
 * write makes a new file. Backslashes in the path become '/'.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct
{
    char **lines;
    int count;
} IniText;

static char *fixPath(const char *fileName)
{
    char *path = strdup(fileName);
    for (char *p = path; *p; p++)
    {
        if (*p == '\\')
        {
            *p = '/';
        }
    }
    return path;
}

static void addLine(IniText *ini, int pos, const char *text)
{
    ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
    memmove(ini->lines + pos + 1, ini->lines + pos, sizeof(char *) * (ini->count - pos));
    ini->lines[pos] = strdup(text);
    ini->count++;
}

static void removeLine(IniText *ini, int pos)
{
    free(ini->lines[pos]);
    memmove(ini->lines + pos, ini->lines + pos + 1, sizeof(char *) * (ini->count - pos - 1));
    ini->count--;
}

static void loadIni(const char *fileName, IniText *ini)
{
    ini->lines = NULL;
    ini->count = 0;
    char *path = fixPath(fileName);
    FILE *fp = fopen(path, "r");
    free(path);
    if (fp == NULL)
    {
        return;
    }
    char buf[4096];
    while (fgets(buf, sizeof(buf), fp) != NULL)
    {
        buf[strcspn(buf, "\r\n")] = 0;
        addLine(ini, ini->count, buf);
    }
    fclose(fp);
}

static int saveIni(const char *fileName, IniText *ini)
{
    char *path = fixPath(fileName);
    FILE *fp = fopen(path, "w");
    free(path);
    if (fp == NULL)
    {
        return 0;
    }
    for (int i = 0; i < ini->count; i++)
    {
        fprintf(fp, "%s\r\n", ini->lines[i]);
    }
    fclose(fp);
    return 1;
}

static void freeIni(IniText *ini)
{
    for (int i = 0; i < ini->count; i++)
    {
        free(ini->lines[i]);
    }
    free(ini->lines);
}

/* Copies text without the blanks around it. */
static void trimCopy(char *dest, const char *begin, const char *end)
{
    while (begin < end && isspace((unsigned char)*begin))
    {
        begin++;
    }
    while (end > begin && isspace((unsigned char)end[-1]))
    {
        end--;
    }
    memcpy(dest, begin, end - begin);
    dest[end - begin] = 0;
}

/* The section name when the line is a header "[name]", otherwise NULL. */
static int isSection(const char *line, char *name)
{
    const char *begin = line + strspn(line, " \t");
    const char *end = strchr(begin, ']');
    if (*begin != '[' || end == NULL)
    {
        return 0;
    }
    trimCopy(name, begin + 1, end);
    return 1;
}

/* Splits "key=value"; comment lines and lines without '=' are no key. */
static int splitKey(const char *line, char *key, char *value)
{
    const char *eq = strchr(line, '=');
    const char *begin = line + strspn(line, " \t");
    if (eq == NULL || *begin == ';' || *begin == '[')
    {
        return 0;
    }
    trimCopy(key, line, eq);
    trimCopy(value, eq + 1, line + strlen(line));
    return 1;
}

/* Line of the section header, or -1; *end gets the line after the section's last line. */
static int findSection(IniText *ini, const char *section, int *end)
{
    char name[4096];
    int start = -1;
    for (int i = 0; i < ini->count; i++)
    {
        if (isSection(ini->lines[i], name))
        {
            if (start >= 0)
            {
                break;
            }
            if (strcasecmp(name, section) == 0)
            {
                start = i;
            }
        }
        *end = i + 1;
    }
    return start;
}

static int findKey(IniText *ini, int start, int end, const char *key, char *value)
{
    char name[4096];
    for (int i = start + 1; i < end; i++)
    {
        if (splitKey(ini->lines[i], name, value) && strcasecmp(name, key) == 0)
        {
            return i;
        }
    }
    return -1;
}

/* A missing section (start < 0) is added at the end; answers its header line. */
static int addSection(IniText *ini, const char *section, int start, int *end)
{
    char line[4096];
    if (start >= 0)
    {
        return start;
    }
    snprintf(line, sizeof(line), "[%s]", section);
    addLine(ini, ini->count, line);
    *end = ini->count;
    return ini->count - 1;
}

/* Copies at most size - 1 bytes and the terminating zero; answers the bytes copied. */
static int copyOut(char *dest, int size, const char *src)
{
    if (size <= 0)
    {
        return 0;
    }
    int n = (int)strlen(src);
    if (n > size - 1)
    {
        n = size - 1;
    }
    memcpy(dest, src, n);
    dest[n] = 0;
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                            char *result, int size, const char *fileName)
{
    IniText ini;
    char value[4096];
    int end = 0;
    const char *found = defaultValue != NULL ? defaultValue : "";
    loadIni(fileName, &ini);
    int start = findSection(&ini, section, &end);
    if (start >= 0 && findKey(&ini, start, end, key, value) >= 0)
    {
        found = value;
    }
    int n = copyOut(result, size, found);
    freeIni(&ini);
    return n;
}

int GetPrivateProfileInt(const char *section, const char *key, int defaultValue, const char *fileName)
{
    char value[4096];
    char *rest;
    GetPrivateProfileString(section, key, "", value, sizeof(value), fileName);
    long number = strtol(value, &rest, 10);
    if (rest == value)
    {
        return defaultValue;
    }
    return (int)number;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *fileName)
{
    IniText ini;
    char line[8192];
    char old[4096];
    int end = 0;
    loadIni(fileName, &ini);
    int start = findSection(&ini, section, &end);
    if (key == NULL)
    {
        /* no key: the whole section goes */
        while (start >= 0 && end > start)
        {
            removeLine(&ini, --end);
        }
    }
    else
    {
        start = addSection(&ini, section, start, &end);
        int pos = findKey(&ini, start, end, key, old);
        if (value == NULL)
        {
            if (pos >= 0)
            {
                removeLine(&ini, pos);
            }
        }
        else
        {
            snprintf(line, sizeof(line), "%s=%s", key, value);
            if (pos >= 0)
            {
                free(ini.lines[pos]);
                ini.lines[pos] = strdup(line);
            }
            else
            {
                /* after the section's last non-blank line */
                while (end > start + 1 && ini.lines[end - 1][strspn(ini.lines[end - 1], " \t")] == 0)
                {
                    end--;
                }
                addLine(&ini, end, line);
            }
        }
    }
    int ok = saveIni(fileName, &ini);
    freeIni(&ini);
    return ok;
}

/* keys: "key=value" entries, each ended by a zero, the last by two; they replace the section. */
int WritePrivateProfileSection(const char *section, const char *keys, const char *fileName)
{
    IniText ini;
    int end = 0;
    loadIni(fileName, &ini);
    int start = findSection(&ini, section, &end);
    start = addSection(&ini, section, start, &end);
    while (end > start + 1)
    {
        removeLine(&ini, --end);
    }
    for (const char *p = keys; p != NULL && *p; p += strlen(p) + 1)
    {
        addLine(&ini, end++, p);
    }
    int ok = saveIni(fileName, &ini);
    freeIni(&ini);
    return ok;
}

/* Fills result with the section's "key=value" entries, each ended by a zero, the last by two. */
int GetPrivateProfileSection(const char *section, char *result, int size, const char *fileName)
{
    IniText ini;
    char key[4096];
    char value[4096];
    int end = 0;
    int n = 0;
    loadIni(fileName, &ini);
    int start = findSection(&ini, section, &end);
    for (int i = start + 1; start >= 0 && i < end; i++)
    {
        if (splitKey(ini.lines[i], key, value))
        {
            snprintf(key + strlen(key), sizeof(key) - strlen(key), "=%s", value);
            if (n + (int)strlen(key) + 2 > size)
            {
                break;
            }
            strcpy(result + n, key);
            n += (int)strlen(key) + 1;
        }
    }
    if (size > 0)
    {
        result[n < size ? n : size - 1] = 0;
    }
    freeIni(&ini);
    return n;
}
