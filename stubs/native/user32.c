/* Stand-in for Windows' user32.dll GetLastInputInfo: the last input is the modification time of the host folder's last-input file. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <time.h>

typedef struct
{
    uint32_t size;
    uint32_t time;
} LastInputInfo;

/* dwTime is in the clock of Mono 6.8's Environment.TickCount: CLOCK_MONOTONIC_COARSE in milliseconds, cut to 32 bits.
   No last-input file means input just now. */
int GetLastInputInfo(LastInputInfo *info)
{
    char path[4096];
    struct timespec tick, now;
    struct stat st;
    if (!info || info->size != sizeof *info)
        return 0;
    const char *dir = getenv("WINHOST_DIR");
    const char *tmp = getenv("TMPDIR");
    if (!tmp || !*tmp)
        tmp = getenv("TMP");
    if (!tmp || !*tmp)
        tmp = getenv("TEMP");
    if (dir && *dir)
        snprintf(path, sizeof path, "%s/last-input", dir);
    else
        snprintf(path, sizeof path, "%s/winhost/last-input", tmp && *tmp ? tmp : "/tmp");
    clock_gettime(CLOCK_MONOTONIC_COARSE, &tick);
    clock_gettime(CLOCK_REALTIME, &now);
    int64_t ago = 0;
    if (stat(path, &st) == 0)
        ago = (now.tv_sec - st.st_mtim.tv_sec) * (int64_t)1000 + (now.tv_nsec - st.st_mtim.tv_nsec) / 1000000;
    if (ago < 0)
        ago = 0;
    info->time = (uint32_t)(tick.tv_sec * (int64_t)1000 + tick.tv_nsec / 1000000 - ago);
    return 1;
}
