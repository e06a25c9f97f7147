/*
 * Stand-in for the kernel32 calls that COMM/API.cs declares (Mono has no kernel32 here).
 * It does the real work inside the process: counted semaphores with a maximum, manual- and
 * auto-reset events, WaitForSingleObject with a timeout in milliseconds (0xFFFFFFFF waits for
 * ever), objects shared by name, and GetLastError giving ERROR_ALREADY_EXISTS (183) when a
 * create opens an existing name. Handles are small ints; each handle holds one reference.
 * Mono finds it as libkernel32.so beside the assembly for DllImport("kernel32.dll").
 */
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include <sys/time.h>
#include <time.h>
#include <wchar.h>

#define MAX_HANDLES 4096
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 258
#define WAIT_FAILED 0xFFFFFFFF
#define INFINITE_WAIT 0xFFFFFFFFu
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_TOO_MANY_POSTS 298
#define ERROR_ALREADY_EXISTS 183

enum kind { SEMAPHORE = 1, EVENT = 2 };

struct object {
    enum kind kind;
    char *name;
    int refs;
    int count, maximum;        /* semaphore */
    int signalled, manual;     /* event */
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static struct object *handles[MAX_HANDLES];
static __thread int last_error;

/* Mono marshals string as UTF-8 char* on Linux. */
static struct object *find_named(const char *name, enum kind kind)
{
    for (int i = 1; i < MAX_HANDLES; i++)
        if (handles[i] && handles[i]->name && handles[i]->kind == kind && strcmp(handles[i]->name, name) == 0)
            return handles[i];
    return NULL;
}

static int new_handle(struct object *o)
{
    for (int i = 1; i < MAX_HANDLES; i++)
        if (!handles[i]) {
            handles[i] = o;
            o->refs++;
            return i;
        }
    return 0;
}

/* Drops one reference; the last one frees the object. The caller holds the lock. */
static void release(struct object *o)
{
    if (--o->refs == 0) {
        free(o->name);
        free(o);
    }
}

static struct object *get(int h)
{
    return (h > 0 && h < MAX_HANDLES) ? handles[h] : NULL;
}

/* Opens the named object if it exists, else makes a new one with init(). */
static int create(const char *name, enum kind kind, void (*init)(struct object *, int, int), int a, int b)
{
    pthread_mutex_lock(&lock);
    last_error = 0;
    struct object *o = (name && *name) ? find_named(name, kind) : NULL;
    if (o) {
        last_error = ERROR_ALREADY_EXISTS;
    } else {
        o = calloc(1, sizeof *o);
        o->kind = kind;
        o->name = (name && *name) ? strdup(name) : NULL;
        init(o, a, b);
    }
    int h = new_handle(o);
    pthread_mutex_unlock(&lock);
    return h;
}

static void init_semaphore(struct object *o, int initial, int maximum)
{
    o->count = initial;
    o->maximum = maximum;
}

static void init_event(struct object *o, int manual, int initial)
{
    o->manual = manual;
    o->signalled = initial;
}

int CreateSemaphore(void *attributes, int initial, int maximum, const char *name)
{
    if (maximum <= 0 || initial < 0 || initial > maximum) {
        last_error = ERROR_INVALID_PARAMETER;
        return 0;
    }
    return create(name, SEMAPHORE, init_semaphore, initial, maximum);
}

int ReleaseSemaphore(int h, int release, int *previous)
{
    pthread_mutex_lock(&lock);
    struct object *o = get(h);
    int ok = 0;
    if (!o || o->kind != SEMAPHORE)
        last_error = ERROR_INVALID_HANDLE;
    else if (release <= 0 || o->count + release > o->maximum)
        last_error = ERROR_TOO_MANY_POSTS;
    else {
        if (previous)
            *previous = o->count;
        o->count += release;
        pthread_cond_broadcast(&changed);
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int CreateEvent(void *attributes, int manual, int initial, const char *name)
{
    return create(name, EVENT, init_event, manual != 0, initial != 0);
}

static int set_event(int h, int signalled)
{
    pthread_mutex_lock(&lock);
    struct object *o = get(h);
    int ok = o && o->kind == EVENT;
    if (ok) {
        o->signalled = signalled;
        pthread_cond_broadcast(&changed);
    } else
        last_error = ERROR_INVALID_HANDLE;
    pthread_mutex_unlock(&lock);
    return ok;
}

int SetEvent(int h) { return set_event(h, 1); }
int ResetEvent(int h) { return set_event(h, 0); }

/* Takes the object if it is signalled; the caller holds the lock. */
static int try_take(struct object *o)
{
    if (o->kind == SEMAPHORE) {
        if (o->count == 0)
            return 0;
        o->count--;
        return 1;
    }
    if (!o->signalled)
        return 0;
    if (!o->manual)
        o->signalled = 0;
    return 1;
}

int WaitForSingleObject(int h, unsigned int milliseconds)
{
    struct timespec deadline;
    clock_gettime(CLOCK_REALTIME, &deadline);
    deadline.tv_sec += milliseconds / 1000;
    deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
    if (deadline.tv_nsec >= 1000000000L) {
        deadline.tv_sec++;
        deadline.tv_nsec -= 1000000000L;
    }
    pthread_mutex_lock(&lock);
    struct object *o = get(h);
    int result;
    if (!o) {
        last_error = ERROR_INVALID_HANDLE;
        result = (int)WAIT_FAILED;
    } else {
        o->refs++;   /* keeps it alive if the handle is closed meanwhile */
        for (;;) {
            if (try_take(o)) {
                result = WAIT_OBJECT_0;
                break;
            }
            int rc = milliseconds == INFINITE_WAIT ? pthread_cond_wait(&changed, &lock)
                                                    : pthread_cond_timedwait(&changed, &lock, &deadline);
            if (rc == ETIMEDOUT) {
                result = try_take(o) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
                break;
            }
        }
        release(o);
    }
    pthread_mutex_unlock(&lock);
    return result;
}

int CloseHandle(int h)
{
    pthread_mutex_lock(&lock);
    struct object *o = get(h);
    int ok = o != NULL;
    if (ok) {
        handles[h] = NULL;
        release(o);
    } else
        last_error = ERROR_INVALID_HANDLE;
    pthread_mutex_unlock(&lock);
    return ok;
}

int GetLastError(void)
{
    return last_error;
}
