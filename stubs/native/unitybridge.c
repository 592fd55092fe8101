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
 *   key; PerformAction keeps the value it carries (as SetValue, but pushed to no one) and answers with "". A GetValue sent with a buffer (UnitySendEvent with info)
 *   is answered by writing that reply into the buffer instead.
 * - Once UnityBridgeInitialize has run, the link key and the robot system's connection key read
 *   {"value":true}, and every key listed in robot-state.txt (beside this library: one
 *   "code name value" a line, # for comments) that holds nothing yet reads that value: the state
 *   a connected robot reports. A new listener gets the key's value only when the robot has one.
 * - HP: a judge table (GameConfigList, its third number the total HP) sets the total and the
 *   current HP; a Revive action without a state or with Revive/ReviveWithWudi restores the current
 *   HP to the total. Both are pushed to their listeners.
 * - Programs: the two MD5 inquiries are answered with their Ack keys' values (the robot holds no
 *   copy nor audio of a program: match 0, no resources). An upload (UploadScratchByFTP) reports the
 *   program's result on ScratchCallback: Success, or UploadSuccess when it installs a skill, as
 *   does InstallScratchSkill. ControlScratch kStart reports ScratchState running, then idle (the
 *   program moves nothing, so it ends at once); kCancel of a running program reports idle.
 * - Firmware (FirmwareUpgrade events, BRIRERELFirmwareUpgradeSubTypes): the robot's firmware version
 *   is the system firmware-version key ({"value":"01.01.0500"} until changed). Whenever the robot
 *   reports its system connection as true (to a new listener, or a SetValue of true), it first
 *   reports its firmware cfg (FirmwareCfgString: a brirerel XML whose release carries that version).
 *   Start (a tar path): a tar holding a "*.cfg.sig" release cfg is taken (transfer progress 50, 100,
 *   transfer end 0, upgrade progress 50, 100, reboot 1, the cfg's release version becomes the
 *   robot's, its cfg, end status 1); any other file gives transfer end status 1. A
 *   DeviceRequestUpgradeAck of 1 starts the robot's own upgrade (upgrade progress 0; it does not
 *   finish). StartJoyStickUpgrade (a file path): joystick end status 0 when the file can be read,
 *   else 1. Statuses are int32 data of length 4; the cfg is its UTF-8 text.
 * - Local album (RemoteLink events, RemoteLink_Sub): the video stream's frames are placeholders. The
 *   two storage paths (base, thumbnails) are made as folders. TakePhoto writes a photo and its
 *   thumbnail named "<seconds>_<index>_<size>_1_0.jpg"; RecordStart..RecordStop writes a video
 *   "<seconds>_<index>_<size>_2_<duration>.mp4" (duration in wall-clock seconds, at least 1) with a
 *   .jpg thumbnail, then reports RecordStop with the video's name; both report FetchThumbnailSuceed.
 *   FetchPhotoStart (a name) reports FetchPhotoSuceed when that photo is in the base folder, else
 *   FetchPhotoFailed, with the name.
 * - Stand-in only (the frame loop's `robot` action): StandInRobotReportValue makes a value the robot's
 *   own, as when something happens to it (stored and pushed to the key's listeners; a system connection
 *   of true reports the firmware cfg first). StandInRobotRequestActivation sends the robot's activation
 *   request (RoboMaster events, BRIRERELActivationEventSubTypes): its serial number (the text of the
 *   system serial-number key's {"value":"..."}, "" if unset) and then the status
 *   RequestForegroundActivate (RMActivationStatus, int32). The app's StartServerActivation is answered,
 *   as the robot does, with its request for the activation service (RequestForegroundActivate, the text
 *   {"sn":"<serial number>"}), which the app posts to that service.
 * Threading: callbacks run synchronously on the caller's thread, inside the UnitySendEvent* call
 * that caused them, after the internal lock is released, so a callback may send again (nested
 * answers come before the outer call returns). A caller registers its tag before sending.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

/* Numbers of BRIRERELUnityEventType and BRIRERELControlEventSubType (003_BRIREREL/src/Robot/Service/Internal). */
#define EVENT_TYPE_SET_VALUE 1
#define EVENT_TYPE_GET_VALUE 2
#define EVENT_TYPE_PERFORM_ACTION 3
#define EVENT_TYPE_START_LISTENING 4
#define SUBTYPE_TYPE_ALL 0xFFFFFFFFu

#define KEY_AIR_LINK_CONNECTION 0x07000001u
#define KEY_SYSTEM_CONNECTION 0x05000001u
#define KEY_SYSTEM_FIRMWARE_VERSION 0x05000002u
#define KEY_SYSTEM_REVIVE 0x05000009u
#define KEY_UPLOAD_SCRATCH_BY_FTP 0x05000017u
#define KEY_INSTALL_SCRATCH_SKILL 0x05000019u
#define KEY_INQUIRY_DSP_MD5 0x0500001Au
#define KEY_INQUIRY_DSP_MD5_ACK 0x0500001Bu
#define KEY_INQUIRY_DSP_RESOURCE_MD5 0x0500001Cu
#define KEY_INQUIRY_DSP_RESOURCE_MD5_ACK 0x0500001Du
#define KEY_CONTROL_SCRATCH 0x05000020u
#define KEY_SCRATCH_STATE 0x05000021u
#define KEY_SCRATCH_CALLBACK 0x05000022u
#define KEY_CURRENT_HP 0x05000025u
#define KEY_TOTAL_HP 0x05000026u
#define KEY_GAME_CONFIG_LIST 0x0500002Du

/* BRIRERELScratchResult, BRIRERELControlScratchType and RobotState (ControlCommon.cs). */
#define SCRATCH_RESULT_SUCCESS 0
#define SCRATCH_RESULT_UPLOAD_SUCCESS 1
#define CONTROL_SCRATCH_START 0
#define CONTROL_SCRATCH_CANCEL 1
#define ROBOT_STATE_REVIVE 1
#define ROBOT_STATE_REVIVE_WITH_WUDI 2

#define ROBOT_STATE_FILE "robot-state.txt"
#define GUID_SIZE 128

/* BRIRERELUnityEventType.FirmwareUpgrade and BRIRERELFirmwareUpgradeSubTypes (003_BRIREREL/src). */
#define EVENT_TYPE_FIRMWARE_UPGRADE 7
#define FIRMWARE_START 1
#define FIRMWARE_CFG_STRING 2
#define FIRMWARE_TRANSFER_STATUS 4
#define FIRMWARE_TRANSFER_END_STATUS 5
#define FIRMWARE_UPGRADE_STATUS 6
#define FIRMWARE_END_STATUS 7
#define FIRMWARE_REBOOT 8
#define FIRMWARE_DEVICE_REQUEST_UPGRADE_ACK 10
#define FIRMWARE_START_JOYSTICK_UPGRADE 11
#define FIRMWARE_JOYSTICK_END_STATUS 12
/* BRIRERELUnityEventType.RemoteLink and RemoteLink_Sub (003_BRIREREL/src/Robot/Service/Internal). */
#define EVENT_TYPE_REMOTE_LINK 8
#define ALBUM_STORAGE_PATH_BASE 1
#define ALBUM_STORAGE_PATH_THUMBNAIL 2
#define ALBUM_TAKE_PHOTO 3
#define ALBUM_RECORD_START 4
#define ALBUM_RECORD_STOP 5
#define ALBUM_FETCH_PHOTO_START 7
#define ALBUM_FETCH_PHOTO_SUCCEED 8
#define ALBUM_FETCH_PHOTO_FAILED 9
#define ALBUM_FETCH_THUMBNAIL_SUCCEED 10
#define ALBUM_PATH_SIZE 1024
#define ALBUM_PLACEHOLDER_FRAME "placeholder frame"

#define VERSION_SIZE 32

/* BRIRERELUnityEventType.RoboMaster, BRIRERELActivationEventSubTypes and RMActivationStatus (002_Module, 003_BRIREREL). */
#define EVENT_TYPE_ROBOMASTER 9
#define ACTIVATION_START_SERVER 5
#define ACTIVATION_REQUEST_FOREGROUND 8
#define ACTIVATION_SERIAL_NUMBER 10
#define ACTIVATION_ROBOT_STATUS 11
#define ACTIVATION_STATUS_REQUEST_FOREGROUND 1
#define KEY_SYSTEM_SERIAL_NUMBER 0x05000005u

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
    int32_t length;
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
    list->items[list->count].length = (int32_t)strlen(list->items[list->count].data);
    list->count++;
}

/* A robot-initiated event with raw data (copied). */
static void queue_data(DeliveryList *list, uint64_t event, const void *data, int32_t length)
{
    EventCallback callback = find_callback(event);
    if (callback == NULL)
    {
        return;
    }
    char *copy = malloc((size_t)length + 1);
    if (copy == NULL)
    {
        abort();
    }
    memcpy(copy, data, (size_t)length);
    copy[length] = '\0';
    list->items = grow(list->items, &list->capacity, list->count, sizeof(Delivery));
    list->items[list->count].callback = callback;
    list->items[list->count].event = event;
    list->items[list->count].tag = 0;
    list->items[list->count].data = copy;
    list->items[list->count].length = length;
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
        d->callback(d->event, d->data, d->length, d->tag);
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

/* True for {"value":true} or a nonzero {"value":N}. */
static int is_true(const char *text)
{
    const char *value = strstr(text, "\"value\":");
    if (value == NULL)
    {
        return 0;
    }
    value += 8;
    return strncmp(value, "true", 4) == 0 || (*value >= '1' && *value <= '9');
}

/* Copies the text between start and the next quote into version. */
static int read_quoted(const char *start, char *version)
{
    const char *end = start == NULL ? NULL : strchr(start, '"');
    if (end == NULL || end - start >= VERSION_SIZE)
    {
        return 0;
    }
    memcpy(version, start, (size_t)(end - start));
    version[end - start] = '\0';
    return 1;
}

static void queue_status(DeliveryList *list, uint32_t subtype, int32_t status)
{
    queue_data(list, ((uint64_t)EVENT_TYPE_FIRMWARE_UPGRADE << 32) | subtype, &status, (int32_t)sizeof(status));
}

static void queue_firmware_cfg(DeliveryList *list)
{
    char version[VERSION_SIZE] = "";
    const char *value = strstr(find_value(KEY_SYSTEM_FIRMWARE_VERSION), "\"value\":\"");
    read_quoted(value == NULL ? NULL : value + 9, version);
    char cfg[512];
    int length = snprintf(cfg, sizeof(cfg), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<brirerel><device id=\"xw607\"><firmware>"
        "<release version=\"%s\" antirollback=\"0\" antirollback_ext=\"\" enforce_ext=\"\" enforce_time=\"\" from=\"\" expire=\"\"/>"
        "</firmware></device></brirerel>", version);
    queue_data(list, ((uint64_t)EVENT_TYPE_FIRMWARE_UPGRADE << 32) | FIRMWARE_CFG_STRING, cfg, length);
}

/* The release version of the "*.cfg.sig" entry of a tar (512-byte headers: name at 0, octal size at 124). */
static int read_tar_version(const char *path, char *version)
{
    FILE *file = fopen(path, "rb");
    if (file == NULL)
    {
        return 0;
    }
    unsigned char header[512];
    int found = 0;
    while (!found && fread(header, 1, sizeof(header), file) == sizeof(header) && header[0] != '\0')
    {
        char name[101];
        char size[13];
        memcpy(name, header, 100);
        name[100] = '\0';
        memcpy(size, header + 124, 12);
        size[12] = '\0';
        long length = strtol(size, NULL, 8);
        size_t nameLength = strlen(name);
        if (nameLength > 8 && strcmp(name + nameLength - 8, ".cfg.sig") == 0)
        {
            char *text = malloc((size_t)length + 1);
            if (text == NULL)
            {
                abort();
            }
            if (fread(text, 1, (size_t)length, file) == (size_t)length)
            {
                text[length] = '\0';
                const char *release = strstr(text, "<release");
                const char *value = release == NULL ? NULL : strstr(release, " version=\"");
                found = read_quoted(value == NULL ? NULL : value + 10, version);
            }
            free(text);
            break;
        }
        fseek(file, (length + 511) / 512 * 512, SEEK_CUR);
    }
    fclose(file);
    return found;
}

static void handle_firmware(DeliveryList *list, uint32_t subtype, const char *value)
{
    char version[VERSION_SIZE];
    char text[VERSION_SIZE + 16];
    FILE *file;
    switch (subtype)
    {
    case FIRMWARE_START:
        if (value == NULL || !read_tar_version(value, version))
        {
            queue_status(list, FIRMWARE_TRANSFER_END_STATUS, 1);
            break;
        }
        queue_status(list, FIRMWARE_TRANSFER_STATUS, 50);
        queue_status(list, FIRMWARE_TRANSFER_STATUS, 100);
        queue_status(list, FIRMWARE_TRANSFER_END_STATUS, 0);
        queue_status(list, FIRMWARE_UPGRADE_STATUS, 50);
        queue_status(list, FIRMWARE_UPGRADE_STATUS, 100);
        queue_status(list, FIRMWARE_REBOOT, 1);
        snprintf(text, sizeof(text), "{\"value\":\"%s\"}", version);
        store_value(KEY_SYSTEM_FIRMWARE_VERSION, text);
        queue_firmware_cfg(list);
        queue_status(list, FIRMWARE_END_STATUS, 1);
        break;
    case FIRMWARE_DEVICE_REQUEST_UPGRADE_ACK:
        if (value != NULL && is_true(value))
        {
            queue_status(list, FIRMWARE_UPGRADE_STATUS, 0);
        }
        break;
    case FIRMWARE_START_JOYSTICK_UPGRADE:
        file = value == NULL ? NULL : fopen(value, "rb");
        queue_status(list, FIRMWARE_JOYSTICK_END_STATUS, file == NULL ? 1 : 0);
        if (file != NULL)
        {
            fclose(file);
        }
        break;
    default:
        break;
    }
}

static char sAlbumBase[ALBUM_PATH_SIZE];
static char sAlbumThumbnails[ALBUM_PATH_SIZE];
static int sAlbumIndex;
static time_t sRecordStart;
static int sRecording;

/* Makes the folder and the folders above it. */
static void make_folders(const char *path)
{
    char folder[ALBUM_PATH_SIZE];
    snprintf(folder, sizeof(folder), "%s", path);
    for (char *at = folder + 1; *at; at++)
    {
        if (*at == '/')
        {
            *at = '\0';
            mkdir(folder, 0755);
            *at = '/';
        }
    }
    mkdir(folder, 0755);
}

static void write_placeholder(const char *folder, const char *name, const char *extension)
{
    char path[ALBUM_PATH_SIZE * 2];
    snprintf(path, sizeof(path), "%s%s.%s", folder, name, extension);
    FILE *file = fopen(path, "wb");
    if (file != NULL)
    {
        fputs(ALBUM_PLACEHOLDER_FRAME, file);
        fclose(file);
    }
}

/* A file of the album, as BRIRERELLocalAlbumFile reads its name; type 1 is a photo. */
static void write_album_file(char *name, size_t size, int type, long duration)
{
    snprintf(name, size, "%ld_%d_%d_%d_%ld", (long)time(NULL), ++sAlbumIndex, (int)strlen(ALBUM_PLACEHOLDER_FRAME), type, duration);
    write_placeholder(sAlbumBase, name, type == 1 ? "jpg" : "mp4");
    write_placeholder(sAlbumThumbnails, name, "jpg");
}

static void queue_album(DeliveryList *list, uint32_t subtype, const char *text)
{
    queue_data(list, ((uint64_t)EVENT_TYPE_REMOTE_LINK << 32) | subtype, text, (int32_t)strlen(text) + 1);
}

static void handle_album(DeliveryList *list, uint32_t subtype, const char *value)
{
    char name[128];
    char path[ALBUM_PATH_SIZE + 160];
    long duration;
    struct stat info;
    switch (subtype)
    {
    case ALBUM_STORAGE_PATH_BASE:
    case ALBUM_STORAGE_PATH_THUMBNAIL:
        if (value != NULL)
        {
            snprintf(subtype == ALBUM_STORAGE_PATH_BASE ? sAlbumBase : sAlbumThumbnails, ALBUM_PATH_SIZE, "%s", value);
            make_folders(value);
        }
        break;
    case ALBUM_TAKE_PHOTO:
        write_album_file(name, sizeof(name), 1, 0);
        queue_album(list, ALBUM_FETCH_THUMBNAIL_SUCCEED, "");
        break;
    case ALBUM_RECORD_START:
        sRecordStart = time(NULL);
        sRecording = 1;
        break;
    case ALBUM_RECORD_STOP:
        if (!sRecording)
        {
            break;
        }
        sRecording = 0;
        duration = (long)(time(NULL) - sRecordStart);
        write_album_file(name, sizeof(name), 2, duration < 1 ? 1 : duration);
        queue_album(list, ALBUM_RECORD_STOP, name);
        queue_album(list, ALBUM_FETCH_THUMBNAIL_SUCCEED, "");
        break;
    case ALBUM_FETCH_PHOTO_START:
        if (value != NULL)
        {
            snprintf(path, sizeof(path), "%s%s.jpg", sAlbumBase, value);
            queue_album(list, stat(path, &info) == 0 ? ALBUM_FETCH_PHOTO_SUCCEED : ALBUM_FETCH_PHOTO_FAILED, value);
        }
        break;
    default:
        break;
    }
}

/* The robot's state when it connects, from robot-state.txt beside this library; held values stay. */
static void load_robot_state(void)
{
    Dl_info info;
    char path[ALBUM_PATH_SIZE];
    char line[SYNC_BUFFER_SIZE];
    if (dladdr((void *)load_robot_state, &info) == 0 || info.dli_fname == NULL)
    {
        return;
    }
    snprintf(line, sizeof(line), "%s", info.dli_fname);
    snprintf(path, sizeof(path), "%s/%s", dirname(line), ROBOT_STATE_FILE);
    FILE *file = fopen(path, "r");
    if (file == NULL)
    {
        return;
    }
    while (fgets(line, sizeof(line), file) != NULL)
    {
        char *end;
        uint32_t key = (uint32_t)strtoul(line, &end, 0);
        char *value = end + strspn(end, " \t");
        value += strcspn(value, " \t");
        value += strspn(value, " \t");
        value[strcspn(value, "\r\n")] = '\0';
        if (line[0] != '#' && end != line && *value != '\0' && find_value(key)[0] == '\0')
        {
            store_value(key, value);
        }
    }
    fclose(file);
}

/* The number after "name": in a JSON object, or fallback. */
static long read_json_number(const char *json, const char *name, long fallback)
{
    char field[64];
    snprintf(field, sizeof(field), "\"%s\":", name);
    const char *at = json == NULL ? NULL : strstr(json, field);
    return at == NULL ? fallback : strtol(at + strlen(field), NULL, 10);
}

/* The string after "name": in a JSON object (empty when absent). */
static void read_json_text(const char *json, const char *name, char *text, size_t size)
{
    char field[64];
    snprintf(field, sizeof(field), "\"%s\":\"", name);
    const char *at = json == NULL ? NULL : strstr(json, field);
    text[0] = '\0';
    if (at != NULL)
    {
        at += strlen(field);
        snprintf(text, size, "%.*s", (int)strcspn(at, "\""), at);
    }
}

/* Stores a robot report and pushes it to the key's listeners. */
static void report(DeliveryList *list, uint32_t key, const char *value)
{
    store_value(key, value);
    queue_push(list, key);
}

static void report_program(DeliveryList *list, uint32_t key, const char *field, const char *guid, int code)
{
    char text[GUID_SIZE + 128];
    if (key == KEY_SCRATCH_STATE)
    {
        snprintf(text, sizeof(text), "{\"state\":%d,\"key\":\"%s\",\"blockId\":\"\",\"variables\":[],\"lists\":[],\"blockExecuteState\":0}", code, guid);
    }
    else
    {
        snprintf(text, sizeof(text), "{\"key\":\"%s\",\"%s\":%d}", guid, field, code);
    }
    report(list, key, text);
}

/* The MD5 inquiries are answered with their Ack keys' values; 1 when the request was answered here. */
static int answer_inquiry(DeliveryList *list, uint64_t event, uint64_t tag, uint32_t key, const char *value)
{
    char text[96];
    if (key == KEY_INQUIRY_DSP_MD5)
    {
        queue_reply(list, event, tag, KEY_INQUIRY_DSP_MD5_ACK, "{\"retCode\":0,\"match\":0}");
        return 1;
    }
    if (key == KEY_INQUIRY_DSP_RESOURCE_MD5)
    {
        snprintf(text, sizeof(text), "{\"retCode\":0,\"type\":%ld,\"resList\":[]}", read_json_number(value, "type", 0));
        queue_reply(list, event, tag, KEY_INQUIRY_DSP_RESOURCE_MD5_ACK, text);
        return 1;
    }
    return 0;
}

/* What the robot does on its own after a set or an action: HP from the judge table and revives, programs. */
static void follow_robot_rules(DeliveryList *list, uint32_t key, const char *value)
{
    char guid[GUID_SIZE];
    char hp[48];
    const char *table;
    long state;
    read_json_text(value, "guid", guid, sizeof(guid));
    switch (key)
    {
    case KEY_GAME_CONFIG_LIST:
        table = value == NULL ? NULL : strstr(value, "\"list\":[");
        if (table != NULL)
        {
            char *at = (char *)table + 8;
            strtol(at, &at, 10);
            strtol(at + 1, &at, 10);
            snprintf(hp, sizeof(hp), "{\"value\":%ld}", strtol(at + 1, NULL, 10));
            report(list, KEY_TOTAL_HP, hp);
            report(list, KEY_CURRENT_HP, hp);
        }
        break;
    case KEY_SYSTEM_REVIVE:
        state = read_json_number(value, "value", ROBOT_STATE_REVIVE);
        if ((state == ROBOT_STATE_REVIVE || state == ROBOT_STATE_REVIVE_WITH_WUDI) && find_value(KEY_TOTAL_HP)[0] != '\0')
        {
            snprintf(hp, sizeof(hp), "%s", find_value(KEY_TOTAL_HP));
            report(list, KEY_CURRENT_HP, hp);
        }
        break;
    case KEY_UPLOAD_SCRATCH_BY_FTP:
        report_program(list, KEY_SCRATCH_CALLBACK, "resultCode", guid,
            read_json_number(value, "SkillIndex", -1) < 0 ? SCRATCH_RESULT_SUCCESS : SCRATCH_RESULT_UPLOAD_SUCCESS);
        break;
    case KEY_INSTALL_SCRATCH_SKILL:
        report_program(list, KEY_SCRATCH_CALLBACK, "resultCode", guid, SCRATCH_RESULT_UPLOAD_SUCCESS);
        break;
    case KEY_CONTROL_SCRATCH:
        state = read_json_number(value, "type", -1);
        if (state == CONTROL_SCRATCH_START)
        {
            report_program(list, KEY_SCRATCH_STATE, NULL, guid, 1);
            report_program(list, KEY_SCRATCH_STATE, NULL, guid, 0);
        }
        else if (state == CONTROL_SCRATCH_CANCEL && read_json_number(find_value(KEY_SCRATCH_STATE), "state", 0) != 0)
        {
            report_program(list, KEY_SCRATCH_STATE, NULL, guid, 0);
        }
        break;
    default:
        break;
    }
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
        if (key == KEY_SYSTEM_CONNECTION && value != NULL && is_true(value))
        {
            queue_firmware_cfg(&list);
        }
        store_value(key, value ? value : "");
        if (!answer_inquiry(&list, event, tag, key, value))
        {
            queue_reply(&list, event, tag, key, find_value(key));
        }
        queue_push(&list, key);
        follow_robot_rules(&list, key, value);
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
        if (key == KEY_SYSTEM_CONNECTION && is_true(find_value(key)))
        {
            queue_firmware_cfg(&list);
        }
        add_listener(key, tag);
        if (find_value(key)[0] != '\0')
        {
            queue_reply(&list, event, tag, key, find_value(key));
        }
        break;
    case EVENT_TYPE_PERFORM_ACTION:
        if (value != NULL && *value)
        {
            store_value(key, value);
        }
        queue_reply(&list, event, tag, key, "");
        follow_robot_rules(&list, key, value);
        break;
    case EVENT_TYPE_FIRMWARE_UPGRADE:
        handle_firmware(&list, key, value);
        break;
    case EVENT_TYPE_REMOTE_LINK:
        handle_album(&list, key, value);
        break;
    case EVENT_TYPE_ROBOMASTER:
        if (key == ACTIVATION_START_SERVER)
        {
            char serial[VERSION_SIZE];
            char request[VERSION_SIZE + 16];
            read_json_text(find_value(KEY_SYSTEM_SERIAL_NUMBER), "value", serial, sizeof(serial));
            snprintf(request, sizeof(request), "{\"sn\":\"%s\"}", serial);
            queue_data(&list, ((uint64_t)EVENT_TYPE_ROBOMASTER << 32) | ACTIVATION_REQUEST_FOREGROUND, request, (int32_t)strlen(request) + 1);
        }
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
    load_robot_state();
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

void StandInRobotReportValue(uint32_t key, const char *value)
{
    DeliveryList list = { 0 };
    pthread_mutex_lock(&sLock);
    if (key == KEY_SYSTEM_CONNECTION && value != NULL && is_true(value))
    {
        queue_firmware_cfg(&list);
    }
    report(&list, key, value ? value : "");
    pthread_mutex_unlock(&sLock);
    deliver(&list);
}

void StandInRobotRequestActivation(void)
{
    char serial[VERSION_SIZE];
    int32_t status = ACTIVATION_STATUS_REQUEST_FOREGROUND;
    DeliveryList list = { 0 };
    pthread_mutex_lock(&sLock);
    read_json_text(find_value(KEY_SYSTEM_SERIAL_NUMBER), "value", serial, sizeof(serial));
    queue_data(&list, ((uint64_t)EVENT_TYPE_ROBOMASTER << 32) | ACTIVATION_SERIAL_NUMBER, serial, (int32_t)strlen(serial) + 1);
    queue_data(&list, ((uint64_t)EVENT_TYPE_ROBOMASTER << 32) | ACTIVATION_ROBOT_STATUS, &status, (int32_t)sizeof(status));
    pthread_mutex_unlock(&sLock);
    deliver(&list);
}
