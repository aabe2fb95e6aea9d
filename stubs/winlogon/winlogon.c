/* Stand-in for Windows logon (advapi32's LogonUser, kernel32's CloseHandle), which Linux lacks.
   The token is the uid of the local account, as Mono's WindowsIdentity(IntPtr) reads a token;
   the password is not checked. */
#include <errno.h>
#include <pwd.h>
#include <stddef.h>
#include <stdint.h>

int LogonUser(const char *principal, const char *authority, const char *password,
              unsigned int logonType, unsigned int logonProvider, intptr_t *token)
{
    struct passwd *account = getpwnam(principal);
    if (account == NULL)
    {
        *token = 0;
        errno = 1326; /* ERROR_LOGON_FAILURE */
        return 0;
    }
    *token = (intptr_t)account->pw_uid;
    return 1;
}

int CloseHandle(intptr_t handle)
{
    return 1;
}
