/*
 * Stand-in for the Windows API under Mono (Linux has no kernel32, user32 or winmm).
 * Built as libwin32stub.so by InterprocessCommunication/ipc.csproj; Mono's <dllmap> entries in
 * PELMENIA.exe.config and ipc.dll.config send "kernel32.dll", "user32.dll" and "winmm.dll" here.
 * It holds only the functions the program calls:
 *  - kernel32: GetPrivateProfileString, WritePrivateProfileString (INI files as Windows reads and
 *    writes them), Beep, and the named events, file mappings and waits of ipc.dll. Those work
 *    between processes: each named object is a POSIX shared memory object; an event holds a
 *    process-shared mutex and condition. Every handle keeps a shared flock on its object, so the
 *    object lives while some process holds a handle, as on Windows, even if a holder crashes.
 *  - user32: WindowFromPoint, GetScrollPos, SendMessage, GetDesktopWindow.
 *  - winmm: waveOutGetNumDevs.
 * Strings arrive as UTF-8 (Mono marshals CharSet.Ansi and CharSet.Auto so on Linux).
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef void *HANDLE;

#define INFINITE 0xFFFFFFFFu
#define WAIT_OBJECT_0 0u
#define WAIT_TIMEOUT 0x102u
#define WAIT_FAILED 0xFFFFFFFFu
#define SYNCHRONIZE 0x00100000u
#define EVENT_MODIFY_STATE 0x0002u
#define EVENT_ALL_ACCESS 0x001F0003u

/* ---------------------------------------------------------------- INI files */

/* One line of the file: [b, e) without its line end. */
static const char *line_end(const char *p, const char *end)
{
    while (p < end && *p != '\n' && *p != '\r') p++;
    return p;
}

static const char *next_line(const char *p, const char *end)
{
    p = line_end(p, end);
    if (p < end && *p == '\r') p++;
    if (p < end && *p == '\n') p++;
    return p;
}

static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b)) (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same_name(const char *b, const char *e, const char *name)
{
    return (size_t)(e - b) == strlen(name) && strncasecmp(b, name, e - b) == 0;
}

/* "[name]" line of the given section (case-insensitive, as Windows)? */
static int is_section(const char *b, const char *e, const char *section)
{
    trim(&b, &e);
    if (b == e || *b != '[') return 0;
    const char *close = memchr(b, ']', e - b);
    if (section == NULL) return 1;
    if (close == NULL) return 0;
    b++;
    trim(&b, &close);
    return same_name(b, close, section);
}

/* "key=value" line of the given key? Sets the trimmed value. */
static int is_key(const char *b, const char *e, const char *key, const char **vb, const char **ve)
{
    const char *eq = memchr(b, '=', e - b);
    if (eq == NULL) return 0;
    const char *kb = b, *ke = eq;
    trim(&kb, &ke);
    if (!same_name(kb, ke, key)) return 0;
    *vb = eq + 1;
    *ve = e;
    trim(vb, ve);
    return 1;
}

static char *read_all(int fd, size_t *len)
{
    struct stat st;
    if (fstat(fd, &st) != 0) return NULL;
    char *buf = malloc(st.st_size + 1);
    ssize_t n = pread(fd, buf, st.st_size, 0);
    *len = n < 0 ? 0 : (size_t)n;
    return buf;
}

DWORD GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, DWORD size, const char *file)
{
    const char *vb = NULL, *ve = NULL;
    char *text = NULL;
    size_t len = 0;
    int fd = open(file, O_RDONLY);

    if (fd >= 0)
    {
        flock(fd, LOCK_SH);
        text = read_all(fd, &len);
        close(fd);
    }
    if (text != NULL && section != NULL && key != NULL)
    {
        const char *p = text, *end = text + len;
        int inside = 0;
        for (; p < end && vb == NULL; p = next_line(p, end))
        {
            const char *e = line_end(p, end);
            if (is_section(p, e, NULL))
                inside = is_section(p, e, section);
            else if (inside)
                is_key(p, e, key, &vb, &ve);
        }
    }
    if (vb == NULL)
    {
        /* Not found: the default, without its trailing blanks. */
        vb = def != NULL ? def : "";
        ve = vb + strlen(vb);
        while (ve > vb && isspace((unsigned char)ve[-1])) ve--;
    }
    else if (ve - vb >= 2 && (*vb == '"' || *vb == '\'') && ve[-1] == *vb)
    {
        vb++;
        ve--;
    }

    DWORD n = 0;
    if (size > 0)
    {
        n = (DWORD)(ve - vb) < size - 1 ? (DWORD)(ve - vb) : size - 1;
        memcpy(ret, vb, n);
        ret[n] = 0;
    }
    free(text);
    return n;
}

