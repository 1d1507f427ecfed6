/*
 * Stand-in for Windows CE's coredll.dll: the calls DrateVex and its scanner plugin import.
 * Events are built on pthreads; SetLocalTime takes the call and leaves this machine's clock alone.
 */
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <sys/time.h>

#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 0x102
#define WAIT_FAILED 0xFFFFFFFF
#define INFINITE 0xFFFFFFFF

typedef struct {
    pthread_mutex_t lock;
    pthread_cond_t cond;
    int manual, signalled, waiters, pulses;
} event_t;

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    event_t *e = calloc(1, sizeof(event_t));
    pthread_mutex_init(&e->lock, NULL);
    pthread_cond_init(&e->cond, NULL);
    e->manual = manualReset;
    e->signalled = initialState;
    return e;
}

/* An auto-reset event is cleared by the wait it releases; a pulse releases waiters present then. */
unsigned int WaitForSingleObject(void *handle, unsigned int ms)
{
    event_t *e = handle;
    struct timeval now;
    struct timespec until;
    int rc = 0;
    if (!e)
        return WAIT_FAILED;
    gettimeofday(&now, NULL);
    until.tv_sec = now.tv_sec + ms / 1000;
    until.tv_nsec = now.tv_usec * 1000L + (ms % 1000) * 1000000L;
    until.tv_sec += until.tv_nsec / 1000000000L;
    until.tv_nsec %= 1000000000L;
    pthread_mutex_lock(&e->lock);
    e->waiters++;
    while (!e->signalled && !e->pulses && rc != ETIMEDOUT)
        rc = ms == INFINITE ? pthread_cond_wait(&e->cond, &e->lock)
                            : pthread_cond_timedwait(&e->cond, &e->lock, &until);
    e->waiters--;
    if (e->signalled) {
        if (!e->manual)
            e->signalled = 0;
        rc = 0;
    } else if (e->pulses) {
        e->pulses--;
        rc = 0;
    }
    pthread_mutex_unlock(&e->lock);
    return rc ? WAIT_TIMEOUT : WAIT_OBJECT_0;
}

int CloseHandle(void *handle)
{
    event_t *e = handle;
    if (!e)
        return 0;
    pthread_cond_destroy(&e->cond);
    pthread_mutex_destroy(&e->lock);
    free(e);
    return 1;
}

/* 1 = PULSE, 2 = RESET, 3 = SET, as in EventModify's EVENT values. */
int EventModify(void *handle, int func)
{
    event_t *e = handle;
    if (!e)
        return 0;
    pthread_mutex_lock(&e->lock);
    if (func == 1)
        e->pulses = e->manual ? e->waiters : (e->waiters ? 1 : 0);
    else
        e->signalled = func == 3;
    pthread_cond_broadcast(&e->cond);
    pthread_mutex_unlock(&e->lock);
    return 1;
}

int SetLocalTime(const void *systemTime)
{
    return 1;
}
