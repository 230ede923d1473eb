/* welvabex.c: a plain stand-in for the native welvabex SDK library, with only the entry points the game reaches. */
/*
 * Build: gcc -shared -fPIC -o libwelvabex.so welvabex.c
 *
 * What it does:
 *  - Callbacks (ad opened/closed, exit dialog, return from the store page) are queued here. The SDK's
 *    own thread then calls the function registered by Welvabex_SdkLoader_setRequestAppThreadFunc, as a
 *    real SDK does from its UI thread; the C# side posts Welvabex_SdkLoader_dispatchAppThread to the
 *    app's main thread, and that call runs the queued callbacks there, in order.
 *  - Ads are always ready; a rewarded ad reports "opened" then "closed with reward".
 *  - The signature check refuses; there are no promoted apps; the exit dialog confirms.
 *  - Toasts, vibration, analytics events and crash reports print one line to stdout.
 *  - Sign-in keeps a real streak over local dates in "welvabex_sign_<mode_id>.txt" in the current
 *    directory: "<count> <yyyymmdd of last sign>" (no file: never signed).
 *  - Rank calls succeed with no server.
 *
 * Marshalling: a C# bool is a 4-byte int (returns and callback arguments); strings are UTF-8 char*;
 * a StringBuilder is a char buffer with its size.
 */
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

static void print_line(const char *tag, const char *text)
{
    /* One line: the text is cut at its first line break. */
    if (text == NULL) {
        text = "";
    }
    printf("[welvabex] %s%.*s\n", tag, (int)strcspn(text, "\r\n"), text);
    fflush(stdout);
}

static void copy_out(char *buffer, int size, const char *value)
{
    if (buffer == NULL || size <= 0) {
        return;
    }
    snprintf(buffer, (size_t)size, "%s", value);
}

/* ---------------------------------------------------------------- callbacks to the app thread */

typedef void (*VoidFunc)(void);
typedef void (*BoolFunc)(int flag);
typedef void (*BoolKeyFunc)(int flag, int key);

typedef struct Event {
    VoidFunc void_func;
    BoolFunc bool_func;
    BoolKeyFunc bool_key_func;
    int flag;
    int key;
    struct Event *next;
} Event;

static pthread_mutex_t s_queue_lock = PTHREAD_MUTEX_INITIALIZER;
static Event *s_queue_head = NULL;
static Event *s_queue_tail = NULL;
static VoidFunc s_request_app_thread = NULL;

static void queue_event(VoidFunc void_func, BoolFunc bool_func, BoolKeyFunc bool_key_func, int flag, int key)
{
    Event *event = calloc(1, sizeof(Event));
    if (event == NULL) {
        return;
    }
    event->void_func = void_func;
    event->bool_func = bool_func;
    event->bool_key_func = bool_key_func;
    event->flag = flag;
    event->key = key;

    pthread_mutex_lock(&s_queue_lock);
    if (s_queue_tail != NULL) {
        s_queue_tail->next = event;
    } else {
        s_queue_head = event;
    }
    s_queue_tail = event;
    pthread_mutex_unlock(&s_queue_lock);
}

static void *request_app_thread_main(void *unused)
{
    (void)unused;
    s_request_app_thread();
    return NULL;
}

/* The request comes from the SDK's thread, never from the caller's. It is over before this returns. */
static void request_app_thread(void)
{
    pthread_t thread;
    if (s_request_app_thread == NULL) {
        return; /* not initialised: the events wait for the next dispatch */
    }
    if (pthread_create(&thread, NULL, request_app_thread_main, NULL) == 0) {
        pthread_join(thread, NULL);
    } else {
        s_request_app_thread();
    }
}

void Welvabex_SdkLoader_setRequestAppThreadFunc(VoidFunc request_app_thread_func)
{
    s_request_app_thread = request_app_thread_func;
}

void Welvabex_SdkLoader_init(void)
{
    print_line("sdk init", "");
}

void Welvabex_SdkLoader_dispatchAppThread(void)
{
    /* The queue is taken whole; callbacks queued while these run wait for the next dispatch. */
    Event *event;
    pthread_mutex_lock(&s_queue_lock);
    event = s_queue_head;
    s_queue_head = s_queue_tail = NULL;
    pthread_mutex_unlock(&s_queue_lock);

    while (event != NULL) {
        Event *next = event->next;
        if (event->void_func != NULL) {
            event->void_func();
        } else if (event->bool_func != NULL) {
            event->bool_func(event->flag);
        } else if (event->bool_key_func != NULL) {
            event->bool_key_func(event->flag, event->key);
        }
        free(event);
        event = next;
    }
}

/* ---------------------------------------------------------------- games */

int Welvabex_Games_checkSignature(void)
{
    return 0;
}