/* A null key removes the whole section, a null value removes the key; the file is created when
 * missing. Lines are written with CRLF, as Windows does. */
BOOL WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    if (section == NULL) return 1;
    int fd = open(file, O_RDWR | O_CREAT, 0644);
    if (fd < 0) return 0;
    flock(fd, LOCK_EX);

    size_t len = 0;
    char *text = read_all(fd, &len);
    const char *p = text, *end = text + len;
    const char *sec_begin = NULL, *sec_end = NULL, *key_begin = NULL, *key_end = NULL;
    const char *last = NULL; /* end of the section's last non-blank line */

    for (; p < end; p = next_line(p, end))
    {
        const char *e = line_end(p, end), *vb, *ve, *tb = p, *te = e;
        if (is_section(p, e, NULL))
        {
            if (sec_begin != NULL && sec_end == NULL) sec_end = p;
            if (sec_begin == NULL && is_section(p, e, section)) sec_begin = last = p;
        }
        else if (sec_begin != NULL && sec_end == NULL)
        {
            if (key != NULL && key_begin == NULL && is_key(p, e, key, &vb, &ve))
            {
                key_begin = p;
                key_end = next_line(p, end);
            }
            trim(&tb, &te);
            if (tb != te) last = p;
        }
    }
    if (sec_begin != NULL && sec_end == NULL) sec_end = end;

    /* The new text is head + middle + tail of the old one. */
    const char *cut_begin = end, *cut_end = end;
    char *middle = NULL;
    int m = 0;
    if (key == NULL)
    {
        if (sec_begin != NULL) { cut_begin = sec_begin; cut_end = sec_end; }
    }
    else if (key_begin != NULL)
    {
        cut_begin = key_begin;
        cut_end = key_end;
        if (value != NULL) m = asprintf(&middle, "%s=%s\r\n", key, value);
    }
    else if (value != NULL && sec_begin != NULL)
    {
        cut_begin = cut_end = next_line(last, end);
        m = asprintf(&middle, "%s%s=%s\r\n", cut_begin == end && line_end(last, end) == end ? "\r\n" : "", key, value);
    }
    else if (value != NULL)
    {
        m = asprintf(&middle, "%s[%s]\r\n%s=%s\r\n", len > 0 && end[-1] != '\n' ? "\r\n" : "", section, key, value);
    }

    BOOL ok = 1;
    if (cut_begin != cut_end || m > 0)
    {
        size_t tail = end - cut_end;
        char *out = malloc(len + (m > 0 ? m : 0) + 1);
        size_t head = cut_begin - text;
        memcpy(out, text, head);
        if (m > 0) memcpy(out + head, middle, m);
        memcpy(out + head + (m > 0 ? m : 0), cut_end, tail);
        size_t total = head + (m > 0 ? m : 0) + tail;
        ok = ftruncate(fd, 0) == 0 && pwrite(fd, out, total, 0) == (ssize_t)total;
        free(out);
    }
    free(middle);
    free(text);
    close(fd);
    return ok;
}

/* ---------------------------------------------------------------- named kernel objects */

struct event_state
{
    pthread_mutex_t mutex;
    pthread_cond_t cond;
    int manual_reset;
    int signaled;
};

enum kind { KIND_EVENT, KIND_MAPPING };

struct object
{
    enum kind kind;
    int fd;
    DWORD access;
    size_t size;
    int created; /* nobody held the name before */
    struct event_state *event;
    char name[256];
};

/* Views are unmapped by address alone, so their sizes are kept here. */
struct view { void *addr; size_t size; struct view *next; };
static struct view *views;
static pthread_mutex_t views_lock = PTHREAD_MUTEX_INITIALIZER;

/* Creating, opening and the last close of named objects run one at a time on the machine. */
static int guard(void)
{
    int fd = shm_open("/w32stub.lock", O_RDWR | O_CREAT, 0600);
    if (fd >= 0) flock(fd, LOCK_EX);
    return fd;
}

static void unguard(int fd)
{
    if (fd >= 0) close(fd);
}

/* Opens the named object, or with create makes it when no process holds it: its contents are then
 * size zero bytes. */
static struct object *object_open(enum kind kind, const char *name, int create, size_t size, DWORD access)
{
    if (name == NULL || *name == 0) return NULL;
    struct object *o = calloc(1, sizeof *o);
    o->kind = kind;
    o->access = access;
    snprintf(o->name, sizeof o->name, "/w32stub.%s.%s", kind == KIND_EVENT ? "ev" : "fm", name);
    for (char *c = o->name + 1; *c; c++)
        if (*c == '/') *c = '_';

