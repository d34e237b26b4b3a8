/*
 * Stand-in for the two Windows profile (INI file) functions of kernel32 that the IniFile classes
 * of SelmeTra and STData call: GetPrivateProfileString and WritePrivateProfileString. Mono loads
 * it as libkernel32.so for [DllImport("kernel32")]. Strings come as UTF-8; backslashes in the
 * file path are taken as folder separators. Section and key names match without regard to ASCII
 * case, as on Windows.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE_MAX_LEN 65536

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t')
        s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n'))
        *--e = 0;
    return s;
}

/* The section name of a "[name]" line, or NULL for another line; the line is changed in place. */
static char *section_of(char *line)
{
    char *s = trim(line), *e;
    if (*s != '[' || !(e = strchr(s, ']')))
        return NULL;
    *e = 0;
    return trim(s + 1);
}

/* Splits "key=value" in place; NULL when the line has no '='. */
static char *key_of(char *line, char **value)
{
    char *eq = strchr(line, '=');
    if (!eq)
        return NULL;
    *eq = 0;
    *value = trim(eq + 1);
    return trim(line);
}

static int put(char *buf, int size, int at, const char *text, int with_zero)
{
    int n = (int)strlen(text);
    if (at + n > size - 1 - with_zero)
        n = size - 1 - with_zero - at;
    if (n < 0)
        n = 0;
    memcpy(buf + at, text, n);
    at += n;
    if (with_zero && at < size - 1)
        buf[at++] = 0;
    buf[at] = 0;
    return at;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buf, int size, const char *path)
{
    char line[LINE_MAX_LEN], *name, *value, *file;
    int in_section = 0, at = 0;
    FILE *f;

    if (size <= 0)
        return 0;
    buf[0] = 0;
    file = unix_path(path);
    f = fopen(file, "r");
    free(file);
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char copy[LINE_MAX_LEN];
            strcpy(copy, line);
            if ((name = section_of(copy))) {
                in_section = section && strcasecmp(name, section) == 0;
                continue;
            }
            if (!in_section || !(name = key_of(line, &value)))
                continue;
            if (!key) {
                at = put(buf, size, at, name, 1);
            } else if (strcasecmp(name, key) == 0) {
                fclose(f);
                return put(buf, size, 0, value, 0);
            }
        }
        fclose(f);
    }
    if (!key) {
        if (at < size)
            buf[at] = 0;
        return at;
    }
    return put(buf, size, 0, def ? def : "", 0);
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *path)
{
    char line[LINE_MAX_LEN], copy[LINE_MAX_LEN], *name, *value, *file, *out = NULL;
    size_t out_len = 0;
    int in_section = 0, found_section = 0, done = 0;
    FILE *f, *o;

    if (!section)
        return 0;
    file = unix_path(path);
    o = open_memstream(&out, &out_len);
    f = fopen(file, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            size_t n = strlen(line);
            if (n && line[n - 1] != '\n')
                strcat(line, "\n");
            strcpy(copy, line);
            if ((name = section_of(copy))) {
                /* Leaving the section without finding the key: add it at the section's end. */
                if (in_section && key && val && !done) {
                    fprintf(o, "%s=%s\n", key, val);
                    done = 1;
                }
                in_section = strcasecmp(name, section) == 0;
                if (in_section)
                    found_section = 1;
                if (in_section && !key)
                    continue;
                fputs(line, o);
                continue;
            }
            if (in_section) {
                if (!key)
                    continue;
                strcpy(copy, line);
                if ((name = key_of(copy, &value)) && strcasecmp(name, key) == 0) {
                    if (val && !done)
                        fprintf(o, "%s=%s\n", key, val);
                    done = 1;
                    continue;
                }
            }
            fputs(line, o);
        }
        fclose(f);
    }
    if (key && val && !done) {
        if (!found_section)
            fprintf(o, "[%s]\n", section);
        fprintf(o, "%s=%s\n", key, val);
    }
    fclose(o);
    f = fopen(file, "w");
    free(file);
    if (f) {
        fwrite(out, 1, out_len, f);
        fclose(f);
    }
    free(out);
    return f != NULL;
}
