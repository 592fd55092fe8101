/* Stand-in for the native robot link library "unitybridge" and the robot behind it (no robot, no network).
 *
 * Events are 64-bit codes, type << 32 | subtype, with the numbers of BRIRERELUnityEventType and
 * BRIRERELControlEventSubType below. Key events carry the key's wire code as subtype and a tag.
 * - The robot keeps one value per key code, as text: the JSON string given with SetValue, or
 *   {"value":N} for a number; "" before anything is set.
 * - GetValue, StartListening, SetValue and PerformAction are answered through the callback
 *   registered for their event type, with the same code and tag and the data
 *   {"Tag":tag,"Key":code,"Error":0,"Value":"<stored text as a JSON string>"} (NUL-terminated;
 *   length excludes the NUL). An empty Value makes BRIRERELResult build the key type's default.
 *   SetValue answers with the value just set, then pushes it to every StartListening tag of that
 *   key; PerformAction answers with "". A GetValue sent with a buffer (UnitySendEvent with info)
 *   is answered by writing that reply into the buffer instead.
 * - Once UnityBridgeInitialize has run, the link key and the robot system's connection key read
 *   {"value":true}.
 * Threading: callbacks run synchronously on the caller's thread, inside the UnitySendEvent* call
 * that caused them, after the internal lock is released, so a callback may send again (nested
 * answers come before the outer call returns). A caller registers its tag before sending.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Numbers of BRIRERELUnityEventType and BRIRERELControlEventSubType (003_BRIREREL/src/Robot/Service/Internal). */
#define EVENT_TYPE_SET_VALUE 1
#define EVENT_TYPE_GET_VALUE 2
#define EVENT_TYPE_PERFORM_ACTION 3
#define EVENT_TYPE_START_LISTENING 4
#define SUBTYPE_TYPE_ALL 0xFFFFFFFFu

#define KEY_AIR_LINK_CONNECTION 0x07000001u
#define KEY_SYSTEM_CONNECTION 0x05000001u

#define SYNC_BUFFER_SIZE 2048
#define MAX_CALLBACKS 64

/* BRIRERELKeyChainIndex.ActivateSecurity */
#define KEY_CHAIN_ACTIVATE_SECURITY 0
#define KEY_CHAIN_DUMMY "0000000000000000"

typedef void (*EventCallback)(uint64_t event, void *data, int32_t length, uint64_t tag);

typedef struct
{
    uint32_t key;
    char *value;
} KeyValue;

typedef struct
{
    uint32_t key;
    uint64_t tag;
} Listener;

typedef struct
{
    uint64_t event;
    EventCallback callback;
} Registration;

typedef struct
{
    EventCallback callback;
    uint64_t event;
    uint64_t tag;
    char *data;
} Delivery;

typedef struct
{
    Delivery *items;
    size_t count;
    size_t capacity;
} DeliveryList;

static pthread_mutex_t sLock = PTHREAD_MUTEX_INITIALIZER;
static KeyValue *sValues;
static size_t sValueCount;
static size_t sValueCapacity;
static Listener *sListeners;
static size_t sListenerCount;
static size_t sListenerCapacity;
static Registration sRegistrations[MAX_CALLBACKS];
static size_t sRegistrationCount;

static void *grow(void *items, size_t *capacity, size_t count, size_t size)
{
    if (count < *capacity)
    {
        return items;
    }
    size_t next = *capacity ? *capacity * 2 : 64;
    void *grown = realloc(items, next * size);
    if (grown == NULL)
    {
        abort();
    }
    *capacity = next;
    return grown;
}

static char *copy_text(const char *text)
{
    size_t length = strlen(text);
    char *copy = malloc(length + 1);
    if (copy == NULL)
    {
        abort();
    }
    memcpy(copy, text, length + 1);
    return copy;
}

static const char *find_value(uint32_t key)
{
    for (size_t i = 0; i < sValueCount; i++)
    {
        if (sValues[i].key == key)
        {
            return sValues[i].value;
        }
    }
    return "";
}