    int g = guard();
    o->fd = shm_open(o->name, O_RDWR | (create ? O_CREAT : 0), 0600);
    int fresh = o->fd >= 0 && flock(o->fd, LOCK_EX | LOCK_NB) == 0;
    if (o->fd < 0 || (fresh && !create))
    {
        /* Left over by holders that are gone: the object no longer exists. */
        if (o->fd >= 0) { shm_unlink(o->name); close(o->fd); }
        unguard(g);
        free(o);
        return NULL;
    }
    if (fresh && ftruncate(o->fd, 0) == 0 && ftruncate(o->fd, size) == 0)
        o->created = 1;
    flock(o->fd, LOCK_SH);
    struct stat st;
    fstat(o->fd, &st);
    o->size = st.st_size;
    if (kind == KIND_EVENT && o->size >= sizeof(struct event_state))
    {
        o->event = mmap(NULL, sizeof(struct event_state), PROT_READ | PROT_WRITE, MAP_SHARED, o->fd, 0);
        if (o->event == MAP_FAILED) o->event = NULL;
        if (o->event != NULL && o->created)
        {
            pthread_mutexattr_t ma;
            pthread_mutexattr_init(&ma);
            pthread_mutexattr_setpshared(&ma, PTHREAD_PROCESS_SHARED);
            pthread_mutexattr_setrobust(&ma, PTHREAD_MUTEX_ROBUST);
            pthread_mutex_init(&o->event->mutex, &ma);
            pthread_condattr_t ca;
            pthread_condattr_init(&ca);
            pthread_condattr_setpshared(&ca, PTHREAD_PROCESS_SHARED);
            pthread_condattr_setclock(&ca, CLOCK_MONOTONIC);
            pthread_cond_init(&o->event->cond, &ca);
        }
    }
    unguard(g);
    if ((kind == KIND_EVENT && o->event == NULL) || o->size == 0)
    {
        close(o->fd);
        free(o);
        return NULL;
    }
    return o;
}

static void event_lock(struct event_state *ev)
{
    if (pthread_mutex_lock(&ev->mutex) == EOWNERDEAD)
        pthread_mutex_consistent(&ev->mutex);
}

HANDLE CreateEvent(void *attributes, BOOL manual_reset, BOOL initial_state, const char *name)
{
    struct object *o = object_open(KIND_EVENT, name, 1, sizeof(struct event_state), EVENT_ALL_ACCESS);
    if (o != NULL && o->created)
    {
        o->event->manual_reset = manual_reset;
        o->event->signaled = initial_state;
    }
    return o;
}

HANDLE OpenEvent(DWORD access, BOOL inherit, const char *name)
{
    return object_open(KIND_EVENT, name, 0, 0, access);
}

BOOL SetEvent(HANDLE h)
{
    struct object *o = h;
    if (o == NULL || o->kind != KIND_EVENT || !(o->access & EVENT_MODIFY_STATE)) return 0;
    event_lock(o->event);
    o->event->signaled = 1;
    pthread_cond_broadcast(&o->event->cond);
    pthread_mutex_unlock(&o->event->mutex);
    return 1;
}

DWORD WaitForSingleObject(HANDLE h, DWORD milliseconds)
{
    struct object *o = h;
    if (o == NULL || o->kind != KIND_EVENT || !(o->access & SYNCHRONIZE)) return WAIT_FAILED;
    struct timespec deadline;
    clock_gettime(CLOCK_MONOTONIC, &deadline);
    deadline.tv_sec += milliseconds / 1000;
    deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000;
    if (deadline.tv_nsec >= 1000000000) { deadline.tv_sec++; deadline.tv_nsec -= 1000000000; }

    struct event_state *ev = o->event;
    int rc = 0;
    event_lock(ev);
    while (!ev->signaled && rc != ETIMEDOUT)
    {
        rc = milliseconds == INFINITE ? pthread_cond_wait(&ev->cond, &ev->mutex) : pthread_cond_timedwait(&ev->cond, &ev->mutex, &deadline);
        if (rc == EOWNERDEAD) pthread_mutex_consistent(&ev->mutex);
    }
    DWORD result = ev->signaled ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
    if (ev->signaled && !ev->manual_reset) ev->signaled = 0;
    pthread_mutex_unlock(&ev->mutex);
    return result;
}

/* Only mappings backed by the paging file (hFile = INVALID_HANDLE_VALUE), as ipc.dll makes. */
HANDLE CreateFileMapping(HANDLE file, void *attributes, DWORD protect, DWORD size_high, DWORD size_low, const char *name)
{
    if (file != (HANDLE)-1) return NULL;
    return object_open(KIND_MAPPING, name, 1, ((uint64_t)size_high << 32) | size_low, EVENT_ALL_ACCESS);
}

