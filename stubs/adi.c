/*
 * Stand-in for the device's native ADI driver library, which can't be had off the device.
 * It answers every call from a plain-text device file named by the environment variable
 * ADI_DEVICE, read at each call: one reading a line, "key value", '#' starts a comment.
 * The keys are listed in README.md; numbers in keys are the values of the SDK's enums.
 */
#include <ctype.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { AdiSuccess, AdiErrUndefined, AdiErrNoDevice };

static int last_error = AdiSuccess;
static int selected = -1; /* panel chosen by AdiSelectPanel, -1 before any */
static char key_text[64];

/* Formats the key of a reading into the shared key buffer. */
static const char *name(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    vsnprintf(key_text, sizeof key_text, format, args);
    va_end(args);
    return key_text;
}

/* Key of a hardware value: the selected panel's, else the system's. */
static const char *hardware(int value)
{
    return selected < 0 ? name("hardware %d", value) : name("panel %d hardware %d", selected, value);
}

/* The whole device file, zero-terminated, or NULL with the last error set. */
static char *load(void)
{
    const char *path = getenv("ADI_DEVICE");
    FILE *file = path ? fopen(path, "rb") : NULL;
    char *text = NULL;
    long size;
    if (file && fseek(file, 0, SEEK_END) == 0 && (size = ftell(file)) >= 0) {
        rewind(file);
        text = calloc(size + 1, 1);
        if (fread(text, 1, size, file) != (size_t)size) {
            free(text);
            text = NULL;
        }
    }
    if (file)
        fclose(file);
    if (!text)
        last_error = AdiErrNoDevice;
    return text;
}

/* The value of the reading called key in text, its length in *length; NULL with the last
   error set when text has none. Key and line are compared word by word. */
static char *find(char *text, const char *key, int *length)
{
    for (char *line = text, *next; line; line = next ? next + 1 : NULL) {
        char *end = line + strcspn(line, "#\n"), *at = line;
        const char *word = key;
        next = strchr(line, '\n');
        while (at) {
            while (at < end && isspace((unsigned char)*at))
                at++;
            while (*word == ' ')
                word++;
            if (!*word)
                break;
            while (*word && *word != ' ' && at < end && *at == *word)
                at++, word++;
            if ((*word && *word != ' ') || (at < end && !isspace((unsigned char)*at)))
                at = NULL;
        }
        while (at && end > at && isspace((unsigned char)end[-1]))
            end--;
        if (at && end > at) {
            *length = end - at;
            return at;
        }
    }
    last_error = AdiErrUndefined;
    return NULL;
}

/* Copies the text of the reading called key into buffer; 0 when it can't be read. */
static int text(const char *key, char *buffer, int size)
{
    char *file = load(), *value;
    int length, found = file && (value = find(file, key, &length));
    if (found)
        snprintf(buffer, size, "%.*s", length, value);
    free(file);
    return found;
}

/* Reads the reading called key as a number, decimal or 0x hex; 0 when it can't be read. */
static int number(const char *key, double *value)
{
    char buffer[64];
    if (!text(key, buffer, sizeof buffer))
        return 0;
    *value = strtod(buffer, NULL);
    return 1;
}

/* Reads the reading called key as a whole number; 0 when it can't be read. */
static int whole(const char *key, int *value)
{
    double reading;
    int ok = number(key, &reading);
    if (ok)
        *value = (int)reading;
    return ok;
}

int AdiGetLastError(void)
{
    return last_error;
}

int AdiSelectPanel(unsigned char panel)
{
    char rest[2];
    if (!text(name("panel %d", panel), rest, sizeof rest))
        return 0;
    selected = panel;
    return 1;
}

int AdiGetVoltage(int value, int *voltage)
{
    return whole(name("voltage %d", value), voltage);
}

int AdiGetHardwareValue(int value, int *state)
{
    return whole(hardware(value), state);
}

/* Writes the new state over the value of the reading in the device file. */
int AdiSetHardwareValue(int value, int state)
{
    char *file = load(), *at = NULL;
    int length;
    FILE *out = file && (at = find(file, hardware(value), &length)) ? fopen(getenv("ADI_DEVICE"), "wb") : NULL;
    int ok = out != NULL;
    if (ok) {
        fprintf(out, "%.*s%d%s", (int)(at - file), file, state != 0, at + length);
        fclose(out);
    } else if (at)
        last_error = AdiErrNoDevice;
    free(file);
    return ok;
}

int AdiIsPanelLocked(int *locked)
{
    return whole(name("panel %d locked", selected), locked);
}

int AdiAreKeysEnabled(int *enabled)
{
    return whole(name("panel %d keys", selected), enabled);
}

int AdiGetFirmwareValue(int value, char *buffer, int size)
{
    return text(name("firmware %d", value), buffer, size);
}

int AdiGetPanelModuleFactoryValue(int value, unsigned char panel, unsigned char module, unsigned char index, unsigned *number_out)
{
    double reading;
    int ok = number(name("panel %d module %d factory %d %d", panel, module, value, index), &reading);
    if (ok)
        *number_out = (unsigned)reading;
    return ok;
}

int AdiGetPanelModuleFactoryText(int value, unsigned char panel, unsigned char module, unsigned char index, char *buffer, int size)
{
    return text(name("panel %d module %d factory %d %d", panel, module, value, index), buffer, size);
}

int AdiGetModuleName(unsigned char module, char *buffer, int size)
{
    return text(name("module %d name", module), buffer, size);
}

int AdiGetPanelModuleName(unsigned char panel, unsigned char module, char *buffer, int size)
{
    return text(name("panel %d module %d name", panel, module), buffer, size);
}

int AdiGetModuleTemperatureValue(int value, unsigned char module, unsigned char sensor, float *temperature)
{
    double reading;
    int ok = number(name("module %d temperature %d %d", module, value, sensor), &reading);
    if (ok)
        *temperature = (float)reading;
    return ok;
}

int AdiGetPanelModuleTemperatureValue(int value, unsigned char panel, unsigned char module, unsigned char sensor, float *temperature)
{
    double reading;
    int ok = number(name("panel %d module %d temperature %d %d", panel, module, value, sensor), &reading);
    if (ok)
        *temperature = (float)reading;
    return ok;
}

int AdiGetTemperature(int value, signed char *temperature)
{
    double reading;
    int ok = number(name("temperature %d", value), &reading);
    if (ok)
        *temperature = (signed char)reading;
    return ok;
}