static void store_value(uint32_t key, const char *value)
{
    for (size_t i = 0; i < sValueCount; i++)
    {
        if (sValues[i].key == key)
        {
            free(sValues[i].value);
            sValues[i].value = copy_text(value);
            return;
        }
    }
    sValues = grow(sValues, &sValueCapacity, sValueCount, sizeof(KeyValue));
    sValues[sValueCount].key = key;
    sValues[sValueCount].value = copy_text(value);
    sValueCount++;
}

static void add_listener(uint32_t key, uint64_t tag)
{
    for (size_t i = 0; i < sListenerCount; i++)
    {
        if (sListeners[i].key == key && sListeners[i].tag == tag)
        {
            return;
        }
    }
    sListeners = grow(sListeners, &sListenerCapacity, sListenerCount, sizeof(Listener));
    sListeners[sListenerCount].key = key;
    sListeners[sListenerCount].tag = tag;
    sListenerCount++;
}

static EventCallback find_callback(uint64_t event)
{
    uint64_t all = (event & 0xFFFFFFFF00000000ull) | SUBTYPE_TYPE_ALL;
    EventCallback fallback = NULL;
    for (size_t i = 0; i < sRegistrationCount; i++)
    {
        if (sRegistrations[i].event == event)
        {
            return sRegistrations[i].callback;
        }
        if (sRegistrations[i].event == all)
        {
            fallback = sRegistrations[i].callback;
        }
    }
    return fallback;
}

/* The reply JSON, with the value escaped as a JSON string. */
static char *make_reply(uint64_t tag, uint32_t key, const char *value)
{
    size_t length = strlen(value);
    char *reply = malloc(length * 6 + 96);
    if (reply == NULL)
    {
        abort();
    }
    char *out = reply + sprintf(reply, "{\"Tag\":%lld,\"Key\":%u,\"Error\":0,\"Value\":\"", (long long)tag, key);
    for (const unsigned char *in = (const unsigned char *)value; *in; in++)
    {
        if (*in == '"' || *in == '\\')
        {
            *out++ = '\\';
            *out++ = (char)*in;
        }
        else if (*in < 0x20)
        {
            out += sprintf(out, "\\u%04x", *in);
        }
        else
        {
            *out++ = (char)*in;
        }
    }
    strcpy(out, "\"}");
    return reply;
}

static void queue_reply(DeliveryList *list, uint64_t event, uint64_t tag, uint32_t key, const char *value)
{
    EventCallback callback = find_callback(event);
    if (callback == NULL)
    {
        return;
    }
    list->items = grow(list->items, &list->capacity, list->count, sizeof(Delivery));
    list->items[list->count].callback = callback;
    list->items[list->count].event = event;
    list->items[list->count].tag = tag;
    list->items[list->count].data = make_reply(tag, key, value);
    list->count++;
}

static void queue_push(DeliveryList *list, uint32_t key)
{
    uint64_t event = ((uint64_t)EVENT_TYPE_START_LISTENING << 32) | key;
    const char *value = find_value(key);
    for (size_t i = 0; i < sListenerCount; i++)
    {
        if (sListeners[i].key == key)
        {
            queue_reply(list, event, sListeners[i].tag, key, value);
        }
    }
}

static void deliver(DeliveryList *list)
{
    for (size_t i = 0; i < list->count; i++)
    {
        Delivery *d = &list->items[i];
        d->callback(d->event, d->data, (int32_t)strlen(d->data), d->tag);
        free(d->data);
    }
    free(list->items);
}

static void set_connected(DeliveryList *list, int connected)
{
    const char *value = connected ? "{\"value\":true}" : "{\"value\":false}";
    store_value(KEY_AIR_LINK_CONNECTION, value);
    store_value(KEY_SYSTEM_CONNECTION, value);
    queue_push(list, KEY_AIR_LINK_CONNECTION);
    queue_push(list, KEY_SYSTEM_CONNECTION);
}

