/* Stand-in for the Windows calls MyTimer imports (Kernel32 QueryPerformanceFrequency and
 * QueryPerformanceCounter, winmm timeGetTime, MSVCR120 operator new and delete). Mono finds
 * these through the dllmap in MyTimer.dll.config. */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

static int64_t now_ns(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
}

int QueryPerformanceFrequency(int64_t *frequency) { *frequency = 1000000000LL; return 1; }
int QueryPerformanceCounter(int64_t *count) { *count = now_ns(); return 1; }
uint32_t timeGetTime(void) { return (uint32_t)(now_ns() / 1000000LL); }
void *operator_new(uint32_t size) { return malloc(size); }
void operator_delete(void *block) { free(block); }