HANDLE OpenFileMapping(DWORD access, BOOL inherit, const char *name)
{
    return object_open(KIND_MAPPING, name, 0, 0, access);
}

void *MapViewOfFile(HANDLE h, DWORD access, DWORD offset_high, DWORD offset_low, size_t bytes)
{
    struct object *o = h;
    uint64_t offset = ((uint64_t)offset_high << 32) | offset_low;
    if (o == NULL || o->kind != KIND_MAPPING || offset > o->size) return NULL;
    if (bytes == 0) bytes = o->size - offset;
    void *addr = mmap(NULL, bytes, PROT_READ | PROT_WRITE, MAP_SHARED, o->fd, offset);
    if (addr == MAP_FAILED) return NULL;
    struct view *v = malloc(sizeof *v);
    v->addr = addr;
    v->size = bytes;
    pthread_mutex_lock(&views_lock);
    v->next = views;
    views = v;
    pthread_mutex_unlock(&views_lock);
    return addr;
}

BOOL UnmapViewOfFile(void *addr)
{
    pthread_mutex_lock(&views_lock);
    struct view **pv = &views;
    while (*pv != NULL && (*pv)->addr != addr) pv = &(*pv)->next;
    struct view *v = *pv;
    if (v != NULL) *pv = v->next;
    pthread_mutex_unlock(&views_lock);
    if (v == NULL) return 0;
    munmap(v->addr, v->size);
    free(v);
    return 1;
}

BOOL CloseHandle(HANDLE h)
{
    struct object *o = h;
    if (o == NULL) return 0;
    if (o->event != NULL) munmap(o->event, sizeof(struct event_state));
    /* The last handle anywhere takes the name away with it. */
    int g = guard();
    if (flock(o->fd, LOCK_EX | LOCK_NB) == 0) shm_unlink(o->name);
    close(o->fd);
    unguard(g);
    free(o);
    return 1;
}

/* ---------------------------------------------------------------- sound */

/* No sound output here: the call blocks for the duration, as Windows' Beep does. */
BOOL Beep(DWORD frequency, DWORD duration)
{
    usleep((useconds_t)duration * 1000);
    return 1;
}

/* Wave output devices are the sound cards' playback devices. */
unsigned int waveOutGetNumDevs(void)
{
    unsigned int n = 0;
    char line[256];
    FILE *f = fopen("/proc/asound/pcm", "r");
    if (f == NULL) return 0;
    while (fgets(line, sizeof line, f) != NULL)
        if (strstr(line, "playback") != NULL) n++;
    fclose(f);
    return n;
}

/* ---------------------------------------------------------------- windows */

typedef struct { int x, y; } POINT;

static void *display;
static unsigned long (*root_window)(void *);
static int (*translate)(void *, unsigned long, unsigned long, int, int, int *, int *, unsigned long *);

static void x11_open(void)
{
    void *x11 = dlopen("libX11.so.6", RTLD_NOW);
    void *(*open_display)(const char *) = x11 ? dlsym(x11, "XOpenDisplay") : NULL;
    root_window = x11 ? dlsym(x11, "XDefaultRootWindow") : NULL;
    translate = x11 ? dlsym(x11, "XTranslateCoordinates") : NULL;
    display = open_display ? open_display(NULL) : NULL;
}

/* Mono's windows are X windows, and a control's Handle is its X window: the deepest window
 * under the point (screen coordinates) is looked up through libX11, loaded when first needed. */
HANDLE WindowFromPoint(POINT pt)
{
    static pthread_once_t once = PTHREAD_ONCE_INIT;
    pthread_once(&once, x11_open);
    if (display == NULL || root_window == NULL || translate == NULL) return NULL;

    unsigned long root = root_window(display), window = root, child = 0;
    int x, y;
    while (translate(display, root, window, pt.x, pt.y, &x, &y, &child) && child != 0)
        window = child;
    return window == root ? NULL : (HANDLE)window;
}

/* Mono's controls keep their scroll bars in managed code, out of reach of a native library: no
 * position is known and the message goes nowhere. */
int GetScrollPos(HANDLE window, int bar)
{
    return 0;
}

intptr_t SendMessage(HANDLE window, int msg, int wparam, int lparam)
{
    return 0;
}

/* Mono's Graphics.FromHwnd takes the null window for the X root window, the desktop. */
HANDLE GetDesktopWindow(void)
{
    return NULL;
}