/* value is NULL when the event carries none. */
static void handle_event(uint64_t event, const char *value, void *syncBuffer, uint64_t tag)
{
    uint32_t type = (uint32_t)(event >> 32);
    uint32_t key = (uint32_t)event;
    DeliveryList list = { 0 };

    pthread_mutex_lock(&sLock);
    switch (type)
    {
    case EVENT_TYPE_SET_VALUE:
        store_value(key, value ? value : "");
        queue_reply(&list, event, tag, key, find_value(key));
        queue_push(&list, key);
        break;
    case EVENT_TYPE_GET_VALUE:
        if (syncBuffer != NULL)
        {
            char *reply = make_reply(tag, key, find_value(key));
            snprintf(syncBuffer, SYNC_BUFFER_SIZE, "%s", reply);
            free(reply);
        }
        else
        {
            queue_reply(&list, event, tag, key, find_value(key));
        }
        break;
    case EVENT_TYPE_START_LISTENING:
        add_listener(key, tag);
        queue_reply(&list, event, tag, key, find_value(key));
        break;
    case EVENT_TYPE_PERFORM_ACTION:
        queue_reply(&list, event, tag, key, "");
        break;
    default:
        break;
    }
    pthread_mutex_unlock(&sLock);
    deliver(&list);
}

void CreateUnityBridge(const char *name, int debugable, const char *logpath)
{
    (void)name;
    (void)debugable;
    (void)logpath;
}

void DestroyUnityBridge(void)
{
    pthread_mutex_lock(&sLock);
    for (size_t i = 0; i < sValueCount; i++)
    {
        free(sValues[i].value);
    }
    free(sValues);
    free(sListeners);
    sValues = NULL;
    sListeners = NULL;
    sValueCount = sValueCapacity = 0;
    sListenerCount = sListenerCapacity = 0;
    sRegistrationCount = 0;
    pthread_mutex_unlock(&sLock);
}

int UnityBridgeInitialize(void)
{
    DeliveryList list = { 0 };
    pthread_mutex_lock(&sLock);
    set_connected(&list, 1);
    pthread_mutex_unlock(&sLock);
    deliver(&list);
    return 1;
}

void UnityBridgeUninitialze(void)
{
    DeliveryList list = { 0 };
    pthread_mutex_lock(&sLock);
    set_connected(&list, 0);
    pthread_mutex_unlock(&sLock);
    deliver(&list);
    pthread_mutex_lock(&sLock);
    sListenerCount = 0;
    pthread_mutex_unlock(&sLock);
}

void UnitySetEventCallback(uint64_t event, EventCallback callback)
{
    pthread_mutex_lock(&sLock);
    size_t i = 0;
    while (i < sRegistrationCount && sRegistrations[i].event != event)
    {
        i++;
    }
    if (callback == NULL)
    {
        if (i < sRegistrationCount)
        {
            sRegistrations[i] = sRegistrations[--sRegistrationCount];
        }
    }
    else if (i < sRegistrationCount)
    {
        sRegistrations[i].callback = callback;
    }
    else if (i < MAX_CALLBACKS)
    {
        sRegistrations[i].event = event;
        sRegistrations[i].callback = callback;
        sRegistrationCount++;
    }
    pthread_mutex_unlock(&sLock);
}

/* info is either nothing or, for GetValue, a buffer to write the answer into. */
void UnitySendEvent(uint64_t event, void *info, uint64_t tag)
{
    handle_event(event, NULL, info, tag);
}

void UnitySendEventWithString(uint64_t event, const char *info, uint64_t tag)
{
    handle_event(event, info ? info : "", NULL, tag);
}

void UnitySendEventWithNumber(uint64_t event, uint64_t info, uint64_t tag)
{
    char value[48];
    snprintf(value, sizeof(value), "{\"value\":%llu}", (unsigned long long)info);
    handle_event(event, value, NULL, tag);
}

/* No real secret: a fixed dummy as long as an AES key or IV, and nothing for activation. */
const char *UnityGetSecurityKeyByKeyChainIndex(int index)
{
    if (index == KEY_CHAIN_ACTIVATE_SECURITY)
    {
        return "";
    }
    return KEY_CHAIN_DUMMY;
}

static void render_event(int eventId)
{
    (void)eventId;
}

void *GetRenderEventFunc(void)
{
    return (void *)render_event;
}
