/*
 * Stand-in for the vendor's native PIN-pad library IngenicoCPX (the i-3070 PIN pad), built by
 * the Ingenico3070CL build with gcc as libIngenicoCPX.so. It answers the calls of its driver as the pad
 * would. What the customer does on the pad comes from the text file named by the environment
 * variable INGENICO_PAD, one "name=value" a line:
 *   track1=B4506445006931933^DOE/JOHN^3012120   the card's tracks, without sentinels; no
 *   track2=4506445006931933=3012120             track2 means the card could not be read
 *   key=F                                        the key pressed at the amount (F OK, D/E cancel)
 *   account=A                                    the account key (A checking, B savings);
 *                                                none means the account prompt times out
 *   pin=1234                                     the PIN; none means the customer cancels
 * Session keys given to cpxLoadMasterSessionKey are kept; cpxMacCalculationAsciiVarMode returns
 * the MAC of the data under the loaded key: 64-bit FNV-1a over key ":" data, in 16 hex digits.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*power_up_cb)(void);
typedef void (*connection_state_cb)(int state);
typedef void (*msr_cb)(int status, const char *track1, const char *track2, char key);

static power_up_cb power_up;
static connection_state_cb connection_state;
static char keys[2][64];

/* The value of name in the pad file, or def. */
static const char *pad(const char *name, const char *def)
{
    static char value[256];
    char line[300];
    const char *file = getenv("INGENICO_PAD");
    FILE *f = file ? fopen(file, "r") : NULL;
    const char *found = def;
    size_t n = strlen(name);
    if (f == NULL)
        return def;
    while (fgets(line, sizeof line, f) != NULL) {
        line[strcspn(line, "\r\n")] = 0;
        if (strncmp(line, name, n) == 0 && line[n] == '=') {
            snprintf(value, sizeof value, "%s", line + n + 1);
            found = value;
            break;
        }
    }
    fclose(f);
    return found;
}

void cpxSetPowerUpCallback(power_up_cb cb) { power_up = cb; }
void cpxSetConnectionStateCallback(connection_state_cb cb) { connection_state = cb; }

int cpxInit(const char *port, const char *logFile, int logLevel)
{
    if (connection_state != NULL)
        connection_state(0);
    return 0;
}

int cpxDisplay(const char *l1, const char *l2, const char *l3, const char *l4) { return 0; }
int cpxClearDisplay(void) { return 0; }
int cpxCancel(void) { return 0; }
int cpxBeep(int duration) { return 0; }
void cpxClose(void) { }

int cpxGetSerialNumber(char *out)
{
    strcpy(out, "PAD3070001");
    return 0;
}

int cpxLoadMasterSessionKey(int keyIndicator, int keyType, const char *key, const char *checkValue, const char *serialNo, int override)
{
    if (keyIndicator < 0 || keyIndicator > 1 || key == NULL)
        return 1;
    snprintf(keys[keyIndicator], sizeof keys[keyIndicator], "%s", key);
    return 0;
}

int cpxMsrWithDisplayHandlingReq(int trackNo, int timeout, int funKeyActive, int lines, int lineNo,
                                 const char *p1, const char *p2, const char *p3, const char *p4, msr_cb cb)
{
    char track1[128], track2[128];
    snprintf(track1, sizeof track1, "%s", pad("track1", ""));
    snprintf(track2, sizeof track2, "%s", pad("track2", ""));
    /* A card with no track 2 is a failed read. */
    cb(track2[0] ? 0 : 1, track1, track2, '0');
    return 0;
}

int cpxAmountConfirmationWait(int lineNo, int amountCents, const char *prompt, char *key)
{
    *key = pad("key", "F")[0];
    return 0;
}

const char *cpxGetErrorString(int err)
{
    static char text[32];
    snprintf(text, sizeof text, "PIN pad error %d", err);
    return text;
}

int cpxFunctionKeyPromptWait(const char *l1, const char *l2, const char *l3, const char *l4, char *key)
{
    key[0] = pad("account", "")[0];
    key[1] = 0;
    return key[0] ? 0 : 1;
}

/* An ISO 9564 format 0 PIN block: the PIN field XOR the 12 account digits. */
int cpxMSPinWithDisplayWait(int interDigitTimeout, int pinLineNo, int keyIndicator, const char *accountNo, int keyLen,
                            const char *sk, const char *checkValue, const char *prompt, int lines, int promptLineNo,
                            int promptIndex, const char *p1, const char *p2, const char *p3, int totalTimeout, char *pinBlock)
{
    const char *pin = pad("pin", "");
    char field[17];
    size_t n = strlen(pin), i;
    if (n < 4 || n > 12 || accountNo == NULL || strlen(accountNo) != 16)
        return 1;
    snprintf(field, sizeof field, "0%zX%s", n, pin);
    for (i = strlen(field); i < 16; i++)
        field[i] = 'F';
    for (i = 0; i < 16; i++) {
        int a = field[i] <= '9' ? field[i] - '0' : field[i] - 'A' + 10;
        int b = accountNo[i] - '0';
        pinBlock[i] = "0123456789ABCDEF"[a ^ b];
    }
    pinBlock[16] = 0;
    return 0;
}

int cpxMacCalculationAsciiVarMode(int keyIndicator, int keyLen, const char *sk, const char *checkValue, const char *data, char *mac)
{
    unsigned long long hash = 14695981039346656037ULL;
    const char *parts[3] = { keys[keyIndicator == 0 ? 0 : 1], ":", data ? data : "" };
    int p;
    for (p = 0; p < 3; p++) {
        const unsigned char *c;
        for (c = (const unsigned char *)parts[p]; *c; c++) {
            hash ^= *c;
            hash *= 1099511628211ULL;
        }
    }
    sprintf(mac, "%016llX", hash);
    return 0;
}
