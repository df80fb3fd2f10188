/* Stand-in for the device's coredll: the two calls that Form_Account makes to start the device
 * calendar after a sync. CreateProcess starts the named program when this machine has it (looked
 * up on PATH) and fills the process information; CloseHandle has nothing to release. */
#include <spawn.h>
#include <stdint.h>
#include <sys/types.h>

extern char **environ;

typedef struct {
    intptr_t hProcess;
    intptr_t hThread;
    intptr_t ProcessID;
    intptr_t ThreadID;
} ProcessInfo;

int CreateProcess(const char *image, const char *cmdline, void *processAttributes, void *threadAttributes,
                  int inheritHandles, int creationFlags, void *environment, void *currentDir,
                  void *startupInfo, ProcessInfo *info)
{
    pid_t pid;
    char *argv[3] = { (char *)image, (char *)cmdline, 0 };

    if (image == 0 || posix_spawnp(&pid, image, 0, 0, argv, environ) != 0)
        return 0;
    if (info != 0) {
        info->hProcess = info->ProcessID = pid;
        info->hThread = info->ThreadID = pid;
    }
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return 1;
}