void Welvabex_Games_showToast(const char *text)
{
    print_line("toast: ", text);
}

void Welvabex_Games_getPrjectId(char *project_id, int size)
{
    copy_out(project_id, size, "10001");
}

void Welvabex_Games_getSafeInsets(float *left, float *top, float *right, float *bottom)
{
    /* A portrait phone with a notch at the top and a gesture bar at the bottom (pixels). */
    *left = 0;
    *top = 80;
    *right = 0;
    *bottom = 40;
}

int Welvabex_Games_isComment(void)
{
    return 1;
}

int Welvabex_Games_openComment(VoidFunc on_jump_return)
{
    /* The store page opens; the user comes back. */
    if (on_jump_return != NULL) {
        queue_event(on_jump_return, NULL, NULL, 0, 0);
        request_app_thread();
    }
    return 1;
}

void Welvabex_Games_openExitGame(BoolFunc open_exit_game_callback)
{
    /* The user confirms the exit dialog. */
    if (open_exit_game_callback != NULL) {
        queue_event(NULL, open_exit_game_callback, NULL, 1, 0);
        request_app_thread();
    }
}

void Welvabex_Games_vibrate(int milliseconds, int amplitude)
{
    printf("[welvabex] vibrate: %d ms, amplitude %d\n", milliseconds, amplitude);
    fflush(stdout);
}

int Welvabex_Games_fetchPromoteAppData(const char *position)
{
    (void)position;
    return -1;
}

/* ---------------------------------------------------------------- ads */

int Welvabex_Ads_isAdReady(const char *ad_position_name)
{
    (void)ad_position_name;
    return 1;
}

void Welvabex_Ads_openAd(const char *ad_position_name)
{
    (void)ad_position_name;
}

void Welvabex_Ads_openAd_with_key(const char *ad_position_name, BoolKeyFunc open_result_callback,
                                  BoolKeyFunc on_ad_close_callback, int key)
{
    /* The ad opens, is watched to the end and closes with its reward. */
    (void)ad_position_name;
    if (open_result_callback != NULL) {
        queue_event(NULL, NULL, open_result_callback, 1, key);
    }
    if (on_ad_close_callback != NULL) {
        queue_event(NULL, NULL, on_ad_close_callback, 1, key);
    }
    request_app_thread();
}

void Welvabex_Ads_closeAllBannerAd(void)
{
}

/* ---------------------------------------------------------------- analytics */

void Welvabex_Analytics_event(const char *event_id)
{
    print_line("event: ", event_id);
}

/* ---------------------------------------------------------------- string map (cmap) */

typedef struct CMapItem {
    char *key;
    char *value;
    struct CMapItem *next;
} CMapItem;

typedef struct CMap {
    CMapItem *items;
} CMap;

static char *copy_string(const char *text)
{
    return strdup(text != NULL ? text : "");
}

void *welvabex_cmap_init_str_str(void)
{
    return calloc(1, sizeof(CMap));
}

void welvabex_cmap_setValue_str_str(void *cmap, const char *key, const char *value)
{
    CMap *map = cmap;
    CMapItem *item;
    if (map == NULL) {
        return;
    }
    for (item = map->items; item != NULL; item = item->next) {
        if (strcmp(item->key, key != NULL ? key : "") == 0) {
            free(item->value);
            item->value = copy_string(value);
            return;
        }
    }
    item = calloc(1, sizeof(CMapItem));
    if (item == NULL) {
        return;
    }
    item->key = copy_string(key);
    item->value = copy_string(value);
    item->next = map->items;
    map->items = item;
}

void welvabex_cmap_cleanup(void *cmap)
{
    CMap *map = cmap;
    if (map == NULL) {
        return;
    }
    while (map->items != NULL) {
        CMapItem *next = map->items->next;
        free(map->items->key);
        free(map->items->value);
        free(map->items);
        map->items = next;
    }
    free(map);
}

/* ---------------------------------------------------------------- rank (no server) */

void Welvabex_GameRank_setDefaultUserInfo(const char *mode_id, void *user_params)
{
    (void)mode_id;
    (void)user_params;
}

int Welvabex_GameRank_updateRankInfoLocal(const char *mode_id, const char *rank_mode)
{
    (void)mode_id;
    (void)rank_mode;
    return 0;
}

int Welvabex_GameRank_updateRankInfoNetSync(const char *mode_id, const char *rank_mode)
{
    (void)mode_id;
    (void)rank_mode;
    return 0;
}

/* ---------------------------------------------------------------- sign-in */

/* signSync result codes, as the game reads them: 0 ok, -1 network error, 1 failed. */
#define SIGN_OK 0
#define SIGN_FAILED 1

static pthread_mutex_t s_sign_lock = PTHREAD_MUTEX_INITIALIZER;

