/* Stand-in for the native analytics library "djianalytics": keeps events in a local file, uploads nothing.
 *
 * AnalyticsAdd appends one line per event to <dbPath>/analytics_events.jsonl:
 * {"time":<unix seconds>,"name":"...","type":N,"info":"<info JSON as a string>"|null}.
 * Events before AnalyticsInitialize or after AnalyticsUninitialize are dropped. The common fields
 * (uuid, device, version, language, token, country, channel, flavor) only go with uploads, so they
 * are not kept. Nothing is uploaded, so the upload status callback is never called (the C# side
 * registers none).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EVENTS_FILE_NAME "analytics_events.jsonl"

typedef void (*UploadStatusCallback)(int status, const char *message, void *usrObj);

static pthread_mutex_t sLock = PTHREAD_MUTEX_INITIALIZER;
static char *sEventsPath;

static void write_json_string(FILE *file, const char *text)
{
    if (text == NULL)
    {
        fputs("null", file);
        return;
    }
    fputc('"', file);
    for (const unsigned char *in = (const unsigned char *)text; *in; in++)
    {
        if (*in == '"' || *in == '\\')
        {
            fputc('\\', file);
            fputc(*in, file);
        }
        else if (*in < 0x20)
        {
            fprintf(file, "\\u%04x", *in);
        }
        else
        {
            fputc(*in, file);
        }
    }
    fputc('"', file);
}

void AnalyticsInitialize(const char *dbPath, const char *appId, const char *secretKey)
{
    (void)appId;
    (void)secretKey;
    pthread_mutex_lock(&sLock);
    free(sEventsPath);
    sEventsPath = NULL;
    if (dbPath != NULL)
    {
        size_t length = strlen(dbPath) + sizeof(EVENTS_FILE_NAME) + 1;
        sEventsPath = malloc(length);
        if (sEventsPath != NULL)
        {
            snprintf(sEventsPath, length, "%s/%s", dbPath, EVENTS_FILE_NAME);
        }
    }
    pthread_mutex_unlock(&sLock);
}

void AnalyticsUninitialize(void)
{
    pthread_mutex_lock(&sLock);
    free(sEventsPath);
    sEventsPath = NULL;
    pthread_mutex_unlock(&sLock);
}

void AnalyticsSetDebugEnabled(int debug)
{
    (void)debug;
}

void AnalyticsSetFlavor(const char *flavor)
{
    (void)flavor;
}

void AnalyticsSetUUID(const char *uuid)
{
    (void)uuid;
}

void AnalyticsSetDeviceInfo(const char *brand, const char *model, const char *size, const char *ostype, const char *osversion)
{
    (void)brand;
    (void)model;
    (void)size;
    (void)ostype;
    (void)osversion;
}

void AnalyticsSetAppVersion(const char *version)
{
    (void)version;
}

void AnalyticsSetAppLanguage(const char *language)
{
    (void)language;
}

void AnalyticsSetUserToken(const char *token)
{
    (void)token;
}

void AnalyticsSetCountryInfo(const char *countryName, const char *countryCode)
{
    (void)countryName;
    (void)countryCode;
}

void AnalyticsSetAppChannel(const char *channel)
{
    (void)channel;
}

void AnalyticsSetUploadStatusCallback(UploadStatusCallback callback, void *usrObj)
{
    (void)callback;
    (void)usrObj;
}

void AnalyticsStartUploadWithTimeInterval(int seconds, int maxCount)
{
    (void)seconds;
    (void)maxCount;
}

void AnalyticsStopUpload(void)
{
}

void AnalyticsAdd(const char *name, const char *info, int type)
{
    pthread_mutex_lock(&sLock);
    FILE *file = sEventsPath ? fopen(sEventsPath, "a") : NULL;
    if (file != NULL)
    {
        fprintf(file, "{\"time\":%lld,\"name\":", (long long)time(NULL));
        write_json_string(file, name);
        fprintf(file, ",\"type\":%d,\"info\":", type);
        write_json_string(file, info);
        fputs("}\n", file);
        fclose(file);
    }
    pthread_mutex_unlock(&sLock);
}