static int today_date(void)
{
    time_t now = time(NULL);
    struct tm local;
    localtime_r(&now, &local);
    return (local.tm_year + 1900) * 10000 + (local.tm_mon + 1) * 100 + local.tm_mday;
}

/* Days since 1970-01-01 of a yyyymmdd date (proleptic Gregorian calendar). */
static long day_number(int date)
{
    long y = date / 10000;
    long m = date / 100 % 100;
    long d = date % 100;
    long era, yoe, doy, doe;
    y -= m <= 2;
    era = (y >= 0 ? y : y - 399) / 400;
    yoe = y - era * 400;
    doy = (153 * (m + (m > 2 ? -3 : 9)) + 2) / 5 + d - 1;
    doe = yoe * 365 + yoe / 4 - yoe / 100 + doy;
    return era * 146097 + doe - 719468;
}

static void sign_path(const char *mode_id, char *path, size_t size)
{
    snprintf(path, size, "welvabex_sign_%s.txt", mode_id != NULL ? mode_id : "");
}

/* 0: read; 1: no file (never signed: count 0, date 0); -1: the file can't be read. */
static int sign_load(const char *mode_id, int *count, int *date)
{
    char path[512];
    FILE *file;
    int read;
    *count = 0;
    *date = 0;
    sign_path(mode_id, path, sizeof path);
    file = fopen(path, "r");
    if (file == NULL) {
        return errno == ENOENT ? 1 : -1;
    }
    read = fscanf(file, "%d %d", count, date);
    fclose(file);
    if (read != 2) {
        *count = 0;
        *date = 0;
        return -1;
    }
    return 0;
}

static int sign_save(const char *mode_id, int count, int date)
{
    char path[512];
    FILE *file;
    sign_path(mode_id, path, sizeof path);
    file = fopen(path, "w");
    if (file == NULL) {
        return -1;
    }
    fprintf(file, "%d %d\n", count, date);
    return fclose(file) == 0 ? 0 : -1;
}

int Welvabex_GameSign_isNeedSign(const char *mode_id)
{
    int count, date;
    pthread_mutex_lock(&s_sign_lock);
    sign_load(mode_id, &count, &date);
    pthread_mutex_unlock(&s_sign_lock);
    return date != today_date();
}

int Welvabex_GameSign_getSignNum(const char *mode_id)
{
    int count, date, result;
    pthread_mutex_lock(&s_sign_lock);
    result = sign_load(mode_id, &count, &date);
    pthread_mutex_unlock(&s_sign_lock);
    return result < 0 ? -1 : count;
}

void Welvabex_GameSign_resetSignNum(const char *mode_id)
{
    /* The streak restarts; the date of the last sign stays, so a sign made today still counts as today's. */
    int count, date;
    pthread_mutex_lock(&s_sign_lock);
    if (sign_load(mode_id, &count, &date) != 1) {
        sign_save(mode_id, 0, date);
    }
    pthread_mutex_unlock(&s_sign_lock);
}

int Welvabex_GameSign_signSync(const char *mode_id)
{
    int count, date, result;
    int today = today_date();
    pthread_mutex_lock(&s_sign_lock);
    if (sign_load(mode_id, &count, &date) < 0 || date == today) {
        result = SIGN_FAILED; /* unreadable state, or already signed today */
    } else if (sign_save(mode_id, count + 1, today) != 0) {
        result = SIGN_FAILED;
    } else {
        result = SIGN_OK;
    }
    pthread_mutex_unlock(&s_sign_lock);
    return result;
}

int Welvabex_GameSign_getLastAndCurrentIntervalSignDay(const char *mode_id)
{
    /* Whole days from the last sign to today (0: today, 1: yesterday); -1: never signed, so no streak to break. */
    int count, date, result;
    pthread_mutex_lock(&s_sign_lock);
    result = sign_load(mode_id, &count, &date);
    pthread_mutex_unlock(&s_sign_lock);
    if (result != 0 || date == 0) {
        return -1;
    }
    return (int)(day_number(today_date()) - day_number(date));
}

/* ---------------------------------------------------------------- crash reports */

void Welvabex_LyCrash_printLog(int priority, const char *text)
{
    printf("[welvabex] log %d: %.*s\n", priority, (int)strcspn(text != NULL ? text : "", "\r\n"),
           text != NULL ? text : "");
    fflush(stdout);
}

void Welvabex_LyCrash_reportException(int category, const char *type, const char *msg, const char *traceback)
{
    (void)traceback;
    printf("[welvabex] crash report %d: %s: %.*s\n", category, type != NULL ? type : "",
           (int)strcspn(msg != NULL ? msg : "", "\r\n"), msg != NULL ? msg : "");
    fflush(stdout);
}
